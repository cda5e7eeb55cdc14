/*
 * Fills a canvas player card for either an AI opponent or the local player. It sets the name, car,
 * overall rating, avatar and flag. The opponent version reveals its elements at once, or after 3 s
 * in multiplayer. While a loader object is assigned, it spins every frame.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class PlayerLoader : MonoBehaviour {

	public Text name;
	public Text carName;
	public LocalizedLabelCanvas overall;
    public Image avatar;
    public Image flag;
    [Header("GPS")]
    public RawImage avatarGPS;
    public GameObject loader;

	/// <summary>
	/// Sets up the card for an AI opponent from its parameters.
	/// </summary>
	public void Init(AIModesParameters car)
	{
		gameObject.SetActive(true);

        name.text = car.name;
		carName.text = CarsData.instance.cars[car.carId].displayName;

        overall.localizationParams = new string[] { car.overall.ToString() };
        overall.Refresh();

        Sprite[] avatarSprites = Resources.LoadAll<Sprite>("Avatar");
        // Single throws unless exactly one avatar sprite has the given name.
        var sprite = avatarSprites.Single(s => s.name == car.avatar);
        avatar.sprite = sprite;

        Sprite[] flagSprites = Resources.LoadAll<Sprite>("Flague");
        // SingleOrDefault returns null when no flag matches, leaving the flag image with no
        // sprite.
        var spriteFlag = flagSprites.SingleOrDefault(f => f.name == car.flagName);
        flag.sprite = spriteFlag;

        if (!Global.isMultiplayerMode)
        {
            ShowElement();
        }
        else
        {
            // In multiplayer the elements appear only after a 3-second delay.
            Invoke("ShowElement", 3);
        }
	}

    public void ShowElement()
    {
        name.gameObject.SetActive(true);
        carName.gameObject.SetActive(true);
        overall.gameObject.SetActive(true);
        avatar.gameObject.SetActive(true);
        flag.gameObject.SetActive(true);

        if(loader != null)
            loader.gameObject.SetActive(false);
    }

    private void Update()
    {
        if (loader != null)
        {
            Vector3 direction = loader.transform.localEulerAngles;
            // The loader rotates 200 degrees per second, clockwise, around z.
            direction.z -= 200 * Time.deltaTime;
            loader.transform.localEulerAngles = direction;
        }
    }

    /// <summary>
    /// Sets up the card for the local player, using the car index saved under "car".
    /// </summary>
    public void Init()
    {
        gameObject.SetActive(true);

        name.text = GPSManager.instance.GetName();

        int i = PlayerPrefs.GetInt("car", 0);
        CarInfo carInfo = CarInfo.Load(CarsData.instance.cars[i]);

        // The overall rating is recomputed from the saved car's five stats.
        int overall = GarageController.GetOverall(carInfo.speed, carInfo.acceleration, carInfo.brake, carInfo.steer, carInfo.nitro);
        carName.text = CarsData.instance.cars[i].displayName;

        this.overall.localizationParams = new string[] { overall.ToString() };
        this.overall.Refresh();

        Sprite[] flagSprites = Resources.LoadAll<Sprite>("Flague");
        // The flag name is "Flague_" plus the integer that LanguagePopup gives for the current
        // language id.
        var nameFlag = "Flague_" + LanguagePopup.ShortLangToInt(LocalizationManager.currentLangId);
        var spriteFlag = flagSprites.SingleOrDefault(f => f.name == nameFlag);
        flag.sprite = spriteFlag;

        if (avatarGPS == null)
            return;

        if (Social.localUser.authenticated)
        {
            // A cached avatar is used first, then the social user's own image. With neither, the
            // sprite avatar stays.
            var img = AvatarsCache.Instance.GetAvatar(Social.localUser.id);
            if (img == null) { img = Social.localUser.image; }

            if(img == null)
                return;

            avatarGPS.gameObject.SetActive(true);
            avatarGPS.texture = img;
            avatar.gameObject.SetActive(false);
        }
    }
}
