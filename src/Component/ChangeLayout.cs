/*
 * Interaction step that changes the house layout by passing one list of room names to load and one
 * to unload to a room manager. Execute does its work synchronously and returns an
 * already-completed task.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Component
{
    public class ChangeLayout : IInteractableObjectComponent
    {
        public readonly IRoomManager RoomManager;
        public readonly List<string> RoomsToBeLoaded;
        public readonly List<string> RoomsToBeUnloaded;
        public ChangeLayout(IRoomManager roomManager, List<string> roomsToBeLoaded, List<string> roomsToBeUnloaded, bool isReuseable)
        {
            RoomManager = roomManager;
            RoomsToBeLoaded = roomsToBeLoaded;
            RoomsToBeUnloaded = roomsToBeUnloaded;
            IsReuseable = isReuseable;
        }

        public bool IsReuseable { get; private set; }

        public async Task Execute()
        {
            // The lists are the same objects given to the constructor, so any later changes the
            // caller makes to them are used on the next run.
            RoomManager.ChangeRooms(RoomsToBeLoaded, RoomsToBeUnloaded);
            await Task.CompletedTask;
        }
    }
}
