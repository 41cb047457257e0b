/*
 * Contract for creating an FMOD Studio event instance from an event path string.
 */
using FMOD.Studio;
public interface IFMODService
{
    IEventInstance CreateEventInstance(string path);
}
