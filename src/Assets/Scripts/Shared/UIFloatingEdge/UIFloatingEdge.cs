/*
 * Pins a world-space UI object to a point on the UI camera's viewport (a corner, a side centre and
 * so on) and keeps the offset that Save recorded; it can also scale the object with the viewport
 * width. Save stores the margin between the current position and the anchor point and, with
 * autoScaling, the world width of the top edge and the object's scale. setPos later adds that
 * margin, multiplied by the ratio of the current width to the saved width, to the anchor point.
 * Start places the object once, and Update repeats this only when updateAllowed is on and
 * onlyStart is off.
 */
using UnityEngine;

public class UIFloatingEdge : MonoBehaviour {
    [SerializeField]
    public UIFloatSide side;

    [HideInInspector]
    [SerializeField]
    Vector3 sideVector;

    [SerializeField]
    public Camera CameraUI;

    [HideInInspector]
    [SerializeField]
    Vector2 saveNargin;

    [HideInInspector]
    [SerializeField]
    Vector3 point;

    [SerializeField]
    public bool onlyStart;

    [SerializeField]
    public bool localPos;

    [HideInInspector]
    [SerializeField]
    private float defaultScale;

    [HideInInspector]
    [SerializeField]
    private Vector3 localScaleDefault;

    [Header ("Scale:")]
    [SerializeField]
    private bool autoScaling;
    [SerializeField]
    private bool updateAllowed;

    /// <summary>
    /// These choose which axes auto-scaling changes; an axis that is off keeps its current local
    /// scale.
    /// </summary>
    [SerializeField]
    private bool x = true;
    [SerializeField]
    private bool y = true;

    [HideInInspector]
    [SerializeField]
    private bool editMode = true;

    public bool isEditMode () {
        return editMode;
    }

    public void setEditMode (bool on) {
        editMode = on;
    }

    private void Awake () {

        editMode = false;
    }

    void Start () {
        if (CameraUI == null) {
            CameraUI = GameObject.FindGameObjectWithTag ("MainCameraUI").GetComponent<Camera> ();
        }

        if (!CameraUI) {
            return;
        }

        sideVector = GetEdge (side);

        setPos ();
    }

    public void Save () {

        if (!CameraUI) {
            return;
        }

        sideVector = GetEdge (side);

        point = CameraUI.ViewportToWorldPoint (sideVector);
        // The anchor's z is zeroed, so the margin's z is the object's own z; setPos uses only x
        // and y.
        saveNargin = transform.position - new Vector3 (point.x, point.y, 0);

        editMode = false;

        if (autoScaling) {
            defaultScale = Vector3.Distance (CameraUI.ViewportToWorldPoint (GetEdge (UIFloatSide.RightUp)), CameraUI.ViewportToWorldPoint (GetEdge (UIFloatSide.LeftUp)));
            localScaleDefault = transform.lossyScale;
        }
    }

    void Update () {
        if (!CameraUI || onlyStart || !updateAllowed) {
            return;
        }
        sideVector = GetEdge (side);
        setPos ();
    }

    private void setPos () {
        if (editMode && !CameraUI) {
            return;
        }

        getPoint ();

        float localScale = 1;

        if (autoScaling && defaultScale != 0) {

            var currDistance = Vector3.Distance (CameraUI.ViewportToWorldPoint (GetEdge (UIFloatSide.RightUp)), CameraUI.ViewportToWorldPoint (GetEdge (UIFloatSide.LeftUp)));
            // If the saved width is 10 and the current width is 12, the scale factor is 1.2, so a
            // margin of (2, -1) becomes (2.4, -1.2).
            localScale = (currDistance) / defaultScale;
            transform.localScale = new Vector3 (
                x ? localScale * localScaleDefault.x : transform.localScale.x,
                y ? localScale * localScaleDefault.y : transform.localScale.y,
                transform.localScale.z);
        }

        // With side None the position is left alone, although auto-scaling above still runs.
        if (side != UIFloatSide.None) {
            if (!localPos) {
                transform.position = new Vector3 (
                    point.x, point.y, transform.position.z
                ) + new Vector3 (
                    saveNargin.x * localScale, saveNargin.y * localScale, 0
                );
            } else {
                transform.position = new Vector3 (
                    point.x, point.y, transform.position.z
                ) + new Vector3 (
                    saveNargin.x * localScale, saveNargin.y * localScale, 0
                );
            }
        }

    }

    /// <summary>
    /// In the editor this keeps the layout previewed outside edit mode by running the same
    /// placement as at runtime.
    /// </summary>
    void OnDrawGizmos () {

        if (CameraUI == null) {
            CameraUI = GameObject.FindGameObjectWithTag ("MainCameraUI").gameObject.GetComponent<Camera> ();
        }

        if (!editMode && CameraUI) {
            setPos ();
        }

    }

    void OnDrawGizmosSelected () {
        if (!editMode) {
            return;
        }
        getPoint ();

        Gizmos.color = Color.yellow;
        Gizmos.DrawSphere (point, 10);
    }

    void getPoint () {
        if (!CameraUI) {
            return;
        }
        sideVector = GetEdge (side);
        point = CameraUI.ViewportToWorldPoint (sideVector);
    }

    /// <summary>
    /// Viewport (0,0) is bottom-left and (1,1) is top-right; the HalfCenter variants sit a quarter
    /// of the width in from the left or right edge, at mid height.
    /// </summary>
    Vector3 GetEdge (UIFloatSide side) {

        switch (side) {
            case UIFloatSide.LeftDown:
                return new Vector3 (0, 0,
                    CameraUI.nearClipPlane
                );

            case UIFloatSide.LeftUp:
                return new Vector3 (0, 1,
                    CameraUI.nearClipPlane
                );

            case UIFloatSide.RightDown:
                return new Vector3 (1, 0,
                    CameraUI.nearClipPlane
                );

            case UIFloatSide.RightUp:
                return new Vector3 (1, 1,
                    CameraUI.nearClipPlane
                );

            case UIFloatSide.LeftCenter:
                return new Vector3 (0, 0.5f,
                    CameraUI.nearClipPlane
                );

            case UIFloatSide.LeftHalfCenter:
                return new Vector3 (0.25f, 0.5f,
                    CameraUI.nearClipPlane
                );

            case UIFloatSide.RightCenter:
                return new Vector3 (1, 0.5f,
                    CameraUI.nearClipPlane
                );

            case UIFloatSide.RightHalfCenter:
                return new Vector3 (0.75f, 0.5f,
                    CameraUI.nearClipPlane
                );

            case UIFloatSide.Center:
                return new Vector3 (0.5f, 0.5f,
                    CameraUI.nearClipPlane
                );

            case UIFloatSide.CenterUp:
                return new Vector3 (0.5f, 1,
                    CameraUI.nearClipPlane
                );

            case UIFloatSide.CenterDown:
                return new Vector3 (0.5f, 0,
                    CameraUI.nearClipPlane
                );
            // Covers None, which falls back to the top-right corner.
            default:
                return
                    new Vector3 (1, 1,
                        CameraUI.nearClipPlane);
        }
    }

    [SerializeField]
    public enum UIFloatSide {
        None, LeftUp, LeftDown, RightUp, RightDown, LeftCenter, RightCenter, Center, CenterUp, CenterDown, LeftHalfCenter, RightHalfCenter
    }
}
