using LoggerGame;
using LUTSystem;
using UnityEngine;

public static partial class Scenes
{
    // The boot scene (build index 0): Loader, which loads "MainMenu" itself, and the managers that it and the menu need
    // before MainMenu exists; each of them marks itself DontDestroyOnLoad in Awake.
    static void BuildBoot()
    {
        Loader loader = MenuKit.Add<Loader>("Loader");
        loader.wheelObject = MenuKit.Text("Wheel", loader.transform, "");
        loader.pp = MenuKit.Obj("PrivacyPolicy", loader.transform, false);
        MenuKit.Text("Text", loader.pp.transform, "We use your data for ads and analytics. Read our privacy policy.");
        MenuKit.Tappable(MenuKit.Text("PPPlay", loader.pp.transform, "PLAY"), loader, "PPPlay");

        MenuKit.Add<InGameTSVManager>("InGameTSVManager");
        BuildCarsData(MenuKit.Add<CarsData>("CarsData"));
        MenuKit.Add<ShopManager>("ShopManager");
        SoundManager sound = MenuKit.Add<SoundManager>("SoundManager");
        sound.gamePlayMusicAudioClips = new AudioClip[3];
        sound.overtakeSounds = new AudioClip[3];
        sound.sharpTurnSounds = new AudioClip[2];
        // the mix levels (0 to 2), each at full
        foreach (System.Reflection.FieldInfo level in typeof(SoundManager).GetFields())
        {
            if (level.FieldType == typeof(float) && level.Name.EndsWith("Volume"))
            {
                level.SetValue(sound, 1f);
            }
        }
        MenuKit.Add<TimeManager>("TimeManager");
        SpriteManager sprites = MenuKit.Add<SpriteManager>("SpriteManager");
        sprites.softSprite = new Sprite[3];
        sprites.hardSprite = new Sprite[3];
        MenuKit.Add<Notifications>("Notifications");
        MenuKit.Add<AnalyticsManager>("AnalyticsManager");
        GPSManager gps = MenuKit.Add<GPSManager>("GPSManager");
        gps.gameObject.AddComponent<AvatarsCache>();
        MenuKit.Add<Logger>("Logger");
        MenuKit.Add<SceneLUT>("SceneLUT");
        ShaderGlobalVariable shader = MenuKit.Add<ShaderGlobalVariable>("ShaderGlobalVariable");
        shader.transparent = "_AlphaTransparent";

        // The rater's two windows, hidden until the rater shows one.
        RaterManager rater = MenuKit.Add<RaterManager>("RaterManager");
        rater.raterWindowOld = MenuKit.Add<RaterWindow>("RaterWindow", rater.transform, false);
        rater.raterWindowNew = MenuKit.Add<NewRaterWindow>("NewRaterWindow", rater.transform, false);
        foreach (string answer in new[] { "RateHigh", "RateLow", "RateLater" })
        {
            MenuKit.Button(answer, rater.raterWindowOld.transform, rater.raterWindowOld, answer);
        }
        BuildRaterWindow(rater.raterWindowNew);
    }

    // The bikes in the order of the tables (index = motorcycles ID), the police bike last.
    static void BuildCarsData(CarsData data)
    {
        string[] names = { "Car1", "Car2", "Car3", "Car4", "Police" };
        string[] displayNames = { "Scout 125", "Falcon 250", "Raptor 600", "Titan 1000", "Police" };
        data.cars = new CarsData.CarData[names.Length];
        for (int i = 0; i < names.Length; i++)
        {
            var car = new CarsData.CarData();
            car.name = names[i];
            car.displayName = displayNames[i];
            car.gears = new Gear[5];
            for (int g = 0; g < car.gears.Length; g++)
            {
                car.gears[g] = new Gear { curve = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 1f)), minRPM = 1000f, maxRPM = 5000f };
            }
            car.brakeController = new BreakController { curve = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 1f)) };
            car.paintColors = new[] { Color.white, Color.red, Color.blue, new Color(0f, 1f, 0f), Color.yellow, Color.black };
            car.specularColors = new[] { Color.white, Color.white, Color.white, Color.white, Color.white, Color.white };
            // no decal (free) and a stripe bought with coins; the decal colours are free
            car.decals = new[] { new Decal(), new Decal { DecalTexture = new Texture2D(64, 64), Price = 300 } };
            car.decalsOrder = new[] { 0, 1 };
            car.decalsColors = new[] { Color.white, Color.black };
            data.cars[i] = car;
        }
    }

    // Small helpers for the builders of boot and menu.
    internal static partial class MenuKit
    {
        public static GameObject Obj(string name, Transform parent = null, bool active = true)
        {
            var go = new GameObject(name);
            if (parent != null)
            {
                go.transform.SetParent(parent, false);
            }
            go.SetActive(active);
            return go;
        }

        public static T Add<T>(string name, Transform parent = null, bool active = true) where T : Component
        {
            return Obj(name, parent, active).AddComponent<T>();
        }

        // An object with a TextMesh showing text.
        public static GameObject Text(string name, Transform parent, string text, bool active = true)
        {
            GameObject go = Obj(name, parent, active);
            go.AddComponent<MeshRenderer>();
            go.AddComponent<TextMesh>().text = text;
            return go;
        }

        // Sets a private [SerializeField] field, as the inspector does.
        public static void Set(object target, string field, object value)
        {
            System.Type t = target.GetType();
            System.Reflection.FieldInfo f = null;
            for (; f == null && t != null; t = t.BaseType)
            {
                f = t.GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic);
            }
            if (f == null)
            {
                throw new System.ArgumentException("no field " + field + " on " + target.GetType().Name);
            }
            f.SetValue(target, value);
        }

        // The layer of the interface camera, whose touch managers cast rays on it.
        public const int UiLayer = 5;
        static int slot;

        public static void ResetSlots()
        {
            slot = 0;
        }

        // A GameButton that calls control's method by name when tapped: a collider of its own place in the camera's view.
        public static GameObject Button(string name, Transform parent, MonoBehaviour control, string method, bool active = true)
        {
            GameObject go = Obj(name, parent, active);
            Tappable(go, control, method);
            return go;
        }

        public static void Tappable(GameObject go, MonoBehaviour control, string method)
        {
            go.layer = UiLayer;
            go.transform.position = new Vector3(-8.5f + (slot % 34) * 0.5f, 4.5f - (slot / 34) * 0.5f, 0f);
            slot++;
            go.AddComponent<BoxCollider>().size = new Vector3(0.4f, 0.4f, 0.4f);
            GameButton button = go.AddComponent<GameButton>();
            button.control = control;
            button.methodName = method;
        }

        public static TextMesh Mesh(string name, Transform parent, string text = "", bool active = true)
        {
            return Text(name, parent, text, active).GetComponent<TextMesh>();
        }
    }
}
