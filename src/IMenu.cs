/*
 * Contract for a UI menu that is shown under a parent transform, reacts to button presses and can
 * return to its parent menu.
 */
using UnityEngine;

public interface IMenu
{
    void Show(Transform parentMenu);
    void HandleMouseDown(RectTransform button);
    void BackToParentMenu();
    Transform UITransform { get; }
    Transform Canvas { get; }
    Transform ParentMenu { get; }
    Transform BodyContextTransform { get; }
    IMenu SubMenu { get; }
}
