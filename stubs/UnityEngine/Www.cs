// Stand-in for the Unity engine: WWW (real HTTP through System.Net.Http, with the machine's trusted
// certificates only) and Caching (downloaded asset bundles kept under Application.temporaryCachePath).
using System;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW : IDisposable
	{
		static readonly HttpClient s_client = new HttpClient();
		readonly string m_url;
		readonly CancellationTokenSource m_cancel = new CancellationTokenSource();
		volatile bool m_done;
		byte[] m_bytes;
		string m_error;
		AssetBundle m_bundle;
		Texture2D m_texture;

		public WWW(string url) : this(url, null) { }

		WWW(string url, string cacheFile)
		{
			m_url = url;
			Task.Run(() => Fetch(cacheFile));
		}

		async Task Fetch(string cacheFile)
		{
			try
			{
				if (cacheFile != null && File.Exists(cacheFile)) m_bytes = File.ReadAllBytes(cacheFile);
				else if (m_url.StartsWith("file://")) m_bytes = File.ReadAllBytes(new Uri(m_url).LocalPath);
				else
				{
					using (HttpResponseMessage r = await s_client.GetAsync(EngineHost.MapUrl(m_url), m_cancel.Token))
					{
						if (!r.IsSuccessStatusCode) m_error = (int)r.StatusCode + " " + r.ReasonPhrase;
						else m_bytes = await r.Content.ReadAsByteArrayAsync();
					}
				}
				if (m_error == null && cacheFile != null && !File.Exists(cacheFile)) Caching.Store(cacheFile, m_bytes);
			}
			catch (Exception e) { m_error = e is TaskCanceledException ? "Aborted" : (e.InnerException ?? e).Message; }
			m_done = true;
		}

		public static WWW LoadFromCacheOrDownload(string url, int version) { return new WWW(url, Caching.FileFor(url, version)); }

		public string url { get { return m_url; } }
		public bool isDone { get { return m_done; } }
		/// <summary>
		/// Progress is 0 until the download ends and then 1, unlike Unity, which reports the
		/// fraction received so far.
		/// </summary>
		public float progress { get { return m_done ? 1f : 0f; } }
		public string error { get { return m_done ? m_error : null; } }
		public byte[] bytes { get { return m_done && m_bytes != null ? m_bytes : new byte[0]; } }
		public string text
		{
			get
			{
				string s = Encoding.UTF8.GetString(bytes);
				return s.Length > 0 && s[0] == '\uFEFF' ? s.Substring(1) : s;
			}
		}
		// No image decoding here: a blank texture (missing art).
		public Texture2D texture { get { if (m_texture == null) { m_texture = new Texture2D(2, 2); m_texture.name = m_url; } return m_texture; } }
		public AssetBundle assetBundle
		{
			get
			{
				if (m_bundle == null && m_done && m_error == null)
				{
					try { m_bundle = AssetBundle.FromBytes(m_bytes, Path.GetFileNameWithoutExtension(Caching.Key(m_url))); }
					catch (Exception e) { Debug.LogError("The asset bundle '" + m_url + "' can't be loaded: " + e.Message); }
				}
				return m_bundle;
			}
		}
		public void Dispose() { if (!m_done) m_cancel.Cancel(); }
	}

	// A bundle is kept as "<file name of the URL, without its query>_<version>", as Unity's cache keys a
	// bundle by its file name and version.
	public static class Caching
	{
		static string Dir { get { string d = Path.Combine(Application.temporaryCachePath, "bundles"); Directory.CreateDirectory(d); return d; } }
		internal static string Key(string url)
		{
			int q = url.IndexOf('?');
			string path = q >= 0 ? url.Substring(0, q) : url;
			return path.Substring(path.LastIndexOf('/') + 1);
		}
		internal static string FileFor(string url, int version) { return Path.Combine(Dir, Key(url) + "_" + version); }
		internal static void Store(string file, byte[] data)
		{
			lock (typeof(Caching))
			{
				foreach (string old in Directory.GetFiles(Dir, Path.GetFileName(file).Substring(0, Path.GetFileName(file).LastIndexOf('_') + 1) + "*")) File.Delete(old);
				File.WriteAllBytes(file, data);
			}
		}

		public static bool ready { get { return true; } }
		public static long maximumAvailableDiskSpace { get; set; } = 4L * 1024 * 1024 * 1024;
		public static bool IsVersionCached(string url, int version) { return File.Exists(FileFor(url, version)); }
		public static bool MarkAsUsed(string url, int version)
		{
			string f = FileFor(url, version);
			if (!File.Exists(f)) return false;
			File.SetLastWriteTimeUtc(f, DateTime.UtcNow);
			return true;
		}
		public static bool CleanCache()
		{
			foreach (string f in Directory.GetFiles(Dir)) File.Delete(f);
			return true;
		}
	}
}
