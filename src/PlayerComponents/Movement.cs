using System;
using UnityEngine;

namespace PlayerComponents
{
    /// <summary>
    /// Stores the movement configuration to be passed to the Movement class.
    /// </summary>
    [Serializable]
    public class MovementConfig
    {
        /// <summary>
        /// Stores the amount of units the player moves per second.
        /// </summary>
        public float WalkSpeed;

        /// <summary>
        /// Stores the amount of units the player moves per second while sprinting.
        /// </summary>
        public float SprintSpeed; // In Meters/second

        /// <summary>
        /// Stores the amount of units the player moves per second while crouching.
        /// </summary>
        public float CrouchSpeed; // In Meters/second

        /// <summary>
        /// Stores the distance between head bobbing motion.
        /// </summary>
        public float StepFrequency; // In Meters

        /// <summary>
        /// Stores the time it takes for the camera to fully transition between a standing and crouching position.
        /// </summary>
        public CrouchData CrouchConfig;

        /// <summary>
        /// Stores the amount of noise the player makes when walking. Attracts monsters within range.
        /// </summary>
        public float WalkMonsterAttractionVolume;

        /// <summary>
        /// Stores the amount of noise the player makes when sprinting. Attracts monsters within range.
        /// </summary>
        public float SprintMonsterAttractionVolume;

        /// <summary>
        /// Stores the amount of noise the player makes when crouching. Attracts monsters within range.
        /// </summary>
        public float CrouchMonsterAttractionVolume;
    }

    /// <summary>
    /// Stores the crouching configuration, in this case the time it takes to go from a fully standing position to a fully crouching position.
    /// </summary>
    [Serializable]
    public class CrouchData
    {
        /// <summary>
        /// Stores the time it takes to go from a standing position to a crouching position.
        /// </summary>
        public float TransitionTime;

        /// <summary>
        /// Stores the current stage of action the crouching position is on.
        /// </summary>
        public float State;
    }

    /// <summary>
    /// Stores all the data related to player movement.
    /// </summary>
    public class Movement
    {
        /// <summary>
        /// Stores whether if the camera should be centered on the left eye or the right eye.
        /// </summary>
        public bool cameraBobbingSide { get; private set; }

        /// <summary>
        /// Stores a refrence to an instance of the CollisionChecker class that handles all raycast collision checking.
        /// </summary>
        private ICollisionChecker m_collisionChecker;
        /// <summary>
        /// A reference to a script that lets use access all Engine function only wrapper interfaced.
        /// </summary>
        public IUnityService m_UnityService;

        /// <summary>
        /// Stores the transform of the camera.
        /// </summary>
        private Transform m_cameraTransform;

        /// <summary>
        /// Stores whether if the sprinting has finished recovering, true means the player can sprint again. 
        /// </summary>
        private bool canSprintAgain;

        /// <summary>
        /// Stores whether if the player is too tired to sprint anymore and should walk instead.
        /// <para>True means the player is too tired, false or otherwise means the player is not tired.</para>
        ///  </summary>
        public bool IsTiredFromSprinting;

        /// <summary>
        /// Stores the position of the player when standing.
        /// </summary>
        private Vector3 m_standingPosition;

        /// <summary>
        /// Stores the position of the player when crouching.
        /// </summary>
        private Vector3 m_crouchingPosition;

        /// <summary>
        /// Stores the position of the player at the start of the level.
        /// </summary>
        private Vector3 startPosition;

        /// <summary>
        /// Gets and sets the MovementConfig defined in the inspector menu in unity to be passed to the class.
        /// </summary>
        public MovementConfig m_movementConfig { get; private set; }
        /// <summary>
        /// Gets and sets the values containing the direction the player is facing in.
        /// </summary>
        public Vector3 Direction { get; private set; }
        /// <summary>
        /// Gets and sets the three axis Velocity the player is moving at.
        /// </summary>
        public Vector3 m_Velocity { get; private set; }
        /// <summary>
        /// Gets and sets if the player is sprinting, true means the player is sprinting. Please use this in condition statements.
        /// </summary>
        public bool IsSprinting { get; private set; }
        /// <summary>
        /// Gets and sets if the player is crouching, true means the player is crouching. Please use this in condition statements.
        /// </summary>
        public bool IsCrouching { get; private set; }
        /// <summary>
        /// Gets and sets if the player is grounded, true means the player is standing on the ground. Please use this in condition statements.
        /// </summary>
        public bool IsGrounded { get; private set; }
        /// <summary>
        /// Gets and sets the position of the player in the head bobbing motion.
        /// </summary>
        public float WalkCycle { get; private set; }

        /// <summary>
        /// This constructor stores the MovementConfig instance that holds all speed and movement behaviours.<br/>
        /// It also checks for whether if a particular service has been filled in as null, if so construct a new instance of this Service class to fill in for it. <br/>
        /// Lastly, this constructor stores the start position of the player.
        /// </summary>
        /// <param name="movementConfig">A class containing all speed and movement behaviours</param>
        /// <param name="cameraTransform">The transform component of the camera</param>
        public Movement(MovementConfig movementConfig, Transform cameraTransform, CapsuleCollider capsuleCollider, ICollisionChecker collisionChecker, IUnityService unityService)
        {
            // Velocity starts at zero so the first read of m_Velocity before any Move call gives
            // no drift.
            m_Velocity = Vector3.zero;
            m_cameraTransform = cameraTransform;
            // The Rigidbody is looked up from the camera's parents, so the camera must sit under
            // the player's Rigidbody or this throws on a null reference.
            Rigidbody playerRigidbody = m_cameraTransform.GetComponentInParent<Rigidbody>();
            startPosition = playerRigidbody.position;
            m_movementConfig = movementConfig;
            if (unityService == null)
            {
                m_UnityService = new UnityService();
            }
            else
            {
                m_UnityService = unityService;
            }

            if (collisionChecker == null)
            {
                // The default checker is built after m_UnityService is set, because it takes that
                // service; swapping these two blocks would hand it null.
                m_collisionChecker = new CollisionChecker(capsuleCollider, m_UnityService);
            }
            else
            {
                m_collisionChecker = collisionChecker;
            }
            // Sprinting starts allowed; it is only blocked after the player tires while still
            // holding sprint.
            canSprintAgain = true;
        }

        /// <summary>
        /// Serves as a public method to calculate the new position of the player with different factors such as whether in the player is colliding, the movement input and the delta time.
        /// </summary>
        /// <param name="position">Vector3 position of the player</param>
        /// <param name="direction">Vector3 direction the player is facing in</param>
        /// <param name="sprintInput">Boolean, true means the player holding the sprint key.</param>
        /// <param name="isTired">Boolean, true means the player is too tired to sprint.</param>
        /// <param name="crouchInput">Boolean, true means the player is crouching (holding the crouch key).</param>
        /// <param name="collider">Used when calling the CorrectVelocity method when correcting for wall collisions.</param>
        /// <param name="deltaTime">Time taken per frame</param>
        public Vector3 Move(Vector3 position, Vector3 direction, bool sprintInput, bool isTired, bool crouchInput, CapsuleCollider collider, float deltaTime)
        {
            // Ground probe reaches 0.2 units below the position, so small steps or slopes within
            // that gap still count as grounded.
            if (m_collisionChecker.IsGrounded(position, Vector3.zero, 0.2f))
            {
                IsGrounded = true;
            }
            else
            {
                IsGrounded = false;
            }
            // Speed uses IsCrouching, which Crouch sets only once the transition is complete, not
            // the raw crouchInput argument, so the player keeps full speed while crouching down.
            m_Velocity = CalculateVelocity(direction, sprintInput, IsCrouching, isTired);
            // Velocity is corrected against walls before it is applied, so the position never
            // steps into geometry along the raw input direction.
            m_Velocity = m_collisionChecker.CorrectVelocity(m_Velocity, position, collider.height, collider.radius);
            position = position + (m_Velocity * deltaTime);
            // Head bob and footsteps only advance while there is movement input; standing still
            // freezes WalkCycle where it is.
            if (direction.magnitude > 0) { DoWalkCycle(position, Managers.Instance.m_AudioManager, Managers.Instance.m_EventManager, deltaTime); }
            // Stored after moving, so DoWalkCycle in this frame still sees the previous frame's
            // tired state.
            IsTiredFromSprinting = isTired;
            return position;
        }

        /// <summary>
        /// Calculates the speed of the player through multiplying the movment input by the desired speed according to what he is doing, walking or sprinting.
        /// </summary>
        /// <param name="movementInput">The normalized movement input given by the user, in this case the horizontal and vertical axis</param>
        /// <param name="sprintInput">Boolean, true means the player holding the sprint key.</param>
        /// <param name="isCrouching">Boolean, true means the player is crouching.</param>
        /// <param name="isTired">Boolean, true means the player is out of stamina.</param>
        /// <returns>The total and correct speed for wherever the player is</returns>
        private Vector3 CalculateVelocity(Vector3 movementInput, bool sprintInput, bool isCrouching, bool isTired)
        {
            float speed = 0;
            // Crouching outranks sprinting and also clears the sprint lockout.
            if (isCrouching)
            {
                speed = m_movementConfig.CrouchSpeed;
                canSprintAgain = true;
            }
            else if (sprintInput && !isCrouching)
            {
                if (canSprintAgain)
                {
                    speed = m_movementConfig.SprintSpeed;
                    if (!IsSprinting)
                    {
                        IsSprinting = true;
                    }
                }
                // Once tired while sprint is held, canSprintAgain stays false until sprint is
                // released or the player crouches, even if stamina comes back; this stops sprint
                // from flickering on and off around empty stamina.
                if (isTired || !canSprintAgain)
                {
                    speed = m_movementConfig.WalkSpeed;
                    canSprintAgain = false;
                    IsSprinting = false;
                }
            }
            else if (!sprintInput && !isCrouching)
            {
                speed = m_movementConfig.WalkSpeed;
                canSprintAgain = true;
                if (IsSprinting)
                {
                    IsSprinting = false;
                }
            }
            // Input is expected normalised, so a magnitude of 1 gives exactly the chosen speed,
            // for example 1 × 3 = 3 units per second.
            return movementInput * speed;
        }

        /// <summary>
        /// Manages and controls head bobbing when the player moves.
        /// </summary>
        /// <param name="position">Position of the player</param>
        /// <param name="deltaTime">Time passed between frames</param>
        private void DoWalkCycle(Vector3 position, IAudioManager audioManager, IEventManager eventManager, float deltaTime)
        {
            if (IsGrounded)
            {
                // The cycle advances at half rate while crouched, 1.5 times while sprinting and 1
                // time while walking; with StepFrequency 2 and walking, a step lands every 0.5 s.
                if (IsCrouching)
                {
                    WalkCycle = WalkCycle + m_movementConfig.StepFrequency * 0.5f * deltaTime;
                }
                else if (IsSprinting && !IsTiredFromSprinting && !IsCrouching)
                {
                    WalkCycle = WalkCycle + m_movementConfig.StepFrequency * 1.5f * deltaTime;
                }
                else if (!IsCrouching && IsTiredFromSprinting || !IsCrouching && !IsSprinting && !IsTiredFromSprinting)
                {
                    WalkCycle = WalkCycle + m_movementConfig.StepFrequency * deltaTime;
                }
            }

            // A full cycle reaches 1, so StepFrequency is in cycles per second, whatever its
            // comment says.
            if (WalkCycle >= 1f)
            {
                // If the last ground hit has no collider, no footstep sound plays, but monsters
                // are still alerted below.
                if (m_collisionChecker.GroundHitInfo.collider != null)
                {
                    if (m_collisionChecker.GroundHitInfo.collider.CompareTag("WoodFloor"))
                    {
                        audioManager.PlayAudio("event:/SFX/Player/Footsteps/FOOTSTEP_WOOD", true);
                    }
                    else if (m_collisionChecker.GroundHitInfo.collider.CompareTag("TileFloor"))
                    {
                        audioManager.PlayAudio("event:/SFX/Player/Footsteps/FOOTSTEP_TILE", true);
                    }
                    else if (m_collisionChecker.GroundHitInfo.collider.CompareTag("DirtFloor"))
                    {
                        audioManager.PlayAudio("event:/SFX/Player/Footsteps/FOOTSTEP_DIRT", true);
                    }
                }

                // Each step alerts monsters at the player's new position, with a loudness that
                // depends on the gait.
                if (IsSprinting) { eventManager.TriggerEvent<Vector3, float>(EVENT.ATTRACT_MONSTERS, position, m_movementConfig.SprintMonsterAttractionVolume); }
                else if (IsCrouching) { eventManager.TriggerEvent<Vector3, float>(EVENT.ATTRACT_MONSTERS, position, m_movementConfig.CrouchMonsterAttractionVolume); }
                else { eventManager.TriggerEvent<Vector3, float>(EVENT.ATTRACT_MONSTERS, position, m_movementConfig.WalkMonsterAttractionVolume); }
                // Flips the bob side every step, so left and right steps alternate.
                cameraBobbingSide = !cameraBobbingSide;
                // The cycle is reset to 0, not reduced by 1, so any overshoot past 1 in this frame
                // is lost.
                WalkCycle = 0;
            }
        }

        /// <summary>
        /// Crouch checks if the player is crouching, if so it lowers and shortens the capsule collider and player/camera to make other objects seem taller, while the player is crouching.
        /// </summary>
        /// <param name="input">True if player holding the crouch key</param>
        /// <param name="capsuleMaxHeight">The standing height of the collider</param>
        /// <param name="camera">The camera Controller class, used to control camera rotation independently from the player</param>
        /// <param name="capsuleCollider">The capsule collider component attached to the player</param>
        /// <param name="deltaTime">Time passed between frames</param>
        public void Crouch(bool input, float capsuleMaxHeight, CameraController camera, CapsuleCollider capsuleCollider, float deltaTime)
        {
            // CrouchData is a class, so this is a reference and the changes to State stay in the
            // shared config.
            CrouchData crouchConfig = m_movementConfig.CrouchConfig;
            if (input && crouchConfig.State < 1)
            {
                // State moves from 0 to 1 over TransitionTime seconds; with TransitionTime 0.5 it
                // goes up by 2 × deltaTime each frame. A TransitionTime of zero makes the step
                // infinite and the clamp snaps State at once.
                crouchConfig.State += (1 / crouchConfig.TransitionTime) * deltaTime;
                if (crouchConfig.State > 1)
                {
                    crouchConfig.State = 1;
                }
                camera.Crouch(crouchConfig.State);
            }
            // if we're not crouching, check whether theres an obstacle that's preventing us from not crouching.
            else if (!input && crouchConfig.State > 0)
            {
                // Standing up is only allowed when a sphere cast from the top of the current
                // capsule, through the missing height, hits nothing; otherwise State stays where
                // it is and the player stays crouched.
                if (!m_collisionChecker.IsSomethingAbove(capsuleCollider.transform.position + Vector3.up * capsuleCollider.height, capsuleCollider.radius, Vector3.up, capsuleMaxHeight - capsuleCollider.height))
                {
                    crouchConfig.State -= (1 / crouchConfig.TransitionTime) * deltaTime;
                    if (crouchConfig.State < 0)
                    {
                        crouchConfig.State = 0;
                    }
                    camera.Crouch(crouchConfig.State);
                }
            }

            // The collider is resized only at the ends of the transition, State exactly 1 or 0;
            // the clamps above make those exact values reachable.
            if (crouchConfig.State == 1 && capsuleCollider.height != capsuleMaxHeight * 0.4f) // To avoid stuttering because of floating point arithmetic (meaning we can never acheive true equality like 0.42(42) == 0.42, they will always be slightly different)
            {
                // The crouched collider is 30% of standing height, with its centre at 40% of that
                // reduced height.
                capsuleCollider.height = capsuleMaxHeight * 0.3f;
                capsuleCollider.center = Vector3.up * capsuleCollider.height * 0.4f;
                IsCrouching = true;
            }
            else if (crouchConfig.State == 0 && capsuleCollider.height != capsuleMaxHeight)
            {
                capsuleCollider.height = capsuleMaxHeight;
                // The standing centre sits at half height, so the capsule's bottom stays on the
                // transform origin.
                capsuleCollider.center = Vector3.up * capsuleMaxHeight * 0.5f;
                IsCrouching = false;
            }
        }
    }
}
