/*
 * Waits until the end of the first frame, then gives the mesh's material a random color of any hue
 * and saturation, with brightness between 0.3 and 1.
 */
using UnityEngine;
using System.Collections;

public class ChangeColor : MonoBehaviour
{
    [SerializeField]
    private MeshRenderer _Mesh;

    IEnumerator Start()
    {
        yield return new WaitForEndOfFrame();
        _Mesh.material.color = Random.ColorHSV(0f, 1f, 0f, 1f, 0.3f, 1f);
    }
}
