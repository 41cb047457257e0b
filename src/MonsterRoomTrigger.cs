/*
 * A room volume that tells monsters which doors and death room belong to it, and re-activates its
 * off-mesh link when the link event fires. When an Outsider enters, it broadcasts the room's door
 * IDs and death-room number. In a room flagged StudyRoom it also marks the monster dead, stops it
 * and plays its death particles. After the particles' duration it disables the monster and plays a
 * sound.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

public class MonsterRoomTrigger : MonoBehaviour
{
    public List<int> DoorIdsForThisRoom = new List<int>();
    public GameObject Door;
    public int MonsterDeathRoom;

    public bool StudyRoom;    

    private void OnEnable()
    {
        Managers.Instance.m_EventManager.AddListener(EVENT.TOGGLE_OFFMESHLINK_ACTIVE, OnToggleOffMeshLinkActive);
    }
    private void OnDisable()
    {
        Managers.Instance.m_EventManager.RemoveListener(EVENT.TOGGLE_OFFMESHLINK_ACTIVE, OnToggleOffMeshLinkActive);
    }
    private void OnToggleOffMeshLinkActive()
    {
        if (gameObject.GetComponent<OffMeshLink>() != null)
        {
            // The link is only ever switched on here, never off.
            if (!gameObject.GetComponent<OffMeshLink>().activated)
                gameObject.GetComponent<OffMeshLink>().activated = true;
        }
    }

    /// <summary>
    /// async void lets the handler wait for the particles without blocking the frame. The code
    /// after the await runs once the delay has passed.
    /// </summary>
    private async void OnTriggerEnter(Collider other)
    {
        if (other.GetComponent<Outsider>() != null)
        {
            Managers.Instance.m_EventManager.TriggerEvent(EVENT.UPDATE_DOORS_ID, DoorIdsForThisRoom, MonsterDeathRoom);

            if (StudyRoom)
            {
                other.GetComponent<Outsider>().IsDead = true;
                other.GetComponent<UnityEngine.AI.NavMeshAgent>().isStopped = true;
                GameObject emitter = other.GetComponent<Outsider>().deathParticles;
                GameObject instantiatedParticles = Instantiate(emitter, other.transform.position, emitter.transform.localRotation);
                instantiatedParticles.GetComponent<ParticleSystem>().Play();
                // The particles are destroyed and the monster is disabled after the same main
                // duration, so the two happen together.
                Destroy(instantiatedParticles, instantiatedParticles.GetComponent<ParticleSystem>().main.duration);
                await System.Threading.Tasks.Task.Delay(TimeSpan.FromSeconds(instantiatedParticles.GetComponent<ParticleSystem>().main.duration));
                Managers.Instance.m_EventManager.TriggerEvent(EVENT.MONSTER_ACTION, new MonsterActionParameters(MONSTER_ACTION.DISABLE, MONSTERS.OUTSIDER));
                Managers.Instance.m_AudioManager.PlayAudio("event:/SFX/Environment/HOUSE_CHANGE_3", true);
            }
        }
    }
}
