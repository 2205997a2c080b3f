/*
 * Asks the server to create an account and passes the returned data to onSuccess as a
 * Data.AccountData; nothing is saved here.
 */
using System;

using AccountData = Data.AccountData;
using ApiJson;

namespace API.User
{
	public class NewAccount : APIBase
	{
		private Action<AccountData> onSuccess;
		private Action onFail;
		private Action<string> onMaintenance;
		private Action<string> onVersionExpired;

		public NewAccount (Action<AccountData> onSuccess, Action onFail, Action<string> onMaintenance, Action<string> onVersionExpired)
		{
			this.onSuccess = onSuccess;
			this.onFail = onFail;
			this.onMaintenance = onMaintenance;
			this.onVersionExpired = onVersionExpired;

			// The only parameter added here; ApiURL still adds hash, uid and session whenever they
			// are non-null.
			AddParam ("appVersion", 2);
		}

		protected override string GetApiPath ()
		{
			return "/user/newAccount";
		}

		protected override void OnAPICallback (string apiResult)
		{
			var result = new ApiJson.Response.AccountData (apiResult);
			AccountData accountData = new AccountData (result);
			onSuccess (accountData);
		}

		protected override void OnAPICallbackException (int errorCode, string message)
		{
			// Codes 3 and 17 forward the server message to their callbacks; every other code calls
			// onFail.
			switch (errorCode) {
			case 3:
				onMaintenance (message);
				break;
			case 17:
				onVersionExpired (message);
				break;
			default:
				onFail ();
				break;
			}
		}
	}
}
