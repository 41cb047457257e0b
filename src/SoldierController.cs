/*
 * Holds a soldier's action flags and offers two checks on them plus a line-of-sight raycast;
 * Soldier consults it before walking or aiming.
 */
using UnityEngine;

public class SoldierController
{
    public bool isShooting = false;
    public bool isAiming = false;
    public bool isOpeningDoor = false;
    public bool isRotatingAround = false;
    public bool isSearching = false;

    #region SOLDIER CONTROLLER METHODS

    public bool CanEnableWalkingAbility()
    {
        if (!isOpeningDoor && !isShooting && !isAiming)
        {
            return true;
        }

        return false;
    }

    public bool IsItReachedDestination(float distanceToDestination)
    {
        // True only for 0 ≤ distance < 0.1; negative values count as not reached.
        if (distanceToDestination < 0.1f && distanceToDestination >= 0)
        {
            return true;
        }

        return false;
    }

    public bool HasNoObstacleBetweenBulletSpawnPointAndPlayer(Vector3 bulletSpawnPosition, Vector3 playerPosition)
    {
        RaycastHit hit;

        Vector3 direction = (playerPosition - bulletSpawnPosition).normalized;

        // Casts with no length limit and is true only when the first collider hit is tagged
        // Player, so any obstacle in between gives false.
        if (Physics.Raycast(bulletSpawnPosition, direction, out hit))
        {
            if (hit.collider.CompareTag("Player"))
            {
                return true;
            }
        }

        return false;
    }

    #endregion // SOLDIER CONTROLLER METHODS
}
