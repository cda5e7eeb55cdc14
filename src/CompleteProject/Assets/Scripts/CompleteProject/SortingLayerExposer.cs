/*
 * Copies the configured sorting layer name and order onto the object's MeshRenderer each time it
 * is enabled, in edit mode as well.
 */
using UnityEngine;

[ExecuteInEditMode]
public class SortingLayerExposer : MonoBehaviour
{
    public int SortingOrder = 0;
    public string SortingLayerName = "Default";


    void OnEnable()
    {
        if (gameObject.GetComponent<MeshRenderer>() != null)
        {
            gameObject.GetComponent<MeshRenderer>().sortingLayerName = SortingLayerName;
            gameObject.GetComponent<MeshRenderer>().sortingOrder = SortingOrder;
        }
    }

}
