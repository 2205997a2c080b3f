/*
 * Fetches the diamond and coin shop products when the cached lists are empty or expired. Request
 * skips the network and calls onSuccess at once only if both product lists are non-empty and
 * productExpireTime has not expired. Otherwise the response's diamond list, coin list and
 * expireTime are handed to UpdatePurchasseProducts before onSuccess. GetAll reuses ApiResult for
 * its purchase section.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ApiJson.GameApi;
using ApiJson.DatabaseApi;
using UnityEngine;

namespace API.Database
{
	public class GetPurchase : APIBase
	{
		#region メンバー変数

		private Action onSuccess;

		#endregion

		#region パブリック関数

		public GetPurchase (Action onSuccess)
		{
			this.onSuccess = onSuccess;
		}

		#endregion

		#region オーバーライド関数

		protected override string GetApiPath () { return "/data/get/purchase"; }

		protected override void OnAPICallback (string apiResult)
		{
			var result = new ApiResult(apiResult);
			Game.runtimeData.UpdatePurchasseProducts(result.diamondDatas, result.coinDatas, result.expireTime);

			onSuccess();
		}

		protected override void OnAPICallbackException (int errorCode, string message) { }

		public override void Request(bool haveWaitingDialog)
		{
			// All three conditions must hold to use the cache: an empty coin or diamond list
			// forces a request even before expiry.
			if(Game.runtimeData.productCoins.Count() > 0
				&& Game.runtimeData.productDiamonds.Count() > 0
				&& !Game.runtimeData.productExpireTime.isExpired)
			{
				// Called synchronously inside Request on this path.
				onSuccess();
			}
			else
			{
				base.Request(haveWaitingDialog);
			}
		}

		#endregion

		#region タイプ定義

		public class ApiResult : JsonObject
		{
			// 取得データ
			public ApiJson.DatabaseApi.DiamondData[] diamondDatas;
			public ApiJson.DatabaseApi.CoinData[] coinDatas;
			public int expireTime;

			public ApiResult(string jsonString) : base(jsonString) { }
			public ApiResult(Dictionary<string, object> jsonObject) : base(jsonObject) { }

			public override void DeserializeFromDict(Dictionary<string, object> dict)
			{
				TryGetInt("expireTime", out expireTime);

				object diamondObj;
				var diamondDatas = new List<ApiJson.DatabaseApi.DiamondData>();
				// Missing diamondList or coinList keys each give an empty array, which then makes
				// the next Request fetch again.
				if(dict.TryGetValue("diamondList", out diamondObj))
				{
					var dictlist = ((List<object>)(diamondObj));
					foreach(var characterObj in dictlist)
					{
						diamondDatas.Add(new ApiJson.DatabaseApi.DiamondData((Dictionary<string, object>)characterObj));
					}
				}
				this.diamondDatas = diamondDatas.ToArray();

				object coinObj;
				var coinDatas = new List<ApiJson.DatabaseApi.CoinData>();
				if(dict.TryGetValue("coinList", out coinObj))
				{
					var dictlist = ((List<object>)(coinObj));
					foreach(var characterObj in dictlist)
					{
						coinDatas.Add(new ApiJson.DatabaseApi.CoinData((Dictionary<string, object>)characterObj));
					}
				}
				this.coinDatas = coinDatas.ToArray();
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
