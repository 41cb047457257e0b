/// <summary>
/// Attack state: entering turns off destination checks and turns on searching and aiming for the
/// bound monster; exiting does nothing.
/// </summary>
public class AttackState : MonsterState
{
    #region ATTACK STATE METHODS

    public override void Enter()
    {
        currentMonster.checkDestination = false;
        currentMonster.Searching = true;
        currentMonster.allowAiming = true;
    }

    public override void Exit()
    {

    }

    public override void SetCurrentMonster(Monster monster)
    {
        base.SetCurrentMonster(monster);
    }

    #endregion // ATTACK STATE METHODS
}
