using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Basic UI Image rotation, use in loading and other animations
/// </summary>
public class UIRotateImage : MonoBehaviour 
{
	[HideInInspector]
	public RectTransform CacheTransform;

    public float RotateSpeed = -40.0f;

	private void Awake () 
	{
		CacheTransform = transform as RectTransform;
	}

	private void Update ()
	{
        CacheTransform.Rotate(0, 0, Time.deltaTime * RotateSpeed);
	}
}
