/*
 * Handles the player using whatever the camera targets. TryToInteract first looks for an
 * InteractableObjectBehaviour on the target and handles a note, key or flashlight in one step,
 * ending the interaction at once. Otherwise it looks for a Door above the target and tries to
 * unlock it with the game manager's keys. If that does not unlock it, it starts pushing the door.
 * KeepInteracting continues the push with each new force until StopInteracting clears the stored
 * interactable and flags.
 */
using UnityEngine;
using System;
using PlayerComponents;
using SaveSystem;

namespace PlayerComponents
{
    public class Interaction
    {
        IUIManager m_uiManager;
        IGameManagerComponent m_gameStateHandler;
        IInventory m_inventory;
        IInteractable m_interactable;
        Player m_player;
        public bool m_IsInteracting;
        /// <summary>
        /// Set when the current press unlocked a door, so that press does not also push it.
        /// </summary>
        bool hasUnlockedTheDoor;

        public Interaction(
            IUIManager uiManager, 
            IGameManagerComponent gameStateHandler,
            IInventory inventory,
            Player player)
        {
            m_uiManager = uiManager;
            m_gameStateHandler = gameStateHandler;
            m_inventory = inventory;
            m_player = player;
        }

        private void InteractWithNoteOrKey(InteractableObjectBehaviour interactableObjectBehaviour)
        {
            if(interactableObjectBehaviour.Type == INTERACTABLE_OBJECT_TYPE.NOTE)
            {
                // The note view only opens when the object has a mesh to show; Interact and the
                // input reset run either way.
                if(
                    interactableObjectBehaviour.GetComponent<MeshFilter>() != null 
                    && interactableObjectBehaviour.GetComponent<MeshRenderer>() != null
                )
                {
                    Managers.Instance.m_EventManager.TriggerEvent(EVENT.CHANGE_GAMESTATE, GAME_STATE.NOTE_VIEW);
                    NoteData noteData = DataBaseHandler.GetNoteDataFromDatabase(interactableObjectBehaviour.ObjectID);
                    m_uiManager.SetNoteData(noteData);
                    m_uiManager.SetNoteObject(interactableObjectBehaviour.gameObject);
                }
                interactableObjectBehaviour.Interact();
                Managers.Instance.m_GameManager.m_InputHandler.ResetInput();
            }
            else if (interactableObjectBehaviour.Type == INTERACTABLE_OBJECT_TYPE.KEY)
            {
                // The key's ID goes into the inventory and the world object is hidden, since it is
                // now carried.
                m_inventory.AddToInventory(interactableObjectBehaviour.ObjectID);
                interactableObjectBehaviour.gameObject.SetActive(false);
                interactableObjectBehaviour.Interact();
                Managers.Instance.m_AudioManager.PlayAudio("event:/SFX/Player/Interaction/KEY_PICKUP", true);
            }
            else if (interactableObjectBehaviour.Type == INTERACTABLE_OBJECT_TYPE.FLASHLIGHT)
            {
                interactableObjectBehaviour.Interact();
                interactableObjectBehaviour.gameObject.SetActive(false);
                // The world object is hidden and the player gets a flashlight of its own, with the
                // game manager's flag recording the pickup.
                Managers.Instance.m_GameManager.PlayerHasFlashlight = true;
                m_player.CreateFlashLight();
                Managers.Instance.m_AudioManager.PlayAudio("event:/SFX/Player/Interaction/FLASHLIGHT", true);
            }
            else
            {
                UnityEngine.Debug.LogError("Object is not Interactable!");
            }
        }

        private void InteractWithDoor(Door door, Transform cameraTransform, Vector2 force)
        {
            m_IsInteracting = true;
            // The 2D force becomes a camera-relative push: (0, 1) points along the camera's
            // forward, and projecting onto the horizontal plane removes any pitch so the push
            // stays level.
            Vector3 pushForce = new Vector3(force.x, 0, force.y);
            pushForce = cameraTransform.TransformDirection(pushForce);
            pushForce = Vector3.ProjectOnPlane(pushForce, Vector3.up);
            door.Interact(pushForce, cameraTransform.forward);
        }

        public void TryToInteract(Transform targetTransform, Transform cameraTransform, Vector2 force)
        {
            if(targetTransform == null)return;

            IInteractable interactable;

            #region  Interact with note
            interactable = targetTransform.GetComponent<InteractableObjectBehaviour>();
            if(interactable != null)
            {
                m_interactable = interactable;
                m_IsInteracting = true;
                InteractWithNoteOrKey((InteractableObjectBehaviour)m_interactable);
                // Notes, keys and the flashlight are one-shot, so the interaction ends straight
                // away.
                StopInteracting();
                return;
            }
            #endregion

            #region Interact with handles and doors
            // Doors are looked up among the target's parents, so hitting a child such as a handle
            // reaches the Door; a target with no parent is skipped.
            if(targetTransform.parent != null && targetTransform.GetComponentInParent<Door>() != null)
            {
                interactable = targetTransform.GetComponentInParent<Door>();
            }
            if(interactable != null)
            {
                m_interactable = interactable;
                m_IsInteracting = true;
                Door door = (Door)m_interactable;
                // A successful unlock uses up this press; otherwise the door is tried and pushed.
                hasUnlockedTheDoor = door.UnlockDoorWithKey(Managers.Instance.m_GameManager.Keys);
                if(!hasUnlockedTheDoor)
                {
                    door.TryToOpen();
                    InteractWithDoor(door, cameraTransform, force);
                }
            }
            #endregion
        }

        public void KeepInteracting(Transform cameraTransform, Vector2 force)
        {
            if(m_interactable == null)return;

            // The type check is exact, so only an interactable whose runtime type is Door is
            // pushed, and never after an unlock in the same interaction.
            if(!hasUnlockedTheDoor && m_interactable.GetType() == typeof(Door))
            {
                InteractWithDoor((Door)m_interactable, cameraTransform, force);
            }
        }

        public void StopInteracting()
        {
            // Clearing m_interactable makes later KeepInteracting calls return early.
            m_IsInteracting = false;
            m_interactable = null;
            hasUnlockedTheDoor = false;
        }

        private void Debug(IInteractable interactable, bool isInteracting)
        {
            UnityEngine.Debug.LogFormat("Interactable object: {0}", interactable);
            UnityEngine.Debug.Log("Is interacting? " + m_IsInteracting);
        }
    }
}
