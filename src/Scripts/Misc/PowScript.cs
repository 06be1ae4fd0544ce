/*
 * Moves this object along its local up axis at speed units per second.
 */
using UnityEngine;

public class PowScript : MonoBehaviour
{
	public float speed = 5;

	void Start()
	{
	
	}

	void Update()
	{
		transform.Translate(0, speed * Time.deltaTime, 0);
	}
}
