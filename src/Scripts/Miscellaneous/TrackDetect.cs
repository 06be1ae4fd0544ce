/*
 * Checks for a Track-tagged collider within rayExtraDist below the object and makes its rigidbody
 * kinematic on track or gravity-driven off it.
 */
using UnityEngine;

public class TrackDetect : MonoBehaviour
{

	public float rayExtraDist = 0.2f;

	private void Start()
	{
	
	}

	private void Update()
	{

	}

	public bool GroundDetect()
	{
		Ray ray = new Ray (this.transform.position, -(this.transform.up));
		RaycastHit rHit;

		// The return value is ignored; on a miss rHit keeps a null transform, so the else branch
		// runs.
		Physics.Raycast (ray, out rHit, rayExtraDist);

		if (rHit.transform != null && rHit.transform.tag == "Track") {

			rigidbody.useGravity = false;
			rigidbody.isKinematic = true;

			return true;
			}
		else {

			rigidbody.useGravity = true;
			rigidbody.isKinematic = false;

			return false;
			}
	}
}
