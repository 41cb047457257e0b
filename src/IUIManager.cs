using UnityEngine;

///<summary>
/// This script is the interface the UIManger implements.
/// This lets us setup tests for UIManager which depend on interfaces instead of MonoBehaviours.
/// </summary>
public interface IUIManager
{
    /// <summary>
    /// Lets tests build the UI manager against an interface.
    /// </summary>
    void SetNoteData(NoteData noteData);
    void SetNoteObject(GameObject newRenderObject);
}
