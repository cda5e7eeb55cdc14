/*
 * Pulses the object's local scale between its Awake scale and that scale times sizeMultiplier.
 * Each grow or shrink takes timeToResize (0.5 s), and the original scale is restored when the
 * object is disabled.
 */
using System;
using UnityEngine;

public class Pulsing : MonoBehaviour
{

    [NonSerialized]
    public Vector3 minSize;
    [NonSerialized]
    public Vector3 maxSize;
    [NonSerialized]
    public float sizeMultiplier = 1.2f;

    private float time;
    private float timeToResize = 0.5f;

    private bool growUp = true;

    private void OnDisable()
    {       
        transform.localScale = minSize;
    }

    private void Awake()
    {
        minSize = transform.localScale;
        // The maximum is computed once here, so changing sizeMultiplier later has no effect.
        // Example: scale (1,1,1) gives a maximum of (1.2,1.2,1.2).
        maxSize = minSize*sizeMultiplier;
    }

    void Update()
    {
        time += Time.deltaTime;

        if(growUp)
        {
            // At the end of each phase the scale snaps to its limit and the direction flips, so
            // drift from frame timing does not build up.
            if(time >= timeToResize)
            {
                time = 0;
                growUp = !growUp;
                transform.localScale = maxSize;
            }
            else
            {
                // Linear step: growing from 1 to 1.2, at time 0.25 x = 1 + 0.2 * 0.5 = 1.1.
                float newX = minSize.x + (maxSize.x - minSize.x) * (time / timeToResize);
                float newY = minSize.y + (maxSize.y - minSize.y) * (time / timeToResize);
                float newZ = minSize.z + (maxSize.z - minSize.z) * (time / timeToResize);
                transform.localScale = new Vector3(newX, newY, newZ);
            }
        }
        else
        {
            if(time >= timeToResize)
            {
                time = 0;
                growUp = !growUp;
                transform.localScale = minSize;
            }
            else
            {
                float newX = maxSize.x - (maxSize.x - minSize.x) * (time / timeToResize);
                float newY = maxSize.y - (maxSize.y - minSize.y) * (time / timeToResize);
                float newZ = maxSize.z - (maxSize.z - minSize.z) * (time / timeToResize);
                transform.localScale = new Vector3(newX, newY, newZ);
            }
        }
    }
}
