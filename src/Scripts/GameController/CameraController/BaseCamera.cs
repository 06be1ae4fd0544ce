using UnityEngine;
using System.Collections;

public class BaseCamera : OptimizedGameObject
{
	[HideInInspector]
	public bool faded;
	[HideInInspector]
	public float fadeAlpha;

	public void FadeOut(float seconds)
	{
		faded = false;
		StopAllCoroutines();
		StartCoroutine(Fade(seconds));
	}

	private IEnumerator Fade(float seconds)
	{
		for (float t = 0; t < seconds; t += Time.deltaTime)
		{
			fadeAlpha = t / seconds;
			yield return null;
		}

		fadeAlpha = 1f;
		faded = true;
	}

	protected virtual void LateUpdate()
	{
	}
}
