/*
 * Toggle for the "fxEnabled" setting, shown as a knob at either end of a bar. Each touch release
 * flips the stored value and moves the knob. It also notifies WeatherController outside the main
 * menu, and MirrorRT's RefreshFX listeners.
 */
using UnityEngine;
    using UnityEngine.SceneManagement;

public class GameSliderFX : Multitouchable
{
    public GameObject sliderBar;
    public GameObject sliderButton;

    private float xMin;
    private float xMax;

    private void OnEnable()
    {
        // The bar ends come from renderer bounds at enable time; later moves of the bar are not
        // tracked.
        xMin = sliderBar.transform.position.x - sliderBar.GetComponent<Renderer>().bounds.size.x / 2;
        xMax = sliderBar.transform.position.x + sliderBar.GetComponent<Renderer>().bounds.size.x / 2;

        RefreshFX();
    }

    public override void OnTouchUp(bool moved = false)
    {
        int fx = PlayerPrefs.GetInt("fxEnabled", 1);
        // Flips 1 to 0 and 0 to 1; a missing key counts as 1, so effects start enabled.
        fx = Mathf.Abs(fx - 1);
        PlayerPrefs.SetInt("fxEnabled", fx);
        RefreshFX();
    }

    private void RefreshFX()
    {
        int fx = PlayerPrefs.GetInt("fxEnabled", 1);
        // The knob sits at the right end when effects are on, at the left when off.
        sliderButton.transform.position = new Vector3((fx == 1) ? xMax : xMin, sliderButton.transform.position.y, sliderButton.transform.position.z);

        if(WeatherController.I)
        {
            if (SceneManager.GetActiveScene().name != "MainMenu")
            {
                WeatherController.I.UpdateFxSettings();
            }
        }
        MirrorRT.RefreshFX?.Invoke(fx);
    }
}
