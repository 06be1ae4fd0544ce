/*
 * On entering a trigger named KillVol, destroys this object; for Player it reloads the scene
 * first.
 */
using UnityEngine;

public class KillVol : MonoBehaviour 
{
	private void OnTriggerEnter(Collider col)
	{
		if (col.name == "KillVol")
		{
			if (tag == "Player")
			{
				Application.LoadLevel(Application.loadedLevelName);
			}

			Destroy(gameObject);
		}
	}
}
