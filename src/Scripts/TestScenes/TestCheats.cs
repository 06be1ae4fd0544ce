/*
 * Reloads the current scene whenever R is pressed.
 */
using UnityEngine;

public class TestCheats : MonoBehaviour
{

	void Start()
	{
	
	}

	void Update()
	{
		if (Input.GetKeyDown(KeyCode.R))
		{
			Application.LoadLevel(Application.loadedLevelName);
		}
	}
}
