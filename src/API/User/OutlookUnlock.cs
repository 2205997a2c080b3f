/*
 * Unlocks one outlook on the server, then replaces both the runtime user and the owned outlook
 * list from the reply before running onSuccess.
 */
using System;
using System.Collections.Generic;

namespace API.User
{
	public class OutlookUnlock : APIBase
	{
		public class ApiResult : JsonObject
		{
			public ApiJson.GameApi.User user;

			public int[] ownedOutlookIds;

			public ApiResult (string jsonString) : base(jsonString)
			{
			}

			public ApiResult (Dictionary<string, object> jsonObject) : base(jsonObject)
			{
			}

			public override void DeserializeFromDict (Dictionary<string, object> dict)
			{
				user = new ApiJson.GameApi.User ((Dictionary<string, object>)dict ["user"]);
				// The owned list comes from the "ownedOutlooks" key and is read with
				// TryGetIntArray rather than an indexer, as "user" is.
				TryGetIntArray ("ownedOutlooks", out ownedOutlookIds);
			}

			public override Dictionary<string, object> SerializeToDict ()
			{
				return new Dictionary<string, object> ();
			}
		}

		private Action onSuccess;

		public OutlookUnlock (int outlookId, Action onSuccess)
		{
			this.onSuccess = onSuccess;
			AddParam ("outlookId", outlookId);
		}

		protected override string GetApiPath ()
		{
			return "/user/outlook/unlock";
		}

		protected override void OnAPICallback (string apiResult)
		{
			var result = new ApiResult (apiResult);
			Game.runtimeData.UpdateUser (result.user);
			// Both updates happen before onSuccess, so its caller sees the refreshed data.
			Game.runtimeData.UpdateOwnedOutlooks (result.ownedOutlookIds);
			onSuccess ();
		}

		protected override void OnAPICallbackException (int errorCode, string message)
		{
		}
	}
}
