/*
 * Sets the render layer of the objects in objectList from the kart's position relative to the main
 * camera. A Player-tagged object is set to layer 11 once in Start. An AI-tagged object is checked
 * every frame and gets layer 11, 18 or 17 by depth when it is near, and 17 when it is far.
 */
using UnityEngine;

public class LayerControl : OptimizedGameObject
{
	private GameObject player;
	public GameObject[] objectList;
	private float maxDistance = 15.0f;
	private float layerChangeDistance1 = 8.0f;
	private float layerChangeDistance2;

	private Camera playerCam;
	private Transform cameraTransform;
	private Vector3 localCameraPosition;
	private float distanceToCamera;
	private string tempTag;
	
	void Start()
	{
		player = GameObject.FindGameObjectWithTag("Player").gameObject;
		tempTag = tag;

		cameraTransform = Camera.main.transform;

		playerCam = Camera.main.transform.FindChild("CarCamera").GetComponent<Camera>();
		// Depths beyond the far clip plane of the CarCamera child fall through to layer 17.
		layerChangeDistance2 = playerCam.farClipPlane;

		if (tempTag == "Player")
		{
			SetCharacterLayer(11);
		}
	}

	void Update()
	{
		if (tempTag == "AI")
		{
			if (RegularDistanceCheck())
		    {
			    CharacterDistanceCheck();
		    }
			else
			{
				if (ChangeLayer(17))
				{
					SetCharacterLayer(17);
				}
			}	
		}
	}

	private bool RegularDistanceCheck()
	{
		localCameraPosition = cameraTransform.InverseTransformPoint(transform.position);

		// Distance in the camera's local x-z plane, ignoring height.
		distanceToCamera = Vector3.Distance(Vector3.zero, new Vector3(localCameraPosition.x, 0, localCameraPosition.z));
		
		if (distanceToCamera <= maxDistance)
		{
			return true;
		}
		else
		{
			return false;
		}		
	}
	
	/// <summary>
	/// Only the first object is checked, so this stays cheap when the list is already on the target
	/// layer.
	/// </summary>
	private bool ChangeLayer(int layerToCompare)
	{
		if (objectList[0].layer != layerToCompare)
		{
			return true;
		}
		else
		{
			return false;
		}
	}

	private void CharacterDistanceCheck()
	{
		// Equal to the absolute local x, so hypot comes out as the absolute local z (depth): local
		// (3, 4) gives 5, 3 and then 4, which is below 8 and picks layer 11.
		float zPos = Vector3.Distance(new Vector3(0, 0, localCameraPosition.z), new Vector3(localCameraPosition.x, 0, localCameraPosition.z));
		float hypot = Mathf.Sqrt((distanceToCamera * distanceToCamera) - (zPos * zPos));

		if (hypot < layerChangeDistance1)
		{
			SetCharacterLayer(11);
		}
		else if (hypot < layerChangeDistance2)
		{
			SetCharacterLayer(18);
		}
		else
		{
			SetCharacterLayer(17);
		}
	}

	private void SetCharacterLayer(int setLayer)
	{
		// Stops at the first object that is already on the target layer, so objects after it keep
		// their current layer.
		for (int i = 0; i < objectList.Length; i++)
		{
			if (objectList[i].layer != setLayer)
			{
				objectList[i].layer = setLayer;
			}
			else
			{
				break;
			}
		}
	}
}
