/*
 * Sends the searchKeys of the given players, in array order, to /battle/finish as the ranks
 * parameter, and invokes onSuccess from OnAPICallback without reading apiResult.
 */
using System.Linq;
using System.Collections.Generic;
using Data;
using System;
using API;

namespace API.Battle
{
	public class Finish : APIBase
	{
		private System.Action onSuccess;

		public Finish(global::Data.Friend[] rankedPlayers, System.Action onSuccess)
		{
			List< string> temp = new List<string>();

			rankedPlayers.ToList().ForEach(rankedPlayer => {
				temp.Add(rankedPlayer.searchKey.ToString());
			});

			this.onSuccess = onSuccess;
			// For example, searchKeys 5, 12 and 7 become "5|12|7". An empty array becomes an empty
			// string.
			AddParam("ranks", string.Join ("|", temp.ToArray()));
		}

		#region implemented abstract members of APIBase

		protected override string GetApiPath ()
		{
			return "/battle/finish";
		}

		protected override void OnAPICallback (string apiResult)
		{
			this.onSuccess.Invoke();
		}

		protected override void OnAPICallbackException (int errorCode, string message)
		{

		}

		#endregion
	}
}
