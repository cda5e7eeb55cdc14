/*
 * Holds tuning data for AI traffic cars. BreakController groups a velocity range, a ramp time and
 * a curve. CarAISettings is a ScriptableObject asset that groups turning, side tilt, forward tilt,
 * front scan and timeout parameters.
 */
using UnityEngine;

/// <summary>
/// Serializable, so Unity saves it and shows it in the inspector when it is a field of another
/// object.
/// </summary>
[System.Serializable]
public class BreakController
{
    public float timeToMax;
    public float minVel;
    public float maxVel;
    public AnimationCurve curve;

    /// <summary>
    /// Copies the numbers, but curve stays the same AnimationCurve reference, so editing it changes
    /// both copies.
    /// </summary>
    public BreakController Duplicate()
    {
        return new BreakController { minVel = minVel, maxVel = maxVel, timeToMax = timeToMax, curve = curve };
    }
}

public class CarAISettings : ScriptableObject
{
    [Header("Turning parameters")]
    public float maxAngleTurning;
    public float speedTurning;
    public float speedTurningBack;
    public float axisRotation;
    public float axisRotationBack;
    public float minShift;
    public AnimationCurve curveTurning, curveTurningSpeed, curveTurningSpeedBack;
    public float maxAngleWheel;
    public float trackOffsetTurning;
    [Header("Side")]
    public float maxAngleTiltingSide;
    public float speedTiltingSide;
    public float speedTiltingSideBack;
    public float trackOffsetTiltingSide;


    public AnimationCurve curveTiltingSide, curveTiltingSideBack;
    public bool isCar;

    [Header("Front & Back ")]
    public float maxAngleTiltingForward;
    public float speedTiltingForward;
    public float speedTiltingForwardBack;
    public float maxAccelerationTimeForward;
    public AnimationCurve curveTiltingForward;

    [Header("Raycast")]
    public float frontScanDistanceMin;
    public float frontScanDistanceMax;
    public float frontBrakeDistance;

    [Header("AI")]
    public float timeOut;
}
