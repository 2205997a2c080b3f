/*
 * Sends one ApiURL over HTTP, using a fresh MonoBehaviour for each request, and reports the reply
 * through a callback. Send creates a GameObject named with an increasing request number and may
 * show a loading dialog first. It then runs a coroutine that issues a GET or POST, polls it every
 * 0.1 seconds and gives up after about 10 seconds. A reply is passed on only after the loading
 * dialog is dismissed. A transport error shows a restart dialog, and a timeout shows a dialog that
 * resends the same request.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using API.Data;
using UnityEngine;

namespace HTTP
{
    public class ApiRequest : MonoBehaviour
    {
		[Serializable]
        public class Param
        {
			[SerializeField]
			public string key = string.Empty;
			[SerializeField]
			public string value = string.Empty;
        }

        /// <summary>
        /// Shared across all requests and only ever incremented, so each request object gets a
        /// distinct number in its name.
        /// </summary>
        static int requestCount = 0;
		public ApiURL thisApiURL;
        public string requestCallBack = string.Empty;

        int requestId;

        public float responseTime;

        static ApiRequest Create()
        {
            GameObject gameObject = new GameObject();

            ApiRequest request = gameObject.AddComponent<ApiRequest>();
            request.requestId = requestCount++;
            request.name = "HTTP.Request#" + request.requestId;

            return request;
        }

        public static void Send(ApiURL url, Action<ApiResponse> onResponse, bool haveDialog = true)
        {
            ApiRequest r = Create();
            r._Send(url, onResponse, haveDialog);
        }

        
        private void _Send(ApiURL url, Action<ApiResponse> onResponse, bool haveDialog)
        {
            if (haveDialog)
            {
                // With a dialog, the coroutine starts only in the dialog's callback, after the
                // loading dialog is up.
                DialogController.ShowLoading(() => { StartCoroutine(_SendAsync(url, onResponse)); });
            } else {
                StartCoroutine(_SendAsync(url, onResponse));
            }
        }

        private IEnumerator _SendAsync(ApiURL url, Action<ApiResponse> onResponse)
        {
            thisApiURL = url;
            
            // Waits one frame before building the request.
            yield return null;

			WWW www = null;

            DateTime startTime = DateTime.Now;

			if (url.method == ApiURL.Method.GET) {
				www = new WWW (url.fullUrl + url.paramsString);
			} else if (url.method == ApiURL.Method.POST) {
				www = new WWW (url.fullUrl, url.paramsForm);
			}
            
			Debugger.Log("[" + gameObject.name + "] API Request: " + url.fullUrl, string.Empty);

            // The loop ends when the request finishes, fails, or responseTime reaches 10. For
            // example, after 10.05 seconds responseTime is 10.05 and the loop stops with isDone
            // still false, which leads to the timeout branch.
            while (!www.isDone && www.error == null && responseTime < 10)
            {
                responseTime = (float)(DateTime.Now - startTime).TotalMilliseconds / 1000f;
                yield return new WaitForSeconds(0.1f);
            }
            
			if (www.isDone && www.error == null)
			{
				Debugger.Log("[" + gameObject.name + "] API Request: Callback return", string.Empty);
				
				// The reply text is read and the callback run inside the dismissal callback, so
				// the loading dialog is gone before the response is handled; www is disposed
				// afterwards.
				DialogController.DismissCurrent(() => {
					requestCallBack = www.text;
					onResponse(new ApiResponse(www.text));
					www.Dispose();
				});
			}
			else if (www.error != null)
			{
				requestCallBack = www.error.ToString ();
				www.Dispose();
				RequestError();
			}
            else
            {
                www.Dispose();
				RequestTimeout(url, onResponse);
            }
        }

        private void RequestTimeout(ApiURL url, Action<ApiResponse> onResponse)
        {
            DialogSetting setting = new DialogSetting();
			setting.SetTitle("@error.request.title");
			setting.SetSubTitle("@error.request.message");
			// The retry calls Send again with the same url and callback, which creates a new
			// request object and shows the loading dialog by default.
			setting.AddButton("@button.restart", () => { Send(url, onResponse); });
			DialogController.Show(setting);
        }

        private void RequestError()
        {
            DialogSetting setting = new DialogSetting();
			setting.SetTitle("@error.system01.title");
			setting.SetSubTitle("@error.system.message");
			setting.AddButton("@button.restart", () => { Application.LoadLevel(0); });
			DialogController.Show(setting);
        }
    }
}
