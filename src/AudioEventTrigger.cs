/*
 * When the player enters this trigger, it may first stop a named ambience track. It then either
 * sets an audio parameter or plays the event in 2D or 3D through the shared audio manager. Finally
 * it deactivates its own object, so it fires only once per activation.
 */
using UnityEngine;
using FMODUnity;

public class AudioEventTrigger : MonoBehaviour
{
    [EventRef]
    public string AudioEventToPlay;

    public bool Is3DSound;

    public GameObject AudioPositionInWorldSpace;

    public bool IsOneShot;

    public bool setAudioParameter;
    public string parameterEventName;
    public string audioParameter;
    public float audioParameterValue;
    public bool StopOtherAmbienceTracks;
    public string AmbienceTrackToStop;

    private void OnTriggerEnter(Collider collider)
    {        
        if (collider.CompareTag("Player"))
        {

            if (StopOtherAmbienceTracks)
            {
                Managers.Instance.m_AudioManager.StopAudio(AmbienceTrackToStop, STOP_AUDIO_ACTION.REMOVE_FROM_LIST);
            }

            // Setting a parameter replaces playback: when it is enabled, AudioEventToPlay is not
            // played at all.
            if (setAudioParameter)
            {
                Managers.Instance.m_AudioManager.SetAudioParameter(parameterEventName, AudioParameter.Custom, audioParameterValue, audioParameter);
            }
            else if (!Is3DSound)
            {
                Managers.Instance.m_AudioManager.PlayAudio(AudioEventToPlay, IsOneShot);
            }
            else if (Is3DSound)
            {
                Managers.Instance.m_AudioManager.Play3DAudio(AudioEventToPlay, AudioPositionInWorldSpace.transform.position, IsOneShot);
            }
            gameObject.SetActive(false);
        }
    }
}
