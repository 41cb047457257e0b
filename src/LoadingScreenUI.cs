/*
 * Shows scene-loading progress. The constructor finds the LoadingScreen object, resets its slider
 * and percentage text, and styles it for the target scene; UpdateSlider is then fed progress
 * values. When progress reaches 1, UpdateSlider uses UIManager.m_NextScene to decide whether to
 * close the loading UI and which HUD or fade-in to start. IsFinishLoadFromSaveFile lets one
 * completion skip that follow-up, and the IMenu navigation methods are empty.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class LoadingScreenUI : IMenu
{

    public Transform UITransform { get; private set; }
    public Transform Canvas { get; private set; }
    public Transform ParentMenu => null;
    public Transform BodyContextTransform => null;
    public IMenu SubMenu => null;
    /// <summary>
    /// Set from outside; UpdateSlider clears it on the first completed load it skips, so it affects
    /// only one completion.
    /// </summary>
    public bool IsFinishLoadFromSaveFile;

    private Slider loadingSlider;
    private Text loadingText;
    private LoadingScreenBehaviour loadingScreenBahaviour;



    public LoadingScreenUI(Transform canvas, TRANSITION_TO scene)
    {
        Canvas = canvas;
        UITransform = canvas.Find("LoadingScreen");

        if (UITransform == null)
        {
            Debug.Log("Load screen not found");
            this.UITransform = new GameObject("DefaultLoadScreen").transform;
            // The early return leaves loadingSlider and loadingText null, so UpdateSlider then
            // throws NullReferenceException.
            return;
        }

        loadingScreenBahaviour = UITransform.gameObject.GetComponent<LoadingScreenBehaviour>();

        loadingSlider = UITransform.Find("LoadingSlider").GetComponent<Slider>();
        loadingText = UITransform.Find("LoadingText").GetComponent<Text>();
        loadingSlider.value = 0;
        loadingText.text = "0 %";

        switch (scene)
        {
            case TRANSITION_TO.ENDING_SCENE:
                // The ending scene hides the Text child and gets a white-component Image colour,
                // matching the white fade-in that UpdateSlider starts for it; every other scene
                // shows Text on black.
                UITransform.Find("Text").gameObject.SetActive(false);
                UITransform.Find("Image").GetComponent<Image>().color = new Color(255, 255, 255);
                break;
            default:
                UITransform.Find("Text").gameObject.SetActive(true);
                UITransform.Find("Image").GetComponent<Image>().color = new Color(0, 0, 0);
                break;
        }
    }

    public void BackToParentMenu()
    {
    }

    public void HandleMouseDown(RectTransform button)
    {
        
    }

    public void Show(Transform parentMenu)
    {
        
    }

    public void UpdateSlider(float value)
    {
      
        loadingSlider.value = value;
        // Progress is shown as a percentage: a value of 0.5 becomes "50 %".
        loadingText.text = value * 100 + " %";

        if (value >= 1)
        {
           
            // ACT_1 gets no follow-up at all; for other scenes the checks below run in order.
            switch (Managers.Instance.m_UIManager.m_NextScene)
            {
                case TRANSITION_TO.ACT_1:
                    break;
                default:
                    // the game play UI needs objects that are not available when starting from a checkpoint
                    if (IsFinishLoadFromSaveFile)
                    {
                        IsFinishLoadFromSaveFile = false;
                        return;
                    }

                    // Main menu transitions return before the CLOSE_UI below.
                    if (Managers.Instance.m_UIManager.m_NextScene == TRANSITION_TO.MAIN_MENU)
                    { return; }
                    Managers.Instance.m_EventManager.TriggerEvent(EVENT.CLOSE_UI);// close loading screen UI that will appear after the scene is loaded
                    // Scenes other than ACT_0 and ENDING_SCENE get only the CLOSE_UI above.
                    switch (Managers.Instance.m_UIManager.m_NextScene)
                    {
                        case TRANSITION_TO.ACT_0:
                            Managers.Instance.m_EventManager.TriggerEvent(EVENT.OPEN_UI, "HUD");// open HUD instead
                            Managers.Instance.m_UIManager.OnFadeIn(FADE_COLOR.BLACK);
                            break;
                        case TRANSITION_TO.ENDING_SCENE:
                            Managers.Instance.m_EventManager.TriggerEvent(EVENT.CHANGE_GAMESTATE, GAME_STATE.MAIN_GAME);// so the mouse is not visible and locked to screen
                            Managers.Instance.m_UIManager.OnFadeIn(FADE_COLOR.WHITE);
                            break;
                    }
                    break;
            }
        }
    }
}
