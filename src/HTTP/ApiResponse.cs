/*
 * Turns raw reply text into a status and a JSON string. The envelope's "result" picks the status,
 * and its "data" is serialized again so the API class can parse it.
 */
using System;

using API.Data;
using ApiJson.Response;

namespace HTTP
{
	public class ResultObj : JsonObject
	{
		public string result = string.Empty;
		public object data = string.Empty;
		
		public ResultObj (string jsonString) : base(jsonString)
		{
		}
		
		public ResultObj (System.Collections.Generic.Dictionary<string, object> jsonObject) : base(jsonObject)
		{
		}
		
		public override void DeserializeFromDict (System.Collections.Generic.Dictionary<string, object> dict)
		{
			result = dict ["result"].ToString ();
			// data stays an untyped parsed value; ApiResponse serializes it back to JSON.
			data = dict ["data"];
		}
		
		public override System.Collections.Generic.Dictionary<string, object> SerializeToDict ()
		{
			return new System.Collections.Generic.Dictionary<string, object> ();
		}
	}

	public class ApiResponse
	{
		public ApiStatus apiStatus;
		public string apiResult = string.Empty;

		public ApiResponse (string result)
		{
			try {
				ResultObj resultObj = new ResultObj (result);

				apiStatus = GetApiStatus (resultObj.result);
				apiResult = MiniJSON.Json.Serialize (resultObj.data);
			} catch (Exception) {
				apiStatus = ApiStatus.JSON_FAIL;
				apiResult = result;
			}

		}

		ApiStatus GetApiStatus (string result)
		{
			ApiStatus status = ApiStatus.ERROR;

			// The result is compared as text: a numeric 1 becomes "1" through ToString and maps to
			// SUCCESS, and any value other than "1" to "5" gives ERROR.
			switch (result) {
			case "1":
				status = ApiStatus.SUCCESS;
				break;
			case "2":
				status = ApiStatus.PARAMS_ERROR;
				break;
			case "3":
				status = ApiStatus.NOT_SYNC;
				break;
			case "4":
				status = ApiStatus.SESSION_ERROR;
				break;
			case "5":
				status = ApiStatus.API_NOT_FINISH;
				break;
			default:
				status = ApiStatus.ERROR;
				break;
			}

			return status;
		}
	}
}
