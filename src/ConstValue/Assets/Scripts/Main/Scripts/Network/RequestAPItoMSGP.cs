/*
 * Sends a form with WWW and decodes the reply as MessagePack, keeping both the raw bytes and the
 * unpacked map for callers to read. request uses the same once-only, per-frame polling with a
 * 30-second limit as the JSON request. It copies the reply's "head" into head and calls one
 * failure or success callback. Dispose only drops the two stored reply references, while the WWW
 * is disposed by request itself.
 */
using System.Collections;
using System;
using MiniJSON;
using MsgPack;
using System.Collections.Generic;

/// <summary>
/// HTTP Post API (MSGP) リクエスト
/// </summary>
public class RequestAPItoMSGP : RequestBase, IDisposable
{
	public byte[] responseRaw {get; private set;}
	public IDictionary<string, object> response {get; private set;}
	/// <summary>
	/// One static unpacker is shared by every instance.
	/// </summary>
	static private MsgPack.BoxingPacker mMsgPacker = new MsgPack.BoxingPacker();

	public void Dispose()
	{
		responseRaw = null;
		response = null;
	}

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

		// 一旦出来た事にしておく
		head.state = Head.STATE.OK;
		// Unlike the JSON request, head starts as OK, so a reply map without a "head" key counts
		// as success.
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
			if (m_Disconnect || isTimeout)
			{
				is_success = false;
				break;
			}
			progress = www.progress;
			yield return null;

		}

		// 通信終了
		isFinish = true;
		if (is_success)
		{
			if (www.isDone && string.IsNullOrEmpty(www.error))
			{
				bool isDecodeSuccess = true;
				try
				{
					// Stored before unpacking, so the raw bytes stay available even when decoding
					// fails.
					responseRaw = www.bytes;
					this.response = mMsgPacker.Unpack (www.bytes) as IDictionary<string, object>;
					if ( this.response != null ) 
					{
						if ( this.response.ContainsKey("head") )
						{
					 		// いろいろ取り出す
					 		Dictionary<string, object> response_head = (Dictionary<string, object>)this.response["head"];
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
					isDecodeSuccess = false;
				}

				// ここでデコードに失敗したか判定する
				if (!isDecodeSuccess)
				{
					// エラー判定にする
					head.state = Head.STATE.NG;
					head.err_title = "通信エラー";
					// Decode failures here reuse the JSON_DECODE code, although the reply format
					// is MessagePack.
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
				// エラー判定にする
				head.err_title = "通信エラー";
				head.err_msg = "予期せぬエラーが発生致しました\n何度も発生する場合はお手数ですが、\nサポートへお問い合わせ下さい\nエラーコード " + (int)Head.ERROR_CODE.SYSTEM;
				head.err_code = Head.ERROR_CODE.SYSTEM;

				// 失敗時
				mCallbackFailure(this);
			}
		}
		else
		{
			// エラー判定にする
			if (isTimeout)
			{
				head.state = Head.STATE.NG;
				head.err_title = "通信エラー";
				head.err_msg = "タイムアウトしました (" + Head.ERROR_CODE.TIME_OUT + ")";
				head.err_code = Head.ERROR_CODE.TIME_OUT;
			}
			else
			{
				head.state = Head.STATE.NG;
				head.err_title = "通信エラー";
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
	/// <returns>生成したMSGP通信クラス</returns>
	/// <param name="_url">URL.</param>
	/// <param name="_form">Form.</param>
	/// <param name="_is_sync">If set to <c>true</c> is_sync.</param>
	public static RequestAPItoMSGP create(string _url, UnityEngine.WWWForm _form, bool _is_sync)
	{
		RequestAPItoMSGP req = new RequestAPItoMSGP();
		req.init(_url, _form, _is_sync);
		return req;
	}
}
