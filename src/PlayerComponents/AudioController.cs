/*
 * Starts the player's running sound once stamina falls to a quarter of its maximum. It stops the
 * sound with a fade-out once stamina is back at half or more while recovering. hasPlayedAudio
 * stops the sound from restarting on every call in between. The FMOD event instance is created in
 * the constructor, reused for each start and released in OnDisable.
 */
using FMOD.Studio;
using PlayerComponents;

namespace PlayerComponents
{
    public class AudioController
    {
        private IAudioManager m_audioManager;
        private EventInstance eventInstance;
        private bool hasPlayedAudio;

        public AudioController(IAudioManager audioManager)
        {
            m_audioManager = audioManager;
            eventInstance = FMODUnity.RuntimeManager.CreateInstance("event:/SFX/Player/Action/RUNNING");
        }

        public void ManageRunningSound(Status status)
        {
            // With a maximum of 100 the sound starts at 25 or below and stops at 50 or above, so
            // between those values nothing changes.
            if(status.m_stats[status.StaminaIndex].m_CurrentValue <= status.m_stats[status.StaminaIndex].m_MaxValue / 4
            && !hasPlayedAudio)
            {
                eventInstance.setVolume(SettingsDataUIManager.Instance.GetSFXVolume());
                eventInstance.start();
                hasPlayedAudio = true;
            }
            else if(status.m_stats[status.StaminaIndex].m_CurrentValue >= status.m_stats[status.StaminaIndex].m_MaxValue / 2
            && status.IsStaminaRecovering())
            {
                eventInstance.stop(STOP_MODE.ALLOWFADEOUT);
                hasPlayedAudio = false;
            }
        }

        public void OnDisable()
        {
            eventInstance.stop(STOP_MODE.ALLOWFADEOUT);
            eventInstance.release();
        }
    }
}
