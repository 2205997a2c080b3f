/*
 * Three request types share the diamond purchase endpoint. Diamond sends a catalogue diamondId
 * with thirdPartyProductId and token set to "0". DiamondAndroid and DiamondIOS send diamondId "0"
 * together with the store product id and token they are given. All three parse the diamonds value
 * (0 if unparsable) and update the runtime user from the response. The two store variants map code
 * 7 to onInvalidPayment and code 8 to onAreadyClaimed.
 */
using Data;
using ApiJson.GameApi;
using MiniJSON;
using System;

namespace API.Purchase
{
	public class Diamond : APIBase
	{
		private Action<int> onSuccess;

		public Diamond(DiamondProduct diamondProduct, Action<int> onSuccess)
		{
			this.onSuccess = onSuccess;
			AddParam("diamondId", diamondProduct.diamondId);
			AddParam("thirdPartyProductId", "0");
			AddParam("token", "0");
		}

		protected override string GetApiPath () { return "/purchase/diamond"; }

		protected override void OnAPICallback (string apiResult)
		{
			var coinResult = 0;
			// coinResult holds the parsed diamonds value here; TryParse failure yields 0.
			int.TryParse(JsonObject.GetValueByKey(apiResult, "diamonds"), out coinResult);
			var user = new ApiJson.GameApi.User((System.Collections.Generic.Dictionary<string, object>)((System.Collections.Generic.Dictionary<string, object>)Json.Deserialize(apiResult))["user"]);
			Game.runtimeData.UpdateUser(user);
			onSuccess(coinResult);
		}

		protected override void OnAPICallbackException (int errorCode, string message) { }
	}

	/// <summary>
	/// Only the parameters differ from Diamond: here the store product id and token carry the
	/// purchase and diamondId is "0".
	/// </summary>
	public class DiamondAndroid : APIBase
	{
		private Action<int> onSuccess;

		private Action onInvalidPayment;

		private Action onAreadyClaimed;

		public DiamondAndroid(string thirdPartyProductId, string token, Action<int> onSuccess, Action onInvalidPayment, Action onAreadyClaimed)
		{
			this.onSuccess = onSuccess;
			this.onInvalidPayment = onInvalidPayment;
			this.onAreadyClaimed  = onAreadyClaimed;
			AddParam("diamondId", "0");
			AddParam("thirdPartyProductId", thirdPartyProductId);
			AddParam("token", token);
		}

		protected override string GetApiPath () { return "/purchase/diamond"; }

		protected override void OnAPICallback (string apiResult)
		{
			var coinResult = 0;
			int.TryParse(JsonObject.GetValueByKey(apiResult, "diamonds"), out coinResult);
			var user = new ApiJson.GameApi.User((System.Collections.Generic.Dictionary<string, object>)((System.Collections.Generic.Dictionary<string, object>)Json.Deserialize(apiResult))["user"]);
			Game.runtimeData.UpdateUser(user);
			onSuccess(coinResult);
		}

		/// <summary>
		/// Codes other than 7 and 8 call no callback, so the caller gets no signal for them.
		/// </summary>
		protected override void OnAPICallbackException (int errorCode, string message)
		{
			if(errorCode == 7)
			{
				onInvalidPayment();
			}
			else if(errorCode == 8)
			{
				onAreadyClaimed();
			}
		}
	}

	/// <summary>
	/// Matches DiamondAndroid line for line in parameters, response handling and error mapping;
	/// only the type is separate.
	/// </summary>
	public class DiamondIOS : APIBase
	{
		private Action<int> onSuccess;

		private Action onInvalidPayment;

		private Action onAreadyClaimed;

		public DiamondIOS(string thirdPartyProductId, string token, Action<int> onSuccess, Action onInvalidPayment, Action onAreadyClaimed)
		{
			this.onSuccess = onSuccess;
			this.onInvalidPayment = onInvalidPayment;
			this.onAreadyClaimed  = onAreadyClaimed;
			AddParam("diamondId", "0");
			AddParam("thirdPartyProductId", thirdPartyProductId);
			AddParam("token", token);
		}

		protected override string GetApiPath() { return "/purchase/diamond"; }

		protected override void OnAPICallback (string apiResult)
		{
			var coinResult = 0;
			int.TryParse(JsonObject.GetValueByKey(apiResult, "diamonds"), out coinResult);
			var user = new ApiJson.GameApi.User((System.Collections.Generic.Dictionary<string, object>)((System.Collections.Generic.Dictionary<string, object>)Json.Deserialize(apiResult))["user"]);
			Game.runtimeData.UpdateUser(user);
			onSuccess(coinResult);
		}

		protected override void OnAPICallbackException (int errorCode, string message)
		{
			if(errorCode == 7)
			{
				onInvalidPayment();
			}
			else if(errorCode == 8)
			{
				onAreadyClaimed();
			}
		}
	}
}
