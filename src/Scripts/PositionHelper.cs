/*
 * Draws an editor gizmo cross through the object's position in gridColor. It is drawn only when
 * the selected type is cross.
 */
using UnityEngine;



public class PositionHelper : MonoBehaviour
{
    public PositionHelperType type;
    public Vector2 boundsSize;

    public bool onlySelected;

    public float crossLineLength = 500;
    public Color gridColor = Color.red;

    void OnDrawGizmosSelected()
    {
        Draw();
    }

    /// <summary>
    /// With onlySelected set, the cross is drawn only while the object is selected.
    /// </summary>
    void OnDrawGizmos()
    {
        if (!onlySelected) Draw();
    }

    public void Draw()
    {
        Gizmos.color = gridColor;
        if (type == PositionHelperType.cross)
        {
            // Each line extends crossLineLength to both sides, so with the default of 500 it spans
            // 1000 units.
            Gizmos.DrawLine(transform.position - new Vector3(crossLineLength, 0, 0), transform.position + new Vector3(crossLineLength, 0, 0));
            Gizmos.DrawLine(transform.position - new Vector3(0, crossLineLength, 0), transform.position + new Vector3(0, crossLineLength, 0));
        }
    }

}
