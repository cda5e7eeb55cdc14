// Stand-in for Unity's UnityEngine.LayerMask (engine code, not available here): layer names from a fixed table, masks as bits.
namespace UnityEngine
{
    [System.Serializable]
    public struct LayerMask
    {
        // Unity's built-in layers, then the layers the game's code names (from 8 on, as a project's user layers).
        private static readonly string[] names = BuildNames();

        private static string[] BuildNames()
        {
            string[] table = new string[32];
            for (int i = 0; i < table.Length; i++)
                table[i] = "";
            table[0] = "Default";
            table[1] = "TransparentFX";
            table[2] = "Ignore Raycast";
            table[4] = "Water";
            table[5] = "UI";
            table[8] = "Car";
            table[9] = "PlayerCar";
            table[10] = "TrafficCar";
            table[11] = "CarIACollider";
            for (int i = 1; i <= 14; i++)
                table[11 + i] = "CarAI" + i;
            return table;
        }

        private int m_Mask;

        public int value
        {
            get { return m_Mask; }
            set { m_Mask = value; }
        }

        public static implicit operator int(LayerMask mask)
        {
            return mask.m_Mask;
        }

        public static implicit operator LayerMask(int intVal)
        {
            LayerMask mask;
            mask.m_Mask = intVal;
            return mask;
        }

        // -1 for a name that is not in the table, as Unity.
        public static int NameToLayer(string layerName)
        {
            if (string.IsNullOrEmpty(layerName))
                return -1;
            for (int i = 0; i < names.Length; i++)
            {
                if (names[i] == layerName)
                    return i;
            }
            return -1;
        }

        // "" for an unnamed or out-of-range layer, as Unity.
        public static string LayerToName(int layer)
        {
            if (layer < 0 || layer >= names.Length)
                return "";
            return names[layer];
        }

        // Unknown names are left out, as Unity.
        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            if (layerNames == null)
                return 0;
            foreach (string layerName in layerNames)
            {
                int layer = NameToLayer(layerName);
                if (layer != -1)
                    mask |= 1 << layer;
            }
            return mask;
        }
    }
}
