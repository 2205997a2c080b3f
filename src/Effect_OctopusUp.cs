/*
 * Octopus launch visual: plays the fire sound, fades the material from opaque to transparent with
 * an exponential ease over 1.5 s, then destroys the object.
 */
using UnityEngine;

public class Effect_OctopusUp : MonoBehaviour {
	
	public Renderer mainObjectRenderer;
	
	public void Fire(Data.Player player) {
		player.playerControl.PlayAudio(SfxIds.ITEM_OCTOPUS_FIRE);
		Common.iTweenChange(gameObject, 1.5f, (offset) => {
			mainObjectRenderer.material.color = new Color(1f, 1f, 1f, Easing.EaseInExpo(1f, 0f, offset));
		}, () => {
			DestroyObject(gameObject);
		});
	}
}
