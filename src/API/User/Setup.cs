/*
 * Registers a new player's name and starting character, with the enum converted to the server id.
 * The response body is ignored. Code 16 calls onNameNotAcceptable and other codes call nothing.
 */
using ApiJson.GameApi;
using Data;
using System;

namespace API.User
{
	public class Setup : APIBase
	{
		private Action onSuccess;
		private Action onNameNotAcceptable;

		public Setup(RegisterData registerData, Action onSuccess, Action onNameNotAcceptable)
		{
			this.onSuccess = onSuccess;
			this.onNameNotAcceptable = onNameNotAcceptable;

			AddParam("name", registerData.userName);
			AddParam("characterId", Common.CharacterEnum2CharacterId(registerData.selectedCharacter));
		}

		protected override string GetApiPath () { return "/user/setup"; }

		protected override void OnAPICallback (string apiResult)
		{
			onSuccess();
		}

		protected override void OnAPICallbackException (int errorCode, string message)
		{
			switch(errorCode)
			{
				case 16: onNameNotAcceptable(); break;
			}
		}
	}
}
