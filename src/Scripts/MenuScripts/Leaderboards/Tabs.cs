/*
 * Highlights one leaderboard tab: it moves the selector to sit 1 unit behind that tab's text on z,
 * greys the previously active tab and colours the new one.
 */
using UnityEngine;

public class Tabs : MonoBehaviour {
	[SerializeField]
	private Color _ActiveTabColor;

	[SerializeField]
	private Color _InactiveTabColor;

	[SerializeField]
	private TextMesh[] _TabTexts;

	[SerializeField]
	private GameObject _Selector;

	/// <summary>
	/// Starts at 0, so tab 0 counts as active at first, and Activate(0) then returns without
	/// changing anything.
	/// </summary>
	private int _LastActive;

	public void Activate(int index) {
		if(index == _LastActive)
			return;

		_Selector.transform.position = _TabTexts[index].gameObject.transform.position + new Vector3(0f, 0f, 1f);

		_TabTexts[_LastActive].color = _InactiveTabColor;
		_TabTexts[index].color = _ActiveTabColor;

		_LastActive = index;
	}
}
