/*
 * Spins a loading wheel and, when a text mesh is set, animates a translated label with zero to
 * three trailing dots.
 */
using UnityEngine;
using UnityEngine.UI;

public class LoaderController : MonoBehaviour
{
	public GameObject loadingObject;
	public TextMesh loadingText;

	public static readonly float DOT_DELAY = 0.5f;

	float speed = 200;
	float delay = DOT_DELAY;
	string dots = string.Empty;
	int counter;

	void Awake ()
	{

	}

	void Update ()
	{
		Vector3 angles = loadingObject.transform.localEulerAngles;
		angles.z -= speed * Time.deltaTime;
		loadingObject.transform.localEulerAngles = angles;

		if (loadingText == null)
			return;
		
		delay -= Time.deltaTime;

		// Every half second counter steps 1, 2, 3, 0, so the label ends in one, two, three, then
		// no dots.
		if (delay < float.Epsilon)
		{
			counter++;
			if (counter > 3)
			{
				counter = 0;
			}

			dots = string.Empty;
			for (int i = 0; i < counter; i++)
			{
				dots += ".";
			}

			loadingText.text = Translations.Get ("updating_leadeboard") + dots;

			delay = DOT_DELAY;
		}
	}
}
