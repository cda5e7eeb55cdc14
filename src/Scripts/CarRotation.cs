/*
 * Animates a car body from the way its CarControl moves it, rather than steering it. Each Update
 * compares the current z with last frame's to pick a turn direction, yaws the whole transform
 * around a pivot point ahead on its local z, then sets the body's forward and side tilt.
 * LateUpdate spins the wheels. Every angle limit is scaled by a CarAISettings curve evaluated at
 * speed over ai.maxSpeed, clamped to 0–1. Nothing moves while the GameController reports paused or
 * not started.
 */
using UnityEngine;
using System;

public class CarRotation : MonoBehaviour
{
    /// <summary>
    /// A nonzero value replaces ai.speed in every calculation.
    /// </summary>
    [Header("Debug Speed [0 == OFF DEBUG]")]
    [Range(0f, 300f)]
    public float debugTargetSpeed;

    [Header("AI")]
    public CarControl ai;
    public CarAISettings settings;

    [Header("Turning parameters")]
    public bool drawAxisLine = false;
    public GameObject rightWheel;
    public GameObject leftWheel;
    public GameObject rightBackWheel;
    public GameObject leftBackWheel;

    [Header("Tilting parameters")]
    public GameObject body;

    public float speed        { get { return debugTargetSpeed == 0 ? ai.speed : debugTargetSpeed; } }
    /// <summary>
    /// World positions of the front and rear pivots on the car's local z axis; the z distance
    /// between them is the threshold Turning uses to straighten out near the target.
    /// </summary>
    public Vector3 axis     { get { return transform.TransformPoint(new Vector3(0f, 0f, settings.axisRotation)); } }
    public Vector3 axisBack     { get { return transform.TransformPoint(new Vector3(0f, 0f, settings.axisRotationBack)); } }

    /// <summary>
    /// Z from the previous frame; its change this frame gives the turn direction.
    /// </summary>
    float lastPosZ;
    private Vector3 directionTturning = Vector3.zero;
    /// <summary>
    /// Current yaw in degrees; 90 (offsetY) is treated as straight.
    /// </summary>
    private float turningAngle = 90f;
    /// <summary>
    /// Seconds since the last brake frame; the forward tilt returns to level once this passes
    /// maxAccelerationTimeForward.
    /// </summary>
    float timeAcceleration = 0f;

    [HideInInspector]
    public bool isBrake;

    [HideInInspector]
    public bool lastIsBrake;

    [HideInInspector]
    public float lastSpeed;

    bool debugSpeed = false;
    float offsetY;

    float TiltingSideAngle;

    // Use this for initialization
    void Start()
    {
        lastPosZ = transform.position.z;

        debugSpeed = debugTargetSpeed == 0f ? true : false;

        // Neutral yaw: turns aim at offsetY plus or minus the curve-scaled angle.
        offsetY = 90f;
    }

    // Update is called once per frame
    void Update()
    {
        if (GameController.instance != null)
        {
            if (GameController.instance.isPaused || !GameController.instance.GameStarted)
                return;
        }

        // Reset each frame, so a car whose z changed by no more than minShift counts as going
        // straight.
        directionTturning = Vector3.zero;

        if (Mathf.Abs(lastPosZ - transform.position.z) > settings.minShift)
        {
            // Z falling is a left turn and z rising is a right turn.
            if (lastPosZ > transform.position.z)
                directionTturning = Vector3.left;
        }

        if (Mathf.Abs(lastPosZ - transform.position.z) > settings.minShift)
        {
            if (lastPosZ < transform.position.z)
                directionTturning = Vector3.right;
        }

        Turning();

        // Turning runs first because the tilt methods read the same direction. Pitch goes on x and
        // roll on z, while the body's own yaw stays 0.
        body.transform.localEulerAngles = new Vector3(TiltingForward(), 0f, TiltingSide());

        // Stored for the next frame; TiltingForward compares speed with lastSpeed while braking.
        lastPosZ = transform.position.z;
        lastIsBrake = isBrake;
        lastSpeed = speed;
    }

    void Turning()
    {
        float angle = turningAngle;
        float steerAngle = 0f;

        // Example: speed 50 with maxSpeed 100 evaluates each curve at 0.5, and any speed above the
        // max evaluates at 1.
        float cCurveTurning = settings.curveTurning.Evaluate(Mathf.Clamp(speed / ai.maxSpeed, 0f, 1f));
        float cCurveTurningSpeed = settings.curveTurningSpeed.Evaluate(Mathf.Clamp(speed / ai.maxSpeed, 0f, 1f));
        float cCurveTurningSpeedBack = settings.curveTurningSpeed.Evaluate(Mathf.Clamp(speed / ai.maxSpeed, 0f, 1f));

        float aAngle = settings.maxAngleTurning * cCurveTurning;
        float sAngle = settings.maxAngleWheel * cCurveTurning;

        // Straightens when no lateral movement is seen and the yaw is not yet 90. It also
        // straightens when the z distance left to ai.targetPos, plus trackOffsetTurning, is below
        // the pivot separation, so the car levels out before it reaches the target.
        if (directionTturning == Vector3.zero && turningAngle != offsetY ||
            Mathf.Abs(ai.targetPos.z - transform.position.z) + settings.trackOffsetTurning < Mathf.Abs(axis.z - axisBack.z))
        {
            // MoveTowardsAngle caps the change at the rate times deltaTime degrees per frame,
            // giving a constant-rate return.
            angle = Mathf.MoveTowardsAngle(turningAngle, offsetY, settings.speedTurningBack * cCurveTurningSpeedBack * Time.deltaTime);

            if (leftWheel != null)
            {
                steerAngle = Mathf.MoveTowardsAngle(leftWheel.transform.localEulerAngles.y, 0f, settings.speedTurningBack * Time.deltaTime);
            }
        }
        else if (directionTturning != Vector3.zero || Mathf.Abs(ai.targetPos.z - transform.position.z) < Mathf.Abs(axis.z - axisBack.z))
        {
            // With aAngle 10, a left turn aims at 100 and any other direction aims at 80.
            float turnAngle = (directionTturning == Vector3.left ? offsetY + aAngle : offsetY - aAngle);
            angle = Mathf.MoveTowardsAngle(turningAngle, turnAngle, settings.speedTurning * cCurveTurningSpeed * Time.deltaTime);

            float sangle = (directionTturning == Vector3.left ? sAngle : -sAngle);

            if (leftWheel != null)
            {
                steerAngle = Mathf.MoveTowardsAngle(leftWheel.transform.localEulerAngles.y, sangle, settings.speedTurning * Time.deltaTime);
            }
        }

        // Rotating by the difference between the new and the current yaw around the axis point
        // leaves the yaw at angle and swings the car about that pivot instead of its origin. For
        // example, yaw 90 and angle 95 rotate it 5 degrees.
        transform.RotateAround(axis, new Vector3(0f, 1f, 0f), angle - transform.localEulerAngles.y);
        turningAngle = angle;
    }

    void LateUpdate()
    {
        if (GameController.instance != null)
        {
            if (GameController.instance.isPaused || !GameController.instance.GameStarted)
                return;
        }

        if (rightWheel != null)
        {
            Vector3 position = rightWheel.transform.TransformPoint(Vector3.zero);
            Vector3 direction = rightWheel.transform.right;
            // Each wheel spins about its own right axis at speed times 10 degrees per second, e.g.
            // 200 degrees per second at speed 20. Unassigned wheels are skipped.
            rightWheel.transform.RotateAround(position, direction, Time.deltaTime * speed * 10);

        }

        if (leftWheel != null)
        {
            Vector3 position = leftWheel.transform.TransformPoint(Vector3.zero);
            Vector3 direction = leftWheel.transform.right;
            leftWheel.transform.RotateAround(position, direction, Time.deltaTime * speed * 10);
        }

        if (rightBackWheel != null)
        {
            Vector3 position = rightBackWheel.transform.TransformPoint(Vector3.zero);
            Vector3 direction = rightBackWheel.transform.right;
            rightBackWheel.transform.RotateAround(position, direction, Time.deltaTime * speed * 10);

        }

        if (leftBackWheel != null)
        {
            Vector3 position = leftBackWheel.transform.TransformPoint(Vector3.zero);
            Vector3 direction = leftBackWheel.transform.right;
            leftBackWheel.transform.RotateAround(position, direction, Time.deltaTime * speed * 10);
        }
    }

    float TiltingSide()
    {
        float angle = 0f;

        float cCurveTiltingSide = settings.curveTiltingSide.Evaluate(Mathf.Clamp(speed / ai.maxSpeed, 0f, 1f));
        float aAngle = settings.maxAngleTiltingSide * cCurveTiltingSide;

        // Roll eases back to 0 when going straight or within trackOffsetTiltingSide of the target
        // z. LerpAngle with a rate times deltaTime gives an easing that slows near the target.
        if (directionTturning == Vector3.zero || Mathf.Abs(ai.targetPos.z - transform.position.z) < settings.trackOffsetTiltingSide)
        {
            angle = Mathf.LerpAngle(body.transform.localEulerAngles.z, 0f, settings.speedTiltingSideBack * Time.deltaTime);
            if (TiltingSideAngle == 0f)
                TiltingSideAngle = angle;
        }
        else if (directionTturning != Vector3.zero || Mathf.Abs(ai.targetPos.z - transform.position.z) > settings.trackOffsetTiltingSide)
        {
            float z_angle = (directionTturning == Vector3.left ? aAngle : -aAngle);

            // The roll sign flips when settings.isCar is false.
            z_angle *= settings.isCar ? 1 : -1;

            angle = Mathf.LerpAngle(body.transform.localEulerAngles.z, z_angle, settings.speedTiltingSide * Time.deltaTime);
            TiltingSideAngle = 0;
        }

        return angle;
    }

    float TiltingForward()
    {
        float angle = 0f;

        float cCurveTiltingForward = settings.curveTiltingForward.Evaluate(Mathf.Clamp(speed / ai.maxSpeed, 0f, 1f));
        float aAngle = settings.maxAngleTiltingForward * cCurveTiltingForward;

        if (isBrake)
        {
            // While braking, the nose dips to maxAngleTiltingForward only while speed is positive
            // and has changed since last frame. Once the car has stopped or holds a steady speed,
            // the nose eases back to 0 at the return rate.
            float angleTo = (speed > 0f && speed != lastSpeed ? settings.maxAngleTiltingForward : 0f);
            float speedForward = angleTo == 0f ? settings.speedTiltingForwardBack : settings.speedTiltingForward;

            angle = Mathf.LerpAngle(body.transform.localEulerAngles.x, angleTo, speedForward * Time.deltaTime);
            timeAcceleration = 0f;
        }
        else
        {
            // When not braking, the nose lifts to minus maxAngleTiltingForward for the first
            // maxAccelerationTimeForward seconds, then levels; braking resets the timer.
            float angleTo = timeAcceleration > settings.maxAccelerationTimeForward ? 0f : -settings.maxAngleTiltingForward;
            float speedForward = angleTo == 0f ? settings.speedTiltingForwardBack : settings.speedTiltingForward;

            angle = Mathf.LerpAngle(body.transform.localEulerAngles.x, angleTo, speedForward * Time.deltaTime);
            timeAcceleration += Time.deltaTime;
        }

        return angle;
    }

    void OnDrawGizmos()
    {
        // Needs rightWheel assigned whenever drawAxisLine is on. Blue lines mark the two pivots
        // from 10 units above to 10 units below, and the yellow line runs along the right wheel's
        // local x.
        if (drawAxisLine)
        {
            Gizmos.color = Color.blue;
            Gizmos.DrawLine(axis + new Vector3(0f, 10f, 0f), axis - new Vector3(0f, 10f, 0f));
            Gizmos.DrawLine(axisBack + new Vector3(0f, 10f, 0f), axisBack - new Vector3(0f, 10f, 0f));

            Gizmos.color = Color.yellow;

            Vector3 leftPosition = rightWheel.transform.TransformPoint(new Vector3(10f, 0f, 0f));
            Vector3 rightPosition = rightWheel.transform.TransformPoint(-new Vector3(10f, 0f, 0f));
            Gizmos.DrawLine(leftPosition, rightPosition);

            Gizmos.color = Color.black;
            Gizmos.DrawSphere(rightWheel.transform.TransformPoint(Vector3.zero), 0.1f);
        }
    }
}
