/*
 * Turns a needle to show the player's speed, RPM or gear. Each frame the chosen value becomes a
 * fraction, which is clamped to 0..1 and mapped linearly from _MinAngle to _MaxAngle on the local
 * z axis. Start reads the player's limits once, so they must be set on
 * GameController.instance.playerObj before this object starts.
 */
using UnityEngine;

public class ArrowIndicator : MonoBehaviour
{
    [SerializeField]
    private ValueRefference _ValueRefference;
    [SerializeField]
    private float _MinAngle;
    [SerializeField]
    private float _MaxAngle;

    private Transform _Transform;
    private Vector3 _Rotation;
    private float _Magnitude;
    private float _MaxSpeed;
    private int _GearsCount;

    private float _RotateAngle;
    /// <summary>
    /// Replaced in Start by the player's MaxRPM; the 5000 only applies before Start runs.
    /// </summary>
    private float _MaxRPM = 5000;

    private enum ValueRefference
    {
        SPEED,
        RPM,
        GEAR
    }

    private void Awake()
    {
        _Transform = transform;
    }

    private void Start()
    {
        // Keeps the starting x and y angles, so only z changes in Update.
        _Rotation = _Transform.localEulerAngles;
        // For example, _MinAngle -120 and _MaxAngle 120 give a sweep of 240 degrees.
        _Magnitude = _MaxAngle - _MinAngle;
        _MaxSpeed = GameController.instance.playerObj.MaxSpeed;
        _GearsCount = GameController.instance.playerObj.gears.Length;
        _MaxRPM = GameController.instance.playerObj.MaxRPM;
    }

    private void Update()
    {
        switch (_ValueRefference)
        {
            case ValueRefference.SPEED:
                _RotateAngle = GameController.instance.playerObj.currentSpeed / GameController.instance.playerObj.GetMaxSpeedArrow();
                break;
            case ValueRefference.RPM:
                _RotateAngle = GameController.instance.playerObj.CurrentRPM / _MaxRPM;
                break;
            case ValueRefference.GEAR:
                // The float cast avoids integer division: gear 3 of 6 gives 0.5 and not 0.
                _RotateAngle = ((float)GameController.instance.playerObj.GetCurrentGear() / _GearsCount);
                break;
            default:
                break;
        }

        // With -120..120, RPM 2500 of 5000 gives -120 + 0.5 * 240 = 0 degrees; a fraction above 1
        // stops at _MaxAngle.
        _Rotation.z = _MinAngle + Mathf.Clamp(_RotateAngle, 0f, 1f) * _Magnitude;

        _Transform.localEulerAngles = _Rotation;
    }
}
