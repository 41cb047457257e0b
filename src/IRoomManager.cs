/*
 * Contract to load and unload rooms named in two lists in one call.
 */
using System.Collections.Generic;

public interface IRoomManager
{
    void ChangeRooms(List<string> roomsToBeLoaded, List<string> roomsToBeUnloaded);
}
