/*
 * Wraps the Facebook SDK behind static calls that send invites, load the friend list or log in.
 * Invites and friend loading run through _FacebookLogin, which itself runs through _FacebookInit,
 * so callers never need to initialise or log in first. isFacebookInit is static and survives
 * Clear, which only logs out and replaces the instance.
 */
using System.Collections.Generic;
using UnityEngine;
using Facebook;

public class FacebookController
{
	private static bool isFacebookInit;

	public FacebookController() {}
	private static FacebookController _instance = null;
	private static FacebookController instance
	{
		get {
			if (_instance == null) {
				_instance = new FacebookController();
			}
			return _instance;
		}
	}
	private void _FacebookInit (System.Action onComplete)
	{
		// Init runs only while the static isFacebookInit is false; any later call, even after
		// Clear, goes straight to onComplete.
		if (!isFacebookInit) {
			FB.Init (delegate {
				isFacebookInit = true;
				onComplete ();
			}, 
			delegate(bool isHide) {
			}, null);
		} else {
			onComplete ();
		}
	}
	public static void Clear()
	{
		FB.Logout ();
		_instance = new FacebookController();
	}
	public static void FacebookLogin (System.Action onComplete, System.Action onFail)
	{
		instance._FacebookLogin (onComplete, onFail);
	}
	private void _FacebookLogin (System.Action onComplete, System.Action onFail)
	{
		_FacebookInit (delegate() {
			if (FB.IsLoggedIn) {
				onComplete ();
			} else {
				// Asks for the email, public profile and friend permissions. Both an error and a
				// still-logged-out state count as failure.
				FB.Login ("email,public_profile,user_friends", delegate(FBResult result) {
					if (result.Error != null) {
						onFail ();
					} else if (!FB.IsLoggedIn) { 
						onFail ();
					} else {
						onComplete ();
					}
				});
			}
		});
	}
	public static void InviteFriends (System.Action onComplete, System.Action onFail)
	{
		instance._InviteFriends (onComplete, onFail);
	}
	public void _InviteFriends (System.Action onComplete, System.Action onFail)
	{
		_FacebookLogin (delegate() {
			FacebookDelegate invite_callback = delegate(FBResult result) {
				onComplete ();
			};
			FB.AppRequest("Come play this great game!", null, null, null, null, string.Empty, string.Empty, invite_callback);
		}, delegate() {
			onFail ();
		});
	}

	public class FacebookFriend
	{
		public string fid = string.Empty;
		public string name = string.Empty;
	}

	public static void LoadFriendList(System.Action<List<FacebookFriend>> onComplete, System.Action onFail)
	{
		instance._LoadFriendList (onComplete, onFail);
	}
	public void _LoadFriendList(System.Action<List<FacebookFriend>> onComplete, System.Action onFail)
	{
		_FacebookLogin (delegate() {
			_LoopFriendApi(new List<FacebookFriend>(), delegate(List<FacebookFriend> friendList) {
				onComplete(friendList);
			});
		}, delegate() {
			onFail ();
		});
	}

	private void _LoopFriendApi (List<FacebookFriend> friendList, System.Action<List<FacebookFriend>> onComplete)
	{
		var startCount = friendList.Count;
		// Pages through friends by passing the number already collected as the offset. Each page
		// adds its entries and asks again, and a page that adds none, including a failed request,
		// ends the loop. For example, pages of 25 then 0 finish with 25 friends after two
		// requests.
		FB.API ("/me/friends", HttpMethod.GET, delegate(FBResult result) {
			if (result.Error == null) {
				var dic = Facebook.MiniJSON.Json.Deserialize (result.Text) as Dictionary<string, object>;
				if (dic.ContainsKey ("data")) {
					var friendsDics = (List<object>)dic ["data"];
					friendsDics.ForEach (friend => {
						var friendDic = (Dictionary<string, object>) friend;
						// Entries without both id and name are skipped.
						if (friendDic.ContainsKey("id") && friendDic.ContainsKey("name"))
						{
							friendList.Add(new FacebookFriend(){fid = friendDic["id"].ToString(), name = friendDic["name"].ToString()});
						}
					});
				}
			}
			if (friendList.Count == startCount) {
				onComplete(friendList);
			}
			else
			{
				_LoopFriendApi(friendList, delegate(List<FacebookFriend> mFriendList) {
					onComplete(mFriendList);
				});
			}
		}, new Dictionary<string, string>{{"offset", friendList.Count.ToString()}});
	}

	/// <summary>
	/// Builds the square profile picture address for fid, with size.x and size.y as width and
	/// height.
	/// </summary>
	public static string GetProfilePicUrl (string fid, Vector2 size)
	{
		return "https://graph.facebook.com/" + fid + "/picture?type=square&width=" + size.x + "&height=" + size.y;
	}
}
