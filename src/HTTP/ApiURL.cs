/*
 * Holds the path, method and parameters of one server call and renders them either as a query
 * string or as a form. Each instance starts with a hash and the stored uid and session. Every
 * rendering also adds an "s" field, computed from the parameter values by v.
 */
using System;
using System.Collections.Generic;
using AccountData = Data.AccountData;


namespace HTTP
{
	public class ApiURL
	{
		public class Parameter
		{
			public string key = string.Empty;
			public string value = string.Empty;

            private Parameter() {}

			public Parameter(string key, string value)
            {
				this.key = key;
				this.value = value;
            }

			public string mappedString
			{
				get
				{
					// Both key and value are percent-escaped, so a value like "a b" becomes
					// "a%20b".
					return Uri.EscapeDataString(key) + "=" + Uri.EscapeDataString(value);
				}
			}
		}
		
		public enum Method
		{
			POST,
			GET
		}

		public string apiPath = string.Empty;
		public List<Parameter> parameters = new List<Parameter>();
		public Method method = Method.GET;

        private ApiURL() {}
		
		public ApiURL (string apiPath)
		{
			this.apiPath = apiPath;
			// A new GUID is generated each time an ApiURL is built.
			AddParams("hash", Guid.NewGuid().ToString());
			AccountData accountData = new AccountData();
			AddParams("uid", accountData.uid);
			AddParams("session", accountData.session);
	    }

        public string fullUrl
        {
            get
            {
				return Game.Config.API_BASEURL + "/api" + apiPath;
            }
        }

        public UnityEngine.WWWForm paramsForm
        {
            get
            {
                UnityEngine.WWWForm form = new UnityEngine.WWWForm();

				parameters.ForEach (parameter => {
					form.AddField(parameter.key, parameter.value);
				});
				// "s" is appended after the other fields and is not stored in parameters, so it is
				// left out of its own computation.
				form.AddField("s", v);
                return form;
            }
        }

		public string paramsString
		{
			get
			{
				List<string> paramList = new List<string>();
				parameters.ForEach(parameter => {
					paramList.Add(parameter.mappedString);
				});

				Parameter fp = new Parameter("s", v);
				paramList.Add(fp.mappedString);

				if (paramList.Count == 0)
				{
					return string.Empty;
				}

				return "?" + string.Join("&", paramList.ToArray());
            }
        }

		public string v
		{
			get
			{
				// Joins up to the first six characters of each non-empty value in insertion order
				// and passes the result to Common.MD5String; for example, values "abcdefgh" and
				// "12" give "abcdef12".
				string _v = string.Empty;
				parameters.ForEach(parameter => {
					if (!string.IsNullOrEmpty(parameter.value))
						_v += parameter.value.Substring(0, Math.Min(6, parameter.value.Length));
				});
				return Common.MD5String(_v);
			}
		}

		public void AddParams(string key, object value)
		{
			// Null values are skipped. An existing key has its value replaced in place, so its
			// position, and therefore its place in v, stays the same.
			if (value == null) {
				return;
			}
			if (parameters.Count > 0) {
				foreach (Parameter aP in parameters) {
					if (aP.key == key) {
						aP.value = value.ToString();
						return;
					}
				}
			}

			parameters.Add (new Parameter (key, value.ToString()));
		}
	}
}
