using PlayerComponents;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The player: builds its parts (camera, movement, status, interaction, flashlight, running sound)
/// and joins them with the input handler's axes and actions each frame of the main game.
/// </summary>
public class Player
{
    public Status Status { get; private set; }
    public Inventory Inventory { get; private set; }

    private Transform m_transform;
    private CapsuleCollider m_capsuleCollider;
    private float m_capsuleMaxHeight;
    private PlayerConfig m_playerConfig;
    private MovementConfig m_movementConfig;
    private GameObject m_flashlightObject;
    private Image m_crosshair;
    private DepthOfFieldEffect m_depthOfFieldEffect;
    private BrightnessFilter m_brightnessFilter;
    private bool m_isHeadBobbing;

    private IUnityService m_unityService;
    private CameraController m_cameraController;
    private Movement m_movement;
    private Interaction m_interaction;
    private AudioController m_audioController;
    private Flashlight m_flashlight;

    /// <summary>
    /// The player object holds the CapsuleCollider (standing height = its height) and a Rigidbody;
    /// the camera is its direct child and holds DepthOfFieldEffect, BrightnessFilter and
    /// PlayerDamageEffect; the flashlight object holds a Light and is shown only while the player
    /// has the flashlight.
    /// </summary>
    public Player(Transform transform, Transform cameraTransform, GameObject flashlightObject, Image crosshair, PlayerConfig playerConfig, MovementConfig movementConfig, Stat[] stats)
    {
        m_transform = transform;
        m_capsuleCollider = transform.GetComponent<CapsuleCollider>();
        m_capsuleMaxHeight = m_capsuleCollider.height;
        m_playerConfig = playerConfig;
        m_movementConfig = movementConfig;
        m_flashlightObject = flashlightObject;
        m_crosshair = crosshair;
        m_depthOfFieldEffect = cameraTransform.GetComponent<DepthOfFieldEffect>();
        m_brightnessFilter = cameraTransform.GetComponent<BrightnessFilter>();
        m_unityService = new UnityService();

        m_cameraController = new CameraController(cameraTransform, playerConfig, m_capsuleMaxHeight, crosshair);
        m_cameraController.interactionCrosshair = playerConfig.InteractionCrosshair;
        m_cameraController.LockedDoorCrosshair = playerConfig.LockedDoorCrosshair;
        m_movement = new Movement(movementConfig, cameraTransform, m_capsuleCollider, null, m_unityService);
        Status = new Status(stats, cameraTransform.GetComponent<PlayerDamageEffect>(), m_unityService, Managers.Instance.m_EventManager);
        Inventory = new Inventory(Managers.Instance.m_GameManager, Managers.Instance.m_EventManager);
        m_interaction = new Interaction(Managers.Instance.m_UIManager, Managers.Instance.m_GameManager.GameStateHandler, Inventory, this);
        m_audioController = new AudioController(Managers.Instance.m_AudioManager);
    }

    public void OnEnable()
    {
        Inventory.SubscribeEvents();
    }

    /// <summary>
    /// Applies the saved brightness and options to the player's camera and shows the flashlight if
    /// the player has it.
    /// </summary>
    public void Start()
    {
        SettingsDataUIManager.Instance.SetBrightnessSettingForPlayerCamera(m_brightnessFilter);
        OnUpdatePlayerSettingsOption();
        ResetFlashlight();
        CreateFlashLight();
    }

    /// <summary>
    /// Runs only in GAME_STATE.MAIN_GAME: look, move, crouch, head bobbing, stamina and health,
    /// running sound, look target, interaction, then the flashlight.
    /// </summary>
    public void Update()
    {
        if (Managers.Instance.m_GameManager.NewGameState != GAME_STATE.MAIN_GAME)
        {
            return;
        }

        float deltaTime = m_unityService.GetDeltaTime();
        InputHandler inputHandler = Managers.Instance.m_GameManager.m_InputHandler;
        Axis axises = inputHandler.Axises;
        InputData inputData = inputHandler.InputData;

        m_cameraController.Rotate(m_transform, axises.Look, SettingsDataUIManager.Instance.MouseSensitivity, m_interaction.m_IsInteracting);

        // The move axis is (right, forward) in the player's own frame, which only turns about y.
        Vector3 direction = m_transform.TransformDirection(new Vector3(axises.Move.x, 0f, axises.Move.y));
        m_transform.position = m_movement.Move(m_transform.position, direction, inputData.Sprint, Status.IsTired, inputData.Crouch, m_capsuleCollider, deltaTime);
        m_movement.Crouch(inputData.Crouch, m_capsuleMaxHeight, m_cameraController, m_capsuleCollider, deltaTime);
        if (m_isHeadBobbing)
        {
            m_cameraController.HeadBobbing(m_movement.cameraBobbingSide, m_movement.WalkCycle);
        }

        // Stamina is spent only while actually moving at sprint speed.
        Status.ManageStamina(m_movement.IsSprinting && direction.magnitude > 0, m_playerConfig.SprintStaminaCost, deltaTime);
        Status.ManageHealth(deltaTime);
        m_audioController.ManageRunningSound(Status);

        m_cameraController.GetLookTarget(m_unityService, deltaTime);
        Managers.Instance.m_GameManager.OnPlayerLookTarget(m_cameraController.m_TargetTransform ? m_cameraController.m_TargetTransform.gameObject : null);

        // The look axis is the force that swings a held door.
        if (inputData.StartInteracting)
        {
            m_interaction.TryToInteract(m_cameraController.m_TargetTransform, m_cameraController.m_Transform, axises.Look);
        }
        if (inputData.Interacting)
        {
            m_interaction.KeepInteracting(m_cameraController.m_Transform, axises.Look);
        }
        if (inputData.StopInteracting)
        {
            m_interaction.StopInteracting();
        }

        if (m_flashlight != null)
        {
            if (inputData.ToggleFlashlight)
            {
                m_flashlight.ToggleLight(Managers.Instance.m_AudioManager);
            }
            m_flashlight.Rotate(m_cameraController.m_flashlightContactPoint);
        }
    }

    /// <summary>
    /// Puts the player at the spawn point's position with full health and stamina.
    /// </summary>
    public void OnRespawn(Transform spawnPoint, Transform playerTransform)
    {
        playerTransform.position = spawnPoint.position;
        Status.Reset(StatType.Health);
        Status.Reset(StatType.Stamina);
    }

    /// <summary>
    /// Hides the flashlight and forgets it; CreateFlashLight brings it back if the player has it.
    /// </summary>
    public void ResetFlashlight()
    {
        m_flashlight = null;
        m_flashlightObject.SetActive(false);
    }

    /// <summary>
    /// Shows the flashlight when GameManager.PlayerHasFlashlight is set and it is not shown yet.
    /// </summary>
    public void CreateFlashLight()
    {
        if (!Managers.Instance.m_GameManager.PlayerHasFlashlight || m_flashlight != null)
        {
            return;
        }
        m_flashlightObject.SetActive(true);
        m_flashlight = new Flashlight(m_flashlightObject.transform, m_playerConfig.FlashlightRotationSpeed);
    }

    /// <summary>
    /// Applies the options: crosshair visibility, head bobbing (off puts the camera back at its
    /// standing or crouching height) and the focus effect.
    /// </summary>
    public void OnUpdatePlayerSettingsOption()
    {
        if (m_crosshair != null)
        {
            m_cameraController.OnSetDefaultCrosshairVisible();
        }
        m_isHeadBobbing = SettingsDataUIManager.Instance.IsHeadBobbing;
        if (!m_isHeadBobbing)
        {
            m_cameraController.Crouch(m_movementConfig.CrouchConfig.State);
        }
        m_depthOfFieldEffect.enabled = SettingsDataUIManager.Instance.IsDepthOfField;
    }

    public void OnDisable()
    {
        m_cameraController.OnDisable();
        Inventory.UnsubscribeEvents();
    }

    /// <summary>
    /// Releases the running sound; the player cannot play it after this.
    /// </summary>
    public void OnDestroy()
    {
        m_audioController.OnDisable();
    }
}
