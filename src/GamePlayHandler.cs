/*
 * Carries in-race networking: it broadcasts state for the local player, and for AI players when
 * this client is master, every updateInterval seconds. It routes received sync and event packages
 * to the PlayerControl of the player they describe. A package is applied only when its sender is
 * that player or the master client speaking for an AI. Connection loss, a connect failure or
 * leaving the room all lead to Disconnect, which freezes the race once and hands off to
 * onDisconnected.
 */
using UnityEngine;
using System;
using System.Globalization;
using System.Collections.Generic;
using ExitGames.Client.Photon;
using MiniJSON;
using Data;

public class GamePlayHandler  : PhotonBase{


	public Data.Match match;
	private Action onDisconnected;
	public Action onRaceDone;
	private Action<int> onCountDown;

	private float elapsedTime = 0;
	public float updateInterval = 2f;

	public GamePlayHandler(Data.Match match,Action<int> onCountDown,Action onDisconnected,Action onRaceDone){
		this.onDisconnected = onDisconnected;
		this.match = match;
		this.onRaceDone = onRaceDone;
		this.onCountDown = onCountDown;




	}

	/// <summary>
	/// Leaving the room is tried on every call, but the match.isDisconnected flag lets the freeze,
	/// callback and Destroy run only the first time, so repeated status callbacks do not repeat
	/// them.
	/// </summary>
	public void Disconnect(){

		if(MultiplayController.isInRoom){
			PhotonNetwork.LeaveRoom();
		}

		if(!match.isDisconnected){
			match.isDisconnected = true;
			foreach(Data.Player _player in match.players){
				if(_player != null){
					_player.playerControl.physicsControl.Freeze();
				}
			}
			this.onDisconnected();
			this.Destroy();
		}
	}

	public void OnFixedUpdate(){
		// The step that sends does not add its deltaTime; with 0.02 s steps and the default 2 s
		// interval, a package goes out roughly every hundred steps.
		if(elapsedTime >= updateInterval){
			elapsedTime = 0;
			SendSyncPackage();
		}else{
			elapsedTime += Time.deltaTime;
		}
	}

	public override void OnPackageReceived(PhotonPlayer sender, PhotonBase.PackageType packageType,string message)
	{
		// Packages are dropped after disconnect, from unknown senders, from players not in the
		// room, or before the sender's PlayerControl exists.
		if(match.isDisconnected)return;

		Data.Player player = match.GetPlayerByPhotonId(sender.ID);
		if(player == null)return;
		if(!player.isInRoom)return;

		if(player.playerControl == null){
			return;
		}
		switch (packageType) {
		case PhotonBase.PackageType.GAME_SYNC:
			if(string.IsNullOrEmpty(message))return;
			if(match.isRaceStarted){
				RunSyncPackage(player,message);
			}
			break;
		case PhotonBase.PackageType.GAME_EVENT:
			if(string.IsNullOrEmpty(message))return;
			RunPlayerEvent(player,message);

			
			break;
		case PhotonBase.PackageType.GAME_START:
			int remainCountdown = 5;
			// TryParse always overwrites remainCountdown, so a message that isn't an integer
			// counts down from 0, not 5.
			int.TryParse(message,out remainCountdown);
			onCountDown(remainCountdown);
			break;
		case PhotonBase.PackageType.RACE_COMPLETE_API:
			Destroy();
			break;
		}

	}

	public void SendSyncPackage(){
		List<String> packages = new List<string>();
		foreach(Data.Player player in match.players){
			// AI state is sent only by the master client; other clients send just their own
			// player. With no matching players the message is empty and receivers drop it.
			if(player.isMe || (player.isAI && MultiplayController.isMaster)){
				packages.Add(player.playerControl.GetSyncPackage().GetPackage());
			}
		}
		string message = String.Join(";",packages.ToArray());
		this.RpcSend(PhotonBase.PackageType.GAME_SYNC,message,false);
	}

	public void SendAiFinish(Data.Player player){
		RpcSend(PhotonBase.PackageType.RACE_COMPLETE,player.searchKey+"|"+match.gameStartTime.GetTimeSpanFromNow().TotalMilliseconds.ToString(CultureInfo.InvariantCulture),true);
	}

	void RunSyncPackage(Data.Player sender,string syncPackageCollection){

		string[] packages = syncPackageCollection.Split(new char[]{';'});
		if(packages != null && packages.Length > 0){
			foreach(string package in packages){
				SyncPackage syncPackage = new SyncPackage(package);
				if(syncPackage != null && syncPackage.isValid){
					// Either the master speaks for an AI or a client speaks for itself; a package
					// naming anyone else is ignored.
					if(sender.isMasterClient && syncPackage.player.isAI){
						syncPackage.player.playerControl.ApplySyncPackage(syncPackage);
					}else if(sender.searchKey == syncPackage.player.searchKey){
						syncPackage.player.playerControl.ApplySyncPackage(syncPackage);
					}
				}
			}
		}

	}
	public void RpcSimplePlayerEvent(Data.Player player,EventPackageType eventType){
		EventPackage eventPackage = new EventPackage(player,eventType);
		RpcFullPlayerEvent(eventPackage);
	}
	public void RpcFullPlayerEvent(EventPackage eventPackage){


		// ITEM_GET and ITEM_FIRE events, and AI events from the master, are only sent. Other
		// events are sent and also queued locally at once, passing match.me as the sender so that
		// RunPlayerEvent's check accepts them.
		if(eventPackage.player.isAI && MultiplayController.isMaster){
			RpcSend(PhotonBase.PackageType.GAME_EVENT,eventPackage.GetPackage(),true);
		}else{
			switch(eventPackage.eventType){
			case EventPackageType.ITEM_GET:
			case EventPackageType.ITEM_FIRE:

				RpcSend(PhotonBase.PackageType.GAME_EVENT,eventPackage.GetPackage(),true);
				break;
			default:
				RpcSend(PhotonBase.PackageType.GAME_EVENT,eventPackage.GetPackage());
				this.RunPlayerEvent(match.me,eventPackage);
				break;
			}

		}
	}

	public void RunPlayerEvent(Data.Player player,string eventPackageString){

		EventPackage eventPackage = new EventPackage(eventPackageString);
		if(eventPackage.isValid){
			RunPlayerEvent(player,eventPackage);
		}
	}

	public void RunPlayerEvent(Data.Player player,EventPackage eventPackage){

		if(player.searchKey == eventPackage.player.searchKey || (eventPackage.player.isAI && player.isMasterClient)){
			eventPackage.player.playerControl.AddEventPackage(eventPackage);
		}
	}

	public override void OnPhotonStatusChanged (PhotonBase.PhotonStatus photonStatus)
	{
		switch (photonStatus) {
		case PhotonBase.PhotonStatus.CONNECT_FAIL:
			Disconnect();
			break;
		case PhotonBase.PhotonStatus.DISCONNECTED:
			Disconnect();
			break;
		}
	}
	public override void OnRoomStatusChanged (PhotonBase.RoomStatus roomStatus)
	{
		switch(roomStatus){
		case PhotonBase.RoomStatus.LEFT:
			Disconnect();
			break;
		}
	}

	public override void OnPlayerLeft (PhotonPlayer player)
	{
		Data.Player dp = match.GetPlayerByPhotonId(player.ID);
		if(dp != null){
			dp.isDisconnected = true;
			dp._isAI = true;
		}

	}



	public override void OnNewPlayerJoined (PhotonPlayer player)
	{
	}



	public override void OnMasterClientChanged (PhotonPlayer newMaster)
	{
	}
}
