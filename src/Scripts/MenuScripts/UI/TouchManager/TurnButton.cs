/*
 * Steering button: while it is held, each frame moves the player's turnValue toward -1 for left or
 * +1 for right at _Mod units per second, clamped to that range. On release it sets turnToZero on
 * the player. With _Mod at 1.3, going from centre to full turn takes about 0.77 seconds.
 */
using UnityEngine;

public class TurnButton : Multitouchable {
	public enum TurnSide {left, right};

	public TurnSide turnSide;

	[SerializeField] [Range(0.01f, 10f)]
	float _Mod = 1.3f;
	
	private float value;
	[System.NonSerialized]
	public bool buttonPressed = false;

	public override void OnTouchDown (Vector3 touchPos, bool moved = false)
	{
		buttonPressed = true;
	}

	public override void OnTouchUp (bool moved = false)
	{
		buttonPressed = false;
		GameController.instance.playerObj.turnToZero = true;
	}

	private void Update() {
		if(buttonPressed) {
			value = GameController.instance.playerObj.turnValue;
			value += (turnSide == TurnSide.left ? -1 : 1) * Time.deltaTime * _Mod;
			GameController.instance.playerObj.turnValue = Mathf.Clamp(value, -1f, 1f);
		}
	}
}
