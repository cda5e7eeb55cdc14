/*
 * Keeps a static flag that is true while a collider tagged Player is inside this trigger; Start
 * clears it so every scene load begins outside.
 */
using System;
using UnityEngine;

public class BayController : MonoBehaviour
{
	private void Start()
	{
		BayController.s_InBay = false;
	}

	private void OnTriggerEnter(Collider col)
	{
		if (col.tag.Equals("Player"))
		{
			BayController.s_InBay = true;
		}
	}

	private void OnTriggerExit(Collider col)
	{
		if (col.tag.Equals("Player"))
		{
			BayController.s_InBay = false;
		}
	}

	public static bool s_InBay = false;
}
