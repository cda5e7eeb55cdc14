/*
 * A trigger box follows a traffic car and probes the lanes on either side. CheckCar retargets and
 * resizes the box, then a coroutine shifts it to one side and then the other, one frame apart. The
 * trigger callbacks set the shared collision flag in between. A clear probe calls changeTrack, and
 * a blocked one calls nextCarAction.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class AiCollider : MonoBehaviour
{
    public TrafficCar targetObject;
    public bool detected = true;
    private bool collision = false;
    private bool init = false;
    private BoxCollider collider;
    private Vector2 direction = Vector3.left;
    private Vector3 offset;
    private Vector3 startSize;

    private Action nextCarAction;
    
    public void Init(Vector3 size)
    {
        Init();
        // Widens x by 0.1 and doubles z, so size (2,1,4) gives (2.1,1,8), which is kept as
        // startSize for every later CheckCar.
        var boundsSize = new Vector3(size.x + 0.1f, size.y, size.z * 2);
        collider.size = boundsSize;
        startSize = boundsSize;
    }

    private void Start()
    {
        Init();
    }

    /// <summary>
    /// Runs from both Init(size) and Start. The box is added only once, but each call raises the
    /// position by half the box height.
    /// </summary>
    private void Init()
    {
        if (collider == null)
        {
            collider = gameObject.AddComponent<BoxCollider>();
            collider.isTrigger = true;
        }

        transform.eulerAngles = new Vector3(0, 90, 0);
        transform.position += new Vector3(0, collider.extents.y, 0);
        gameObject.layer = LayerMask.NameToLayer("CarIACollider");
    }

    private void Update()
    {
        if(targetObject == null)
            return;

        transform.position = targetObject.carCollider.bounds.center - offset;
    }

    public void CheckCar(TrafficCar car, Action nextCarAction, Action changeTrack)
    {
        targetObject = car;
        offset = Vector3.zero;
        // Width is the larger of startSize.x and the car's box width, so 2.1 against 3 gives 3.
        // Length adds the car collider's centre z plus 2.
        var targetSizeX = startSize.x > car.GetComponent<BoxCollider>().size.x
            ? startSize.x
            : car.GetComponent<BoxCollider>().size.x;

        collider.size = startSize + new Vector3(0, 0, car.carCollider.bounds.center.z + 2);
        collider.size = new Vector3(targetSizeX, collider.size.y, collider.size.z);
        StartCoroutine(ChackCarIE(car, nextCarAction, changeTrack));
    }

    IEnumerator ChackCarIE(TrafficCar car, Action nextCarAction, Action changeTrack)
    {
        this.nextCarAction = nextCarAction;
        collision = false;

        if (car.trackIndex > 0)
        {
            // The probe moves the box by its own width plus 0.3, so a width of 3 gives an offset
            // of 3.3.
            collider.center = new Vector3(-(collider.size.x + 0.3f), 0f);
        }

        // Waits one frame so the trigger callbacks can set collision for the moved box.
        yield return null;
        
        // The opposite side is probed only while nothing was hit and trackIndex is below 3.
        if (!collision && car.trackIndex < 3)
        {
            collider.center = new Vector3(collider.size.x + 0.3f, 0f);
        }
        
        yield return null;

        if (!collision)
        {
            changeTrack();
            // Arms OnTriggerStay to call nextCarAction on the first contact after the lane change.
            init = true;
        }
        else
        {
            nextCarAction();
        }
    }

    void OnTriggerStay(Collider other)
    {
        collision = true;

        if (init)
        {
            nextCarAction();
            init = false;
        }
    }

    void OnTriggerExit(Collider other)
    {
        collision = false;
    }
}
