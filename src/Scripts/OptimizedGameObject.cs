/*
 * Caches the transform on the first cachedTransform access, so later reads skip the transform
 * property.
 */
using UnityEngine;

public class OptimizedGameObject : MonoBehaviour
{
	private Transform _cachedTransform;

	public Transform cachedTransform
	{
		get
		{
			if (_cachedTransform == null)
			{
				_cachedTransform = transform;
			}

			return _cachedTransform;
		}
	}
}
