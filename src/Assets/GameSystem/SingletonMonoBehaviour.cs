/*
 * Gives each subclass T one shared static instance: Instance searches the scene the first time it
 * is read, and Awake keeps the first copy and destroys any later one.
 */
using UnityEngine;

/// <summary>
/// シーンに1つだけ存在する MonoBehaviour の基底クラス
/// </summary>
public class SingletonMonoBehaviour<T> : MonoBehaviour where T : MonoBehaviour
{
	private static T mInstance;

	// インスタンス (未設定ならシーンから探す)
	public static T Instance
	{
		get {
			if (mInstance == null) {
				mInstance = (T)FindObjectOfType(typeof(T));
			}
			return mInstance;
		}
	}

	protected virtual void Awake()
	{
		CheckInstance();
	}

	// 自分が唯一のインスタンスか確認し、2つ目なら自分を破棄して false を返す
	protected bool CheckInstance()
	{
		if (mInstance == null) {
			mInstance = this as T;
			return true;
		}
		if (mInstance == this) {
			return true;
		}
		// Only this component is destroyed; its GameObject and other components stay.
		Destroy(this);
		return false;
	}
}
