// Stand-in for UnityEngine.WWW and WWWForm: real HTTP; GAME_SERVER replaces scheme, host and port of every URL.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWWForm
	{
		readonly List<KeyValuePair<string, string>> mFields = new List<KeyValuePair<string, string>>();
		public void AddField(string fieldName, string value) => mFields.Add(new KeyValuePair<string, string>(fieldName, value ?? ""));
		public void AddField(string fieldName, int i) => AddField(fieldName, i.ToString());
		public byte[] data => Encoding.UTF8.GetBytes(string.Join("&", mFields.Select(f => WWW.EscapeURL(f.Key) + "=" + WWW.EscapeURL(f.Value))));
		internal HttpContent Content() => new FormUrlEncodedContent(mFields);
	}

	public class WWW
	{
		static readonly HttpClient sClient = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
		static readonly List<Task> sPending = new List<Task>();
		readonly Task mTask;
		byte[] mBytes;

		public string url { get; }
		public bool isDone => mTask.IsCompleted;
		public string error { get; private set; }
		public byte[] bytes => mBytes ?? Array.Empty<byte>();
		public string text => mBytes == null ? "" : Encoding.UTF8.GetString(mBytes);

		public WWW(string url) : this(url, (HttpContent)null) { }
		public WWW(string url, WWWForm form) : this(url, form?.Content()) { }
		public WWW(string url, byte[] postData) : this(url, postData == null ? null : new ByteArrayContent(postData)) { }

		WWW(string url, HttpContent body)
		{
			this.url = url;
			mTask = Send(Rebase(url), body);
			lock (sPending) sPending.Add(mTask);
		}

		static string Rebase(string url)
		{
			string server = Environment.GetEnvironmentVariable("GAME_SERVER");
			// Without GAME_SERVER nothing is sent and every request ends in this error, unlike
			// Unity, which contacts the URL as given.
			if (string.IsNullOrEmpty(server)) return null;
			var b = new UriBuilder(server);
			if (!Uri.TryCreate(url, UriKind.Absolute, out Uri u)) return server.TrimEnd('/') + "/" + url.TrimStart('/');
			return new UriBuilder(u) { Scheme = b.Scheme, Host = b.Host, Port = b.Port }.Uri.AbsoluteUri;
		}

		async Task Send(string target, HttpContent body)
		{
			await Task.Yield();
			if (target == null) { error = "Cannot resolve destination host"; return; }
			try
			{
				using (HttpResponseMessage r = body == null ? await sClient.GetAsync(target) : await sClient.PostAsync(target, body))
				{
					mBytes = await r.Content.ReadAsByteArrayAsync();
					if (!r.IsSuccessStatusCode) error = (int)r.StatusCode + " " + r.ReasonPhrase;
				}
			}
			catch (Exception ex) { error = ex.InnerException?.Message ?? ex.Message; }
		}

		// Requests started so far finish before the frame's coroutines run (bounded wait), so frames stay deterministic.
		internal static void AwaitPending()
		{
			Task[] tasks;
			lock (sPending) { tasks = sPending.ToArray(); sPending.Clear(); }
			if (tasks.Length > 0) Task.WaitAll(tasks, TimeSpan.FromSeconds(35));
		}

		public static string EscapeURL(string s) => Uri.EscapeDataString(s ?? "").Replace("%20", "+");
		public static string UnEscapeURL(string s) => Uri.UnescapeDataString((s ?? "").Replace("+", " "));
	}
}
