/*
 * Runs a gun-carrying monster that chases the player and fires bursts. OnEnable subscribes to
 * waypoint updates, makes a fresh SoldierController, forces the attack state, swaps ambience for
 * chase music and rearms; OnDisable undoes these steps. Each unpaused frame, Update finds the
 * player, handles off-mesh links, applies contact damage and calls HandleAttackState, which chases
 * when out of range and stops to aim when in range with a clear line. ReadyToShoot starts Shoot
 * repeating for an eight-round burst, tracked by the controller's isAiming and isShooting flags,
 * and ReadyTOAim rearms.
 */
using System.Collections;
using UnityEngine;

public class Soldier : Monster
{
    [SerializeField] private Transform bulletSpawnPoint = null;
    Light muzzleFlash;
 
    const string PLAYER_TAG = "Player";

    const string ANIM_DOOR_OPENNING = "DoorBasher";
    const string ANIM_AIM = "Aim";
    const string ANIM_SHOOT = "Shoot";
    const string ANIM_SPEED = "Speed";
    
    [SerializeField] float gunDamage = 10;
    /// <summary>
    /// Rounds left in the current burst; Shoot counts it down, and Reset and ReadyTOAim set it back
    /// to 8.
    /// </summary>
    [SerializeField] int bulletAmount = 8;
    [SerializeField] int attackRange = 4;
    /// <summary>
    /// Which shots of a burst can hurt the player, counted from 1; see Shoot.
    /// </summary>
    [SerializeField] int bulletStartToHitPlayer = 1;
    [SerializeField] int bulletStopToHitPlayer = 6;

    Vector3 shootDirection;

    SoldierController soldierController;

    void OnEnable()
    {
        Managers.Instance.m_EventManager.AddListener<System.Collections.Generic.List<Vector3>>(EVENT.UPDATE_MONSTER_WAYPOINTS, OnUpdateMonsterWaypoints);

        soldierController = new SoldierController();

        // Switches only when not already attacking, so re-enabling does not rerun the state's
        // Enter.
        if (stateMachine.CurrentState != attackState)
        {
            stateMachine.SetState(attackState, this);
        }

        Managers.Instance.m_AudioManager.StopAudio("event:/Ambience/BASEMENT", STOP_AUDIO_ACTION.REMOVE_FROM_LIST);
        Managers.Instance.m_AudioManager.PlayAudio("event:/Music/NIKITA_CHASE");

        Reset();

        allowAiming = true;
    }

    void OnDisable()
    {
        Managers.Instance.m_AudioManager.StopAudio("event:/Music/NIKITA_CHASE", STOP_AUDIO_ACTION.REMOVE_FROM_LIST);
        Managers.Instance.m_EventManager.RemoveListener<System.Collections.Generic.List<Vector3>>(EVENT.UPDATE_MONSTER_WAYPOINTS, OnUpdateMonsterWaypoints);

        if (muzzleFlash != null && muzzleFlash.enabled)
        {
            muzzleFlash.enabled = false;
        }

        // Stops the repeating Shoot call started by ReadyToShoot; the invoke name string matches
        // the method name.
        CancelInvoke(ANIM_SHOOT);

        soldierController.isShooting = false;

    }

    public override void Start()
    {
        base.Start();

        // Overrides the serialized spawn point with the child at path 0/0/0; the muzzle flash
        // light sits at 0/0/1.
        bulletSpawnPoint = gameObject.transform.GetChild(0).GetChild(0).GetChild(0);
        muzzleFlash = gameObject.transform.GetChild(0).GetChild(0).GetChild(1).GetComponent<Light>();

        shootDirection = new Vector3();

        stateMachine.SetState(attackState, this);
    }

    private void Update()
    {

        // A zero time scale means paused, so nothing moves or deals damage.
        if (Time.timeScale == 0f)
        {
            return;
        }

        if (stateMachine.CurrentState != null)
        {
            if (player == null)
            {
                 player = Managers.Instance.m_GameManager.PlayerTransform;          
            }

            HandleOffMeshLink();

            playerDistance = Vector3.Distance(transform.position, player.position);

            // Contact damage accrues over time whenever the soldier is within damageDistance,
            // apart from any shooting.
            if (playerDistance <= damageDistance)
            {
                player.GetComponent<PlayerBehaviour>().Player.Status.TakeDamageOvertime(damageAmount, Time.deltaTime);
            }

            HandleAttackState();
        }
    }

    #region OTHER

    private void HandleOffMeshLink()
    {
        if (navMeshAgent.isOnOffMeshLink)
        {
            // The flag keeps MoveAcrossOffMeshLink from starting again on later frames while the
            // soldier is still on the link.
            if (!checkedPathObstacle)
            {
                MoveAcrossOffMeshLink(new RaycastHit());
                checkedPathObstacle = true;
            }
        }
    }

    #endregion // OTHER

    #region ATTACK MECHANICS

    private void HandleAttackState()
    {
        // Example with attackRange 4: with the player 6 units away and no burst under way, the
        // soldier walks toward the player; 6 units away mid-burst, it only turns; 3 units away
        // with a clear line, it stops and aims. Being out of range while aiming but not yet
        // shooting matches no case, so nothing happens that frame.
        if(playerDistance > attackRange && !soldierController.isShooting && !soldierController.isAiming)
        {
            EnableWalkingAbility();

            destination = player.position;
            Move(destination, false);

            animator.SetBool(ANIM_AIM, false);

            return;
        }

        if (playerDistance > attackRange && soldierController.isShooting)
        {
            TurnTowardsTarget();
            
            return;
        }

        if (playerDistance <= attackRange)
        {
            TurnTowardsTarget();

            if (soldierController.HasNoObstacleBetweenBulletSpawnPointAndPlayer
                (bulletSpawnPoint.position, player.position))
            {
                DisableWalkingAbility();

                if (allowAiming)
                {
                    Aim();
                }
            }
            else
            {
                // With line of sight blocked, it tries to walk, which the controller refuses while
                // aiming or shooting.
                EnableWalkingAbility();
            }
        }
    }

    private void TurnTowardsTarget()
    {
        Quaternion lookRotation = Quaternion.LookRotation(player.position - transform.position);
        // Covers 5 × deltaTime of the remaining turn each frame, for example 10% at a deltaTime of
        // 0.02, so the turn eases in rather than snapping.
        transform.rotation = Quaternion.Lerp(transform.rotation, lookRotation, 5 * Time.deltaTime);
    }

    private void Aim()
    {
        soldierController.isAiming = true;
        animator.SetBool(ANIM_AIM, true);
    }

    private void Shoot()
    {
        // With the defaults (1 and 6), these are 8 and 3. bulletAmount is 8 on the first shot and
        // counts down, so shots 1 to 6 can hurt and shots 7 and 8 cannot.
        int maxBulletsLeftToHit = 9 - bulletStartToHitPlayer;
        int minBulletsLeftToHit = 9 - bulletStopToHitPlayer;

        shootDirection = (player.position - bulletSpawnPoint.position).normalized;
        
        RaycastHit hit;

        // A shot only fires visibly when the ray hits something within 10 units; a miss still
        // spends a round below.
        if (Physics.Raycast(bulletSpawnPoint.position, shootDirection, out hit, 10))
        {
            muzzleFlash.enabled = true;
            Managers.Instance.m_AudioManager.Play3DAudio("event:/SFX/Monsters/Soldier/GUNSHOT_3", gameObject.transform.position);

            if (hit.collider.GetComponent<PlayerBehaviour>() != null)
            {
                if (hit.collider.GetComponent<PlayerBehaviour>().Player != null)
                {
                    if (bulletAmount <= maxBulletsLeftToHit && bulletAmount >= minBulletsLeftToHit)
                    {
                        player.GetComponent<PlayerBehaviour>().Player.Status.TakeDamage(gunDamage);
                    }
                }
            }

            // StartCoroutine cannot run on an inactive object, so the flash is only scheduled off
            // while the soldier is enabled.
            if (isActiveAndEnabled)
            {
                StartCoroutine(WaitBetweenShooting(0.1f));
            }
        }

        bulletAmount--;

        if (bulletAmount == 0)
        {
            // After the eighth round the burst ends: the shooting flag, the animation and the
            // repeating invoke are all stopped.
            soldierController.isShooting = false;

            animator.SetBool(ANIM_SHOOT, false);

            CancelInvoke(ANIM_SHOOT);
        }
    }

    public IEnumerator WaitBetweenShooting(float time)
    {
        yield return new WaitForSeconds(time);
        muzzleFlash.enabled = false;

        yield return null;
    }

    private void ReadyTOAim()
    {
        // Reopens aiming and refills the burst for the next cycle.
        allowAiming = true;
        bulletAmount = 8;
    }

    private void ReadyToShoot()
    {
        soldierController.isAiming = false;
        soldierController.isShooting = true;
        allowAiming = false;

        // Shoot is first called after 0.1 s and then every 0.5 s, so an eight-round burst lasts
        // about 3.6 s.
        InvokeRepeating(ANIM_SHOOT, 0.1f, 0.5f);

        animator.SetBool(ANIM_AIM, false);
        animator.SetBool(ANIM_SHOOT, true);
    }

    private void DisableWalkingAbility()
    {
        if (!navMeshAgent.isStopped)
        {
            navMeshAgent.isStopped = true;
        }

        animator.SetFloat(ANIM_SPEED, 0);
    }

    private void EnableWalkingAbility()
    {
        // Walking resumes only when all references exist and the controller reports no door
        // opening, aiming or shooting; it then also sets the animator speed to 1.
        if (soldierController != null)
        {
            if (soldierController.CanEnableWalkingAbility())
            {
                if (navMeshAgent != null)
                {
                    if (animator != null)
                    {
                        if (navMeshAgent.isStopped)
                        {
                            navMeshAgent.isStopped = false;
                        }

                        animator.SetFloat(ANIM_SPEED, 1);
                    }
                }
            }
        }
    }

    #endregion // ATTACK MECHANICS


    #region OTHER

    public void Reset()
    {
        // muzzleFlash is assigned in Start, which Unity calls after the first OnEnable, so it can
        // still be null here.
        if (muzzleFlash != null && muzzleFlash.enabled)
        {
            muzzleFlash.enabled = false;
        }

        bulletAmount = 8;

        EnableWalkingAbility();
    }

    #endregion // OTHER
}
