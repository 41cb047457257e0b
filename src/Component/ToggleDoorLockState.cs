/*
 * Interaction step that flips the lock state of each door in list order. The list is held by
 * reference, so doors its owner adds or removes later are included on the next run.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
namespace Component
{
    public class ToggleDoorLockState : IInteractableObjectComponent
    {
        public List<IDoor> m_DoorsToBeToggled;

        public ToggleDoorLockState(List<IDoor> doorsToBeToggled, bool isReuseable)
        {
            m_DoorsToBeToggled = doorsToBeToggled;
            IsReuseable = isReuseable;
        }

        public bool IsReuseable { get; private set; }

        public async Task Execute()
        {
            for (int i = 0; i < m_DoorsToBeToggled.Count; i++)
            {
                m_DoorsToBeToggled[i].ToggleLockState();
            }
            await Task.CompletedTask;
        }
    }
}
