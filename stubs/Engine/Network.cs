// Stand-in for Unity's WWW and Ping. WWW reads a local file (a path or file:// URL) or a
// loopback http URL, and nothing else; Ping answers nothing here (no network). Dispose and
// DestroyPing have nothing to free.
using System;
using System.IO;

namespace UnityEngine
{
	public class WWW : IDisposable
	{
		public string url { get; private set; }
		public string text { get; private set; } = "";
		public string error { get; private set; }

		public WWW(string url)
		{
			this.url = url;
			try
			{
				Uri uri;
				if (!Uri.TryCreate(url, UriKind.Absolute, out uri) || uri.IsFile) text = File.ReadAllText(uri != null ? uri.LocalPath : url);
				else if (uri.IsLoopback) using (var http = new System.Net.Http.HttpClient()) text = http.GetStringAsync(uri).Result;
				else error = "no network: " + url;
			}
			catch (Exception e) { error = e.GetBaseException().Message; }
		}

		public void Dispose() { }
	}

	public class Ping
	{
		public Ping(string address) { ip = address; }
		public string ip { get; private set; }
		public void DestroyPing() { }
	}
}
