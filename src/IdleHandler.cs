/*
 * Keeps the lobby connection alive while idle: the constructor starts LoopChecking, which
 * reschedules itself every 1.5 seconds. When disconnected with a logged-in user, it connects and
 * joins the lobby under the user's search key. Once connected, it fixes the player name, refreshes
 * friend status, publishes a user summary in custom properties and rebuilds the invitation list
 * from online friends.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using ExitGames.Client.Photon;
using MiniJSON;

public class IdleHandler  : PhotonBase{

	private ITime lastUpdateFriendList;
	public IdleHandler(){
		this.LoopChecking();
	}

	public void LoopChecking(){
			if(PhotonNetwork.connectionState == ConnectionState.Disconnected){
				if(Game.runtimeData.user != null){
					PhotonNetwork.player.name = Game.runtimeData.user.searchKeyObject.key.ToString();
					PhotonNetwork.playerName = Game.runtimeData.user.searchKeyObject.key.ToString();
					PhotonNetwork.autoJoinLobby = true;
					// Connection uses the configured server address with a fixed port and version,
					// and JoinLobby follows right away with autoJoinLobby also set.
					PhotonNetwork.ConnectToMaster(Game.Config.GAME_SERVER_ADDRESS,5055,string.Empty,"1.0");
					PhotonNetwork.JoinLobby();
				}
			}else if(PhotonNetwork.connectedAndReady){

				if(!MultiplayController.isPlayerNameReady){
					if(Game.runtimeData.user != null){
						PhotonNetwork.LeaveLobby();
						PhotonNetwork.player.name = Game.runtimeData.user.searchKeyObject.key.ToString();
						PhotonNetwork.playerName = Game.runtimeData.user.searchKeyObject.key.ToString();
						PhotonNetwork.JoinLobby();
					}

				}

				if(Game.runtimeData.user != null){
					// Friend lookups run at most once every 10 seconds, with duplicate ids
					// removed, and not while in a room.
					if(lastUpdateFriendList == null || lastUpdateFriendList.GetSecondFromNow() > 10){
						lastUpdateFriendList = new ITime();
						List<string> ids = new List<string>();
						if(Game.runtimeData.ownedFriends != null){
							foreach(int id in Game.runtimeData.ownedFriends.Keys){
								if(!ids.Contains(id.ToString())){
									ids.Add(id.ToString());
								}
							}
						}
						if(ids.Count > 0 && !MultiplayController.isInRoom){
							PhotonNetwork.FindFriends(ids.ToArray());
						}
					}

					object str;
					ApiJson.UserSummary userSummary = null;
					try{
						PhotonNetwork.player.customProperties.TryGetValue("userSummaryJson",out str);
						if(str!= null){
							userSummary = new ApiJson.UserSummary((string)str);
						}
						// The property is rewritten only when absent or out of step with the
						// current user, so an unchanged summary is not sent again each pass; any
						// exception is swallowed.
						if(userSummary == null || !userSummary.isSyncWithUser(Game.runtimeData.user)){
							userSummary = new ApiJson.UserSummary(Game.runtimeData.user);
							ExitGames.Client.Photon.Hashtable customProperties =new ExitGames.Client.Photon.Hashtable();
							customProperties.Add("userSummaryJson",userSummary.Serialize());
							PhotonNetwork.player.SetCustomProperties(customProperties);
						}
					}catch(Exception){
					}

					try{
						// The list is rebuilt from scratch each pass, skipping invalid invitations
						// and those whose hash was rejected.
						Game.runtimeData.gameInvitations = new List<Data.GameInvitation>();
						foreach(Data.Friend friend in Game.runtimeData.ownedOnlineFriends.Values){
							Data.GameInvitation gameInvitation = friend.GetGameInvitation();
							if(gameInvitation != null && gameInvitation.isValid && !Game.runtimeData.rejectedInvitationHashs.Contains(gameInvitation.invitationHash)){
								Game.runtimeData.gameInvitations.Add(gameInvitation);
							}
						}
					}catch(Exception){
					}
				}

			}

			// Rescheduled on every path, so the loop keeps running whatever the connection state.
			Common.RunDelayAction(delegate() {
				this.LoopChecking();
			},1.5f);
	}

	public override void OnPackageReceived(PhotonPlayer sender, PhotonBase.PackageType packageType,string message)
	{
	}


	public override void OnPhotonStatusChanged (PhotonBase.PhotonStatus photonStatus)
	{
		switch (photonStatus) {
		case PhotonBase.PhotonStatus.CONNECT_FAIL:
			
			break;
		case PhotonBase.PhotonStatus.DISCONNECTED:
			
			break;
		}
	}
	public override void OnRoomStatusChanged (PhotonBase.RoomStatus roomStatus)
	{
		switch(roomStatus){
		case PhotonBase.RoomStatus.LEFT:
		
			break;
		}
	}
	public override void OnNewPlayerJoined (PhotonPlayer player)
	{
	}
	
	public override void OnPlayerLeft (PhotonPlayer player)
	{
	}
	
	public override void OnMasterClientChanged (PhotonPlayer newMaster)
	{
	}
}
