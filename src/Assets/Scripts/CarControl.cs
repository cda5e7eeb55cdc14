/*
 * Steers an AI car sideways between four fixed lanes laid out along the z axis, while its forward
 * speed comes from aiControl. Each LateUpdate scans ahead with DetectCollisionForward and lets
 * isBrake set the brake flag and stop lights. When something is ahead and no lane change is under
 * way, SearchTrack scores the neighbouring lanes and TryTakeTrack sets targetPos and direction.
 * The change then runs over later frames: carZ moves toward the target only while the side being
 * entered is clear, and the car returns to the forward state on arrival or after being blocked for
 * settings.timeOut. Braking distances and lane-change timing are read from the curves that Setup
 * derives from maxSpeed and the braking power.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class CarControl : MonoBehaviour
{
    /// <summary>
    /// Seconds added per lane crossed when GetDistanceNeededForTrackChanges looks up
    /// timeToSpeedCurve, so each extra lane jumped shifts the lookup by another 0.25 s.
    /// </summary>
    private float timeBetweenTrack = 0.25f;
    public CarAISettings settings;
    public BoxCollider carCollider;
    public CarRotation carRotation;
    /// <summary>
    /// Holds the candidate lanes from the last SearchTrack call, each with the free distance found
    /// ahead in it.
    /// </summary>
    public List<AvailableTrack> availableTrack = new List<AvailableTrack>();
    /// <summary>
    /// Seconds isBrake must keep braking before the stop lights turn on.
    /// </summary>
    private float brakeTimeOut = 0.8f;

    /// <summary>
    /// Sideways speed in world units per second, used to move carZ toward the target lane.
    /// </summary>
    public float speedZ;

    public int maxSpeedCar;
    public AICarControl aiControl;

    /// <summary>
    /// Four lanes of width 3.75 along z, index 0 at the lowest z and 3 at the highest. Left in this
    /// class means toward a higher index and higher z, as TryTakeTrack picks Vector3.left when the
    /// target z is larger.
    /// </summary>
    private List<Tracks> tracks = new List<Tracks>()
    {
        new Tracks(-7.5f, -3.75f),
        new Tracks(-3.75f, 0f),
        new Tracks(0f, 3.75f),
        new Tracks(3.75f, 7.5f),
    };

    public GameObject stopLightLeft;
    public GameObject stopLightRight;

    [Header("Draw Gizmos")]
    public bool carRaycastPoint;
    public bool fawordRaycastLine;
    public bool tracksLine;

    [Header("Curve")]
    public AnimationCurve brakeTimeCurve;
    public AnimationCurve brakeDistanceCurve;
    public AnimationCurve brakeSpeedCurve;
    public AnimationCurve timeToSpeedCurve;

    [Header("Debug")]
    public float debugSpeed;
    public float debugAcceleration;
    public bool debugDrive;

    /// <summary>
    /// Goal of the current lane change; only its z is used, and it is set to the target lane's
    /// center.
    /// </summary>
    public Vector3 targetPos;
    Vector3 direction;
    /// <summary>
    /// forward keeps the current lane; change means a lane change toward targetPos is in progress.
    /// </summary>
    AIState state = AIState.forward;
    /// <summary>
    /// Seconds a pending lane change has been held back by traffic on the side being entered.
    /// </summary>
    float timeBlockAI;
    /// <summary>
    /// Nearest hit from this frame's forward scan; its distance stays 0 when nothing was hit.
    /// </summary>
    RaycastHit frontCollisionObject;
    bool isFrontCollision;
    /// <summary>
    /// layer_mask covers every other car layer, while layer_mask2 covers only Car and PlayerCar;
    /// both are built by InitLayers.
    /// </summary>
    private int layer_mask;
    private int layer_mask2;
    private float distanceBetweenTrack;
    /// <summary>
    /// Lateral position that LateUpdate writes to the transform at the end of each frame.
    /// </summary>
    private float carZ;

    void Start()
    {
        // The masks must exist before the first raycast in LateUpdate.
        InitLayers();
        // Gap between the centers of the first two lanes.
        distanceBetweenTrack = Mathf.Abs(tracks[0].GetCenter() - tracks[1].GetCenter());
        float distance = 0;
        float time = 0;
        while (distance < distanceBetweenTrack)
        {
            distance += speedZ * Time.deltaTime;
            time += Time.deltaTime;
        }
    }
    
    void LateUpdate()
    {
        // The scan range grows linearly with speed: at half of maxSpeed it lies halfway between
        // frontScanDistanceMin and frontScanDistanceMax.
        float frontdistance = Mathf.Lerp(settings.frontScanDistanceMin, settings.frontScanDistanceMax,
            (speed / maxSpeed));
        // During the first two seconds of race time the car only scans ahead and carZ follows the
        // transform, so no braking decision or lane change is made.
        if (GameController.instance != null && GameController.instance.raceTime < 2)
        {
            DetectCollisionForward(Vector3.right, frontdistance,
                out isFrontCollision, out frontCollisionObject, centerFront,
                leftFront, rightFront);
            carZ = transform.position.z;
        }
        else
        {
            // A pause only stops this logic outside multiplayer mode.
            if (!Global.isMultiplayerMode)
            {
                if (GameController.instance != null && GameController.instance.isPaused)
                    return;
            }
            DetectCollisionForward(Vector3.right, frontdistance,
                out isFrontCollision, out frontCollisionObject, centerFront,
                leftFront, rightFront);
            // Called for its side effects: it updates the brake flag, the stop lights and
            // aiControl.minSpeed.
            isBrake();
            if (isFrontCollision)
            {
                // A new lane is only searched for while no lane change is in progress.
                if (state == AIState.forward)
                {
                    SearchTrack();
                }
            }

            // Arrival means being within 0.05 units of the target z; arriving also clears the
            // blocked timer.
            if (Mathf.Abs(transform.position.z - targetPos.z) < 0.05f && state == AIState.change)
            {
                state = AIState.forward;
                timeBlockAI = 0;
            }
            else if (state != AIState.forward)
            {
                state = AIState.change;
            }

            if (state == AIState.change)
            {
                // The car moves only while the side being entered is clear. MoveTowards caps each
                // step at speedZ per second: with speedZ 5 at 60 fps, the car moves at most about
                // 0.083 units per frame.
                if (direction == Vector3.right && RightIsEmpty() || direction == Vector3.left && LeftIsEmpty())
                {
                    carZ = Mathf.MoveTowards(transform.position.z, targetPos.z - offsetZ.z,
                        speedZ * Time.deltaTime);
                    timeBlockAI = 0;
                }
                else
                {
                    // While blocked, the car holds its z and counts time. Past settings.timeOut
                    // the change is dropped, and the car stays at whatever z it has reached. With
                    // a zero direction neither branch runs, and carZ keeps its last value.
                    if (direction == Vector3.right && !RightIsEmpty() ||
                        direction == Vector3.left && !LeftIsEmpty())
                    {
                        carZ = transform.position.z;
                        timeBlockAI += Time.deltaTime;
                        if (timeBlockAI > settings.timeOut)
                        {
                            state = AIState.forward;
                        }
                    }
                }
            }
            
            // Only z is overridden; x and y are kept as they are.
            transform.position = new Vector3(transform.position.x, transform.position.y, GetCarZ());
        }
    }

    /// <summary>
    /// Returns the lateral position decided by the last LateUpdate.
    /// </summary>
    public float GetCarZ()
    {
        return carZ;
    }
    
    /// <summary>
    /// Seconds of continuous braking; it drives the stop-light delay and is reset when braking
    /// ends.
    /// </summary>
    float brakeTime;

    void SearchTrack2()
    {
        
    }
    
    /// <summary>
    /// Scores lanes by how much free road each offers, then starts a change to the best one. The
    /// current lane enters with the distance to the obstacle ahead, or 9999 when that hit distance
    /// is 0. Each side is then walked outward from the nearest neighbour. A lane counts only if its
    /// side sweep is clear and any car ahead in it is farther than the jump needs. Once a lane on a
    /// side is blocked, every lane beyond it on that side is skipped. A lane with no hit ahead is
    /// recorded with distance 0.
    /// </summary>
    void SearchTrack()
    {
        availableTrack.Clear();
        float distance = 0;
        bool sideBlocked = false;
        availableTrack.Add(new AvailableTrack(busyTrack[0], frontCollisionObject.distance > 0 ? frontCollisionObject.distance : 9999f));
        int? leftTrack = GetLeftTrack();
        if (leftTrack != null)
        {
            // The walk goes toward higher indices. When the car straddles two lanes, GetLeftTrack
            // returns the upper one, so the walk starts there.
            for (int i = leftTrack.Value; i < tracks.Count(); i++)
            {
                if (!DetectCollisionTurning(i, leftFront, leftCenter, leftBack,
                    leftFront + new Vector3(speed * Time.deltaTime, 0, 0)))
                {
                    DetectCollisionFrontTrack(i, GetDistanceNeededForTrackChanges(trakcJump(i)), out distance, leftFrontLocal, rightFrontLocal, centerFrontLocal);
                    // A lane is blocked when the car ahead in it is closer than the jump needs and
                    // also closer than the current obstacle.
                    if (distance < GetDistanceNeededForTrackChanges(trakcJump(i)) && distance < frontCollisionObject.distance && distance > 0)
                    {
                        sideBlocked = true;
                    }
                    else
                    {
                        if (!sideBlocked)
                        {
                            availableTrack.Add(new AvailableTrack(i, distance));
                        }
                    }
                }
                else
                {
                    sideBlocked = true;
                }
            }
        }

        // Blocking found on the left side does not carry over to the right-side walk, which runs
        // down toward index 0.
        sideBlocked = false;
        int? rightTrack = GetRightTrack();
        if (rightTrack != null)
        {
            for (int i = rightTrack.Value; i >= 0; i--)
            {
                if (!DetectCollisionTurning(i, leftFront, leftCenter, leftBack,
                    leftFront + new Vector3(speed * Time.deltaTime, 0, 0)))
                {
                    DetectCollisionFrontTrack(i, GetDistanceNeededForTrackChanges(trakcJump(i)), out distance, leftFrontLocal, rightFrontLocal, centerFrontLocal);
                    if (distance < GetDistanceNeededForTrackChanges(trakcJump(i)) && distance < frontCollisionObject.distance && distance > 0)
                    {
                        sideBlocked = true;
                    }
                    else
                    {
                        if (!sideBlocked)
                        {
                            availableTrack.Add(new AvailableTrack(i, distance));
                        }
                    }
                }
                else
                {
                    sideBlocked = true;
                }
            }
        }

        // The largest distance wins, and ties go to the lane the fewest jumps away. Example: the
        // car is in lane 1 with an obstacle at 20, and lanes 2 and 0 both have a hit at 35. They
        // tie on distance and on jumps, so the stable ordering takes lane 2, which was added
        // first.
        float maxDistance = availableTrack.OrderByDescending(x => x.distance).First().distance;
        int goTrack = availableTrack.Where(c => c.distance == maxDistance).OrderBy(c => Mathf.Abs(c.track - busyTrack[0])).First().track;
        TryTakeTrack(goTrack);
    }

    /// <summary>
    /// Counts the lanes between busyTrack[0] and track; for example, a jump from lane 1 to lane 3
    /// gives 2.
    /// </summary>
    public int trakcJump(int track)
    {
        return Mathf.Abs(busyTrack[0] - track);
    }

    /// <summary>
    /// Estimates the distance needed for a jump of intTrack lanes. The speed deficit, scaled by
    /// maxTime, plus 0.25 s per lane gives a time on timeToSpeedCurve. The curve turns that time
    /// into a speed, and GetBrakeDinstance returns the distance spent slowing from the current
    /// speed to it. Example: at full speed d_max is 0, so a two-lane jump looks up 0.5 s.
    /// </summary>
    public float GetDistanceNeededForTrackChanges(int intTrack = 1)
    {
        float d_max = Mathf.Abs(1 - (speed / maxSpeed));
        float timeToSpeed = timeToSpeedCurve.Evaluate(d_max*maxTime+intTrack*timeBetweenTrack);
        float timeToDistance = GetBrakeDinstance(speed, timeToSpeed);
        return timeToDistance;
    }

    /// <summary>
    /// Decides braking against the nearest car ahead. The trigger distance is the braking distance
    /// from the current speed down to that car's speed, plus settings.frontBrakeDistance. That
    /// speed comes from the hit's CarIE component; when there is no hit collider or no such
    /// component, the resulting exception is caught and the speed falls back to 0. Returns true
    /// while braking.
    /// </summary>
    public bool isBrake()
    {      
        float speedObstacles;
        try {
            speedObstacles = frontCollisionObject.collider.gameObject.GetComponent<CarIE>()
            .GetCurrentSpeed();
            // Copied to aiControl.minSpeed only when the speed could be read.
            aiControl.minSpeed = speedObstacles;
        } catch {
            speedObstacles = 0f;
        }
            
        if (isFrontCollision && frontCollisionObject.distance <=
            GetBrakeDinstance(speed, speedObstacles) + settings.frontBrakeDistance)
        {
            carRotation.isBrake = true;            
            // The stop lights turn on only once braking has lasted brakeTimeOut, which is 0.8 s.
            if (brakeTime >= brakeTimeOut)
            {
                if (stopLightLeft != null)
                {
                    stopLightLeft.SetActive(true);
                }
                    
                if (stopLightRight != null)
                {
                    stopLightRight.SetActive(true);
                }                  
            }
            brakeTime += Time.deltaTime;
            return true;
        }
        
        // Leaving the brake zone clears the brake flag, the lights and the timer at once.
        if (!isFrontCollision || (isFrontCollision && frontCollisionObject.distance >
            GetBrakeDinstance(speed, speedObstacles) + settings.frontBrakeDistance))
        {
            carRotation.isBrake = false;
            
            if (stopLightLeft != null)
            {
                stopLightLeft.SetActive(false);
            }
                    
            if (stopLightRight != null)
            {
                stopLightRight.SetActive(false);
            }
            brakeTime = 0;

            return false;
        }
        
        if (brakeTime >= brakeTimeOut)
        {
            if (stopLightLeft != null)
            {
                stopLightLeft.SetActive(true);
            }
                    
            if (stopLightRight != null)
            {
                stopLightRight.SetActive(true);
            }
        }
        
        brakeTime += Time.deltaTime;
        return true;
    }
    
    /// <summary>
    /// Difference between brakeTimeCurve at the two speed fractions.
    /// </summary>
    float GetBrakeTime(float speed, float speedObstacles = 0)
    {
        return brakeTimeCurve.Evaluate((speed / maxSpeed)) - brakeTimeCurve.Evaluate((speedObstacles / maxSpeed));
    }
    
    /// <summary>
    /// Distance covered while slowing from speed to speedObstacles. brakeDistanceCurve gives the
    /// remaining stopping distance at each speed fraction, so the difference is the part spent
    /// between the two speeds. With the Setup example below, slowing from 100 to 50 gives 250 - 75
    /// = 175.
    /// </summary>
    float GetBrakeDinstance(float speed, float speedObstacles = 0)
    {
        return brakeDistanceCurve.Evaluate((speed / maxSpeed)) - brakeDistanceCurve.Evaluate((speedObstacles / maxSpeed));
    }

    /// <summary>
    /// Returns true when the side toward direction may be entered. A null or out-of-range track, or
    /// a zero direction, counts as free. For left, the side is also free while carRotation.axis.z
    /// is more than 0.1 below the center of busyTrack[0]; for right, while it is more than 0.1
    /// above it. Otherwise the target lane is swept with DetectCollisionTurning.
    /// </summary>
    private bool CheckRoadTrack(int? track, Vector3 direction)
    {
        if (track == null || (track < 0 || track > tracks.Count() - 1) || track == null ||
            direction == Vector3.zero)
        {
            return true;
        }

        if (direction == Vector3.left)
        {
            if (tracks[busyTrack[0]].GetCenter() - 0.1f > carRotation.axis.z)
            {
                return true;
            }
            
            return !DetectCollisionTurning(track, leftFront, leftCenter, leftBack,
                leftFront + new Vector3(speed * Time.deltaTime, 0, 0));
        }
        else
        {
            if (tracks[busyTrack[0]].GetCenter() + 0.1f < carRotation.axis.z)
            {
                return true;
            }
            
            return !DetectCollisionTurning(track, leftFront, leftCenter, leftBack,
                leftFront + new Vector3(speed * Time.deltaTime, 0, 0));
        }
    }

    /// <summary>
    /// Builds both masks from the fixed list of car layer names, minus this car's own layer, so the
    /// car's own layer is never hit. In multiplayer mode PlayerCar is dropped as well.
    /// </summary>
    public void InitLayers()
    {
        List<string> list_layers = new List<string>(){"Car","CarAI1","CarAI2","CarAI3","CarAI4","CarAI5","CarAI6","CarAI7","CarAI8","CarAI9","CarAI10","CarAI11","CarAI12","CarAI13","CarAI14", "PlayerCar"};
        if (Global.raceMode == Global.RaceTypeEnum.multiplayer)
        {
            list_layers.Remove("PlayerCar");
        }
        list_layers.Remove(LayerMask.LayerToName(gameObject.layer));
        layer_mask = LayerMask.GetMask(list_layers.ToArray());
        

        List<string> list_layers2 = new List<string>(){"Car","PlayerCar"};
        if (Global.raceMode == Global.RaceTypeEnum.multiplayer)
        {
            list_layers2.Remove("PlayerCar");
        }
        list_layers2.Remove(LayerMask.LayerToName(gameObject.layer));
        layer_mask2 = LayerMask.GetMask(list_layers2.ToArray());
    }

    private enum AIState
    {
        forward,
        change,
    }

    /// <summary>
    /// Reports whether any car occupies the given lane at the x positions of the points. For each
    /// point, two rays cross the lane along z, one from the left bound toward -z and one from the
    /// right bound toward +z, each as long as the lane is wide. The point's own z is ignored, and
    /// the first hit returns true.
    /// </summary>
    public bool DetectCollisionTurning(int? track, params Vector3[] points)
    {
        RaycastHit hit;
        foreach (Vector3 point in points)
        {
            Vector3 rayFormPosition = new Vector3(point.x, point.y, tracks[track.Value].GetLeft());
            Vector3 rayToPosition = new Vector3(point.x, point.y, tracks[track.Value].GetRight());
            float rayLenght = Mathf.Abs(rayFormPosition.z - rayToPosition.z);
            
            if (Physics.Raycast(rayFormPosition, -Vector3.forward, out hit, rayLenght, layer_mask))
            {
                return true;
            }
            
            if (Physics.Raycast(rayToPosition, Vector3.forward, out hit, rayLenght, layer_mask))
            {
                return true;
            }     
        }

        return false;
    }

    /// <summary>
    /// Finds the nearest car ahead in the given lane. Rays start at the car's x and y plus each
    /// point's offset, and at the lane center plus the point's z, and they point along +x. Their
    /// length is the speed-scaled scan range plus addToLength. It is raised if needed to a floor
    /// made of one frame of braking distance, frontBrakeDistance, one frame of travel, 5 units and
    /// addToLength. distance is the smallest hit distance, or 0 when nothing is hit or the track is
    /// null.
    /// </summary>
    public void DetectCollisionFrontTrack(int? track, float addToLength, out float distance, params Vector3[] points)
    {
        RaycastHit hit;
        float frontdistance = Mathf.Lerp(settings.frontScanDistanceMin, settings.frontScanDistanceMax,
                (speed / maxSpeed));
        float rayLenght = Mathf.Clamp(frontdistance + addToLength, GetBrakeDinstance(speed + 1) * Time.deltaTime + settings.frontBrakeDistance + (speed + 1) * Time.deltaTime + 5f  + addToLength, 9999);
        distance = 0;
        
        if (!track.HasValue)
        {
            return;
        }
        
        foreach (Vector3 point in points)
        {
            float z = tracks[track.Value].GetCenter();
            Vector3 rayPosition = new Vector3(transform.position.x + point.x, transform.position.y + point.y, z + point.z);
            if (Physics.Raycast(rayPosition, -Vector3.left, out hit, rayLenght, layer_mask))
            {
                if (hit.distance < distance || distance == 0)
                {
                    distance = hit.distance;
                }
            }
        }
    }
    
    /// <summary>
    /// Casts from each world point along direction, using the same length floor as
    /// DetectCollisionFrontTrack without addToLength. The nearest hit is kept in hit, and detected
    /// is set if any ray hit; with no hit, hit stays default with distance 0.
    /// </summary>
    public void DetectCollisionForward(Vector3 direction, float lenght, out bool detected,
        out RaycastHit hit,params Vector3[] points)
    {
        detected = false;
        hit = new RaycastHit();

        lenght = Mathf.Clamp(lenght, GetBrakeDinstance(speed + 1) * Time.deltaTime + settings.frontBrakeDistance + (speed + 1) * Time.deltaTime + 5f, 9999);
        RaycastHit _hit;
        foreach (Vector3 point in points)
        {
            if (Physics.Raycast(point, direction, out _hit, lenght, layer_mask))
            {
                // A stored distance of 0 means no hit has been kept yet.
                if (hit.distance == 0 || _hit.distance < hit.distance)
                {
                    hit = _hit;
                }

                detected = true;
            }
        }
    }

    /// <summary>
    /// Forward speed as reported by aiControl; all braking math divides it by maxSpeed.
    /// </summary>
    public float speed
    {
        get { return aiControl.GetCurrentSpeed(); }
    }

    public float brake
    {
        get { return aiControl.GetBrakingPower(); }
    }

    public float maxSpeed
    {
        get { return maxSpeedCar; }
    }


    /// <summary>
    /// Per-frame movement: speed converted by Global.GetUnitySpeed and scaled by the current frame
    /// time.
    /// </summary>
    public float speedUnity
    {
        get { return Global.GetUnitySpeed(speed) * Time.deltaTime; }
    }

    public float brakeUnity
    {
        get { return Global.GetUnitySpeed(brake) * Time.deltaTime; }
    }
    
    public float maxSpeedUnity
    {
        get { return (maxSpeed) * Time.deltaTime; }
    }
    
    public float accelerationUnity
    {
        get { return debugAcceleration * Time.deltaTime; }
    }

    public float acceleration
    {
        get { return debugAcceleration; }
    }

    /// <summary>
    /// Gap along z between carRotation.axis and the transform. It is positive when moving left and
    /// negative otherwise, and LateUpdate subtracts it from the target z.
    /// </summary>
    Vector3 offsetZ
    {
        get
        {
            if (direction == Vector3.left)
            {
                return new Vector3(0, 0, Mathf.Abs(carRotation.axis.z - transform.position.z));
            }
            else
            {
                return new Vector3(0, 0, Mathf.Abs(carRotation.axis.z - transform.position.z) * -1);
            }
        }
    }

    bool RightIsEmpty()
    {
        return CheckRoadTrack(GetRightTrack(), Vector3.right);
    }

    bool LeftIsEmpty()
    {
        return CheckRoadTrack(GetLeftTrack(), Vector3.left);
    }

    /// <summary>
    /// Neighbour toward higher z: the next index when the car sits in one lane, or the upper of the
    /// two when it straddles two.
    /// </summary>
    public int? GetLeftTrack()
    {
        if (busyTrack.Count() == 1)
        {
            if (busyTrack[0] == tracks.Count())
            {
                return null;
            }
            
            return busyTrack[0] + 1;
        }
        else
        {
            return busyTrack[1];
        }
    }

    /// <summary>
    /// Neighbour toward lower z: the previous index, null when the car is in lane 0, or the lower
    /// of two straddled lanes.
    /// </summary>
    public int? GetRightTrack()
    {
        if (busyTrack.Count() == 1)
        {
            if (busyTrack[0] == 0)
            {
                return null;
            }
            
            return busyTrack[0] - 1;
        }
        else
        {
            return busyTrack[0];
        }
    }
    /// <summary>
    /// Starts a lane change. The index is clamped to 0..3, and targetPos takes that lane's center
    /// z. direction becomes left when the target z is larger and right when it is smaller. Only
    /// with a single busy lane can an exact z match give Vector3.zero, and then neither branch in
    /// LateUpdate moves the car.
    /// </summary>
    public void TryTakeTrack(int trackID)
    {
        state = AIState.change;
        int id = Mathf.Clamp(trackID, 0, 3);
        targetPos = new Vector3(transform.position.x, transform.position.y, tracks[id].GetCenter());

        if (busyTrack.Count() == 1)
        {
            if (targetPos.z == transform.position.z)
            {
                direction = Vector3.zero;
            }
            else
            {
                if (targetPos.z > transform.position.z)
                {
                    direction = Vector3.left;
                }
                else
                {
                    direction = Vector3.right;
                }
            }
        }
        else
        {
            if (targetPos.z > transform.position.z)
            {
                direction = Vector3.left;
            }
            else
            {
                direction = Vector3.right;
            }
        }
    }
    /// <summary>
    /// Indices of the lanes whose bounds contain carRotation.axis.z, recomputed in ascending order
    /// on each access. When the comparison accepts the z for two adjacent lanes, both are returned.
    /// </summary>
    public int[] busyTrack
    {
        get
        {
            List<int> busyTrack = new List<int>();
            for (int i = 0; i < tracks.Count(); i++)
            {
                if (carRotation.axis.z <= tracks[i].GetLeft() &&
                    carRotation.axis.z >= tracks[i].GetRight())
                {
                    if (!busyTrack.Contains(i))
                    {
                        busyTrack.Add(i);
                    }
                }
            }

            return busyTrack.ToArray();
        }
    }

    /// <summary>
    /// Probe points in world space around the collider bounds, with x pointing forward and +z to
    /// the left. The front-left and front-right points are pushed 0.15 outward on both axes.
    /// </summary>
    public Vector3 leftFront
    {
        get
        {
            return transform.position +
                   new Vector3(carCollider.bounds.extents.x + 0.15f, carCollider.bounds.extents.y, carCollider.bounds.extents.z + 0.15f);
        }
    }
    
    /// <summary>
    /// The local variants hold only the extents offsets; DetectCollisionFrontTrack adds them to the
    /// car's x, the car's y and a lane center.
    /// </summary>
    public Vector3 leftFrontLocal
    {
        get
        {
            return new Vector3(carCollider.bounds.extents.x, carCollider.bounds.extents.y, carCollider.bounds.extents.z);
        }
    }

    public Vector3 rightFront
    {
        get
        {
            return transform.position +
                   new Vector3(carCollider.bounds.extents.x + 0.15f, carCollider.bounds.extents.y, -carCollider.bounds.extents.z - 0.15f);
        }
    }
    
    public Vector3 rightFrontLocal
    {
        get
        {
            return new Vector3(carCollider.bounds.extents.x, carCollider.bounds.extents.y, -carCollider.bounds.extents.z);
        }
    }

    public Vector3 leftBack
    {
        get
        {
            return transform.position +
                   new Vector3(-carCollider.bounds.extents.x, carCollider.bounds.extents.y, carCollider.bounds.extents.z);
        }
    }

    public Vector3 rightBack
    {
        get
        {
            return transform.position +
                   new Vector3(-carCollider.bounds.extents.x, carCollider.bounds.extents.y, -carCollider.bounds.extents.z);
        }
    }

    public Vector3 centerFront
    {
        get
        {
            return transform.position + new Vector3(carCollider.bounds.extents.x, carCollider.bounds.extents.y, 0);
        }
    }
    
    public Vector3 centerFrontLocal
    {
        get
        {
            return new Vector3(carCollider.bounds.extents.x, carCollider.bounds.extents.y, 0);
        }
    }

    public Vector3 leftCenter
    {
        get { return transform.position + new Vector3(0, carCollider.bounds.extents.y, carCollider.bounds.extents.z); }
    }

    public Vector3 rightCenter
    {
        get { return transform.position + new Vector3(0, carCollider.bounds.extents.y, -carCollider.bounds.extents.z); }
    }
    
    public void Test()
    {
        float b = 100;
        float maxSpeedB = b;
        float distanctB = 0;
        float timeB = 0;
        while (maxSpeedB>=brake)
        {
            distanctB += maxSpeedB;
            timeB += Time.deltaTime;
            maxSpeedB -= brake;
        }
    }
    
    public void Test2()
    {
        distanceBetweenTrack = Mathf.Abs(tracks[0].GetCenter() - tracks[1].GetCenter());
        float speed = 150f;
        float d_max = Mathf.Abs(1 - (speed / maxSpeed));
        float timeToSpeed = timeToSpeedCurve.Evaluate(d_max*maxTime+timeBetweenTrack);
        float timeToDistance = GetBrakeDinstance(speed, timeToSpeed);
    }
    
    
    /// <summary>
    /// Value of brakeTimeCurve at 1, which is the time Setup measured to shed all of maxSpeed.
    /// </summary>
    public float maxTime
    {
        get
        {
            return brakeTimeCurve.Evaluate(maxSpeed / maxSpeed);
        }
    }
    
    /// <summary>
    /// Editor helpers: the lane borders are drawn as long lines across x, and the probe points are
    /// drawn as spheres, including the front corners one frame of travel ahead.
    /// </summary>
    void OnDrawGizmos()
    {
        if (tracksLine)
        {
            Gizmos.color = Color.white;
            
            Gizmos.DrawLine(new Vector3(99999, 0, tracks[0].GetLeft()), new Vector3(-99999, 0, tracks[0].GetLeft()));
            Gizmos.DrawLine(new Vector3(99999, 0, tracks[0].GetRight()), new Vector3(-99999, 0, tracks[0].GetRight()));

            Gizmos.DrawLine(new Vector3(99999, 0, tracks[1].GetLeft()), new Vector3(-99999, 0, tracks[1].GetLeft()));
            Gizmos.DrawLine(new Vector3(99999, 0, tracks[1].GetRight()), new Vector3(-99999, 0, tracks[1].GetRight()));

            Gizmos.DrawLine(new Vector3(99999, 0, tracks[2].GetLeft()), new Vector3(-99999, 0, tracks[2].GetLeft()));
            Gizmos.DrawLine(new Vector3(99999, 0, tracks[2].GetRight()), new Vector3(-99999, 0, tracks[2].GetRight()));

            Gizmos.DrawLine(new Vector3(99999, 0, tracks[3].GetLeft()), new Vector3(-99999, 0, tracks[3].GetLeft()));
            Gizmos.DrawLine(new Vector3(99999, 0, tracks[3].GetRight()), new Vector3(-99999, 0, tracks[3].GetRight()));
        }

        if (carRaycastPoint)
        {
            Gizmos.color = Color.yellow;
            
            Gizmos.DrawSphere(leftFront, 0.1f);
            Gizmos.DrawSphere(rightFront, 0.1f);
            
            Gizmos.DrawSphere(leftBack, 0.1f);
            Gizmos.DrawSphere(rightBack, 0.1f);
            
            Gizmos.DrawSphere(centerFront, 0.1f);
            Gizmos.DrawSphere(leftCenter, 0.1f);
            Gizmos.DrawSphere(rightCenter, 0.1f);
            Gizmos.DrawSphere(leftFront + new Vector3(speed * Time.deltaTime, 0, 0), 0.1f);
            Gizmos.DrawSphere(rightFront + new Vector3(speed * Time.deltaTime, 0, 0), 0.1f);
        }

        if (fawordRaycastLine)
        {
            if (!isFrontCollision)
            {
                float frontdistance = Mathf.Lerp(settings.frontScanDistanceMin, settings.frontScanDistanceMax,
                (speed / maxSpeed));
                float ray_lenght = frontdistance;
                ray_lenght = ray_lenght < (GetBrakeDinstance(speed) * Time.deltaTime + frontdistance)
                    ? GetBrakeDinstance(speed) * Time.deltaTime + frontdistance + 5f : ray_lenght;
            }
        }
    }

    /// <summary>
    /// Rebuilds the braking curves by stepping a constant deceleration. Each step subtracts brake
    /// from speed, adds the speed to the distance and adds Time.deltaTime to the time, stopping
    /// once speed reaches -10 or below. The first pass only yields maxDistanceBrake, the total
    /// distance needed to shed all of maxSpeed. Example: maxSpeed 100 and brake 25 give speeds 100,
    /// 75, 50, 25 and 0 at distances 0, 100, 175, 225 and 250.
    /// </summary>
    public void Setup()
    {
        float speed = maxSpeed;
        float distanct = 0;
        float time = 0;
        float brakeCon = 0;
        float distancBrakect = 0;
        brakeSpeedCurve = new AnimationCurve();
        brakeDistanceCurve = new AnimationCurve(); 
        brakeTimeCurve = new AnimationCurve();
        timeToSpeedCurve = new AnimationCurve();

        while (speed > -10)
        {
            brakeTimeCurve.AddKey((maxSpeed - speed) / maxSpeed, time);
            brakeDistanceCurve.AddKey(distancBrakect / maxSpeed, distanct);
            brakeSpeedCurve.AddKey(speed / maxSpeed, distanct);
            distanct += speed;
            time += Time.deltaTime;
            speed -= brake;
            distancBrakect += brake;
        }
        
        float maxTime = brakeTimeCurve.Evaluate(maxSpeed / maxSpeed);
        float maxDistanceBrake = brakeDistanceCurve.Evaluate(maxSpeed / maxSpeed);
        float maxSpeedBrake = brakeSpeedCurve.Evaluate(maxSpeed / maxSpeed);

        speed = maxSpeed;
        distanct = 0;
        time = 0;
        brakeCon = 0;
        distancBrakect = 0;
        brakeSpeedCurve = new AnimationCurve();
        brakeDistanceCurve = new AnimationCurve(); 
        brakeTimeCurve = new AnimationCurve();

        while (speed > -10)
        {
            brakeTimeCurve.AddKey((maxSpeed - speed) / maxSpeed, time);
            // Keyed by speed fraction with the distance still to go. In the example, 1 maps to
            // 250, 0.75 to 150, 0.5 to 75, 0.25 to 25 and 0 to 0.
            brakeDistanceCurve.AddKey(speed / maxSpeed, (maxDistanceBrake - distanct)/1);
            brakeSpeedCurve.AddKey(speed / maxSpeed, distanct);
            // timeToSpeedCurve is created at the start of Setup and filled only in this pass,
            // mapping elapsed time to the speed reached.
            timeToSpeedCurve.AddKey(time, speed);
            distanct += speed;
            time += Time.deltaTime;
            speed -= brake;
            distancBrakect += brake;
        }
    }


}
