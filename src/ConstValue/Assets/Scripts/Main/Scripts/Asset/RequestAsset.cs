/*
 * Loads one AssetBundle through Unity's versioned cache as a coroutine, downloading it when the
 * cached copy is missing. create builds the bundle URL and records the file name. request looks up
 * the version for that name, waits for the cache system, then steps through the EXISTS, LOADING
 * and SUCCESS or FAILED phases until isFinish is set. The outcome is reported through the base
 * class's success or failure callback and through head, and the WWW handle is disposed when the
 * loop ends.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// AssetBundle ローカル/DLリクエスト
/// </summary>
public class RequestAsset : RequestBase
{
	// ファイル名
	string m_fileName = string.Empty;
	public string fileName
	{
		get { return m_fileName; }
		// Only the result of MyPath.baseName is stored, so the getter can return something other
		// than the value assigned.
		private set { m_fileName = MyPath.baseName(value); }
	}

	// AssetBundleのハッシュ値格納バイトサイズ
	public const int HEADER_HASH_SIZE = 32;

	// 成功時に取得した方法
	public enum LOAD_TYPE
	{
		NONE,
		DOWNLOAD,
		CACHE,
	}
	/// <summary>
	/// Set in the EXISTS phase from whether the cache already holds this version; it stays NONE
	/// until request runs.
	/// </summary>
	public LOAD_TYPE loadType = LOAD_TYPE.NONE;

	// AssetBundleのロード形態
	public enum REQUEST_PHASE
	{
		EXISTS,				// キャッシュにあるか確認して LOADING へ遷移
		DOWNLOAD,
		CACHELOAD,
		LOCAL_LOAD,
		LOADING,			// 読み込み完了状態確認 成功/失敗で SUCCESS/FAILED へ遷移
		SUCCESS,			// 成功時
		FAILED,				// 失敗時
	}

	public override IEnumerator request()
	{
		// A second call on the same object returns at once, so each instance loads at most once.
		if (isRequest)
		{
			yield break;
		}
		isRequest = true;

		// リクエスト時間
		float stime = Time.realtimeSinceStartup;

		// 読み込んだAssetBundleの取っ手
		www = null;				// Dispose ここじゃないので注意
		isTimeout = false;
		progress = 0.0f;

		head.state = Head.STATE.OK;
		head.err_msg = string.Empty;
		head.err_title = string.Empty;
		head.err_code = Head.ERROR_CODE.NONE;
		int loadCount = 0;

		// リクエストフェーズ
		RequestAsset.REQUEST_PHASE requestPhase = RequestAsset.REQUEST_PHASE.EXISTS;
		// isCache uses the same version lookup, so both ask the cache about the same version of
		// this file.
		int version = DataFrameCtrl.Instance.mstAssetVersionAll.getAssetVersion(fileName);
		string url = this.url;

		// The 30-second limit below is measured from the start time taken above, so time spent
		// waiting here for the cache system counts toward it.
		while( !Caching.enabled || !Caching.ready ) 
		{
			yield return null;
		}

		while (!isFinish)
		{
			switch (requestPhase)
			{
			// キャッシュに存在するか
			case RequestAsset.REQUEST_PHASE.EXISTS:
				// This only chooses loadType. Both branches go to LOADING, where
				// LoadFromCacheOrDownload picks the cache or the network itself.
				if (Caching.IsVersionCached(url, version))
				{
					// キャッシュからロード
					loadType = LOAD_TYPE.CACHE;
				}
				else
				{
					// ダウンロード
					loadType = LOAD_TYPE.DOWNLOAD;
				}

				requestPhase = REQUEST_PHASE.LOADING;
				break;

			// ローディング中
			case REQUEST_PHASE.LOADING:
			{
				bool is_success = true;

				while( !Caching.enabled || !Caching.ready ) 
				{
					yield return null;
				}
				www = WWW.LoadFromCacheOrDownload (url, version);

				// 読み込み完了するまで
				while (!www.isDone && string.IsNullOrEmpty(www.error))
				{
					// Example: with stime at 100.0, any frame at realtime 130.0 or later sets
					// isTimeout and ends the wait as a failure.
					if (UnityEngine.Time.realtimeSinceStartup >= stime + 30.0f)
					{
						isTimeout = true;
					}
					// キルされた時は失敗
					if (m_Disconnect || isTimeout)
					{
						is_success = false;
						head.state = Head.STATE.NG;
						break;
					}
					// 進捗を取得
					progress = www.progress;
					yield return null;
				}

				// 正しく通信出来たフラグ
				if (is_success)
				{
					// サーバエラーかチェック
					if (www.isDone && string.IsNullOrEmpty(www.error))
					{
						// 各種エラーチェック
						if (www.assetBundle != null && www.assetBundle.mainAsset != null)
						{
							// Success needs a finished request with no error and a bundle whose
							// mainAsset is present. A finished download without a main asset is a
							// SYSTEM failure.
							head.state = Head.STATE.OK;
							requestPhase = RequestAsset.REQUEST_PHASE.SUCCESS;
						}
						else
						{
							is_success = false;
							head.state = Head.STATE.NG;
							head.err_msg = "システムエラー";
							head.err_title = "通信エラー";
							head.err_code = Head.ERROR_CODE.SYSTEM;

							requestPhase = RequestAsset.REQUEST_PHASE.FAILED;
						}
					}
					else
					{
						is_success = false;
						head.state = Head.STATE.NG;
						head.err_msg = "システムエラー";
						head.err_title = "通信エラー";
						head.err_code = Head.ERROR_CODE.SYSTEM;

						requestPhase = RequestAsset.REQUEST_PHASE.FAILED;
					}
				}
				else
				{
					// This branch is reached only through the break above, so the disconnect or
					// the timeout case applies, with disconnect checked first.
					if (m_Disconnect)
					{
						head.state = Head.STATE.NG;
						head.err_msg = "通信を切断しました";
						head.err_title = "通信エラー";
						head.err_code = Head.ERROR_CODE.KILL;
					}
					else if (isTimeout)
					{
						head.state = Head.STATE.NG;
						head.err_msg = "タイムアウトしました";
						head.err_title = "通信エラー";
						head.err_code = Head.ERROR_CODE.TIME_OUT;
					}

					// 失敗時
					requestPhase = RequestAsset.REQUEST_PHASE.FAILED;
				}
			}
			break;

			// ダウンロード成功/失敗
			case REQUEST_PHASE.SUCCESS:
			case REQUEST_PHASE.FAILED:
				// Both outcomes end the same way: the callback runs first, then the WWW is
				// disposed and cleared. Callbacks that need the WWW must use it before returning.
				if (requestPhase == RequestAsset.REQUEST_PHASE.SUCCESS)
				{
					head.state = Head.STATE.OK;
					loadCount++;
					mCallbackSuccess(this);
				}
				else
				{
					mCallbackFailure(this);
				}

				www.Dispose();
				www = null;
				isFinish = true;
				break;
			}
		}

		yield break;
	}

	/// <summary>
	/// リクエスト生成処理
	/// </summary>
	/// <returns>The create.</returns>
	/// <param name="url">URL.</param>
	/// <param name="fname">AssetBundle名(拡張子ナシ)</param>
	/// <param name="is_sync">If set to <c>true</c> is_sync.</param>
	public static RequestAsset create(string url, string fname, bool is_sync)
	{
		// Example: url "base" and fname "chara01" give "base/chara01.unity3d". init then runs with
		// the loading animation turned off.
		url = string.Format("{0}/{1}{2}", url, fname, ".unity3d");
		RequestAsset req = new RequestAsset();
		req.init(url, null, is_sync, false);
		req.fileName = fname;
		return req;
	}

	/// <summary>
	/// キャッシュ存在チェック
	/// </summary>
	public bool isCache()
	{
		// Answers without loading anything, using the same name-based version lookup as request.
		int version = DataFrameCtrl.Instance.mstAssetVersionAll.getAssetVersion(fileName);
		return Caching.IsVersionCached(url, version);
	}
}
