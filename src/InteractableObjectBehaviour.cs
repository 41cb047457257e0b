/*
 * Configures an interactable from inspector flags and runs it when it is touched or used. Awake
 * builds an Item and adds one component for each enabled feature, in a fixed order that later
 * becomes their execution order. Interact does the type-specific work (key pickup, waypoint
 * broadcast) and sends three specially named objects straight to a fade transition. Otherwise it
 * lets the Item run its components, with a callback that saves at checkpoints and marks the object
 * used once no reusable component is left. ResetValues rebuilds everything from the same flags.
 */
using System.Collections.Generic;
using FMODUnity;
using System;
using UnityEngine;
using System.Threading.Tasks;
using System.Linq;

[RequireComponent(typeof(Collider))]

public class InteractableObjectBehaviour : MonoBehaviour, IInteractable
{
    public INTERACTABLE_OBJECT_TYPE Type;
    public Item interactableObject { get; protected set; }
    public int ObjectID;

    public bool HighlightOnMouseOver;

    public bool IsUsed;

    public bool IsCheckpoint;
    public Transform PlayerRespawnPoint;

    public bool CanResetValues;

    public bool ToggleGameObjectActivity;
    public List<GameObject> GameObjectsToBeToggled;
    public bool RetoggleGameObjects;

    public bool CanToggleDoorLock;
    public List<Door> DoorsToBeToggled;

    public bool MonsterInteractOnTouch;

    public bool DoMonsterAction;

    public MONSTER_ACTION MonsterAction;
    public MONSTERS Monsters;
    public GameObject MonsterLocation;
    public Vector3 MonsterRotation;

    public bool IsMonsterInIdleState;
    
    /// <summary>
    /// Built in Awake only when DoMonsterAction is set; otherwise it stays null.
    /// </summary>
    MonsterActionParameters monsterActionParameters;

    public EVENT CustomEvent;

    public bool CanChangeLayout;
    public bool RetoggleScenes;
    public List<string> RoomsToBeLoaded;
    public List<string> RoomsToBeUnloaded;

    public bool CanToggleLights;
    public LIGHTSWITCHOPTIONS LightSwitchOptions;

    public bool CanPlayAudio;
    public bool Play3DAudio;
    public GameObject AudioPositionInWorldSpace;
    [EventRef]
    public List<string> AudioEventPaths;
    public bool IsOneShot;
    public bool StopOtherAmbienceTracks;
    public string StopEventPath;

    public bool ActivatePlayer;

    #region INTERACTABLE OBJECT BEHAVIOUR METHODS

    private void Awake()
    {
        // Creates a fresh Item on every call, so ResetValues discards any components left over
        // from earlier use.
        interactableObject = new Item(Type);

        if (DoMonsterAction)
        {
            Vector3 location, rotation;

            // Without a location object, both position and rotation fall back to zero and
            // MonsterRotation is ignored.
            if(MonsterLocation == null)
            {
                location = rotation = Vector3.zero;
            }
            else
            {
                location = MonsterLocation.transform.position;
                rotation = MonsterRotation;
            }
            
            monsterActionParameters = new MonsterActionParameters(MonsterAction, Monsters, location, rotation, IsMonsterInIdleState);

            var triggerMonsterAction = new Component.TriggerMonsterAction(Managers.Instance.m_EventManager, monsterActionParameters, false);

            interactableObject.AddComponent(triggerMonsterAction);
        }

        if (CanChangeLayout)
        {
            var changeLayout = new Component.ChangeLayout(Managers.Instance.m_GameManager.m_RoomManager, RoomsToBeLoaded, RoomsToBeUnloaded, RetoggleScenes);
            interactableObject.AddComponent(changeLayout);
        }

        if (ToggleGameObjectActivity)
        {
            var toggleObjects = new Component.ToggleGameObjects(GameObjectsToBeToggled, RetoggleGameObjects);
            interactableObject.AddComponent(toggleObjects);
        }

        if (CanToggleDoorLock)
        {
            // Each Door is cast to IDoor, so the component works only through the interface.
            var doorsToToggle = new List<IDoor>(DoorsToBeToggled.Cast<IDoor>());
            var toggleDoorLockState = new Component.ToggleDoorLockState(doorsToToggle, false);
            interactableObject.AddComponent(toggleDoorLockState);
        }

        if (CanToggleLights)
        {
            var toggleLights = new Component.ToggleLights(Managers.Instance.m_EventManager, false, LightSwitchOptions);
            interactableObject.AddComponent(toggleLights);
        }

        if (CanPlayAudio)
        {
            Vector3 position;

            // Without a position object, the sound is placed at the world origin.
            if (AudioPositionInWorldSpace == null)
            {
                position = Vector3.zero;
            }
            else
            {
                position = AudioPositionInWorldSpace.transform.position;
            }

            var playAudio = new Component.PlayAudio(Managers.Instance.m_AudioManager
                , AudioEventPaths, StopOtherAmbienceTracks, StopEventPath, Play3DAudio, IsOneShot, position, false);
            interactableObject.AddComponent(playAudio);
        }
    }

    private void OnEnable()
    {
        // Unity runs OnEnable between Awake and Start, so on the first enable the Item is built
        // twice and Start's work also runs before Unity's own Start call.
        if (CanResetValues)
        {
            ResetValues();
        }
    }

    private void Start()
    {
        if (ActivatePlayer)
        {
            interactableObject.ActivatePlayer();
        }
    }

    protected void OnTriggerEnter(Collider other)
    {
        // A player's touch uses the object once and deactivates it; in monster mode only a
        // monster's touch counts, and only while IsUsed is false.
        if (!MonsterInteractOnTouch)
        {
            if (other.tag == "Player")
            {
                Interact();
                this.gameObject.SetActive(false);
            }
        }
        else
        {
            if (other.CompareTag("Monster"))
            {
                if (!IsUsed)
                {
                    Interact();
                    this.gameObject.SetActive(false);
                }
            }
        }
    }

    public void Interact(params object[] objects)
    {
        if (CanToggleLights)
        {
            // Stored on the game manager before any component runs.
            Managers.Instance.m_GameManager.LightSwitchStatus = LightSwitchOptions;
        }

        if (Type == INTERACTABLE_OBJECT_TYPE.KEY)
        {
            var player = Managers.Instance.m_GameManager.PlayerTransform.GetComponent<PlayerBehaviour>().Player;
            // Key pickups go into the player's inventory under this object's ObjectID, the same ID
            // that Door compares in UnlockDoorWithKey.
            interactableObject.AddThisToInventory(player.Inventory, ObjectID);

            Managers.Instance.m_UIManager.PlayUIItemColletedAnimation();

            if (DoMonsterAction) 
            {
                this.gameObject.SetActive(false);
            }
        }
        else if (Type == INTERACTABLE_OBJECT_TYPE.TRIGGER)
        {
            Managers.Instance.m_EventManager.TriggerEvent(EVENT.UPDATE_MONSTER_WAYPOINTS, Managers.Instance.m_GameManager.Waypoints);
        }
        
        // Item.UseComponents calls this with the number of reusable components before running any
        // of them. For example, two components with none reusable pass 0, so IsUsed becomes true
        // and later calls to UseComponents return at once.
        Action<int> checkpointCallback = (reusableComponentsCount) => {
            if (IsCheckpoint)
            {
                Managers.Instance.m_UIManager.UIPopupCheckpointReachedActivated = true;
                Managers.Instance.m_UIManager.CheckForUIPopup();
                Save();
            }

            if(reusableComponentsCount <= 0)
            {
                IsUsed = true;
            }
        };
                
        // These three named objects only start a fade transition with the Item; their components
        // are not run here.
        if (this.gameObject.name.Equals("Trigger_PlayerExit"))
        {
            Managers.Instance.m_UIManager.OnFadeOutFromTriggerBox(TRANSITION_TO.ACT_1, interactableObject);

            return;
        }

        if (this.gameObject.name.Equals("EndSceneLoadTrigger"))
        {
            // Disabling the collider stops further trigger contacts from re-entering this branch
            // before the player object is hidden.
            this.gameObject.GetComponent<Collider>().enabled = false;

            Managers.Instance.m_UIManager.OnFadeOutFromTriggerBox(TRANSITION_TO.ENDING_SCENE, interactableObject);

            Managers.Instance.m_GameManager.PlayerTransform.GetComponentInChildren<Camera>().useOcclusionCulling = false;
            Managers.Instance.m_GameManager.PlayerTransform.gameObject.SetActive(false);

            return;
        }

        if (this.gameObject.name.Equals("GamecreditsTrigger"))
        {
            Managers.Instance.m_UIManager.OnFadeOutFromTriggerBox(TRANSITION_TO.CREDITS_FROM_TRIGGER_BOX, interactableObject);
            return;
        }

        interactableObject.UseComponents(IsUsed, checkpointCallback);
    }

    private async void Save()
    {
        // Waits 1.2 seconds before raising the save event; because the method is async void, the
        // caller carries on at once.
        await Task.Delay(TimeSpan.FromSeconds(1.2f));
        Managers.Instance.m_EventManager.TriggerEvent(EVENT.SAVE_PROGRESS, this, "Save01");        
    }

    public void ResetValues()
    {
        // Reruns setup: builds a new Item from the current flags and reactivates the player if
        // ActivatePlayer is set.
        Awake();
        Start();
        IsUsed = false;
    }


    #endregion // INTERACTABLE OBJECT BEHAVIOUR METHODS
}
