/*
 * Accepts a pending friend request. Request refuses locally when the player's friend list is
 * already full. On success the returned friend is added to ownedFriends unless its key is already
 * there, and is removed from friendRequests. Codes 12 and 13 call the matching full-list
 * callbacks; other codes call nothing.
 */
using Data;
using MiniJSON;
using System;

namespace API.Friend
{
	using Data = global::Data;
	public class RequestAccept : APIBase
	{
		private Action<Data.Friend> onSuccess;
		private Action onFriendListFull;
		private Action onTargetFriendListFull;

		public RequestAccept (BaseUser friend, Action<Data.Friend> onSuccess, Action onFriendListFull, Action onTargetFriendListFull)
		{
			this.onSuccess = onSuccess;
			this.onFriendListFull = onFriendListFull;
			this.onTargetFriendListFull = onTargetFriendListFull;
			AddParam("searchKey", friend.searchKey);
		}

		protected override string GetApiPath () { return "/friend/request/accept"; }

		protected override void OnAPICallback (string apiResult)
		{
			var friend = new Data.Friend(new ApiJson.GameApi.Friend((System.Collections.Generic.Dictionary<string, object>)((System.Collections.Generic.Dictionary<string, object>)Json.Deserialize(apiResult))["friend"]));
			// Both dictionaries are keyed by the searchKey from the response, not by the user
			// passed to the constructor.
			if(!Game.runtimeData.ownedFriends.ContainsKey(friend.searchKey))
			{
				Game.runtimeData.ownedFriends.Add(friend.searchKey, friend);
			}
			if(Game.runtimeData.friendRequests.ContainsKey(friend.searchKey))
			{
				Game.runtimeData.friendRequests.Remove(friend.searchKey);
			}
			onSuccess(friend);
		}

		public override void Request(bool haveWaitingDialog = true)
		{
			// Shares onFriendListFull with server error 12, so the caller sees one outcome whether
			// the local check or the server detects the full list.
			if(Game.runtimeData.isFriendListFull)
			{
				onFriendListFull();
				return;
			}
			base.Request(haveWaitingDialog);
		}

		protected override void OnAPICallbackException (int errorCode, string message)
		{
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
