/*
 * Finds the NewObjectPoolerScript on the object named Pooler at Start; Update does nothing.
 */
using UnityEngine;

public class PowFireScript : MonoBehaviour
{

	public string objectToSpawn;
	public float fireTime = 0.5f;
	private NewObjectPoolerScript n; 

	void Start()
	{
		n = GameObject.Find("Pooler").GetComponent<NewObjectPoolerScript>();
	}

	void Update()
	{
	}
}
