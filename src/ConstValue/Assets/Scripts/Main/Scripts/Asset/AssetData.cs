using UnityEngine;
using System;

/// <summary>
/// Holds one loaded asset and counts its users. Each success-handler registration adds a reference
/// and each Dispose call removes one.
/// </summary>
public class AssetData : MonoBehaviour , IDisposable
{
	public string fileName = string.Empty;				// ファイル名
	public long fileSize = 0;							// ファイルサイズ
	public UnityEngine.Object mainAssetObject = null;	// Object
	public bool isLoaded = false;						// ロード完了フラグ
	public bool isDontAutoRelease = false;				// 自動解放しない
	public bool isError = false;						// エラーフラグ
	public string hash = string.Empty;					// ハッシュ

	private int mReferenceCount = 0;					// 参照カウント

	// コールバック型
	public delegate void requestDelegat(AssetData asset);

	// 成功時コールバック (元から登録されており null になる事が無い様にしておく)
	protected requestDelegat mCallbackSuccess = (asset) =>
	{
		// ここで何かしてもいいし、しなくてもいいし
		return;
	};

	/// <summary>
	/// 参照カウント取得
	/// </summary>
	public int referenceCount
	{
		 get {return mReferenceCount; }
		private set
		{
			mReferenceCount = value;
			// The GameObject name shows the file and the current count, so the count can be read
			// in the hierarchy.
			name = "AssetData (" + fileName + ") [" + mReferenceCount + "]";
		}
	}

	/// <summary>
	/// 初期化処理を行う
	/// </summary>
	/// <param name="fname">Fname.</param>
	/// <param name="is_dont_auto_release">If set to <c>true</c> is_dont_auto_release.</param>
	public void init(string fname, bool is_dont_auto_release)
	{
		// The reference count and hash are not reset here and keep their previous values.
		mainAssetObject = null;
		fileName = fname;
		fileSize = 0;
		isLoaded = false;
		isError = false;
		isDontAutoRelease = is_dont_auto_release;
	}

	/// <summary>
	/// 破棄
	/// </summary>
	void OnDestroy()
	{
		// The Unity bool conversion treats a destroyed object the same as null.
		if (!mainAssetObject)
			return;

		mainAssetObject = null;
	}

	/// <summary>
	/// 登録
	/// </summary>
	public event requestDelegat callbackSuccess
	{
		add
		{
			// 参照カウント加算
			referenceCount++;

			// 成功時の処理
			mCallbackSuccess += value;

			// A handler added after loading has finished is called at once, so late subscribers
			// still get the result.
			if (isLoaded)
			{
				value(this);
			}
		}
		// Removing a handler leaves the reference count unchanged. Only Dispose lowers it.
		remove
		{
			// 成功時の処理
			mCallbackSuccess -= value;
		}
	}

	/// <summary>
	/// 破棄 (参照とかしてる他のクラスから解放依頼が来る)
	/// </summary>
	public void Dispose()
	{
		// 参照カウント減算
		referenceCount--;
	}

	/// <summary>
	/// 各種コールバック呼び出し
	/// </summary>
	public void requestCallbackSuccess()
	{
		// Never null, because the placeholder lambda stays registered.
		mCallbackSuccess(this);
	}

	// 存在判定用の演算子
	public static bool operator !(AssetData x) { return (x == null); }
	/// <summary>
	/// These rely on the UnityEngine.Object == operator, so `if (asset)` is false for a destroyed
	/// component as well as for null.
	/// </summary>
	public static bool operator true (AssetData x) { return (x != null); }
	public static bool operator false(AssetData x) { return (x == null); }
}
