/*
 * An IEventInstance that does nothing: every call reports success without touching FMOD, and
 * playback state always reads as stopped. Code written against the interface can therefore run
 * without real audio.
 */
using FMOD;
using FMOD.Studio;

public struct FakeEventInstance : IEventInstance
{
    public FMOD.RESULT start()
    {
        return FMOD.RESULT.OK;
    }

    public FMOD.RESULT stop(FMOD.Studio.STOP_MODE mode)
    {
        return FMOD.RESULT.OK;
    }

    public FMOD.RESULT release()
    {
        return FMOD.RESULT.OK;
    }

    public FMOD.RESULT setVolume(float volume)
    {
        return FMOD.RESULT.OK;
    }

    public FMOD.RESULT setTimelinePosition(int position)
    {
        return FMOD.RESULT.OK;
    }

    public FMOD.RESULT getPlaybackState(out FMOD.Studio.PLAYBACK_STATE state)
    {
        // Because the state reads as STOPPED, callers polling for completion see the event as
        // finished at once.
        state = FMOD.Studio.PLAYBACK_STATE.STOPPED;
        return FMOD.RESULT.OK;
    }
    public FMOD.RESULT setParameterValue(string name, float value)
    {
        return FMOD.RESULT.OK;
    }
}
