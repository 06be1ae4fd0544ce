/*
 * On hitting an object tagged Muro, switches the kart to Bounce mode and sets its direction.
 */
using UnityEngine;

public class WallBounce : MonoBehaviour
{	
	public KartControl     kartScript;
	public float           maxForce      = 20f;
	public float           minforce      = 5f;

	private void OnCollisionEnter(Collision col)
	{

		if (col.transform.tag == "Muro")
			{
				kartScript.driveMode = BaseKart.DriveMode.Bounce;
				Debug.DrawRay(col.contacts[0].point, col.contacts[0].normal, Color.blue, 100);

				// The vector from the kart to the contact point, taken at the kart's height, is
				// reflected about the contact normal.
				Vector3 newVec = Vector3.Reflect(new Vector3(col.contacts[0].point.x, transform.position.y,col.contacts[0].point.z) - transform.position, col.contacts[0].normal);
				kartScript.dir = newVec;
			}
	}
}
