/*
 * Steers an AI kart away from nearby AI karts that are heading across its path. DetectObstacles is
 * called from outside this class. It takes colliders on detectionLayer within colliderRadius and
 * keeps the nearest one ahead that is not this object. DetermineObstacleDirection then maps both
 * headings into this kart's local XZ plane and uses FindIntersection to see whether they cross
 * ahead. If they do, it flips the sign of AIControl.turnSpeed so the kart turns away from the
 * obstacle's side. tempTarget remembers that an obstacle was being tracked, so the AI can re-aim
 * at its current waypoint once no obstacle remains ahead.
 */
using UnityEngine;

public class ObjectEvasion : MonoBehaviour {
    AIControl aiControlScript;
    SphereCollider collider;
    public LayerMask detectionLayer;
    Vector3 objectInRangePos;
    string colTag;

    public float colliderRadius = 3;

    bool hitSomething;
    public float zOffset = 0.5f;
    GameObject nearestObs;
    Vector3 obstacleDir;
    float obstacleSpeed;
    public bool tempTarget;
    /// <summary>
    /// Written by FindIntersection and read right after it. x is the local sideways coordinate and
    /// y is the local forward (z) coordinate.
    /// </summary>
    Vector2 intersection;

    // Use this for initialization
    void Start()
    {
        aiControlScript = GetComponent<AIControl>();
        collider = GetComponent<SphereCollider>();
    }

    void Update()
    {

    }

    void DetermineObstacleDirection(GameObject obstacle)
    {
        switch (obstacle.tag)
        {
            // Players are ignored here, so only obstacles tagged "AI" change steering.
            case "Player":
                break;
            case "AI":
                Vector3 rayDir2 = transform.InverseTransformDirection(aiControlScript.dir.normalized * 10);
                Vector3 rayDir3 = transform.InverseTransformDirection(obstacle.transform.forward * 10);
                Vector3 relativeDir2 = transform.InverseTransformPoint(obstacle.transform.position);
                // This kart is at the origin of its own local space. Its heading line runs from
                // there through its scaled direction, and the obstacle's line runs from its
                // position along its forward.
                Vector3 fowardPoint2 = Vector3.zero;

                Vector2 a2 = new Vector2(fowardPoint2.x, fowardPoint2.z);
                Vector2 b2 = new Vector2(rayDir2.x, rayDir2.z);
                Vector2 c2 = new Vector2(relativeDir2.x, relativeDir2.z);
                Vector2 d2 = new Vector2(relativeDir2.x, relativeDir2.z) + new Vector2(rayDir3.x, rayDir3.z);

                FindIntersection(a2, b2, c2, d2);

                // A positive y means the two heading lines cross in front of this kart. The kart
                // then turns away from the side the obstacle is on: positive turnSpeed when the
                // obstacle is to the left, negative when it is to the right.
                if (intersection.y > 0)
                {
                    if (transform.InverseTransformPoint(obstacle.transform.position).x < 0)
                    {
                        if (aiControlScript.turnSpeed < 0)
                            aiControlScript.turnSpeed *= -1;
                    }
                    else
                    {
                        if (aiControlScript.turnSpeed > 0)
                            aiControlScript.turnSpeed *= -1;
                    }
                }
                break;
        }
    }

    /// <summary>
    /// Intersects the line through a and b with the line through c and d. It solves for x first,
    /// then takes y from the line through a and b. When the lines are parallel, or a and b share an
    /// x, float division gives infinity or NaN.
    /// </summary>
    void FindIntersection(Vector2 a, Vector2 b, Vector2 c, Vector3 d)
    {
        intersection.x = (c.y - a.y) * (b.x - a.x) * (d.x - c.x);
        intersection.x += (d.x * b.y * a.x) - (d.x * a.y * a.x) - (c.x * b.y * a.x) + (c.x * a.y * a.x) - (b.x * d.y * c.x) + (b.x * c.y * c.x) + (a.x * d.y * c.x) - (a.x * c.y * c.x);
        intersection.x /= (d.x * b.y) - (d.x * a.y) - (c.x * b.y) + (c.x * a.y) - (b.x * d.y) + (b.x * c.y) + (a.x * d.y) - (a.x * c.y);

        intersection.y = ((b.y - a.y) / (b.x - a.x)) * (intersection.x - a.x) + a.y;
    }

    public void DetectObstacles()
    {
        Collider[] obstacles = FindObstacles();
        float distance = Mathf.Infinity;
        nearestObs = null;

        if (obstacles.Length != 0)
        {
                foreach (Collider c in obstacles)
                {
                    // Skips this kart's own collider, and keeps a collider only if it is closer
                    // than the best found so far and lies ahead in local z.
                    if (c.gameObject != gameObject && Vector3.Distance(transform.position, c.transform.position) < distance)
                    {
                        if (transform.InverseTransformPoint(c.transform.position).z > 0)
                        {
                            tempTarget = true;
                            nearestObs = c.gameObject;
                            distance = Vector3.Distance(transform.position, c.transform.position);
                        }
                    }
                }
                // When nothing lies ahead and an obstacle was being tracked before, the AI re-aims
                // at its current waypoint through ChooseNode.
                if (nearestObs == null)
                {
                    if (tempTarget)
                    {
                        tempTarget = false;
                        aiControlScript.ChooseNode(aiControlScript.positionsWaypoints[aiControlScript.waypointIndex].gameObject);
                    }
                }
                else
                {
                    DetermineObstacleDirection(nearestObs);
                }
        }
    }

    Collider[] FindObstacles()
    {
            return Physics.OverlapSphere(transform.position, colliderRadius, detectionLayer);
    }
}
