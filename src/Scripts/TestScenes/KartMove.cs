/*
 * Holds a public speed value; its Start and Update are empty.
 */
using UnityEngine;

public class KartMove : MonoBehaviour
{
	public float speed = 20f;

	void Start()
	{
	
	}

	void Update()
	{
	
	}
}
