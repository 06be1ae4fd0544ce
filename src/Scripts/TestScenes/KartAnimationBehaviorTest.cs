/*
 * Test component whose coroutine turns the transform by the given angle about its up axis once.
 */
using UnityEngine;
using System.Collections;

public class KartAnimationBehaviorTest : MonoBehaviour
{
	float rotKartRef;

	void Start()
	{
	
	}

	void Update()
	{
	
	}
	
	public IEnumerator TurnAnimation(float turn)
	{
		transform.Rotate(transform.up, turn);
		yield return null;
	}
}
