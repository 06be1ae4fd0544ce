using UnityEngine;
using System.Collections;

/// <summary>
/// Chase camera of the race: follows the Player kart from behind
/// </summary>
public class MainCamera : BaseCamera
{
    public float distance = 5f;
    public float minDistance = 5f;
    public float maxDistance = 6.5f;
    public float height = 2f;
    public float defualtHeight = 2f;
    public float damping = 4f;
    public Vector3 targetOffset = new Vector3(0, 1, 0);

    BaseKart kartScript;
    Vector3 followDir;
    float slideAngle;

    /// <summary>
    /// Sways the camera sideways up to angle degrees, dying out over time seconds (kart sliding on marbles)
    /// </summary>
    public IEnumerator CameraSlide(float angle, float time)
    {
        for (float t = 0; t < time; t += Time.deltaTime)
        {
            slideAngle = angle * Mathf.Sin(t / time * Mathf.PI * 4f) * (1f - t / time);
            yield return null;
        }
        slideAngle = 0;
    }

    protected override void LateUpdate()
    {
        base.LateUpdate();

        if (kartScript == null)
        {
            GameObject player = GameObject.FindGameObjectWithTag("Player");
            if (player == null)
            {
                return;
            }
            kartScript = player.GetComponent<BaseKart>();
        }

        Transform target = kartScript.cachedTransform;
        if (kartScript.driveMode == BaseKart.DriveMode.OutOfTrack)
        {
            // Falling off the track: hold still and watch the kart fall, the kart resets distance and height on respawn
            Vector3 offset = cachedTransform.position - target.position;
            height = offset.y;
            distance = new Vector3(offset.x, 0, offset.z).magnitude;
            followDir = Vector3.zero;
        }
        else
        {
            Vector3 forward = new Vector3(target.forward.x, 0, target.forward.z).normalized;
            followDir = followDir == Vector3.zero ? forward : Vector3.Lerp(followDir, forward, damping * Time.deltaTime).normalized;

            float speedRatio = Mathf.Clamp01(kartScript.speed / kartScript.maxBoostSpeed);
            distance = Mathf.Lerp(distance, Mathf.Lerp(minDistance, maxDistance, speedRatio), damping * Time.deltaTime);

            cachedTransform.position = target.position - Quaternion.Euler(0, slideAngle, 0) * followDir * distance + Vector3.up * height;
        }
        cachedTransform.LookAt(target.position + targetOffset);
    }
}
