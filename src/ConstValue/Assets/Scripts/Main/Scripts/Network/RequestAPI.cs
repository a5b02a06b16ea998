/*
 * Sends a form to a URL with WWW, reads the reply as JSON and copies its "head" object into the
 * base class's head. request runs once per instance and polls each frame until the transfer ends,
 * is killed or passes 30 seconds. It then calls one of the failure or success callbacks. create is
 * the usual entry point and passes the loading-animation flag as true through the three-argument
 * init.
 */
using System.Collections;
using MiniJSON;
using System.Collections.Generic;

/// <summary>
/// HTTP JSON リクエスト
/// </summary>
public class RequestAPI : RequestBase
{
	/// <summary>
	/// 通信処理時のコルーチン
	/// </summary>
	public override IEnumerator request()
	{
		if (isRequest)
		{
			yield break;
		}
		isRequest = true;

		// リクエスト時間
		float stime = UnityEngine.Time.realtimeSinceStartup;

		// URLを読み込み指定
		www = new UnityEngine.WWW(url, form);
		isTimeout = false;
		progress = 0.0f;

		// 一旦 NG にしておく
		head.state = Head.STATE.NG;
		// Because head.state starts as NG, a reply that decodes but has no "head" key is handled
		// as a server error.
		head.err_msg = string.Empty;
		head.err_title = string.Empty;
		head.err_code = Head.ERROR_CODE.NONE;
		// 正しく通信出来たフラグ = true
		bool is_success = true;

		// 通信終了まで待つ
		while (!www.isDone && string.IsNullOrEmpty(www.error))
		{
			if (UnityEngine.Time.realtimeSinceStartup >= stime + 30.0f)
			{
				isTimeout = true;
			}
			// キルされた時は失敗
			if (m_Disconnect || isTimeout)
			{
				is_success = false;
				break;
			}
			// 進捗を取得
			progress = www.progress;
			yield return null;
		}
		// 通信終了
		isFinish = true;
		// isFinish is set before any callback runs, so callbacks already see the request as
		// finished.
		if (is_success)
		{
			// エラーがない場合
			if (www.isDone && string.IsNullOrEmpty(www.error))
			{
				bool isDecodeSuccess = true;
				Dictionary<string, object> json = null;
				try
				{
					// A reply that is not a JSON object gives null here. A head missing any of the
					// four keys, a head that is not a dictionary, or a state or err_code that is
					// not numeric throws instead. Both cases become a JSON_DECODE failure.
					json = Json.Deserialize(www.text) as Dictionary<string, object>;
					if ( json != null ) 
					{
						if ( json.ContainsKey("head") )
						{
							// いろいろ取り出す
							Dictionary<string, object> response_head = (Dictionary<string, object>)json["head"];
							// state and err_code are formatted to text and parsed as integers, so
							// a numeric value of any boxed type is accepted.
							head.state = (Head.STATE)int.Parse(string.Format("{0}", response_head["state"]));
							head.err_msg = string.Format("{0}", response_head["err_msg"]);
							head.err_title = string.Format("{0}", response_head["err_title"]);
							head.err_code = (Head.ERROR_CODE)int.Parse(string.Format("{0}", response_head["err_code"]));
						}
					} 
					else 
					{
						isDecodeSuccess = false;
					}
				}
				catch
				{
					json = null;
					isDecodeSuccess = false;
				}

				// ここでJSONのデコードに失敗したか判定する
				if (!isDecodeSuccess)
				{
					// エラー判定にする
					head.state = Head.STATE.NG;
					head.err_title = "通信エラー";
					// The message ends with the numeric JSON_DECODE code.
					head.err_msg = "予期せぬエラーが発生致しました\n何度も発生する場合はお手数ですが、\nサポートへお問い合わせ下さい\nエラーコード " + (int)Head.ERROR_CODE.JSON_DECODE;
					head.err_code = Head.ERROR_CODE.JSON_DECODE;
					mCallbackFailure(this);
				}
				// サーバエラー
				else if (head.state == Head.STATE.NG)
				{
					mCallbackFailure(this);
				}
				// 正しく通信できた
				else
				{
					mCallbackSuccess(this);
				}
			}
			else
			{
				// Transport error: head keeps the NG state and the empty messages set at the
				// start.
				mCallbackFailure(this);
			}
		}
		else
		{
			// エラー判定にする
			if (isTimeout)
			{
				head.state = Head.STATE.NG;
				head.err_title = "エラー";
				// Concatenating the enum puts its name in the message, not the number used in the
				// decode message.
				head.err_msg = "タイムアウトしました (" + Head.ERROR_CODE.TIME_OUT + ")";
				head.err_code = Head.ERROR_CODE.TIME_OUT;
			}
			else
			{
				head.state = Head.STATE.NG;
				head.err_title = "エラー";
				head.err_msg = "通信が切断されました。";
				head.err_code = Head.ERROR_CODE.KILL;
			}

			// 失敗時
			mCallbackFailure(this);
		}

		if (www != null)
		{
			www.Dispose();
		}

		yield break;
	}

	/// <summary>
	/// 生成処理
	/// </summary>
	/// <returns>生成したJSON通信クラス</returns>
	/// <param name="_url">URL.</param>
	/// <param name="_form">Form.</param>
	/// <param name="_is_sync">If set to <c>true</c> is_sync.</param>
	public static RequestAPI create(string _url, UnityEngine.WWWForm _form, bool _is_sync)
	{
		RequestAPI req = new RequestAPI();
		req.init(_url, _form, _is_sync);
		return req;
	}
}
