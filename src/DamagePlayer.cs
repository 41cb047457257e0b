/*
 * While the player stays inside this trigger, each physics step passes damageAmount and
 * Time.deltaTime to the player's damage-over-time handler.
 */
using UnityEngine;

public class DamagePlayer : MonoBehaviour
{
    public float damageAmount;

    private void OnTriggerStay(Collider collider)
    {
        if (collider.CompareTag("Player"))
        {
            Managers.Instance.m_GameManager.PlayerTransform.GetComponent<PlayerBehaviour>().Player.Status.TakeDamageOvertime(damageAmount, Time.deltaTime);
        }
    }
}
