/*
 * Fetches the outlook catalogue, but only when the cached copy has expired. Request checks
 * Game.runtimeData.outlookDbExpireTime; while it is still valid, onSuccess runs immediately with
 * no network call. Otherwise the response's outlook list and expireTime replace the runtime
 * outlook database before onSuccess runs. GetAll also uses ApiResult to parse its own outlook
 * section.
 */
using ApiJson.GameApi;
using ApiJson.DatabaseApi;
using System;
using System.Collections.Generic;

namespace API.Database
{
	public class GetOutlook : APIBase
	{
		private Action onSuccess;

		public GetOutlook (Action onSuccess)
		{
			this.onSuccess = onSuccess;
		}

		protected override string GetApiPath () { return "/data/get/outlook"; }

		protected override void OnAPICallback (string apiResult)
		{
			var result = new ApiResult(apiResult);
			Game.runtimeData.UpdateOutlookDatabase(result.outlookDatas, result.expireTime);
			onSuccess();
		}

		protected override void OnAPICallbackException (int errorCode, string message) { }

		/// <summary>
		/// The cache path calls onSuccess synchronously inside Request, so callers must be ready
		/// for the callback before Request returns.
		/// </summary>
		public override void Request(bool haveWaitingDialog)
		{
			if(!Game.runtimeData.outlookDbExpireTime.isExpired)
			{
				onSuccess();
			}
			else
			{
				base.Request(haveWaitingDialog);
			}
		}

		public class ApiResult : JsonObject
		{
			// 取得データ
			public ApiJson.DatabaseApi.OutlookData[] outlookDatas;
			public int expireTime;

			public ApiResult(string jsonString) : base(jsonString) { }
			public ApiResult(Dictionary<string, object> jsonObject) : base(jsonObject) { }

			public override void DeserializeFromDict(Dictionary<string, object> dict)
			{
				// expireTime is passed on to UpdateOutlookDatabase, which sets the expiry that
				// Request checks.
				TryGetInt("expireTime", out expireTime);

				object obj;
				var outlookDatas = new List<ApiJson.DatabaseApi.OutlookData>();
				// A missing outlookList gives an empty array rather than null.
				if(dict.TryGetValue("outlookList", out obj))
				{
					var dictlist = ((List<object>)(obj));
					foreach(var characterObj in dictlist)
					{
						outlookDatas.Add(new ApiJson.DatabaseApi.OutlookData((Dictionary<string, object>)characterObj));
					}
				}
				this.outlookDatas = outlookDatas.ToArray();
			}

			public override Dictionary<string, object> SerializeToDict()
			{
				var dict = new Dictionary<string, object>();
				return dict;
			}
		}
	}
}
