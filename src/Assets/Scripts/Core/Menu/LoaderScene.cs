/*
 * Spins a wheel while the loading scene waits, then starts the async load of Global.sceneToLoad
 * once the earlier operation finishes.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using MIVEFEN.Ads;

public class LoaderScene : MonoBehaviour {

	public GameObject wheelObject;
	float speed = 200;
	bool onlyOnce;
	private float time;

	void OnEnable()
	{
		time = 0.0f;
	}

	void Update ()
	{
		Vector3 angles = wheelObject.transform.localEulerAngles;
		angles.z -= speed * Time.deltaTime;
		wheelObject.transform.localEulerAngles = angles;

		// Multiplayer must also have shown this screen for at least 3.5 seconds; onlyOnce keeps
		// the load from starting twice.
		bool timeCommon = !Global.isMultiplayerMode || (Global.isMultiplayerMode && time >= 3.5f);

		if (!onlyOnce && Global.loadingOperation != null && Global.loadingOperation.isDone && timeCommon)
		{
			Resources.UnloadUnusedAssets();
			SceneManager.LoadSceneAsync (Global.sceneToLoad);
			onlyOnce = true;
			time = 0.0f;
			if (Global.sceneToLoad == "MainMenu")
			{
				AdManager.Instance.ShowInGameInterstitial ("trigger_interstitial");
			}
		}else{
			time += Time.deltaTime;
		}
	}
}
