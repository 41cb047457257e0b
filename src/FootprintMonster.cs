/*
 * A monster that chases the player on the navmesh and leaves footprints behind it. Each frame,
 * Update measures whether the player is facing it and runs a line-of-sight check. That check stops
 * the agent while the player watches it and lets it move otherwise. Update also deals damage
 * within damageDistance and halts the monster within 1.2 units. While the timer flag is set,
 * footprints spawn at random intervals, and at most twelve are kept. Enabling swaps the ambience
 * for the monster's music. Disabling removes it from the monster manager and destroys its
 * footprints and itself.
 */
using FMODUnity;
using System;
using System.Collections.Generic;
using UnityEngine;

public class FootprintMonster : Monster
{
    public List<GameObject> footprintList = new List<GameObject>();
    private float timerTime = 0;
    private float spawnTime = 0;
    private Quaternion rotationQ;

    private Vector3 movePosition;
    private Vector3 rotation;
    private Vector3 rightLocation;
    private Vector3 leftLocation;

    public bool AllowMovement = false;
    private bool timer = false;
    private bool hasGotRandomValue = false;
    private bool hasRightSpawned = false;

    public bool HasObjectRemoved;

    [EventRef]
    public string EventPath;

    private void OnEnable()
    {
        Managers.Instance.m_AudioManager.StopAudio("event:/Ambience/GHOST_TOILET", STOP_AUDIO_ACTION.REMOVE_FROM_LIST);
        Managers.Instance.m_AudioManager.PlayAudio("event:/Music/FOOTPRINT_MONSTER", false);
    }
    
    private void OnDisable()
    {
        Managers.Instance.m_AudioManager.StopAudio("event:/Music/FOOTPRINT_MONSTER", STOP_AUDIO_ACTION.REMOVE_FROM_LIST);
        for (int i = 0; i < Managers.Instance.m_MonsterManager.Monsters.Count; i++)
        {
            // Entries are matched by the instantiated object's name, so any clone of this prefab
            // is removed, not only this instance.
            if (Managers.Instance.m_MonsterManager.Monsters[i] != null && Managers.Instance.m_MonsterManager.Monsters[i].name == "CH_FootprintMonster(Clone)")
            {
                // The index steps back after a removal, so the entry moved into its place is checked too.
                Managers.Instance.m_MonsterManager.Monsters.RemoveAt(i--);
            }
        }
        for (int j = 0; j < footprintList.Count; j++)
        {
            Destroy(footprintList[j]);
        }
        Destroy(gameObject);
    }
    
    public override void Start()
    {
        // player serves as a set-up flag, so base setup and the child-point positions run only
        // once even if Start is called again.
        if (player == null)
        {
            base.Start();
            player = Managers.Instance.m_GameManager.PlayerTransform;
            rightLocation = this.gameObject.transform.GetChild(0).position;
            leftLocation = this.gameObject.transform.GetChild(1).position;
            rotation = new Vector3(transform.eulerAngles.x - 90f, transform.eulerAngles.y, transform.eulerAngles.z);
            timer = true;
        }
    }

    // Update is called once per frame
    void Update()
    {
        // This is the angle between the player's facing and the vector from monster to player.
        // Above 90 degrees the player is facing toward the monster; facing it straight on gives
        // 180.
        seeingAngle = Vector3.Angle(player.position - transform.position, player.forward);

        LineOfSight();

        rotationQ = Quaternion.Euler(transform.rotation.x, transform.rotation.y, transform.rotation.z);

        playerDistance = Vector3.Distance(transform.position, player.position);
        if (playerDistance <= damageDistance)
        {
            player.GetComponent<PlayerBehaviour>().Player.Status.TakeDamageOvertime(damageAmount, Time.deltaTime);
        }

        // LineOfSight runs earlier in the same frame, so this 1.2-unit check overrides its flags
        // for the frame. The monster halts and stops leaving prints.
        if (playerDistance < 1.2f)
        {
            navMeshAgent.isStopped = true;
            AllowMovement = false;
            timer = false;
        }

        if (timer)
        {
            TimerForSpawningFootprints();
        }

        if (AllowMovement)
        {
            Movement();
        }
    }

    private void LineOfSight()
    {
        Vector3 playerPosition = new Vector3(player.position.x, player.position.y + 0.4f, player.position.z);

        // If the linecast hits nothing, the movement flags stay as they were on the previous
        // frame.
        if (Physics.Linecast(transform.position, playerPosition, out RaycastHit hit))
        {
            // The monster freezes only when nothing blocks the player and the player faces it. A
            // blocking object, or the player looking away, lets it resume the chase.
            if (hit.collider.CompareTag("Player") && seeingAngle > 90f)
            {
                navMeshAgent.isStopped = true;
                AllowMovement = false;
                timer = false;
            }
            else
            {
                AllowMovement = true;
                navMeshAgent.isStopped = false;
                timer = true;
            }
        }
    }

    private void TimerForSpawningFootprints()
    {
        timerTime += Time.deltaTime;

        // A new interval between 0.16 and 0.32 seconds is drawn once per footprint and held until
        // that footprint spawns.
        if (hasGotRandomValue == false)
        {
            spawnTime = UnityEngine.Random.Range(0.16f, 0.32f);
            hasGotRandomValue = true;
        }

        // hasRightSpawned alternates the two branches. Prints come from child 0 with one prefab,
        // then from child 1 with the other, and each resets timerTime to start the next interval.
        if (timerTime >= spawnTime && hasRightSpawned == false)
        {
            // Trimming before adding keeps the list at no more than twelve prints.
            if (footprintList.Count >= 12)
            {
                RemoveFromList();
            }

            rightLocation = this.gameObject.transform.GetChild(0).position;
            rotation = new Vector3(transform.eulerAngles.x, transform.eulerAngles.y + 180f, rotationQ.z);

            var footprintPrefab = Managers.Instance.m_GameManager.monstersAssetBundle.LoadAsset("FootStepL_05") as GameObject;
            // One of the prefab's first four children is picked at random, and only that child is
            // instantiated as the print.
            var textureToShow = footprintPrefab.transform.GetChild(UnityEngine.Random.Range(0, 4)).gameObject;

            GameObject instantiatedFootprint = Instantiate(textureToShow, rightLocation, Quaternion.Euler(rotation));

            footprintList.Add(instantiatedFootprint);
            Managers.Instance.m_AudioManager.Play3DAudio("event:/SFX/Monsters/Footprint/FM_FOOTSTEP", transform.position, true);

            timerTime = 0;
            hasRightSpawned = true;
            hasGotRandomValue = false;
        }
        
        else if (timerTime >= spawnTime && hasRightSpawned == true)
        {
            if (footprintList.Count >= 12)
            {
                RemoveFromList();
            }

            leftLocation = this.gameObject.transform.GetChild(1).position;
            rotation = new Vector3(transform.eulerAngles.x, transform.eulerAngles.y + 180f, rotationQ.z);

            var footprintPrefab = Managers.Instance.m_GameManager.monstersAssetBundle.LoadAsset("FootStepR_05") as GameObject;
            var textureToShow = footprintPrefab.transform.GetChild(UnityEngine.Random.Range(0, 4)).gameObject;

            GameObject instantiatedFootprint = Instantiate(textureToShow, leftLocation, Quaternion.Euler(rotation));

            footprintList.Add(instantiatedFootprint);
            Managers.Instance.m_AudioManager.Play3DAudio("event:/SFX/Monsters/Footprint/FM_FOOTSTEP", transform.position, true);

            timerTime = 0;
            hasRightSpawned = false;
            hasGotRandomValue = false;
        }
    }

    public void FadeOutFootprints()
    {
        // Recoloring happens only with more than six prints. Indices 0–7 get alpha 0.2, 0.4, 0.6
        // and 0.7 in pairs. Prints are appended at the end, so the oldest ones at the front look
        // faintest, and prints past index 7 keep their color.
        if (footprintList.Count > 6)
        {
            for (int i = 0; i < footprintList.Count; i++)
            {
                switch (i)
                {
                    case 0:
                    case 1:
                        footprintList[i].GetComponent<SpriteRenderer>().color = new Color(0, 0, 0, 0.2f);
                        break;
                    case 2:
                    case 3:
                        footprintList[i].GetComponent<SpriteRenderer>().color = new Color(0, 0, 0, 0.4f);
                        break;
                    case 4:
                    case 5:
                        footprintList[i].GetComponent<SpriteRenderer>().color = new Color(0, 0, 0, 0.6f);
                        break;
                    case 6:
                    case 7:
                        footprintList[i].GetComponent<SpriteRenderer>().color = new Color(0, 0, 0, 0.7f);
                        break;

                    default:
                        break;
                }
            }
        }
    }

    public void RemoveFromList()
    {
        // The oldest print is destroyed first. RemoveAll then drops entries destroyed elsewhere,
        // which Unity's overloaded null comparison reports as null. HasObjectRemoved is raised for
        // other code and is never cleared here.
        Destroy(footprintList[0]);
        footprintList.RemoveAt(0);
        footprintList.RemoveAll(list_item => list_item == null);
        HasObjectRemoved = true;
    }

    private void Movement()
    {
        // The destination is reset to the player's current position on every frame that movement
        // is allowed.
        movePosition = player.position;
        navMeshAgent.SetDestination(movePosition);
    }
}
