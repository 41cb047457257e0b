using UnityEngine;

/// <summary>
/// <para>
/// Used for classes that could have some kind of intereaction with the player. Like a door that can be opened by the player and doesn't automatically open.
/// </para>
/// </summary>
public interface IInteractable
{
    /// <summary>
    /// Arguments come as an untyped array, so each implementer decides what they mean and in what
    /// order.
    /// </summary>
    void Interact(params object[] objects);
}
