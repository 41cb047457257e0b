/*
 * Handles the options menu. Each category button builds a fresh pop-up object over the same
 * canvas, stores it as SubMenu and shows it with this menu as parent. Clicks on any other object
 * are passed on to that SubMenu. Unlike the pop-ups, Show and BackToParentMenu only fire the open
 * and close events and leave the parent menu's state untouched.
 */
using UnityEngine;

public class OptionsUI : IMenu
{
    #region Main IMenu attributes implement
    public Transform UITransform { get; private set; }
    public Transform Canvas { get; private set; }
    public Transform ParentMenu { get; private set; }
    public IMenu SubMenu { get; private set; }
    public Transform BodyContextTransform { get { return null; } }
    #endregion

    public OptionsUI(Transform canvas)
    {
        Canvas = canvas;
        UITransform = Canvas.Find("Options");

        if (UITransform == null)
        {
            Debug.Log("Options menu not found");
            UITransform = new GameObject("DefaultOptions").transform;
        }
    }

    public void Show(Transform previousMenu)
    {
        try
        {
            ParentMenu = previousMenu;
            Managers.Instance.m_EventManager.TriggerEvent(EVENT.OPEN_UI, UITransform.name);
            Debug.Log(ParentMenu);
        }
        catch (System.Exception e) { throw e; }
    }

    public void HandleMouseDown(RectTransform button)
    {
        try
        {
            // Errors from any branch, including forwarding a click before any pop-up has been
            // opened, are logged by the catch below and not rethrown.
            if (button.name.Equals("Gameplay"))
            {
                SubMenu = new GamePlayPopupUI(Canvas);
                SubMenu.Show(UITransform);
                Managers.Instance.m_UIManager.SetShowMouseOverArrow(button, false);
                return;
            }

            else if (button.name.Equals("Graphics"))
            {
                // A new GraphicsPopupUI per click reruns its constructor, so its controls are
                // reloaded from the saved settings each time the pop-up opens.
                SubMenu = new GraphicsPopupUI(Canvas);
                SubMenu.Show(UITransform);
                Managers.Instance.m_UIManager.SetShowMouseOverArrow(button, false);
                return;
            }

            else if (button.name.Equals("Audio"))
            {
                SubMenu = new AudioPopupUI(Canvas);
                SubMenu.Show(UITransform);
                Managers.Instance.m_UIManager.SetShowMouseOverArrow(button, false);
                return;
            }

            else if (button.name.Equals("Controls"))
            {
                SubMenu = new ControlsPopupUI(Canvas);
                SubMenu.Show(UITransform);
                Managers.Instance.m_UIManager.SetShowMouseOverArrow(button, false);
            }

            else if (button.name.Equals("Back"))
            {
                BackToParentMenu();
            }
            else
            {
                // Any name not handled above belongs to the open pop-up; for example,
                // AcceptGraphics reaches GraphicsPopupUI.HandleMouseDown.
                SubMenu.HandleMouseDown(button);
            }
        }
        catch(System.Exception e) { Debug.Log(e.Message); }
    }

    public void BackToParentMenu()
    {
        try
        {
            Managers.Instance.m_EventManager.TriggerEvent(EVENT.CLOSE_UI);
            // A null ParentMenu, as when Show was never called, throws here and is reported by the
            // catch below.
            Managers.Instance.m_EventManager.TriggerEvent(EVENT.OPEN_UI, ParentMenu.name);
            Debug.Log(ParentMenu.name);
        }
        catch (System.NullReferenceException e)
        {
            Debug.LogErrorFormat("Parent menu not found or miss spell. {0}", e.Message);
        }
    }

}
