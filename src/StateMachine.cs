/*
 * Switches a monster between states: SetState exits the old state, records it as previous, then
 * binds the monster to the new state and enters it; passing null leaves no state active.
 */
using UnityEngine;

public class StateMachine
{
    public Monster monster;
    public MonsterState CurrentState;
    public MonsterState PreviousState;

    public void SetState(MonsterState newState, Monster monster)
    {
        if (CurrentState != null)
        {
            CurrentState.Exit();
        }

        PreviousState = CurrentState;

        CurrentState = newState;
        this.monster = monster;

        if (CurrentState != null)
        {
            CurrentState.SetCurrentMonster(monster);
            CurrentState.Enter();
        }
    }
}
