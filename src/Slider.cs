/*
 * Maps a draggable button's horizontal position on a bar to a setting and back. Start measures the
 * bar's world-space ends and places the button from saved PlayerPrefs values. While the shared
 * dragging flag is set, Update keeps the button within those ends. SetNewValue then converts the
 * final position into a value, saves and applies it for the chosen mode, and clears the flag.
 */
using UnityEngine;

public class Slider : MonoBehaviour {
	public GameObject sliderBar;
	public GameObject sliderButton;
	public SliderMode sliderMode;
	public Vector2 range = new Vector2(0,1);
	public TextMesh valueText;

	[System.NonSerialized]
	public bool dragging;

	private float xMin, xMax;

	public enum SliderMode { music, sound, graphics, traffic, fx }

	// Use this for initialization
	void Start () {
		// The ends lie half the renderer's world-space width on either side of the bar's position,
		// and both must be set before UpdateSlider places the button.
		xMin = sliderBar.transform.position.x - (sliderBar.GetComponent<Renderer>().bounds.size.x / 2f);
		xMax = sliderBar.transform.position.x + (sliderBar.GetComponent<Renderer>().bounds.size.x / 2f);
		
		UpdateSlider();
	}
	
	// Update is called once per frame
	void Update () {
		if (dragging) {
				if (sliderButton.transform.position.x < xMin )
				{
						sliderButton.transform.position = new Vector3(xMin, sliderButton.transform.position.y, sliderButton.transform.position.z);
				}
				else if (sliderButton.transform.position.x > xMax )
				{
						sliderButton.transform.position = new Vector3(xMax, sliderButton.transform.position.y, sliderButton.transform.position.z);
				}
				// In fx mode the button snaps to whichever end it is nearer, so only the two
				// on/off positions are shown; a button exactly at the centre goes to xMin.
				if(sliderMode == SliderMode.fx)
				{
					float center = (xMin + xMax) / 2;
					if (sliderButton.transform.position.x > center)
					{
							sliderButton.transform.position = new Vector3(xMax, sliderButton.transform.position.y, sliderButton.transform.position.z);
					}
					else
					{
							sliderButton.transform.position = new Vector3(xMin, sliderButton.transform.position.y, sliderButton.transform.position.z);
					}
				}
		}
	}

	public void SetNewValue()
	{
		
			float range = xMax - xMin;
			// Fraction along the bar, then scaled into range: with xMin -2, xMax 2 and the button
			// at 1, the fraction is 0.75, and with range (0,1) the value is 0.75.
			float value = (sliderButton.transform.position.x - xMin)/range;
			value = this.range.x + (this.range.y - this.range.x)*value;
		
			if (sliderMode == SliderMode.music)
			{
				PlayerPrefs.SetFloat("musicValue",value);
				SoundManager.instance.SetMusicVolume(value);
			}
			else if (sliderMode == SliderMode.sound)
			{
				PlayerPrefs.SetFloat("soundValue",value);
				SoundManager.instance.SetSoundVolume(value);
				if(EngineSoundController.instance != null)
				{
					EngineSoundController.instance.SetVolume(value);
				}
			}
			else if (sliderMode == SliderMode.graphics)
			{
				// The value falls into one of three bands, and the button snaps to that band's
				// position. Quality levels 0, 2 and 4 are stored as 0, 1 and 2, which UpdateSlider
				// maps back to the same three positions.
				if (value <= 0.33f)
				{
					sliderButton.transform.position = new Vector3(xMin, sliderButton.transform.position.y, sliderButton.transform.position.z);
					QualitySettings.SetQualityLevel(0, false);
					PlayerPrefs.SetInt("graphics",0);
			    }
				else if (value <= 0.66f)
				{
					sliderButton.transform.position = new Vector3((xMin+xMax)/2, sliderButton.transform.position.y, sliderButton.transform.position.z);
					QualitySettings.SetQualityLevel(2, false);
					PlayerPrefs.SetInt("graphics",1);
				}
				else
				{
					sliderButton.transform.position = new Vector3(xMax, sliderButton.transform.position.y, sliderButton.transform.position.z);
					QualitySettings.SetQualityLevel(4, false);
					PlayerPrefs.SetInt("graphics",2);
				}
				
			}
			else if (sliderMode == SliderMode.traffic)
			{
				PlayerPrefs.SetFloat("traffic",value);
				// P0 formats as a percentage with no decimals, so 0.5 shows as 50 percent.
				valueText.text = value.ToString("P0");
			}
			else if (sliderMode == SliderMode.fx)
			{
				// With the default range this gives 0 or 1, the int that UpdateSlider's fx switch
				// reads back.
				value = Mathf.RoundToInt(value);
				PlayerPrefs.SetInt("fxEnabled", (int)value);
				if (valueText)
					valueText.text = value.ToString("P0");
				if(WeatherController.I)
				{
					if(UnityEngine.SceneManagement.SceneManager.GetActiveScene().name != "MainMenu")
						WeatherController.I.UpdateFxSettings();
				}
				if(MirrorRT.RefreshFX != null)
				{
					MirrorRT.RefreshFX((int)value);
				}
				
			}
			
			// Ends the drag so Update stops clamping the button.
			dragging = false;
		
	}

	void UpdateSlider()
	{
		// Starts at xMin, so a saved graphics or fx value outside the switch cases leaves the
		// button at the left end; only the button's x coordinate is changed.
		float value = xMin;
		if (sliderMode == SliderMode.music)
		{
			value += (xMax-xMin)*PlayerPrefs.GetFloat("musicValue", 0.5f);
		}
		else if (sliderMode == SliderMode.sound)
		{
			value += (xMax-xMin)*PlayerPrefs.GetFloat("soundValue", 0.5f);
		}
		else if (sliderMode == SliderMode.graphics)
		{
			int graphics = PlayerPrefs.GetInt("graphics", 0);
			switch (graphics) {
				case 0 :
					value = xMin;
				break;
				case 1 :
					value = (xMin+xMax)/2;
				break;
				case 2 :
					value = xMax;
				break;
				
			}
		}
		else if (sliderMode == SliderMode.traffic)
		{
			value += (xMax-xMin)*PlayerPrefs.GetFloat("traffic", 0.5f);
		}
		else if (sliderMode == SliderMode.fx)
		{
			int fxLvl = PlayerPrefs.GetInt("fxEnabled", 1);
			switch (fxLvl) {
				case 0 :
				value = xMin;
				break;
				case 1 :
				value = xMax;
				break;
				
			}
		}
		
		Vector3 pos = sliderButton.transform.position;
		pos.x = value;
		sliderButton.transform.position = pos;
		
	}
}
