/*
 * Pulses a red and a blue light every frame by writing a sine-based alpha into each material's
 * _TintColor. Blue is offset by π, so one brightens while the other dims, with one cycle about
 * every 0.9 seconds.
 */
using System;
using UnityEngine;

public class PoliceLightsFlaresAnim : MonoBehaviour
{

    void Start()
    {

    }
    public Renderer policeRed;
    public Renderer policeBlue;
    [Range(0f, 1f)]
    public float redAlpha = 0.5f;
    [Range(0f, 1f)]
    public float blueAlpha = 0.5f;

    // Update is called once per frame
    void Update()
    {
        // The result lies between -1 and 1 and replaces the Inspector Range value on every frame.
        redAlpha = Mathf.Sin(2 * Mathf.PI + 7 * Time.timeSinceLevelLoad);
        blueAlpha = Mathf.Sin(1 * Mathf.PI + 7 * Time.timeSinceLevelLoad);
        policeRed.material.SetColor("_TintColor", new Color(1f, 0f, 0f, redAlpha));
        policeBlue.material.SetColor("_TintColor", new Color(0f, 0f, 1f, blueAlpha));
    }
}
