// Stand-in for the Facebook SDK: signs in a local identity kept in PlayerPrefs; its access token is "local.<facebookId>".
using System.Collections.Generic;
using UnityEngine;

namespace Facebook
{
	public enum HttpMethod { GET, POST, DELETE }

	public delegate void InitDelegate();
	public delegate void HideUnityDelegate(bool isGameShown);
}

namespace Facebook.MiniJSON
{
	public static class Json
	{
		public static object Deserialize(string json) { return global::MiniJSON.Json.Deserialize(json); }
	}
}

public delegate void FacebookDelegate(FBResult result);

public class FBResult
{
	public string Text { get; private set; }
	public string Error { get; private set; }

	public FBResult(string text, string error = null) { Text = text; Error = error; }
}

/// <summary>Every call answers at once. The identity (a 15-digit id and a name) is made on the first login and kept.</summary>
public static class FB
{
	const string IdKey = "facebook.local.id", NameKey = "facebook.local.name";

	public static bool IsLoggedIn { get; private set; }
	public static string AccessToken { get; private set; } = string.Empty;

	public static void Init(Facebook.InitDelegate onInitComplete, Facebook.HideUnityDelegate onHideUnity = null, string authResponse = null)
	{
		onInitComplete?.Invoke();
	}

	public static void Login(string scope, FacebookDelegate callback = null)
	{
		if (PlayerPrefs.GetString(IdKey) == string.Empty) {
			PlayerPrefs.SetString(IdKey, System.Random.Shared.NextInt64(100000000000000, 1000000000000000).ToString());
			PlayerPrefs.SetString(NameKey, "Local Player");
		}
		IsLoggedIn = true;
		AccessToken = "local." + PlayerPrefs.GetString(IdKey);
		callback?.Invoke(new FBResult(global::MiniJSON.Json.Serialize(new Dictionary<string, object> { { "access_token", AccessToken }, { "user_id", PlayerPrefs.GetString(IdKey) } })));
	}

	public static void Logout()
	{
		IsLoggedIn = false;
		AccessToken = string.Empty;
	}

	/// <summary>"/me" gives the identity's id and name; a friends query gives an empty list.</summary>
	public static void API(string query, Facebook.HttpMethod method, FacebookDelegate callback, Dictionary<string, string> formData = null)
	{
		string path = query.Split('?')[0];
		FBResult result;
		if (!IsLoggedIn)
			result = new FBResult(string.Empty, "Not logged in");
		else if (path == "/me/friends")
			result = new FBResult("{\"data\":[]}");
		else if (path == "/me")
			result = new FBResult(global::MiniJSON.Json.Serialize(new Dictionary<string, object> { { "id", PlayerPrefs.GetString(IdKey) }, { "name", PlayerPrefs.GetString(NameKey) } }));
		else
			result = new FBResult(string.Empty, "Unsupported query " + query);
		callback?.Invoke(result);
	}

	/// <summary>With no friends to ask, the request dialog closes with nobody chosen.</summary>
	public static void AppRequest(string message, string[] to, List<object> filters, string[] excludeIds, int? maxRecipients, string data, string title, FacebookDelegate callback)
	{
		callback?.Invoke(new FBResult("{\"cancelled\":true}"));
	}
}
