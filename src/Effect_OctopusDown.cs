/*
 * Octopus drop visual: fades the object's material in from transparent with a cubic ease over 0.9
 * s, holds it for 1 s, then hides the renderer.
 */
using UnityEngine;

public class Effect_OctopusDown : MonoBehaviour {

	public Renderer mainObjectRenderer;

	public void Fire(Data.Player player) {
		player.playerControl.PlayAudio(SfxIds.ITEM_OCTOPUS_RECEIVE);
		Common.iTweenChange(gameObject, 0.9f, (offset) => {
			mainObjectRenderer.material.color = new Color(1f, 1f, 1f, Easing.EaseInCubic(0f, 1f, offset));
		}, () => {
			// The empty tween serves only as a 1 s wait before hiding.
			Common.iTweenChange(gameObject, 1f, (offset) => {

			}, () => {
				// Only the renderer is disabled. The game object itself is not destroyed here.
				mainObjectRenderer.renderer.enabled = false;
			});
		});
	}
}
