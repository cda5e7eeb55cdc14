/*
 * Spins the showcase camera steadily while untouched and lets the player drag it instead. A touch
 * stops the auto spin, each drag frame passes the movement since the last frame, and releasing the
 * touch starts the auto spin again.
 */
using UnityEngine;

public class CarRotate : Touchable
{
    public ShowcaseCamera showcaseCamera;

    private Vector2 lastPosition;
    public Vector2 defaultRotation = new Vector2(1f, 0f);
    private bool isAutoRotating = true;

    public override void OnTouchDown(Vector2 touchPos)
    {
        lastPosition = touchPos;
        isAutoRotating = false;
    }

    public override void OnTouchUp()
    {
        base.OnTouchUp();
        isAutoRotating = true;
    }

    public override void OnTouchDrag(Vector2 touchPos)
    {
        // Previous minus current, so dragging right gives a negative x; ShowcaseCamera.Rotate
        // receives this inverted delta.
        Vector2 delta = lastPosition - touchPos;

        lastPosition = touchPos;

        showcaseCamera.Rotate(delta);
    }

    void Update()
    {
        if (isAutoRotating)
        {
            // Applied once per frame, so the spin speed depends on the frame rate.
            showcaseCamera.Rotate(defaultRotation);
        }
    }
}
