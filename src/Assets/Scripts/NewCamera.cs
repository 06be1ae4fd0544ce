/*
 * Places a camera around targetTransform from LateUpdate with a small state machine driven by the
 * KartControl found on the "Player"-tagged object, reading its dir, turnLeft/turnRight and
 * turnRotation. Follow and Turn both smooth the camera offset toward a point behind the kart along
 * dir, then rebuild it at a fixed height and distance. Releasing the turn keys in Turn (or Fixed)
 * moves to ReturnToFollow, which eases the stored angle rotAngle back to zero and hands control to
 * Follow or back to Turn. targetPos and rotAngle carry state from one state into the next, so
 * these transitions depend on that order.
 */
using UnityEngine;

/// <summary>
/// Camera class to test syncronization feelings between steering and camera movement
/// </summary>
public class NewCamera : BaseCamera
{
    
    /// <summary>
    /// Reference to kart control script
    /// </summary>
    KartControl kartScript;
    public Transform targetTransform;
    
    /// <summary>
    /// Orbit angle in degrees around the target, fed as the z component to SphericalOffset.
    /// </summary>
    public float angle;

    public float interpolationSpeed;
    /// <summary>
    /// SmoothDamp velocity shared by Follow and Turn, so switching between them keeps the current
    /// smoothing momentum.
    /// </summary>
    FloatSDInterpolator smoothY;

    Vector3 targetPos;
    Quaternion targetRot;
    
    float rotAngle;
    Vector3 localPosVector;
    public Vector3 direccion;


    float prevRot, curRot;

    Vector3 prevforward;

    float smoothRef;

    Vector3 projVec;

    public string camState;
    
    public enum CameraState
    {
        Init, Follow, Turn, UpHill, DownHill, Fixed, ReturnToFollow
    }
    
    /// <summary>
    /// Camera target position
    /// </summary>
    public Vector3 targetOffset = Vector3.zero;

    public float distance = 5f;
    public float height = 2f;
    

    float carCamAngle;

    Vector3 lookAtPosition;

    float angleVelRef;

    public float lockAngle = 50f;
    public float frontOffset = 2f;


    void Start()
    {
        // Needs an object tagged "Player" that has a KartControl, otherwise kartScript is null and
        // every state that reads it fails.
        kartScript = GameObject.FindGameObjectWithTag("Player").GetComponent<KartControl>();

        ECamState = CameraState.Follow;
    }

    float WorldOrientation()
    {
        return angle;
    }

    /// <summary>
    /// Reads v as (distance, height, angle in degrees) and returns an offset behind the target,
    /// e.g. (5, 2, 0) gives (0, 2, -5) and (5, 2, 90) gives (-5, 2, 0).
    /// </summary>
    public Vector3 SphericalOffset(Vector3 v)
    {
        return new Vector3(Mathf.Sin(v.z * Mathf.Deg2Rad) * -v.x, v.y, Mathf.Cos(v.z * Mathf.Deg2Rad) * -v.x);
    }

    Vector3 hor = Vector3.zero;
    public float movementPercentage = 1f;
    public void MoveCamera()
    {

        cachedTransform.position = targetTransform.TransformPoint(SphericalOffset(new Vector3(distance, height, angle)));

    }
        
    /// <summary>
    /// Experimental - not in use
    /// </summary>
    void Update()
    {

    }

    Vector3 smootheRefTurn = Vector3.zero;
    public CameraState ECamState;
    protected override void LateUpdate()
    {
        base.LateUpdate();

        RaycastHit hit;
        Physics.Raycast(transform.position, -transform.up, out hit, Mathf.Infinity);        
        switch(ECamState)
        {
            case CameraState.Follow:
                direccion = kartScript.dir;
                // Gives (-d*dir.x, h, -d*dir.z), e.g. d=5, h=2, dir=(0,0,1) gives (0, 2, -5), a
                // point behind the kart.
                hor = new Vector3(direccion.x, -height / distance, direccion.z) * -distance;
 
                hor = Vector3.SmoothDamp(cachedTransform.position - targetTransform.position, hor, ref smootheRefTurn, 4f);

                hor = hor.normalized;

                // The smoothed offset is made unit length and converted to the target's local
                // space, then y is forced to h/d before scaling by d, e.g. (0, 0.371, -0.928)
                // becomes (0, 2, -4.64).
                hor = targetTransform.InverseTransformDirection(hor);
                hor = new Vector3(hor.x, height / distance, hor.z) * distance;

                cachedTransform.position = targetTransform.TransformPoint(hor);
                cachedTransform.LookAt(targetTransform.TransformPoint(targetOffset));
                break;

            case CameraState.ReturnToFollow:
                float rot = rotAngle;

                // temp ends up as the step SmoothDamp takes this frame, e.g. rotAngle 20 easing to
                // 15 gives temp 5 and rotAngle 15.
                float temp = Mathf.SmoothDamp(rotAngle, 0, ref angleVelRef, 0.2f);

                temp = rot - temp;

                rotAngle -= temp;

                // Rotates the stored world offset about world Y by that step times turnRotation,
                // then restores its length to distance.
                targetPos = Quaternion.Euler(0, -temp *kartScript.turnRotation, 0)*targetPos.normalized;
                targetPos *= distance;

                cachedTransform.position = targetTransform.position + targetPos;
                cachedTransform.LookAt(targetTransform.TransformPoint(targetOffset));
                if(rotAngle<5 && rotAngle>-5)
                {
                    ECamState = CameraState.Follow;
                }

                // Checked after the Follow exit, so pressing a turn key wins over returning to
                // Follow in the same frame.
                if(kartScript.turnRight || kartScript.turnLeft)
                {                    
                    direccion = targetTransform.position + new Vector3(cachedTransform.forward.x, targetTransform.forward.y, cachedTransform.forward.z);
                    direccion = direccion - targetTransform.position;
                    ECamState = CameraState.Turn;
                }
                break;

            case CameraState.Turn:
                direccion = kartScript.dir;
                     
              hor = new Vector3(direccion.x, -height / distance, direccion.z) * -distance;
                hor = targetTransform.TransformPoint(hor);

                Vector3 newPos = cachedTransform.position;

                // Unlike Follow, smoothing here runs on world positions with a 1 second time, and
                // the offset stays in world space.
                hor = Vector3.SmoothDamp(newPos, hor, ref smootheRefTurn, 1f);

                hor = hor - targetTransform.position;

                hor = hor.normalized;

                hor = new Vector3(hor.x, height / distance, hor.z) * distance;

                cachedTransform.position = targetTransform.position + hor;
                cachedTransform.LookAt(targetTransform.TransformPoint(targetOffset));
                
                // Unsigned angle between camera and kart forward, 0 to 180, which ReturnToFollow
                // later eases to zero.
                rotAngle = Vector3.Angle(cachedTransform.forward, targetTransform.forward);

                targetPos = targetTransform.TransformPoint(SphericalOffset(new Vector3(distance, height, angle)));

                if (!kartScript.turnLeft && !kartScript.turnRight)
                {
                    // Hands the current world offset to ReturnToFollow as its starting point.
                    targetPos = hor;
                    ECamState = CameraState.ReturnToFollow;
                }

                break;

            case CameraState.Fixed:

                targetPos = targetTransform.TransformPoint(SphericalOffset(new Vector3(distance, height, angle)));

                localPosVector = targetPos - targetTransform.position;

                rotAngle = rotAngle*kartScript.turnRotation;

                targetPos = Quaternion.Euler(0, rotAngle, 0) * localPosVector;

                // movementPercentage of 1 snaps straight to the rotated position, and smaller
                // values move part of the way each frame.
                cachedTransform.position = Vector3.Lerp(cachedTransform.position, targetTransform.position + targetPos, movementPercentage);

                cachedTransform.LookAt(targetTransform.TransformPoint(targetOffset));

                if (!kartScript.turnLeft && !kartScript.turnRight)
                {
                    ECamState = CameraState.ReturnToFollow;
                }
                break;

            case CameraState.UpHill:
                break;

            case CameraState.DownHill:
                break;
        }
    }



    float AngleCalcFunc()
    {
        carCamAngle = Vector3.Angle(cachedTransform.forward, targetTransform.forward);
        return carCamAngle;
    }
}
