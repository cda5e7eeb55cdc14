/*
 * Fills a world-space summary row for an AI opponent or the local player. It also shows the
 * finishing place when more than one car is in the mode. Each Init centres the row horizontally.
 * The place is the car's index after sorting all cars by distance, from farthest to nearest.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class PlayerSummary : MonoBehaviour {

	public TextMesh name;
	public TextMesh carName;
    public LocalizedLabel pos;
	public LocalizedLabel overall;
    public SpriteRenderer avatar;
    public SpriteRenderer flag;

    public void Init(AIModesParameters car)
    {
        gameObject.SetActive(true);
        // Only x is reset to 0. The y and z values are kept.
        gameObject.transform.localPosition = new Vector3(0, gameObject.transform.localPosition.y, gameObject.transform.localPosition.z);

        name.text = car.name;
        carName.text = CarsData.instance.cars[car.carId].displayName;
        overall.localizationParams = new string[] { car.overall.ToString() };
        overall.Refresh();

        Sprite[] avatarSprites = Resources.LoadAll<Sprite>("Avatar");
        // Single throws unless exactly one avatar sprite has the car's avatar name.
        var sprite = avatarSprites.Single(s => s.name == car.avatar);
        avatar.sprite = sprite;

        Sprite[] flagSprites = Resources.LoadAll<Sprite>("Flague");
        var spriteFlag = flagSprites.SingleOrDefault(f => f.name == car.flagName);
        flag.sprite = spriteFlag;

        if (ModeManager.Instance.cars.Count() > 1)
        {
            pos.gameObject.SetActive(true);
            // The cars are sorted by distance in descending order. For example, distances of 800,
            // 500 and 300 give the car at 500 index 1, which shows "2_nd".
            List<CarIE> cars = ModeManager.Instance.cars.OrderByDescending(x => x.GetDistance()).ToList();
            // The opponent is matched by name with the local player excluded. First throws if no
            // car matches.
            var posit = cars.IndexOf(ModeManager.Instance.cars.Where(x => x.GetName() == car.name && !x.IsLocalPlayer()).First());
            SetPos(posit);
        }
        else if(pos != null)
        {
            pos.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Indices 0–3 map to place ids. Any other index leaves the id empty.
    /// </summary>
    public void SetPos(int i)
    {
        string placeId = string.Empty;
        if (i == 0)
        {
            placeId = "1_st";
        }
        else if (i == 1)
        {
            placeId = "2_nd";
        }
        else if (i == 2)
        {
            placeId = "3_rd";
        }
        else if (i == 3)
        {
            placeId = "4_th";
        }
        this.pos.localizationId = placeId;
        this.pos.Refresh();
    }

    public void Init()
    {
        gameObject.SetActive(true);
        // The row is recentred on x, as in the opponent version.
        gameObject.transform.localPosition = new Vector3(0, gameObject.transform.localPosition.y, gameObject.transform.localPosition.z);

        name.text = GPSManager.instance.GetName();

        int i = PlayerPrefs.GetInt("car", 0);
        CarInfo carInfo = CarInfo.Load(CarsData.instance.cars[i]);

        // The overall rating is derived from the speed, acceleration, brake, steer and nitro of
        // the car saved under "car".
        int overall = GarageController.GetOverall(carInfo.speed, carInfo.acceleration, carInfo.brake, carInfo.steer, carInfo.nitro);
		carName.text = CarsData.instance.cars[i].displayName;

        this.overall.localizationParams = new string[]{overall.ToString()};
        this.overall.Refresh();

        Sprite[] flagSprites = Resources.LoadAll<Sprite>("Flague");
        var nameFlag = "Flague_" + LanguagePopup.ShortLangToInt(LocalizationManager.currentLangId);
        var spriteFlag = flagSprites.SingleOrDefault(f => f.name == nameFlag);
        flag.sprite = spriteFlag;


        if (ModeManager.Instance.cars.Count() > 1)
        {
            pos.gameObject.SetActive(true);
            List<CarIE> cars = ModeManager.Instance.cars.OrderByDescending(x => x.GetDistance()).ToList();
            // The local player's place is found the same way, using IsLocalPlayer.
            var posit = cars.IndexOf(ModeManager.Instance.cars.Where(x => x.IsLocalPlayer()).First());
            SetPos(posit);
        }
        else if (pos != null)
        {
            pos.gameObject.SetActive(false);
        }
    }
}
