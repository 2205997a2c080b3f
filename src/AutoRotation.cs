/*
 * Spins its object each physics step at the per-axis speeds, in degrees per second.
 */
using UnityEngine;

public class AutoRotation : MonoBehaviour {

	public float xSpeed;
	public float ySpeed;
	public float zSpeed;

	void FixedUpdate () {
		this.transform.Rotate(
				xSpeed * Time.deltaTime,
				ySpeed * Time.deltaTime,
				zSpeed * Time.deltaTime
			);
	}
}
