using UnityEngine;
using System.Collections;

/// <summary>
/// リクエスト基底クラス
/// </summary>
public class RequestBase
{
	// コールバック型
	public delegate void requestDelegat(RequestBase nobj);

	// 成功時コールバック (元から登録されており null になる事が無い様にしておく)
	protected requestDelegat mCallbackSuccess = (nobj) =>
	{
		// ここで何かしてもいいし、しなくてもいいし
		return;
	};

	// 失敗時コールバック (元から登録されており null になる事が無い様にしておく)
	protected requestDelegat mCallbackFailure = (nobj) =>
	{
		// ここで何かしてもいいし、しなくてもいいし
		return;
	};

	// プロパティなど
	public string url { get; protected set; }				// URL
	/// <summary>
	/// Updated only while the transfer runs. It stays at 0 for a request with no progress updates.
	/// </summary>
	public float progress { get; protected set; }			// 通信状況 0~1
	public bool isSync { get; protected set; }				// 同期か
	public WWWForm form { get; protected set; }				// フォーム
	public WWW www { get; set; }							// WWWオブジェクト
	public long fileSize { get; private set; }				// ファイルサイズ
	/// <summary>
	/// init sets this from is_sync, so sync requests ignore kill() unless setDontKill(false) is
	/// called later.
	/// </summary>
	public bool isDontKill { get; protected set; }			// キルして良いか
	public bool isRequest { get; protected set; }			// リクエストしたか
	public bool isFinish { get; protected set; }			// 全部終わったか
	public bool isTimeout { get; protected set; }			// タイムアウトしたか
	public bool isViewLoadAnime { get; protected set; }		// ローディングアニメを出すか

	/// <summary>
	/// Only a flag. The request loop checks it once per frame, so a kill takes effect on the next
	/// frame.
	/// </summary>
	protected bool m_Disconnect = false;					// 切断フラグ
	public Head head { get; protected set; }				// ヘッダ
	public int uniqueId { get; private set; }				// ユニークコード

	// コールバック
	public event requestDelegat callbackSuccess
	{ 
		// The placeholder lambda stays registered, so the invoke needs no null check even after
		// handlers are removed.
		add
		{
			mCallbackSuccess += value;
		}
		remove
		{
			mCallbackSuccess -= value;
		}
	}

	public event requestDelegat callbackFailure
	{ 
		add
		{
			mCallbackFailure += value;
		}
		remove
		{
			mCallbackFailure -= value;
		}
	}

	// ローカルのみの時
	protected requestDelegat mCallbackLocalSuccess;
	/// <summary>
	/// A plain property, so setting it replaces any earlier handler.
	/// </summary>
	public requestDelegat callbackLocalSuccess
	{
		get { return mCallbackLocalSuccess; }
		set { mCallbackLocalSuccess = value; }
	}

	/// <summary>
	/// 通信がKillしても良いか (DLとかだったらKillしなくてイイとかって時に使う)
	/// </summary>
	/// <param name="b">true / false</param>
	public void setDontKill(bool b)
	{
		isDontKill = b;
	}

	/// <summary>
	/// 強制Killの命令送信
	/// </summary>
	public void kill()
	{
		// Has no effect on a request marked don't-kill.
		if (isDontKill == false)
		{
			m_Disconnect = true;
		}
	}

	/// <summary>
	/// フォームデータ追加
	/// </summary>
	/// <param name="key"></param>
	/// <param name="value"></param>
	public void addFormField(string key, int value)
	{
		// The form is created on first use. Fields must be added before request(), because WWW is
		// built from the form at start.
		if (form == null)
			form = new UnityEngine.WWWForm();
		form.AddField(key, value);
	}
	
	/// <summary>
	/// フォームデータ追加
	/// </summary>
	/// <param name="key"></param>
	/// <param name="value"></param>
	public void addFormField(string key, string value)
	{
		if (form == null)
			form = new UnityEngine.WWWForm();
		form.AddField(key, value);
	}

	/// <summary>
	/// リクエストの通信処理コルーチン
	/// </summary>
	/// <returns>The request.</returns>
	public virtual IEnumerator request()
	{
		if (isRequest)
		{
			yield break;
		}
		isRequest = true;
		yield break;
	}

	/// <summary>
	/// 初期化処理
	/// </summary>
	public void init(string url, WWWForm form, bool is_sync)
	{
		init (url, form, is_sync, true);
	}

	public void init(string url, WWWForm form, bool is_sync, bool is_view_loadanime)
	{
		this.url = string.Empty;
		progress = 0.0f;
		// Sync requests cannot be killed by default.
		isDontKill = is_sync;
		isRequest = false;
		isFinish = false;
		isViewLoadAnime = is_view_loadanime;
		m_Disconnect = false;
		isTimeout = false;
		// This reseeds the global UnityEngine.Random, so it changes the sequence for every other
		// Random user.
		Random.seed = Random.Range(int.MinValue, int.MaxValue);
		uniqueId = Random.Range(int.MinValue, int.MaxValue);

		this.url = url;
		this.form = form;
		this.head = new Head();
		this.isSync = is_sync;
	}
}
