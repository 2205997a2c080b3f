/*
 * Sends a fresh social-network token for the current account; the response body is not read. Code
 * 11 calls onNotSame, code 10 calls onFail, and other codes call nothing.
 */
using ApiJson.GameApi;
using System;

namespace API.Facebook
{
	public class Renew : APIBase
	{
		private Action onSuccess;
		private Action onNotSame;
		private Action onFail;

		public Renew(string userToken, Action onSuccess, Action onNotSame, Action onFail)
		{
			this.onSuccess = onSuccess;
			this.onNotSame = onNotSame;
			this.onFail = onFail;

			AddParam("userToken", userToken);
		}

		protected override string GetApiPath () { return "/facebook/renew"; }

		protected override void OnAPICallback (string apiResult)
		{
			onSuccess();
		}

		protected override void OnAPICallbackException (int errorCode, string message)
		{
			if(errorCode == 11)
			{
				onNotSame();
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
