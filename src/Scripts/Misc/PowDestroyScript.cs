/*
 * Deactivates this object two seconds after each enable; disabling cancels that pending timer.
 */
using UnityEngine;

public class PowDestroyScript : MonoBehaviour
{

	private void OnEnable()
	{
		Invoke("Destroy", 2);
	}

	void Destroy()
	{
		gameObject.SetActive(false);
	}

	private void OnDisable()
	{
		CancelInvoke();
	}

	void Update()
	{
	
	}
}
