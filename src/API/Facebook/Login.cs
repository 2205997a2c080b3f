/*
 * Logs in with a social-network token and builds AccountData from the response for onSuccess;
 * error code 10 calls onFail and other codes call nothing.
 */
using Data;
using System;

namespace API.Facebook
{
	public class Login : APIBase
	{
		private Action<AccountData> onSuccess;
		private Action onFail;

		public Login(string userToken, Action<AccountData> onSuccess, Action onFail)
		{
			this.onSuccess = onSuccess;
			this.onFail = onFail;

			AddParam("userToken", userToken);
		}

		protected override string GetApiPath () { return "/facebook/login"; }

		protected override void OnAPICallback (string apiResult)
		{
			var result = new ApiJson.Response.AccountData(apiResult);
			var accountData = new AccountData(result);
			onSuccess(accountData);
		}

		protected override void OnAPICallbackException (int errorCode, string message)
		{
			if(errorCode == 10)
			{
				onFail();
				return;
			}
		}
	}
}
