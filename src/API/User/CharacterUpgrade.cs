/*
 * Upgrades a character on the server, replaces the runtime user, logs the new level to analytics
 * and runs onSuccess.
 */
using System;
using System.Collections.Generic;

using MiniJSON;

namespace API.User
{
	public class CharacterUpgrade : APIBase
	{
		private Action onSuccess;
		/// <summary>
		/// Kept as the enum because the analytics label uses its name and the level lookup indexes
		/// characters by it.
		/// </summary>
		private CharacterId characterId;

		public CharacterUpgrade (CharacterId characterId, Action onSuccess)
		{
			this.onSuccess = onSuccess;
			this.characterId = characterId;
			AddParam ("characterId", Common.CharacterEnum2CharacterId (characterId));
		}

		protected override string GetApiPath ()
		{
			return "/user/character/upgrade";
		}

		protected override void OnAPICallback (string apiResult)
		{
			var dict = (Dictionary<string, object>)Json.Deserialize (apiResult);
			var userDict = (Dictionary<string, object>)dict ["user"];
			var user = new ApiJson.GameApi.User (userDict);
			Game.runtimeData.UpdateUser (user);
			// Runs after UpdateUser, so the level read here is the one the server returned.
			Game.GetActivity ().SetGAEvent (GoogleAnalyticsEventCategory.CharacterEvent, "Upgrade", characterId.ToString (), Game.runtimeData.user.characters [characterId].currentLevel);
			onSuccess ();
		}

		protected override void OnAPICallbackException (int errorCode, string message)
		{
		}
	}
}
