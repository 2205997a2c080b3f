/*
 * Sends a friend request by searchKey. Request calls onAlreadyFriend and sends nothing if the
 * target is already in ownedFriends. The response body is ignored, and errors call no callback.
 */
using ApiJson.GameApi;
using System;

namespace API.Friend
{
	using Data = global::Data;
	public class RequestSend : APIBase
	{
		private Data.Friend targetFriend;
		private Action onSuccess;
		private Action onAlreadyFriend;

		public RequestSend (Data.Friend friend, Action onSuccess, Action onAlreadyFriend)
		{
			this.onSuccess = onSuccess;
			targetFriend = friend;
			this.onAlreadyFriend = onAlreadyFriend;
			AddParam("searchKey", friend.searchKey);
		}

		protected override string GetApiPath () { return "/friend/request/send"; }

		public override void Request(bool haveWaitingDialog = true)
		{
			// Only the local cache is checked, so it reflects whatever the last friend list update
			// stored.
			if(Game.runtimeData.ownedFriends.ContainsKey(targetFriend.searchKey))
			{
				onAlreadyFriend();
				return;
			}

			base.Request(haveWaitingDialog);
		}

		protected override void OnAPICallback (string apiResult)
		{
			onSuccess ();
		}

		protected override void OnAPICallbackException (int errorCode, string message) { }
	}
}
