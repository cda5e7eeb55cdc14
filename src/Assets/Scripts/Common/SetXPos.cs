/*
 * Every frame moves posToChange to this object's world x, keeping its y and z.
 */
using UnityEngine;

public class SetXPos : MonoBehaviour
{
    [SerializeField]
    private Transform posToChange;

    private void Update()
    {
        var cameraPos = posToChange.position;
        cameraPos.x = transform.position.x;
        posToChange.position = cameraPos;
    }
}
