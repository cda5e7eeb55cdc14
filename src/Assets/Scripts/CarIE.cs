using UnityEngine;

/// <summary>
/// A car on the road, whoever drives it: the player, an AI racer or traffic.
/// </summary>
public interface CarIE
{
	bool CarBlink();

	float GetCurrentSpeed();

	GameObject GetGameObject();

	BoxCollider GetCollider();

	bool GetBackward();

	void RemoveCar(bool remove);

	void BlackOut();

	void Jump(float i);

	bool ChangeDirection();

	float GetDistance();

	/// <summary>
	/// Tells the player's car apart from AI racers and traffic, which share this interface.
	/// </summary>
	bool IsLocalPlayer();

	void InitUI();

	string GetName();

	void Eliminated();

	bool isEliminated();
}
