/// <summary>
/// Idle state whose only work on entering is to turn on the monster's searching.
/// </summary>
public class IdleState : MonsterState
{
    public override void Enter()
    {
        currentMonster.Searching = true;
    }

    public override void Exit()
    {

    }

    public override void SetCurrentMonster(Monster monster)
    {
        base.SetCurrentMonster(monster);
    }
}
