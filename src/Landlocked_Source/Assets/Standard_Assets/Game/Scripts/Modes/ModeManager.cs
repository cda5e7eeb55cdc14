using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds the race mode controllers from the loader scene into the race and back to the menu, and the cars taking part in the race.
/// </summary>
public class ModeManager : MonoBehaviour
{
	public static ModeManager Instance;

	public ObjectivesController objectivesController;
	public MultiplayerController multiplayerController;
	public VipModeController vipModeController;

	public List<CarIE> cars = new List<CarIE>();

	void Awake()
	{
		if (Instance != null && Instance != this)
		{
			Destroy(gameObject);
			return;
		}

		Instance = this;
		DontDestroyOnLoad(gameObject);

		if (objectivesController == null)
			objectivesController = gameObject.AddComponent<ObjectivesController>();
		if (multiplayerController == null)
			multiplayerController = gameObject.AddComponent<MultiplayerController>();
		if (vipModeController == null)
			vipModeController = gameObject.AddComponent<VipModeController>();
	}

	public void AddCarToList(CarIE car)
	{
		if (!cars.Contains(car))
			cars.Add(car);
	}

	public void ClearList()
	{
		cars.Clear();
	}
}
