// Stand-in for the audio middleware (FMOD, FMOD.Studio, FMODUnity): event instances and buses that
// keep their values and write each start and stop to standard output, for running the game's
// scripts without a sound card.
using System;
using System.Collections.Generic;

namespace FMOD
{
    /// <summary>Result of every call; the stand-in always succeeds.</summary>
    public enum RESULT
    {
        OK,
    }

    /// <summary>Where a 3D event sounds from.</summary>
    public struct ATTRIBUTES_3D
    {
        public UnityEngine.Vector3 position;
    }
}

namespace FMOD.Studio
{
    public enum PLAYBACK_STATE
    {
        PLAYING,
        STOPPED,
    }

    public enum STOP_MODE
    {
        ALLOWFADEOUT,
        /// <summary>The spelling AudioManager uses; the same mode as ALLOWFADEOUT.</summary>
        ALLOW_FADEOUT = ALLOWFADEOUT,
    }

    /// <summary>What the audio code needs of an event instance, so fakes can stand for real ones.</summary>
    public interface IEventInstance
    {
        RESULT start();
        RESULT stop(STOP_MODE mode);
        RESULT release();
        RESULT setVolume(float volume);
        RESULT setTimelinePosition(int position);
        RESULT getPlaybackState(out PLAYBACK_STATE state);
        RESULT setParameterValue(string name, float value);
    }

    /// <summary>
    /// One playing copy of an event: keeps its path, volume, parameters, 3D attributes, timeline
    /// position and playback state. After release() it is freed and ignores every call.
    /// </summary>
    public class EventInstance : IEventInstance
    {
        private readonly Dictionary<string, float> m_parameters = new Dictionary<string, float>();
        private float m_volume = 1f;
        private int m_timelinePosition;
        private ATTRIBUTES_3D m_attributes;
        private PLAYBACK_STATE m_state = PLAYBACK_STATE.STOPPED;
        private bool m_released;

        internal EventInstance(string path)
        {
            Path = path;
        }

        internal string Path { get; }

        /// <summary>Starts (or restarts) the event and writes `audio: start PATH`.</summary>
        public RESULT start()
        {
            if (!m_released)
            {
                m_state = PLAYBACK_STATE.PLAYING;
                Console.WriteLine("audio: start " + Path);
            }
            return RESULT.OK;
        }

        /// <summary>Stops a playing event and writes `audio: stop PATH`.</summary>
        public RESULT stop(STOP_MODE mode)
        {
            if (!m_released && m_state == PLAYBACK_STATE.PLAYING)
            {
                m_state = PLAYBACK_STATE.STOPPED;
                Console.WriteLine("audio: stop " + Path);
            }
            return RESULT.OK;
        }

        /// <summary>Frees the instance: it leaves the live instances and ignores later calls.</summary>
        public RESULT release()
        {
            if (!m_released)
            {
                m_released = true;
                FMODUnity.RuntimeManager.Forget(this);
            }
            return RESULT.OK;
        }

        public RESULT setVolume(float volume)
        {
            if (!m_released)
            {
                m_volume = volume;
            }
            return RESULT.OK;
        }

        public RESULT setTimelinePosition(int position)
        {
            if (!m_released)
            {
                m_timelinePosition = position;
            }
            return RESULT.OK;
        }

        public RESULT getPlaybackState(out PLAYBACK_STATE state)
        {
            state = m_state;
            return RESULT.OK;
        }

        public RESULT setParameterValue(string name, float value)
        {
            if (!m_released)
            {
                m_parameters[name] = value;
            }
            return RESULT.OK;
        }

        public RESULT set3DAttributes(ATTRIBUTES_3D attributes)
        {
            if (!m_released)
            {
                m_attributes = attributes;
            }
            return RESULT.OK;
        }
    }

    /// <summary>A mixer bus found by path; holds its paused flag and volume.</summary>
    public class Bus
    {
        private bool m_paused;
        private float m_volume = 1f;

        internal Bus(string path)
        {
            Path = path;
        }

        internal string Path { get; }

        public RESULT setPaused(bool paused)
        {
            m_paused = paused;
            return RESULT.OK;
        }

        public RESULT setVolume(float volume)
        {
            m_volume = volume;
            return RESULT.OK;
        }

        /// <summary>
        /// Stops every live instance whose event path lies under this bus's path (text after
        /// ":/", case ignored): "Bus:/SFX/PLAYER" covers "event:/SFX/Player/...", "Bus:/" covers all.
        /// </summary>
        public RESULT stopAllEvents(STOP_MODE mode)
        {
            string busFolder = AfterScheme(Path);
            foreach (EventInstance instance in FMODUnity.RuntimeManager.LiveInstances)
            {
                string eventFolder = AfterScheme(instance.Path);
                if (busFolder.Length == 0
                    || eventFolder.Equals(busFolder, StringComparison.OrdinalIgnoreCase)
                    || eventFolder.StartsWith(busFolder + "/", StringComparison.OrdinalIgnoreCase))
                {
                    instance.stop(mode);
                }
            }
            return RESULT.OK;
        }

        private static string AfterScheme(string path)
        {
            int start = path.IndexOf(":/", StringComparison.Ordinal);
            return (start < 0 ? path : path.Substring(start + 2)).TrimEnd('/');
        }
    }
}

namespace FMODUnity
{
    using FMOD;
    using FMOD.Studio;

    /// <summary>Marks a string field as holding an event path.</summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class EventRefAttribute : Attribute
    {
    }

    /// <summary>The component that plays an event from a scene object; the code only looks for it.</summary>
    public class StudioEventEmitter : UnityEngine.MonoBehaviour
    {
    }

    /// <summary>Creates event instances and buses, and tracks the instances not yet released.</summary>
    public static class RuntimeManager
    {
        private static readonly List<EventInstance> s_liveInstances = new List<EventInstance>();
        private static readonly Dictionary<string, Bus> s_buses = new Dictionary<string, Bus>();

        internal static IEnumerable<EventInstance> LiveInstances => s_liveInstances.ToArray();

        /// <summary>A new, stopped instance of the event at this path.</summary>
        public static EventInstance CreateInstance(string path)
        {
            EventInstance instance = new EventInstance(path);
            s_liveInstances.Add(instance);
            return instance;
        }

        /// <summary>The bus at this path; the same object for the same path.</summary>
        public static Bus GetBus(string path)
        {
            if (!s_buses.TryGetValue(path, out Bus bus))
            {
                bus = new Bus(path);
                s_buses.Add(path, bus);
            }
            return bus;
        }

        internal static void Forget(EventInstance instance)
        {
            s_liveInstances.Remove(instance);
        }
    }

    public static class RuntimeUtils
    {
        public static ATTRIBUTES_3D To3DAttributes(UnityEngine.Vector3 position)
        {
            return new ATTRIBUTES_3D { position = position };
        }
    }
}
