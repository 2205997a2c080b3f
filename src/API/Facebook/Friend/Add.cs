/*
 * Adds a social-network user as a friend. Request first rejects two cases locally without
 * contacting the server: adding your own uid, and a full friend list. Server codes 6, 9, 12 and 13
 * map to the same or matching callbacks. On success the returned friend is cached in ownedFriends
 * under its searchKey, and onSuccess receives both the original target and the new Friend.
 */
using Data;
using MiniJSON;
using System;
using System.Collections.Generic;

namespace API.Facebook.Friend
{
	using Data = global::Data;
	public class Add : APIBase
	{
		#region メンバー変数

		private Action<FacebookUser, Data.Friend> onSuccess;
		private Action onAddMySelf;
		private Action onTargetNotSetup;
		private Action onFriendListFull;
		private Action onTargetFriendListFull;

		/// <summary>
		/// Held so that Request can compare uids and onSuccess can receive the same object that was
		/// passed in.
		/// </summary>
		private FacebookUser targetFacebookUser;

		#endregion

		public Add(FacebookUser facebookUser, Action<FacebookUser, Data.Friend> onSuccess, Action onTargetNotSetup, Action onAddMySelf, Action onFriendListFull, Action onTargetFriendListFull)
		{
			this.onSuccess = onSuccess;
			this.onTargetNotSetup = onTargetNotSetup;
			this.onAddMySelf = onAddMySelf;
			this.onFriendListFull = onFriendListFull;
			this.onTargetFriendListFull = onTargetFriendListFull;
			targetFacebookUser = facebookUser;

			AddParam("facebookId", facebookUser.facebookUid);
		}

		protected override string GetApiPath () { return "/facebook/friend/add"; }

		protected override void OnAPICallback (string apiResult)
		{
			var friend = new Data.Friend(new ApiJson.GameApi.Friend((Dictionary<string, object>)((Dictionary<string, object>)Json.Deserialize(apiResult))["friend"]));
			// If a friend with this searchKey is already cached, the old entry stays in place, yet
			// onSuccess still gets the newly built Friend.
			if(!Game.runtimeData.ownedFriends.ContainsKey(friend.searchKey))
			{
				Game.runtimeData.ownedFriends.Add(friend.searchKey, friend);
			}

			onSuccess(targetFacebookUser, friend);
		}

		public override void Request(bool haveWaitingDialog)
		{
			// The local checks run in this order: self first, then a full list, each returning
			// before any request is sent.
			if(targetFacebookUser.facebookUid == Game.runtimeData.user.facebook.facebookUid)
			{
				onAddMySelf();
				return;
			}
			if(Game.runtimeData.isFriendListFull)
			{
				onFriendListFull();
				return;
			}

			base.Request(haveWaitingDialog);
		}

		protected override void OnAPICallbackException (int errorCode, string message)
		{
			if(errorCode == 6)
			{
				onAddMySelf();
				return;
			}
			if(errorCode == 9)
			{
				onTargetNotSetup();
				return;
			}
			if(errorCode == 12)
			{
				onFriendListFull();
				return;
			}
			if(errorCode == 13)
			{
				onTargetFriendListFull();
				return;
			}
		}
	}
}
