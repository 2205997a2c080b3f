/*
 * Unlocks a character on the server, stores the returned user, records an analytics event and runs
 * onSuccess.
 */
using System;
using System.Collections.Generic;

using MiniJSON;

namespace API.User
{
	public class CharacterUnlock : APIBase
	{
		private Action onSuccess;
		/// <summary>
		/// Numeric id from Common.CharacterEnum2CharacterId, used both as the request parameter and
		/// as the analytics event value.
		/// </summary>
		private int characterId;

		public CharacterUnlock (CharacterId characterId, Action onSuccess)
		{
			this.onSuccess = onSuccess;
			this.characterId = Common.CharacterEnum2CharacterId (characterId);
			AddParam ("characterId", this.characterId);
		}

		protected override string GetApiPath ()
		{
			return "/user/character/unlock";
		}

		protected override void OnAPICallback (string apiResult)
		{
			var dict = (Dictionary<string, object>)Json.Deserialize (apiResult);
			var userDict = (Dictionary<string, object>)dict ["user"];
			var user = new ApiJson.GameApi.User (userDict);
			Game.runtimeData.UpdateUser (user);
			Game.GetActivity ().SetGAEvent (GoogleAnalyticsEventCategory.CharacterEvent, "Unlock", "CharacterId", characterId);
			onSuccess ();
		}

		/// <summary>
		/// Error codes are ignored here, so onSuccess does not run.
		/// </summary>
		protected override void OnAPICallbackException (int errorCode, string message)
		{
		}
	}
}
