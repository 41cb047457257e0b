/*
 * Creates and owns the sub-managers and exposes the first instance through the static Instance.
 * ManagersBehaviour ties them to the Unity lifecycle: Awake constructs them, OnEnable and
 * OnDisable subscribe and unsubscribe their events, Start hands the canvas parent to the UI, and
 * Update drives them every frame.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Main manager, used to create sub managers
/// </summary>
public class Managers : IManagers
{
    public static Managers Instance;

    // Concrete Managers
    public AudioManager m_AudioManager;
    public EventManager m_EventManager;
    public GameManager m_GameManager;
    public InputManager m_InputManager;
    public UIManager m_UIManager;
    public MonsterManager m_MonsterManager;

    public Managers(List<string> ScenesToLoadAtNewGame, GAME_STATE gameState)
    {
        // Only the first Managers built becomes Instance; later ones still create their own
        // sub-managers.
        if (Instance == null)
        {
            Instance = this;
        }

        // Create Concrete Managers
        m_EventManager = new EventManager();
        m_InputManager = new InputManager();
        m_AudioManager = new AudioManager();
        m_GameManager = new GameManager(ScenesToLoadAtNewGame, gameState);
        m_UIManager = new UIManager();
        m_MonsterManager = new MonsterManager();
    }

    public void SubscribeEvents()
    {
        m_GameManager.SubscribeEvents();
        m_UIManager.SubscribeEvents();
        m_MonsterManager.SubscribeEvents();
    }

    public void UnsubscribeEvents()
    {
        m_UIManager.UnsubscribeEvents();
        m_GameManager.UnsubscribeEvents();
        m_MonsterManager.UnsubscribeEvents();
    }

    public void Start(GameObject canvasParentObject)
    {
        m_UIManager.Start(canvasParentObject);
    }

    public void Update()
    {
        // Input is refreshed first so the managers after it read this frame's key state.
        m_InputManager.Update();
        m_UIManager.Update();
        m_AudioManager.Update();
        m_GameManager.Update();
    }
}


public class ManagersBehaviour : Singleton<ManagersBehaviour>
{
    public Managers m_Managers;
    public GAME_STATE GAME_STATE;
    public String output = "";
    public String stack = "";
    public List<string> ScenesToLoadAtNewGame = new List<string> { "Intro", "MainRoom", "HallwayRoom", "BasementRoom", "BathRoom", "BedRoom", "DiningRoom", "KitchenRoom", "LivingRoom", "StudyRoom", "Act I"};
    
    private void Awake()
    {
        // Uses whatever the GAME_STATE field holds when Awake runs as the starting state.
        m_Managers = new Managers(ScenesToLoadAtNewGame, GAME_STATE);
    }

    private void OnEnable()
    {
        m_Managers.SubscribeEvents();
    }

    private void OnDisable()
    {
        m_Managers.UnsubscribeEvents();
    }

    // Start is called before the first frame update
    void Start()
    {
        m_Managers.Start(this.gameObject);
    }

    // Update is called once per frame
    void Update()
    {
        m_Managers.Update();
    }
}
