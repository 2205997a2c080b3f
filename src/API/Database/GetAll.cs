/*
 * Loads the bundle of master data at startup and fills in runtime state in one pass. The response
 * sets the config and, when the config gives one, the game server address. It also fills character
 * presets, the level experience tables, the outlook and purchase catalogues and the login bonuses,
 * then calls onSuccess. The nested ApiResult reuses GetOutlook and GetPurchase result parsers for
 * its outlook and purchase sections, so one request also refreshes the caches those calls check.
 */
using ApiJson.DatabaseApi;
using System;
using System.Linq;
using System.Collections.Generic;

namespace API.Database
{
	public class GetAll : APIBase
	{
		private Action onSuccess;
		private Action<string> onMaintenance;
		private Action<string> onVersionExpired;

		public GetAll (Action onSuccess, Action<string> onMaintenance, Action<string> onVersionExpired)
		{
			this.onSuccess = onSuccess;
			this.onMaintenance = onMaintenance;
			this.onVersionExpired = onVersionExpired;
			// The client reports appVersion 2; error code 17 below is routed to onVersionExpired.
			AddParam("appVersion", 2);
		}

		protected override string GetApiPath () { return "/data/get/all"; }

		protected override void OnAPICallback (string apiResult)
		{
			var result = new ApiResult(apiResult);
			Game.runtimeData.config = result.config;
			// サーバーアドレスを保持
			if (!String.IsNullOrEmpty(Game.runtimeData.config.gameServerAddress))
			{
				// The address is replaced only when the config gives a non-empty one; otherwise
				// the value already held is kept.
				Game.Config.GAME_SERVER_ADDRESS = Game.runtimeData.config.gameServerAddress;
			}
			SetupDatabaseCharacter(result.characterDatas);
			SetupDatabaseLevel(result.levels);
			Game.runtimeData.UpdateOutlookDatabase(result.outlookResult.outlookDatas, result.outlookResult.expireTime);
			Game.runtimeData.UpdatePurchasseProducts(result.purchaseResult.diamondDatas, result.purchaseResult.coinDatas, result.purchaseResult.expireTime);
			// Runs only after every database section has been applied, so callers can read all of
			// them.
			Game.database.loginBounses = result.loginBounses.ToList();

			onSuccess();
		}

		/// <summary>
		/// Server entries whose converted character id has no preset in characterSettingPresetDict
		/// are skipped silently.
		/// </summary>
		private void SetupDatabaseCharacter (ApiJson.DatabaseApi.CharacterData[] characterDatas)
		{
			foreach (var characterData in characterDatas)
			{
				var id = Common.CharacterId2CharacterEnum(characterData.characterId);
				if (RSProductionData.Get().characterSettingPresetDict.ContainsKey(id))
				{
					RSProductionData.Get().characterSettingPresetDict[id].UpdateDataFromServer(characterData);
				}
			}
		}

		/// <summary>
		/// Builds arrays indexed by level number, with slot 0 set to -1. For levels [100, 200,
		/// 300], exp becomes [-1, 100, 200, 300] and accumlateExp becomes [-1, 100, 300, 600].
		/// </summary>
		private void SetupDatabaseLevel (int[] level)
		{
			Game.database.exp = new int[level.Count() + 1];
			Game.database.accumlateExp = new int[level.Count() + 1];
			Game.database.exp[0] = -1;
			Game.database.accumlateExp[0] = -1;
			int currentLevel = 1;
			int totalExp = 0;
			level.ToList().ForEach(
				(int exp) =>
				{
					totalExp += exp;
					Game.database.exp[currentLevel] = exp;
					Game.database.accumlateExp[currentLevel] = totalExp;
					currentLevel++;
				});
		}

		protected override void OnAPICallbackException (int errorCode, string message)
		{
			// Only codes 3 and 17 reach a callback; any other error code is ignored.
			switch (errorCode)
			{
				case 3: onMaintenance(message); break;
				case 17: onVersionExpired(message); break;
			}
		}


		// 受け取るデータの定義
		public class ApiResult : JsonObject
		{
			// 取得データ
			public Config config;
			public ApiJson.DatabaseApi.CharacterData[] characterDatas;
			public ApiJson.DatabaseApi.LoginBouns[] loginBounses;
			public int[] levels;
			public GetOutlook.ApiResult outlookResult;
			public GetPurchase.ApiResult purchaseResult;

			public ApiResult(string jsonString) : base(jsonString) { }
			public ApiResult(Dictionary<string, object> jsonObject) : base(jsonObject) { }

			public override void DeserializeFromDict(Dictionary<string, object> dict)
			{
				// A missing config becomes an empty Config, so later reads of
				// Game.runtimeData.config find an object.
				if (dict.ContainsKey("config"))
				{
					config = new Config((Dictionary<string, object>)dict["config"]);
				}
				else
				{
					config = new Config(new Dictionary<string, object>());
				}
				TryGetIntArray("level", out levels);
				object obj;
				var characterDatas = new List<ApiJson.DatabaseApi.CharacterData>();
				// A missing characterList, and likewise a missing loginBonus, yields an empty
				// array.
				if(dict.TryGetValue("characterList", out obj))
				{
					foreach(var characterObj in (List<object>)obj)
					{
						characterDatas.Add(new ApiJson.DatabaseApi.CharacterData((Dictionary<string, object>)characterObj));
					}
				}
				this.characterDatas = characterDatas.ToArray();
				// outlook and purchase are indexed directly, so the response must contain both;
				// their contents are parsed by the other endpoints' result types.
				outlookResult = new GetOutlook.ApiResult((Dictionary<string, object>)dict["outlook"]);
				purchaseResult = new GetPurchase.ApiResult((Dictionary<string, object>)dict["purchase"]);


				object loginObj;
				var loginBouns = new List<ApiJson.DatabaseApi.LoginBouns>();
				if(dict.TryGetValue("loginBonus", out loginObj))
				{
					foreach(var bounsObj in (List<object>)loginObj)
					{
						loginBouns.Add(new ApiJson.DatabaseApi.LoginBouns((Dictionary<string, object>)bounsObj));
					}
				}
				this.loginBounses = loginBouns.ToArray();
			}

			public override Dictionary<string, object> SerializeToDict()
			{
				var dict = new Dictionary<string, object>();
				return dict;
			}
		}
	}
}
