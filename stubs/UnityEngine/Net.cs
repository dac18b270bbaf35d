// Stand-in for the Unity engine (UnityEngine.dll): WWW and WWWForm. A request is done at once,
// in the constructor, so isDone is true when it returns. Local paths read files; http goes out
// only to this machine: the hosts the game names are mapped by the host's setting, and any
// other outside address fails as it would with no network.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;

namespace UnityEngine
{
	public sealed class WWWForm
	{
		internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
		public void AddField(string name, string value) { fields.Add(new KeyValuePair<string, string>(name, value ?? "")); }
		public void AddField(string name, int value) { AddField(name, value.ToString()); }
		public byte[] data { get { return Encoding.UTF8.GetBytes(string.Join("&", fields.Select(f => Uri.EscapeDataString(f.Key) + "=" + Uri.EscapeDataString(f.Value)))); } }
	}

	public sealed class WWW : IDisposable
	{
		/// <summary>Host name → base URL on this machine (the host's --server setting).</summary>
		public static readonly Dictionary<string, string> HostMap = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
		/// <summary>Every request made, for the log: method, URL and fields.</summary>
		public static readonly List<string> Requests = new List<string>();
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };

		byte[] _bytes = new byte[0];
		public string url { get; private set; }
		public string error { get; private set; }
		public bool isDone { get { return true; } }
		public byte[] bytes { get { return _bytes; } }
		public string text { get { return error != null ? "" : Decode(_bytes); } }
		public Dictionary<string, string> responseHeaders { get; private set; } = new Dictionary<string, string>();

		public WWW(string url) : this(url, (WWWForm)null) { }
		public WWW(string url, WWWForm form)
		{
			this.url = url;
			try
			{
				if (url.StartsWith("http://") || url.StartsWith("https://")) Fetch(url, form);
				else
				{
					string path = url.StartsWith("file://") ? url.Substring(7) : url;
					if (!File.Exists(path)) { error = "Couldn't open file " + path; return; }
					_bytes = File.ReadAllBytes(path);
				}
			}
			catch (Exception e) { error = e.GetBaseException().Message; }
		}

		/// <summary>Where a URL really goes: a mapped host is rewritten to the server on this machine.</summary>
		public static string Resolve(string url)
		{
			Uri u = new Uri(url);
			string target;
			if (!HostMap.TryGetValue(u.Host, out target)) return url;
			return target.TrimEnd('/') + u.PathAndQuery;
		}

		void Fetch(string original, WWWForm form)
		{
			string url = Resolve(original);
			Uri u = new Uri(url);
			Requests.Add((form == null ? "GET " : "POST ") + url + (form == null ? "" : " " + Encoding.UTF8.GetString(form.data)));
			if (!u.IsLoopback) { error = "Could not resolve host: " + u.Host; Debug.Log("WWW " + original + " -> " + error); return; }
			HttpResponseMessage r = form == null ? client.GetAsync(u).Result
				: client.PostAsync(u, new FormUrlEncodedContent(form.fields)).Result;
			_bytes = r.Content.ReadAsByteArrayAsync().Result;
			foreach (var h in r.Headers.Concat(r.Content.Headers)) responseHeaders[h.Key.ToUpperInvariant()] = string.Join(",", h.Value);
			if (!r.IsSuccessStatusCode) error = ((int)r.StatusCode) + " " + r.ReasonPhrase;
			Debug.Log("WWW " + original + " -> " + (error ?? text.Replace("\n", " ")));
		}

		string Decode(byte[] b)
		{
			string ct;
			if (responseHeaders.TryGetValue("CONTENT-TYPE", out ct) && ct.ToLowerInvariant().Contains("iso-8859-1")) return Encoding.Latin1.GetString(b);
			string head = Encoding.ASCII.GetString(b, 0, Math.Min(b.Length, 100));
			if (head.Contains("encoding=\"ISO-8859-1\"") || head.Contains("encoding='ISO-8859-1'")) return Encoding.Latin1.GetString(b);
			return new UTF8Encoding(false).GetString(b).TrimStart('\uFEFF');
		}

		public Texture2D texture
		{
			get
			{
				Texture2D t = new Texture2D(8, 8) { name = Path.GetFileNameWithoutExtension(new Uri(url, UriKind.RelativeOrAbsolute).IsAbsoluteUri ? new Uri(url).AbsolutePath : url) };
				t.LoadImage(_bytes);
				return t;
			}
		}
		public void Dispose() { }
	}

	/// <summary>Reads a PNG's or a JPEG's size from its header.</summary>
	static class ImageSize
	{
		internal static bool Read(byte[] d, out int w, out int h)
		{
			w = h = 0;
			if (d == null || d.Length < 24) return false;
			if (d[0] == 0x89 && d[1] == 'P' && d[2] == 'N' && d[3] == 'G')
			{
				w = d[16] << 24 | d[17] << 16 | d[18] << 8 | d[19];
				h = d[20] << 24 | d[21] << 16 | d[22] << 8 | d[23];
				return true;
			}
			if (d[0] != 0xFF || d[1] != 0xD8) return false;
			int i = 2;
			while (i + 9 < d.Length)
			{
				if (d[i] != 0xFF) { i++; continue; }
				byte m = d[i + 1];
				int len = d[i + 2] << 8 | d[i + 3];
				if (m >= 0xC0 && m <= 0xCF && m != 0xC4 && m != 0xC8 && m != 0xCC)
				{
					h = d[i + 5] << 8 | d[i + 6];
					w = d[i + 7] << 8 | d[i + 8];
					return true;
				}
				i += 2 + len;
			}
			return false;
		}
	}
}
