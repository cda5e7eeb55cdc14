using UnityEngine;

/// <summary>
/// Race HUD counter of the story objective "near misses": near misses so far out of the number required, checked when reached.
/// </summary>
public class NearMissObjectives : MonoBehaviour {
	public TextMesh counterText;
	public GameObject completed;

	void Start() {
		ObjectivesController objectives = ModeManager.Instance.objectivesController;
		gameObject.SetActive(Global.isStoryMode && objectives.type == 0);
		UpdateObjectives();
	}

	public void UpdateObjectives() {
		ObjectivesController objectives = ModeManager.Instance.objectivesController;
		int count = Mathf.Min(objectives.nearMissCount, objectives.nearMissRequired);
		counterText.text = count + "/" + objectives.nearMissRequired;
		if(completed != null)
			completed.SetActive(objectives.nearMissCount >= objectives.nearMissRequired);
	}
}
