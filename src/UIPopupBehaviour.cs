/*
 * Component for an animated pop-up. Awake caches the Animator and the first Text and Image found
 * on this object or its children. ResetAlpha sets both to zero alpha, and PlayPopupAnimation fires
 * the PopUp trigger.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIPopupBehaviour : MonoBehaviour
{
    Image background;
    Text text;
    Animator animator;

    private void Awake()
    {
        animator = GetComponent<Animator>();

        text = gameObject.GetComponentInChildren<Text>();
        background = gameObject.GetComponentInChildren<Image>();
    }


    //In mainmenu animation popup animation calls it
    public void ResetAlpha()
    {
        if (text)
        {
            Color temp = text.color;
            temp.a = 0f;
            text.color = temp;
        }

        if (background)
        {
            Color temp = background.color;
            temp.a = 0f;
            background.color = temp;
        }

    }

    public void PlayPopupAnimation()
    {
        animator.SetTrigger("PopUp");
    }
}
