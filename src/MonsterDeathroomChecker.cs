/*
 * Detects when the monster is shut inside a death room and starts its death. A checker with doors
 * listens for the death-room check event. A child checker without doors passes monster entries up
 * to its parent and tracks its own occupancy flag. On the event, every listed door must be
 * completely closed and the monster must be in this volume or its child. Then the doors are reset
 * and locked, the monster's dying coroutine starts, and three seconds later the parent
 * interactable is triggered. isUsed limits this to once per enable.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MonsterDeathroomChecker : MonoBehaviour
{
    InteractableObjectBehaviour interactableObject;

    MonsterDeathroomChecker childTrigger;

    public List<GameObject> Doors;

    Transform monster;

    public bool IsMonsterInDeathRoom;

    bool isUsed = false;
    private void OnEnable()
    {
        // Only checkers with doors subscribe and fetch the parent's interactable; checkers without
        // doors act as child volumes.
        if (Doors.Count > 0)
        {
            Managers.Instance.m_EventManager.AddListener(EVENT.CHECK_FOR_MONSTER_DEATH_ROOM, OnCheckForMonsterDeathRoom);
            interactableObject = transform.parent.GetComponent<InteractableObjectBehaviour>();

            if (transform.childCount > 0)
            {
                childTrigger = transform.GetChild(0).GetComponent<MonsterDeathroomChecker>();
            }            

            isUsed = false;
        }        
    }
    private void OnDisable()
    {
        if (Doors.Count > 0)
        {
            Managers.Instance.m_EventManager.RemoveListener(EVENT.CHECK_FOR_MONSTER_DEATH_ROOM, OnCheckForMonsterDeathRoom);
            // Only door checkers reset the interactable, matching the subscription made in
            // OnEnable.
            interactableObject.ResetValues();
        }

        IsMonsterInDeathRoom = false;
    }
    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Monster"))
        {
            if (Doors.Count > 0)
            {
                monster = other.transform;
                monster.GetComponent<Outsider>().IsInDeathRoom = true;
            } 
            else if (Doors.Count == 0)
            {
                // A checker without doors records the monster on its parent, which is the one that
                // handles the event.
                transform.parent.GetComponent<MonsterDeathroomChecker>().monster = other.transform;
                transform.parent.GetComponent<MonsterDeathroomChecker>().monster.GetComponent<Outsider>().IsInDeathRoom = true;
            }            

            IsMonsterInDeathRoom = true;
        }
    }
    private void OnTriggerExit(Collider other)
    {
        if (other.CompareTag("Monster"))
        {
            // Leaving clears only this volume's flag; the stored monster reference stays set.
            IsMonsterInDeathRoom = false;
        }
    }

    private void OnCheckForMonsterDeathRoom()
    {
        // Nothing happens until some volume has recorded a monster.
        if (monster == null)
        {
            return;
        }

        List<GameObject> Opendoors = new List<GameObject>();

        for (int i = 0; i < Doors.Count; i++)
        {
            if (!Doors[i].GetComponent<Door>().IsCompletelyClosed)
            {
                Opendoors.Add(Doors[i]);
            }
        }

        bool canActivate = false;

        // With a child volume, the monster being in either volume is enough. Only when neither
        // holds it is the monster's death-room flag cleared.
        if (Opendoors.Count == 0 && childTrigger != null)
        {
            if (IsMonsterInDeathRoom && childTrigger.IsMonsterInDeathRoom)
            {
                canActivate = true;
            }
            else if (IsMonsterInDeathRoom || childTrigger.IsMonsterInDeathRoom)
            {
                canActivate = true;
            }
            else if (!IsMonsterInDeathRoom && !childTrigger.IsMonsterInDeathRoom)
            {
                monster.GetComponent<Outsider>().IsInDeathRoom = false;
                Debug.Log("Monster is not inside deathroom");
            }
        }
        else if (Opendoors.Count == 0 && childTrigger == null)
        {
            if (IsMonsterInDeathRoom)
            {
                canActivate = true;
            } 
            else if (!IsMonsterInDeathRoom)
            {
                monster.GetComponent<Outsider>().IsInDeathRoom = false;
            }
        }

        // Any open door blocks activation. Once isUsed is set, later events do nothing until the
        // object is disabled and enabled again.
        if (!isUsed && canActivate && Opendoors.Count == 0)
        {
            isUsed = true;

            for (int i = 0; i < Doors.Count; i++)
            {
                Doors[i].GetComponent<Door>().ResetDoorPosition();
                Doors[i].GetComponent<Door>().IsLocked = true;
            }

            StartCoroutine(TriggerMonsterDamageEffects());
        }
    }

    private IEnumerator TriggerMonsterDamageEffects()
    {
        Outsider outsider = monster.GetComponent<Outsider>();
        // The coroutine is started on the monster's component, so disabling this checker does not
        // stop it.
        outsider.StartCoroutine(outsider.WaitDying(Doors.ToArray()));

        yield return new WaitForSeconds(3);

        interactableObject.Interact();
        yield return null;
    }
}
