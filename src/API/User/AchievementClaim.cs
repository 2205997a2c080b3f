/*
 * Claims one achievement on the server by id, replaces the runtime user with the user object from
 * the reply, then runs onSuccess.
 */
using System;
using System.Collections.Generic;

namespace API.User
{
	public class AchievementClaim : APIBase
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

			/// <summary>
			/// Expects a "user" object in the data; a missing key throws from the dictionary
			/// indexer, inside OnAPICallback.
			/// </summary>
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

		public AchievementClaim (int achievementId, Action onSuccess)
		{
			this.onSuccess = onSuccess;
			AddParam ("achievementId", achievementId);
		}

		protected override string GetApiPath ()
		{
			return "/user/achievement/claim";
		}

		protected override void OnAPICallback (string apiResult)
		{
			var result = new ApiResult (apiResult);
			Game.runtimeData.UpdateUser (result.user);
			onSuccess ();
		}

		/// <summary>
		/// Server error codes end the call here: the user is not updated and onSuccess does not
		/// run.
		/// </summary>
		protected override void OnAPICallbackException (int errorCode, string message)
		{
		}
	}
}
