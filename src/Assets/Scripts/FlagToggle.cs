/*
 * Shows one promo flag out of the first three objects. Its index matches the FlagType value.
 */
using UnityEngine;

public class FlagToggle : MonoBehaviour
{
    public enum FlagType { DOUBLE, BEST_OFFER, MOST_POPULAR, NONE }

    [SerializeField] private GameObject[] _Flags;
    [SerializeField] private FlagType _Flag;

    private void Awake()
    {
        if (_Flags.Length != 3)
        {
            return;
        }
    }

    public void SetFlag(FlagType flag)
    {
        var flagIndex = (int)flag;
        // NONE has value 3, which matches no index, so all flags are hidden; _Flags needs at least
        // three entries.
        for (int i = 0; i < 3; i++)
        {
            _Flags[i].SetActive(flagIndex == i);
        }
    }
}
