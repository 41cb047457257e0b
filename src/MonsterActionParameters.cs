/*
 * Carries a monster request as the payload of the MONSTER_ACTION event, read by
 * MonsterManager.OnMonsterAction. The two-argument constructor puts the monster at the origin with
 * no rotation and in its idle state. Dispose does nothing.
 */
using System;
using UnityEngine;

//Class used to send information to the monster manager when an event is triggered 
[Serializable]
public class MonsterActionParameters : IDisposable
{
    public MONSTER_ACTION Action;
    public MONSTERS Monster;
    
    public Vector3 Location;
    /// <summary>
    /// Euler angles in degrees, turned into a rotation with Quaternion.Euler by MonsterManager.
    /// </summary>
    public Vector3 Rotation;

    public bool IsIdleState;

    public MonsterActionParameters(MONSTER_ACTION action, MONSTERS monster, Vector3 location, Vector3 rotation, bool isIdleState)
    {
        Action = action;
        Monster = monster;
        Location = location;
        Rotation = rotation;
        IsIdleState = isIdleState;
    }

    public MonsterActionParameters(MONSTER_ACTION action, MONSTERS monster)
    {
        Action = action;
        Monster = monster;
        Location = Vector3.zero;
        Rotation = Vector3.zero;
        IsIdleState = true;
    }

    public void Dispose()
    {
        return;
    }
}
