/*
 * Holds the three text fields of a save slot; enabling it changes nothing.
 */
using UnityEngine;
using UnityEngine.UI;

public class SaveSlot : MonoBehaviour
{
    public Text TextActName;
    public Text TextDate;
    public Text TextTimeOfSaving;

    void OnEnable()
    {

    }
}
