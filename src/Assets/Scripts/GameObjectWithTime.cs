/*
 * Pairs an object with a delay in seconds. The two object controllers pass each delay to Invoke.
 */
using UnityEngine;

[System.Serializable]
public class GameObjectWithTime
{
    public GameObject gameObject;
    public float time;
}
