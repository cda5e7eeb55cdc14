/*
 * Holds the inspector list of car definitions in a persistent singleton. Once GenerateCarArray has
 * run, it also holds the matching CarInfo for each car in the static carsInfo. GenerateCarArray
 * first reorders the cars and overwrites their prices from InGameTSVManager, then loads each car's
 * saved state. The static properties answer unlock questions from carsInfo and require that call
 * first. Context-menu functions fill per-car decal arrays in the editor, and Decal applies its
 * texture to a material.
 */
using UnityEngine;
using System;
using System.Linq;

public class CarsData : MonoBehaviour
{
    public static CarsData instance = null;

    public static CarInfo[] carsInfo;

    private static bool _Initialized;

    public CarsData.CarData[] cars;

    [Serializable]
    public class CarData
    {
        public UnityEngine.Sprite carSprite;

        public UnityEngine.Color[] paintColors;
        public UnityEngine.Color[] specularColors;

        public int[] decalsOrder;

        public Decal[] decals;
        public UnityEngine.Color[] decalsColors;

        public string displayName = "Ubercar T500";

        public Gear[] gears;

        public int[] upgradeCounts = new int[3];
        public int[] upgradePrice = new int[3];

        public BreakController brakeController;
        public float rotTimeLR = 0.15f;
        public float rotTimeF = 0.25f;
        public float rotTimeB = 0.1f;
        public float maxRotLR = 2f;
        public float maxCarRot = 4f;
        public float maxRotFB = 2f;

        public float turnSpeed;

        public int price;
        public string name;

        /// <summary>
        /// Marked NonSerialized, so Unity does not save them with the asset.
        /// </summary>
        [NonSerialized] public int maxSpeed;
        [NonSerialized] public int braking;
        [NonSerialized] public int steering;
    }

    public Decal[] Decals;


    void Awake()
    {
        instance = this;

        // Survives scene loads; the last CarsData to wake becomes instance.
        DontDestroyOnLoad(gameObject);
    }

    public void GenerateCarArray()
    {
        ReorderCarsData();

        // carsInfo holds one entry fewer than cars, so the last car after reordering gets no
        // CarInfo. For the rest, carsInfo[i] belongs to cars[i].
        carsInfo = new CarInfo[cars.Length - 1];

        for (int i = 0; i < carsInfo.Length; i++)
        {
            carsInfo[i] = CarInfo.Load(instance.cars[i]);
        }

        _Initialized = true;
    }

    void ReorderCarsData()
    {
        CarsData.CarData[] cars = new CarsData.CarData[instance.cars.Length];

        for (int i = 0; i < instance.cars.Length; i++)
        {
            // Slot i takes the car whose inspector index is GetCarModel(i); e.g. GetCarModel(0)
            // returning 3 puts the fourth listed car first. Prices are then set by the new
            // position.
            cars[i] = instance.cars[InGameTSVManager.instance.GetCarModel(i)];
        }

        for (int i = 0; i < cars.Length; i++)
        {
            cars[i].price = InGameTSVManager.instance.GetCarPrice(i);
        }

        instance.cars = cars;
    }

    #region car data utilities
    public static bool IsInitialized { get { return _Initialized; } }

    public static bool HasAll
    {
        // True when no car is locked, including when the array is empty.
        get { return !carsInfo.Any(ci => !ci.available); }
    }

    public static int HighestUnlocked
    {
        get
        {
            for (int i = carsInfo.Length - 1; i >= 0; i--)
            {
                if (carsInfo[i].available)
                {
                    return i;
                }
            }
            return -1;
        }
    }

    public static int HighestNotUnlocked
    {
        get
        {
            for (int i = carsInfo.Length - 1; i >= 0; i--)
            {
                if (!carsInfo[i].available)
                {
                    return i;
                }
            }
            return -1;
        }
    }

    public static int NextNotUnlocked
    {
        // Example with 5 cars: a highest unlocked index of 2 gives 3. When the last car is
        // unlocked, it falls back to the highest locked index, or to -1 if all cars are owned.
        // With no car unlocked it gives 0.
        get { return HighestUnlocked < carsInfo.Length - 1 ? HighestUnlocked + 1 : HighestNotUnlocked; }
    }

    public static int OwnedCarsCount
    {
        get
        {
            int count = 0;
            foreach (var ci in carsInfo)
            {
                if (ci.available)
                    count++;
            }
            return count;
        }
    }

    #endregion

    #region Editor functions 
    [ExecuteInEditMode]
    [ContextMenu("Blend Decals")]
    void BlendDecals()
    {
        foreach (var car in cars)
        {
            for (int i = 0; i < car.decalsColors.Length; i++)
            {
                // Sets every decal color's alpha to half.
                car.decalsColors[i].a = 0.5f;
            }
        }
    }

    [ExecuteInEditMode]
    [ContextMenu("Fill Decals")]
    void FillDecals()
    {
        foreach (var car in cars)
        {
            car.decals = new Decal[car.decalsOrder.Length];
            for (int i = 0; i < car.decalsOrder.Length; i++)
            {
                // decalsOrder holds indices into the shared Decals array.
                car.decals[i] = Decals[car.decalsOrder[i]];
            }
        }
    }

    [ExecuteInEditMode]
    [ContextMenu("Decals -> Car decals")]
    void CopyDecals()
    {
        foreach (var car in cars)
        {
            // Every car gets a reference to the same array, so editing one car's decals edits them
            // all.
            car.decals = Decals;
        }
    }
    #endregion
}


[System.Serializable]
public class Decal
{
    public Texture DecalTexture;
    public Sprite DecalIcon;
    public int Price;
    public Vector2 pos;

    public void ApplyDecal(Material material)
    {
        // The material's shader must have a _Decal texture property.
        material.SetTexture("_Decal", DecalTexture);
    }

    public void ChangeIcon(SpriteRenderer sprite)
    {
        sprite.sprite = DecalIcon;
    }
}
