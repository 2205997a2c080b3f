/*
 * Draws fairies of the given egg type on the server, replaces the runtime user, and hands the
 * drawn fairy id and quantity to onSuccess.
 */
using System;
using System.Collections.Generic;

namespace API.User
{
	public class FairyDraw : APIBase
	{
		public class ApiResult : JsonObject
		{
			public ApiJson.GameApi.User user;

			public ApiJson.GameApi.FairyBox fairyBox;

			public ApiResult (string jsonString) : base(jsonString)
			{
			}

			public ApiResult (Dictionary<string, object> jsonObject) : base(jsonObject)
			{
			}

			public override void DeserializeFromDict (Dictionary<string, object> dict)
			{
				user = new ApiJson.GameApi.User ((Dictionary<string, object>)dict ["user"]);
				// The draw result is read from the "drawedFairies" object; both it and "user" must
				// be present, or the dictionary indexer throws inside OnAPICallback.
				fairyBox = new ApiJson.GameApi.FairyBox ((Dictionary<string, object>)dict ["drawedFairies"]);
			}

			public override Dictionary<string, object> SerializeToDict ()
			{
				return new Dictionary<string, object> ();
			}
		}

		/// <summary>
		/// Receives the fairy id first and the draw quantity second.
		/// </summary>
		private Action<int, int> onSuccess;

		public FairyDraw (int eggType, Action<int, int> onSuccess)
		{
			this.onSuccess = onSuccess;
			AddParam ("eggType", eggType);
		}

		protected override string GetApiPath ()
		{
			return "/user/fairy/draw";
		}

		protected override void OnAPICallback (string apiResult)
		{
			var result = new ApiResult (apiResult);
			Game.runtimeData.UpdateUser (result.user);

			onSuccess (result.fairyBox.fairyId, result.fairyBox.drawQuantity);
		}

		protected override void OnAPICallbackException (int errorCode, string message)
		{
		}
	}
}
