/*
 * Roaming state: entering turns on destination checks and searching and asks the monster for a new
 * destination; exiting does nothing.
 */
using UnityEngine;

public class RoamState : MonsterState
{
    #region ROAM STATE METHODS

    public override void Enter()
    {
        currentMonster.checkDestination = true;

        currentMonster.Searching = true;
        currentMonster.SetDestination(true);
    }

    public override void Exit()
    {

    }

    public override void SetCurrentMonster(Monster monster)
    {
        base.SetCurrentMonster(monster);
    }

    #endregion // ROAM STATE METHODS
}
