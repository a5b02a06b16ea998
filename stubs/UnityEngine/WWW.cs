// Stand-in for Unity 4's UnityEngine.WWW, WWWForm, AssetBundle and Caching (engine host, not rebuilt):
// real HTTP through HttpClient (loopback hosts only) and file:// reads, on a background task polled by the frames.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
	public partial class WWW : IDisposable
	{
		static readonly HttpClient sHttp = new HttpClient(new SocketsHttpHandler { UseProxy = false });
		internal readonly Task<(byte[] bytes, string error)> mTask;
		readonly CancellationTokenSource mCancel = new CancellationTokenSource();
		int mCacheVersion = -1;
		// As in Unity, a download is never done in the frame that started it.
		readonly int mFrame = Time.frameCount;
		AssetBundle mBundle;

		public string url { get; private set; }

		public WWW(string url) : this(url, (WWWForm)null) { }
		public WWW(string url, WWWForm form)
		{
			this.url = url;
			byte[] post = form?.data;
			mTask = Task.Run(() => Fetch(url, post, mCancel.Token));
			PlayerLoop.sDownloads.Add(this);
		}

		public bool isDone { get { return mTask.IsCompleted && Time.frameCount != mFrame; } }
		public string error { get { return isDone ? mTask.Result.error : null; } }
		public byte[] bytes { get { return isDone ? mTask.Result.bytes ?? new byte[0] : new byte[0]; } }
		public string text { get { return Encoding.UTF8.GetString(bytes); } }
		/// <summary>
		/// Only 0 or 1 in this stub. Unity reports fractional progress while a download runs.
		/// </summary>
		public float progress { get { return isDone ? 1f : 0f; } }
		public AssetBundle assetBundle
		{
			get
			{
				if (!isDone || error != null) return null;
				if (mCacheVersion >= 0) Caching.sCached.Add(url + "#" + mCacheVersion);
				return mBundle ?? (mBundle = new AssetBundle { name = Path.GetFileNameWithoutExtension(url.Substring(url.LastIndexOf('/') + 1)), mBytes = bytes });
			}
		}
		public void Dispose() { mCancel.Cancel(); }

		/// <summary>
		/// Always downloads anew. Unlike Unity, a cached version is not read back from disk.
		/// </summary>
		public static WWW LoadFromCacheOrDownload(string url, int version) { return new WWW(url) { mCacheVersion = version }; }

		static async Task<(byte[], string)> Fetch(string url, byte[] post, CancellationToken cancel)
		{
			try
			{
				string u = url.StartsWith("jar:", StringComparison.Ordinal) ? url.Substring(4) : url;
				if (u.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
					return (await File.ReadAllBytesAsync(Uri.UnescapeDataString(u.Substring(7)), cancel), null);
				var uri = new Uri(u);
				if (!uri.IsLoopback) return (null, "Couldn't resolve host (only loopback addresses are reachable here): " + uri.Host);
				using var request = new HttpRequestMessage(post == null ? HttpMethod.Get : HttpMethod.Post, uri);
				if (post != null)
				{
					request.Content = new ByteArrayContent(post);
					request.Content.Headers.ContentType = new MediaTypeHeaderValue("application/x-www-form-urlencoded");
				}
				using HttpResponseMessage response = await sHttp.SendAsync(request, cancel);
				byte[] body = await response.Content.ReadAsByteArrayAsync(cancel);
				return response.IsSuccessStatusCode ? (body, null) : (body, (int)response.StatusCode + " " + response.ReasonPhrase);
			}
			catch (Exception e) { return (null, e.Message); }
		}
	}

	public partial class WWWForm
	{
		readonly List<KeyValuePair<string, string>> mFields = new List<KeyValuePair<string, string>>();
		public void AddField(string fieldName, string value) { mFields.Add(new KeyValuePair<string, string>(fieldName, value ?? "")); }
		public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString(CultureInfo.InvariantCulture)); }
		public byte[] data
		{
			get { return Encoding.UTF8.GetBytes(string.Join("&", mFields.Select(f => Uri.EscapeDataString(f.Key) + "=" + Uri.EscapeDataString(f.Value)))); }
		}
	}

	public partial class AssetBundle : Object
	{
		Object mMainAsset;
		internal byte[] mBytes;
		// The art is not here: a blank placeholder of the kind the bundle's name says (db_* data: the table's bytes downloaded,
		// sounds_* a clip named without the prefix, else a picture).
		public Object mainAsset
		{
			get
			{
				if (mMainAsset) return mMainAsset;
				if (name.StartsWith("db_", StringComparison.Ordinal)) return mMainAsset = new TextAsset { name = name, bytes = mBytes };
				if (name.StartsWith("sounds_", StringComparison.Ordinal)) return mMainAsset = new AudioClip { name = name.Substring(7) };
				return mMainAsset = new Texture { name = name };
			}
		}
		/// <summary>
		/// The argument is ignored and loaded assets stay, whereas Unity destroys them when it is
		/// true.
		/// </summary>
		public void Unload(bool unloadAllLoadedObjects) { PlayerLoop.DestroyNow(this); }
	}

	public static partial class Caching
	{
		/// <summary>
		/// Kept in memory only, so unlike Unity's disk cache it is empty again in each new process.
		/// </summary>
		internal static readonly HashSet<string> sCached = new HashSet<string>();
		public static bool enabled { get; set; } = true;
		public static bool ready { get { return true; } }
		public static bool IsVersionCached(string url, int version) { return sCached.Contains(url + "#" + version); }
	}
}
