/*
 * Keeps inactive copies of prefabs in lists keyed by prefab name, so callers reuse them instead of
 * creating new ones. Awake sets the static current instance and Start builds every pool, so
 * GetPooledObject only works after Start has run. GetPooledObject hands out the first inactive
 * instance already placed at the spawn pose but still inactive; the caller activates it, and until
 * then the next request returns the same instance. The ReturnPooledObject overloads deactivate an
 * instance and park it under this object, either at once or after a delay.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic; 



public class NewObjectPoolerScript : MonoBehaviour
{
	public static NewObjectPoolerScript current;
	public GameObject[] pooledObject;
	/// <summary>
	/// Read in step with pooledObject: entry N is how many copies of prefab N Start creates, so it
	/// needs at least as many entries.
	/// </summary>
	public int[] pooledAmount;
	public Dictionary<string,List<GameObject>> pooledObjects;
	private bool poolReady;
    public bool willGrow = true; 

	void Awake()
	{
		current =  this ; 
	}

	void Start()
	{
		pooledObjects = new Dictionary<string, List<GameObject>>();
		for(int objectType = 0; objectType < pooledObject.Length; objectType++)
		{
			// Pools are keyed by prefab name, so two prefabs with the same name make Add throw.
			pooledObjects.Add(pooledObject[objectType].name, new List<GameObject>());
			
			for(int i = 0; i < pooledAmount[objectType]; i++)
			{
				GameObject obj = Instantiate(pooledObject[objectType], transform.position, transform.rotation) as GameObject;
				obj.name = pooledObject[objectType].name;
				obj.transform.parent = transform;

				if(obj.name == "SoundEffect")
				{
					// Sound effect instances have their AudioSource registered with the
					// SoundManager when they are created.
					MonoSingleton<SoundManager>.Instance.currentAudioSources.Add(obj.audio);
				}

				obj.SetActive(false);
			
				pooledObjects[pooledObject[objectType].name].Add(obj);
			}

		}
		poolReady = true;
	}

	public GameObject GetPooledObject(string poolObjectName, Vector3 spawnPosition, Quaternion spawnRotation, bool isParent, Transform spawner)
	{
		// A name with no pool throws KeyNotFoundException here, even when willGrow is set.
		for(int i = 0; i < pooledObjects[poolObjectName].Count; i++)
		{
			if(!pooledObjects[poolObjectName][i].activeInHierarchy)
			{
				if(isParent)
				{
					pooledObjects[poolObjectName][i].transform.parent = spawner.transform;

					pooledObjects[poolObjectName][i].transform.position = spawnPosition;
					pooledObjects[poolObjectName][i].transform.rotation = spawnRotation;

				}
				else
				{
					pooledObjects[poolObjectName][i].transform.position = spawnPosition;
					pooledObjects[poolObjectName][i].transform.rotation = spawnRotation;
					// Parent is cleared after the pose is set, so the instance keeps its world
					// position.
					pooledObjects[poolObjectName][i].transform.parent = null; 
				}
				 
                
				return pooledObjects[poolObjectName][i];
			}
		}
        if (willGrow)
        {
            // A grown instance is found by prefab name and is created active, unlike the pooled
            // copies. It is only parented when isParent is set.
            GameObject obj = Instantiate(System.Array.Find(pooledObject, p => p.name == poolObjectName), spawnPosition, spawnRotation) as GameObject;
            obj.name = poolObjectName;
            if (isParent) obj.transform.parent = spawner.transform;
            pooledObjects[poolObjectName].Add(obj);

            return obj;
        }

        return null; 
	}

	public GameObject ReturnPooledObject(GameObject pooledObject)
	{
		pooledObject.SetActive(false);
		pooledObject.transform.position = transform.position;
		pooledObject.transform.rotation = transform.rotation;
		pooledObject.transform.parent = transform;
		return pooledObject;

	}

    public void ReturnPooledObject(GameObject pooledObject, float returnTime)
    {
        StartCoroutine(ReturnTime(pooledObject, returnTime));
    }

    IEnumerator ReturnTime(GameObject g,float t)
    {
        yield return new WaitForSeconds(t);
        g.SetActive(false);
        g.transform.position = transform.position;
        g.transform.rotation = transform.rotation;
        g.transform.parent = transform;
    }

	public GameObject ReturnPooledObject(GameObject pooledObject, bool scaleBack)
	{
        if (scaleBack)
        {
            // Scale is set to a fixed half size before the instance goes back to the pool.
            pooledObject.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
        }
		pooledObject.SetActive(false);
		pooledObject.transform.position = transform.position;
		pooledObject.transform.rotation = transform.rotation;
		pooledObject.transform.parent = transform;
		return pooledObject;
	}
}
