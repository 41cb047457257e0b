/*
 * Creates FMOD Studio event instances by path through the FMOD Unity runtime manager.
 */
using FMOD.Studio;
using FMODUnity;

public class FMODService : IFMODService
{
    public IEventInstance CreateEventInstance(string path)
    {
        return RuntimeManager.CreateInstance(path);
    }
}
