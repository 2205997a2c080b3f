/*
 * Looks up a player by game search key. An invalid key calls onUserNotExist locally without a
 * request. Server code 1 also calls onUserNotExist and code 6 calls onResultYourself. A found
 * friend is passed to onSuccess without being added to any cache.
 */
using ApiJson.GameApi;
using MiniJSON;
using System;
using System.Collections.Generic;

namespace API.Friend
{
	using Data = global::Data;
	public class Search : APIBase
	{
		private Action<Data.Friend> onSuccess;
		private Action onUserNotExist;
		private Action onResultYourself;

		GameSearchKey searchKey;

		public Search (GameSearchKey searchKey, Action<Data.Friend> onSuccess, Action onUserNotExist, Action onResultYourself)
		{
			this.onSuccess = onSuccess;
			this.onUserNotExist = onUserNotExist;
			this.onResultYourself = onResultYourself;
			this.searchKey = searchKey;
			// The key is sent in its ToString form; validity is checked only later, in Request.
			AddParam("searchKey", searchKey.key.ToString());
		}

		protected override string GetApiPath () { return "/friend/search"; }

		protected override void OnAPICallback (string apiResult)
		{
			var friend = new Data.Friend(new ApiJson.GameApi.Friend((Dictionary<string, object>)((Dictionary<string, object>)Json.Deserialize(apiResult))["friend"]));
			onSuccess(friend);
		}

		public override void Request(bool haveWaitingDialog = true)
		{
			if(!searchKey.isValid)
			{
				onUserNotExist();
				return;
			}
			base.Request(haveWaitingDialog);
		}

		protected override void OnAPICallbackException (int errorCode, string message)
		{
			if(errorCode == 1)
			{
				onUserNotExist();
			}
			else if(errorCode == 6)
			{
				onResultYourself();
			}
		}
	}
}
