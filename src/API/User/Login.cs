/*
 * Logs a player in with uid and secret, sending device details and any pending offline changes. On
 * success it stores the session and loads the player's state into runtime data. The session is
 * saved before anything else, so an account that is not set up yet still leaves its session
 * stored. Pending changes in PPs.baseData are cleared only after a login that reports the account
 * as set up. Four server error codes go to their own callbacks; any other code is dropped.
 */
using System;
using System.Collections.Generic;

using AccountData = Data.AccountData;
using ApiJson;
using UnityEngine;

namespace API.User
{
	public class Login : APIBase
	{
		private Action<bool> onSuccess;
		private Action onSecretError;
		private Action onPunishment;
		private Action<string> onMaintenance;
		private Action<string> onVersionExpired;

		public Login (string uid, string secret, Action<bool> onSuccess, Action onSecretError, Action onPunishment, Action<string> onMaintenance, Action<string> onVersionExpired)
		{
			this.onSuccess = onSuccess;
			this.onSecretError = onSecretError;
			this.onPunishment = onPunishment;
			this.onMaintenance = onMaintenance;
			this.onVersionExpired = onVersionExpired;

			AddParam ("uid", uid);
			AddParam ("secret", secret);
			AddParam ("appVersion", 2);
			AddParam ("currentLanguage", PPs.baseData.playerSetting_LanguageKey);
			AddParam ("deviceInfo", new DeviceInfo ().Serialize ());

			// Each pending value is sent only when present, so a login with nothing pending
			// carries none of these keys.
			if (PPs.baseData.pendingUpdate_CurrentCharacter > 0) {
				AddParam ("characterId", PPs.baseData.pendingUpdate_CurrentCharacter);
			}
			if (!string.IsNullOrEmpty (PPs.baseData.pendingUpdate_Outlooks)) {
				AddParam ("outlook", PPs.baseData.pendingUpdate_Outlooks);
			}
			if (PPs.baseData.isPendingUpdate_TalentsVal) {
				AddParam ("talent", PPs.baseData.pendingUpdate_Talents);
			}
			if (PPs.baseData.isPendingUpdate_ReforgesVal) {
				AddParam ("item", PPs.baseData.pendingUpdate_Reforges);
			}
		}

		protected override string GetApiPath ()
		{
			return "/user/login";
		}
        
		protected override void OnAPICallback (string apiResult)
		{
			new AccountData () {
				session = JsonObject.GetValueByKey (apiResult, "session")
			}.SaveToPPs ();

			bool isSetup = JsonObject.GetValueByKey<bool> (apiResult, "isSetup");
			// When the account is not set up, onSuccess(false) returns before the pending values
			// are cleared, so they are sent again on the next login.
			if (!isSetup) {
				onSuccess (false);
				return;
			}

			// Pending values are cleared and saved once the server has accepted the login, before
			// the login data is applied.
			PPs.baseData.pendingUpdate_CurrentCharacter = 0;
			PPs.baseData.pendingUpdate_Outlooks = string.Empty;
			PPs.baseData.pendingUpdate_Talents = string.Empty;
			PPs.baseData.isPendingUpdate_TalentsVal = false;
			PPs.baseData.pendingUpdate_Reforges = string.Empty;
			PPs.baseData.isPendingUpdate_ReforgesVal = false;
			PPs.SaveBaseData ();

			var loginResult = new ApiJson.GameApi.UserLoginResult (apiResult);
			// Save Data
			Game.runtimeData.UpdateUser (loginResult.user);
			Game.runtimeData.UpdateOwnedOutlooks (loginResult.ownedOutlookIds);
			Game.runtimeData.UpdateFriends (loginResult.friends);
			Game.runtimeData.UpdateFriendRequests (loginResult.friendRequests);
			Game.runtimeData.rewardController.UpdateUnclaimedRewards (loginResult.rewards);
			// The timer starts from a fresh ITime and is moved forward by dailyUpdateCounter
			// seconds taken from the reply.
			Game.runtimeData.dailyUpdateTimer = new ITime ();
			Game.runtimeData.dailyUpdateTimer.AddSecond (loginResult.dailyUpdateCounter);
			Game.runtimeData.currentLoginBonus = loginResult.currentLoginBonus;
			Game.runtimeData.isClaimLoginBouns = loginResult.isClaimLoginBouns;

			Game.GetActivity ().SetGAEvent (GoogleAnalyticsEventCategory.UserEvent, "Login", Game.runtimeData.user.uid, Game.runtimeData.user.searchKey);
			onSuccess (true);
		}

		protected override void OnAPICallbackException (int errorCode, string message)
		{
			// Codes 1, 2, 3 and 17 map to the secret, punishment, maintenance and version-expired
			// callbacks; any other code does nothing.
			switch (errorCode) {
			case 1:
				onSecretError ();
				break;
			case 2:
				onPunishment ();
				break;
			case 3:
				onMaintenance (message);
				break;
			case 17:
				onVersionExpired (message);
				break;
			}
		}

		/// <summary>
		/// Used only to build the deviceInfo parameter; DeserializeFromDict is empty, so nothing is
		/// read back into it.
		/// </summary>
		public class DeviceInfo : JsonObject
		{
			public DeviceInfo (string jsonString) : base(jsonString)
			{
			}

			public DeviceInfo (Dictionary<string, object> jsonObject) : base(jsonObject)
			{
			}

			public DeviceInfo ()
			{
			}

			public override void DeserializeFromDict (Dictionary<string, object> dict)
			{
			}

			public override Dictionary<string, object> SerializeToDict ()
			{
				Dictionary<string, object> dict = new Dictionary<string, object> () {
					{ "operatingSystem", SystemInfo.operatingSystem },
					{ "deviceModel", SystemInfo.deviceModel },
					{ "deviceType", SystemInfo.deviceType.ToString () },
					{ "deviceMemory", SystemInfo.systemMemorySize },
					{ "language", Application.systemLanguage.ToString () }
				};
				return dict;
			}
		}
	}
}
