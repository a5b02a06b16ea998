/*
 * The abstract base for response objects. Its constructor ignores the dictionary, so each subclass
 * parses its own fields after base construction. createResponseDataList turns a list of
 * dictionaries into typed objects by calling each type's constructor through reflection. The
 * operator overloads let an instance stand directly in a condition as a null test.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace Cymemex.Server.Response
{
	public abstract class Data
	{
		//===========================================
		//	コンストラクタ
		//===========================================
		public Data (IDictionary json_dic)
		{
		}

		public virtual string dump( bool output )
		{
			return string.Empty;
		}

		/**
		 *	レスポンスデータのリストを生成
		 */
		public static List<T> createResponseDataList<T> (IList json_list) where T : Data
		{
			var list = new List<T> ();
			// Each element is cast to IDictionary, so a non-dictionary element throws
			// InvalidCastException, and a null list throws at foreach.
			foreach (IDictionary json_dic in json_list) {
				T data = Construct<T, IDictionary> (json_dic);
				list.Add (data);
			}
			return list;
		}

		public static T Construct<T, A> (A arg)
		{
			Type type = typeof(T);
			// This finds only a public constructor whose single parameter is exactly A. For
			// createResponseDataList, T must therefore declare a public (IDictionary) constructor,
			// or NotSupportedException is thrown.
			ConstructorInfo ctor = type.GetConstructor (new Type[]{ typeof(A) });
			if (ctor == null) {
				throw new NotSupportedException ("コンストラクタが定義されていません:" + type.ToString ());
			}
			// An exception thrown inside the constructor reaches the caller wrapped in
			// TargetInvocationException.
			return (T)ctor.Invoke (new object[]{ arg });
		}

		public static bool operator ! (Data x)
		{
			// == is not overloaded on Data, so this is a reference null check and does not recurse
			// into these operators.
			return x == null;
		}

		public static bool operator true (Data x)
		{
			// This is the operator that `if (race)` in UserRace uses: any non-null instance counts
			// as true.
			return !(x == null);
		}

		public static bool operator false (Data x)
		{
			return x == null;
		}
	}
}
