/*
 * Keeps one car's progress and customisation, and persists it in PlayerPrefs under the car's name
 * as a single string of semicolon-separated fields. Save writes the fields in a fixed order and
 * Load reads them back by position, so the two methods must change together. When no entry exists,
 * Load builds defaults instead and takes the bonuses from InGameTSVManager tables. GetModel turns
 * the digits in the name into a zero-based index for table lookups. IsAvailable checks the unlock
 * flag straight from the stored string without building a CarInfo.
 */
using UnityEngine;
using System.Text.RegularExpressions;

public class CarInfo
{
	/// <summary>
	/// PlayerPrefs key for this car; Load copies it from CarData.name.
	/// </summary>
	public string name;
	public int color;
	public int decal, decalColor;
	public int speed;
	public int steer;
	public int brake;
	public int races;
	public int lives;
	public int totalLives;
	public int extraTime;
	public int acceleration;
	public int nitro;
	public float nearMissBonus;
	public float speedingBonus;
	public float wrongWayBonus;
	public float displayDuration;
	/// <summary>
	/// One unlock flag per paint color and per decal of the car; Load sizes both arrays from the
	/// CarData arrays.
	/// </summary>
	public bool[] colors;
	public bool[] decals;
	public bool available;

    /// <summary>
    /// Splits the fields of the saved string; numbers and 0/1 flags never contain it.
    /// </summary>
    public static readonly char CAR_INFO_SEPARATOR = ';';

    public int GetModel()
    {
        int result = 0;

        // Example: "Car12" becomes "12", so the model is 11. A name without digits fails the
        // parse, leaves 0 and returns -1.
        string justNumbers = Regex.Replace(name, "[^0-9]", string.Empty);
        int.TryParse(justNumbers, out result);

        return result - 1;
    }

    public int GetMinOverall()
    {
        return InGameTSVManager.instance.GetMinOverallModel(GetModel());
    }

    public int GetModelID()
    {
        return InGameTSVManager.instance.GetIDModel(GetModel());
    }

    public void Save()
	{
        // Layout: fields 0–14 are fixed, then one 0/1 per color, one per decal, then acceleration
        // and nitro. With 3 colors and 2 decals, colors sit at 15–17, decals at 18–19,
        // acceleration at 20 and nitro at 21.
        string result = color.ToString();

        result += CAR_INFO_SEPARATOR;
		result += decal.ToString();

        result += CAR_INFO_SEPARATOR;
		result += decalColor.ToString();

        result += CAR_INFO_SEPARATOR;
		result += speed.ToString();

        result += CAR_INFO_SEPARATOR;
		result += steer.ToString();

        result += CAR_INFO_SEPARATOR;
		result += brake.ToString();

        result += CAR_INFO_SEPARATOR;
		result += races.ToString();

        result += CAR_INFO_SEPARATOR;
		result += lives.ToString();

        result += CAR_INFO_SEPARATOR;
        result += totalLives.ToString();

        result += CAR_INFO_SEPARATOR;
		result += extraTime.ToString();

        result += CAR_INFO_SEPARATOR;
		result += nearMissBonus.ToString();

        result += CAR_INFO_SEPARATOR;
		result += speedingBonus.ToString();

        result += CAR_INFO_SEPARATOR;
        result += wrongWayBonus.ToString();

        result += CAR_INFO_SEPARATOR;
        result += available ? "1" : "0";

        result += CAR_INFO_SEPARATOR;
        result += displayDuration.ToString();

        for (int i = 0; i < colors.Length; i++)
		{
            result += CAR_INFO_SEPARATOR;
			result += colors[i] ? "1" : "0";
		}

		for (int i = 0; i < decals.Length; i++)
		{
            result += CAR_INFO_SEPARATOR;
			result += decals[i] ? "1" : "0";
		}

        result += CAR_INFO_SEPARATOR;
		result += acceleration.ToString();

        result += CAR_INFO_SEPARATOR;
        result += nitro.ToString();

        PlayerPrefs.SetString(name, result);
	}

	public static CarInfo Load(CarsData.CarData carData)
	{
		CarInfo result = new CarInfo();
		result.name = carData.name;
		result.colors = new bool[carData.paintColors.Length];
		result.decals = new bool[carData.decals.Length];

		string pref = PlayerPrefs.GetString(carData.name, string.Empty);

        if (pref != string.Empty)
		{
			// Fields 0 to 14 are indexed without a length check, so a stored string needs at least
			// 15 fields.
			string[] properties = pref.Split(CAR_INFO_SEPARATOR);

			int.TryParse(properties[0], out result.color);
			int.TryParse(properties[1], out result.decal);
			int.TryParse(properties[2], out result.decalColor);
			int.TryParse(properties[3], out result.speed);
			int.TryParse(properties[4], out result.steer);
			int.TryParse(properties[5], out result.brake);
			int.TryParse(properties[6], out result.races);
			int.TryParse(properties[7], out result.lives);
            int.TryParse(properties[8], out result.totalLives);
            int.TryParse(properties[9], out result.extraTime);
			float.TryParse(properties[10], out result.nearMissBonus);
			float.TryParse(properties[11], out result.speedingBonus);
			float.TryParse(properties[12], out result.wrongWayBonus);

			int availableValue;
			int.TryParse(properties[13], out availableValue);
			result.available = availableValue == 1;

            float.TryParse(properties[14], out result.displayDuration);

            int colorCount = result.colors.Length;

            // Flags past the end of the stored string load as false, e.g. a car with 4 colors read
            // from a string that holds only 3 color flags.
            for (int i = 0; i < result.colors.Length; i++)
			{
				if (i < colorCount && i + 15 < properties.Length)
				{
					int temp;
					int.TryParse(properties[15 + i], out temp);
					result.colors[i] = temp == 1;
				}
				else
				{
					result.colors[i] = false;
				}
			}

			int decalCount = result.decals.Length;

			for (int i = 0; i < result.decals.Length; i++)
			{
				// Decal flags start after as many color slots as the car has now, matching Save's
				// order.
				if (i < decalCount && 15 + colorCount + i < properties.Length)
				{
					int temp;
					int.TryParse(properties[15 + colorCount + i], out temp);
					result.decals[i] = temp == 1;
				}
				else
				{
					result.decals[i] = false;
				}
			}

            // Reading past the end of the array throws IndexOutOfRangeException, which the catch
            // turns into 0, so strings that end before these two fields load them as 0.
            try
            {
                int.TryParse(properties[15 + colorCount + decalCount], out result.acceleration);
            }
            catch
            {
                result.acceleration = 0;
            }

            try
            {
                int.TryParse(properties[15 + colorCount + decalCount + 1], out result.nitro);
            }
            catch
            {
                result.nitro = 0;
            }
        }
		else
		{
			// No saved entry: every value starts at zero except totalLives, which starts at 1.
			result.color = 0;
			result.decal = 0;
			result.decalColor = 0;

			result.speed = 0;
			result.steer = 0;
			result.brake = 0;
			result.races = 0;
			result.lives = 0;
            result.totalLives = 1;
			result.extraTime = 0;

			result.nearMissBonus = InGameTSVManager.instance.GetCarNearMissScore(GarageController.selectedCarIndex);
			result.speedingBonus = InGameTSVManager.instance.GetCarSpeedingScore(GarageController.selectedCarIndex);
			result.wrongWayBonus = InGameTSVManager.instance.GetCarWrongWayScore(GarageController.selectedCarIndex);

			// Free cars start unlocked.
			result.available = carData.price == 0;
            result.displayDuration = 0;

            result.acceleration = 0;
            result.nitro = 0;

            // The first color and the first decal are owned from the start; the rest are locked.
            if (result.colors.Length > 0)
			{
				result.colors[0] = true;

				for (int i = 1; i < result.colors.Length; i++)
				{
					result.colors[i] = false;
				}
			}

			if (result.decals.Length > 0)
			{
				result.decals[0] = true;

				for (int i = 1; i < result.decals.Length; i++)
				{
					result.decals[i] = false;
				}
			}
		}

		return result;
	}

	public static bool IsAvailable(CarsData.CarData carData)
	{
		int availableValue = 0;

		string pref = PlayerPrefs.GetString(carData.name, string.Empty);

		// Field 13 is the available flag written by Save, and any value above 0 counts. Cars with
		// price 0 are available even without a saved entry.
		if (!string.IsNullOrEmpty(pref))
		{
			string[] properties = pref.Split(CAR_INFO_SEPARATOR);

			int.TryParse(properties[13], out availableValue);
		}

		return carData.price == 0 || availableValue > 0;
	}
}
