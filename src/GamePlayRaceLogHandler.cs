/*
 * Collects race finish results and the server's end-of-race reward reply. RACE_COMPLETE packages
 * of the form searchKey|milliseconds add a first-only entry to match.goalResults when the sender
 * is that player or the master speaking for an AI. RACE_COMPLETE_API carries the reward result. On
 * success the master first predicts finish times for unfinished AI players, then the user, exp and
 * coins are applied and onApiResultReturn is called; otherwise onResultFail runs.
 */
using UnityEngine;
using System;
using System.Globalization;
using System.Collections.Generic;
using ExitGames.Client.Photon;
using MiniJSON;
using ApiJson.GameApi;

public class GamePlayRaceLogHandler  : PhotonBase{
	
	public Data.Match match;
	private Action<int,int> onApiResultReturn;
	private Action onResultFail;
	
	public int expAdd = 0;
	public int coinAdd = 0;
	public GamePlayRaceLogHandler(Data.Match match,Action<int,int> onApiResultReturn,Action onResultFail){
		this.onApiResultReturn = onApiResultReturn;
		this.onResultFail = onResultFail;
		this.match = match;
	}

	public override void OnPackageReceived(PhotonPlayer sender, PhotonBase.PackageType packageType,string message)
	{
		switch (packageType) {

		case PhotonBase.PackageType.RACE_COMPLETE:
				string[] data = message.Split(new char[]{'|'});
				if(data.Length == 2){

					int searchKeyTarget = 0;
					float finishTime = 0;
					
					Debug.LogError("100 > " + message);
					// Both fields use invariant culture, matching the sender's ToString; for
					// example "12|83456.7" gives search key 12 and 83456.7 ms.
					if(int.TryParse(data[0],out searchKeyTarget) && float.TryParse(data[1],NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out finishTime)){
						Data.Player targetPlayer = match.GetPlayerBySearchKey(searchKeyTarget);
						Data.Player senderPlayer = sender != null ? match.GetPlayerByPhotonId(sender.ID) : null;
						if(targetPlayer != null && senderPlayer != null && (senderPlayer.searchKey == targetPlayer.searchKey || (senderPlayer.isMasterClient && targetPlayer.isAI))){
							Debug.LogError("100 > " + searchKeyTarget +"::" +finishTime);
							// Only the first result per search key is kept; later duplicates are
							// ignored.
							if(!match.goalResults.ContainsKey(searchKeyTarget)){
								TimeSpan ts = new TimeSpan(0,0,0,0,Mathf.CeilToInt(finishTime));
								match.goalResults.Add(searchKeyTarget,new Data.Match.GoalResult(searchKeyTarget,finishTime));
								Debug.LogError("100 Added "+ searchKeyTarget +"::" +finishTime);
							}
						}
					}
				}


			break;

		case PhotonBase.PackageType.RACE_COMPLETE_API:

			HTTP.ResultObj res = new HTTP.ResultObj(message);

			if(res.result == "1"){

				this.SendAIPredictionResult();

				// res.data is serialized back to JSON so BattleResult can parse it through its
				// string constructor.
				BattleResult br = new BattleResult(MiniJSON.Json.Serialize(res.data));
				Game.runtimeData.UpdateUser(br.user);
				this.expAdd = br.exp;
				this.coinAdd = br.coins;
				onApiResultReturn(br.exp,br.coins);
			}else{
				onResultFail();
			}

			break;
		}
	}

	public class BattleResult : JsonObject{
		public ApiJson.GameApi.User user;
		public int exp;
		public int coins;

		public BattleResult(string jsonString) : base(jsonString){
		}
		
		public BattleResult(Dictionary<string,object> jsonObject) : base(jsonObject){
		}
		
		public override void DeserializeFromDict (Dictionary<string, object> dict)
		{
			// The user entry is required and a missing key throws, while exp and coins fall back
			// to 0.
			this.user = new ApiJson.GameApi.User((Dictionary<string,object>)dict["user"]);
			TryGetInt("exp",out this.exp,0);
			TryGetInt("coins",out this.coins,0);
		}
		
		public override Dictionary<string, object> SerializeToDict ()
		{
			return new Dictionary<string, object> ();
		}
		
	}

	public void SendAiFinish(Data.Player player,double totalTime){
		RpcSend(PhotonBase.PackageType.RACE_COMPLETE,player.searchKey+"|"+totalTime.ToString(CultureInfo.InvariantCulture),true);
	}

	void SendAIPredictionResult(){

		// Predictions are sent only by the master and only once every other human player has
		// finished; the master's own finish state is not checked.
		bool allHumanPlayerCompleted = true;
		List<Data.Player> aiCompletedPlayers = new List<Data.Player>();

		if(MultiplayController.isMaster){
			foreach(Data.Player p in match.players){
				if(!p.isMe){
					if(!p.isAI && !p.playerControl.physicsControl.isFinished){
						allHumanPlayerCompleted = false;
					}
					if(p.isAI && !p.playerControl.physicsControl.isFinished){
						aiCompletedPlayers.Add(p);
					}
				}
			}

			if(allHumanPlayerCompleted){
				foreach(Data.Player p in aiCompletedPlayers){
					// Extrapolates the AI's pace so far over the rest of the track: 60000 ms
					// elapsed at track position 300 on a 400-long track gives 60000 + 60000 / 300
					// * 100 = 80000 ms.
					float totalTime = (float)match.gameStartTime.GetTimeSpanFromNow().TotalMilliseconds + (float)match.gameStartTime.GetTimeSpanFromNow().TotalMilliseconds/p.currentTrackX*(Game.GetActivity().playgroundControl.stage.trackTotalLength - p.currentTrackX);
					SendAiFinish(p,totalTime);
				}
			}
		}
	}
	
	public override void OnPhotonStatusChanged (PhotonBase.PhotonStatus photonStatus)
	{
		
	}
	public override void OnRoomStatusChanged (PhotonBase.RoomStatus roomStatus)
	{

	}
	public override void OnPlayerLeft (PhotonPlayer player)
	{
		

	}

	public override void OnNewPlayerJoined (PhotonPlayer player)
	{
	}
	
	public override void OnMasterClientChanged (PhotonPlayer newMaster)
	{
	}
}
