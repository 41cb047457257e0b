/*
 * Applies the side effects of entering a game state: time scale, which UI screen is open, scene
 * cleanup, input reset and one-off sounds. Update announces the given state with SET_UI_MENU, runs
 * the matching setup and returns NONE. The loading-screen path branches again on the UI manager's
 * m_NextScene. It drives scene changes through CHANGE_HOUSE_LAYOUT and follows up with
 * CHANGE_GAMESTATE events, such as NEW_GAME after a death or MAIN_MENU after unloading.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using static AudioParameter;

public class GameStateHandler : IGameManagerComponent
{
    IGameManager gameManager;
    IEventManager eventManager;
    IAudioManager audioManager;
    IUnityService unityService;

    List<string> unLoadScenes;

    public GameStateHandler(IGameManager _gameManager, IEventManager _eventManager, IAudioManager _audioManager, IUnityService _unityService = null)
    {
        gameManager = _gameManager;
        eventManager = _eventManager;
        audioManager = _audioManager;
        unityService = _unityService ?? new UnityService();

        // Add the scenes that needs to be removed when new game launched
        if (gameManager.ScenesToLoadAtNewGame != null)
        {
            // Copies the list, so the two scene names added below do not change
            // gameManager.ScenesToLoadAtNewGame.
            unLoadScenes = new List<string>(gameManager.ScenesToLoadAtNewGame);
        }
        else
        {
            unLoadScenes = new List<string>();
        }
        unLoadScenes.Add("MainRoomBig");
        unLoadScenes.Add("Outro");
    }

    public GAME_STATE Update(GAME_STATE gameState)
    {
        eventManager.TriggerEvent<GAME_STATE>(EVENT.SET_UI_MENU, gameState);
        
        switch(gameState)
        {
            case GAME_STATE.MAIN_MENU:
                SetMainMenu();
                break;
            case GAME_STATE.PAUSE_MENU:
                unityService.TimeScale = 0;
                // Each screen-showing case first closes the current UI with CLOSE_UI and then
                // opens one screen by name, so that screen is the one left open.
                eventManager.TriggerEvent(EVENT.CLOSE_UI);
                eventManager.TriggerEvent<string>(EVENT.OPEN_UI, "PauseMenu");
                // Zeroing the move and look axes keeps the last movement from applying when play
                // resumes.
                gameManager.m_InputHandler.ResetInput();
                break;
            case GAME_STATE.MAIN_GAME:
                unityService.TimeScale = 1;
                eventManager.TriggerEvent(EVENT.CLOSE_UI);
                eventManager.TriggerEvent<string>(EVENT.OPEN_UI, "HUD");
                break;
            case GAME_STATE.GAME_OVER:
                unityService.TimeScale = 0;
                eventManager.TriggerEvent(EVENT.CLOSE_UI);
                eventManager.TriggerEvent<string>(EVENT.OPEN_UI, "DeathScreen");
                // The path contains "/SFX/", so AudioManager starts and releases it without
                // tracking it.
                audioManager.PlayAudio("event:/SFX/Player/Action/DYING", true);
                gameManager.m_InputHandler.ResetInput();
                break;
            case GAME_STATE.NOTE_VIEW:
                unityService.TimeScale = 0;
                eventManager.TriggerEvent(EVENT.CLOSE_UI);
                eventManager.TriggerEvent<string>(EVENT.OPEN_UI, "NoteView");
                audioManager.PlayAudio("event:/SFX/Player/Interaction/NOTE_PICKUP", true);
                break;
            case GAME_STATE.CUTSCENE:
                unityService.TimeScale = 1;
                break;
            case GAME_STATE.NEW_GAME:
                SetNewGame();
                break;
            case GAME_STATE.LOADING_SCREEN:
                SetLoadScreen();
                break;
        }

        // Always NONE. The state changes made in this class are requested through CHANGE_GAMESTATE
        // events instead.
        return GAME_STATE.NONE;
    }

    // Set up the New Game
    private void SetNewGame()
    {
        // Requests MAIN_GAME before the player is created and the door list is refreshed. All
        // three are events, so their listeners do the actual work.
        eventManager.TriggerEvent<GAME_STATE>(EVENT.CHANGE_GAMESTATE, GAME_STATE.MAIN_GAME);
        eventManager.TriggerEvent(EVENT.CREATE_PLAYER);
        eventManager.TriggerEvent(EVENT.UPDATE_DOOR_LIST);
        // Stops and forgets every tracked instance before the NEW_GAME one-shot starts.
        audioManager.StopAudio("", STOP_AUDIO_ACTION.STOP_ALL);
        audioManager.PlayAudio("event:/SFX/Menu/NEW_GAME", true);
    }

    private void SetMainMenu()
    {
        unityService.TimeScale = 1;
        var scene = SceneManager.GetActiveScene();
        // Destroys each root object of the active scene except the menu camera, the managers root
        // and the fall colliders. Object.Destroy takes effect at the end of the frame, not during
        // this loop.
        foreach (var go in scene.GetRootGameObjects())
        {
            if (go.name == "MenuCamera")
            {
                go.SetActive(true);
            }
            else if (go.name != "MenuCamera" && go.name != "--- Managers ---" && go.name != "CollidersToStopPlayerFalling")
            {
                Object.Destroy(go);
            }
        }

        Managers.Instance.m_GameManager.PlayerHasFlashlight = false;
        gameManager.ClearWayPointsAndDoors();
        audioManager.StopAudio("", STOP_AUDIO_ACTION.STOP_ALL);
        audioManager.ClearAudioInstances();
        eventManager.TriggerEvent(EVENT.CLOSE_UI);
        eventManager.TriggerEvent<string>(EVENT.OPEN_UI, "MainMenu");
        Managers.Instance.m_UIManager.OnFadeIn(FADE_COLOR.BLACK);
        // Because the dictionary was just emptied, this music path is stored as a tracked instance
        // and started.
        audioManager.PlayAudio("event:/Music/MAIN_MENU", false);
    }

    // Show loading screen
    private void SetLoadScreen()
    {
        eventManager.TriggerEvent(EVENT.CLOSE_UI);
        eventManager.TriggerEvent<string>(EVENT.OPEN_UI, "LoadingScreen");

        Debug.Log(Managers.Instance.m_UIManager.m_NextScene);
        switch (Managers.Instance.m_UIManager.m_NextScene)
        {
            case TRANSITION_TO.ACT_1:
                Managers.Instance.m_AudioManager.PlayAudio("event:/Ambience/WALKING_INTO_THE_HOUSE", true);
                gameManager.m_InputHandler.ResetInput();
                break;
            case TRANSITION_TO.CREDITS_FROM_TRIGGER_BOX:
                break;
            case TRANSITION_TO.ENDING_SCENE:
                Managers.Instance.m_AudioManager.PlayAudio("event:/Ambience/CORNFIELD", false);
                break;
            case TRANSITION_TO.CREDITS_FROM_BUTTON_MENU:
                Managers.Instance.m_AudioManager.StopAudio("", STOP_AUDIO_ACTION.STOP_ALL);
                // Loads only the Outro scene and unloads nothing. The two List<string> arguments
                // make the inferred trigger match the same listener signature as the explicit
                // ACT_0 call.
                List<string> tmpForCredistScene = new List<string>();
                tmpForCredistScene.Add("Outro");
                eventManager.TriggerEvent(EVENT.CHANGE_HOUSE_LAYOUT, tmpForCredistScene, new List<string> { });
                break;
            case TRANSITION_TO.ACT_0: //If player dies new game should be injected via load screen transition
                unityService.TimeScale = 1;
                // Restores health to 100; the second argument is the frame delta time from
                // unityService.
                eventManager.TriggerEvent<float, float>(EVENT.CHANGE_PLAYER_HEALTH, 100f, unityService.GetDeltaTime());
                eventManager.TriggerEvent<List<string>, List<string>>(EVENT.CHANGE_HOUSE_LAYOUT, gameManager.ScenesToLoadAtNewGame, gameManager.ScenesToUnloadAtNewGame);
                // The new game starts once the room manager has loaded its scenes, so the loading
                // screen shows their progress.
                ManagersBehaviour.Instance.StartCoroutine(Managers.Instance.m_GameManager.StartProgressWhenReady<EVENT, GAME_STATE>(eventManager.TriggerEvent, EVENT.CHANGE_GAMESTATE, GAME_STATE.NEW_GAME));
                break;
            case TRANSITION_TO.MAIN_MENU:
                List<string> scenesToUnLoadToMainMenu = new List<string>();
                // Every loaded scene whose lowercase name lacks "manager" is queued for unloading,
                // so only manager scenes survive the return to the menu.
                for (int i = 0; i < SceneManager.sceneCount; i++)
                {
                    if (!SceneManager.GetSceneAt(i).name.ToLower().Contains("manager"))
                    {

                        scenesToUnLoadToMainMenu.Add(SceneManager.GetSceneAt(i).name);
                    }
                }
                // Monsters are cleared before the layout change and the switch to MAIN_MENU are
                // requested.
                Managers.Instance.m_MonsterManager.Monsters.Clear();
                eventManager.TriggerEvent(EVENT.CHANGE_HOUSE_LAYOUT, new List<string> { }, scenesToUnLoadToMainMenu);
                eventManager.TriggerEvent<GAME_STATE>(EVENT.CHANGE_GAMESTATE, GAME_STATE.MAIN_MENU);
                break;
            case TRANSITION_TO.CONTINUE:
            case TRANSITION_TO.LAST_CHECKPOINT:
                // Continue and last checkpoint both load the "Save01" slot.
                gameManager.LoadSavedProgress("Save01");
                break;
        }
    }
}
