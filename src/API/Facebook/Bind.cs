/*
 * Binds a social-login token to the current account and stores the user object the server returns.
 * Error code 5 calls onAlreadyBind and code 10 calls onFail; other codes call nothing.
 */
using ApiJson.GameApi;
using System;

namespace API.Facebook
{
	public class Bind : APIBase
	{
		private Action onSuccess;
		private Action onAlreadyBind;
		private Action onFail;

		public Bind(string userToken, Action onSuccess, Action onAlreadyBind, Action onFail)
		{
			this.onSuccess = onSuccess;
			this.onAlreadyBind = onAlreadyBind;
			this.onFail = onFail;

			AddParam("userToken", userToken);
		}

		protected override string GetApiPath () { return "/facebook/bind"; }

		protected override void OnAPICallback (string apiResult)
		{
			// The raw JSON is deserialized and its user object is indexed directly; a response
			// without user throws here, before UpdateUser.
			var user = new ApiJson.GameApi.User((System.Collections.Generic.Dictionary<string, object>)((System.Collections.Generic.Dictionary<string, object>)MiniJSON.Json.Deserialize(apiResult))["user"]);
			Game.runtimeData.UpdateUser(user);
			onSuccess();
		}

		protected override void OnAPICallbackException (int errorCode, string message)
		{
			if(errorCode == 5)
			{
				onAlreadyBind();
				return;
			}
			if(errorCode == 10)
			{
				onFail();
				return;
			}
		}
	}
}
