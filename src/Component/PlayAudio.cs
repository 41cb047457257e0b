/*
 * Interaction step that can first stop one audio event and then starts each configured event path.
 * Each path plays either at one fixed world position or without a position. All work is
 * synchronous calls on the audio manager, and the returned task is already complete.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;
namespace Component
{
    public class PlayAudio : IInteractableObjectComponent
    {
        public IAudioManager AudioManager;
        public readonly List<string> AudioEventPaths;
        public readonly bool StopOtherAmbienceTracks;
        public readonly string StopEventPath;
        public readonly bool Play3DAudio;
        public readonly bool IsOneShot;
        public readonly Vector3 AudioPositionInWorldSpace;

        public PlayAudio(IAudioManager audioManager, List<string> audioEventPaths, bool stopOtherAmbienceTracks, string stopEventPath, bool play3DAudio, bool isOneShot, Vector3 audioPositionInWorldSpace, bool isReuseable)
        {
            AudioManager = audioManager;
            AudioEventPaths = audioEventPaths;
            StopOtherAmbienceTracks = stopOtherAmbienceTracks;
            StopEventPath = stopEventPath;
            Play3DAudio = play3DAudio;
            IsOneShot = isOneShot;
            AudioPositionInWorldSpace = audioPositionInWorldSpace;
            IsReuseable = isReuseable;
        }

        public bool IsReuseable { get; private set; }

        public async Task Execute()
        {
            // Stopping needs both the flag and a non-null path. If the flag is set but the path is
            // null, nothing is stopped and playback still goes ahead.
            if (StopOtherAmbienceTracks && StopEventPath != null)
            {
                AudioManager.StopAudio(StopEventPath, STOP_AUDIO_ACTION.REMOVE_FROM_LIST);
            }
            // An empty path list skips playback entirely, but the stop step above has still run.
            if (AudioEventPaths.Count != 0)
            {
                // The 3D choice is made once for the whole list, so every path in one run uses the
                // same mode, the same position and the same one-shot setting.
                if (Play3DAudio)
                {
                    for (int i = 0; i < AudioEventPaths.Count; i++)
                    {
                        AudioManager.Play3DAudio(AudioEventPaths[i], AudioPositionInWorldSpace, IsOneShot);
                    }
                }
                else
                {
                    for (int i = 0; i < AudioEventPaths.Count; i++)
                    {
                        AudioManager.PlayAudio(AudioEventPaths[i], IsOneShot);
                    }
                }
            }

            await Task.CompletedTask;
        }
    }
}
