/*
 * Runs a yes/no pop-up for loading a save slot. Show opens it over a parent menu and makes the
 * UIManager's interactable and hide calls on the parent. ConfirmNo reverses this through
 * BackToParentMenu, and ConfirmYes calls LoadGame with the slot given to the constructor. The two
 * constructors differ only in whether a SaveSlot is stored.
 */
using System;
using UnityEngine;

public class ConfirmLoadGamePopupUI : IMenu
{
    public Transform Canvas { get; private set; }
    public Transform ParentMenu { get; private set; }
    public Transform UITransform { get; private set; }
    public IMenu SubMenu { get { return null; } }

    public Transform BodyContextTransform => null;

    /// <summary>
    /// Set only by the two-argument constructor; with the one-argument constructor it stays null
    /// and LoadGame throws NullReferenceException when reading it.
    /// </summary>
    private SaveSlot m_selectedSlot;

    public ConfirmLoadGamePopupUI(Transform canvas)
    {
        Canvas = canvas;
        UITransform = Canvas.Find("ConfirmLoadGamePopup");
        if (UITransform == null)
        {
            Debug.Log("Can not find Confirm load game popup tranform and selected Save slot ");
            // The placeholder keeps UITransform non-null when the canvas has no such pop-up.
            UITransform = new GameObject("DefaultConfirmLoadGamePopup").transform;
        }
    }

    public ConfirmLoadGamePopupUI(Transform canvas, SaveSlot saveSlot)
    {
        Canvas = canvas;
        m_selectedSlot = saveSlot;
        UITransform = Canvas.Find("ConfirmLoadGamePopup");
        if (UITransform == null)
        {
            Debug.Log("Can not find Confirm load game popup tranform");
            UITransform = new GameObject("DefaultConfirmLoadGamePopup").transform;
        }
    }
    
    public void Show(Transform parentMenu)
    {
        try
        {
            ParentMenu = parentMenu;
            Managers.Instance.m_EventManager.TriggerEvent(EVENT.OPEN_UI, UITransform.name);
            Managers.Instance.m_UIManager.ToggleMenuInteracableUI(ParentMenu);
            Managers.Instance.m_UIManager.ToggleHideParentMenu(ParentMenu);
        }
        catch (NullReferenceException e)
        {
            throw e;
        }
    }

    public void HandleMouseDown(RectTransform button)
    {
        if (button.name.Equals("ConfirmYes"))
        {
            LoadGame();
            return;
        }
        else if (button.name.Equals("ConfirmNo"))
        {
            BackToParentMenu();
            return;
        }
        Debug.Log("Button name not found");
    }

    public void BackToParentMenu()
    {
        try
        {
            Managers.Instance.m_EventManager.TriggerEvent(EVENT.CLOSE_UI);
            Managers.Instance.m_EventManager.TriggerEvent(EVENT.OPEN_UI, ParentMenu.name);
            // Calls the hide toggle before the interactable toggle, the reverse of Show's order.
            Managers.Instance.m_UIManager.ToggleHideParentMenu(ParentMenu);
            Managers.Instance.m_UIManager.ToggleMenuInteracableUI(ParentMenu);

        }
        catch (NullReferenceException e)
        {
            // Failures are logged here, not rethrown as they are in Show.
            Debug.LogErrorFormat("EventMangerAndUIManagerAreNotInitialized {0}", e.Message);
        }
    }

    private void LoadGame()
    {
        // Logs the text of the selected slot's act name.
        Debug.Log(m_selectedSlot.TextActName.text);
    }
}
