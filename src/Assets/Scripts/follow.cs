/*
 * Picks one of several target objects by index and returns its local position whenever SetTarget
 * is called, switching the index at random on a countdown. When the countdown runs out and
 * enemyObject is within 0.5 units, index 3 is chosen and the timer is not reset, so the distance
 * check repeats on every later call.
 */
using UnityEngine;

public class follow : MonoBehaviour {
    public float dist;
    public Vector3 speed;
    public Transform enemyObject;

	public GameObject[] targets ;
    public int target ;

	// Example:
	bool noTarget;
	float targetChageTimer;
	float targetChageTime;
	void Example() {
		if(enemyObject){
			// Calculate distance from x position of another object
			dist = Vector3.Distance(transform.position, enemyObject.position);
			// Print the distance to the console
			print("Distance to enemyObject: " + dist);
		}
	}

	void Start()
	{
      
        targetChageTime = Random.Range(0f, 1f);
		targetChageTimer = targetChageTime;

        // The integer Random.Range excludes its upper bound, so this gives 0 or 1.
        target = Random.Range(0, 2);
    }

    public Vector3 SetTarget()
    {       
        targetChageTimer -= Time.deltaTime;

        if (targetChageTimer<=0)
        {
            if(DetermineDistance()<0.5f)
            {
                target = 3;
            }
            else
            {
                target = Random.Range(0, 2);
                targetChageTime = Random.Range(0f, 3f);
                targetChageTimer = targetChageTime;
            }
        }
        return targets[target].transform.localPosition;
    }

    public float EnemyPos()
    {
       // Enemy position along this object's local x axis, positive to its right.
       return transform.InverseTransformPoint(enemyObject.transform.position).x;
    }

    public float DetermineDistance()
    {       
            dist = Vector3.Distance(transform.position, enemyObject.position);
            return dist;       
    }

    void Update()
    {
    }
}
