/*
 * Shield particles: Activate starts the active systems. Deactive switches to the break-up systems,
 * removes the active children after 0.5 s and the whole object after 1.5 s.
 */
using UnityEngine;

public class ShieldPS : iMono {

	public ParticleSystem activeMainPS;
	public ParticleSystem activeSubPS;
	public ParticleSystem deactiveMainPS;
	public ParticleSystem deactiveSubPS;

	public void Activate() {
		activeMainPS.Play();
		activeSubPS.Play();
	}

	public void Deactive(bool destory = true) {
		deactiveMainPS.Play();
		deactiveSubPS.Play();
		activeMainPS.Stop();
		activeSubPS.Stop();
		Common.RunDelayAction(() => {
			// Each delayed step checks the object still exists, since it may already have been
			// destroyed.
			if (gameObject == null) {
				return;
			}
			DestroyObject(activeMainPS.gameObject);
			DestroyObject(activeSubPS.gameObject);
		}, 0.5f);

		Common.RunDelayAction(() => {
			if (gameObject == null) {
				return;
			}
			DestroyObject(gameObject);
		}, 1.5f);
	}
}
