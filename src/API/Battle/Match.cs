/*
 * Sends a match request for the player and reports whether the server accepted it. The constructor
 * attaches any pending character, outlook, talent and reforge updates stored in PPs.baseData, plus
 * the current fairy and the match type. When the response arrives, those pending updates are
 * cleared and saved before the result is parsed. The returned user then refreshes runtime data. An
 * accepted match sends an analytics event chosen by type and calls onSuccess; a refused one calls
 * onRejected.
 */
using ApiJson.GameApi;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace API.Battle
{
	/// <summary>
	/// マッチング処理
	/// </summary>
	public class Match : APIBase
	{
		#region メンバー変数

		/// <summary>
		/// Runs only when the server accepts the match, after the analytics event has been sent.
		/// </summary>
		private Action onSuccess;
		private Action onRejected;
		/// <summary>
		/// Kept from the constructor so that OnAPICallback can pick the analytics label after the
		/// response arrives.
		/// </summary>
		private int		type;

		#endregion

		#region パブリック関数

		/// <summary>
		/// type selects the analytics event on acceptance: 1 is a public match, 2 creates a friend
		/// match, 3 joins one; other values send no event.
		/// </summary>
		public Match(int type, Action onSuccess, Action onRejected)
		{
			this.onSuccess	= onSuccess;
			this.onRejected	= onRejected;
			this.type		= type;

			// 更新を予約してあるものがあれば更新する
			if(PPs.baseData.pendingUpdate_CurrentCharacter > 0)
			{
				// Each pending value is sent only when it is set: a character id above 0, a
				// non-empty outlook string, or a raised talent or reforge flag.
				AddParam("characterId", PPs.baseData.pendingUpdate_CurrentCharacter);
			}
			if(!String.IsNullOrEmpty(PPs.baseData.pendingUpdate_Outlooks))
			{
				AddParam("outlook", PPs.baseData.pendingUpdate_Outlooks);
			}
			if(PPs.baseData.isPendingUpdate_TalentsVal)
			{
				AddParam("talent", PPs.baseData.pendingUpdate_Talents);
			}
			if(PPs.baseData.isPendingUpdate_ReforgesVal)
			{
				AddParam("item", PPs.baseData.pendingUpdate_Reforges);
			}

			AddParam("fairyId", Game.runtimeData.user.currentFairyId);

			AddParam("type", type);
		}

		#endregion

		#region オーバーライド関数

		protected override string GetApiPath() { return "/battle/match"; }

		/// <summary>
		/// The pending fields reset here are the same ones the constructor read, so each queued
		/// update is sent with at most one match response that reaches this callback.
		/// </summary>
		protected override void OnAPICallback(string apiResult)
		{
			// 更新予約していたデータをリセットする
			PPs.baseData.pendingUpdate_CurrentCharacter		= 0;
			PPs.baseData.pendingUpdate_Outlooks				= String.Empty;
			PPs.baseData.pendingUpdate_Talents				= String.Empty;
			PPs.baseData.isPendingUpdate_TalentsVal	= false;
			PPs.baseData.pendingUpdate_Reforges				= String.Empty;
			PPs.baseData.isPendingUpdate_ReforgesVal	= false;
			// The cleared state is saved before the result is parsed, so the reset persists even
			// if parsing below throws.
			PPs.SaveBaseData();

			var result = new ApiResult(apiResult);
			Game.runtimeData.UpdateUser(result.user);

			// isAccepted starts as true and is then read from the accept key.
			if (result.isAccepted == true)
			{
				if (type == 1)
				{
					Game.GetActivity().SetGAEvent(GoogleAnalyticsEventCategory.MatchEvent, "PublicMatch");
				}
				else if (type == 2) {
					Game.GetActivity().SetGAEvent(GoogleAnalyticsEventCategory.MatchEvent, "FriendMatch", "Create");
				}
				else if (type == 3) {
					Game.GetActivity().SetGAEvent(GoogleAnalyticsEventCategory.MatchEvent, "FriendMatch", "Join");
				}
				onSuccess();
			}
			else
			{
				onRejected();
			}
		}

		protected override void OnAPICallbackException(int errorCode, string message) { }

		#endregion

		#region タイプ定義

		// 受け取るデータの定義
		public class ApiResult : JsonObject
		{
			// 取得データ
			public ApiJson.GameApi.User user;
			public bool isAccepted = true;

			// コンストラクタ
			public ApiResult(string jsonString) : base(jsonString) { }
			public ApiResult(Dictionary<string, object> jsonObject) : base(jsonObject) { }
			public override void DeserializeFromDict(Dictionary<string, object> dict)
			{
				// dict["user"] is indexed directly, so a response without a user object throws
				// KeyNotFoundException here.
				user = new ApiJson.GameApi.User((Dictionary<string, object>)dict["user"]);
				TryGetBool("accept", out isAccepted, true);
			}
			public override Dictionary<string, object> SerializeToDict()
			{
				var dict = new Dictionary<string, object>();
				return dict;
			}
		}

		#endregion
	}
}
