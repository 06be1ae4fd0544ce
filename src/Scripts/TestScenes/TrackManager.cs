/*
 * Pressing 0 or 1 moves the object named KartMain to the position of the first or second entry in
 * tracks.
 */
using UnityEngine;

public class TrackManager : MonoBehaviour
{
	public GameObject[] tracks;
	public GameObject kart;

	void Start()
	{
		// Replaces any kart set in the Inspector.
		kart = GameObject.Find("KartMain").gameObject;
	}

	void Update()
	{
		if (Input.GetKeyDown(KeyCode.Alpha0))
		{
			kart.transform.position = tracks[0].transform.position;
		}

		else if (Input.GetKeyDown(KeyCode.Alpha1))
		{
			kart.transform.position = tracks[1].transform.position;
		}
	}

	private void OnGUI()
	{
	}
}
