using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

/// <summary>
/// Chasing monster. Sight is a linecast plus a field-of-view test. A door met on an off-mesh link
/// decides whether it crosses, reroutes or waits.
/// </summary>
public class Outsider : Monster
{
    public GameObject DoorBugEffect;
    public GameObject deathParticles;

    //Control Path Variables
    private GameObject currentDoor;
    public bool IsDead = false;
    public bool IsInDeathRoom;
    private bool canDestroyDoors = true;

    //Movement variables
    private bool hasMovedAfterDoorHasBeenOpened = false;
    private Vector3 startPosition;
    private Vector3 endPosition;

    private void OnEnable()
    {
        // Added here and removed in OnDisable with the same type arguments, so a disabled monster
        // gets no waypoint or door updates.
        Managers.Instance.m_EventManager.AddListener<List<Vector3>>(EVENT.UPDATE_MONSTER_WAYPOINTS, OnUpdateMonsterWaypoints);
        Managers.Instance.m_EventManager.AddListener<List<int>, int>(EVENT.UPDATE_DOORS_ID, OnUpdateDoorsID);

        // Restored on every enable, because WaitDying in death room 2 clears it.
        canDestroyDoors = true;
    }

    private void OnDisable()
    {
        Managers.Instance.m_AudioManager.StopAudio("event:/Ambience/OUTSIDER_CHASING", STOP_AUDIO_ACTION.REMOVE_FROM_LIST); //stop OUTSIDER_CHASING sound

        Managers.Instance.m_EventManager.RemoveListener<List<Vector3>>(EVENT.UPDATE_MONSTER_WAYPOINTS, OnUpdateMonsterWaypoints);
        Managers.Instance.m_EventManager.RemoveListener<List<int>, int>(EVENT.UPDATE_DOORS_ID, OnUpdateDoorsID);

        //disable exclamation mark and mobile sprite
        this.gameObject.transform.GetChild(3).GetChild(0).gameObject.SetActive(true);
        // The order of children under child 3 is relied on. Index 0 is shown outside a chase, 1
        // during attack, and 2 in death rooms 1 and 2.
        this.gameObject.transform.GetChild(3).GetChild(1).gameObject.SetActive(false);
        this.gameObject.transform.GetChild(3).GetChild(2).gameObject.SetActive(false);

        stateMachine.SetState(idleState, this); //reset state to idle state if respawn monster
    }

    public override void Start()
    {
        base.Start();

        //wait until waypoints have been loaded
        StartCoroutine(WaitForLoadedWaypoints());
    }

    void Update()
    {
        if (Time.timeScale == 0 || IsDead) //escapes function if Time.timescale is 0 (pause)
        {
            animator.SetFloat("Speed", 0);
            return;
        }

        if (player == null)
        {
            player = Managers.Instance.m_GameManager.PlayerTransform;
            return;
        }

        if (stateMachine.CurrentState != null)
        {
            //get the angle between player and monster
            seeingAngle = Vector3.Angle(player.position - transform.position, transform.forward);

            // Both line ends sit 1.6 units above the pivots. The first collider crossing that line
            // decides sight.
            Vector3 rayPosition = new Vector3(transform.position.x, transform.position.y + 1.6f, transform.position.z);
            Vector3 playerRayPosition = new Vector3(player.position.x, player.position.y + 1.6f, player.position.z);

            //for debugging purpose
            Debug.DrawLine(rayPosition, playerRayPosition, Color.red);

            // hit is a field. It is read again below for damage and for ending the search.
            if (Physics.Linecast(rayPosition, playerRayPosition, out hit))
            {
                if (hit.collider != null)
                {
                    // playerDistance here is still last frame's value. It is updated further down.
                    if (hit.collider.CompareTag("Player") && seeingAngle < fieldOfView) //if the object hitted by the collider is the player and the angle is smaller than the field of view
                    {
                        //attack mode under the seeing distance
                        if (playerDistance <= seeingDistance && stateMachine.CurrentState != attackState)
                        {
                            SetAttackState();
                        }
                        //roaming mode over the seeing distance
                        else if (playerDistance > seeingDistance && stateMachine.CurrentState != roamState)
                        {
                            stateMachine.SetState(roamState, this);

                            //disable exclamation mark and mobile sprite
                            this.gameObject.transform.GetChild(3).GetChild(0).gameObject.SetActive(true);
                            this.gameObject.transform.GetChild(3).GetChild(1).gameObject.SetActive(false);
                            this.gameObject.transform.GetChild(3).GetChild(2).gameObject.SetActive(false);

                            Managers.Instance.m_AudioManager.StopAudio("event:/Ambience/OUTSIDER_CHASING", STOP_AUDIO_ACTION.REMOVE_FROM_LIST); //stop OUTSIDER_CHASING sound
                        }
                    }

                    //if the monster lost the player the monster will enter roaming state
                    else if (!hit.collider.CompareTag("Player") && !Searching && stateMachine.CurrentState != roamState)
                    {
                        stateMachine.SetState(roamState, this);

                        //disable exclamation mark and mobile sprite
                        this.gameObject.transform.GetChild(3).GetChild(0).gameObject.SetActive(true);
                        this.gameObject.transform.GetChild(3).GetChild(1).gameObject.SetActive(false);
                        this.gameObject.transform.GetChild(3).GetChild(2).gameObject.SetActive(false);

                        Managers.Instance.m_AudioManager.StopAudio("event:/Ambience/OUTSIDER_CHASING", STOP_AUDIO_ACTION.REMOVE_FROM_LIST); //stop OUTSIDER_CHASING sound
                    }
                }
            }

            //check if navMesh is in offMeshLink
            if (navMeshAgent.isOnOffMeshLink)
            {
                if (navMeshAgent.currentOffMeshLinkData.offMeshLink != null) //make sure we have an offmeshlink
                {
                    //get the script that contains doors to rooms
                    door = navMeshAgent.currentOffMeshLinkData.offMeshLink.gameObject.GetComponent<MonsterRoomTrigger>().Door.GetComponent<Door>();

                    //send raycasts in the middle of the start/end tranforms of offmeshlink
                    startPosition = navMeshAgent.currentOffMeshLinkData.offMeshLink.startTransform.TransformPoint(-Vector3.right * 0.6f);
                    endPosition = navMeshAgent.currentOffMeshLinkData.offMeshLink.endTransform.TransformPoint(-Vector3.right * 0.6f);

                    //send raycast
                    RaycastHit linkHit;
                    // The Door is looked up two parents above the hit collider, so door colliders
                    // must sit at that depth; a collider with no grandparent is passed over.
                    if (Physics.Linecast(startPosition, endPosition, out linkHit) && linkHit.transform.parent != null && linkHit.transform.parent.parent != null)//if raycast is hitting a wall
                    {
                        if (linkHit.transform.parent.parent.GetComponent<Door>() != null && !linkHit.transform.parent.parent.GetComponent<Door>().IsClosed)//hit wall has door and it's open
                        {
                            MoveAcrossOffMeshLink(linkHit);
                        }

                        //if raycast is hitting a wall with a closed door and it checked for regular obstacle
                        else if (linkHit.transform.parent.parent.GetComponent<Door>() != null && linkHit.transform.parent.parent.GetComponent<Door>().IsClosed && !isInteractingWithDoor && !checkedPathObstacle)
                        {
                            // Runs once per closed door. isInteractingWithDoor and
                            // checkedPathObstacle keep it from repeating while the agent is
                            // stopped.
                            currentDoor = linkHit.transform.parent.parent.gameObject; //currentDoor is the obstacle

                            hasMovedAfterDoorHasBeenOpened = false;

                            //stop navmesh update routine and wait for new waypoints to be generated
                            navMeshAgent.isStopped = true; //stop navmesh before updating

                            if (waypointIndex != 0) //if this is not the first waypoint, the current waypoint is an offsetted so you can reach the offmeshlink
                            {
                                waypointIndex--; //remove offset
                                checkedPathObstacle = true; //no updating new waypoints
                            }

                            //get doors in current room
                            else
                            {
                                // At the first waypoint the monster reroutes through another open
                                // door of the room instead.
                                GetDoorsFromCurrentRoom();
                            }
                        }

                        //continue navmesh after new waypoints have been created
                        else if (linkHit.transform.parent.parent.GetComponent<Door>() != null && linkHit.transform.parent.parent.GetComponent<Door>().IsClosed && isInteractingWithDoor)
                        {
                            // A closed door is crossed only once the door interaction has begun.
                            MoveAcrossOffMeshLink(linkHit);
                        }
                    }

                    //if raycast hits nothing a wall, continue jumping over offmeshlink
                    else if (!Physics.Linecast(startPosition, endPosition, out linkHit))
                    {
                        // Nothing lies between the link ends, so linkHit holds no collider here.
                        MoveAcrossOffMeshLink(linkHit);
                    }
                }
            }

            // Once the remembered closed door opens, the chase resumes 0.2 s later. Clearing
            // currentDoor keeps the coroutine from starting again.
            if (currentDoor != null && !currentDoor.GetComponent<Door>().IsClosed && !hasMovedAfterDoorHasBeenOpened)
            {
                hasMovedAfterDoorHasBeenOpened = true;

                currentDoor = null;

                StartCoroutine(WaitBeforeMovingAfterDoorHasOpened());
            }

            //if the player is within a certain distance, attack the player
            playerDistance = Vector3.Distance(transform.position, player.position);
            // Damage needs the player to be close and the last linecast's first hit to be the
            // player. It is scaled by frame time.
            if (playerDistance <= damageDistance && hit.collider != null && hit.collider.CompareTag("Player"))
            {
                player.GetComponent<PlayerBehaviour>().Player.Status.TakeDamageOvertime(damageAmount, Time.deltaTime);
            }

            //update navmesh depending on state
            if (stateMachine.CurrentState == idleState)
            {
                if (!navMeshAgent.isStopped)//if mesh is not stopped, stop it
                {
                    navMeshAgent.isStopped = true;
                    animator.SetFloat("Speed", 0);
                    animator.speed = 1;
                }
            }

            //roam between the generated waypoints
            else if (stateMachine.CurrentState == roamState)
            {
                if (checkDestination) //if monster reach the destination, create a new waypoints
                    CheckDestinationReached();

                if (rotate) //if monster stop, rotate the monster
                    Rotate();
            }

            //chasing the player
            else if (stateMachine.CurrentState == attackState)
            {
                // Inside 1.5 units the agent halts, but the destination below still tracks the
                // player.
                if (playerDistance > 1.5f)
                {
                    navMeshAgent.isStopped = false;
                    animator.SetFloat("Speed", 1);
                }
                else if (playerDistance <= 1.5f)
                {
                    navMeshAgent.isStopped = true;
                    animator.SetFloat("Speed", 0);
                }

                //the new destination will be the player's position
                destination = player.position;
                Move(destination, false);

                // Searching ends only when the line is blocked and the player is beyond
                // seeingDistance. The lost-sight branch then switches to roaming on the next
                // frame.
                if (hit.collider != null && !hit.collider.CompareTag("Player") && playerDistance > seeingDistance)
                    Searching = false;
            }
        }
    }

    //change the state to attack state
    private void SetAttackState()
    {
        stateMachine.SetState(attackState, this);      //set to running/attack state
        Managers.Instance.m_EventManager.TriggerEvent(EVENT.TOGGLE_OFFMESHLINK_ACTIVE);

        //enable red exclamation marks and mobile sprite
        this.gameObject.transform.GetChild(3).GetChild(0).gameObject.SetActive(false);
        this.gameObject.transform.GetChild(3).GetChild(1).gameObject.SetActive(true);
        this.gameObject.transform.GetChild(3).GetChild(2).gameObject.SetActive(false);

        Managers.Instance.m_AudioManager.StopAudio("event:/Ambience/LETTING_OUTSIDER_INSIDE", STOP_AUDIO_ACTION.REMOVE_FROM_LIST); //stop LETTING_OUTSIDER_INSIDE sound
        Managers.Instance.m_AudioManager.PlayAudio("event:/Ambience/OUTSIDER_CHASING", false); // play OUTSIDER_CHASING sound
    }

    private IEnumerator WaitBeforeMovingAfterDoorHasOpened()
    {
        yield return new WaitForSeconds(0.2f);

        SetAttackState();
        yield return null;
    }

    private IEnumerator WaitForLoadedWaypoints()
    {
        while (!waypointsLoaded)
        {
            yield return null;
        }
        player = Managers.Instance.m_GameManager.PlayerTransform;
        animator.SetFloat("Speed", 1);
        animator.speed = 2;
        //set initial state
        if (currentState == MONSTER_STATE.IDLE)
        {
            stateMachine.SetState(idleState, this);
            waypointIndex = 0;
        }
        else if (currentState == MONSTER_STATE.ROAM)
        {
            stateMachine.SetState(roamState, this);
            // Roaming starts at the last waypoint, e.g. index 4 of 5.
            waypointIndex = waypoints.Count - 1;
        }
        yield return null;
    }

    private void GetDoorsFromCurrentRoom()
    {
        List<GameObject> tmpDoorList = new List<GameObject>();

        //when the monster has reached it's waypointlimit it will set a new navmesh to the room the monster is in atm
        for (int i = 0; i < Managers.Instance.m_GameManager.Doors.Count; i++)
        {
            GameObject doorObject = Managers.Instance.m_GameManager.Doors[i];

            for (int j = 0; j < doorIds.Count; j++)
            {
                // Only open doors whose ObjectID is in doorIds are kept. A door matching several
                // ids is added once per match.
                if (doorObject != null && !doorObject.GetComponent<Door>().IsClosed && doorIds[j] == doorObject.GetComponent<Door>().ObjectID)
                {
                    tmpDoorList.Add(doorObject);
                }
            }
        }

        //when removing objects from list we sometimes get null objects, we need to ignore them
        if (tmpDoorList.Count == 0)//if the dor list are all null go back a step
        {
            // With no open door the monster steps 1.4 units back and goes idle. The chase sound
            // keeps playing only in the death room.
            Vector3 backPos = transform.position - transform.forward * 1.4f;
            navMeshAgent.Warp(backPos);
            if (!IsInDeathRoom)
                Managers.Instance.m_AudioManager.StopAudio("event:/Ambience/OUTSIDER_CHASING", STOP_AUDIO_ACTION.REMOVE_FROM_LIST); //stop OUTSIDER_CHASING sound

            stateMachine.SetState(idleState, this);
        }

        else if (tmpDoorList.Count != 0)
        {
            // Get both "halves" (there are 2 depending on the directionality x)

            OffMeshLink linkStart = navMeshAgent.currentOffMeshLinkData.offMeshLink.startTransform.GetComponent<OffMeshLink>();
            OffMeshLink linkEnd = navMeshAgent.currentOffMeshLinkData.offMeshLink.endTransform.GetComponent<OffMeshLink>();
            //Deactivate THIS specific link to update the agent (activated is internal unity code
            linkStart.activated = false;
            linkEnd.activated = false;

            Vector3 backPos = transform.position - transform.forward;
            navMeshAgent.Warp(backPos);
            navMeshAgent.autoRepath = true;

            if (stateMachine.CurrentState == attackState)
            {
                destination = player.position;
            }

            // The next link on the new path is tested the same way. An open door or a clear line
            // lets the monster move. Anything else leaves it stopped with autoRepath on.
            Vector3 nextStartPosition = navMeshAgent.nextOffMeshLinkData.startPos;
            Vector3 nextEndPosition = navMeshAgent.nextOffMeshLinkData.endPos;

            //send raycast
            if (Physics.Linecast(nextStartPosition, nextEndPosition, out RaycastHit hit))
            {

                if (hit.transform.parent != null && hit.transform.parent.parent != null && hit.transform.parent.parent.GetComponent<Door>() != null && !hit.transform.parent.parent.GetComponent<Door>().IsClosed)//hit wall has door and it's open
                {
                    Move(destination, true);
                }
            }
            else if (!Physics.Linecast(nextStartPosition, nextEndPosition, out hit))
            {
                Move(destination, false);

                navMeshAgent.autoRepath = false;
            }
        }


    }

    /// <summary>
    /// Order of steps: wait 2 s, play the bug effect on each door unless disabled, handle the death
    /// room, wait 3 s, unlock and hide the doors, resume the attack, count the turn.
    /// </summary>
    public IEnumerator WaitDying(GameObject[] doors)
    {
        yield return new WaitForSeconds(2.0f);

        if (canDestroyDoors)
        {
            for (int i = 0; i < doors.Length; i++)
            {
                GameObject doorObject = doors[i];

                GameObject effect = Instantiate(DoorBugEffect, doorObject.transform.position, doorObject.transform.localRotation);
                effect.GetComponent<ParticleSystem>().Play();
                Managers.Instance.m_AudioManager.Play3DAudio("event:/SFX/Monsters/Outsider/BUGS_FLYING_ON_DOOR", doorObject.transform.position, true); //play BUGS_FLYING_ON_DOOR sound

                //Destroy the effect
                Destroy(effect, 3.0f);
            }
        }

        if (deathRoom == 1 || deathRoom == 2)
        {
            //disable exclamation mark and mobile sprite
            this.gameObject.transform.GetChild(3).GetChild(0).gameObject.SetActive(false);
            this.gameObject.transform.GetChild(3).GetChild(1).gameObject.SetActive(false);
            this.gameObject.transform.GetChild(3).GetChild(2).gameObject.SetActive(true);

            if (deathRoom == 2)
            {
                // From then on, later calls skip the door effects until OnEnable restores the
                // flag.
                canDestroyDoors = false;
            }
        }
        else if (deathRoom == 3)
        {
            for (int i = 0; i < doors.Length; i++)
            {
                doors[i].GetComponent<Door>().IsLocked = false;
            }

            Managers.Instance.m_EventManager.TriggerEvent(EVENT.MONSTER_ACTION, new MonsterActionParameters(MONSTER_ACTION.DISABLE, MONSTERS.OUTSIDER));
            // yield return null only waits a frame. Room 3 still reaches the 3 s wait, hides the
            // doors and sets the attack state.
            yield return null;
        }

        //Wait a couple of seconds for the effect to be showing
        yield return new WaitForSeconds(3.0f);

        //After the effect, unlock and destroy the door
        for (int i = 0; i < doors.Length; i++)
        {
            //Open the lock
            doors[i].GetComponent<Door>().IsLocked = false;

            doors[i].SetActive(false);
        }

        SetAttackState();
        turn++;
        yield return null;
    }
}
