/*
 * Makes a fairy companion trail the player and grants the AM05 fairy's timed item. Setup creates
 * the model only when the player uses a fairy. Update places a chase point near the player's head
 * each frame and SmoothDamps the fairy toward it. FixedUpdate skips players that are AI and not
 * the local player.
 */
using UnityEngine;

public class PlayerFaiyControl : iMono {
	private PlayerControl playerControl;
	private FairyModelController modelController;

	public Transform faiyJoint_T;
	public Transform faiyFollowingJoint_T;
	public Transform faiyInnerJoint_T;
	
	public Transform chasingJoint_T;
	public Transform chasingPoint_T;
	public Transform facingPoint_T;

	private Vector3 smoothVelocity = Vector3.zero;

	private float reloadTime = 0;

	public void Setup( PlayerControl playerControl ) {
		this.playerControl = playerControl;

		if( playerControl.player.isUsingFairy ) {
			modelController = Common.InstantiateAt<FairyModelController>( playerControl.player.currentFairy.modelPrefab, faiyInnerJoint_T );
			modelController.Setup( playerControl.player.currentFairyId );
		} 
	}

	private void Update() {
		// The chase point sits one collider width behind the body, pushed forward by
		// currentSpeed/5. It is 0.2 below head height and 1.5 widths out in z.
		chasingJoint_T.position = new Vector3( ( playerControl.physicsControl.transform.position.x - playerControl.player.currentCharacter.gameplayColliderWidth * 1.0f + playerControl.player.characterData.currentSpeed / 5 ),
		                                      ( playerControl.physicsControl.transform.position.y + playerControl.player.currentCharacter.gameplayColliderHeight - 0.2f ),
		                                      ( playerControl.physicsControl.transform.position.z + playerControl.player.currentCharacter.gameplayColliderWidth * 1.5f) );   
		
		faiyJoint_T.LookAt( chasingPoint_T );
		float maxDistance = playerControl.player.characterData.maxSpeed;

		// smoothVelocity must persist between frames for SmoothDamp; 0.22 is the smoothing time in
		// seconds.
		faiyJoint_T.position = Vector3.SmoothDamp( faiyJoint_T.position, chasingJoint_T.position, ref smoothVelocity, 0.22f );
		
		faiyFollowingJoint_T.LookAt( facingPoint_T );
	}

	private void FixedUpdate() {
		if( !playerControl.player.isMe && playerControl.player.isAI ) {
			return;
		}

		if( playerControl.player.currentFairyId == FairyId.AM05 ) {
			// The timer keeps growing while a spare item is held, so once the slot empties the
			// item arrives on the next step.
			reloadTime += Time.deltaTime;
			if( reloadTime >= playerControl.player.currentFairy.value1 ) {
				if( playerControl.player.characterData.spareItem == null ) {
					reloadTime = 0;
					playerControl.GetItem();
                    playerControl.PlayAudio( SfxIds.FX_ITEMBOX_GET );
					GameEffects.LoadEffect( GameEffects.instance.fairy_ItemGet, modelController.coreJoint_T, false );
				}
			}
		}
	}
}
