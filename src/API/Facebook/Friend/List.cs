/*
 * Pages through the player's social-network friends. A new listing sends offset 0. A continuation
 * sends the count already held in facebookFriends (0 when that is null), and UpdateFacebookFriends
 * gets isNew to choose between replacing and extending. onSuccess receives haveNext so the caller
 * knows whether to ask for another page; code 10 calls onTokenExpire.
 */
using ApiJson.GameApi;
using System;
using System.Linq;

namespace API.Facebook.Friend
{
	public class List : APIBase
	{
		#region メンバー変数

		private Action<bool> onSuccess;
		private Action onTokenExpire;
		private bool isNew;

		#endregion

		#region パブリック関数

		public List (bool isNew, Action<bool> onSuccess, Action onTokenExpire)
		{
			this.onSuccess = onSuccess;
			this.onTokenExpire = onTokenExpire;
			this.isNew = isNew;
			if(isNew)
			{
				AddParam("lastOffset", 0);
			}
			else
			{
				// For example, with 20 friends already loaded the next page asks from offset 20.
				AddParam("lastOffset", Game.runtimeData.facebookFriends != null ? Game.runtimeData.facebookFriends.Count() : 0);
			}
		}

		#endregion

		#region オーバーライド関数

		protected override string GetApiPath () { return "/facebook/friend/list"; }

		protected override void OnAPICallback (string apiResult)
		{
			var result = new FacebookFriendListResult(apiResult);
			Game.runtimeData.UpdateFacebookFriends(isNew, result.fbUsers);

			onSuccess(result.haveNext);
		}

		protected override void OnAPICallbackException (int errorCode, string message)
		{
			if(errorCode == 10)
			{
				onTokenExpire();
				return;
			}
		}

		#endregion
	}
}
