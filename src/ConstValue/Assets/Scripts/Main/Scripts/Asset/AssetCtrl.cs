/*
 * Keeps one AssetData per bundle name, each on its own child GameObject. loadAssetBundle creates
 * and requests an entry the first time, or again if the old one was destroyed, and always adds the
 * caller's callback. NetworkCtrl's response fills mainAssetObject and runs the callbacks.
 * unloadAssetBundle calls Dispose, and once referenceCount reaches zero it unregisters and
 * destroys the entry.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// AssetBundle 管理 (ロード/参照カウント/解放)
/// </summary>
public class AssetCtrl : SingletonMonoBehaviour<AssetCtrl>
{
	// ロード中/ロード済みの AssetData (AssetBundle名がキー)
	private Dictionary<string, AssetData> mAssetDic = new Dictionary<string, AssetData>();

	/// <summary>
	/// AssetBundle をロードする (ロード済みならすぐにコールバック)
	/// 呼び出し側はコールバック内で callbackSuccess を外し、使い終わったら unloadAssetBundle を呼ぶ
	/// </summary>
	/// <param name="callback">成功時コールバック (null 可)</param>
	/// <param name="asset_name">AssetBundle名(拡張子ナシ)</param>
	/// <param name="is_sync">同期リクエストか</param>
	/// <param name="is_dont_auto_release">自動解放しないか</param>
	public void loadAssetBundle(AssetData.requestDelegat callback, string asset_name, bool is_sync = true, bool is_dont_auto_release = false)
	{
		AssetData asset;
		// A destroyed entry fails the Unity null check and is replaced by a new one.
		if (!mAssetDic.TryGetValue(asset_name, out asset) || !asset)
		{
			GameObject obj = new GameObject(asset_name);
			obj.transform.parent = transform;
			asset = obj.AddComponent<AssetData>();
			asset.init(asset_name, is_dont_auto_release);
			mAssetDic[asset_name] = asset;

			// The lambda captures this local, so the response reaches this exact entry even if the
			// dictionary slot is replaced later.
			AssetData request_asset = asset;
			SingletonMonoBehaviour<NetworkCtrl>.Instance.get_asset((nobj) => requestSuccess(request_asset, (RequestAsset)nobj), asset_name, is_sync);
		}

		// 参照カウント加算
		asset.callbackSuccess += callback;
	}

	/// <summary>
	/// 参照カウントを減らし、誰も使っていなければ破棄する
	/// </summary>
	public void unloadAssetBundle(AssetData asset)
	{
		if (!asset)
		{
			return;
		}
		asset.Dispose();
		if (asset.referenceCount > 0)
		{
			return;
		}
		AssetData registered;
		// The key is removed only if it still maps to this entry, so a newer entry with the same
		// name stays registered.
		if (mAssetDic.TryGetValue(asset.fileName, out registered) && registered == asset)
		{
			mAssetDic.Remove(asset.fileName);
		}
		Destroy(asset.gameObject);
	}

	public void unloadAssetBundle(string asset_name)
	{
		AssetData asset;
		if (mAssetDic.TryGetValue(asset_name, out asset))
		{
			unloadAssetBundle(asset);
		}
	}

	/// <summary>
	/// ロード中の AssetBundle があるか
	/// </summary>
	public bool isLoadingAsset()
	{
		foreach (AssetData asset in mAssetDic.Values)
		{
			if (asset && !asset.isLoaded && !asset.isError)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// メモリか端末ローカルにキャッシュされているか
	/// </summary>
	public bool isAssetCache(string asset_name)
	{
		AssetData asset;
		if (mAssetDic.TryGetValue(asset_name, out asset) && asset && asset.isLoaded)
		{
			return true;
		}
		// If the bundle is not loaded in memory, Unity's cache is checked for this name's URL at
		// its master version.
		int version = SingletonMonoBehaviour<DataFrameCtrl>.Instance.mstAssetVersionAll.getAssetVersion(asset_name);
		return Caching.IsVersionCached(NetworkCtrl.getAssetUrl(asset_name), version);
	}

	// ダウンロード成功
	private void requestSuccess(AssetData asset, RequestAsset request)
	{
		// 待っている間に解放された
		if (!asset)
		{
			return;
		}
		AssetBundle bundle = request.www.assetBundle;
		asset.mainAssetObject = bundle.mainAsset;
		asset.isLoaded = true;
		// Unload(false) frees the bundle itself while the main asset already taken from it stays
		// usable.
		bundle.Unload(false);

		asset.requestCallbackSuccess();
	}
}
