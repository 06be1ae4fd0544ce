/*
 * Base UI view that caches its RectTransform and CanvasGroup on Awake and plays optional animation
 * coroutines. ShowView always calls Initialize, while CloseView waits for its animation and then
 * calls DeInitialize; both cancel this component's running coroutines and start nothing while the
 * object is inactive.
 */
using UnityEngine;
using System.Collections;

public class UIView : MonoBehaviour
{
	//Public
		[HideInInspector]
		public RectTransform CacheTransform;
		[HideInInspector]
		public CanvasGroup Group;

	//Functions and Corroutines
	//-------------------------------------
		public delegate IEnumerator AnimationCoroutine(UIView target);

		protected virtual void Awake()
		{
			CacheTransform = transform as RectTransform;
			Group = GetComponent<CanvasGroup>();
		}

		protected virtual void Initialize()
		{
		}

		protected virtual void DeInitialize()
		{
		}

		protected IEnumerator CloseCoroutine(AnimationCoroutine anim)
		{
			if (anim != null)
			{
				yield return StartCoroutine(anim(this));
			}

			// Runs only after the close animation has finished, because the nested coroutine is
			// yielded.
			DeInitialize();
			yield return 0;
		}

		public virtual void OnNotificationResult(UINotificationView sender, int option)
		{
		}

	//Methods
	//-------------------------------------
		public void ShowView(AnimationCoroutine anim = null)
		{
			Initialize();

			if (gameObject.activeSelf)
			{
				// Cancels a pending close, so its DeInitialize cannot run after this show.
				StopAllCoroutines();

				if (anim != null)
				{
					StartCoroutine(anim(this));
				}
			}
		}

		public void CloseView(AnimationCoroutine anim = null)
		{
			if (gameObject.activeSelf)
			{
				StopAllCoroutines();
				StartCoroutine(CloseCoroutine(anim));
			}
		}
}
