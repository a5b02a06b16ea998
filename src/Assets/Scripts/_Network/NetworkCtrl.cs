/*
 * Queues and runs the game's server API calls and asset downloads as a singleton Unity component.
 * Each API method stages its fields, builds a MessagePack form, creates a request object and hands
 * it to registRequest. Update starts queued requests as coroutines within a connection limit, and
 * each request reports back through requestSuccess or requestFailure. Failures are grouped by
 * ERROR_LEVEL; once every counted request has failed, the most severe group is shown as a dialog
 * or maintenance page, and retryErrorRequest restarts it. Form building uses shared static
 * dictionaries, so a caller must stage its fields and call createFormToMSGP before any other
 * caller stages fields.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Owns the request list, the connection count, the failure buckets and the loading overlay. Awake
/// creates the shared static dictionaries and packer, so createFormToMSGP and addFormFieldToMSGP
/// can only run after an instance has initialized.
/// </summary>
public class NetworkCtrl : SingletonMonoBehaviour<NetworkCtrl>
{
	/// <summary>
	/// The numeric order here is the priority used by checkRequestError and retryErrorRequest. Both
	/// scan from DIFF_APP_VERSION (8) down to NONE (0), so inserting or reordering members changes
	/// which failure is handled first. getErrorLevel only produces PASS, RETRY, UNRECOVARY, FATAL,
	/// MAINTE and DIFF_APP_VERSION.
	/// </summary>
	public enum ERROR_LEVEL
	{
		NONE = 0,
		PASS,
		RETURN_HOME,
		RETRY,
		UNRECOVARY,
		UNRECOVARY_FATAL,
		FATAL,
		/// <summary>
		/// MAINTE is the only level that checkRequestError treats specially. It resets the session
		/// and, on the Title scene, opens a web view instead of an error dialog.
		/// </summary>
		MAINTE,
		DIFF_APP_VERSION,
	}
	
	/// <summary>
	/// Update checks mConnectionCount against this bound before starting a queued request. Failed
	/// requests keep their slot until they are retried or the session is reset, so four pending
	/// failures stop any new request from starting.
	/// </summary>
	public const int CONNECTION_COUNT_MAX = 4;
	public const int NETWORK_TIMEOUT = 30;
	
	/// <summary>
	/// Holds every registered request that has not succeeded: queued, in flight, or failed and
	/// waiting. requestSuccess removes single entries and sessionReset clears the whole list.
	/// </summary>
	public List<RequestBase> mRequestList = null;			//リクエストリスト
	/// <summary>
	/// Failed requests grouped by level. A level's list is created on the first failure at that
	/// level. retryErrorRequest drains one list, and sessionReset empties all of them.
	/// </summary>
	private Dictionary<NetworkCtrl.ERROR_LEVEL, List<RequestBase>> mErrorRequestDic = null;
	/// <summary>
	/// Counts requests that Update started and that have not yet succeeded. Failures are not
	/// subtracted, and Update relies on this when it compares the count with getErrorCount.
	/// </summary>
	private int mConnectionCount = 0;		//接続数
	//ローディングアニメ中
	public bool isViewLoadAnime = true;
	
	//セッションID
	private static string m_sessionId;
	/// <summary>
	/// Static, so the value does not belong to any one instance. Awake and sessionReset set it to
	/// empty, and both form builders send it only when it is non-empty.
	/// </summary>
	public static string sessionId
	{
		get { return m_sessionId; }
		set { m_sessionId = value; }
	}
	
	/// <summary>
	/// Single packer reused for every createFormToMSGP call; it is created in Awake.
	/// </summary>
	private static MsgPack.BoxingPacker mMsgPacker = null;
	/// <summary>
	/// Reused as the map that is packed into post_data. It is cleared at the start of each
	/// createFormToMSGP call, so nothing carries over between forms.
	/// </summary>
	private static Dictionary<string, object> mFormData = null;
	/// <summary>
	/// Staging area filled by addFormFieldToMSGP and emptied by the next createFormToMSGP. Fields
	/// staged here go into whichever form is built next.
	/// </summary>
	private static Dictionary<string, object> mFormSendData = null;
	
	//WWWForm作成
	//共通パラメータを格納
	public static WWWForm createFormToMSGP()
	{
		// Builds a form whose only field is post_data. The common keys are added first, then every
		// staged field, and the map is packed with MessagePack and Base64-encoded. Example: after
		// addFormFieldToMSGP("deck_idx", 2) with a stored session, the packed map holds
		// session_id, application_version, master_data_version when a hash exists, and deck_idx.
		WWWForm form = new WWWForm();
		//送信データのdictionary化
		mFormData.Clear();
		
		//セッションID
		if (!string.IsNullOrEmpty(NetworkCtrl.sessionId) == true)
		{
			// Skipped while no session id is stored, so the packed map then starts with
			// application_version.
			mFormData.Add("session_id", NetworkCtrl.sessionId);
		}
		
		//クライアントビルドバージョン
		mFormData.Add("application_version", Config.application_version_code);
		//マスターデータバージョン
		if (!string.IsNullOrEmpty(DataFrameCtrl.Instance.localData.masterDataManageHash))
		{
			// Sent only when a local master data hash is stored; otherwise the key is absent from
			// the map.
			mFormData.Add("master_data_version", DataFrameCtrl.Instance.localData.masterDataManageHash);
		}
		
		//送信データ挿入
		foreach (KeyValuePair<string, object> data in mFormSendData) {
			// Dictionary.Add throws on a key that is already present. Staged keys must therefore
			// not repeat session_id, application_version or master_data_version.
			mFormData.Add(data.Key, data.Value);
		}
		// Clearing here ties the staged fields to exactly this form. The next caller starts with
		// an empty stage.
		mFormSendData.Clear();
		
		//送信データをmessagepack化
		try
		{
			// The empty catch swallows any packing exception, and the returned form then has no
			// post_data field at all.
			byte[] packdata = mMsgPacker.Pack(mFormData);
			
			//ネットワーク送信の形式に変換
			string sendData = string.Empty;
			// Base64 turns the binary MessagePack bytes into text that fits a form field.
			sendData = System.Convert.ToBase64String(packdata);
			
			form.AddField("post_data", sendData);
		}
		catch
		{
		}
		
		return form;
	}
	
	//フォームに挿入するところだけを集約
	public static void addFormFieldToMSGP(string key, object value)
	{
		// Stages one field for the next createFormToMSGP call. Adding the same key twice before
		// that call throws ArgumentException from Dictionary.Add.
		mFormSendData.Add(key, value);
	}
	
	//WWWForm作成
	public static WWWForm createForm()
	{
		// Builds a plain form without MessagePack. session_id (when set) and application_version
		// are sent as separate text fields, and there is no post_data or master_data_version.
		WWWForm form = new WWWForm();
		
		if (!string.IsNullOrEmpty(NetworkCtrl.sessionId) == true)
		{
			form.AddField("session_id", NetworkCtrl.sessionId);
		}
		form.AddField("application_version", Config.application_version_code);
		
		return form;
	}
	
	//スクリプトURL配列(列挙順でindex指定すること)
	private static string[] scripts = {
		"host_get_url.php",
		"master_data_get.php",
		"master_data_hash_get.php",
		"master_data_all_hash_get.php",
		"account_get_unique_id.php",
		"account_create.php",
		"account_login.php",
		"account_move.php",
		"account_get_password.php",
		"account_change_password.php",
		"event_input_serial.php",
		"event_get_serial_data.php",
		"event_get_parameter_list.php",
		"event_get_invite_data.php",
		"event_input_invite.php",
		"event_send_invite.php",
		"race_get_list.php",
		"race_start.php",
		"race_result.php",
		"race_get_supporter_list.php",
		"race_recover_race_point.php",
		"race_continue.php",
		"player_get_data.php",
		"player_get_simple_data.php",
		"player_get_album_list.php",
		"player_receive_album_achievement.php",
		"player_get_home_info.php",
		"player_get_card_list.php",
		"player_sell_card.php",
		"player_get_friend_list.php",
		"player_set_favorite.php",
		"player_unset_favorite.php",
		"player_get_request_friend_list.php",
		"player_get_pending_friend_list.php",
		"player_send_friend.php",
		"player_agree_friend.php",
		"player_reject_friend.php",
		"player_cancel_friend.php",
		"player_unset_friend.php",
		"player_get_comment_list.php",
		"player_send_comment.php",
		"player_delete_comment.php",
		"player_get_present_list.php",
		"player_recieve_present.php",
		"player_set_player_name.php",
		"player_tutorial_update.php",
		"player_tutorial_finish.php",
		"player_beginner_achievement_list_get.php",
		"player_beginner_achievement_get_reward.php",
		"player_review_write.php",
		"deck_get.php",
		"deck_set.php",
		"strengthen_mix.php",
		"evolution_mix.php",
		"rebirth_mix.php",
		"gacha_get_list.php",
		"gacha_play.php",
		"gacha_purchase_check.php",
		"shop_get_list.php",
		"shop_buy.php",
		"shop_purchase_check.php",
		
		"webto.php",
		"test.php"
	};
	
	//URL生成
	public static string getScriptURL(REQUEST request_id)
	{
		// Indexes scripts by the enum's integer value, so the scripts array must list files in
		// REQUEST order. Example: REQUEST.RACE_START is 17 (4 common, 6 account and 6 event
		// members, plus RACE_GET_LIST, come before it). scripts[17] is "race_start.php", giving
		// web_server_url + "/php/race_start.php".
		string url = string.Format("{0}/php/{1}", Config.web_server_url, scripts[(int)request_id]);
		return url;
	}
	
	//アセットURL生成
	public static string getAssetUrl(string filename)
	{
		// Appends the .unity3d extension itself, so filename is passed without it. Example: "ui"
		// becomes asset_server_url + "/ui.unity3d".
		string url = string.Format("{0}/{1}{2}", Config.asset_server_url, filename, ".unity3d");
		return url;	
	}
	
	//リクエストIDをMSGP
	public enum REQUEST
	{
		//============
		//  CommonApi
		//============
		//ホスト取得
		HOST_GET_URL = 0,
		//マスターデータ取得
		MASTER_DATA_GET,
		//マスターデータハッシュ取得
		MASTER_DATA_HASH_GET,
		//マスターデータ全ハッシュ取得
		MASTER_DATA_ALL_HASH_GET,
		
		//============
		//  AccountApi
		//============
		//ユニークID取得
		ACCOUNT_GET_UNIQUE_ID,
		//アカウント作成
		ACCOUNT_CREATE,
		//ログイン
		ACCOUNT_LOGIN,
		//移行
		ACCOUNT_MOVE,
		//引き継ぎ情報取得
		ACCOUNT_GET_PASSWORD,
		//引き継ぎパスワード再発行 
		ACCOUNT_CHANGE_PASSWORD,
		
		//============
		//  EventApi
		//============
		//シリアル入力
		EVENT_INPUT_SERIAL,
		//シリアル入力完了画面情報
		EVENT_GET_SERIAL_DATA,
		//イベントパラメータリスト
		EVENT_GET_PARAMETER_LIST,
		//招待情報取得
		EVENT_GET_INVITE,
		//招待入力
		EVENT_INPUT_INVITE,
		//招待送信
		EVENT_SEND_INVITE,
		
		//============
		//  RaceApi
		//============
		//ステージ一覧取得
		RACE_GET_LIST,
		//ステージ開始
		RACE_START,
		//ステージ終了
		RACE_RESULT,
		//ステージ応援者リスト
		RACE_GET_SUPPORTER_LIST,
		//レースポイント回復
		RACE_RECOVER_RACE_POINT,
		//リトライ
		RACE_CONTINUE,
		
		//============
		//  PlayerApi
		//============
		//プレイヤーデータ取得
		PLAYER_GET_DATA,
		//プレイヤー簡易データ取得
		PLAYER_GET_SIMPLE_DATA,
		//図鑑リスト取得
		PLAYER_GET_ALBUM_LIST,
		//図鑑ステータスボーナス受取
		PLAYER_RECEIVE_ALBUM_ACHIEVEMENT,
		//ホーム情報取得
		PLAYER_GET_HOME_INFO,
		//カードリスト取得
		PLAYER_GET_CARD_LIST,
		//カード売却実行
		PLAYER_SELL_CARD,
		//フレンドリスト取得
		PLAYER_GET_FRIEND_LIST,
		//お気に入り登録
		PLAYER_SET_FAVORITE,
		//お気に入り解除
		PLAYER_UNSET_FAVORITE,
		//フレンド申請リスト取得
		PLAYER_GET_REQUEST_FRIEND_LIST,
		//フレンド申請中リスト取得
		PLAYER_GET_PENDING_FRIEND_LIST,
		//フレンド申請送信
		PLAYER_SEND_FRIEND,
		//フレンド申請承認
		PLAYER_AGREE_FRIEND,
		//フレンド申請拒否
		PLAYER_REJECT_FRIEND,
		//フレンド申請キャンセル
		PLAYER_CANCEL_FRIEND,
		//フレンド解除
		PLAYER_UNSET_FRIEND,
		//コメントリスト取得
		PLAYER_GET_COMMENT_LIST,
		//コメント送信
		PLAYER_SEND_COMMENT,
		//コメント削除
		PLAYER_DELETE_COMMENT,
		//プレゼントリスト取得
		PLAYER_GET_PRESENT_LIST,
		//プレゼント受取
		PLAYER_RECIEVE_PRESENT,
		//プレイヤー名変更
		PLAYER_SET_PLAYER_NAME,
		//チュートリアル状態更新
		PLAYER_TUTORIAL_UPDATE,
		//チュートリアル終了
		PLAYER_TUTORIAL_FINISH,
		//初心者ミッション一覧取得
		PLAYER_BEGINNER_ACHIEVEMENT_LIST_GET,
		//初心者ミッション報酬受取
		PLAYER_BEGINNER_ACHIEVEMENT_GET_REWARD,
		//レビュー記入済
		PLAYER_REVIEW_WRITE,
		
		//============
		//  DeckApi
		//============
		//デッキ取得
		DECK_GET,
		//デッキセット変更
		DECK_SET,
		
		//============
		//  MixApi
		//============
		//強化合成
		STRENGTHEN_MIX,
		//進化合成
		EVOLUTION_MIX,
		//再誕合成
		REBIRTH_MIX,
		
		//============
		//  GachaApi
		//============
		//ガチャ一覧取得
		GACHA_GET_LIST,
		//ガチャを引く
		GACHA_PLAY,
		//ガチャ課金チェック
		GACHA_PURCHASE_CHECK,
		
		//============
		//  ShopApi
		//============
		//ショップ一覧取得
		SHOP_GET_LIST,
		//ショップで購入
		SHOP_BUY,
		//ショップ課金チェック
		SHOP_PURCHASE_CHECK,
		
		//WEBUTO
		WEBTO,
		
		//固定IP通信テスト
		GET_TEST,
	}
	
	//初期化
	protected override void Awake()
	{
		// Runs the base singleton setup first. When CheckInstance returns false the method returns
		// before creating any list or dictionary, so this instance's fields stay null.
		base.Awake();
		
		if (!CheckInstance())
		{
			return;
		}
		// Static state is reset here, so a session id assigned before Awake is cleared.
		m_sessionId = string.Empty;
		mConnectionCount = 0;
		mRequestList = new List<RequestBase>();
		mErrorRequestDic = new Dictionary<ERROR_LEVEL, List<RequestBase>>();
		mFormData = new Dictionary<string, object>();
		mFormSendData = new Dictionary<string, object>();
		
		//出力形式初期化
		mMsgPacker = new MsgPack.BoxingPacker();
	}
	
	/// <summary>
	/// Loading overlay created by registRequest. Update destroys it once no request has been
	/// counted for enough consecutive frames, and mLoadingAnimeKillTime counts those idle frames.
	/// </summary>
	private GameObject mLoadingAnimeObject = null;
	private int mLoadingAnimeKillTime = 0;
	
	public bool isSync
	{ 
		get { 
			// True while any request in mRequestList has isSync set, whether it is queued, in
			// flight or waiting as a failure.
			return mRequestList.Exists(x=>x.isSync);
		}
	}
	
	//Update
	private void Update()
	{
		//リクエストがある
		foreach(RequestBase requestObject in mRequestList)
		{
			//未リクエスト
			if ((requestObject.isRequest == false) && (mConnectionCount < CONNECTION_COUNT_MAX))
			{
				// Starts each unstarted request while fewer than CONNECTION_COUNT_MAX are counted.
				// The check is made per item, so with 3 counted only the first unstarted request
				// starts this frame and the rest wait.
				mConnectionCount++;
				// StartCoroutine begins the request's coroutine. Its outcome comes back through
				// the success and failure handlers attached in registRequest.
				StartCoroutine(requestObject.request());
			}
		}
		
		// エラーチェック
		if (mConnectionCount > 0 && mConnectionCount == getErrorCount() && !GameCtrl.Instance.isShowErrorDialog())
		{
			// Fires only when every counted request has failed and no error dialog is showing.
			// Example: with three counted and two failed, nothing happens. When the third fails (3
			// == 3), or succeeds and drops the count (2 == 2), the most severe failure is
			// reported.
			checkRequestError();
		}
		
		if (mConnectionCount == 0 && mLoadingAnimeObject != null)
		{
			
			// Over consecutive idle frames the counter goes 0, 1, …, 16, and the overlay is
			// destroyed on the seventeenth frame, when 16 > 15. The increment below then leaves
			// the counter at 1, and the else branch zeroes it on the next frame because the
			// overlay is gone.
			if (mLoadingAnimeKillTime > 15)
			{
				NGUITools.Destroy(mLoadingAnimeObject);
				mLoadingAnimeObject = null;
				mLoadingAnimeKillTime = 0;
			}
			
			mLoadingAnimeKillTime++;
		}
		else
		{
			// Any frame with a counted request, or with no overlay, restarts the idle count. A new
			// request arriving before the seventeenth frame therefore keeps the overlay alive.
			mLoadingAnimeKillTime = 0;
		}
	}
	
	/// <summary>
	/// リクエストを登録する
	/// </summary>
	/// <param name="nobj">登録リクエストオブジェクト</param>
	public void registRequest(RequestBase nobj )
	{
		// Attaching these handlers routes the request's outcome back into this controller.
		// requestSuccess and sessionReset detach them again.
		nobj.callbackSuccess += requestSuccess;
		nobj.callbackFailure += requestFailure;

		// The overlay is created only for the first request of an empty queue. Both this request's
		// flag and the controller-wide isViewLoadAnime must be set, and no overlay may exist yet.
		if ((mRequestList.Count == 0) 
			&& nobj.isViewLoadAnime 
			&& isViewLoadAnime 
			&& mLoadingAnimeObject == null)
		{
			// Uses an exact type comparison, so only a RequestAsset itself whose isCache returns
			// true skips the overlay. Subclasses of RequestAsset do not match and show it.
			bool is_cache = nobj.GetType().Equals(typeof(RequestAsset)) == true && ((RequestAsset)nobj).isCache() == true;
			if (is_cache == false)
			{
				//ローディングアニメ
				GameObject root = GameCtrl.Instance.currentManager.uiRootCommonObject;
				string path = string.Format ("Prefabs/System/Effect/LoadingAnimeFade");
				// The overlay prefab is loaded from Resources and added as a child of the current
				// manager's common UI root, keeping the prefab's name.
				GameObject prefab = Resources.Load (path) as GameObject;
				mLoadingAnimeObject = NGUITools.AddChild(root, prefab);
				mLoadingAnimeObject.name = prefab.name;
			}
		
		}
		// Added after the overlay check, because that check depends on the list being empty before
		// this request joins it.
		mRequestList.Add(nobj);
	}
	
	/// <summary>
	/// 全リクエストを削除する
	/// </summary>
	public void killRequestAll()
	{
		// Only calls kill on each entry. It neither removes entries from mRequestList nor changes
		// mConnectionCount.
		foreach(RequestBase requestObject in mRequestList)
		{
			requestObject.kill();
		}
	}
	
	/// <summary>
	/// リクエストを削除する
	/// </summary>
	/// <param name="unique_id">削除リクエストのユニークID</param>
	public bool killRequest(int unique_id)
	{
		// Finds the first request with this id, such as one returned by get_asset. Returns false
		// when none is registered, which includes a request that already succeeded and was
		// removed.
		RequestBase requestObject = mRequestList.Find(x => x.uniqueId == unique_id);
		if (requestObject == null)
		{
			return false;
		}
		requestObject.kill();
		
		return true;
	}
	
	//通信成功コールバック
	public void requestSuccess(RequestBase nobj)
	{
		// The handlers are detached before the caller's callback runs, so this object no longer
		// reports to the controller.
		nobj.callbackSuccess -= requestSuccess;
		nobj.callbackFailure -= requestFailure;
		
		if(nobj.callbackLocalSuccess != null )
		{
			// The local callback runs while the request is still in mRequestList. A request
			// registered from inside the callback therefore sees a non-empty list and does not
			// create a new overlay.
			nobj.callbackLocalSuccess(nobj);
			// Cleared after the call, so a later success on the same object cannot invoke it a
			// second time.
			nobj.callbackLocalSuccess = null;
		}
		mRequestList.Remove( nobj );
		
		// Frees the connection slot, so Update can start a queued request on its next frame.
		mConnectionCount--;
	}
	
	public void requestFailure(RequestBase nobj)
	{
		// A failed request stays in mRequestList and keeps its connection slot. It is only
		// recorded in the bucket for its level, where checkRequestError and retryErrorRequest find
		// it.
		NetworkCtrl.ERROR_LEVEL err_level = getErrorLevel(nobj.head.err_code);
		if (!mErrorRequestDic.ContainsKey(err_level))
		{
			// Buckets are created on demand, so a level with no failures yet has no key.
			mErrorRequestDic.Add(err_level, new List<RequestBase>());
		}
		
		mErrorRequestDic[err_level].Add(nobj);
	}
	
	private NetworkCtrl.ERROR_LEVEL getErrorLevel(Head.ERROR_CODE err_code)
	{
		// Any error code without a case below falls back to RETRY.
		NetworkCtrl.ERROR_LEVEL err_level = NetworkCtrl.ERROR_LEVEL.RETRY;
		switch (err_code)
		{
			case Head.ERROR_CODE.MAINTENANCE:
				err_level = NetworkCtrl.ERROR_LEVEL.MAINTE;
				break;
			
			// Both session errors map to UNRECOVARY, the same level as a master data update below.
			case Head.ERROR_CODE.SESSION_UNAUTHORIZED:
			case Head.ERROR_CODE.SESSION_EXPIRED:
				err_level = NetworkCtrl.ERROR_LEVEL.UNRECOVARY;
				break;
			
			case Head.ERROR_CODE.SERVICE_STOP:
				err_level = NetworkCtrl.ERROR_LEVEL.FATAL;
				break;
			
			case Head.ERROR_CODE.APP_VERSION:
				err_level = NetworkCtrl.ERROR_LEVEL.DIFF_APP_VERSION;
				break;
			
			case Head.ERROR_CODE.MASTER_DATA_UPDATE:
				err_level = NetworkCtrl.ERROR_LEVEL.UNRECOVARY;
				break;
			
			// KILL maps to PASS, the lowest level above NONE. It is therefore handled only when no
			// more severe bucket has entries.
			case Head.ERROR_CODE.KILL:
				err_level = NetworkCtrl.ERROR_LEVEL.PASS;
				break;
		}
		
		return err_level;
	}
	
	private void checkRequestError()
	{
		// Returns at once when no failure has been recorded since the last reset.
		if (mErrorRequestDic.Count == 0)
		{
			return;
		}
		
		// Scans from DIFF_APP_VERSION down to NONE and handles only the first non-empty bucket.
		// Example: with failures at RETRY (3) and MAINTE (7), MAINTE is handled and the RETRY
		// entries stay in their bucket.
		for (int i = (int)NetworkCtrl.ERROR_LEVEL.DIFF_APP_VERSION; i >= 0; i--)
		{
			ERROR_LEVEL err_level = (NetworkCtrl.ERROR_LEVEL)i;
			if (mErrorRequestDic.ContainsKey(err_level) && mErrorRequestDic[err_level].Count > 0)
			{
				// Only the oldest request in that bucket supplies the head shown in the dialog.
				RequestBase requestObject = mErrorRequestDic[err_level][0];
				
				switch (err_level)
				{
					case NetworkCtrl.ERROR_LEVEL.MAINTE:
						// Maintenance resets the session first. This kills started requests,
						// empties the queue and the buckets, and clears the session id.
						SingletonMonoBehaviour<NetworkCtrl>.Instance.sessionReset();
                        // On the Title scene the maintenance web view is opened instead of a
                        // dialog. Elsewhere the usual error dialog is registered with the MAINTE
                        // level.
                        if ("Title".Equals(GameCtrl.Instance.currentLevelName))
						{
							WebViewCtrl.Instance.openWebView("maintenance");
						}
						else
						{
							GameCtrl.Instance.registErrorDialog(requestObject.head, err_level);
						}
						break;
						
					default:
						GameCtrl.Instance.registErrorDialog(requestObject.head, err_level);
						break;
				}
				
				// Stops after the first handled level, so one call raises at most one dialog or
				// web view.
				break;
			}
		}
	}
	
	private int getErrorCount()
	{
		// Sums the entries of every bucket. Update compares this total with mConnectionCount to
		// tell when all counted requests have failed.
		int count = 0;
		foreach (List<RequestBase> err_list in mErrorRequestDic.Values)
		{
			count += err_list.Count;
		}
		
		return count;
	}
	
	public void retryErrorRequest()
	{
		// Restarts every request of the most severe non-empty level, using the same scan order as
		// checkRequestError. Buckets at lower levels keep their entries.
		if (mErrorRequestDic.Count == 0)
		{
			return;
		}
		
		for (int i = (int)NetworkCtrl.ERROR_LEVEL.DIFF_APP_VERSION; i >= 0; i--)
		{
			ERROR_LEVEL err_level = (ERROR_LEVEL)i;
			if (mErrorRequestDic.ContainsKey(err_level) && mErrorRequestDic[err_level].Count > 0)
			{
				List<RequestBase> err_list = mErrorRequestDic[err_level];
				while (err_list.Count > 0)
				{
					// Each request is removed from its bucket before being re-initialized with its
					// own url, form and isSync. The form sent again is the one built when the
					// request was first created.
					RequestBase requestObject = err_list[0];
					err_list.RemoveAt(0);
					requestObject.init(requestObject.url, requestObject.form, requestObject.isSync);
					// Started directly rather than through Update. mConnectionCount is not
					// changed, because the failure never released the slot.
					StartCoroutine(requestObject.request());
				}
				
				break;
			}
		}
	}
	
	public void sessionReset()
	{
		// Clears each request's callback and detaches the handlers before the lists are cleared. A
		// request that finishes later no longer reaches requestSuccess or requestFailure.
		foreach(RequestBase requestObject in mRequestList)
		{
			requestObject.callbackLocalSuccess = null;
			requestObject.callbackSuccess -= requestSuccess;
			requestObject.callbackFailure -= requestFailure;
			// Requests with isRequest set are killed and subtract one from mConnectionCount.
			// Unstarted requests were never counted and are dropped with the list.
			if (requestObject.isRequest)
			{
				killRequest(requestObject.uniqueId);
				mConnectionCount--;
			}
		}
        // With the session id cleared, later forms omit session_id until it is assigned again.
        m_sessionId = string.Empty;
		mRequestList.Clear();
		
		// Each bucket list is emptied before the dictionary itself is cleared.
		foreach (ERROR_LEVEL err_level in mErrorRequestDic.Keys)
		{
			mErrorRequestDic[err_level].Clear();
		}
		mErrorRequestDic.Clear();
	}
	
	public bool isRequestApi()
	{
		// True while any request is registered and has not succeeded, including queued and failed
		// ones.
		return (mRequestList.Count > 0);
	}
	
	//============
	//  CommonApi
	//============
	//ホスト取得
	public void host_get_url(RequestBase.requestDelegat success_callback)
	{
		// Every API method below follows this pattern. It takes the URL from its REQUEST value,
		// stages its own fields, and calls createFormToMSGP, which consumes those fields. It then
		// creates a RequestAPItoMSGP with true as the third argument, attaches the callback only
		// when it is non-null, and registers the request.
		string url = getScriptURL(REQUEST.HOST_GET_URL);
		// No fields are staged, so the form carries only the common keys.
		WWWForm form = createFormToMSGP();
		
		RequestAPItoMSGP request = RequestAPItoMSGP.create(url, form, true);
		
		if (success_callback != null)
		{
			request.callbackLocalSuccess = success_callback;
		}
		
		registRequest(request);
	}
	
	//アセット取得
	public int get_asset(RequestBase.requestDelegat success_callback, string file_name, bool is_sync)
	{
		// Passes the asset server base and the file name to RequestAsset.create instead of
		// building a URL with getAssetUrl. is_sync comes from the caller.
		RequestAsset request = RequestAsset.create(Config.asset_server_url, file_name, is_sync);
		
		if (success_callback != null)
		{
			request.callbackLocalSuccess = success_callback;
		}
		registRequest(request);
		
		// The returned id is the value killRequest looks up to cancel this download.
		return request.uniqueId;
	}
	
	//マスターデータ取得
	public void master_data_get(MstData.DATA_TYPE data_type, RequestBase.requestDelegat success_callback)
	{
		string url = getScriptURL(REQUEST.MASTER_DATA_GET);
				
		// The enum is cast to int, so the packed value is a number and not an enum name.
		addFormFieldToMSGP("data_type", ((int)data_type));
		WWWForm form = createFormToMSGP();	
		
		RequestAPItoMSGP request = RequestAPItoMSGP.create( url, form, true );
		
		if (success_callback != null)
		{
			request.callbackLocalSuccess = success_callback;
		}
		registRequest( request );
	}
	
	//マスターデータハッシュ取得
	public void master_data_hash_get(RequestBase.requestDelegat success_callback)
	{
		string url = getScriptURL(REQUEST.MASTER_DATA_HASH_GET);
				
		// Stages nothing. The map sent holds only the common keys, including master_data_version
		// when a local hash exists.
		WWWForm form = createFormToMSGP();	
		
		RequestAPItoMSGP request = RequestAPItoMSGP.create( url, form, true );
		
		if (success_callback != null)
		{
			request.callbackLocalSuccess = success_callback;
		}
		registRequest( request );
	}
	
	//マスターデータ全ハッシュ取得
	public void master_data_all_hash_get(RequestBase.requestDelegat success_callback)
	{
		string url = getScriptURL(REQUEST.MASTER_DATA_ALL_HASH_GET);
				
		// Same empty stage as master_data_hash_get; only the script differs.
		WWWForm form = createFormToMSGP();	
		
		RequestAPItoMSGP request = RequestAPItoMSGP.create( url, form, true );
		
		if (success_callback != null)
		{
			request.callbackLocalSuccess = success_callback;
		}
		registRequest( request );
	}
	
	//============
	//  AccountApi
	//============
	//ユニークID取得
	public void account_get_unique_id(RequestBase.requestDelegat success_callback)
	{
		string url = getScriptURL(REQUEST.ACCOUNT_GET_UNIQUE_ID);
				
		// No fields are staged. session_id is included only if one is already stored.
		WWWForm form = createFormToMSGP();	
		
		RequestAPItoMSGP request = RequestAPItoMSGP.create( url, form, true );
		
		if (success_callback != null)
		{
			request.callbackLocalSuccess = success_callback;
		}
		registRequest( request );
	}
	
	//アカウント作成
	public void account_create(string device_id, RequestBase.requestDelegat success_callback)
	{
		string url = getScriptURL(REQUEST.ACCOUNT_CREATE);
		
		// device_id is the only staged field. The caller's callback receives the request on
		// success.
		addFormFieldToMSGP("device_id", device_id);
		WWWForm form = createFormToMSGP();	
		
		RequestAPItoMSGP request = RequestAPItoMSGP.create( url, form, true );
		
		if (success_callback != null)
		{
			request.callbackLocalSuccess = success_callback;
		}
		registRequest( request );
	}
	
	//ログイン
	public void account_login(string device_id, RequestBase.requestDelegat success_callback)
	{
		string url = getScriptURL(REQUEST.ACCOUNT_LOGIN);
		
		// Same single device_id field as account_create, sent to the login script instead.
		addFormFieldToMSGP("device_id", device_id);
		WWWForm form = createFormToMSGP();	
		
		RequestAPItoMSGP request = RequestAPItoMSGP.create( url, form, true );
		
		if (success_callback != null)
		{
			request.callbackLocalSuccess = success_callback;
		}
		registRequest( request );
	}
	
	//移行
	public void account_move(string user_id, string password , string device_id, RequestBase.requestDelegat success_callback)
	{
		string url = getScriptURL(REQUEST.ACCOUNT_MOVE);
		
		// All three staged fields go into the same packed map, after the common keys.
		addFormFieldToMSGP("user_id", user_id);
		addFormFieldToMSGP("password", password);
		addFormFieldToMSGP("device_id", device_id);
		WWWForm form = createFormToMSGP();	
		
		RequestAPItoMSGP request = RequestAPItoMSGP.create( url, form, true );
		
		if (success_callback != null)
		{
			request.callbackLocalSuccess = success_callback;
		}
		registRequest( request );
	}
	
	//引き継ぎパスワード取得
	public void account_get_password(RequestBase.requestDelegat success_callback)
	{
		string url = getScriptURL(REQUEST.ACCOUNT_GET_PASSWORD);
				
		// Stages nothing; the server identifies the account from the common keys.
		WWWForm form = createFormToMSGP();	
		
		RequestAPItoMSGP request = RequestAPItoMSGP.create( url, form, true );
		
		if (success_callback != null)
		{
			request.callbackLocalSuccess = success_callback;
		}
		registRequest( request );
	}
	
	//引き継ぎパスワード再発行 
	public void account_change_password(RequestBase.requestDelegat success_callback)
	{
		string url = getScriptURL(REQUEST.ACCOUNT_CHANGE_PASSWORD);
				
		// Stages nothing, like account_get_password, but targets the password reissue script.
		WWWForm form = createFormToMSGP();	
		
		RequestAPItoMSGP request = RequestAPItoMSGP.create( url, form, true );
		
		if (success_callback != null)
		{
			request.callbackLocalSuccess = success_callback;
		}
		registRequest( request );
	}
	
	//============
	//  RaceApi
	//============
	//ステージ一覧取得
	public void race_get_list(MstRace.RACE_TYPE race_type, bool album_mode, RequestBase.requestDelegat success_callback)
	{
		string url = getScriptURL(REQUEST.RACE_GET_LIST);
		
		// The enum is cast to int and the bool becomes 1 or 0 on the next line, so both values are
		// packed as integers.
		addFormFieldToMSGP("race_type", (int)race_type);
		addFormFieldToMSGP("is_album", album_mode ? 1 : 0);
		WWWForm form = createFormToMSGP();	
		
		RequestAPItoMSGP request = RequestAPItoMSGP.create( url, form, true );
		
		if (success_callback != null)
		{
			request.callbackLocalSuccess = success_callback;
		}
		registRequest( request );
	}
	
	
	//ステージ開始
	public void race_start(RequestBase.requestDelegat success_callback, int race_id, int deck_idx)
	{
		string url = getScriptURL(REQUEST.RACE_START);
		
		// Sends the race and deck indexes as two integer fields.
		addFormFieldToMSGP("race_id", race_id);
		addFormFieldToMSGP("deck_idx", deck_idx);
		WWWForm form = createFormToMSGP();	
		
		RequestAPItoMSGP request = RequestAPItoMSGP.create( url, form, true );
		
		if (success_callback != null)
		{
			request.callbackLocalSuccess = success_callback;
		}
		registRequest( request );
	}
	
	
	//ステージ終了
	public void race_result(RequestBase.requestDelegat success_callback, int race_id, int clear_battle_point, int get_exp, int get_money, int[] get_reward_id_list, int[] get_boss_rare_reward_id_list, int[] get_boss_reward_id_list, int[] stage_clear_battle_point_list, int[] win_boss_id_list, string support_user_id, int deck_idx, int get_score)
	{
		string url = getScriptURL(REQUEST.RACE_RESULT);
		
		// Stages twelve fields. The five id and point lists are passed as int[] and packed as
		// MessagePack arrays, with no conversion.
		addFormFieldToMSGP("race_id", race_id);
		addFormFieldToMSGP("clear_battle_point", clear_battle_point);
		addFormFieldToMSGP("get_exp", get_exp);
		addFormFieldToMSGP("get_money", get_money);
		addFormFieldToMSGP("get_reward_id_list", get_reward_id_list);
		addFormFieldToMSGP("get_boss_rare_reward_id_list", get_boss_rare_reward_id_list);
		addFormFieldToMSGP("get_boss_reward_id_list", get_boss_reward_id_list);
		addFormFieldToMSGP("stage_clear_battle_point_list", stage_clear_battle_point_list);
		addFormFieldToMSGP("win_boss_id_list", win_boss_id_list);
		
		addFormFieldToMSGP("support_user_id", support_user_id);
		addFormFieldToMSGP("deck_idx", deck_idx);
		addFormFieldToMSGP("get_score", get_score);
		WWWForm form = createFormToMSGP();	
		
		RequestAPItoMSGP request = RequestAPItoMSGP.create( url, form, true );
		
		if (success_callback != null)
		{
			request.callbackLocalSuccess = success_callback;
		}
		registRequest( request );
	}
	
	
	//ステージ応援者リスト
	public void race_get_supporter_list(RequestBase.requestDelegat success_callback)
	{
		string url = getScriptURL(REQUEST.RACE_GET_SUPPORTER_LIST);
		
		// is_tutorial is staged only during the tutorial. Otherwise the key is absent rather than
		// sent as 0.
		if (DataFrameCtrl.Instance.isTutorial)
		{
			addFormFieldToMSGP("is_tutorial", 1);
		}
		WWWForm form = createFormToMSGP();	
		
		RequestAPItoMSGP request = RequestAPItoMSGP.create( url, form, true );
		
		if (success_callback != null)
		{
			request.callbackLocalSuccess = success_callback;
		}
		registRequest( request );
	}
	
	
	//レースポイント回復
	public void race_recover_race_point(RequestBase.requestDelegat success_callback, bool is_use_ticket)
	{
		string url = getScriptURL(REQUEST.RACE_RECOVER_RACE_POINT);
		
		// The bool is sent as 1 when a ticket is used and 0 otherwise.
		addFormFieldToMSGP("is_ticket", is_use_ticket ? 1 : 0);
		WWWForm form = createFormToMSGP();	
		
		RequestAPItoMSGP request = RequestAPItoMSGP.create( url, form, true );
		
		if (success_callback != null)
		{
			request.callbackLocalSuccess = success_callback;
		}
		registRequest( request );
	}
	
	
	//リトライ
	public void race_continue(RequestBase.requestDelegat success_callback, bool is_use_ticket)
	{
		string url = getScriptURL(REQUEST.RACE_CONTINUE);
		
		// Uses the same is_ticket encoding as race_recover_race_point.
		addFormFieldToMSGP("is_ticket", is_use_ticket ? 1 : 0);
		WWWForm form = createFormToMSGP();	
		
		RequestAPItoMSGP request = RequestAPItoMSGP.create( url, form, true );
		
		if (success_callback != null)
		{
			request.callbackLocalSuccess = success_callback;
		}
		registRequest( request );
	}
	
	
	//============
	//  PlayerApi
	//============
	//プレイヤーデータ取得
	public void player_get_data(RequestBase.requestDelegat success_callback)
	{
		string url = getScriptURL(REQUEST.PLAYER_GET_DATA);
				
		// Stages nothing; the form carries only the common keys.
		WWWForm form = createFormToMSGP();	
		
		RequestAPItoMSGP request = RequestAPItoMSGP.create( url, form, true );
		
		if (success_callback != null)
		{
			request.callbackLocalSuccess = success_callback;
		}
		registRequest( request );
	}
	
	//プレイヤー簡易データ取得
	public void player_get_simple_data(RequestBase.requestDelegat success_callback, string user_id)
	{
		string url = getScriptURL(REQUEST.PLAYER_GET_SIMPLE_DATA);
		
		// Sends the target user_id in the packed map alongside the caller's own session_id.
		addFormFieldToMSGP("user_id", user_id);
		WWWForm form = createFormToMSGP();	
		
		RequestAPItoMSGP request = RequestAPItoMSGP.create( url, form, true );
		
		if (success_callback != null)
		{
			request.callbackLocalSuccess = success_callback;
		}
		registRequest( request );
	}
	
	//図鑑リスト取得
	public void player_get_album_list(RequestBase.requestDelegat success_callback)
	{
		string url = getScriptURL(REQUEST.PLAYER_GET_ALBUM_LIST);
				
		// Stages nothing; only the common keys are sent.
		WWWForm form = createFormToMSGP();	
		
		RequestAPItoMSGP request = RequestAPItoMSGP.create( url, form, true );
		
		if (success_callback != null)
		{
			request.callbackLocalSuccess = success_callback;
		}
		registRequest( request );
	}
	
	//図鑑ステータスボーナス受取
	public void player_receive_album_achievement(RequestBase.requestDelegat success_callback)
	{
		string url = getScriptURL(REQUEST.PLAYER_RECEIVE_ALBUM_ACHIEVEMENT);
				
		// Stages nothing, like player_get_album_list.
		WWWForm form = createFormToMSGP();	
		
		RequestAPItoMSGP request = RequestAPItoMSGP.create( url, form, true );
		
		if (success_callback != null)
		{
			request.callbackLocalSuccess = success_callback;
		}
		registRequest( request );
	}
	
	//ホーム情報取得
	public void player_get_home_info(RequestBase.requestDelegat success_callback)
	{
		string url = getScriptURL(REQUEST.PLAYER_GET_HOME_INFO);
		
		// Same conditional is_tutorial field as race_get_supporter_list.
		if (DataFrameCtrl.Instance.isTutorial)
		{
			addFormFieldToMSGP("is_tutorial", 1);
		}
		WWWForm form = createFormToMSGP();	
		
		RequestAPItoMSGP request = RequestAPItoMSGP.create( url, form, true );
		
		if (success_callback != null)
		{
			request.callbackLocalSuccess = success_callback;
		}
		registRequest( request );
	}
	
	//カードリスト取得
	public void player_get_card_list(RequestBase.requestDelegat success_callback)
	{
		string url = getScriptURL(REQUEST.PLAYER_GET_CARD_LIST);
				
		// Stages nothing; only the common keys are sent.
		WWWForm form = createFormToMSGP();	
		
		RequestAPItoMSGP request = RequestAPItoMSGP.create( url, form, true );
		
		if (success_callback != null)
		{
			request.callbackLocalSuccess = success_callback;
		}
		registRequest( request );
	}
	
	//カード売却実行
	public void player_sell_card(RequestBase.requestDelegat success_callback, long[] card_idxs)
	{
		string url = getScriptURL(REQUEST.PLAYER_SELL_CARD);
		
		// The card indexes are a long[], packed as one array field.
		addFormFieldToMSGP("card_idxs", card_idxs);
		WWWForm form = createFormToMSGP();	
		
		RequestAPItoMSGP request = RequestAPItoMSGP.create( url, form, true );
		
		if (success_callback != null)
		{
			request.callbackLocalSuccess = success_callback;
		}
		registRequest( request );
	}
	
	//フレンドリスト取得
	public void player_get_friend_list(RequestBase.requestDelegat success_callback)
	{
		string url = getScriptURL(REQUEST.PLAYER_GET_FRIEND_LIST);
				
		// Stages nothing; only the common keys are sent.
		WWWForm form = createFormToMSGP();	
		
		RequestAPItoMSGP request = RequestAPItoMSGP.create( url, form, true );
		
		if (success_callback != null)
		{
			request.callbackLocalSuccess = success_callback;
		}
		registRequest( request );
	}
	
	//お気に入り登録
	public void player_set_favorite(RequestBase.requestDelegat success_callback, string target_user_id)
	{
		string url = getScriptURL(REQUEST.PLAYER_SET_FAVORITE);
		
		// One target_user_id field. player_unset_favorite sends the same shape to a different
		// script.
		addFormFieldToMSGP("target_user_id", target_user_id);
		WWWForm form = createFormToMSGP();	
		
		RequestAPItoMSGP request = RequestAPItoMSGP.create( url, form, true );
		
		if (success_callback != null)
		{
			request.callbackLocalSuccess = success_callback;
		}
		registRequest( request );
	}
	
	//お気に入り解除
	public void player_unset_favorite(RequestBase.requestDelegat success_callback, string target_user_id)
	{
		string url = getScriptURL(REQUEST.PLAYER_UNSET_FAVORITE);
		
		// Same single field as player_set_favorite.
		addFormFieldToMSGP("target_user_id", target_user_id);
		WWWForm form = createFormToMSGP();	
		
		RequestAPItoMSGP request = RequestAPItoMSGP.create( url, form, true );
		
		if (success_callback != null)
		{
			request.callbackLocalSuccess = success_callback;
		}
		registRequest( request );
	}
	
	//フレンド申請リスト取得
	public void player_get_request_friend_list(RequestBase.requestDelegat success_callback)
	{
		string url = getScriptURL(REQUEST.PLAYER_GET_REQUEST_FRIEND_LIST);
				
		// Stages nothing; only the common keys are sent.
		WWWForm form = createFormToMSGP();	
		
		RequestAPItoMSGP request = RequestAPItoMSGP.create( url, form, true );
		
		if (success_callback != null)
		{
			request.callbackLocalSuccess = success_callback;
		}
		registRequest( request );
	}
	
	//フレンド申請中リスト取得
	public void player_get_pending_friend_list(RequestBase.requestDelegat success_callback)
	{
		string url = getScriptURL(REQUEST.PLAYER_GET_PENDING_FRIEND_LIST);
				
		// Stages nothing; only the common keys are sent.
		WWWForm form = createFormToMSGP();	
		
		RequestAPItoMSGP request = RequestAPItoMSGP.create( url, form, true );
		
		if (success_callback != null)
		{
			request.callbackLocalSuccess = success_callback;
		}
		registRequest( request );
	}
	
	//フレンド申請送信
	public void player_send_friend(RequestBase.requestDelegat success_callback, string target_user_id, string text)
	{
		string url = getScriptURL(REQUEST.PLAYER_SEND_FRIEND);
		
		// Sends a target user plus free text. player_agree_friend and player_send_comment stage
		// the same two keys.
		addFormFieldToMSGP("target_user_id", target_user_id);
		addFormFieldToMSGP("text", text);
		WWWForm form = createFormToMSGP();	
		
		RequestAPItoMSGP request = RequestAPItoMSGP.create( url, form, true );
		
		if (success_callback != null)
		{
			request.callbackLocalSuccess = success_callback;
		}
		registRequest( request );
	}
	
	//フレンド申請承認
	public void player_agree_friend(RequestBase.requestDelegat success_callback, string target_user_id, string text)
	{
		string url = getScriptURL(REQUEST.PLAYER_AGREE_FRIEND);
		
		// Same target_user_id and text pair as player_send_friend.
		addFormFieldToMSGP("target_user_id", target_user_id);
		addFormFieldToMSGP("text", text);
		WWWForm form = createFormToMSGP();	
		
		RequestAPItoMSGP request = RequestAPItoMSGP.create( url, form, true );
		
		if (success_callback != null)
		{
			request.callbackLocalSuccess = success_callback;
		}
		registRequest( request );
	}
	
	//フレンド申請拒否
	public void player_reject_friend(RequestBase.requestDelegat success_callback, string target_user_id)
	{
		string url = getScriptURL(REQUEST.PLAYER_REJECT_FRIEND);
		
		// One target_user_id field. player_cancel_friend and player_unset_friend use the same
		// shape.
		addFormFieldToMSGP("target_user_id", target_user_id);
		WWWForm form = createFormToMSGP();	
		
		RequestAPItoMSGP request = RequestAPItoMSGP.create( url, form, true );
		
		if (success_callback != null)
		{
			request.callbackLocalSuccess = success_callback;
		}
		registRequest( request );
	}
	
	//フレンド申請キャンセル
	public void player_cancel_friend(RequestBase.requestDelegat success_callback, string target_user_id)
	{
		string url = getScriptURL(REQUEST.PLAYER_CANCEL_FRIEND);
		
		// Same single field as player_reject_friend.
		addFormFieldToMSGP("target_user_id", target_user_id);
		WWWForm form = createFormToMSGP();	
		
		RequestAPItoMSGP request = RequestAPItoMSGP.create( url, form, true );
		
		if (success_callback != null)
		{
			request.callbackLocalSuccess = success_callback;
		}
		registRequest( request );
	}
	
	//フレンド解除
	public void player_unset_friend(RequestBase.requestDelegat success_callback, string target_user_id)
	{
		string url = getScriptURL(REQUEST.PLAYER_UNSET_FRIEND);
		
		// Same single field as player_reject_friend.
		addFormFieldToMSGP("target_user_id", target_user_id);
		WWWForm form = createFormToMSGP();	
		
		RequestAPItoMSGP request = RequestAPItoMSGP.create( url, form, true );
		
		if (success_callback != null)
		{
			request.callbackLocalSuccess = success_callback;
		}
		registRequest( request );
	}
	
	//コメントリスト取得
	public void player_get_comment_list(RequestBase.requestDelegat success_callback)
	{
		string url = getScriptURL(REQUEST.PLAYER_GET_COMMENT_LIST);
				
		// Stages nothing; only the common keys are sent.
		WWWForm form = createFormToMSGP();	
		
		RequestAPItoMSGP request = RequestAPItoMSGP.create( url, form, true );
		
		if (success_callback != null)
		{
			request.callbackLocalSuccess = success_callback;
		}
		registRequest( request );
	}
	
	//コメント送信
	public void player_send_comment(RequestBase.requestDelegat success_callback, string target_user_id, string text)
	{
		string url = getScriptURL(REQUEST.PLAYER_SEND_COMMENT);
		
		// Same target_user_id and text pair as player_send_friend.
		addFormFieldToMSGP("target_user_id", target_user_id);
		addFormFieldToMSGP("text", text);
		WWWForm form = createFormToMSGP();	
		
		RequestAPItoMSGP request = RequestAPItoMSGP.create( url, form, true );
		
		if (success_callback != null)
		{
			request.callbackLocalSuccess = success_callback;
		}
		registRequest( request );
	}
	
	//コメント削除
	public void player_delete_comment(RequestBase.requestDelegat success_callback, int comment_idx)
	{
		string url = getScriptURL(REQUEST.PLAYER_DELETE_COMMENT);
		
		// The comment index is sent as an int.
		addFormFieldToMSGP("comment_idx", comment_idx);
		WWWForm form = createFormToMSGP();	
		
		RequestAPItoMSGP request = RequestAPItoMSGP.create( url, form, true );
		
		if (success_callback != null)
		{
			request.callbackLocalSuccess = success_callback;
		}
		registRequest( request );
	}
	
	//プレゼントリスト取得
	public void player_get_present_list(RequestBase.requestDelegat success_callback)
	{
		string url = getScriptURL(REQUEST.PLAYER_GET_PRESENT_LIST);
				
		// Stages nothing; only the common keys are sent.
		WWWForm form = createFormToMSGP();	
		
		RequestAPItoMSGP request = RequestAPItoMSGP.create( url, form, true );
		
		if (success_callback != null)
		{
			request.callbackLocalSuccess = success_callback;
		}
		registRequest( request );
	}
	
	//プレゼント受取
	public void player_recieve_present(RequestBase.requestDelegat success_callback, string[] present_ids)
	{
		string url = getScriptURL(REQUEST.PLAYER_RECIEVE_PRESENT);
		
		// The present ids are a string[], packed as one array field.
		addFormFieldToMSGP("present_ids", present_ids);
		WWWForm form = createFormToMSGP();	
		
		RequestAPItoMSGP request = RequestAPItoMSGP.create( url, form, true );
		
		if (success_callback != null)
		{
			request.callbackLocalSuccess = success_callback;
		}
		registRequest( request );
	}
	
	//プレイヤー名変更
	public void player_set_player_name(RequestBase.requestDelegat success_callback, string player_name)
	{
		string url = getScriptURL(REQUEST.PLAYER_SET_PLAYER_NAME);
		
		// The new name is sent as the single player_name field.
		addFormFieldToMSGP("player_name", player_name);
		WWWForm form = createFormToMSGP();	
		
		RequestAPItoMSGP request = RequestAPItoMSGP.create( url, form, true );
		
		if (success_callback != null)
		{
			request.callbackLocalSuccess = success_callback;
		}
		registRequest( request );
	}
	
	//チュートリアル状態更新
	public void player_tutorial_update(RequestBase.requestDelegat success_callback, int tutorial_idx)
	{
		string url = getScriptURL(REQUEST.PLAYER_TUTORIAL_UPDATE);
		
		// The tutorial step is sent as the integer tutorial_idx.
		addFormFieldToMSGP("tutorial_idx", tutorial_idx);
		WWWForm form = createFormToMSGP();	
		
		RequestAPItoMSGP request = RequestAPItoMSGP.create( url, form, true );
		
		if (success_callback != null)
		{
			request.callbackLocalSuccess = success_callback;
		}
		registRequest( request );
	}
	
	//チュートリアル終了
	public void player_tutorial_finish(RequestBase.requestDelegat success_callback)
	{
		string url = getScriptURL(REQUEST.PLAYER_TUTORIAL_FINISH);
				
		// Stages nothing; only the common keys are sent.
		WWWForm form = createFormToMSGP();	
		
		RequestAPItoMSGP request = RequestAPItoMSGP.create( url, form, true );
		
		if (success_callback != null)
		{
			request.callbackLocalSuccess = success_callback;
		}
		registRequest( request );
	}
	
	//初心者ミッション一覧取得
	public void player_beginner_achievement_list_get(RequestBase.requestDelegat success_callback)
	{
		string url = getScriptURL(REQUEST.PLAYER_BEGINNER_ACHIEVEMENT_LIST_GET);
				
		// Stages nothing; only the common keys are sent.
		WWWForm form = createFormToMSGP();	
		
		RequestAPItoMSGP request = RequestAPItoMSGP.create( url, form, true );
		
		if (success_callback != null)
		{
			request.callbackLocalSuccess = success_callback;
		}
		registRequest( request );
	}
	
	//初心者ミッション報酬受取
	public void player_beginner_achievement_get_reward(RequestBase.requestDelegat success_callback, int achievement_id)
	{
		string url = getScriptURL(REQUEST.PLAYER_BEGINNER_ACHIEVEMENT_GET_REWARD);
		
		// The achievement to claim is sent as an integer id.
		addFormFieldToMSGP("achievement_id", achievement_id);
		WWWForm form = createFormToMSGP();	
		
		RequestAPItoMSGP request = RequestAPItoMSGP.create( url, form, true );
		
		if (success_callback != null)
		{
			request.callbackLocalSuccess = success_callback;
		}
		registRequest( request );
	}
	
	//レビュー記入済み
	public void player_review_write(RequestBase.requestDelegat success_callback)
	{
		string url = getScriptURL(REQUEST.PLAYER_REVIEW_WRITE);
				
		// Stages nothing; only the common keys are sent.
		WWWForm form = createFormToMSGP();	
		
		RequestAPItoMSGP request = RequestAPItoMSGP.create( url, form, true );
		
		if (success_callback != null)
		{
			request.callbackLocalSuccess = success_callback;
		}
		registRequest( request );
	}
	
	//============
	//  DeckApi
	//============
	//デッキ取得
	public void deck_get(RequestBase.requestDelegat success_callback, int deck_idx)
	{
		string url = getScriptURL(REQUEST.DECK_GET);
		
		// The deck index is staged as given; deck_get_all calls this method with a fixed value.
		addFormFieldToMSGP("deck_idx", deck_idx);
		WWWForm form = createFormToMSGP();	
		
		RequestAPItoMSGP request = RequestAPItoMSGP.create( url, form, true );
		
		if (success_callback != null)
		{
			request.callbackLocalSuccess = success_callback;
		}
		registRequest( request );
	}
	
	//全デッキ取得
	public void deck_get_all(RequestBase.requestDelegat success_callback)
	{
		// Calls deck_get with deck_idx 255, reusing its URL, form building and callback handling.
		deck_get(success_callback, 255);
	}
	
	//デッキセット変更
	public void deck_set(RequestBase.requestDelegat success_callback, int deck_idx, List<ChangeDeck> change_deck_list)
	{
		string url = getScriptURL(REQUEST.DECK_SET);
		
		// Rebuilds the ChangeDeck objects as nested object arrays of string-keyed dictionaries,
		// which the BoxingPacker packs as arrays of maps.
		List<object> param_change_deck_list = new List<object>();
		
		foreach (ChangeDeck deck in change_deck_list)
		{
			List<object> param_card_list = new List<object>();
			
			foreach (ChangeDeckCard card in deck.card_list)
			{
				// Example: a deck with deck_idx 1 holding two cards becomes {deck_idx: 1,
				// card_list: [{deck_order, card_idx}, {deck_order, card_idx}]}.
				param_card_list.Add(new Dictionary<string, object>()
				{
					{"deck_order", card.deck_order},
					{"card_idx", card.card_idx},
				});
			}
			
			param_change_deck_list.Add(new Dictionary<string, object>()
			{
				{"deck_idx", deck.deck_idx},
				{"card_list", param_card_list.ToArray()},
			});
		}
		
		// The outer list is converted to object[] before staging, and a separate top-level
		// deck_idx is staged after it.
		addFormFieldToMSGP("change_deck_list", param_change_deck_list.ToArray());
		addFormFieldToMSGP("deck_idx", deck_idx);
		WWWForm form = createFormToMSGP();	
		
		RequestAPItoMSGP request = RequestAPItoMSGP.create( url, form, true );
		
		if (success_callback != null)
		{
			request.callbackLocalSuccess = success_callback;
		}
		registRequest( request );
	}
	
	//============
	//  MixApi
	//============
	//強化合成
	public void strengthen_mix(RequestBase.requestDelegat success_callback, long base_card_idx, long[] material_card_idxs)
	{
		string url = getScriptURL(REQUEST.STRENGTHEN_MIX);
		
		// The base card index is a long and the material indexes a long[].
		addFormFieldToMSGP("base_card_idx", base_card_idx);
		addFormFieldToMSGP("material_card_idxs", material_card_idxs);
		WWWForm form = createFormToMSGP();	
		
		RequestAPItoMSGP request = RequestAPItoMSGP.create( url, form, true );
		
		if (success_callback != null)
		{
			request.callbackLocalSuccess = success_callback;
		}
		registRequest( request );
	}
	
	//再誕合成
	public void rebirth_mix(RequestBase.requestDelegat success_callback, long base_card_idx, long material_card_idx)
	{
		string url = getScriptURL(REQUEST.REBIRTH_MIX);
		
		// Unlike strengthen_mix, rebirth takes a single long material_card_idx rather than an
		// array.
		addFormFieldToMSGP("base_card_idx", base_card_idx);
		addFormFieldToMSGP("material_card_idx", material_card_idx);
		WWWForm form = createFormToMSGP();	
		
		RequestAPItoMSGP request = RequestAPItoMSGP.create( url, form, true );
		
		if (success_callback != null)
		{
			request.callbackLocalSuccess = success_callback;
		}
		registRequest( request );
	}
	
	//進化合成
	public void evolution_mix(RequestBase.requestDelegat success_callback, long base_card_idx)
	{
		string url = getScriptURL(REQUEST.EVOLUTION_MIX);
		
		// Only the base card index is sent.
		addFormFieldToMSGP("base_card_idx", base_card_idx);
		WWWForm form = createFormToMSGP();	
		
		RequestAPItoMSGP request = RequestAPItoMSGP.create( url, form, true );
		
		if (success_callback != null)
		{
			request.callbackLocalSuccess = success_callback;
		}
		registRequest( request );
	}
	
	//============
	//  GachaApi
	//============
	//ガチャ一覧取得
	public void gacha_get_list(RequestBase.requestDelegat success_callback)
	{
		string url = getScriptURL(REQUEST.GACHA_GET_LIST);
				
		// Stages nothing; only the common keys are sent.
		WWWForm form = createFormToMSGP();	
		
		RequestAPItoMSGP request = RequestAPItoMSGP.create( url, form, true );
		
		if (success_callback != null)
		{
			request.callbackLocalSuccess = success_callback;
		}
		registRequest( request );
	}
	
	//ガチャを引く
	public void gacha_play(RequestBase.requestDelegat success_callback, int gacha_id, GachaSelectPhase.EXCHANGE_ITEM use_exchange_item)
	{
		string url = getScriptURL(REQUEST.GACHA_PLAY);
		// The exchange item enum is cast to int before staging.
		addFormFieldToMSGP("gacha_id", gacha_id);
		addFormFieldToMSGP("use_exchange_item", (int)use_exchange_item);
		
		WWWForm form = createFormToMSGP();	
		
		RequestAPItoMSGP request = RequestAPItoMSGP.create( url, form, true );
		
		if (success_callback != null)
		{
			request.callbackLocalSuccess = success_callback;
		}
		registRequest( request );
	}
	
	//ガチャ課金チェック
	public void gacha_purchase_check(RequestBase.requestDelegat success_callback, int gacha_id)
	{
		string url = getScriptURL(REQUEST.GACHA_PURCHASE_CHECK);
		// Sends only the gacha id to the purchase check script.
		addFormFieldToMSGP("gacha_id", gacha_id);
		WWWForm form = createFormToMSGP();	
		
		RequestAPItoMSGP request = RequestAPItoMSGP.create( url, form, true );
		
		if (success_callback != null)
		{
			request.callbackLocalSuccess = success_callback;
		}
		registRequest( request );
	}
	
	//ガチャを引く－課金
	public void payment_gacha_play(RequestBase.requestDelegat success_callback, int gacha_id, GachaSelectPhase.EXCHANGE_ITEM use_exchange_item, 
	                               string product_id, string payment_id, int quantity, int price, long ordered_time, string signature, string signedData)
	{
		// Targets the same GACHA_PLAY script as gacha_play. The purchase fields are added to the
		// same map, and the signed data goes under the camelCase key signedData.
		string url = getScriptURL(REQUEST.GACHA_PLAY);
		addFormFieldToMSGP("gacha_id", gacha_id);
		addFormFieldToMSGP("use_exchange_item", (int)use_exchange_item);
		
		//課金処理用
        addFormFieldToMSGP("product_id", product_id);
		addFormFieldToMSGP("payment_id", payment_id);
		addFormFieldToMSGP("quantity", quantity);
		addFormFieldToMSGP("price", price);
		addFormFieldToMSGP("ordered_time", ordered_time);
		addFormFieldToMSGP("signature", signature);
		addFormFieldToMSGP("signedData", signedData);
		
		WWWForm form = createFormToMSGP();	
		
		RequestAPItoMSGP request = RequestAPItoMSGP.create( url, form, true );
		
		if (success_callback != null)
		{
			request.callbackLocalSuccess = success_callback;
		}
		registRequest( request );
	}
	
	//============
	//  ShopApi
	//============
	//ショップ一覧取得
	public void shop_get_list(RequestBase.requestDelegat success_callback)
	{
		string url = getScriptURL(REQUEST.SHOP_GET_LIST);
				
		WWWForm form = createFormToMSGP();	
		
		RequestAPItoMSGP request = RequestAPItoMSGP.create( url, form, true );
		
		if (success_callback != null)
		{
			request.callbackLocalSuccess = success_callback;
		}
		registRequest( request );
	}
	
	//ショップで購入
	public void shop_buy(RequestBase.requestDelegat success_callback, string product_id, string payment_id, int quantity, int price, long ordered_time, string signature, string signed_data, string receipt_data)
	{
		string url = getScriptURL(REQUEST.SHOP_BUY);
		
		addFormFieldToMSGP("product_id", product_id);
		addFormFieldToMSGP("payment_id", payment_id);
		addFormFieldToMSGP("quantity", quantity);
		addFormFieldToMSGP("price", price);
		addFormFieldToMSGP("ordered_time", ordered_time);
		// signature, signed data and receipt data are staged only when non-empty, so a purchase
		// that lacks one omits that key. The signed_data parameter is sent under the key
		// signedData.
		if (!string.IsNullOrEmpty(signature)) {	addFormFieldToMSGP("signature", signature);	}
		if (!string.IsNullOrEmpty(signed_data)) {	addFormFieldToMSGP("signedData", signed_data);	}
		if (!string.IsNullOrEmpty(receipt_data)) {	addFormFieldToMSGP("receipt_data", receipt_data);	}
		
		WWWForm form = createFormToMSGP();	
		
		RequestAPItoMSGP request = RequestAPItoMSGP.create( url, form, true );
		
		if (success_callback != null)
		{
			request.callbackLocalSuccess = success_callback;
		}
		registRequest( request );
	}
	
	//ショップ課金チェック
	public void shop_purchase_check(RequestBase.requestDelegat success_callback, string product_id)
	{
		string url = getScriptURL(REQUEST.SHOP_PURCHASE_CHECK);
		// Sends only the product id to the purchase check script.
		addFormFieldToMSGP("product_id", product_id);
		WWWForm form = createFormToMSGP();	
		
		RequestAPItoMSGP request = RequestAPItoMSGP.create( url, form, true );
		
		if (success_callback != null)
		{
			request.callbackLocalSuccess = success_callback;
		}
		registRequest( request );
	}
	
	//============
	//  EventApi
	//============
	//シリアル入力
	public void event_input_serial(RequestBase.requestDelegat success_callback, string serial_code)
	{
		string url = getScriptURL(REQUEST.EVENT_INPUT_SERIAL);
		// The entered serial code is sent as one string field.
		addFormFieldToMSGP("serial_code", serial_code);
		WWWForm form = createFormToMSGP();	
		
		RequestAPItoMSGP request = RequestAPItoMSGP.create( url, form, true );
		
		if (success_callback != null)
		{
			request.callbackLocalSuccess = success_callback;
		}
		registRequest( request );
	}
	
	//シリアル入力完了画面情報
	public void event_get_serial_data(RequestBase.requestDelegat success_callback)
	{
		string url = getScriptURL(REQUEST.EVENT_GET_SERIAL_DATA);
				
		// Stages nothing; only the common keys are sent.
		WWWForm form = createFormToMSGP();	
		
		RequestAPItoMSGP request = RequestAPItoMSGP.create( url, form, true );
		
		if (success_callback != null)
		{
			request.callbackLocalSuccess = success_callback;
		}
		registRequest( request );
	}
	
	//イベントパラメータリスト
	public void event_get_parameter_list(RequestBase.requestDelegat success_callback)
	{
		string url = getScriptURL(REQUEST.EVENT_GET_PARAMETER_LIST);
				
		// Stages nothing; only the common keys are sent.
		WWWForm form = createFormToMSGP();	
		
		RequestAPItoMSGP request = RequestAPItoMSGP.create( url, form, true );
		
		if (success_callback != null)
		{
			request.callbackLocalSuccess = success_callback;
		}
		registRequest( request );
	}
	
	//招待情報取得
	public void event_get_invite_data(RequestBase.requestDelegat success_callback)
	{
		// Uses REQUEST.EVENT_GET_INVITE, whose slot in scripts is event_get_invite_data.php.
		string url = getScriptURL(REQUEST.EVENT_GET_INVITE);
				
		WWWForm form = createFormToMSGP();	
		
		RequestAPItoMSGP request = RequestAPItoMSGP.create( url, form, true );
		
		if (success_callback != null)
		{
			request.callbackLocalSuccess = success_callback;
		}
		registRequest( request );
	}
	
	//招待入力
	public void event_input_invite(RequestBase.requestDelegat success_callback, int invite_id, string invite_code)
	{
		string url = getScriptURL(REQUEST.EVENT_INPUT_INVITE);
		// Sends an integer invite_id and a string invite_code.
		addFormFieldToMSGP("invite_id", invite_id);
		addFormFieldToMSGP("invite_code", invite_code);
		WWWForm form = createFormToMSGP();	
		
		RequestAPItoMSGP request = RequestAPItoMSGP.create( url, form, true );
		
		if (success_callback != null)
		{
			request.callbackLocalSuccess = success_callback;
		}
		registRequest( request );
	}
	
	//招待送信
	public void event_send_invite(RequestBase.requestDelegat success_callback, int invite_id)
	{
		string url = getScriptURL(REQUEST.EVENT_SEND_INVITE);
		// Sends only the invite id.
		addFormFieldToMSGP("invite_id", invite_id);
		WWWForm form = createFormToMSGP();	
		
		RequestAPItoMSGP request = RequestAPItoMSGP.create( url, form, true );
		
		if (success_callback != null)
		{
			request.callbackLocalSuccess = success_callback;
		}
		registRequest( request );
	}

    //------------------------------------------------------------
    // 固定IPの検証用

    public void getTest(RequestBase.requestDelegat success_callback, bool is_sync)
    {
        // The only API method here that passes its caller's is_sync to RequestAPItoMSGP.create
        // instead of true.
        string url = getScriptURL(REQUEST.GET_TEST);
        WWWForm form = createFormToMSGP();

		RequestAPItoMSGP request = RequestAPItoMSGP.create( url, form, is_sync );

        if (success_callback != null)
        {
            request.callbackLocalSuccess = success_callback;
        }
		registRequest( request );
    }
}
