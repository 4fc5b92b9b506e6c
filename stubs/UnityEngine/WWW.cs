// Stand-in for the engine's WWW and WWWForm: real HTTP requests (GET, and POST of a form's fields).
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
	public sealed class WWWForm
	{
		internal readonly List<KeyValuePair<string, string>> _fields = new List<KeyValuePair<string, string>>();
		public void AddField(string fieldName, string value) { _fields.Add(new KeyValuePair<string, string>(fieldName, value ?? string.Empty)); }
	}

	public sealed class WWW : IDisposable
	{
		static readonly HttpClient _http = new HttpClient { Timeout = System.Threading.Timeout.InfiniteTimeSpan };
		static readonly Dictionary<string, byte[]> _cache = new Dictionary<string, byte[]>();
		readonly Task _task;
		byte[] _bytes;
		string _error;
		AssetBundle _assetBundle;

		public WWW(string url) : this(url, (WWWForm)null) { }

		public WWW(string url, WWWForm form)
		{
			this.url = url;
			_task = Fetch(url, form, null);
		}

		WWW(string url, string cacheKey)
		{
			this.url = url;
			byte[] cached;
			// Cached bytes live only in this process's memory here, whereas Unity's
			// LoadFromCacheOrDownload keeps them in a disk cache that lasts between runs.
			_task = _cache.TryGetValue(cacheKey, out cached) ? Task.FromResult(_bytes = cached) : Fetch(url, null, cacheKey);
		}

		/// <summary>Reuses the earlier download of the same url and version.</summary>
		public static WWW LoadFromCacheOrDownload(string url, int version) { return new WWW(url, url + "#" + version); }

		async Task Fetch(string url, WWWForm form, string cacheKey)
		{
			try
			{
				HttpResponseMessage response = form == null
					? await _http.GetAsync(url)
					: await _http.PostAsync(url, new FormUrlEncodedContent(form._fields));
				byte[] body = await response.Content.ReadAsByteArrayAsync();
				if (!response.IsSuccessStatusCode) _error = (int)response.StatusCode + " " + response.ReasonPhrase;
				else
				{
					_bytes = body;
					if (cacheKey != null) lock (_cache) _cache[cacheKey] = body;
				}
			}
			catch (Exception e) { _error = e.InnerException != null ? e.InnerException.Message : e.Message; }
		}

		public string url { get; private set; }
		public bool isDone { get { return _task.IsCompleted; } }
		/// <summary>
		/// Only 0 or 1 in this stub; Unity's WWW reports the fraction downloaded while a request is
		/// running.
		/// </summary>
		public float progress { get { return isDone ? 1f : 0f; } }
		public string error { get { return isDone ? _error : null; } }
		public byte[] bytes { get { return isDone ? _bytes : null; } }
		public string text { get { return bytes == null ? string.Empty : System.Text.Encoding.UTF8.GetString(bytes); } }
		public AssetBundle assetBundle
		{
			get { return _assetBundle ?? (_assetBundle = bytes == null ? null : new AssetBundle(text)); }
		}
		public void Dispose() { _bytes = null; }
	}
}
