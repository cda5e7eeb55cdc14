using UnityEngine;

/// <summary>
/// The weather effects of a race scene (rain, snow, fog particles). They show only while the
/// "fxEnabled" setting is on; the options slider calls UpdateFxSettings when it changes.
/// </summary>
public class WeatherController : MonoBehaviour
{
    public static WeatherController I;

    public GameObject[] effects;

    private void Awake()
    {
        I = this;
        UpdateFxSettings();
    }

    private void OnDestroy()
    {
        if (I == this)
        {
            I = null;
        }
    }

    public void UpdateFxSettings()
    {
        bool fxEnabled = PlayerPrefs.GetInt("fxEnabled", 1) == 1;
        for (int i = 0; i < effects.Length; i++)
        {
            if (effects[i] != null)
            {
                effects[i].SetActive(fxEnabled);
            }
        }
    }
}
