/*
 * Shows the read-only controls pop-up. Show opens it and makes the UIManager's interactable and
 * hide calls on the parent menu. A BackControls click raises CLOSE_UI, reopens the parent by name
 * and repeats those two calls, and any other button name is only logged.
 */
using System;
using UnityEngine;

public class ControlsPopupUI : IMenu
{

    public Transform ParentMenu { get; private set; }
    public Transform Canvas { get; private set; }
    public Transform UITransform { get; private set; }
    public IMenu SubMenu { get { return null; } }

    public Transform BodyContextTransform { get; private set; }

    public ControlsPopupUI(Transform canvas)
    {        
        Canvas = canvas;
        UITransform = Canvas.Find("ControlsPopupNew");
        if (UITransform == null)
        {
            Debug.Log("Controls pop-up not found");
            UITransform = new GameObject("DefaultControlsPopup").transform;
            // Placeholders keep both transforms non-null when the canvas lacks the pop-up.
            BodyContextTransform = new GameObject("DefaultControlsPopupBodyContext").transform;
            return;
        }
       
        // Find returns null when there is no Body child, so BodyContextTransform can be null on
        // this path.
        BodyContextTransform = UITransform.Find("Body");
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
        Debug.Log("GP button");
        Debug.Log(button.name);
        if (button.name.Equals("BackControls"))
        {
            BackToParentMenu();
        }        
    }

    public void BackToParentMenu()
    {
        try
        {
            Managers.Instance.m_EventManager.TriggerEvent(EVENT.CLOSE_UI);
            Managers.Instance.m_EventManager.TriggerEvent(EVENT.OPEN_UI, ParentMenu.name);
            Managers.Instance.m_UIManager.ToggleMenuInteracableUI(ParentMenu);
            Managers.Instance.m_UIManager.ToggleHideParentMenu(ParentMenu);
        }
        catch (NullReferenceException e)
        {
            // A null ParentMenu, as when back is pressed before Show, ends up here and is logged.
            Debug.LogErrorFormat("EventMangerAndUIManagerAreNotInitialized. {0}", e.Message);
        }
    }
}
