/*
 * Drives a follow camera through a chain of joint transforms, each eased by its own lerp in
 * LateUpdate. The root tracks the main player's body along x. The X joint shifts by race rank, the
 * Y joint follows ground height, the Z joint zooms per section preset, and the rotation joint
 * applies a fixed pitch. Setup must run first: until it supplies the PlaygroundControl,
 * playerControl is null and LateUpdate does nothing. After the finish, every joint eases toward
 * the track end instead, while DarkenChange separately fades a black overlay.
 */
using System;
using UnityEngine;

public class GamePlayerCameraControl : MonoBehaviour {
	private PlaygroundControl playgroundControl;
	public StageCamera stageCamera;
	public Transform transformXJoint;
	public Transform transformYJoint;
	public Transform transformZJoint;
	public Transform rotationJoint;
	public Transform cameraEffectContainer_T;
	public float rotationOffset = 0;
	public float yOffset = 0;
	public tk2dSprite darkenSprite;
	public PlayerControl playerControl {
		get {
			if( playgroundControl == null ) {
				return null;
			}
			return playgroundControl.mainPlayerControl;
		}
	}

	public float dampingX = 1;
	public float dampingY = 1;
	public float dampingZ = 1;
	public float dampingR = 1;

	/// <summary>
	/// Falls back to this object's own transform, so the x lerp in LateUpdate aims at where the
	/// camera already is and it holds still.
	/// </summary>
	private Transform targetTransform {
		get {
			if( playerControl == null ) {
				return transform;
			}
			if( playerControl.physicsControl == null ) {
				return transform;
			}
			return playerControl.physicsControl.transform;
		}
	}

	public void Setup( PlaygroundControl playgroundControl ) {
		this.playgroundControl = playgroundControl;
		stageCamera.Setup();
	}
	
	/// <summary>
	/// Rank 1 gives -2, rank 2 gives 0, rank 3 gives 3, and any other rank, including 0, gives 5.
	/// It reads physicsControl without a null check and is only called after LateUpdate's guard.
	/// </summary>
	public float xOffset {
		get {
			int rank = playerControl.physicsControl.rank;
			if (rank == 1) {
				return -2;
			} else if (rank == 2) {
				return 0;
			} else if (rank == 3) {
				return 3;
			}
			return 5;
		}
	}
	private float lastGroundedOffsetY = 0;
	private void LateUpdate() {
		if( playerControl == null ) {
			return;
		}
		if( playerControl.physicsControl.overGroundObject != null) {
			if(playerControl.physicsControl.overGroundObject.parentPattern!=null)
			{
				// Default depth is -23; FAR pulls back to -26 and NEAR moves in to -20. A factor
				// of 1 per second closes about 1/60 of the gap per frame at 60 fps.
				float zt = -23;
				switch (playerControl.physicsControl.overGroundObject.parentPattern.parentSection.sectionPreset.zoomType) {
					case GamePlayZoomType.FAR :
						zt = -26;
						break;
					case GamePlayZoomType.NEAR:
						zt = -20;
						break;
				}
				if( !playerControl.physicsControl.isFinished ){
					transformZJoint.localPosition = new Vector3( 0,0, Mathf.Lerp( transformZJoint.localPosition.z, zt, 1 * Time.deltaTime ) );
				}
			}
		}

		var currentOffsetY = playerControl.physicsControl.localY;
		var offsetY = 0.0f;
		if( playerControl.currentActionManagerType == ActionManager.Type.DIVE ) {
			offsetY = currentOffsetY + 3;
		} else {
			if( playerControl.physicsControl.isOverGround ) {
				var groundObjectPosY = playerControl.physicsControl.overGroundObject.GetRelativeY( playerControl ) + ( playerControl.physicsControl.overGroundObject.transform.position.y - playerControl.transform.position.y );
				var diffY = currentOffsetY - groundObjectPosY;

				// Within 4.5 units of the ground, the camera stays at ground height and remembers
				// the gap. Higher up, it follows the player minus that last gap, so a jump does
				// not jerk the view. Example: localY 10 over ground 7 gives offsetY 7 and gap 3; a
				// later localY 14 then gives 11.
				if( diffY <= 4.5f ) {
					offsetY = groundObjectPosY;
					lastGroundedOffsetY = diffY;
				} else {
					offsetY = currentOffsetY - lastGroundedOffsetY;
				}

			} else {
				offsetY = currentOffsetY - lastGroundedOffsetY;
			}
		}
		
		offsetY += yOffset;
		if( !playerControl.physicsControl.isFinished ){
			transform.localPosition = new Vector3( Mathf.Lerp( transform.localPosition.x, targetTransform.localPosition.x, playerControl.player.characterData.maxSpeed * 0.65f * Time.deltaTime ), 0, 0 );
			transformXJoint.localPosition = new Vector3( Mathf.Lerp( transformXJoint.localPosition.x, xOffset, 0.65f * Time.deltaTime ), 0, 0 );
			transformYJoint.localPosition = new Vector3( 0, Mathf.Lerp( transformYJoint.localPosition.y, offsetY, playerControl.player.characterData.maxSpeed * 0.65f * Time.deltaTime ), 0 );
			rotationJoint.localRotation  = Quaternion.Euler( new Vector3( rotationOffset, 0, 0 ) );
		} else {
			// Once finished, the root glides to the track end point, the X joint to 2, the Y joint
			// to 4 above the end, and the Z joint to -15.
			transform.localPosition = new Vector3( Mathf.Lerp( transform.localPosition.x, playgroundControl.stage.trackEndPoint.x, 5 * Time.deltaTime ), 0, 0 );
			transformXJoint.localPosition = new Vector3( Mathf.Lerp( transformXJoint.localPosition.x, 2, 0.65f * Time.deltaTime ), 0, 0 );
			transformYJoint.localPosition = new Vector3( 0, Mathf.Lerp( transformYJoint.localPosition.y, playgroundControl.stage.trackEndPoint.y + 4, playerControl.player.characterData.maxSpeed * 0.65f * Time.deltaTime ), 0 );
			transformZJoint.localPosition = new Vector3( 0,0, Mathf.Lerp( transformZJoint.localPosition.z, -15, 1 * Time.deltaTime ) );
		}
	}

	/// <summary>
	/// Shows the sprite, then eases its alpha from fromRate to toRate on a cubic in-out curve over
	/// duration. The renderer is hidden at the end only when toRate is 0 or less.
	/// </summary>
	public void DarkenChange( float fromRate, float toRate, float duration, Action onComplete = null ) {
		darkenSprite.renderer.enabled = true;
		darkenSprite.color = new Color( 0, 0, 0, fromRate );
		Common.iTweenChange( gameObject, duration, ( float offset ) => {
			darkenSprite.color = new Color( 0, 0, 0, Easing.EaseInOutCubic( fromRate, toRate, offset ) );
		}, () => {
			if( toRate <= 0 )
				darkenSprite.renderer.enabled = false;
			if( onComplete != null ) {
				onComplete();
			}
		} );

	}
}
