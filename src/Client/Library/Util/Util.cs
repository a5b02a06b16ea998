/*
 * Static helpers for scene objects and data: a depth-first search for a named child, adding or
 * reusing CtrlObject and BoxCollider components, UNIX time conversion, a memory cleanup call, and
 * a reflection-based deep copy that keeps shared references shared.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>
/// 汎用ユーティリティ
/// </summary>
public class Util
{
	private static readonly DateTime UNIX_EPOCH = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

	/// <summary>
	/// 子階層を再帰的に探して、名前が一致した最初のオブジェクトを返す (無ければ null)
	/// </summary>
	public static GameObject findChildRecursion(Transform parent, string name)
	{
		if (parent == null) {
			return null;
		}
		// Each child is tested and then its whole subtree is searched before the next sibling, so
		// a deeper match under an earlier child beats a later direct child.
		for (int i = 0; i < parent.childCount; ++i) {
			Transform child = parent.GetChild(i);
			if (child.name == name) {
				return child.gameObject;
			}
			GameObject found = findChildRecursion(child, name);
			if (found != null) {
				return found;
			}
		}
		return null;
	}

	/// <summary>
	/// CtrlObject に intVal / strVal を設定する (無ければ付ける)
	/// </summary>
	public static void setCtrlObjectParam(GameObject obj, int int_val, string str_val)
	{
		if (obj == null) {
			return;
		}
		CtrlObject ctrl = obj.GetComponent<CtrlObject>();
		if (ctrl == null) {
			ctrl = obj.AddComponent<CtrlObject>();
		}
		ctrl.intVal = int_val;
		ctrl.strVal = str_val;
	}

	/// <summary>
	/// UNIX時間(秒)をローカル時刻の DateTime にする
	/// </summary>
	public static DateTime getUnixToDatetime(long unix_time)
	{
		// Seconds are added in UTC and then converted to the device's time zone; e.g. 86400 is one
		// day after the epoch, shown in local time.
		return UNIX_EPOCH.AddSeconds(unix_time).ToLocalTime();
	}

	/// <summary>
	/// 未使用アセットの解放とガベージコレクション
	/// </summary>
	public static void GC()
	{
		Resources.UnloadUnusedAssets();
		System.GC.Collect();
	}

	/// <summary>
	/// タッチを受ける BoxCollider を付ける
	/// </summary>
	public static void AddBoxCollider(GameObject obj, float width, float height, float z)
	{
		BoxCollider box = obj.GetComponent<BoxCollider>();
		if (box == null) {
			box = obj.AddComponent<BoxCollider>();
		}
		box.center = new Vector3(0f, 0f, z);
		// z moves only the centre; the box is always 1 unit deep.
		box.size = new Vector3(width, height, 1f);
	}

	/// <summary>
	/// ディープコピー
	/// </summary>
	public static class DeepCopyHelper
	{
		/// <summary>
		/// MemberwiseClone is protected, so it is fetched by reflection to shallow-copy any object.
		/// </summary>
		private static readonly MethodInfo MEMBERWISE_CLONE = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

		public static T DeepCopy<T>(T target)
		{
			// Keys are matched by reference, so each source object is copied once, shared
			// references stay shared, and cycles end.
			return (T)copy(target, new Dictionary<object, object>(ReferenceEqualityComparer.Instance));
		}

		private static object copy(object src, Dictionary<object, object> copied)
		{
			if (src == null) {
				return null;
			}
			Type type = src.GetType();
			// 値そのもの、共有して良いもの
			if (type.IsPrimitive || type.IsEnum || src is string || src is decimal || src is DateTime
				|| src is Delegate || src is Type || src is UnityEngine.Object
				|| src is System.Collections.IComparer || src is System.Collections.IEqualityComparer) {
				// Immutable values are returned as they are, and Unity objects, delegates, types
				// and comparers are shared rather than copied.
				return src;
			}
			object done;
			if (copied.TryGetValue(src, out done)) {
				return done;
			}

			Array array = src as Array;
			if (array != null) {
				Array array_copy = (Array)array.Clone();
				// The copy is registered before recursing, so a reference back to this array
				// reuses it.
				copied[src] = array_copy;
				// Only one-dimensional arrays with non-primitive elements get per-element copies.
				// Other arrays keep the shallow Clone, so a two-dimensional array's elements are
				// shared.
				if (array.Rank == 1 && !type.GetElementType().IsPrimitive) {
					for (int i = 0; i < array.Length; ++i) {
						array_copy.SetValue(copy(array.GetValue(i), copied), i);
					}
				}
				return array_copy;
			}

			object result = MEMBERWISE_CLONE.Invoke(src, null);
			copied[src] = result;
			// Walking up the base types with DeclaredOnly also reaches each ancestor's private
			// fields.
			for (Type t = type; t != null; t = t.BaseType) {
				foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					// Primitive and enum fields were already copied by MemberwiseClone.
					if (field.FieldType.IsPrimitive || field.FieldType.IsEnum) {
						continue;
					}
					field.SetValue(result, copy(field.GetValue(src), copied));
				}
			}
			return result;
		}
	}
}
