using System.Collections.Generic;
using UnityEngine;

// The main menu's leaderboard panel: the score rows (FieldUI) that GPSManager fills, the page tabs, and one of four states at a time:
// the rows, the loader while scores download, the timeout message, or the reconnect (sign-in) panel. It slides out of view while
// other panes are open.
public class LeaderboardUI : MonoBehaviour {
	public static LeaderboardUI instance;

	[SerializeField]
	private FieldUI[] _Fields;

	[SerializeField]
	private Tabs _Tabs;

	[SerializeField]
	private GameObject _Container;

	[SerializeField]
	private GameObject _Loader;

	[SerializeField]
	private GameObject _Timeout;

	[SerializeField]
	private GameObject _Reconnect;

	[SerializeField]
	private PlayerProfile _PlayerProfile;

	// where the panel goes when slid out, relative to where it stands in the scene
	[SerializeField]
	private Vector3 _HiddenOffset = new Vector3(600f, 0f, 0f);

	private Vector3 _ShownPosition;

	private class AvatarToUpdate {
		public int index;
		public Texture2D avatar;
	}

	private List<AvatarToUpdate> _AvatarsToUpdate = new List<AvatarToUpdate>();

	private void Awake() {
		instance = this;
		_ShownPosition = transform.localPosition;
		if(_Fields == null || _Fields.Length == 0)
			_Fields = GetComponentsInChildren<FieldUI>(true);
	}

	private void Update() {
		for(int i = _AvatarsToUpdate.Count - 1; i >= 0; i--) {
			AvatarToUpdate entry = _AvatarsToUpdate[i];
			if(!Field(entry.index).IsInitialized)
				continue;

			if(entry.avatar != null)
				Field(entry.index).UpdateAvatar(entry.avatar);
			else
				Field(entry.index).HideAvatar();

			_AvatarsToUpdate.RemoveAt(i);
		}
	}

	public FieldUI Field(int index) {
		return _Fields[index];
	}

	public void SelectPage(int index) {
		_Tabs.Activate(index);
	}

	// true: the rows are ready; false: scores are being downloaded.
	public void ShowContainer(bool show) {
		ShowOnly(show ? _Container : _Loader);
	}

	public void ShowTimeout() {
		ShowOnly(_Timeout);
	}

	public void ShowReconnect() {
		ShowOnly(_Reconnect);
	}

	// The avatar goes to its row once the row is ready; it is named after the user so that AvatarsCache finds it again.
	public void AddAvatarToUpdate(int index, string userId, Texture2D avatar) {
		if(avatar != null)
			avatar.name = userId;

		_AvatarsToUpdate.RemoveAll(a => a.index == index);
		_AvatarsToUpdate.Add(new AvatarToUpdate { index = index, avatar = avatar });
	}

	public void ShowPlayerProfile() {
		_PlayerProfile.gameObject.SetActive(true);
		_PlayerProfile.ShowProfile();
	}

	public void SlideIn(float time) {
		Slide(_ShownPosition, time);
	}

	public void SlideOut(float time) {
		Slide(_ShownPosition + _HiddenOffset, time);
	}

	private void Slide(Vector3 target, float time) {
		iTween.Stop(gameObject);
		if(time <= 0f) {
			transform.localPosition = target;
			return;
		}
		iTween.MoveTo(gameObject, iTween.Hash("position", target, "islocal", true, "time", time));
	}

	private void ShowOnly(GameObject shown) {
		_Container.SetActive(_Container == shown);
		_Loader.SetActive(_Loader == shown);
		_Timeout.SetActive(_Timeout == shown);
		_Reconnect.SetActive(_Reconnect == shown);
	}
}
