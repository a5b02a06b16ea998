// Stand-in for the game's PHP server (a game's server: not rebuilt): answers POST {Url}/php/<script>.php on 127.0.0.1.
using System;
using System.Buffers;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using MessagePack;

namespace GameServer
{
	// Marks a handler method; the method's name is the script name. Open: needs no session.
	[AttributeUsage(AttributeTargets.Method)]
	public class ApiAttribute : Attribute
	{
		public bool Open;
	}

	// Thrown by handlers and helpers: becomes a head error. Soft: state OK with err_code (the client's success handler checks it).
	public class ApiError : Exception
	{
		public int Code;
		public bool Soft;
		public ApiError(int code, string msg = null, bool soft = false) : base(msg ?? Err.Message(code)) { Code = code; Soft = soft; }
	}

	// Head.ERROR_CODE numbers used here.
	public static partial class Err
	{
		public const int SYSTEM = 1, PARAM_INVALID = 2, MAINTENANCE = 3, MASTER_DATA_UPDATE = 7;
		public const int SESSION_UNAUTHORIZED = 100, SESSION_EXPIRED = 102;
		public const int ACCOUNT_INVALID_PASSWORD = 200, ACCOUNT_NOT_EXSITS = 201, ACCOUNT_IS_SAME = 202;
		public const int USER_NOT_EXIST = 300;

		public static string Message(int code)
		{
			switch (code)
			{
				case PARAM_INVALID: return "パラメータが不正です";
				case MAINTENANCE: return "只今メンテナンス中です";
				case MASTER_DATA_UPDATE: return "ゲームデータが更新されました";
				case SESSION_UNAUTHORIZED: return "認証されていません";
				case SESSION_EXPIRED: return "認証の有効期限が切れました";
				case ACCOUNT_INVALID_PASSWORD: return "IDまたはパスワードが正しくありません";
				case ACCOUNT_NOT_EXSITS: return "アカウントが見つかりません";
				case ACCOUNT_IS_SAME: return "ご利用中のアカウントと同じです";
				case USER_NOT_EXIST: return "ユーザーが存在しません";
				default: return "エラーが発生しました";
			}
		}
	}

	// One API call: the decoded post_data fields and the session's user.
	public class Request
	{
		public Row Fields;
		public string UserId;
		public Store Store;

		public bool Has(string key) { return Fields.ContainsKey(key) && Fields[key] != null; }
		public object Get(string key)
		{
			if (!Has(key)) throw new ApiError(Err.PARAM_INVALID, "パラメータが不正です (" + key + ")");
			return Fields[key];
		}
		public string Str(string key) { return Get(key).ToString(); }
		public int Int(string key) { return Convert.ToInt32(Get(key)); }
		public long Long(string key) { return Convert.ToInt64(Get(key)); }
		public List<object> List(string key) { return Get(key) as List<object> ?? throw new ApiError(Err.PARAM_INVALID, "パラメータが不正です (" + key + ")"); }
		// The session user's player row.
		public Row Player
		{
			get { return Store.Player(UserId) ?? throw new ApiError(Err.USER_NOT_EXIST); }
		}
	}

	public partial class Server : IDisposable
	{
		public Store Store { get; private set; }
		public string Url { get; private set; }
		// Receives one line per call (script and err_code); null: silent.
		public Action<string> Log;
		// Set by tests only (as InAppPurchase.testPays): store receipts are accepted. Off, every receipt is refused; Reset puts it off.
		public bool testVerifies;

		// The file the store is kept in between starts (KeepIn); null: the store lives as long as the server.
		private string mKeepFile;
		private HttpListener mListener;
		private readonly Dictionary<string, (Func<Request, Row> fn, bool open)> mHandlers = new Dictionary<string, (Func<Request, Row>, bool)>();
		private readonly Dictionary<string, int> mFailNext = new Dictionary<string, int>();

		public Server() : this(Store.Load()) { }

		public Server(Store store)
		{
			Store = store;
			foreach (MethodInfo m in typeof(Server).GetMethods(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public))
			{
				ApiAttribute api = m.GetCustomAttribute<ApiAttribute>();
				if (api != null) mHandlers[m.Name] = ((Func<Request, Row>)m.CreateDelegate(typeof(Func<Request, Row>), this), api.Open);
			}
		}

		public void Start()
		{
			TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			int port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			Url = "http://127.0.0.1:" + port;
			mListener = new HttpListener();
			mListener.Prefixes.Add(Url + "/");
			mListener.Start();
			Task.Run(loop);
		}

		public void Dispose()
		{
			if (mListener == null) return;
			try { mListener.Close(); } catch { }
			mListener = null;
		}

		// Back to the seed data: each test starts from it.
		public void Reset()
		{
			lock (Store)
			{
				mFailNext.Clear();
				testVerifies = false;
				Store = Store.Load();
			}
		}

		// Keeps the store in this folder (store.json) between starts: read back now if kept before, written after each call.
		public void KeepIn(string folder)
		{
			lock (Store)
			{
				Directory.CreateDirectory(folder);
				mKeepFile = Path.Combine(folder, "store.json");
				if (File.Exists(mKeepFile)) Store.LoadKept(mKeepFile);
			}
		}

		// The next call of this script answers this error once (state NG).
		public void FailNext(string script, int errCode)
		{
			lock (Store) mFailNext[script] = errCode;
		}

		private async Task loop()
		{
			HttpListener listener = mListener;
			while (listener.IsListening)
			{
				HttpListenerContext ctx;
				try { ctx = await listener.GetContextAsync(); } catch { break; }
				_ = Task.Run(() => answer(ctx));
			}
		}

		private void answer(HttpListenerContext ctx)
		{
			byte[] body = Array.Empty<byte>();
			try
			{
				string path = ctx.Request.Url.AbsolutePath;
				Match m = Regex.Match(path, @"^/php/(\w+)\.php$");
				if (m.Success)
				{
					string input = new StreamReader(ctx.Request.InputStream, Encoding.UTF8).ReadToEnd();
					body = Pack(call(m.Groups[1].Value, formField(input, ctx.Request.ContentType, "post_data") ?? ctx.Request.QueryString["post_data"]));
					ctx.Response.ContentType = "application/x-msgpack";
				}
				// anything else: an asset bundle (a table, else blank bytes)
				else
				{
					body = Bundle(Path.GetFileNameWithoutExtension(path));
					Log?.Invoke(string.Format("[asset] {0} ({1} bytes)", path, body.Length));
				}
				ctx.Response.StatusCode = 200;
				ctx.Response.ContentLength64 = body.Length;
				ctx.Response.OutputStream.Write(body, 0, body.Length);
			}
			catch { }
			finally
			{
				try { ctx.Response.Close(); } catch { }
			}
		}

		// Runs a call: post_data is base64 of a msgpack map. Returns the reply map {head, ...}.
		private Row call(string script, string postData)
		{
			Row reply;
			lock (Store)
			{
				try
				{
					Request req = new Request { Store = Store, Fields = new Row() };
					if (!string.IsNullOrEmpty(postData))
					{
						try { req.Fields = (Row)Unpack(Convert.FromBase64String(postData.Replace(' ', '+'))); }
						catch { throw new ApiError(Err.PARAM_INVALID, "post_data を読めません"); }
					}
					if (!mHandlers.TryGetValue(script, out var h)) throw new ApiError(Err.SYSTEM, "不明なAPIです (" + script + ")");
					if (mFailNext.Remove(script, out int forced)) throw new ApiError(forced);
					if (!h.open)
					{
						if (!req.Has("session_id") || !Store.Sessions.TryGetValue(req.Str("session_id"), out req.UserId)) throw new ApiError(Err.SESSION_UNAUTHORIZED);
						if (req.Has("master_data_version") && req.Str("master_data_version") != Store.MasterAllHash()) throw new ApiError(Err.MASTER_DATA_UPDATE);
					}
					reply = new Row { { "head", head(0, 0, "", "") } };
					foreach (var kv in h.fn(req)) reply[kv.Key] = kv.Value;
				}
				catch (Exception e)
				{
					ApiError err = e as ApiError ?? new ApiError(Err.SYSTEM, e.Message);
					reply = new Row { { "head", head(err.Soft ? 0 : 1, err.Code, "エラー", err.Message + "\nエラーコード " + err.Code) } };
				}
				if (mKeepFile != null) Store.Keep(mKeepFile);
			}
			Log?.Invoke(string.Format("[server] {0} -> {1}", script, ((Row)reply["head"])["err_code"]));
			return reply;
		}

		private static Row head(int state, int code, string title, string msg)
		{
			return new Row { { "state", state }, { "err_code", code }, { "err_msg", msg }, { "err_title", title } };
		}

		// A success reply's keys: Ok("key", value, "key2", value2 ...).
		public static Row Ok(params object[] kv)
		{
			Row r = new Row();
			for (int i = 0; i + 1 < kv.Length; i += 2) r[(string)kv[i]] = kv[i + 1];
			return r;
		}

		// A form field from an urlencoded or multipart body.
		private static string formField(string body, string contentType, string name)
		{
			if (contentType != null && contentType.StartsWith("multipart/form-data"))
			{
				Match m = Regex.Match(body, "name=\"" + name + "\"[^\\r\\n]*\\r\\n(?:[^\\r\\n]+\\r\\n)*\\r\\n(.*?)\\r\\n--", RegexOptions.Singleline);
				return m.Success ? m.Groups[1].Value : null;
			}
			foreach (string pair in body.Split('&'))
			{
				int eq = pair.IndexOf('=');
				if (eq > 0 && WebUtility.UrlDecode(pair.Substring(0, eq)) == name) return WebUtility.UrlDecode(pair.Substring(eq + 1));
			}
			return null;
		}

		// msgpack: maps with string keys, arrays, strings, integers, booleans, floats, nil.
		public static byte[] Pack(object value)
		{
			ArrayBufferWriter<byte> buf = new ArrayBufferWriter<byte>();
			MessagePackWriter w = new MessagePackWriter(buf);
			write(ref w, value);
			w.Flush();
			return buf.WrittenSpan.ToArray();
		}

		private static void write(ref MessagePackWriter w, object o)
		{
			switch (o)
			{
				case null: w.WriteNil(); break;
				case string s: w.Write(s); break;
				case bool b: w.Write(b); break;
				case int i: w.Write(i); break;
				case long l: w.Write(l); break;
				case float f: w.Write(f); break;
				case double d: w.Write(d); break;
				case IDictionary d:
					w.WriteMapHeader(d.Count);
					foreach (DictionaryEntry e in d) { w.Write(e.Key.ToString()); write(ref w, e.Value); }
					break;
				case IList l:
					w.WriteArrayHeader(l.Count);
					foreach (object x in l) write(ref w, x);
					break;
				default:
					if (o is IConvertible c && o.GetType().IsPrimitive) w.Write(c.ToInt64(null)); else w.Write(o.ToString());
					break;
			}
		}

		// Maps become Row (string keys), arrays List<object>, integers long.
		public static object Unpack(byte[] bytes)
		{
			MessagePackReader r = new MessagePackReader(bytes);
			return read(ref r);
		}

		private static object read(ref MessagePackReader r)
		{
			switch (r.NextMessagePackType)
			{
				case MessagePackType.Nil: r.ReadNil(); return null;
				case MessagePackType.Boolean: return r.ReadBoolean();
				case MessagePackType.Integer: return r.ReadInt64();
				case MessagePackType.Float: return r.ReadDouble();
				case MessagePackType.String: return r.ReadString();
				case MessagePackType.Binary: return Encoding.UTF8.GetString(r.ReadBytes().Value.ToArray());
				case MessagePackType.Array:
					{
						int n = r.ReadArrayHeader();
						List<object> list = new List<object>(n);
						for (int i = 0; i < n; i++) list.Add(read(ref r));
						return list;
					}
				case MessagePackType.Map:
					{
						int n = r.ReadMapHeader();
						Row map = new Row();
						for (int i = 0; i < n; i++) { string k = read(ref r)?.ToString() ?? ""; map[k] = read(ref r); }
						return map;
					}
				default: r.Skip(); return null;
			}
		}
	}
}
