/*
 * Holds one checkpoint of game state as public fields and moves it between the live game and
 * storage. Save gathers keys, playing audio, open scene names, per-object states from up to two
 * scenes whose names contain "act", monster and player spawn data, and light and flashlight
 * status, then passes itself to the handler to be written. LoadSaveState does the reverse: it
 * requests the saved scene layout, waits, reapplies object states, spawns the monster, and
 * restores lights, player position, keys, flashlight and audio. Objects are matched between save
 * and load through the ObjectID of their SaveSystemComponent, and both directions work through the
 * Managers.Instance singletons.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace SaveSystem
{
    /// <summary>
    /// Serializable state container; the constructor creates the three dictionaries so Clear and
    /// the save methods have them ready on a fresh instance.
    /// </summary>
    [System.Serializable]
    public class SaveData
    {
        /// <summary>
        /// Keyed by ObjectID; each value is {active, IsUsed} for one interactable.
        /// </summary>
        public Dictionary<int, bool[]> ItemStates;
        /// <summary>
        /// Keyed by ObjectID; each value is {IsClosed, IsLocked, IsLockedWithKey, active} for one
        /// door.
        /// </summary>
        public Dictionary<int, bool[]> DoorStates;
        /// <summary>
        /// Active state of each descendant of a toggleable root, keyed by ObjectID.
        /// </summary>
        public Dictionary<int, bool> ToggleableObjectStates;   
        public int[] Keys;
        /// <summary>
        /// Names of all open scenes at save time, with manager scenes replaced by a single space so
        /// the array keeps one slot per scene index.
        /// </summary>
        public string[] ActiveSceneNames;
        public string[] AudioTracksToPlay;
        /// <summary>
        /// x, y, z of the player respawn point; LoadSaveState reads the first three entries.
        /// </summary>
        public double[] PlayerSpawnLocation;
        /// <summary>
        /// Set to null when the saving interactable has no monster action, which LoadMonsterInfo
        /// treats as nothing to spawn.
        /// </summary>
        public double[] MonsterSpawnLocation;
        public double[] MonsterSpawnRotation;

        /// <summary>
        /// Keeps track of the status of the mansion lights
        /// </summary>
        public LIGHTSWITCHOPTIONS LightSwitchStatus;

        /// <summary>
        /// The enum of the monster that should be spawned
        /// </summary>
        public MONSTERS MonsterEnum;
        public bool MonsterIsInIdleState;    

        //Common
        public bool isSaved = true;
        public bool PlayerHasFlashlight;

        public SaveData()
        {
            DoorStates = new Dictionary<int, bool[]>();
            ItemStates = new Dictionary<int, bool[]>();
            ToggleableObjectStates = new Dictionary<int, bool>();
        }

        /// <summary>
        /// The order matters: the layout event goes out first, then comes a fixed five-second wait,
        /// and only then are the loaded scenes scanned, so the scan sees whatever scenes exist when
        /// the wait ends. At least one open scene name must contain "act" in any case, or
        /// ActScenes[0] throws. Only the first two such scenes are restored, and the player must be
        /// a root object tagged Player in the first.
        /// </summary>
        public async Task LoadSaveState()
        {
            List<Scene> ActScenes = new List<Scene>();

            await LoadSceneInfo();

            await Task.Delay(TimeSpan.FromSeconds(5));

            for (int i = 0; i < SceneManager.sceneCount; i++)
            {
                if (SceneManager.GetSceneAt(i).name.ToLower().Contains("act"))
                {
                    ActScenes.Add(SceneManager.GetSceneAt(i));
                }
            }
            await LoadItemInfo(ActScenes[0]);
            if (ActScenes.Count > 1)
                await LoadItemInfo(ActScenes[1]);

            await LoadMonsterInfo();

            //Check for Lightswitchstatus in save state
            //If it's off, turn off the lights
            Managers.Instance.m_GameManager.LightSwitchStatus = LightSwitchStatus;

            Debug.Log("Lightswitch status in Gamemanager: " + Managers.Instance.m_GameManager.LightSwitchStatus);

            Debug.Log("Lightswitchstatus should be: " + LightSwitchStatus);

            // GameManager already holds the saved status; the toggle event is raised only for OFF,
            // so a save with the lights on leaves them as the scene has them.
            if (LightSwitchStatus == LIGHTSWITCHOPTIONS.OFF)
            {            
                Managers.Instance.m_EventManager.TriggerEvent<LIGHTSWITCHOPTIONS>(EVENT.TOGGLE_LIGHTS, LightSwitchStatus);
            }

            // A temporary GameObject supplies the saved position as a Transform for OnRespawn and
            // is destroyed at the end of the method.
            var storageGameObject = new GameObject();
            storageGameObject.transform.position = new Vector3((float)PlayerSpawnLocation[0], (float)PlayerSpawnLocation[1], (float)PlayerSpawnLocation[2]);
            var player = ActScenes[0].GetRootGameObjects().First(x => x.tag == "Player");

            Managers.Instance.m_GameManager.PlayerTransform = player.transform;
            Managers.Instance.m_GameManager.PlayerTransform.GetComponent<PlayerBehaviour>().Player.OnRespawn(storageGameObject.transform, Managers.Instance.m_GameManager.PlayerTransform);
            Managers.Instance.m_GameManager.PlayerTransform.GetComponent<Rigidbody>().useGravity = false;
            Managers.Instance.m_GameManager.PlayerTransform.GetChild(0).gameObject.SetActive(false);

            // Keys are replaced rather than merged: the list is cleared before the saved ones are
            // added.
            Managers.Instance.m_GameManager.Keys.Clear();
            Managers.Instance.m_GameManager.Keys.AddRange(Keys);

            // Update flashlight status 
            Managers.Instance.m_GameManager.PlayerHasFlashlight = PlayerHasFlashlight;

            Debug.Log("Player has flashlight: " + PlayerHasFlashlight);

            // Each saved track path is passed to PlayAudio with false; AudioTracksToPlay must not
            // be null here, since foreach throws on null.
            foreach (var audioTrack in AudioTracksToPlay)
            {
                Managers.Instance.m_AudioManager.PlayAudio(audioTrack, false);
            }

            GameObject.Destroy(storageGameObject);
        }
        

        /// <summary>
        /// Finds the scene's interactables, doors and toggleable objects by the same rules as
        /// SaveItemStateInfo and applies the stored entries to them. A root counts as toggleable
        /// when its name contains "object" or it holds a StudioEventEmitter or AudioEventTrigger.
        /// Doors come only from the last root holding a Door, and the scene needs one, or
        /// doorParent stays null and the door lookup throws.
        /// </summary>
        private async Task LoadItemInfo(Scene ActScene)
        {
            var allObjects = ActScene.GetRootGameObjects();
            var interactableObjects = new List<GameObject>();
            GameObject doorParent = null;
            var toggleableParents = new List<GameObject>();

            foreach (GameObject gameObject in allObjects)
            {
                if (gameObject.GetComponentsInChildren<InteractableObjectBehaviour>(true).Length != 0)
                {
                    interactableObjects.Add(gameObject);
                }
                if (gameObject.GetComponentsInChildren<Door>(true).Length != 0)
                {
                    doorParent = gameObject;
                }
                if (gameObject.name.ToLower().Contains("object") || gameObject.GetComponentsInChildren<FMODUnity.StudioEventEmitter>(true).Length != 0 || gameObject.GetComponentsInChildren<AudioEventTrigger>(true).Length != 0)
                {
                    toggleableParents.Add(gameObject);
                }
            }

            var interactables = new List<InteractableObjectBehaviour>();
            foreach (var containerIO in interactableObjects)
            {
                interactables.AddRange(containerIO.GetComponentsInChildren<InteractableObjectBehaviour>(true));
            }

            for (int i = 0; i < interactables.Count; i++)
            {
                var data = new bool[2];


                // Interactables that saving skipped (no SaveSystemComponent) or that have no entry
                // keep their current state.
                if (interactables[i].GetComponent<SaveSystemComponent>() == null || !ItemStates.TryGetValue(interactables[i].GetComponent<SaveSystemComponent>().ObjectID, out data))
                {
                    continue;
                }
                // data[0] is the active flag and data[1] is IsUsed, the order SaveItemStateInfo
                // stores them in.
                interactables[i].gameObject.SetActive(data[0]);
                interactables[i].IsUsed = data[1];
                if (interactables[i].interactableObject != null)
                    interactables[i].interactableObject.LoadSavedComponents(interactables[i].IsUsed);
                else
                {
                    interactables[i].gameObject.SetActive(true);
                    interactables[i].interactableObject.LoadSavedComponents(interactables[i].IsUsed);
                    interactables[i].gameObject.SetActive(false);
                }
            }

            var doors = doorParent.GetComponentsInChildren<Door>(true);
            for (int i = 0; i < doors.Length; i++)
            {
                var data = new bool[4];

                // As with interactables, a door without a SaveSystemComponent or an entry is left as it is.
                if (doors[i].GetComponent<SaveSystemComponent>() == null || !DoorStates.TryGetValue(doors[i].GetComponent<SaveSystemComponent>().ObjectID, out data))
                {
                    continue;
                }
                // ToggleLockState is called only when an unlocked door must become locked; after
                // it, all four flags are assigned from the saved array whatever the toggle did.
                if (!doors[i].IsLocked && data[1])
                {
                    doors[i].ToggleLockState();
                }
                doors[i].IsClosed = data[0];
                doors[i].IsLocked = data[1];
                doors[i].IsLockedWithKey = data[2];
                doors[i].gameObject.SetActive(data[3]);
            }

            var toggleableObjects = new List<GameObject>();

            // Collects every descendant of target, depth first, into toggleableObjects; the root
            // passed in is not added. It returns an already completed task, so the whole walk runs
            // synchronously.
            Task getAllChildren(Transform target)
            {
                foreach (Transform child in target)
                {
                    toggleableObjects.Add(child.gameObject);
                    if (child.childCount > 0)
                    {
                        getAllChildren(child);
                    }
                }
                return Task.CompletedTask;
            }
            foreach (GameObject toggleableObjectsParents in toggleableParents) // getting all children from toggleable parents
            {
                await getAllChildren(toggleableObjectsParents.transform);
            }
            for (int i = 0; i < toggleableObjects.Count; i++)
            {
                // Objects without a SaveSystemComponent or whose ID has no saved entry keep their
                // current active state.
                if (toggleableObjects[i].GetComponent<SaveSystemComponent>() != null && ToggleableObjectStates.ContainsKey(toggleableObjects[i].GetComponent<SaveSystemComponent>().ObjectID))
                {
                    // Reads the saved active flag for this object's ID; the ContainsKey check
                    // above guarantees an entry exists.
                    bool data = ToggleableObjectStates.FirstOrDefault(x => x.Key == toggleableObjects[i].GetComponent<SaveSystemComponent>().ObjectID).Value;
                    toggleableObjects[i].gameObject.SetActive(data);
                }
            }
        }
        /// <summary>
        /// Raises a monster spawn at the saved position, with a zero vector as the other Vector3
        /// argument; nothing is spawned when no position was saved.
        /// </summary>
        private Task LoadMonsterInfo()
        {
            if (MonsterSpawnLocation != null && MonsterSpawnLocation.Length != 0)
            {
                Managers.Instance.m_EventManager.TriggerEvent<MonsterActionParameters>(EVENT.MONSTER_ACTION, new MonsterActionParameters(MONSTER_ACTION.SPAWN, MonsterEnum, new Vector3((float)MonsterSpawnLocation[0], (float)MonsterSpawnLocation[1], (float)MonsterSpawnLocation[2]), Vector3.zero, true));
            }
            return Task.CompletedTask;
        }
        /// <summary>
        /// Lists every open scene that is not named in ActiveSceneNames and has no "manager" in its
        /// name, then raises CHANGE_HOUSE_LAYOUT with the saved names and that removal list.
        /// Example: open scenes Managers, Hall and Act1 with saved names {" ", "Act1"} give the
        /// removal list {Hall}.
        /// </summary>
        private Task LoadSceneInfo()
        {
            List<string> scenesToRemove = new List<string>();
            for (int i = 0; i < SceneManager.sceneCount; i++)
            {
                bool toInclude = false;          
                for (int j = 0; j < ActiveSceneNames.Length; j++)
                {
                    if (SceneManager.GetSceneAt(i).name == ActiveSceneNames[j])
                    {
                        toInclude = true;
                    }
                }
                if (!toInclude)
                {
                    if (!SceneManager.GetSceneAt(i).name.ToLower().Contains("manager"))
                    {
                        scenesToRemove.Add(SceneManager.GetSceneAt(i).name);
                    }
                }
            }
            Managers.Instance.m_EventManager.TriggerEvent<List<string>, List<string>>(EVENT.CHANGE_HOUSE_LAYOUT, ActiveSceneNames.ToList(), scenesToRemove);
            return Task.CompletedTask;
        }
        /// <summary>
        /// This is async void, so callers cannot await it, and isSaved is how they see it finish.
        /// Entries go into the existing state dictionaries through Dictionary.Add, so an instance
        /// that already holds them must be cleared first, or a repeated ObjectID throws.
        /// </summary>
        public async void Save(SaveDataHandler handler, InteractableObjectBehaviour interactableObject, string filename)
        {
            isSaved = false; // Bool is used to check if save state is finished (saved). This bool is also used (in Player Behaviour Script / CheckForLastSaveState coroutine) to trigger an available save state. 

            #region Safe Keys plus Active Scenes to the Savedata
            Keys = null;
            Keys = Managers.Instance.m_GameManager.Keys.ToArray();

            // Only the keys of AudioInstances, the track paths, are saved; LoadSaveState replays
            // them.
            var trackPaths = new List<string>();
            foreach (var audioInstance in Managers.Instance.m_AudioManager.AudioInstances)
            {
                trackPaths.Add(audioInstance.Key);
            }
            AudioTracksToPlay = null;
            AudioTracksToPlay = trackPaths.ToArray();

            #endregion

            List<Scene> ActScenes = new List<Scene>();

            // One fixed three-second wait when the room manager is not Complete; Complete is not
            // checked again afterwards.
            if (!Managers.Instance.m_GameManager.m_RoomManager.Complete)
            {
                await Task.Delay(TimeSpan.FromSeconds(3));
            }
            // The array index follows SceneManager's scene order. Manager scenes get " " instead
            // of being dropped, and only non-manager scenes whose names contain "act" are gathered
            // for state saving.
            string[] sceneNames = new string[SceneManager.sceneCount];
            for (int i = 0; i < SceneManager.sceneCount; i++)
            {
                if (SceneManager.GetSceneAt(i).name.ToLower().Contains("manager"))
                {
                    sceneNames[i] = " ";
                }
                else
                {
                    sceneNames[i] = SceneManager.GetSceneAt(i).name;
                    if (SceneManager.GetSceneAt(i).name.ToLower().Contains("act"))
                    {
                        ActScenes.Add(SceneManager.GetSceneAt(i));
                    }
                }
            }
            ActiveSceneNames = sceneNames;

            await SaveItemStateInfo(ActScenes[0]); //Boost save between acts (automatic save).
            if (ActScenes.Count > 1)
                await SaveItemStateInfo(ActScenes[1]);
            // With an interactable, its respawn point becomes the player spawn and its monster
            // settings decide whether a monster is stored. Without one, the player spawn falls
            // back to a fixed position and any monster data already in the fields is kept.
            if (interactableObject != null)
            {
                if (interactableObject.DoMonsterAction)
                    await SaveMonsterInfo(interactableObject);
                else
                    MonsterSpawnLocation = null;

                PlayerSpawnLocation = new double[]
                { interactableObject.PlayerRespawnPoint.transform.position.x,
                  interactableObject.PlayerRespawnPoint.transform.position.y,
                  interactableObject.PlayerRespawnPoint.transform.position.z
                };
            }
            else
            {
                PlayerSpawnLocation = new double[]
                { 3.0f ,
                  0.0f ,
                  0.75f
                };
            }
            LightSwitchStatus = Managers.Instance.m_GameManager.LightSwitchStatus;
            PlayerHasFlashlight = Managers.Instance.m_GameManager.PlayerHasFlashlight;

            Debug.Log("Lightswitchstatus in gamemanager is: " + Managers.Instance.m_GameManager.LightSwitchStatus);
            Debug.Log("Lightswitchstatus in savedata is now: " + LightSwitchStatus);
            Debug.Log("Player flashlight status in savedata is now: " + PlayerHasFlashlight);

            // Writing happens only after every field above is filled; the restart button is shown
            // afterwards and isSaved goes back to true.
            handler.WriteDataToFile(this, "Saved Games", filename);
            Managers.Instance.m_UIManager.PauseMenuUI.ShowRestartFromCheckpointButton();
            isSaved = true;
        }
        /// <summary>
        /// Uses the same discovery rules as LoadItemInfo. Each object without a SaveSystemComponent
        /// is logged by name and skipped, so it is neither saved nor restored later.
        /// </summary>
        private async Task SaveItemStateInfo(Scene ActScene)
        {
            var allObjects = ActScene.GetRootGameObjects();
            var interactableObjects = new List<GameObject>();
            GameObject doorParent = null;
            var toggleableParents = new List<GameObject>();

            foreach (GameObject gameObject in allObjects)
            {
                if (gameObject.GetComponentsInChildren<InteractableObjectBehaviour>(true).Length != 0)
                {
                    interactableObjects.Add(gameObject);
                }
                if (gameObject.GetComponentsInChildren<Door>(true).Length != 0)
                {
                    doorParent = gameObject;
                }
                if (gameObject.name.ToLower().Contains("object") || gameObject.GetComponentsInChildren<FMODUnity.StudioEventEmitter>(true).Length != 0 || gameObject.GetComponentsInChildren<AudioEventTrigger>(true).Length != 0)
                {
                    toggleableParents.Add(gameObject);
                }
            }
            var doors = doorParent.GetComponentsInChildren<Door>(true);



            var interactables = new List<InteractableObjectBehaviour>();
            foreach (var containerIO in interactableObjects)
            {
                interactables.AddRange(containerIO.GetComponentsInChildren<InteractableObjectBehaviour>(true));
            }

            var toggleableObjects = new List<GameObject>();

            // Async form of the descendant walk in LoadItemInfo; it awaits only itself, so it too
            // completes synchronously.
            async Task getAllChildren(Transform target)
            {
                foreach (Transform child in target)
                {
                    toggleableObjects.Add(child.gameObject);
                    if (child.childCount > 0)
                    {
                        await getAllChildren(child);
                    }
                }
            }

            if (ItemStates == null)
                ItemStates = new Dictionary<int, bool[]>();

            for (int i = 0; i < interactables.Count; i++)
            {
                if (interactables[i].GetComponent<SaveSystemComponent>() == null)
                {
                    Debug.Log(interactables[i].name);
                    continue;
                }
                int id = interactables[i].GetComponent<SaveSystemComponent>().ObjectID;

                if (interactables[i].interactableObject != null) // Has component (regular trigger).
                    interactables[i].interactableObject.SaveComponents();

                else // Cupboards and windows that dont have components.
                {
                    interactables[i].gameObject.SetActive(true);
                    interactables[i].interactableObject.SaveComponents();
                    interactables[i].gameObject.SetActive(false);
                }
                // Stored as {activeSelf, IsUsed}, read back as data[0] and data[1].
                ItemStates.Add(id, new bool[2] { interactables[i].gameObject.activeSelf, interactables[i].IsUsed });
            }

            if (DoorStates == null)
                DoorStates = new Dictionary<int, bool[]>();

            for (int i = 0; i < doors.Length; i++)
            {
                if (doors[i].GetComponent<SaveSystemComponent>() == null)
                {
                    Debug.Log(doors[i].name);
                    continue;
                }
                // The order of the four flags here must match the indices LoadItemInfo reads.
                DoorStates.Add(doors[i].GetComponent<SaveSystemComponent>().ObjectID, new bool[4] { doors[i].IsClosed, doors[i].IsLocked, doors[i].IsLockedWithKey, doors[i].gameObject.activeSelf });
            }

            if (ToggleableObjectStates == null)
            {
                ToggleableObjectStates = new Dictionary<int, bool>();
            }
            foreach (var ToggleableObjectsParent in toggleableParents) // getting all children from toggleable parents
            {
                await getAllChildren(ToggleableObjectsParent.transform);
            }


            for (int i = 0; i < toggleableObjects.Count; i++)
            {
                if (toggleableObjects[i].GetComponent<SaveSystemComponent>() == null)
                {                
                    Debug.Log(toggleableObjects[i].name);
                    continue;
                }
                ToggleableObjectStates.Add(toggleableObjects[i].GetComponent<SaveSystemComponent>().ObjectID, toggleableObjects[i].activeSelf);
            }
        }//method for saving info for items and doors
        /// <summary>
        /// Updates the monster fields only when the interactable exists, has a MonsterLocation and
        /// has DoMonsterAction set; otherwise the earlier values stay.
        /// </summary>
        private Task SaveMonsterInfo(InteractableObjectBehaviour interactableObject)
        {
            if (interactableObject != null && interactableObject.MonsterLocation != null)
                if (interactableObject.DoMonsterAction)
                {
                    MonsterEnum = interactableObject.Monsters;
                    MonsterSpawnLocation = new double[3] { interactableObject.MonsterLocation.transform.position.x, interactableObject.MonsterLocation.transform.position.y, interactableObject.MonsterLocation.transform.position.z };
                    MonsterSpawnRotation = new double[3] { interactableObject.MonsterRotation.x, interactableObject.MonsterRotation.y, interactableObject.MonsterRotation.z };
                    MonsterIsInIdleState = interactableObject.IsMonsterInIdleState;
                }
            return Task.CompletedTask;
        }
        /// <summary>
        /// Empties the three state dictionaries, which Save needs before it runs again on this
        /// instance, since it adds with Dictionary.Add.
        /// </summary>
        public void Clear()
        {
            ItemStates.Clear();
            DoorStates.Clear();
            ToggleableObjectStates.Clear();
        }
    }
}
