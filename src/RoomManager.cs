/*
 * Adds and removes scenes in answer to CHANGE_HOUSE_LAYOUT events, with Complete showing whether a
 * change has finished. ChangeRooms unloads before it loads, each time after filtering the
 * requested names against the scenes currently open. SceneOperation finds each scene's build index
 * by file name, starts the async operations and reports progress to the UI slider. GameManager
 * polls Complete while restoring a save and in StartProgressWhenReady.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.SceneManagement;

public partial class RoomManager : IRoomManager
{

    /// <summary>
    /// A fraction from 0 to 1 for the current operation: with 3 scenes it reads 1/3 after the
    /// first.
    /// </summary>
    public float LoadingPercent = 0.0f;

    private List<string> m_scenesToBeUnloaded = new List<string>();
    private List<string> m_scenesToBeLoaded = new List<string>();

    /// <summary>
    /// False until the first ChangeRooms finishes, since the property starts at its default.
    /// </summary>
    public bool Complete { get; private set; }


    public RoomManager(IUnityService unityService = null)
    {

    }

    public void SubscribeEvents()
    {
        Managers.Instance.m_EventManager.AddListener<List<string>, List<string>>
            (EVENT.CHANGE_HOUSE_LAYOUT, ChangeRooms);
    }

    public void UnsubscribeEvents()
    {
        Managers.Instance.m_EventManager.RemoveListener<List<string>, List<string>>
            (EVENT.CHANGE_HOUSE_LAYOUT, ChangeRooms);
    }

    public async void ChangeRooms(List<string> roomsToBeLoaded = null, List<string> roomsToBeUnloaded = null)
    {
        // Cleared before any await, so anything polling Complete waits for this change.
        this.Complete = false;

        if (roomsToBeUnloaded != null && roomsToBeUnloaded.Count > 0)
        {
            FilterScenesToBeUnloaded(roomsToBeUnloaded);

            await SceneOperation(Operation.Unload, m_scenesToBeUnloaded);
        }

        if (roomsToBeLoaded != null && roomsToBeLoaded.Count > 0)
        {
            FilterScenesToBeLoaded(roomsToBeLoaded);

            await SceneOperation(Operation.Load, m_scenesToBeLoaded);
        }

        // ChangeRooms is async void and cannot be awaited, so Complete is the only signal that
        // both steps are done.
        this.Complete = true;
    }

    //Checks that the method is not unloading a yet to be loaded scene
    private void FilterScenesToBeUnloaded(List<string> roomsToBeUnloaded)
    {
        // Keeps only requested names that are open now, each open scene at most once. For example,
        // with Intro and MainRoom open, a request of MainRoom, MainRoom, KitchenRoom gives just
        // MainRoom.
        m_scenesToBeUnloaded.Clear();

        for (int i = 0, count = SceneManager.sceneCount; i < count; i++)
        {
            for (int j = 0; j < roomsToBeUnloaded.Count; j++)
            {
                if (SceneManager.GetSceneAt(i).name == roomsToBeUnloaded[j])
                {
                    m_scenesToBeUnloaded.Add(SceneManager.GetSceneAt(i).name);
                    break;
                }
            }
        }
    }

    //Checks that the method is not loading an already loaded scene
    private void FilterScenesToBeLoaded(List<string> roomsToBeLoaded)
    {
        m_scenesToBeLoaded.Clear();

        for (int i = 0; i < roomsToBeLoaded.Count; i++)
        {
            //Checks that the input is not blank
            if (roomsToBeLoaded[i] != " ")
            {
                bool isAlreadyLoaded = false;

                for (int j = 0; j < SceneManager.sceneCount; j++)
                {
                    // A coroutine that waits for Complete and then gathers waypoints starts for
                    // each open scene with "act" in its name that is checked before a match is
                    // found, so one call can start several of them.
                    if (SceneManager.GetSceneAt(j).name.ToLower().Contains("act"))
                    {
                        ManagersBehaviour.Instance.StartCoroutine(Managers.Instance.m_GameManager.StartProgressWhenReady<object, object>((nullObject, nullObject2) => {
                            Managers.Instance.m_GameManager.GetWayPoints();
                        }, null, null));

                    }
                    if (SceneManager.GetSceneAt(j).name == roomsToBeLoaded[i])
                    {
                        isAlreadyLoaded = true;
                        break;
                    }
                }

                if (!isAlreadyLoaded)
                {
                    // A name requested twice that is not yet open is added twice.
                    m_scenesToBeLoaded.Add(roomsToBeLoaded[i]);
                }
            }
        }
    }

    private async Task SceneOperation(Operation operation, List<string> sceneList)
    {
        await Task.Delay(TimeSpan.FromSeconds(0.1));
        List<AsyncOperation> scenesUnderOperation = new List<AsyncOperation>();

        for (int i = 0; i < sceneList.Count; i++)
        {

            int index = -1;

            for (int j = 0; j < SceneManager.sceneCountInBuildSettings; j++)
            {
                // Names must match the scene file name exactly, including case: "Act I" must be
                // "Act I.unity".
                if (Path.GetFileName(SceneUtility.GetScenePathByBuildIndex(j)) == sceneList[i] + ".unity")
                {
                    index = j;
                    break;
                }
            }

            if (index == -1)
            {
                UnityEngine.Debug.LogErrorFormat("Scene: 'Assets/_Scenes/{0}.unity' is not in Build Settings!", sceneList[i]);
                // A missing scene stops the rest of the list as well, not just this entry.
                break;
            }

            AsyncOperation currentOperatingScene;
            if (operation == Operation.Unload)
            {
                currentOperatingScene = SceneManager.UnloadSceneAsync(index);
            }
            else
            {
                currentOperatingScene = SceneManager.LoadSceneAsync(index, LoadSceneMode.Additive);
            }

            if (currentOperatingScene == null)
            {
                break;
            }


            // With activation off, Unity holds a load at 0.9 progress until activation is allowed
            // again below.
            currentOperatingScene.allowSceneActivation = false;

            // Wont load scene until the progress is ready
            while (currentOperatingScene.progress > 0.9)
            {
                await Task.Delay(TimeSpan.FromSeconds(0.1));
            }

            scenesUnderOperation.Add(currentOperatingScene);
            UpdateLoadingValue(i, sceneList.Count);

        }

        // Loads the room and closes UI if the game is new and at the last scene to load
        for (int i = 0; i < scenesUnderOperation.Count; i++)
        {
            // Activation is allowed, in order, only after every operation in the list has started.
            scenesUnderOperation[i].allowSceneActivation = true;
            // The loading screen closes only on the last load of a list that contains "Act I" when
            // the UI's next scene is ACT_1.
            if (i >= scenesUnderOperation.Count - 1 && operation == Operation.Load 
                && Managers.Instance.m_UIManager.m_NextScene == TRANSITION_TO.ACT_1 
                && sceneList.Contains("Act I"))
            {
                CloseLoadingScreen();
            }
        }

    }
    void CloseLoadingScreen()
    {
        // Closes the UI and switches the game to MAIN_GAME through events.
        Managers.Instance.m_EventManager.TriggerEvent(EVENT.CLOSE_UI);
        Managers.Instance.m_EventManager.TriggerEvent<GAME_STATE>(EVENT.CHANGE_GAMESTATE, GAME_STATE.MAIN_GAME);
    }
    void UpdateLoadingValue(int i, int sceneCount)
    {
        // Counting from one, with float division: for i = 1 and 4 scenes the value is 2 / 4 = 0.5.
        float value = i + 1;

        LoadingPercent = value / sceneCount;
        Managers.Instance.m_UIManager.UpdateLoadingSlider(LoadingPercent);


    }
}
