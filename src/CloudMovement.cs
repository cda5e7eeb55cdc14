/*
 * Moves a cloud sprite along a straight path and respawns it at a random start once it reaches the
 * end. A start point is picked at random on the line between two transforms, and the end is start
 * + _moveDirection * _distance. Movement is driven by UpdateExternal, which some other object must
 * call each frame; the first call only initializes. Each respawn also picks a random sprite, a
 * rotation and a scale, and sets a sorting order from a counter shared by all clouds.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

public class CloudMovement : MonoBehaviour
{
    [SerializeField] private float _speed = 1;
    [Header("Spwans cloud between 2 points")] [SerializeField]
    private Transform _startPoint1;

    [SerializeField] private Transform _startPoint2;

    [Header("Cloud respawns after reaching distance * move_direction")] [SerializeField]
    private float _distance;

    [SerializeField] private Vector3 _moveDirection;

    [Header("Current progress in distance, 0 = start, 1 = finish")] [SerializeField]
    private float _progress;

    [SerializeField] private Sprite[] clouds;
    [SerializeField] private SpriteRenderer shadow;


    /// <summary>
    /// _speed times a random factor from 0.8 to 1.2, fixed per cloud at init.
    /// </summary>
    private float _randSpeed;

    /// <summary>
    /// Static, so every cloud shares it; RandStartPoint cycles it through 7, 8, 9, 10, 6 and
    /// repeats, spreading clouds over those sorting orders.
    /// </summary>
    private static int orderInLayerCounter = 6;

    private Vector3 _startPos;
    /// <summary>
    /// The scale from the scene, kept so that each random rescale starts from it and does not
    /// compound.
    /// </summary>
    private Vector3 _startScale;
    private Vector3 _endPos;
    private SpriteRenderer myRenderer;

    private bool inited;

    private void RespawnCloud()
    {
        _startPos = RandStartPoint();
        _endPos = _startPos + _moveDirection * _distance;

        transform.position = this._startPos;
        this._progress = 0f;

        if (clouds.Length > 0)
        {
            var i = Random.Range(0, clouds.Length);
            // The same index goes to the shadow, so the shadow always matches the cloud's shape.
            myRenderer.sprite = clouds[i];
            shadow.sprite = clouds[i];
        }

        SetRandomRotationAndScale();
    }

    private void SetRandomRotationAndScale()
    {
        // Integer Random.Range excludes its maximum, so the angle is a whole degree from 0 to 359.
        transform.localEulerAngles = new Vector3(0,0, Random.Range(0, 360));
        
        foreach (Transform child in transform)
        {
            // Offsets each child 20 units down and 20 left in world space, then fixes its local z
            // at 130.
            child.position = transform.position - (Vector3.up * 20 + Vector3.right * 20);
            child.localPosition = new Vector3(child.localPosition.x, child.localPosition.y, 130f);
        }


        transform.localScale = this._startScale * Random.Range(0.7f, 1.1f);

    }

    private void Init()
    {
        // Must come before the first RandStartPoint, which writes myRenderer.sortingOrder.
        myRenderer = GetComponent<SpriteRenderer>();
     
        _startPos = RandStartPoint();
        _startScale = transform.localScale;
        // Fraction of the path between the scene position and a random start; 5 units on a 50-unit
        // path gives 0.1.
        float initialProgress = Vector3.Distance(transform.position, (_startPos)) / (_moveDirection * _distance).magnitude;
        // Moves the cloud to a new start and sets progress to 0, so the saved fraction is restored
        // on the next line.
        RespawnCloud();

        // The cloud begins partway along its new path instead of at its start.
        this._progress = initialProgress;

        _randSpeed = _speed * Random.Range(0.8f, 1.2f);
        _endPos = _startPos + _moveDirection * _distance;
    }

    private Vector3 RandStartPoint()
    {
        orderInLayerCounter++;
        if (orderInLayerCounter > 10)
            orderInLayerCounter = 6;

            // Sorting order changes each time a start point is picked, both at init and on
            // respawn.
            myRenderer.sortingOrder = orderInLayerCounter;
            _startPos = Vector3.Lerp(_startPoint1.position, _startPoint2.position, Random.Range(0f, 1f));
            return _startPos;
    }

    public void UpdateExternal()
    {
        // The first call only initializes; movement starts on the next call.
        if (!inited) {
            Init();
            inited = true;
            return;
        }

        // With _randSpeed 1 progress grows by 0.1 per second, so a full path takes about 10
        // seconds.
        this._progress += Time.deltaTime * _randSpeed * 0.1f;

        transform.position = Vector3.Lerp(_startPos, _endPos, _progress);

        // Progress past 1 means the end was reached; the cloud respawns and restarts from 0.
        if (this._progress > 1)
        {
            RespawnCloud();
        }
    }
}
