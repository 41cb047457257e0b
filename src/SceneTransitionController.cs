using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Fades the "BlackScreen" panel's Image in code over one second of scaled time (every caller
/// restores the time scale to 1 before a fade), with pausing blocked meanwhile. A finished
/// fade-out runs the triggered item's components and moves the game to the loading screen; a
/// finished fade-in hides the panel.
/// </summary>
public class SceneTransitionController : MonoBehaviour
{
    /// <summary>
    /// Set by a trigger box; its components run when the fade-out ends, once.
    /// </summary>
    public Item triggeredItem;

    private const float FadeDuration = 1f;

    private Image m_image;
    private float m_targetAlpha;
    private bool m_isFading;

    /// <summary>
    /// Found on first use, since SetAlpha runs before the panel has ever been active.
    /// </summary>
    private Image Panel => m_image ? m_image : (m_image = GetComponent<Image>());

    public void SetAlpha(float alpha)
    {
        Color color = Panel.color;
        color.a = alpha;
        Panel.color = color;
    }

    public void PlayFadeOut()
    {
        StartFade(Color.black, 1f);
    }

    public void PlayFadeIn()
    {
        StartFade(Color.black, 0f);
    }

    public void PlayFadeOutToWhite()
    {
        StartFade(Color.white, 1f);
    }

    public void PlayFadeInFromWhite()
    {
        StartFade(Color.white, 0f);
    }

    public void PlayEndingFadeOut()
    {
        StartFade(Color.black, 1f);
    }

    /// <summary>
    /// Keeps the current alpha (set by SetAlpha before each fade) and takes the colour's RGB.
    /// </summary>
    private void StartFade(Color color, float targetAlpha)
    {
        Panel.color = new Color(color.r, color.g, color.b, Panel.color.a);
        m_targetAlpha = targetAlpha;
        m_isFading = true;
        Managers.Instance.m_GameManager.m_InputHandler.IsInFadingState = isActiveAndEnabled;
    }

    /// <summary>
    /// A panel hidden in the middle of a fade no longer blocks pausing.
    /// </summary>
    private void OnDisable()
    {
        Managers.Instance.m_GameManager.m_InputHandler.IsInFadingState = false;
    }

    private void Update()
    {
        if (!m_isFading)
        {
            return;
        }

        // Set only while the fade steps: a fade started behind a closed panel blocks nothing.
        Managers.Instance.m_GameManager.m_InputHandler.IsInFadingState = true;
        float alpha = Mathf.MoveTowards(Panel.color.a, m_targetAlpha, Time.deltaTime / FadeDuration);
        SetAlpha(alpha);
        if (alpha != m_targetAlpha)
        {
            return;
        }

        m_isFading = false;
        Managers.Instance.m_GameManager.m_InputHandler.IsInFadingState = false;
        if (m_targetAlpha == 0f)
        {
            gameObject.SetActive(false);
            return;
        }

        // The trigger boxes return before running their components, so they run here, once.
        if (triggeredItem != null)
        {
            Item item = triggeredItem;
            triggeredItem = null;
            item.UseComponents(false, (reusableComponentsCount) => { });
        }
        Managers.Instance.m_EventManager.TriggerEvent<GAME_STATE>(EVENT.CHANGE_GAMESTATE, GAME_STATE.LOADING_SCREEN);
    }
}
