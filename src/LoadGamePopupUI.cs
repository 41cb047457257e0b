/*
 * Runs the load-game pop-up. The constructor finds it under the canvas and, when its Body child
 * exists, fills each slot child from a three-entry slot array. Clicking a slot opens a
 * confirmation pop-up as SubMenu, with this pop-up as its parent. The back button returns to the
 * parent menu, and any other click is forwarded to the current SubMenu. Show and BackToParentMenu
 * each flip the parent menu's hidden and interactable state, so they must be called in pairs.
 */
using UnityEngine;

public class LoadGamePopupUI : IMenu
{
    #region Main IMenu attributes implement
    public Transform UITransform { get; private set; } 
    public Transform Canvas { get; private set; }
    public Transform ParentMenu { get; private set; }
    public Transform BodyContextTransform { get; private set; }
    public IMenu SubMenu { get; private set; }
    #endregion

    public LoadGamePopupUI(Transform canvas)
    {
        Canvas = canvas;
        UITransform = Canvas.Find("LoadGamePopupNew");

        if (UITransform == null)
        {
            Debug.Log("Load Game ui not found");
            // Only the UI root gets a placeholder here, so BodyContextTransform stays null and no
            // slot data is filled.
            UITransform = new GameObject("DefaultLoadGamePopup").transform;
        }
        else
        {
            BodyContextTransform = UITransform.Find("Body");
            if (BodyContextTransform != null)
            {
                InitSaveData();
            }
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
        catch (System.NullReferenceException e) { throw e; }

    }

    public void HandleMouseDown(RectTransform button)
    {
        if (button.name.Equals("SlotButton"))
        {
            // The SaveSlot component is taken from the clicked button's parent and its children,
            // so the confirmation pop-up receives the slot that was clicked.
            SubMenu = new ConfirmLoadGamePopupUI(Canvas, button.parent.GetComponentInChildren<SaveSlot>());
            SubMenu.Show(UITransform);
        }
        else if (button.name.Equals("BackControls"))
        {
            BackToParentMenu();
        }
        else
            SubMenu.HandleMouseDown(button);
    }

    public void BackToParentMenu()
    {
        Managers.Instance.m_EventManager.TriggerEvent(EVENT.CLOSE_UI);
        Managers.Instance.m_EventManager.TriggerEvent(EVENT.OPEN_UI, ParentMenu.name);
        Managers.Instance.m_UIManager.ToggleHideParentMenu(ParentMenu);
        Managers.Instance.m_UIManager.ToggleMenuInteracableUI(ParentMenu);
    }

    /// <summary>
    /// Holds the display text for one slot; a null or empty ActName marks the slot as unused.
    /// </summary>
    struct SaveSlotData
    {
        public string ActName;
        public string Date;
        public string Time;
    }
    void InitSaveData()
    {
        // Child i of Body is paired with entry i, so the order of the slot children decides which
        // entry each one shows; here only the middle entry has data.
        SaveSlotData[] saveSlotDatas = new SaveSlotData[3];
        saveSlotDatas[1].ActName = "Ochan";
        saveSlotDatas[1].Date = "13/10/1196";
        saveSlotDatas[1].Time = "10.10";

        //Temporary set save data
        if(BodyContextTransform != null)
        {
            for (int i = 0; i < BodyContextTransform.childCount; i++)
            {
                if (!string.IsNullOrEmpty(saveSlotDatas[i].ActName))
                {
                    BodyContextTransform.GetChild(i).Find("SlotTextEmpty").gameObject.SetActive(false);
                    BodyContextTransform.GetChild(i).Find("SlotInfo").gameObject.SetActive(true);

                    BodyContextTransform.GetChild(i).GetComponentInChildren<SaveSlot>().TextActName.text = saveSlotDatas[i].ActName;
                    BodyContextTransform.GetChild(i).GetComponentInChildren<SaveSlot>().TextDate.text = saveSlotDatas[i].Date;
                    BodyContextTransform.GetChild(i).GetComponentInChildren<SaveSlot>().TextTimeOfSaving.text = saveSlotDatas[i].Time;
                }
                // This flips the button's enabled flag instead of clearing it, so an empty slot
                // whose button starts enabled ends up disabled, and one that starts disabled ends
                // up enabled.
                if (BodyContextTransform.GetChild(i).Find("SlotTextEmpty").gameObject.activeSelf)
                {
                    BodyContextTransform.GetChild(i).Find("SlotButton").GetComponent<InteractableUIElement>().enabled =
                                    !BodyContextTransform.GetChild(i).Find("SlotButton").GetComponent<InteractableUIElement>().enabled;
                }
            }
        }
    }
}
