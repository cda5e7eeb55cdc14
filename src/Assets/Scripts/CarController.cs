/*
 * Moves a car forward each frame along its own z axis at currentSpeed and turns it by turnValue.
 * It also keeps the car between the outer lines of the GameController tracks and spins its wheels.
 */
using System;
using UnityEngine;

public class CarController : MonoBehaviour
{
	public GameObject carBody;
	
	public GameObject lightsBack;
	public GameObject singalRed;
	public GameObject signalBlue;
	public GameObject explosive;
	
    [NonSerialized]public float currentSpeed;
    [NonSerialized]public bool backward;
    public float maxSpeed;

    public float turnSpeed = 10f;
    protected float steering = 1f;

    [NonSerialized] public float _turnValue;

    public float turnValue
    {
        get => _turnValue;
        // Clamped to -1..1, so the yaw offset never exceeds turnSpeed times steering.
        set => _turnValue = Mathf.Clamp(value, -1f, 1f);
    }

    public Collider carCollider;

    public bool isMoving = true;

    public Transform[] wheelObjs;

    public float wheelSpeed;
    public bool wheelRotate;

    private void Awake()
    {
        carCollider = gameObject.GetComponent<Collider>();
    }

    private void LateUpdate()
    {
	    // Nothing moves while the car is stopped or the game is paused.
	    if (!isMoving || GameController.instance.isPaused)
		    return;
	    
	    gameObject.transform.Translate(new Vector3(0, 0, Global.GetUnitySpeed(currentSpeed) * Time.deltaTime));
        // Yaw is 90, or 270 when backward, plus turnValue*turnSpeed*steering. For example,
        // turnValue 0.5, turnSpeed 10 and steering 1 give 95.
        gameObject.transform.rotation = Quaternion.Euler(gameObject.transform.rotation.x,
            (turnValue * turnSpeed) * steering + (backward ? 270 : 90),
            gameObject.transform.rotation.z);
        
        // The collider's lower-z edge is held at or below the first track's leftLine z minus 1.8.
        // The next block holds the upper-z edge at or above the last track's rightLine z plus 1.8.
        if (transform.position.z - (carCollider.bounds.size.z / 2) >  GameController.instance.tracks[0].leftLine.transform.position.z - 1.8f)
        {
	        Vector3 v = transform.position;
	        v.z = GameController.instance.tracks[0].leftLine.transform.position.z + (carCollider.bounds.size.z / 2) - 1.8f;
	        transform.position = v;
        }
        
        if (transform.position.z  + (carCollider.bounds.size.z / 2) < GameController.instance.tracks[ GameController.instance.tracks.Length - 1].rightLine.transform.position.z + 1.8f)
        {
	        Vector3 v = transform.position;
	        v.z = GameController.instance.tracks[ GameController.instance.tracks.Length - 1].rightLine.transform.position.z - (carCollider.bounds.size.z / 2) + 1.8f;
	        transform.position = v;
        }
        
        foreach (Transform wheelObj in wheelObjs)
        {
	        // wheelRotate picks the spin axis: x when false, z when true.
	        if (!wheelRotate)
	        {
		        wheelObj.Rotate(wheelSpeed * Time.deltaTime, 0, 0);
	        }
	        else
	        {
		        wheelObj.Rotate(0, 0, wheelSpeed * Time.deltaTime);
	        }
        }
    }
}
