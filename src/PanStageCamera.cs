using UnityEngine;

// The stage map's camera. It holds the map's stage pins in stage order (MenuController.FindHighestStage picks the current stage from
// them) and pans towards the current stage's pin, staying within the area the pins cover.
public class PanStageCamera : MonoBehaviour {

	public StageController[] mapStageControllers;

	[SerializeField]
	private float _PanSpeed = 4f;

	void LateUpdate () {
		StageController current = StageController.Current;
		if (current == null || mapStageControllers.Length == 0)
			return;

		Vector3 min = mapStageControllers[0].transform.position;
		Vector3 max = min;
		foreach (StageController stage in mapStageControllers) {
			Vector3 p = stage.transform.position;
			min = new Vector3 (Mathf.Min (min.x, p.x), Mathf.Min (min.y, p.y), 0f);
			max = new Vector3 (Mathf.Max (max.x, p.x), Mathf.Max (max.y, p.y), 0f);
		}

		Vector3 target = current.transform.position;
		Vector3 position = transform.position;
		float t = Mathf.Clamp01 (_PanSpeed * Time.deltaTime);
		position.x = Mathf.Lerp (position.x, Mathf.Clamp (target.x, min.x, max.x), t);
		position.y = Mathf.Lerp (position.y, Mathf.Clamp (target.y, min.y, max.y), t);
		transform.position = position;
	}
}
