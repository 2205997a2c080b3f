/*
 * Applies a chosen reforge to one item on the server, replaces the runtime user, logs the item's
 * type and level to analytics, and runs onSuccess.
 */
using System;
using System.Collections.Generic;

namespace API.User
{
	public class ItemReforge : APIBase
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
		/// <summary>
		/// Kept so the item can be found in the refreshed user data after the reply.
		/// </summary>
		private int itemId;

		public ItemReforge (int itemId, int reforgeId, Action onSuccess)
		{
			this.onSuccess = onSuccess;
			this.itemId = itemId;

			AddParam ("itemId", itemId);
			AddParam ("reforgeId", reforgeId);
		}

		protected override string GetApiPath ()
		{
			return "/user/item/reforge";
		}

		protected override void OnAPICallback (string apiResult)
		{
			var result = new ApiResult (apiResult);
			Game.runtimeData.UpdateUser (result.user);

			// Runs after UpdateUser, so the level logged is the updated one. If the item is no
			// longer in itemDataDict, the event is skipped but onSuccess still runs. The event
			// action is "Upgrade", the same as in ItemUpgrade.
			if (Game.runtimeData.user.itemDataDict.ContainsKey (itemId)) {
				Game.GetActivity ().SetGAEvent (GoogleAnalyticsEventCategory.ItemEvent, "Upgrade", Game.runtimeData.user.itemDataDict [itemId].type.ToString (), Game.runtimeData.user.itemDataDict [itemId].level);
			}
			onSuccess ();
		}

		protected override void OnAPICallbackException (int errorCode, string message)
		{
		}
	}
}
