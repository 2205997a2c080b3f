/*
 * Sends the current character and outlook choice to the server only when either is out of sync,
 * and runs onSuccess once local data matches.
 */
using System;
using System.Collections.Generic;

using MiniJSON;

namespace API.User
{
	public class CharacterEdit : APIBase
	{
		private Action onSuccess;

		/// <summary>
		/// Both parameters are read from runtime data when the object is built, so later edits need
		/// a new instance.
		/// </summary>
		public CharacterEdit (Action onSuccess)
		{
			this.onSuccess = onSuccess;
			AddParam ("characterId", Common.CharacterEnum2CharacterId (Game.runtimeData.user.currentCharacter.characterId));
			AddParam ("outlook", Game.runtimeData.user.outlooksString);
		}

		protected override string GetApiPath ()
		{
			return "/user/character/edit";
		}
		
		/// <summary>
		/// With both sync flags set, no request is made and onSuccess runs at once; otherwise the
		/// waiting dialog is shown whatever argument is passed.
		/// </summary>
		public override void Request (bool haveWaitingDialog = true)
		{
			if (Game.runtimeData.user.isCurrentCharacterSyncWithServer && Game.runtimeData.user.isOutlookSyncWithServer) {
				onSuccess ();
			} else {
				base.Request (true);
			}
		}

		protected override void OnAPICallback (string apiResult)
		{
			var dict = (Dictionary<string, object>)Json.Deserialize (apiResult);
			var userDict = (Dictionary<string, object>)dict ["user"];
			var user = new ApiJson.GameApi.User (userDict);
			Game.runtimeData.UpdateUser (user);
			onSuccess ();
		}

		protected override void OnAPICallbackException (int errorCode, string message)
		{
		}
	}
}
