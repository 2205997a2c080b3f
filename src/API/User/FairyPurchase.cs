/*
 * Buys fairy eggs of one type, either singly or as a package, then replaces the runtime user and
 * runs onSuccess. The reply is read only for its user object.
 */
using System;
using System.Collections.Generic;

namespace API.User
{
	public class FairyPurchase : APIBase
	{
		public class ApiResult : JsonObject
		{
			public ApiJson.GameApi.User user;

			public ApiResult (string jsonString) : base(jsonString)
			{
			}

			public ApiResult (Dictionary<string, object> jsonObject) : base(jsonObject)
			{
			}

			public override void DeserializeFromDict (Dictionary<string, object> dict)
			{
				user = new ApiJson.GameApi.User ((Dictionary<string, object>)dict ["user"]);
			}

			public override Dictionary<string, object> SerializeToDict ()
			{
				return new Dictionary<string, object> ();
			}
		}


		private Action onSuccess;

		public FairyPurchase (int eggType, bool isPackage, Action onSuccess)
		{
			this.onSuccess = onSuccess;
			AddParam ("eggType", eggType);
			// The bool goes through ToString in ApiURL.AddParams, so the server receives "True" or
			// "False".
			AddParam ("isPackage", isPackage);
		}

		protected override string GetApiPath ()
		{
			return "/user/fairy/purchase";
		}

		protected override void OnAPICallback (string apiResult)
		{
			var result = new ApiResult (apiResult);
			Game.runtimeData.UpdateUser (result.user);

			onSuccess ();
		}

		/// <summary>
		/// Server error codes leave runtime data untouched and skip onSuccess.
		/// </summary>
		protected override void OnAPICallbackException (int errorCode, string message)
		{
		}
	}
}
