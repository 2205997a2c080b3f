/*
 * Calls the battle start endpoint and passes the startKey value from the raw response string to
 * the caller; error responses trigger no callback.
 */
using ApiJson.GameApi;
using System;
using UnityEngine;

namespace API.Battle
{
	/// <summary>
	/// マッチング成立処理
	/// </summary>
	public class Start : APIBase
	{
		#region メンバー変数

		private Action<string> onSuccess;

		#endregion

		#region パブリック関数

		public Start(Action<string> onSuccess)
		{
			this.onSuccess = onSuccess;
		}

		#endregion

		#region オーバーライド関数

		protected override string GetApiPath() { return "/battle/start"; }

		protected override void OnAPICallback(string apiResult)
		{
			// startKey is read straight from the raw JSON text with no typed result object, and
			// the string is handed over unchanged.
			onSuccess(JsonObject.GetValueByKey(apiResult, "startKey"));
		}

		protected override void OnAPICallbackException(int errorCode, string message) { }

		#endregion
	}
}
