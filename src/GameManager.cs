using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using UnityEngine;
using SaveSystem;

/// <summary>
/// Main game manager, handles game state and loading of scenes
/// </summary>
/// 
[Serializable]
public class GameManager : IGameManager
{
    //LIGHT SWITCH
    public LIGHTSWITCHOPTIONS LightSwitchStatus;

    //Save Data
    private SaveDataHandler saveDataHandler;
    public SaveData saveData { get; private set; }

    //Monsters Asset Bundle
    public AssetBundle monstersAssetBundle { get; set; }

    public List<int> Keys { get; set; }
    public Dictionary<string, bool> Lights { get; set; }

    //List of Doors for initial opening by Outsider
    public List<GameObject> Doors { get; private set; }

    //List of WayPoints the Outsider will initially close Doors from
    public List<Vector3> Waypoints { get; private set; }

    public List<string> ScenesToLoadAtNewGame { get; set; }
    public List<string> ScenesToUnloadAtNewGame { get; set; }

    /// <summary>
    /// Holds the state the input handler asked for this frame; it differs from currentGameState
    /// only until OnSetGameState applies it.
    /// </summary>
    public GAME_STATE NewGameState { get; set; }

    private GAME_STATE currentGameState;

    public Transform PlayerTransform;
    public GameObject currentPlayerLookTarget { get; private set; }
    private GameObject previousPlayerLookTarget;

    public GameStateHandler GameStateHandler { get; private set; }
    public InputHandler m_InputHandler { get; set; }
    public RoomManager m_RoomManager { get; set; }

    public bool PlayerHasFlashlight;

    /// <summary>
    /// Builds the save handler, room manager and input handler up front. Start reads
    /// Managers.Instance, so this must run after the event, input and audio managers exist.
    /// </summary>
    public GameManager(List<string> scenesToLoadAtNewGame, GAME_STATE state)
    {
        Doors = new List<GameObject>();
        Waypoints = new List<UnityEngine.Vector3>();
        currentGameState = state;
        NewGameState = state;

        Keys = new List<int>();
        Lights = new Dictionary<string, bool>();
        
        ScenesToUnloadAtNewGame = new List<string>();
        ScenesToLoadAtNewGame = scenesToLoadAtNewGame;

        saveDataHandler = new SaveDataHandler();
        saveData = new SaveData();

        m_RoomManager = new RoomManager();
        Start();
    }

    public void SubscribeEvents()
    {
        // Each listener added here needs a matching RemoveListener in UnsubscribeEvents, or a
        // second enable registers it twice.
        Managers.Instance.m_EventManager.AddListener<InteractableObjectBehaviour, string>(EVENT.SAVE_PROGRESS, SaveProgress);
        Managers.Instance.m_EventManager.AddListener<GAME_STATE>(EVENT.CHANGE_GAMESTATE, OnSetGameState);
        Managers.Instance.m_EventManager.AddListener(EVENT.UPDATE_DOOR_LIST, OnUpdateDoorList);
        Managers.Instance.m_EventManager.AddListener<GameObject>(EVENT.TOGGLE_EVENT_OBJECTS, OnToggleEventObjects);
        Managers.Instance.m_EventManager.AddListener<string>(EVENT.PLAYER_DEATH, LoadSavedProgress);
        Managers.Instance.m_EventManager.AddListener(EVENT.LOAD_MONSTER_DATA, OnLoadMonsterData);

        m_RoomManager.SubscribeEvents();
    }

    void OnLoadMonsterData()
    {
        monstersAssetBundle = AssetBundle.LoadFromFile(Application.streamingAssetsPath + "\\AssetBundles\\monsters");
    }


    public void UnsubscribeEvents()
    {
        Managers.Instance.m_EventManager.RemoveListener<GAME_STATE>(EVENT.CHANGE_GAMESTATE, OnSetGameState);
        Managers.Instance.m_EventManager.RemoveListener(EVENT.UPDATE_DOOR_LIST, OnUpdateDoorList);
        Managers.Instance.m_EventManager.RemoveListener<GameObject>(EVENT.TOGGLE_EVENT_OBJECTS, OnToggleEventObjects);
        Managers.Instance.m_EventManager.RemoveListener<string>(EVENT.PLAYER_DEATH, LoadSavedProgress);
        Managers.Instance.m_EventManager.RemoveListener<InteractableObjectBehaviour, string>(EVENT.SAVE_PROGRESS, SaveProgress);
        Managers.Instance.m_EventManager.RemoveListener(EVENT.LOAD_MONSTER_DATA, OnLoadMonsterData);

        m_RoomManager.UnsubscribeEvents();
    }

    /// <summary>
    /// Appends without clearing, so calling it twice duplicates every waypoint unless
    /// ClearWayPointsAndDoors runs first. With no tagged objects it returns before the monster
    /// manager is told anything.
    /// </summary>
    public void GetWayPoints()
    {
        //Get the waypoint objects
        GameObject[] waypoints = GameObject.FindGameObjectsWithTag("Waypoint");
        //Return out if no Waypoints were found
        if (waypoints == null || waypoints.Length == 0)
            return;
        //Store the waypoints
        for (int i = 0; i < waypoints.Length; ++i)
        {
            Waypoints.Add(waypoints[i].transform.position);
        }



        //Send message to monster manager with waypoints
        Managers.Instance.m_EventManager.TriggerEvent<List<Vector3>>(EVENT.UPDATE_MONSTER_WAYPOINTS, Waypoints);
    }

    //Method to assign behaviours and do any start up functionality
    void Start()
    {
        m_InputHandler = new InputHandler(Managers.Instance.m_InputManager, Managers.Instance.m_EventManager);
        GameStateHandler = new GameStateHandler(this, Managers.Instance.m_EventManager, Managers.Instance.m_AudioManager);

        // The property has just been initialised to null, so this load always runs at
        // construction.
        if (monstersAssetBundle == null)
        {
            monstersAssetBundle = AssetBundle.LoadFromFile(Application.streamingAssetsPath + "\\AssetBundles\\monsters");
        }

        LightSwitchStatus = LIGHTSWITCHOPTIONS.ON;

        // Get Game State
        currentGameState = NewGameState;
    }

    /// <summary>
    /// A state change is ignored once the game is GAME_OVER. Leaving that state needs an explicit
    /// CHANGE_GAMESTATE event.
    /// </summary>
    public void Update()
    {
        NewGameState = m_InputHandler.Update(currentGameState);
        if (NewGameState != currentGameState && currentGameState != GAME_STATE.GAME_OVER)
        {
            //Change Game State
            OnSetGameState(NewGameState);
        }

        // If PlayerTransform is null this will assign the main player's transform once they spawn.
        if (PlayerTransform == null && GameObject.FindGameObjectWithTag("Player") != null)
        {
            // The player may spawn after this manager, so the tag search repeats each frame until
            // a Player object exists.
            PlayerTransform = GameObject.FindGameObjectWithTag("Player").transform;
        }
    }

    void OnSetGameState(GAME_STATE _newGameState)
    {
        currentGameState = _newGameState;
        GameStateHandler.Update(currentGameState);
    }

    /// <summary>
    /// Adds only doors not already listed, so running it again after more rooms load doesn't create
    /// duplicates.
    /// </summary>
    void OnUpdateDoorList()
    {
        Door[] doorBehaviours = UnityEngine.Object.FindObjectsOfType<Door>();
        for (int i = 0; i < doorBehaviours.Length; ++i)
        {
            if (!Doors.Contains(doorBehaviours[i].gameObject))
            {
                Doors.Add(doorBehaviours[i].gameObject);
            }
        }
    }

    public void OnPlayerLookTarget(GameObject target)
    {
        // This will assign to the player() object to current player look object
        currentPlayerLookTarget = target;

        // Will check to see if this was the object that was previously looked at
        // If not will fire an event for unhighlighting ONLY the previously looked at object
        if (currentPlayerLookTarget != previousPlayerLookTarget)
        {
            // A null target, a target with no InteractableObjectBehaviour, or one with
            // highlighting off all send a null highlight. That clears the previous highlight.
            if (currentPlayerLookTarget && currentPlayerLookTarget.GetComponent<InteractableObjectBehaviour>() && currentPlayerLookTarget.GetComponent<InteractableObjectBehaviour>().HighlightOnMouseOver)
            {
                // Tells Event Manager to highlight object
                Managers.Instance.m_EventManager.TriggerEvent(EVENT.HIGHLIGHT_OBJECT, currentPlayerLookTarget);
            }
            else
            {
                // tells Event Manager to unhighlight object
                Managers.Instance.m_EventManager.TriggerEvent<GameObject>(EVENT.HIGHLIGHT_OBJECT, null);
            }
        }
        // Stored even when the target hasn't changed, so the highlight event fires only on a
        // change of target.
        previousPlayerLookTarget = target;
    }

    void OnToggleEventObjects(GameObject eventObject)
    {

        if (!eventObject.activeInHierarchy)
        {
            eventObject.SetActive(true);
        }
        else
        {
            eventObject.SetActive(false);
        }
    }

    /// <summary>
    /// A null object saves the current data without clearing it. A non-checkpoint object saves
    /// nothing. A checkpoint clears the old data before saving.
    /// </summary>
    public void SaveProgress(InteractableObjectBehaviour interactableObject, string filename)
    {
        try
        {
            if (interactableObject == null)
            {
                
                saveData.Save(saveDataHandler, null, filename);
                return;
            }

            if (!interactableObject.IsCheckpoint)
            {
                return;
            }

            
            saveData.Clear();

            // Items to Save
            saveData.Save(saveDataHandler, interactableObject, filename);
        }
        catch (Exception e)
        {
            Debug.Log(e.Message + e.StackTrace);
            throw e;
        }
    }

    /// <summary>
    /// Pauses time while the save is restored. If the save has no item states there is no
    /// checkpoint to restore, and the death screen comes back.
    /// </summary>
    public async void LoadSavedProgress(string filename)
    {
        Time.timeScale = 0;
        Managers.Instance.m_AudioManager.StopAudio();
        Managers.Instance.m_UIManager.SetIsLoadFromSaveFile();
        saveData = (SaveData)saveDataHandler.LoadDataFromBinaryFile("Saved Games", filename);

        if (saveData.ItemStates.Count <= 0)
        {
            OnSetGameState(GAME_STATE.GAME_OVER);
            return;
        }

        if (monstersAssetBundle == null)
        {
            Managers.Instance.m_EventManager.TriggerEvent(EVENT.LOAD_MONSTER_DATA);
        }
        var manager = Managers.Instance.m_MonsterManager;
        // Monsters are matched by their instantiated clone names. The Outsider is also reset to
        // turn 1 before it is hidden.
        for (int i = 0; i < Managers.Instance.m_MonsterManager.Monsters.Count; ++i)
        {
            if (manager.Monsters[i] != null && manager.Monsters[i].name == "CH_Outsider(Clone)")
            {
                manager.Monsters[i].GetComponent<Outsider>().turn = 1;
                manager.Monsters[i].gameObject.SetActive(false);

            }
            else if (manager.Monsters[i] != null && manager.Monsters[i].name == "CH_Soldier(Clone)")
            {
                manager.Monsters[i].gameObject.SetActive(false);
            }
            else if (manager.Monsters[i] != null && manager.Monsters[i].name == "CH_FootprintMonster(Clone)")
            {
                manager.Monsters[i].gameObject.SetActive(false);
            }
        }

        // Items that should be saved
        await saveData.LoadSaveState();
        
        // Gives room loading started by the restore 3 seconds at a time until Complete is true.
        while (!m_RoomManager.Complete)
        {
             await Task.Delay(TimeSpan.FromSeconds(3));
        }

        Managers.Instance.m_EventManager.TriggerEvent(EVENT.CLOSE_UI);

        GetWayPoints();
        OnUpdateDoorList();
        OnSetGameState(GAME_STATE.MAIN_GAME);

        m_InputHandler.ResetInput();

        PlayerTransform.GetComponent<PlayerBehaviour>().Player.ResetFlashlight();
        PlayerTransform.GetComponent<PlayerBehaviour>().Player.CreateFlashLight();

        // Time resumes before gravity is enabled and the player's first child is shown, with short
        // delays between these steps.
        Time.timeScale = 1;

        await Task.Delay(TimeSpan.FromSeconds(0.1));

        Managers.Instance.m_GameManager.PlayerTransform.GetComponent<Rigidbody>().useGravity = true;

        await Task.Delay(TimeSpan.FromSeconds(0.01));
        Managers.Instance.m_GameManager.PlayerTransform.GetChild(0).gameObject.SetActive(true);
        Managers.Instance.m_UIManager.OnFadeIn(FADE_COLOR.BLACK);
    }

    /// <summary>
    /// Waits until the room manager has completed its change of rooms, then calls the action with
    /// the two values.
    /// </summary>
    public System.Collections.IEnumerator StartProgressWhenReady<T1, T2>(Action<T1, T2> action, T1 first, T2 second)
    {
        while (!m_RoomManager.Complete)
        {
            yield return null;
        }
        action(first, second);
    }

    public void ClearWayPointsAndDoors()
    {
        Doors.Clear();
        Waypoints.Clear();
    }
}
