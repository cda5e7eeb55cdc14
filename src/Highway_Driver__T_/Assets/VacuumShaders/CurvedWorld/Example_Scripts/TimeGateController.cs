/*
 * Places pooled time gates and a finish gate ahead of the car as it drives, and credits each
 * gate's time bonus when the car passes it. Init must run before distances are reported. The gate
 * distances are read in order, so they should be ascending with one bonus per distance. Gates come
 * from GameController's free pool, wait in an in-use queue and go back oldest-first as each is
 * passed.
 */
using UnityEngine;

public class TimeGateController : MonoBehaviour 
{
	private bool finishGateSpawned = false;
	public float _FinishDistance;

	private int timeGateIndex = 0;
	private int timeGateToSpawnIndex = 0;

	private float[] _TimeGatesDistances;
	private float[] _TimeGateBonuses;

	public void Init(float finishDistance, float[] timeGatesDistances, float[] timeGateBonuses)
	{
		this.finishGateSpawned = false;

		this._FinishDistance = finishDistance;
		this._TimeGatesDistances = timeGatesDistances;
		this._TimeGateBonuses = timeGateBonuses;
		this.timeGateIndex = 0;
		this.timeGateToSpawnIndex = 0;
	}

	public void OnDistanceTravelled(float distance)
	{
		//spawn finish gate
		if(!finishGateSpawned)
		{
			// With a 3000 m finish, the finish gate appears once distance reaches 2500 m.
			if(distance + 500f >= _FinishDistance) //500m earlier
			{
				SpawnGate(_FinishDistance, GameController.instance.TimeGate, true);
				finishGateSpawned = true;
			}
		}
		//finish reached
		else
		{
			// Checked only on calls after the one that spawned the gate, and FinishGame runs again
			// on every later report past the finish.
			if(distance >= _FinishDistance)
			{
				GameController.instance.FinishGame();
			}
		}

		//time gates
		if(timeGateToSpawnIndex < _TimeGatesDistances.Length)
			if(distance + 500f > _TimeGatesDistances[timeGateToSpawnIndex])
			{
				// At most one gate spawns per call, once it is less than 500 m ahead.
				SpawnGate(_TimeGatesDistances[timeGateToSpawnIndex], GameController.instance.TimeGate, false);
				timeGateToSpawnIndex++;
			}
		
		if(timeGateIndex < _TimeGatesDistances.Length)
		{
			if(distance >= _TimeGatesDistances[timeGateIndex])
			{
				// Assumes gates are passed in spawn order, so the oldest in-use gate is the one
				// just passed.
				GameController.instance.timeGatesPool.Enqueue( GameController.instance.timeGatesPoolInUse.Dequeue() );
				GameController.instance.gameTime += _TimeGateBonuses[timeGateIndex];
				GameInterface.instance.ShowFloatingTextTimer( ((int)_TimeGateBonuses[timeGateIndex]).ToString());

				timeGateIndex++;
			}
		}
	}

	private void SpawnGate(float distance, GameObject gatePrefab, bool finish)
	{
		Vector3 startCarPos = new Vector3(GameController.instance.StartPlayerCarPosition, 0, 0f);
		// Gates lie along the world x axis, with the distance in metres scaled by Global.meter
		// from the car's start.
		Vector3 timeGatePosition = startCarPos + Vector3.right * distance * Global.meter;

		GameObject timeGate;

		if(GameController.instance.timeGatesPool.Count == 0)
		{
			timeGate = Instantiate(gatePrefab, timeGatePosition, Quaternion.identity);
			GameController.instance.timeGatesPoolInUse.Enqueue(timeGate);
		}
		else
		{
			timeGate = GameController.instance.timeGatesPool.Dequeue();
			timeGate.transform.position = timeGatePosition;

			GameController.instance.timeGatesPoolInUse.Enqueue(timeGate);
		}
		
		if(finish)
		{
			timeGate.transform.eulerAngles = new Vector3(0, 180, 0);
			timeGate.transform.Find("Plane").gameObject.SetActive(true);
		}
		else
		{
			// A pooled gate may have been turned for a finish earlier, so its rotation is reset
			// here.
			timeGate.transform.eulerAngles = new Vector3(0, 0, 0);
		}
	}
}
