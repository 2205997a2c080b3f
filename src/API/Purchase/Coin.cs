/*
 * Buys a coin product and reports the coins value from the response. The user object in the same
 * response replaces the runtime user before onSuccess runs; errors call nothing.
 */
using Data;
using ApiJson.GameApi;
using MiniJSON;
using System;

namespace API.Purchase
{
	public class Coin : APIBase
	{
		private Action<int> onSuccess;

		public Coin (CoinProduct coinProduct, Action<int> onSuccess)
		{
			this.onSuccess = onSuccess;
			AddParam("coinId", coinProduct.coinId);
		}

		protected override string GetApiPath () { return "/purchase/coin"; }

		protected override void OnAPICallback (string apiResult)
		{
			var coinResult = 0;
			// If coins is missing or not an integer, TryParse leaves coinResult at 0 and onSuccess
			// still gets 0.
			int.TryParse(JsonObject.GetValueByKey(apiResult, "coins"), out coinResult);
			var user = new ApiJson.GameApi.User((System.Collections.Generic.Dictionary<string, object>)((System.Collections.Generic.Dictionary<string, object>)Json.Deserialize(apiResult))["user"]);
			Game.runtimeData.UpdateUser(user);
			onSuccess(coinResult);
		}

		protected override void OnAPICallbackException (int errorCode, string message) { }
	}
}
