/*
 * Builds one named analytics event and sends it to Unity Analytics, Firebase or both. Callers add
 * parameters first; many of them read live game, shop or saved state and are stored as strings.
 * The event name reaches whichever sender is called, and sendParametersPlatform only decides which
 * of them also gets the parameters. Each parameter name can be added once, since Dictionary.Add
 * throws on a repeated key.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Firebase.Analytics;

public class EventsAnalytics
{
    public enum PlatformType
    {
        UnityAnalytics,
        FirebaseAnalytics,
        AllAnalytics,
    }

    /// <summary>
    /// Values stay objects here: Firebase gets each one through ToString, and Unity gets the
    /// dictionary as it is.
    /// </summary>
    private Dictionary<string, object> parameters = new Dictionary<string, object>();
    private EventsAnalytics.PlatformType sendParametersPlatform = EventsAnalytics.PlatformType.AllAnalytics;
    private string eventName;

    public EventsAnalytics(string name, EventsAnalytics.PlatformType sendParametersPlatform = EventsAnalytics.PlatformType.AllAnalytics)
    {
        this.eventName = name;
        this.sendParametersPlatform = sendParametersPlatform;
    }

    public void AddParameter(string name, object value)
    {
        this.parameters.Add(name, value);
    }

    public void AddCrashParameter(string name)
    {
        // Reports the crash counter plus one, e.g. 2 stored crashes give "3".
        this.parameters.Add(name, (GameController.instance.crashes + 1).ToString());
    }

    public void AddNearMissParameter(string name)
    {
        this.parameters.Add(name, (ModeManager.Instance.objectivesController.nearMissCount + 1).ToString());
    }

    public void AddSoftParameter(string name)
    {
        this.parameters.Add(name, ShopManager.instance.GetMoney(ShopManager.CurrencyType.soft).ToString());
    }

    public void AddHardParameter(string name)
    {
        this.parameters.Add(name, ShopManager.instance.GetMoney(ShopManager.CurrencyType.hard).ToString());
    }

    public void AddLast3Game(string name)
    {
        // The value is the wonLast3game result, a semicolon, then the loseLast3game result.
        this.parameters.Add(name, AnalyticsManager.wonLast3game() + ";" + AnalyticsManager.loseLast3game());
    }

    public void AddMaxStageParameter(string name)
    {
        int startValue = 0;
        int maxUnlockStage = 0;
        // Starts from the cached maxUnlockStage and walks forward while a stageN key exists, since
        // a missing key reads as -1. Example: cached 3, with stage3 and stage4 saved and stage5
        // absent, gives 5, which is written back. The key is rewritten only when the value moved.
        startValue = maxUnlockStage = PlayerPrefs.GetInt("maxUnlockStage", 0);
        while (PlayerPrefs.GetInt("stage" + maxUnlockStage, -1) > -1)
        {
            maxUnlockStage++;
        }
        if (startValue != maxUnlockStage)
        {
            PlayerPrefs.SetInt("maxUnlockStage", maxUnlockStage);
        }
        this.parameters.Add(name, maxUnlockStage.ToString());
    }

    public void AddBestCarParameter(string name)
    {
        // Picks the available car with the highest GetMinOverall and reports its model ID.
        int carId = CarsData.carsInfo.Where(x => x.available == true).OrderByDescending(x => x.GetMinOverall()).FirstOrDefault().GetModelID();
        this.parameters.Add(name, carId.ToString());
    }

    public void AddBestOverallCar(string name)
    {
        int bestOverall = 0;
        // Keeps the highest overall among available cars. It stays 0 when no car is available and
        // is added as an int rather than a string.
        CarsData.CarData[] cars = CarsData.instance.cars.Where((CarsData.CarData x) => CarInfo.Load(x).available == true).ToArray();
        for (int i = 0; i < cars.Length; i++)
        {
            CarInfo info = CarInfo.Load(cars[i]);
            var ov = GarageController.GetOverall(info.speed, info.acceleration, info.brake, info.steer, info.nitro);
            if (bestOverall <= ov)
            {
                bestOverall = ov;
            }
        }
        this.parameters.Add(name, bestOverall);
    }

    public void AddTargetCarID(string name)
    {
        // Reads the saved car index, 0 when unset, clamped to 0 through carsInfo.Length.
        this.parameters.Add(name, Mathf.Clamp(PlayerPrefs.GetInt("car"), 0, CarsData.carsInfo.Length));
    }

    public void AddTargetCarOverall(string name)
    {
        var carID = Mathf.Clamp(PlayerPrefs.GetInt("car"), 0, CarsData.carsInfo.Length);
        // The same clamped index picks the car whose stored stats give the reported overall.
        var info = CarInfo.Load(CarsData.instance.cars[carID]);
        var ov = GarageController.GetOverall(info.speed, info.acceleration, info.brake, info.steer, info.nitro);
        this.parameters.Add(name, ov);
    }

    public void AddCountPurchase(string name)
    {
        this.parameters.Add(name, ShopControllerNew.GetCountPurchese().ToString());
    }

    public void AddVipLevel(string name)
    {
        this.parameters.Add(name, InGameTSVManager.instance.GetVipModeLevelCap().id_vip.ToString());
    }

    public void AddRewardedCountParameter(string name)
    {
        this.parameters.Add(name, Global.RewardedCount.ToString());
    }

    public void SendUnityAnalytics(bool log = true)
    {
        // Parameters go only when the platform is AllAnalytics or UnityAnalytics; otherwise the
        // event is sent with null parameters.
        UnityEngine.Analytics.Analytics.CustomEvent(this.eventName, this.sendParametersPlatform == EventsAnalytics.PlatformType.AllAnalytics || this.sendParametersPlatform == EventsAnalytics.PlatformType.UnityAnalytics ? this.parameters : null);
        if (!log)
            return;
        this.LogConsole(EventsAnalytics.PlatformType.UnityAnalytics);
    }

    public void SendFirabase(bool log = true)
    {
        // The list stays empty unless parameters are meant for Firebase, so LogEvent then carries
        // the name alone.
        List<Firebase.Analytics.Parameter> parameterList = new List<Parameter>();
        if (this.sendParametersPlatform == EventsAnalytics.PlatformType.AllAnalytics || this.sendParametersPlatform == EventsAnalytics.PlatformType.FirebaseAnalytics)
        {
            foreach (KeyValuePair<string, object> parameter in this.parameters)
            {
                parameterList.Add(new Firebase.Analytics.Parameter(parameter.Key, parameter.Value.ToString()));
            }
        }
        FirebaseAnalytics.LogEvent(eventName, parameterList.ToArray());
        if (!log)
            return;
        this.LogConsole(EventsAnalytics.PlatformType.FirebaseAnalytics);
    }

    public void SendAll()
    {
        // Both senders are told not to log, so one AllAnalytics log entry covers the pair.
        this.SendUnityAnalytics(false);
        this.SendFirabase(false);
        LogConsole(EventsAnalytics.PlatformType.AllAnalytics);
    }

    private void LogConsole(EventsAnalytics.PlatformType type)
    {
        // The message is TAG plus the platform tag or tags; default and AllAnalytics add both the
        // Unity and the Firebase tag.
        string message = AnalyticsManager.TAG;
        switch (type)
        {
            case EventsAnalytics.PlatformType.AllAnalytics:
            default:
                message += AnalyticsManager.TAGUNITY;
                message += AnalyticsManager.TAGFIREBASE;
                break;
            case EventsAnalytics.PlatformType.FirebaseAnalytics:
                message += AnalyticsManager.TAGFIREBASE;
                break;
            case EventsAnalytics.PlatformType.UnityAnalytics:
                message += AnalyticsManager.TAGUNITY;
                break;
        }
        string paramsList = string.Empty;
        if (this.parameters.Count > 0)
        {
            // Example: a parameter coins with value 50 becomes " Parameters: coins: 50;".
            paramsList += " Parameters: ";
            foreach (KeyValuePair<string, object> keyValuePair in this.parameters)
                paramsList = paramsList + keyValuePair.Key + ": " + keyValuePair.Value.ToString() + ";";
        }
    }
}
