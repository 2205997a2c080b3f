/*
 * Runs the player's physics body each fixed step. It probes ground and ceiling, picks the ground
 * object below, fires a respawn after a deep fall, caps falling speed, updates the current action,
 * recomputes rank and marks the finish. Collision callbacks pass straight to the current action,
 * so actions see both step updates and contacts. The camera control reads rank, overGroundObject
 * and isFinished, which this step rewrites.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class PlayerPhysicsControl : iMono {
	public bool isFinished = false;
	public PlayerControl playerControl;
	public GameObject positionTop;
	public GameObject positionRoot;
	public CapsuleCollider capsuleCollider;
	[HideInInspector]public StageColliderObject overGroundObject;
	public bool isOverGround {
		get {
			return overGroundObject != null;
		}
	}
	[HideInInspector]
	public bool isGrouded = false;
	[HideInInspector]
	public bool isCeiled = false;
	[HideInInspector]
	public bool isDead = false;

	[HideInInspector]
	public float jumpStartY;
	/// <summary>
	/// Height gained since jumpStartY was recorded; it turns negative once the body drops below
	/// that start.
	/// </summary>
	[HideInInspector]public float jumpOffset {
		get {
			return playerControl.physicsControl.localY - jumpStartY;
		}
	}

	public int rank = 0;
	public List<Data.Player> playersFaster = new List<Data.Player>();
	public Data.Player playerFasterOne = null;

	public void Setup( PlayerControl playerControl ) {
		// Radius is half the width, and the center is raised half the height so the capsule's
		// bottom sits at the root. Width 1 and height 2 give radius 0.5, center y 1 and a top
		// marker at y 2.
		capsuleCollider.radius = playerControl.player.currentCharacter.gameplayColliderWidth / 2.0f;
		capsuleCollider.height = playerControl.player.currentCharacter.gameplayColliderHeight;
		capsuleCollider.center = new Vector3( 0, capsuleCollider.height / 2, 0 );
		positionTop.transform.localPosition = new Vector3( 0, capsuleCollider.height, 0 );
	}

	public Transform nearestRespawnPoint {
		get {
			if( playerControl.playgroundControl == null ) {
				return null;
			}
			if( playerControl.playgroundControl.respawnPoints == null ) {
				return null;
			}
			if( playerControl.playgroundControl.respawnPoints.Count == 1 ) {
				return playerControl.playgroundControl.respawnPoints[0];
			}
			// Sorts the shared respawn list in place by x distance to this body, so its order
			// changes for other readers too. A single point skips the sort.
			playerControl.playgroundControl.respawnPoints.Sort( (Transform x, Transform y) => {
				var diffX1 = Mathf.Abs( x.localPosition.x - localX );
				return diffX1.CompareTo( Mathf.Abs( y.localPosition.x - localX ) );
			} );
			return playerControl.playgroundControl.respawnPoints[0];
		}
	}

	private void FixedUpdate() {
		if( playerControl == null || playerControl.player == null || playerControl.match.isDisconnected ) {
			return;
		}
		// The ray starts 1 unit above the root and reaches 1.5 down, so ground counts within 0.5
		// below the feet.
		var pos = new Vector3( positionRoot.transform.position.x + 0.05f, positionRoot.transform.position.y + 1.0f, positionRoot.transform.position.z );
		isGrouded = Physics.Raycast( pos, Vector3.down, 1.5f, LayerMask.GetMask( "StageGround", "StagePlatform", "StageObstructBlock" ) );
		isCeiled = Physics.CheckSphere( positionTop.transform.position, 0.2f, LayerMask.GetMask( "StagePlatform" ) );

		var raycastHits = Physics.RaycastAll( pos, Vector3.down, 50.0f, LayerMask.GetMask( "StageGround" ) );
		List<StageColliderObject> stageColliderObjects = new List<StageColliderObject>();
		if( raycastHits != null && raycastHits.Length > 0 ) {
			for( int i = 0; i < raycastHits.Length; i++ ) {
				var script = raycastHits[i].collider.GetComponent<StageColliderObject>();
				if( script != null && script.colliderType == GameplayColliderType.GROUND ) {
					script.storedRayHit = raycastHits[i];
					stageColliderObjects.Add( script );
				}
			}
		}
		if( stageColliderObjects.Count > 0 ) {
			// Ascending y order, so the lowest ground object hit wins.
			stageColliderObjects.Sort( (StageColliderObject x, StageColliderObject y) => {
				return x.transform.position.y.CompareTo( y.transform.position.y );
			} );

			overGroundObject = stageColliderObjects[0];
		} else {
			overGroundObject = null;
		}

		if( playerControl.player.isMe || ( playerControl.player.isAI && Data.Match.GetCurrentMatch().me.isMasterClient ) ) {
			// Only the local player, and the master client for AI, fire the respawn event, so each body is respawned once,
			// by its owner, and not by every client.
			if( playerControl.physicsControl.localY < Game.GetActivity().playgroundControl.stage.deepPoint - 10 ) {
				Data.Match.GetCurrentMatch().gamePlayHandler.RpcSimplePlayerEvent( playerControl.player, EventPackageType.RESPAWN );
			}
		}

		// Caps falling speed at 20 units per second; upward speed is untouched.
		rigidbody.velocity = new Vector3( rigidbody.velocity.x, Mathf.Max( rigidbody.velocity.y, -20.0f ), rigidbody.velocity.z );

		if( playerControl.currentAction != null ) {
			playerControl.currentAction.OnUpdate( Time.deltaTime );
		}

		// Rank is the 1-based index in orderedPlayers; everyone before this player goes into
		// playersFaster, and the last of them into playerFasterOne. Example: at index 2, rank is
		// 3, playersFaster holds entries 0 and 1, and playerFasterOne is entry 1. If the player is
		// absent, rank stays 0 and every player is listed.
		rank = 0;
		// A fresh list each step, so a list fetched earlier keeps its old contents.
		playersFaster = new List<Data.Player>();
		playerFasterOne = null;
		for( int i = 0; i < Data.Match.GetCurrentMatch().orderedPlayers.Count; i++ ) {
			if( Data.Match.GetCurrentMatch().orderedPlayers[i].searchKey == playerControl.player.searchKey ) {
				rank = i + 1;
			}
			if( rank <= 0 ) {
				playersFaster.Add( Data.Match.GetCurrentMatch().orderedPlayers[i] );
				playerFasterOne = Data.Match.GetCurrentMatch().orderedPlayers[i];
			}
		}

		if( playerControl.player.currentTrackX > Game.GetActivity().playgroundControl.stage.trackTotalLength ) {
			// isFinished latches, so the minimap event and the finish message go out once. The
			// local player sends a sync package; the master client reports AI players.
			if( !isFinished ) {
				isFinished = true;
				Data.Match.GetCurrentMatch().gameplayInterface.AddMiniMapEvent( playerControl.player, MiniMapEvent.END_GAME );
				if( playerControl.player.isMe ) {
					Data.Match.GetCurrentMatch().gamePlayHandler.SendSyncPackage();
				} else if( playerControl.player.isAI && Data.Match.GetCurrentMatch().me.isMasterClient ) {
					Data.Match.GetCurrentMatch().gamePlayHandler.SendAiFinish( playerControl.player );
				}
			}
		}
	}

	public bool isRankFirst {
		get {
			return rank == 1;
		}
	}

	public bool isRankLast {
		get {
			return rank == 4;
		}
	}

	private void OnCollisionEnter( Collision collision ) {
		if( playerControl.currentAction != null ) {
			playerControl.currentAction.OnCollisionEnter( collision );
		}
	}
	private void OnCollisionStay( Collision collision ) {
		if( playerControl.currentAction != null ) {
			playerControl.currentAction.OnCollisionStay( collision );
		}
	}
	private void OnCollisionExit( Collision collision ) {
		if( playerControl.currentAction != null ) {
			playerControl.currentAction.OnCollisionExit( collision );
		}
	}

	/// <summary>
	/// Disables collisions and zeroes both the constant force and the current velocity.
	/// </summary>
	public void Freeze() {
		capsuleCollider.enabled = false;
		constantForce.force = new Vector3( 0, 0, 0 );
		rigidbody.velocity = new Vector3( 0, 0, 0 );
	}
}
