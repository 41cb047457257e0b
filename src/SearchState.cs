/*
 * Search state: entering turns on destination checks and searching for the bound monster; it does
 * no per-frame work and nothing on exit.
 */
using UnityEngine;

public class SearchState : MonsterState
{
    #region SEARCH STATE METHODS
    public override void Enter()
    {
        currentMonster.checkDestination = true;
        currentMonster.Searching = true;
    }

    public override void Execute()
    {

    }

    public override void Exit()
    {

    }

    public override void SetCurrentMonster(Monster monster)
    {
        base.SetCurrentMonster(monster);
    }

    #endregion // SEARCH STATE METHODS
}
