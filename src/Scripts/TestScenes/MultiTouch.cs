/*
 * Enables multi-touch input at Start and checks the touch count each frame.
 */
using UnityEngine;

public class MultiTouch : MonoBehaviour 
{

	void Start()
	{
		Input.multiTouchEnabled = true;
	}

	void Update()
	{
		if (Input.touchCount > 0)
		{
		}
	}
}
