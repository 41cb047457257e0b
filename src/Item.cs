/*
 * Holds an ordered list of behaviour components for one interactable and runs them. UseComponents
 * reports the reusable count through a callback, awaits each component in turn, then keeps only
 * the reusable ones, so one-shot components run once. SaveComponents takes a first-time snapshot,
 * which trigger-type items restore before each use and which LoadSavedComponents can restore on
 * demand.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Item
{
    INTERACTABLE_OBJECT_TYPE type;

    List<IInteractableObjectComponent> components;
    List<IInteractableObjectComponent> saveStateComponents;

    public Item(INTERACTABLE_OBJECT_TYPE _type)
    {
        components = new List<IInteractableObjectComponent>();
        type = _type;
    }

    public void AddComponent(IInteractableObjectComponent interactableComponent)
    {
        components.Add(interactableComponent);
    }

    public async void UseComponents(bool isUsed, Action<int> checkpointCallback)
    {

        if (isUsed)
        {
            return;
        }

        if (saveStateComponents != null && type == INTERACTABLE_OBJECT_TYPE.TRIGGER)
        {
            // Trigger items start every use from the snapshot, so spent one-shot components run
            // again.
            components = saveStateComponents;
        }

        List<IInteractableObjectComponent> reuseableComponents = new List<IInteractableObjectComponent>();

        for (int i = 0; i < components.Count; i++)
        {
            if (components[i].IsReuseable)
            {
                reuseableComponents.Add(components[i]);
            }
        }

        checkpointCallback.Invoke(reuseableComponents.Count);

        foreach (IInteractableObjectComponent component in components)
        {
            await component.Execute();
        }

        // Example: three components with one reusable leave a one-element list. Building a new
        // list keeps the snapshot unchanged.
        components = new List<IInteractableObjectComponent>(reuseableComponents);
    }

    public void AddThisToInventory(Inventory inventory, int objectID)
    {
        inventory.AddToInventory(objectID);
    }

    public void SaveComponents()
    {
        // Only the first call takes a snapshot.
        if (saveStateComponents != null)
        {
            return;
        }

        saveStateComponents = new List<IInteractableObjectComponent>();

        for (int i = 0; i < components.Count; i++)
        {
            saveStateComponents.Add(components[i]);
        }
    }

    public void LoadSavedComponents(bool isUsed)
    {
        if (saveStateComponents != null)
        {
            components = new List<IInteractableObjectComponent>(saveStateComponents);
        }
    }

    public void ActivatePlayer()
    {
        Managers.Instance.m_GameManager.PlayerTransform.gameObject.SetActive(true);
    }
}
