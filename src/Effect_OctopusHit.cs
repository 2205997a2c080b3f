/*
 * Octopus splash particles: Fire sets the particle lifetime and starts them. The object destroys
 * itself 3 s after the lifetime ends, and Expire makes the particles play out faster.
 */
using UnityEngine;

public class Effect_OctopusHit : MonoBehaviour {

	public ParticleSystem mainPs;
	/// <summary>
	/// Starts at float.MaxValue so the countdown in FixedUpdate cannot destroy the object before
	/// Fire sets a real lifetime.
	/// </summary>
	private float duration = float.MaxValue;

	public void Fire(Data.Player player, float lifeTime) {
		player.playerControl.PlayAudio(SfxIds.ITEM_OCTOPUS_SPLASH);
		mainPs.startLifetime = lifeTime;
		// For example, a 4 s lifetime gives a 7 s countdown, which leaves time for the last
		// particles to fade.
		duration = lifeTime + 3f;
		mainPs.Play();
	}

	void FixedUpdate() {
		duration -= Time.deltaTime;
		if (duration <= 0f) {
			DestroyObject(gameObject);
		}
	}

	public void Expire() {
		// Only playback speeds up. The destroy countdown is unchanged.
		mainPs.playbackSpeed = 5f;
	}
}
