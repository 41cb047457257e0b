/*
 * Abstract base for navmesh monsters: it holds the four state objects, the patrol waypoints, the
 * door IDs and the navigation fields that subclasses share. Move sets the agent's destination. For
 * roaming it re-enables arrival checking after a one-second coroutine; otherwise it does so at
 * once. CheckDestinationReached then starts a four-second wait that either hands a non-roaming
 * monster back toward roaming or picks the next waypoint. For later waypoints,
 * CalculateNavMeshPath sets a yaw target and Rotate turns toward it before moving.
 * MoveAcrossOffMeshLink carries the agent over a link by hand and reloads door IDs on arrival.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

public abstract class Monster : MonoBehaviour
{
    [HideInInspector]
    public MONSTER_STATE currentState;
    public List<Vector3> waypoints = new List<Vector3>();
    public StateMachine stateMachine = new StateMachine();

    protected Door door;
    protected Transform player;
    protected Animator animator;
    protected NavMeshAgent navMeshAgent;
    protected Vector3 destination;
    protected Vector3 corner;
    protected Soldier soldier;

    public MonsterState idleState;
    public MonsterState roamState;
    public MonsterState searchState;
    public MonsterState attackState;

    [SerializeField] protected int waypointIndex;
    protected int deathRoom;
    [SerializeField] protected List<int> doorIds = new List<int>();
    public int turn = 1;

    public float damageAmount;
    [SerializeField] protected float damageDistance = 5f;
    [SerializeField] protected float fieldOfView = 90f;
    [SerializeField] protected float doorOpeningForce;
    protected float turningSpeed = 150f;
    protected float seeingAngle;
    protected float playerDistance;
    [SerializeField] protected float seeingDistance;

    public bool checkDestination;
    public bool isInteractingWithDoor;
    public bool Searching;
    [HideInInspector] public bool allowAiming;

    protected bool rotate;
    [SerializeField] protected bool checkedPathObstacle;
    protected bool waypointsLoaded;
    protected IEnumerator wait;
    protected IEnumerator waitM;

    protected RaycastHit hit;

    protected string currentOffMeshLink;

    /// <summary>
    /// Subclasses that override Start must call this, because navMeshAgent and animator are fetched
    /// here.
    /// </summary>
    public virtual void Start()
    {
        // The different states for the monster
        idleState = new IdleState();
        roamState = new RoamState();
        searchState = new SearchState();
        attackState = new AttackState();

        // Get components
        navMeshAgent = gameObject.GetComponent<NavMeshAgent>();
        animator = gameObject.GetComponent<Animator>();
    }

    protected void OnUpdateMonsterWaypoints(List<Vector3> _waypoints)
    {
        // waypointsLoaded is false while the list is rebuilt. Duplicate positions in the input are
        // dropped, and first occurrences keep their order.
        waypointsLoaded = false;

        waypoints.Clear();
        for (int i = 0; i < _waypoints.Count; i++)
        {
            if (!waypoints.Contains(_waypoints[i]))
            {
                waypoints.Add(_waypoints[i]);
            }
        }

        waypointsLoaded = true;
    }

    protected void OnUpdateDoorsID(List<int> doors, int deathRoomNumber)
    {
        doorIds.Clear();

        for (int i = 0; i < doors.Count; i++)
        {
            doorIds.Add(doors[i]);
        }

        deathRoom = deathRoomNumber;
    }

    protected void SearchForPlayer(bool roam)
    {
        if (navMeshAgent.isStopped)
        {
            navMeshAgent.isStopped = false;
        }

        Move(destination, roam);
    }

    public virtual void SetDestination(bool isFirstTime)
    {
        // With no waypoints, the monster heads for the player's current position as a roaming
        // move.
        if (waypoints.Count <= 0)
        {
            destination = player.position;
            Move(destination, true);
            return;
        }

        // Set destination
        if (waypointIndex == waypoints.Count - 1)
        {
            waypointIndex = 0;
        }
        else
        {
            waypointIndex++;
        }

        destination = waypoints[waypointIndex];

        // The first move goes straight to the target. Later ones only compute a turn, and Rotate
        // issues the move once the monster is aligned.
        if (isFirstTime)
        {
            Move(destination, true);
        }
        else
        {
            CalculateNavMeshPath();
        }

        // GetType is compared exactly, so the list is cleared only for Soldier itself, not for
        // types derived from it.
        if (GetType() == typeof(Soldier))
        {
            waypoints.Clear();
        }
    }

    protected virtual void Move(Vector3 position, bool isRoaming)
    {
        navMeshAgent.SetDestination(position);

        if (isRoaming)
        {
            waitM = Wait(1);
            StartCoroutine(waitM);
        }
        else
        {
            checkDestination = true;
        }
    }

    protected virtual void CheckDestinationReached()
    {
        float remainingDistance = navMeshAgent.remainingDistance;

        // Arrival means less than 0.1 units remain; the lower bound rejects negative readings.
        if (remainingDistance < 0.1f && remainingDistance >= 0f)
        {
            wait = Wait(4);
            StartCoroutine(wait);
            animator.SetFloat("Speed", 0);
            // Clearing checkDestination stops later frames from starting another four-second wait.
            checkDestination = false;
        }
    }

    IEnumerator Wait(int time)
    {
        yield return new WaitForSeconds(time);

        // The duration also selects the mode: 4 is the pause after arrival and 1 is the roaming
        // delay. Any other value only waits.
        if (time == 4)
        {
            if (stateMachine.CurrentState != roamState)
            {
                checkedPathObstacle = false;

                if (stateMachine.monster == soldier)
                {
                    stateMachine.SetState(roamState, soldier);
                }

                yield return null;
            }
            else
            {
                SetDestination(false);
                animator.SetFloat("Speed", 1);
                checkedPathObstacle = false;
                yield return null;
            }
        }
        else if (time == 1)
        {
            checkDestination = true;
            yield return null;
        }

        yield return null;
    }

    protected void CalculateNavMeshPath()
    {
        NavMeshPath path = new NavMeshPath();
        NavMesh.CalculatePath(transform.position, destination, NavMesh.AllAreas, path);
        // corners[0] is the start point, so corners[1] is the first turn or the destination. This
        // needs a path with at least two corners.
        corner = Quaternion.LookRotation(path.corners[1] - transform.position).eulerAngles;
        // Only the yaw toward the corner is kept and then used as Euler angles, so the target
        // rotation is a turn about the vertical axis.
        corner.x = 0;
        corner.z = 0;
        rotate = true;
    }

    protected virtual void Rotate()
    {
        animator.SetFloat("Speed", 0);
        // At 150 degrees per second, a 90-degree turn takes about 0.6 seconds.
        float step = turningSpeed * Time.deltaTime;
        transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.Euler(corner), step);

        // Checks if the rotation is done
        if (transform.rotation == Quaternion.Euler(corner))
        {
            Move(destination, true);
            animator.SetFloat("Speed", 1);
            rotate = false;
        }
    }

    protected void MoveAcrossOffMeshLink(RaycastHit hitInfo)
    {
        OffMeshLinkData data = navMeshAgent.currentOffMeshLinkData;

        // The link's end point is raised by baseOffset, so the transform ends at the height the
        // agent normally keeps.
        Vector3 newPos = data.endPos + (Vector3.up * navMeshAgent.baseOffset);
        // Agent rotation is switched off while the transform is driven by hand, and switched back
        // on after arrival.
        navMeshAgent.updateRotation = false;

        Vector3 doorForce = new Vector3(40f, 0, 40f);

        if (navMeshAgent.transform.position != newPos)
        {
            // Each frame moves at most the agent's speed times the frame time. Arrival is seen on
            // a later frame, when the position equals the end point.
            navMeshAgent.transform.position = Vector3.MoveTowards(transform.position, newPos, navMeshAgent.speed * Time.deltaTime);

            if (newPos - transform.position != Vector3.zero)
            {
                navMeshAgent.transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(newPos - transform.position), 2.5f * Time.deltaTime);
            }

            // While moving, any hit passed in with a transform makes the monster push the door
            // field every frame.
            if (hitInfo.transform != null)
            {
                isInteractingWithDoor = true;
                door.Interact(doorForce, transform.forward);
            }
        }
        else
        {            
            transform.position = newPos;

            List<int> doors = new List<int>();
            int deathRoom = 0;
            // On arrival, an upward ray of length 4 starts one unit above the monster and looks
            // for a room trigger. A hit loads that room's door IDs and death room; with no hit,
            // the IDs are cleared and the death room is set to 0.
            if (Physics.Raycast(new Vector3(transform.position.x, transform.position.y + 1f, transform.position.z), transform.up, out RaycastHit hit, 4))
            {
                doors = hit.transform.GetComponent<MonsterRoomTrigger>().DoorIdsForThisRoom;
                deathRoom = hit.transform.GetComponent<MonsterRoomTrigger>().MonsterDeathRoom;
            }

            OnUpdateDoorsID(doors, deathRoom);

            if (transform.position == newPos)
            {
                navMeshAgent.CompleteOffMeshLink();                
            }

            navMeshAgent.updateRotation = true;
            isInteractingWithDoor = false;

            // Room triggers listen for this event and re-activate their off-mesh links.
            Managers.Instance.m_EventManager.TriggerEvent(EVENT.TOGGLE_OFFMESHLINK_ACTIVE);

            checkedPathObstacle = false;
        }
    }
}
