/*
 * Declares a manager's lifecycle calls: event subscribe and unsubscribe, starting with a canvas
 * parent object, and per-frame update.
 */
using UnityEngine;

public interface IManagers
{
    void SubscribeEvents();
    void UnsubscribeEvents();
    void Start(GameObject canvasParentObject);
    void Update();
}
