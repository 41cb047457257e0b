/*
 * Drives the game's UI from events sent by the event manager: it shows and hides children of the
 * "Canvas" by name, keeps a game-state menu object that receives mouse clicks, shows a rotating
 * copy of a note model to a dedicated camera, and plays fades on the black screens in the main
 * menu and the HUD. Start must run before any handler, because every lookup goes through the
 * canvas it finds. CurrentGameStateMenu is shared state: OnSetMenuUI and OnInteractUI replace it,
 * and the interaction, loading and menu-lookup methods read it. m_NextScene is written by the
 * fade-out methods and read later by OnFadeIn and by LoadingScreenUI creation.
 */
using System.Collections.Generic;
using SaveSystem;
using System;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.UI;


public class UIManager : IUIManager
{
    /// <summary>
    /// Target yaw in degrees for the note model. Update eases toward it, OnRotateObjectInNoteView
    /// flips it between 180 and 0, and OnCloseUI resets it to 180.
    /// </summary>
    private float noteRotation = 180f;
    private List<IMenu> MenuReferences = new List<IMenu>();
    public Texture2D cursor;
    public Icon[] InventoryIcons;
    public Camera RenderCamera;

    /// <summary>
    /// The child named "Canvas" under the parent given to Start. It is null until Start runs, and
    /// every UI Find starts from it.
    /// </summary>
    private Transform canvas;
    private Transform mouseOverArrow;
    private Transform renderObject;
    private Vector3 defaultRenderPosition;
    /// <summary>
    /// Local-space centre of the note mesh bounds. Update subtracts it so the model turns about its
    /// own centre.
    /// </summary>
    private Vector3 renderObjectCenter;
    /// <summary>
    /// World anchor for the note model, taken once in Start. Update places the rotated mesh centre
    /// here every frame.
    /// </summary>
    private Vector3 renderObjectOffset;
    public PauseMenuUI PauseMenuUI;
    /// <summary>
    /// Menu object that gets mouse-down clicks. It is a new instance each time OnSetMenuUI switches
    /// state.
    /// </summary>
    public IMenu CurrentGameStateMenu;
    public IMenu SettingsMenu;
    public IMenu CurrentOpenMenu;
    /// <summary>
    /// Scene picked by the last fade-out. It chooses the black screen in OnFadeIn and is passed to
    /// LoadingScreenUI.
    /// </summary>
    public TRANSITION_TO m_NextScene;
    /// <summary>
    /// One-shot flag that CheckForUIPopup reads and clears when the HUD opens.
    /// </summary>
    public bool UIPopupCheckpointReachedActivated = false;

    /// <summary>
    /// Each listener added here has a matching removal with the same event and delegate in
    /// UnsubscribeEvents, so the two lists must change together.
    /// </summary>
    public void SubscribeEvents() 
    {
        Managers.Instance.m_EventManager.AddListener<GameObject>(EVENT.SET_UI_NOTE_RENDER_OBJECT, SetNoteObject);
        Managers.Instance.m_EventManager.AddListener<string>(EVENT.OPEN_UI, OnOpenUI);
        Managers.Instance.m_EventManager.AddListener(EVENT.CLOSE_UI, OnCloseUI);
        Managers.Instance.m_EventManager.AddListener<INTERACTION, RectTransform> (EVENT.INTERACT_UI, OnInteractUI);
        Managers.Instance.m_EventManager.AddListener<GAME_STATE> (EVENT.SET_UI_MENU, OnSetMenuUI);
        Managers.Instance.m_EventManager.AddListener<TRANSITION_TO> (EVENT.SCENE_TRANSITION, OnFadeOutBeforeCloseUI);
    }

    public void UnsubscribeEvents() 
    {
        Managers.Instance.m_EventManager.RemoveListener<GameObject>(EVENT.SET_UI_NOTE_RENDER_OBJECT, SetNoteObject);
        Managers.Instance.m_EventManager.RemoveListener<string>(EVENT.OPEN_UI, OnOpenUI);
        Managers.Instance.m_EventManager.RemoveListener(EVENT.CLOSE_UI, OnCloseUI);
        Managers.Instance.m_EventManager.RemoveListener<INTERACTION, RectTransform> (EVENT.INTERACT_UI, OnInteractUI);
        Managers.Instance.m_EventManager.RemoveListener<GAME_STATE> (EVENT.SET_UI_MENU, OnSetMenuUI);
        Managers.Instance.m_EventManager.RemoveListener<TRANSITION_TO> (EVENT.SCENE_TRANSITION, OnFadeOutBeforeCloseUI);
    }

    public void Start(GameObject canvasParent) 
    {
        // The hotspot is the texture's top-left corner, and ForceSoftware makes the cursor render
        // in software.
        Cursor.SetCursor(cursor, Vector2.zero, CursorMode.ForceSoftware);
        
        canvas = canvasParent.transform.Find("Canvas");

        // The pause menu is built first so the PauseMenuUI field holds it. CurrentGameStateMenu is
        // then replaced, so the game starts in main-menu state.
        CurrentGameStateMenu = new PauseMenuUI(canvas);
        PauseMenuUI = (PauseMenuUI)CurrentGameStateMenu;

        //initiate Main menu for loading game
        CurrentGameStateMenu = new MainMenuUI(canvas);
        // This is a separate MainMenuUI instance from the one in CurrentGameStateMenu.
        CurrentOpenMenu = new MainMenuUI(canvas);
        new SettingsDataUIManager();
        mouseOverArrow = canvas.Find("MouseoverArrow");

        renderObject = canvasParent.transform.Find("NoteRenderSetup").Find("RenderObject");
        RenderCamera = canvasParent.transform.Find("NoteRenderSetup").Find("Camera").GetComponent<Camera>();
        // Both the anchor and the default depth start from the render object's scene position.
        renderObjectOffset = renderObject.position;
        defaultRenderPosition = renderObject.position;

        // Adds InteractableUIElement to every Button under the managers' hierarchy, so those
        // buttons can raise interaction events.
        AddInteractableUIScriptEveryButtonsRecursive(Singleton<ManagersBehaviour>.Instance.transform);

        Managers.Instance.m_AudioManager.PlayAudio("event:/Music/MAIN_MENU", false);
    }


    public void Update()
    {
        // Unity's null check is also true for a destroyed object, which sends control to the
        // re-lookup branch below.
        if (renderObject != null)
        {
            Vector3 angleOffset = Vector3.zero;
            // A render object whose name holds "photo", in any case, also gets a 90° roll about z.
            if (renderObject.name.ToLower().Contains("photo")) angleOffset = Vector3.forward * 90;
            // Moves 10% of the remaining angle each frame. Going from 0 toward 180, the yaw reads
            // 18, then 34.2, then 48.8.
            renderObject.localEulerAngles = Vector3.up * Mathf.Lerp(renderObject.localEulerAngles.y, noteRotation, 0.1f) + angleOffset;
            // TransformDirection applies only rotation, not scale, so the mesh centre stays fixed
            // on the anchor as the model turns.
            renderObject.position = renderObjectOffset + renderObject.TransformDirection(-renderObjectCenter);
        }
        else
        {
            // Finds the arrow, the render object and the camera again through the canvas parent
            // once the old render object is gone.
            mouseOverArrow = canvas.Find("MouseoverArrow");
            Transform canvasParent = canvas.parent;
            renderObject = canvasParent.Find("NoteRenderSetup").Find("RenderObject");
            RenderCamera = canvasParent.Find("NoteRenderSetup").Find("Camera").GetComponent<Camera>();
        }
    }

    /// <summary>
    /// Precondition: renderObject must still be set, because its GameObject is destroyed before the
    /// new copy is made.
    /// </summary>
    public void SetNoteObject(GameObject newRenderObject) 
    {
        // Cleanup old note
        GameObject.Destroy(renderObject.gameObject);
        
        renderObject = GameObject.Instantiate(newRenderObject).transform;
        Renderer renderer = renderObject.GetComponent<Renderer>();
        Shader ghostNoteShader = Shader.Find("Korpus/GhostNote");
        // Reading renderer.material gives the clone its own material, so setting the ghost
        // amplitude to zero leaves the source object's material unchanged.
        if (renderer.material.shader == ghostNoteShader)
        {
            renderer.material.SetFloat("_Amplitude", 0);
        }
        renderObject.SetParent(canvas.Find("NoteView").Find("NoteRender"));
        // The "Note Render" layer lets RenderCamera pick out the model.
        renderObject.gameObject.layer = LayerMask.NameToLayer("Note Render");
        Vector3 screenCenter = RenderCamera.ScreenToWorldPoint(new Vector3(RenderCamera.pixelWidth * 0.5f, RenderCamera.pixelHeight * 0.5f, newRenderObject.transform.position.z));
        renderObjectCenter = newRenderObject.GetComponent<MeshFilter>().mesh.bounds.center;
        // Takes x and y from the screen centre and z from the default render depth, then offsets
        // by the mesh centre so that centre lands in view.
        renderObject.position = new Vector3(screenCenter.x, screenCenter.y, defaultRenderPosition.z) - renderObjectCenter;

        // Uses the source object's world bounds rather than the clone's. With extents (0.2, 0.3,
        // 0.05) the size is 0.3, so the largest half-axis fills half the view height.
        float farthestAxis = Mathf.Max(newRenderObject.GetComponent<MeshRenderer>().bounds.extents.x, 
            newRenderObject.GetComponent<MeshRenderer>().bounds.extents.y, 
            newRenderObject.GetComponent<MeshRenderer>().bounds.extents.z);
        RenderCamera.orthographicSize = farthestAxis;
    }

    private void OnOpenUI(string name)
    {
        Transform uiToOpen = canvas.Find(name);
        if (uiToOpen == null) 
        {
            Debug.LogError("Attempt to open a non-existent UI \"" + name + "\", possible spelling error.");
            return;
        }
        uiToOpen.gameObject.SetActive(true);

        // The flags passed to ChangeCursor are delay, visible and locked. The HUD case leaves the
        // cursor as it was.
        switch (name) {
            case "HUD":
                CheckForUIPopup();
                break;
            case "CUTSCENE":
                ChangeCursor(false, false, true);
                Debug.Log(Cursor.visible);
                break;
            case "NoteView":
                ChangeCursor(true, true, false);
                break;
            default:
                ChangeCursor(false, true, false);
                break;
        }
        // Puts the button labels back at their centres, undoing any hover shift still left from
        // last time.
        ResetButtonsPosition(uiToOpen.Find("Buttons"));
        CurrentOpenMenu = GetCurrentOpenMenuByName(name);
    }

    /// <summary>
    /// Expects at least three flags. When the first is true, the change lands 0.3 s later, after
    /// the caller has returned, and it overrides any cursor change made in between.
    /// </summary>
    private async void ChangeCursor(params bool[] cursorBoolArray) {
        if (cursorBoolArray[0]) {
            await Task.Delay(TimeSpan.FromSeconds(0.3f));
        }
        Cursor.visible = cursorBoolArray[1];
        Cursor.lockState = cursorBoolArray[2] ? CursorLockMode.Locked : CursorLockMode.None;
    }

    /// <summary>
    /// Hides every direct child of the canvas and also turns off its BlackScreen and popup
    /// children, so none of them show when the parent opens again.
    /// </summary>
    private void OnCloseUI() 
    {
        Cursor.lockState = CursorLockMode.Locked;
        Cursor.visible = false;
        foreach (Transform ui in canvas) 
        {
            ui.gameObject.SetActive(false);
            Transform blackScreen = ui.Find("BlackScreen");
            if(blackScreen)
            {
                blackScreen.gameObject.SetActive( false );
            }
            Transform itemPopup =  ui.Find("ItemPopup");
            if(itemPopup)
            {
                itemPopup.gameObject.SetActive( false );
            }
            Transform checkpointPopup =  ui.Find("CheckpointPopup");
            if(checkpointPopup)
            {
                checkpointPopup.gameObject.SetActive( false );
            }
        }
        noteRotation = 180;
    }

    private void OnSetMenuUI(GAME_STATE gameState)
    {
        // A new menu object is created on every call. States not listed here leave the current
        // menu unchanged.
        if (gameState == GAME_STATE.MAIN_MENU)
        {
            CurrentGameStateMenu = new MainMenuUI(canvas);
        }
        else if (gameState == GAME_STATE.PAUSE_MENU)
        {
            CurrentGameStateMenu = new PauseMenuUI(canvas);
            PauseMenuUI = (PauseMenuUI)CurrentGameStateMenu;
        }
        else if (gameState == GAME_STATE.NOTE_VIEW)
        {
            CurrentGameStateMenu = new NoteViewUI(canvas);
        }
        else if (gameState == GAME_STATE.GAME_OVER)
        {
            CurrentGameStateMenu = new DeathMenuUI(canvas);
        }
        else if (gameState == GAME_STATE.LOADING_SCREEN)
        {
            // Reads m_NextScene, so a fade-out must have set it before the loading state arrives.
            CurrentGameStateMenu = new LoadingScreenUI(canvas, m_NextScene);
        }
    }

    private void OnInteractUI(INTERACTION mouseInteraction, RectTransform element)
    {
        // Any interaction while the loading screen is the current menu first swaps in a fresh
        // MainMenuUI.
        if(CurrentGameStateMenu.GetType() == typeof(LoadingScreenUI))
        {
            CurrentGameStateMenu = new MainMenuUI(canvas); 
        }

        if (mouseInteraction == INTERACTION.MOUSE_ENTER) 
        {
            SetShowMouseOverArrow(element, true);
            // The highlight is flipped rather than set, so enter and exit events must alternate or
            // it stays the wrong way round.
            ToggleShowHighlight(element.Find("Highlight"));

            // This call also caches SettingsMenu, which the next line needs, so the order matters.
            if(IsInSettingPopUpMenu())
            {
                DisableMouseOverArrowOnBodyContext(element);
            }
            
            if(Managers.Instance.m_GameManager.NewGameState != GAME_STATE.NOTE_VIEW)
            {
                Managers.Instance.m_AudioManager.PlayAudio("event:/SFX/Menu/MENU_HOVER", true);
            }
        }
        if (mouseInteraction == INTERACTION.MOUSE_EXIT) 
        {
            SetShowMouseOverArrow(element, false);
            ToggleShowHighlight(element.Find("Highlight"));
        }
        if (mouseInteraction == INTERACTION.MOUSE_DOWN) 
        {
            Managers.Instance.m_AudioManager.PlayAudio("event:/SFX/Menu/MENU_CLICK_2", true);
            CurrentGameStateMenu.HandleMouseDown(element);
        }
    }

    /// <summary>
    /// Copies the note's Name and TextEng into the NoteView title and body text fields.
    /// </summary>
    public void SetNoteData(NoteData noteData) {
        Transform title = canvas.Find("NoteView").Find("Title").Find("Text");
        Transform body = canvas.Find("NoteView").Find("Body").Find("Text");
        
        title.GetComponent<Text>().text = noteData.Name;
        body.GetComponent<Text>().text = noteData.TextEng;
    }

    /// <summary>
    /// Works only while the current menu is the main or pause menu. The four settings popups sit
    /// two levels down, and any other name maps to the first submenu, which may be null.
    /// </summary>
    private IMenu GetCurrentOpenMenuByName(string name)
    {
        IMenu currentMenu = null;
        if ((CurrentGameStateMenu.GetType() == typeof(MainMenuUI)) || (CurrentGameStateMenu.GetType() == typeof(PauseMenuUI)))
        {
            if (name.Equals("MainMenu") || name.Equals("PauseMenu"))
            {
                currentMenu = CurrentGameStateMenu;
            }
            else if (name.Equals("GameplaySettingsPopup") || name.Equals("GraphicsPopupNew") || name.Equals("AudioPopupNew") || name.Equals("ControlsPopupNew"))
            {
                currentMenu = CurrentGameStateMenu.SubMenu.SubMenu;
            }
            else
            {
                currentMenu = CurrentGameStateMenu.SubMenu;
            }
        }
        else
        {
            return null;
        }
        return currentMenu;
    }

    public void OnRotateObjectInNoteView() {
        // Alternates between 180 and 0, because (180+180)%360 = 0 and (0+180)%360 = 180.
        noteRotation = (noteRotation + 180) % 360;
    }

    /// <summary>
    /// Returns false when there is no Buttons child. Otherwise it flips each button, and the Body
    /// as well for LoadGamePopupNew.
    /// </summary>
    public bool ToggleHideParentMenu(Transform parentMenu)
    {
        if (parentMenu.Find("Buttons") == null)
        {
            return false;
        }
        foreach (Transform button in parentMenu.Find("Buttons"))
        {
            button.gameObject.SetActive(!button.gameObject.activeSelf);
        }
        if (parentMenu.name.Equals("LoadGamePopupNew"))
        {
            parentMenu.Find("Body").gameObject.SetActive(!parentMenu.Find("Body").gameObject.activeSelf);
        }
        return true;
    }

    /// <summary>
    /// Elements without a Text child are ignored. Only one arrow is shared, so showing it on one
    /// element moves it away from any other.
    /// </summary>
    public void SetShowMouseOverArrow(RectTransform element, bool isActive) {
        Transform text = element.Find("Text");
        if(text) {
            CalculateElementPosition(element, out Vector3 left, out Vector3 center);
            if (isActive)
            {
                // Shifts the label 16 units right of centre to make room for the arrow placed on
                // the left edge.
                text.position = center + Vector3.right * 16;
                mouseOverArrow.gameObject.SetActive(true);
                mouseOverArrow.position = left;
            }
            else
            {
                text.position = center;
                mouseOverArrow.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Throws when there is no Buttons child. Otherwise it flips enabled on each button that has an
    /// InteractableUIElement and returns true.
    /// </summary>
    public bool ToggleMenuInteracableUI(Transform menu)
    {
        if (menu.Find("Buttons") == null)
        {
            throw new NullReferenceException();
        }
        foreach (Transform button in menu.Find("Buttons"))
        {
            
            if (button.GetComponent<InteractableUIElement>()!=null)
            {
                button.GetComponent<InteractableUIElement>().enabled = !button.GetComponent<InteractableUIElement>().enabled;
            }
        }
        return true;
    }

    public void ApplyAllSettingsChange()
    {
        SettingsDataUIManager.Instance.Save();
    }

    public bool IsSavedDataExist()
    {
        SaveDataHandler handler = new SaveDataHandler();
        // Reports a save only when the "Save01" file in "Saved Games" holds at least one item
        // state.
        SaveData data = (SaveData)handler.LoadDataFromBinaryFile("Saved Games", "Save01");
        if (data.ItemStates.Count > 0)
        {
            return true;
        }
        return false;
    }

    private void AddInteractableUIScriptEveryButtonsRecursive(Transform root) {
        foreach (Transform child in root) {
            // Skips buttons that already have the component, so running this again adds no
            // duplicates. The recursion walks the whole subtree depth first.
            if (child.GetComponent<Button>() && !child.GetComponent<InteractableUIElement>()) { 
                child.gameObject.AddComponent<InteractableUIElement>();
            }
            AddInteractableUIScriptEveryButtonsRecursive(child);
        }
    }

    private void ResetButtonsPosition(Transform buttons)
    {
        if (buttons)
        {
            // Every child of Buttons must be a RectTransform, or the loop cast fails.
            foreach (RectTransform button in buttons)
            {
                Transform buttonText = button.Find("Text");
                if (buttonText)
                {
                    Vector3[] corners = new Vector3[4];
                    button.GetWorldCorners(corners);
                    
                    // Corner 0 is bottom-left and corner 2 is top-right, so their midpoint is the
                    // rectangle's centre.
                    Vector3 newTextPosition = (corners[0] + corners[2]) / 2;
                    buttonText.position = newTextPosition;
                }
            }
        }
    }

    private bool IsInSettingPopUpMenu()
    {
        // True only when the first submenu is named "Options" and has its own submenu. That inner
        // menu is cached as SettingsMenu.
        if (CurrentGameStateMenu.SubMenu != null && CurrentGameStateMenu.SubMenu.SubMenu != null &&
            CurrentGameStateMenu.SubMenu.UITransform.name.Equals("Options"))
        {
            SettingsMenu = CurrentGameStateMenu.SubMenu.SubMenu;
            return true;
        }
        return false;
    }

    private void CalculateElementPosition(RectTransform element, out Vector3 left, out Vector3 center)
    {
        Vector3[] corners = new Vector3[4];
        element.GetWorldCorners(corners);
        center = (corners[0] + corners[2]) / 2;
        // Corners 0 and 1 are bottom-left and top-left. For corners (0,0), (0,40), (200,40) and
        // (200,0), center is (100,20) and left is (0,20).
        left = (corners[0] + corners[1]) / 2;
    }

    private void DisableMouseOverArrowOnBodyContext(RectTransform element)
    {
        // Elements whose name matches a direct child of the settings body get no arrow.
        if (SettingsMenu.BodyContextTransform.Find(element.name))
        {
            SetShowMouseOverArrow(element, false);
        }
    }

    private void ToggleShowHighlight(Transform highlight)
    {
        if (highlight) 
        {
            highlight.gameObject.SetActive(!highlight.gameObject.activeSelf);
        }
    }

    private void ToggleSetCheckbox(Transform checkbox)
    {
        if (checkbox)
        {
            GameObject checkMark = checkbox.Find("Checkmark").gameObject;
            checkMark.SetActive(!checkMark.activeInHierarchy);
        }
    }

    public void OnFadeOutBeforeCloseUI(TRANSITION_TO scene)
    {
        m_NextScene = scene;
        Transform blackScreen = null;
        // Continue, a new game and credits fade on the main menu screen; act 1, the main menu and
        // the last checkpoint fade on the HUD. Other targets only record m_NextScene.
        if (scene == TRANSITION_TO.ACT_0 || scene == TRANSITION_TO.CONTINUE || scene == TRANSITION_TO.CREDITS_FROM_BUTTON_MENU)
        {
            blackScreen = canvas.Find("MainMenu").Find("BlackScreen");
        }
        else if(scene == TRANSITION_TO.ACT_1 || scene == TRANSITION_TO.MAIN_MENU || scene == TRANSITION_TO.LAST_CHECKPOINT)
        {
            blackScreen = canvas.Find("HUD").Find("BlackScreen");
        }

        if (blackScreen)
        {
            SceneTransitionController blackScreenObj = blackScreen.GetComponent<SceneTransitionController>();
            // Sets alpha to 0 before activating so the fade starts from clear, with no flash of a
            // leftover value.
            blackScreenObj.SetAlpha(0);

            blackScreen.gameObject.SetActive(true);
            blackScreenObj.PlayFadeOut();
        }
    }

    public void OnFadeOutFromTriggerBox(TRANSITION_TO scene, Item interactedItem)
    {
        m_NextScene = scene;
        Transform blackScreen = null;
        if (scene == TRANSITION_TO.ACT_0)
        {
            blackScreen = canvas.Find("MainMenu").Find("BlackScreen");
        }
        else if(scene is TRANSITION_TO.ACT_1 or TRANSITION_TO.ENDING_SCENE or TRANSITION_TO.CREDITS_FROM_TRIGGER_BOX)
        {
            blackScreen = canvas.Find("HUD").Find("BlackScreen");
        }

        if (blackScreen)
        {
            //trigger scene transition & play animation
            SceneTransitionController blackScreenObj = blackScreen.GetComponent<SceneTransitionController>();
            // Hands the item to the transition controller, which keeps it for use after the fade.
            blackScreenObj.triggeredItem = interactedItem;
            blackScreenObj.SetAlpha(0);

            blackScreen.gameObject.SetActive(true);
            // The ending fades to white, trigger-box credits use the ending fade, and every other
            // case uses the normal fade.
            if(scene == TRANSITION_TO.ENDING_SCENE) 
            {
                blackScreenObj.PlayFadeOutToWhite();
            }
            else if(scene == TRANSITION_TO.CREDITS_FROM_TRIGGER_BOX) 
            {
                blackScreenObj.PlayEndingFadeOut();
            }
            else 
            {
                blackScreenObj.PlayFadeOut();
            }
        }
    }

    public void OnFadeIn(FADE_COLOR fadeColor)
    {
        Transform blackScreen;
        // Returning to the main menu uses that menu's black screen. Every other scene uses the
        // HUD's screen.
        if (m_NextScene == TRANSITION_TO.MAIN_MENU)
        {
            blackScreen = canvas.Find("MainMenu").Find("BlackScreen");
            blackScreen.gameObject.SetActive(true);
        } 
        else
        {
            blackScreen = canvas.Find("HUD").Find("BlackScreen");
        }
        if(blackScreen)
        {
            SceneTransitionController blackScreenObj = blackScreen.GetComponent<SceneTransitionController>();
            // Starts fully opaque so the fade-in reveals the scene.
            blackScreenObj.SetAlpha(1);
            
            blackScreen.gameObject.SetActive(true);
            if(fadeColor == FADE_COLOR.WHITE)
            {
                blackScreenObj.PlayFadeInFromWhite();
            }
            else if (fadeColor == FADE_COLOR.BLACK)
            {
                blackScreenObj.PlayFadeIn();
            }
        }
    }

    public void UpdateLoadingSlider(float value) 
    {
        // Does nothing unless the loading screen is the current menu. SetIsLoadFromSaveFile
        // follows the same rule.
        if(CurrentGameStateMenu.GetType() == typeof(LoadingScreenUI)) 
        {
            ((LoadingScreenUI)CurrentGameStateMenu).UpdateSlider(value);
        }
    }

    public void SetIsLoadFromSaveFile() 
    {
        if(CurrentGameStateMenu.GetType() == typeof(LoadingScreenUI)) 
        {
            ((LoadingScreenUI)CurrentGameStateMenu).IsFinishLoadFromSaveFile = true;
        }
    }

    public void PlayUICheckPointReachedAnimation() {
        
        Transform checkpointPopup = canvas.Find("HUD").Find("CheckpointPopup");
            UIPopupBehaviour popupBehaviour = checkpointPopup.GetComponent<UIPopupBehaviour>();
            // Resets alpha before activating so the popup animates from its first frame. The item
            // popup below does the same.
            popupBehaviour.ResetAlpha();

            checkpointPopup.gameObject.SetActive(true);

            popupBehaviour.PlayPopupAnimation();
    }

    public void PlayUIItemColletedAnimation() {

        Transform itemPopup = canvas.Find("HUD").Find("ItemPopup");
            UIPopupBehaviour popupBehaviour = itemPopup.GetComponent<UIPopupBehaviour>();
            popupBehaviour.ResetAlpha();

            itemPopup.gameObject.SetActive(true);

            popupBehaviour.PlayPopupAnimation();
    }

    /// <summary>
    /// Plays the checkpoint popup at most once per set flag, because the flag is cleared right
    /// after.
    /// </summary>
    public void CheckForUIPopup() {
        if(UIPopupCheckpointReachedActivated) {
            PlayUICheckPointReachedAnimation();
            UIPopupCheckpointReachedActivated = false;
        }
    }
}
