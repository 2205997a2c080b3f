/*
 * Gives each server call a shared send-and-dispatch path. A subclass supplies its path and adds
 * parameters, and Request sends them as a POST through ApiRequest. The reply then goes to the
 * subclass's OnAPICallback or OnAPICallbackException, or to a built-in error dialog. The ApiURL is
 * built lazily, so the first AddParam call in a subclass constructor creates it. That means
 * GetApiPath runs before the subclass constructor body finishes and must not depend on fields set
 * there. Each built-in error dialog has only a restart button, which reloads scene 0.
 */
using System;

using API.Data;
using AccountData = Data.AccountData;
using ApiJson.Response;
using HTTP;

namespace API
{
	public abstract class APIBase
	{

		/// <summary>
		/// Cached request description holding every parameter added so far, including the hash, uid
		/// and session that ApiURL adds on its own.
		/// </summary>
		private ApiURL _apiURL;

		protected abstract string GetApiPath ();

		protected abstract void OnAPICallback (string apiResult);

		protected abstract void OnAPICallbackException (int errorCode, string message = "");

		protected APIBase ()
		{
		}

		/// <summary>
		/// Built once per instance and then reused, so calling Request again on the same object
		/// resends the same parameters, including the same hash.
		/// </summary>
		protected ApiURL apiURL {
			get {
				if (_apiURL == null) {
					_apiURL = new ApiURL (GetApiPath ());
					_apiURL.method = ApiURL.Method.POST;
				}
				return _apiURL;
			}
		}

		protected void AddParam (string key, object value)
		{
			apiURL.AddParams (key, value);
		}

		/// <summary>
		/// haveWaitingDialog is passed through to ApiRequest.Send, which uses it to decide whether
		/// a loading dialog is shown before the request starts.
		/// </summary>
		public virtual void Request (bool haveWaitingDialog = true)
		{
			ApiRequest.Send (apiURL, (ApiResponse apiResponse) => {
				switch (apiResponse.apiStatus) {
				case ApiStatus.ERROR:
					ActionFail (apiResponse.apiResult);
					break;
				case ApiStatus.SUCCESS:
					// A SUCCESS envelope can still carry an application error. An errorCode above
					// zero goes to OnAPICallbackException with the server's message instead of
					// OnAPICallback.
					ErrorResult errorResult = new ApiJson.Response.ErrorResult (apiResponse.apiResult);
					if (errorResult != null && errorResult.errorCode > 0) {
						Debugger.Log ("[API Error]" + ToString () + " || Code: " + errorResult.errorCode + " || Message: " + errorResult.errorMessage, String.Empty);
						OnAPICallbackException (errorResult.errorCode, errorResult.errorMessage);
					} else {
						OnAPICallback (apiResponse.apiResult);
					}
					break;
				case ApiStatus.PARAMS_ERROR:
					ParamMissing (apiResponse.apiResult);
					break;
				case ApiStatus.NOT_SYNC:
					NotSync ();
					break;
				case ApiStatus.SESSION_ERROR:
					SessionFail ();
					break;
				case ApiStatus.API_NOT_FINISH:
					ApiNotFinish ();
					break;
                case ApiStatus.JSON_FAIL:
                    JSONFail(apiResponse.apiResult);
                    break;
				}
			}, haveWaitingDialog);
		}

		private void ActionFail (string text)
		{
			DialogSetting setting = new DialogSetting ();
			setting.SetTitle ("@error.apireject.title");
			setting.SetSubTitle (text);
			setting.AddButton ("@button.restart", () => {
				UnityEngine.Application.LoadLevel (0);
			});
			DialogController.Show (setting);
		}

		private void ParamMissing (string text)
		{
			DialogSetting setting = new DialogSetting ();
			setting.SetTitle ("@error.parammissing.title");
			setting.SetSubTitle (text);
			setting.AddButton ("@button.restart", () => {
				UnityEngine.Application.LoadLevel (0);
			});
			DialogController.Show (setting);
		}

        private void JSONFail(string text)
        {
            DialogSetting setting = new DialogSetting();
            setting.SetTitle("@error.json.title");
            setting.SetSubTitle(text);
            setting.AddButton("@button.restart", () =>
            {
                UnityEngine.Application.LoadLevel(0);
            });
            DialogController.Show(setting);
        }

		/// <summary>
		/// Saves an AccountData whose session is empty before the dialog, so the stored session is
		/// cleared before the player restarts.
		/// </summary>
		private void SessionFail ()
		{
			AccountData accountData = new AccountData() {
				session = string.Empty
			};
			accountData.SaveToPPs();

			DialogSetting setting = new DialogSetting ();
			setting.SetTitle ("@error.session.title");
			setting.SetSubTitle ("@error.session.message");
			setting.AddButton ("@button.restart", () => {
				UnityEngine.Application.LoadLevel (0);
			});
			DialogController.Show (setting);
		}

		private void NotSync ()
		{
			DialogSetting setting = new DialogSetting ();
			setting.SetTitle ("@error.notsync.title");
			setting.SetSubTitle ("@error.notsync.message");
			setting.AddButton ("@button.restart", () => {
				UnityEngine.Application.LoadLevel (0);
			});
			DialogController.Show (setting);
		}

		private void ApiNotFinish ()
		{
			DialogSetting setting = new DialogSetting ();
			setting.SetTitle ("@error.callingtoofast.title");
			setting.SetSubTitle ("@error.callingtoofast.message");
			setting.AddButton ("@button.restart", () => {
				UnityEngine.Application.LoadLevel (0);
			});
			DialogController.Show (setting);
		}

	}
}
