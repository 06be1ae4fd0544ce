/*
 * Spins the object about its local z axis at -30 degrees per second.
 */
using UnityEngine;

public class RayRotation : MonoBehaviour {
	
	Transform t;
	
	void Start () {
		t = transform;
	}
	
	void Update () {
		t.Rotate(Vector3.forward, -30 * Time.deltaTime, Space.Self);
	}
}
