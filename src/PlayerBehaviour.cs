using PlayerComponents;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The component on the object tagged "Player": builds the Player from the configuration set on
/// the object and drives it with the engine's messages.
/// </summary>
public class PlayerBehaviour : MonoBehaviour
{
    [SerializeField] private PlayerConfig m_playerConfig = null;
    [SerializeField] private MovementConfig m_movementConfig = null;
    [SerializeField] private Stat[] m_stats = null;
    [SerializeField] private Transform m_cameraTransform = null;
    [SerializeField] private GameObject m_flashlight = null;
    [SerializeField] private Image m_crosshair = null;

    public Player Player { get; private set; }

    private void Awake()
    {
        Player = new Player(transform, m_cameraTransform, m_flashlight, m_crosshair, m_playerConfig, m_movementConfig, m_stats);
    }

    private void OnEnable()
    {
        Player.OnEnable();
    }

    private void Start()
    {
        Player.Start();
    }

    private void Update()
    {
        Player.Update();
    }

    private void OnDisable()
    {
        Player.OnDisable();
    }

    private void OnDestroy()
    {
        Player.OnDestroy();
    }
}
