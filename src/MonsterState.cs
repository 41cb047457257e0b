/// <summary>
/// Base state; currentMonster stays null until SetCurrentMonster is called.
/// </summary>
public abstract class MonsterState
{
    protected Monster currentMonster;
    
    public virtual void Enter()
    {

    }

    public virtual void Execute()
    {

    }

    public virtual void Exit()
    {

    }

    public virtual void SetCurrentMonster(Monster monster)
    {
        currentMonster = monster;
    }
}
