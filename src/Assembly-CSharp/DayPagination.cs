/*
 * Holds inspector references for a day pagination entry: a check icon with two sizes and three
 * button variants; it has no behaviour.
 */
using UnityEngine;
using UnityEngine.UI;

public class DayPagination : MonoBehaviour
{
	private void Start()
	{
	}

	private void Update()
	{
	}

	public GameObject checkIcon;

	public float checkIconDefaultSize;

	public float checkIconBigSize;

	public GameObject defaultButton;

	public GameObject greenButton;

	public GameObject yellowButton;
}
