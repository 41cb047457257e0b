/*
 * Interaction step that raises a monster action event with its stored parameters and then
 * publishes the game manager's current waypoint list.
 */
using System.Threading.Tasks;
using System.Collections.Generic;
using UnityEngine;
namespace Component
{
    public class TriggerMonsterAction : IInteractableObjectComponent
    {
        public readonly IEventManager EventManager;
        public readonly MonsterActionParameters MonsterActionParameters;

        public TriggerMonsterAction(IEventManager eventManager, MonsterActionParameters monsterActionParameters, bool isReuseable)
        {
            EventManager = eventManager;
            MonsterActionParameters = monsterActionParameters;
            IsReuseable = isReuseable;
        }

        public bool IsReuseable { get; private set; }

        public async Task Execute()
        {

            EventManager.TriggerEvent<MonsterActionParameters>(EVENT.MONSTER_ACTION, MonsterActionParameters);
            // This second event is raised through the global Managers instance instead of the
            // injected event manager, and it is sent after the action event.
            Managers.Instance.m_EventManager.TriggerEvent<List<Vector3>>(EVENT.UPDATE_MONSTER_WAYPOINTS, Managers.Instance.m_GameManager.Waypoints);
            await Task.CompletedTask;
        }
    }
}
