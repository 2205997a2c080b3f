/*
 * Removes a friend on the server, then drops that friend from the local ownedFriends cache by the
 * searchKey captured at construction. Errors leave the cache untouched and call nothing.
 */
using Data;
using System;

namespace API.Friend
{
	public class Remove : APIBase
	{
		private Action onSuccess;
		private BaseUser target;
		public Remove (BaseUser baseUser, Action onSuccess)
		{
			this.onSuccess = onSuccess;
			target = baseUser;
			AddParam("searchKey", baseUser.searchKey);
		}

		protected override string GetApiPath () { return "/friend/remove"; }

		protected override void OnAPICallback (string apiResult)
		{
			// The local entry is removed only after the server reports success, so a failed call
			// keeps the friend shown.
			if(Game.runtimeData.ownedFriends.ContainsKey(target.searchKey))
			{
				Game.runtimeData.ownedFriends.Remove(target.searchKey);
			}
			onSuccess();
		}

		protected override void OnAPICallbackException (int errorCode, string message) { }
	}
}
