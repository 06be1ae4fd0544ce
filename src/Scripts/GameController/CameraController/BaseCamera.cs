/*
 * Camera base: FadeOut clears faded and sets it again after the given seconds; subclasses build on
 * the empty LateUpdate.
 */
using UnityEngine;
using System.Collections;

public class BaseCamera : OptimizedGameObject
{
	[HideInInspector]
	public bool faded;

	public void FadeOut(float seconds)
	{
		faded = false;
		// Stops any earlier fade and every other coroutine running on this camera.
		StopAllCoroutines();
		StartCoroutine(Fade(seconds));
	}

	private IEnumerator Fade(float seconds)
	{
		yield return new WaitForSeconds(seconds);
		faded = true;
	}

	protected virtual void LateUpdate()
	{
	}
}
