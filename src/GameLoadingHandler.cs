/*
 * Relays loading progress between room members before a race: each client broadcasts its own
 * match.me.loadingProgress, received values are written onto the matching Data.Player, and the
 * master client announces the start. Connection and room callbacks are accepted but do nothing
 * here.
 */
using UnityEngine;
using ExitGames.Client.Photon;
using MiniJSON;

public class GameLoadingHandler  : PhotonBase{

	Data.Match match;
	public GameLoadingHandler(Data.Match match){
		this.match = match;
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


	public void SendStartEvent(){
		if (MultiplayController.isMaster) {
			// The start is stamped five seconds ahead on the shared PhotonNetwork.time clock and
			// sent as text.
			double startTimestamp = PhotonNetwork.time + 5;
			this.RpcSend (PhotonBase.PackageType.GAME_START, startTimestamp.ToString (), false);
		}
	}

	public void SendMyProgress(){
		if (MultiplayController.isInRoom) {
			this.RpcSend (PhotonBase.PackageType.LOADING, match.me.loadingProgress.ToString (), false);
		}
	}

	void UpdatePlayerProgress(PhotonPlayer photonPlayer, int progress){
		
		Data.Player dp = match.GetPlayerByPhotonId (photonPlayer.ID);
		if (dp != null) {
			if (!dp.isDisconnected) {
				dp.loadingProgress = progress;
			}
		}
	}

	public override void OnPackageReceived(PhotonPlayer sender, PhotonBase.PackageType packageType,string message){
		switch (packageType) {
		case PhotonBase.PackageType.LOADING:
			int progress = 0;
			// A message that isn't an integer leaves progress at 0, since TryParse writes its out
			// value even on failure.
			int.TryParse(message,out progress);
			UpdatePlayerProgress(sender,progress);
			break;
		}
	}
	public override void OnPlayerLeft (PhotonPlayer player)
	{
		Data.Player dp = match.GetPlayerByPhotonId(player.ID);
		if(dp != null){
			// Once a player is flagged disconnected, UpdatePlayerProgress ignores any later
			// LOADING packages from them.
			dp.isDisconnected = true;
			dp._isAI = true;
		}
	}

	public override void OnMasterClientChanged (PhotonPlayer newMaster)
	{
	}

	public override void OnNewPlayerJoined (PhotonPlayer player)
	{
	}
}
