// Stands in for the Facebook SDK (Facebook.Unity): signs in a local user with a local token; no network. The Graph API
// answers "/me" from that local user; sharing only logs.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity
{
	public delegate void InitDelegate();
	public delegate void HideUnityDelegate(bool isUnityShown);
	public delegate void FacebookDelegate<T>(T result) where T : IResult;

	public enum HttpMethod { GET, POST }

	public interface IResult
	{
		string Error { get; }
		bool Cancelled { get; }
		string RawResult { get; }
		IDictionary<string, object> ResultDictionary { get; }
	}
	public interface ILoginResult : IResult { }
	public interface IGraphResult : IResult { }
	public interface IShareResult : IResult { }
	public interface IAccessTokenRefreshResult : IResult { }

	class Result : ILoginResult, IGraphResult, IShareResult, IAccessTokenRefreshResult
	{
		public string Error { get; set; }
		public bool Cancelled { get; set; }
		public string RawResult { get; set; }
		public IDictionary<string, object> ResultDictionary { get; set; }
		public override string ToString() { return RawResult ?? Error; }
	}

	public class AccessToken
	{
		public static AccessToken CurrentAccessToken { get; internal set; }
		public string TokenString { get; internal set; }
		public DateTime ExpirationTime { get; internal set; }
		public IEnumerable<string> Permissions { get; internal set; }
		public string UserId { get; internal set; }
		public DateTime? LastRefresh { get; internal set; }
		public override string ToString() { return "AccessToken(" + UserId + ")"; }
	}

	public static class FB
	{
		public static bool IsLoggedIn { get { return AccessToken.CurrentAccessToken != null; } }

		public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null)
		{
			onInitComplete?.Invoke();
		}

		public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
		{
			var token = new AccessToken
			{
				TokenString = "local-token",
				UserId = "local_user",
				Permissions = new List<string>(permissions ?? new string[0]),
				ExpirationTime = DateTime.Now.AddDays(60),
				LastRefresh = DateTime.Now
			};
			// Every asked permission is granted with no dialog; the SDK lets the user decline or
			// cancel.
			AccessToken.CurrentAccessToken = token;
			callback?.Invoke(new Result { RawResult = "{\"user_id\":\"local_user\",\"access_token\":\"local-token\"}" });
		}

		public static void LogOut() { AccessToken.CurrentAccessToken = null; }

		// Only "/me" is known; it gives the local user's id, name and email. Anything else, or no login, is an error.
		public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null, IDictionary<string, string> formData = null)
		{
			var r = new Result();
			if (!IsLoggedIn || !query.StartsWith("/me")) r.Error = "not available offline";
			else
			{
				r.ResultDictionary = new Dictionary<string, object> { { "id", "local_user" }, { "name", "Player" }, { "email", "player@localhost" } };
				r.RawResult = "{\"id\":\"local_user\",\"name\":\"Player\",\"email\":\"player@localhost\"}";
			}
			callback?.Invoke(r);
		}

		public static void ShareLink(Uri contentURL = null, string contentTitle = "", string contentDescription = "", Uri photoURL = null,
			FacebookDelegate<IShareResult> callback = null)
		{
			Debug.Log("FB.ShareLink " + contentURL);
			// Always cancelled; the Facebook SDK opens a share dialog and reports its outcome.
			callback?.Invoke(new Result { Cancelled = true });
		}

		public static class Mobile
		{
			public static void RefreshCurrentAccessToken(FacebookDelegate<IAccessTokenRefreshResult> callback = null)
			{
				var t = AccessToken.CurrentAccessToken;
				if (t != null) t.LastRefresh = DateTime.Now;
				callback?.Invoke(t == null ? new Result { Error = "not logged in" } : new Result { RawResult = "{}" });
			}
		}
	}
}
