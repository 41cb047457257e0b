/*
 * Contract for the central game manager. It covers room and input handlers, the scene lists and
 * state used for a new game, waypoint handling, a monster asset bundle, and saving or loading
 * progress by file name.
 */
using UnityEngine;
using System.Collections.Generic;

public interface IGameManager
{
    RoomManager m_RoomManager { get; set; }
    List<string> ScenesToLoadAtNewGame { get; set; }
    List<string> ScenesToUnloadAtNewGame { get; set; }
    GAME_STATE NewGameState { get; set; }
    void GetWayPoints();
    void Update();
    void ClearWayPointsAndDoors();
    AssetBundle monstersAssetBundle{get; set;}
    InputHandler m_InputHandler { get; set; }
    void SaveProgress(InteractableObjectBehaviour interactableObject, string filename);

    void LoadSavedProgress(string filename);
}
