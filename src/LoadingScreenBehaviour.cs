/*
 * Offers a coroutine that yields each frame until Space is pressed, letting a caller wait for the
 * player to skip.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LoadingScreenBehaviour : MonoBehaviour
{
    private void Start()
    {
    }

    private void Update()
    {
    }

    public IEnumerator WaitForPlayerToSkip()
    {
        while (!(Input.GetKeyDown(KeyCode.Space)))
        {
            yield return null;
        }
    }
}
