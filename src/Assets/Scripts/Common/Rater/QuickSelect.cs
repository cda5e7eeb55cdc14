/*
 * Holds an inspector-filled array of GameObjects and has no behavior of its own.
 */
using UnityEngine;

public class QuickSelect : MonoBehaviour
{
	public GameObject[] sel;
}
