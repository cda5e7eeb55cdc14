/*
 * Each frame, copies this object's world x, moved 2 units inward, into either _CutoffXMin or
 * _CutoffXMax on every listed material, depending on cutOffBorder.
 */
using UnityEngine;

public class SetDailyRewardCutOffBorders : MonoBehaviour
{
    public Material[] materials;
    public CutOffBorder cutOffBorder;

    void Update()
    {
        switch (cutOffBorder)
        {
            case CutOffBorder.Min:
                for (int i = 0; i < materials.Length; i++)
                {
                    materials[i].SetFloat("_CutoffXMin", transform.position.x + 2f);
                }
                break;
            case CutOffBorder.Max:
                for (int i = 0; i < materials.Length; i++)
                {
                    materials[i].SetFloat("_CutoffXMax", transform.position.x - 2f);
                }
                break;
        }
    }
}
