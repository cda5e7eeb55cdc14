/*
 * Makes posToChange follow this object's world x. Start snaps it once, and FixedUpdate keeps it
 * there each physics step unless the game is paused; both first check the mode flags.
 */
using UnityEngine;


public class SetXPosMotion : MonoBehaviour
{
    [SerializeField]
    private Transform posToChange;

    [SerializeField]
    private GameObject procentObject;

	float accelerationTime;
	float lastPosX;
	float procent;
	float startPosX;	

	void Start ()
	{
        // Outside story mode, or in a daily race, the snap happens only when
        // KIllSwitch.dailyUpdate is set.
        if (!Global.isStoryMode || Global.playModeType == Global.PlayModeType.daily_race)
        {

            if(!KIllSwitch.dailyUpdate)
                return;
            
        }

		lastPosX = transform.position.x;
		accelerationTime = 0;
		lastPosX = posToChange.position.x;
        var cameraPos = posToChange.position;
        cameraPos.x = transform.position.x;
        posToChange.position = cameraPos;
		startPosX = transform.position.x;
    }

	void FixedUpdate ()
	{
        // Skips every step outside story mode, and skips daily races unless dailyUpdate is set.
        if (!Global.isStoryMode || (Global.playModeType == Global.PlayModeType.daily_race && !KIllSwitch.dailyUpdate))
            return;

        if (GameController.instance.isPaused)
			return;

		// lastPosX is the target's x from the previous step, which was set to this object's x
		// then. Equal values mean this object hasn't moved, so accelerationTime counts seconds of
		// unbroken movement.
		if (lastPosX == transform.position.x)
			accelerationTime = 0;
		else
			accelerationTime += Time.fixedDeltaTime;

		lastPosX = posToChange.position.x;

		Vector3 cameraPos = posToChange.position;

		cameraPos.x = transform.position.x;

        if(!float.IsNaN(cameraPos.x) && !float.IsNaN(cameraPos.y) && !float.IsNaN(cameraPos.z))
            posToChange.position = cameraPos;
	}

	/// <summary>
	/// Absolute difference along x; 3 and -2 give 5.
	/// </summary>
	public float DistancePoint(float x1, float x2){

		return Vector3.Distance(new Vector3 (x1,0,0), new Vector3(x2,0,0));	

	}
    
}
