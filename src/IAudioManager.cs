/*
 * Contract for starting, stopping and setting parameters on audio events named by path strings,
 * with an optional world position for 3D playback.
 */
using UnityEngine;

public interface IAudioManager
{
	void PlayAudio(string eventPath, bool isOneShot);
	void Play3DAudio(string eventPath, Vector3 position, bool isOneShot);
	void StopAudio(string eventPath, STOP_AUDIO_ACTION action);
	void ClearAudioInstances();
	void SetAudioParameter(string audioEvent, AudioParameter audioParameter, float value, string name=null);
}
