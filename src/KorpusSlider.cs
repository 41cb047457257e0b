using UnityEngine;
using UnityEngine.UI;

public class KorpusSlider
{
    public Button[] m_ButtonPieces;
    public int m_currentIndexPiece;
    
    public KorpusSlider()
    {
        // Index 5 corresponds to a value of 0.5.
        m_currentIndexPiece = 5;
    }

    /// <summary>
    /// In order to render the selected pieces, we need to find the current index from the RectTranform.
    /// We search for the right RectTransform and then assign it to the current index
    /// </summary>
    /// <param name="buttonPiece"></param>
    public int FindIndex(RectTransform buttonPiece)
    {
        // Pieces are matched by name, so duplicate names resolve to the first one. A name with no
        // match gives -1.
        m_currentIndexPiece = System.Array.FindIndex(m_ButtonPieces, piece => piece.name.Equals(buttonPiece.name));

        return m_currentIndexPiece;
    }

    public void SetValue(float value)
    {
        // The value is truncated toward zero, so 0.75 becomes index 7. GetValue then returns 0.7.
        var newValue = value * 10.0f;

        m_currentIndexPiece  = (int)newValue;
    }

    public float GetValue()
    {
        return m_currentIndexPiece / 10.0f;
    }
}
