using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
public class KorpusSliderBehaviour : MonoBehaviour
{
    public Sprite OnImageButton;
    public Sprite OffImageButton;
    KorpusSlider ks;
    
    public KorpusSliderBehaviour()
    {
        ks = new KorpusSlider();
    }
    
    public void OnEnable()
    { 
        // Pieces are ordered as GetComponentsInChildren returns them, and that order defines each
        // index.
        ks.m_ButtonPieces = GetComponentsInChildren<Button>();

        RenderOnButton();
        RenderOffButton();
    }

    /// <summary>
    /// Handles the On and Off images when a Button has been pressed or just restarted
    /// </summary>
    /// <param name="buttonPiece"></param>
    public void HandlePiecesClick(RectTransform buttonPiece)
    {
        // The index is updated before the redraw so both passes use the clicked piece.
        ks.FindIndex(buttonPiece);

        RenderOnButton();
        RenderOffButton();
    }

    /// <summary>
    /// Renders On Buttons from left to right
    /// </summary>
    void RenderOnButton()
    {
        //Always selecting the first button so it remains on
        ks.m_ButtonPieces[0].gameObject.GetComponent<Image>().sprite = OnImageButton;

        // Pieces 0 through m_currentIndexPiece are lit; for example, index 3 lights four pieces.
        // The index must be below the piece count, or i + 1 runs past the array.
        for (int i = 0; i < ks.m_currentIndexPiece; i++)
        {
 
            //When all buttons are selected
            if (ks.m_currentIndexPiece == ks.m_ButtonPieces.Length - 1)
            {
                ks.m_ButtonPieces[ks.m_ButtonPieces.Length - 1].gameObject.GetComponent<Image>().sprite = OnImageButton;
            }
 
            ks.m_ButtonPieces[i + 1].gameObject.GetComponent<Image>().sprite = OnImageButton;
        }
    }

    /// <summary>
    /// We render the pieces starting from right to left
    /// There is a limitation that goes through the selected pieces to ensure that we don't touch and turn off the children 
    /// that are selected
    /// </summary>
    void RenderOffButton()
    {
        // Only pieces above the index are turned off, so this pass and RenderOnButton never touch
        // the same piece.
        for (int i = ks.m_ButtonPieces.Length - 1; i > ks.m_currentIndexPiece; i--)
        {
            ks.m_ButtonPieces[i].gameObject.GetComponent<Image>().sprite = OffImageButton;
        }
    }

    public void SetValue(float value)
    {
        // This does not redraw; SetDefaultValue is the path that updates the sprites.
        ks.SetValue(value);
    }

    public float GetValue()
    {
        return ks.GetValue();
    }

    public void SetDefaultValue(float value)
    {
        ks.SetValue(value);
        //Forcing render to render again if we reset the options
        RenderOffButton();
        RenderOnButton();
    }
}
