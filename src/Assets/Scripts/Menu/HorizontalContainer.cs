/*
 * Lays out child elements in a row in both edit and play mode, either centred on the container or
 * running right from it. Refresh lets each element re-measure itself, collects the current
 * children and places them with a running x cursor kept in maxSizeX. It then calls the shop's
 * initItem hook if one is set. Each element reports a size and offset, which text-mesh elements
 * take from their rendered bounds.
 */
using UnityEngine;

/// <summary>
/// Create container for element on horizontal order.
/// </summary>
[ExecuteInEditMode]
public class HorizontalContainer : MonoBehaviour
{
	public enum AlignmentHorizontalContainer
	{
		center = 0,
		left = 1
	}

    public float margin;
    public HorizontalContainerElement[] elements;
    public float maxSizeX;
    public AlignmentHorizontalContainer alignment;

    public bool RefreshUpdate;

    void OnEnable()
    {
        Refresh();
    }

    void Update()
    {
        if (RefreshUpdate)
        {
            Refresh();
        }
    }

    public void Refresh()
    {
        foreach (HorizontalContainerElement element in elements)
        {
            element.Init();
        }

        maxSizeX = 0;

        // The array is collected again from the children on every call, so the inspector list only
        // supplies the Init calls above.
        elements = transform.GetComponentsInChildren<HorizontalContainerElement>();

        if (alignment == AlignmentHorizontalContainer.center)
        {
            Center();
        }
        else if (alignment == AlignmentHorizontalContainer.left)
        {
            Left();
        }

        if (ShopControllerNew.initItem != null)
        {
            ShopControllerNew.initItem();
        }
    }

    void Left()
    {
        maxSizeX = 0;
        int totalElements = 0;

        foreach (HorizontalContainerElement element in elements)
        {
            if (totalElements > 0)
            {
                // Each element but the first advances the cursor by its scaled width plus margin
                // minus twice its offset. It is then placed and advances the cursor again by width
                // plus margin.
                maxSizeX += element.size.x * element.gameObject.transform.localScale.x + margin - element.offset.x * 2;
            }

            float positionX = maxSizeX * element.gameObject.transform.localScale.x;
            element.gameObject.transform.localPosition = new Vector3(positionX, element.gameObject.transform.localPosition.y, element.gameObject.transform.localPosition.z);
            maxSizeX += element.size.x * element.gameObject.transform.localScale.x + margin;
            totalElements++;
        }
    }

    void Center()
    {
        foreach (HorizontalContainerElement element in elements)
        {
            element.Init();

            // The first pass starts the cursor at minus half the total width. For example, two
            // width-2 elements with scale 1, margin 0 and offset 0 start it at -2 and are placed
            // at -1 and 1.
            maxSizeX -= (element.size.x * element.gameObject.transform.localScale.x + margin) / 2.0f;
        }

        foreach (HorizontalContainerElement element in elements)
        {
            maxSizeX += element.size.x * element.gameObject.transform.localScale.x/ 2.0f + margin - element.offset.x;
            float positionX = maxSizeX * element.gameObject.transform.localScale.x;
            element.gameObject.transform.localPosition = new Vector3(positionX, element.gameObject.transform.localPosition.y, element.gameObject.transform.localPosition.z);
            maxSizeX += element.size.x * element.gameObject.transform.localScale.x / 2.0f + margin + element.offset.x;
        }
    }

    void OnDrawGizmos()
    {
        Refresh();
    }
}

[System.Serializable]
public class HorizontalContainerElement : MonoBehaviour
{
    public Vector2 size;
    public Vector3 offset = Vector3.zero;
    public bool textMesh;
    private TextMesh textMeshComponent;

    void Update()
    {
    }

    void OnEnable()
    {
        Init();
    }

    public void Init()
    {
        if (textMesh)
        {
            textMeshComponent = GetComponent<TextMesh>();

            if (textMeshComponent.anchor == TextAnchor.MiddleLeft)
            {
                 // Offset is taken from the size left by the previous Init, because size is
                 // re-measured from the renderer only afterwards.
                 offset = new Vector3(size.x / 2, 0);
            }
            
            size.x = GetComponent<MeshRenderer>().bounds.size.x;
            size.y = GetComponent<MeshRenderer>().bounds.size.y;
        }
    }

    void OnDrawGizmos()
    {
        Init();
        Gizmos.DrawWireCube(transform.position + offset, size);
    }
}
