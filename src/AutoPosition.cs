/*
 * Moves its object each physics step by the per-axis speeds times Time.deltaTime, drifting at that
 * many units per second.
 */
using UnityEngine;

public class AutoPosition : MonoBehaviour {

	public float xSpeed;
	public float ySpeed;
	public float zSpeed;
	
	void FixedUpdate ()
	{
		this.transform.position = new Vector3(
			this.transform.position.x + this.xSpeed * Time.deltaTime,
			this.transform.position.y + this.ySpeed * Time.deltaTime,
			this.transform.position.z + this.zSpeed * Time.deltaTime
			);
	}
}
