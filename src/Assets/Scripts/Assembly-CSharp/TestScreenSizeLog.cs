/*
 * Keeps its GameObject alive across scene loads; Update does nothing.
 */
using UnityEngine;

public class TestScreenSizeLog : MonoBehaviour
{
	private void Start()
	{
		Object.DontDestroyOnLoad(base.gameObject);
	}

	private void Update()
	{
	}
}
