/*
 * Interaction step that broadcasts a lights event carrying the ON or OFF value fixed at
 * construction. It keeps no state of its own, so running it twice sends the same value twice
 * rather than flipping back.
 */
using System.Threading.Tasks;
using System;

namespace Component
{
    public class ToggleLights : IInteractableObjectComponent
    {
        public readonly IEventManager EventManager;
        public readonly LIGHTSWITCHOPTIONS LightSwitchStatus;

        public ToggleLights(IEventManager eventManager, bool isReuseable, LIGHTSWITCHOPTIONS status)
        {
            EventManager = eventManager;
            IsReuseable = isReuseable;
            LightSwitchStatus = status;
        }

        public bool IsReuseable { get; private set; }

        public async Task Execute()
        {
            EventManager.TriggerEvent<LIGHTSWITCHOPTIONS>(EVENT.TOGGLE_LIGHTS, LightSwitchStatus);
            await Task.CompletedTask;
        }
    }
}
