/*
 * Plays FMOD events and keeps the long-running ones so they can later be stopped, queried or
 * adjusted. Events whose path contains "/SFX/", or that are requested as one-shots, are started
 * and released at once. Other events are kept in AudioInstances under their full path, with one
 * instance per path. StopAudio, SetAudioParameter and IsAudioPlaying find those instances by the
 * last path segment only. On each call, Update reads the game state and Time.timeScale to pause,
 * resume and re-level the music and SFX buses.
 */
using System.Collections.Generic;
using System.Linq;
using FMOD.Studio;
using FMODUnity;
using UnityEngine;
using static FMOD.Studio.PLAYBACK_STATE;
using static FMOD.Studio.STOP_MODE;

public class AudioManager : IAudioManager
{
    /// <summary>
    /// Holds only non-SFX, non-one-shot instances, keyed by the full event path they were created
    /// from. In the code here, only StopAudio and ClearAudioInstances remove entries.
    /// </summary>
    public Dictionary<string, IEventInstance> AudioInstances { get; private set; }

    private string masterBusString = "Bus:/";

    private IFMODService m_fmodService;

    /// <summary>
    /// Set once the pause branch of Update has run, so the buses are paused once per pause rather
    /// than on every call. Cleared when time runs again.
    /// </summary>
    private bool isPaused = false;

    public Bus masterBus, otherMusicBus, otherSFXBus, UISFXBus, playerSFXBus, SFXBus;
    
    public AudioManager(IFMODService fmodService = null)
    {
        // Falls back to a concrete FMODService when none is injected. Only PlayAudio creates
        // instances through this service.
        m_fmodService = fmodService ?? new FMODService();
        AudioInstances = new Dictionary<string, IEventInstance>();
        // Bus handles are looked up once here and reused by Update and SetSFXBusVolume.
        masterBus = RuntimeManager.GetBus(masterBusString);
        otherMusicBus = RuntimeManager.GetBus("Bus:/MUSIC/OTHER");
        otherSFXBus = RuntimeManager.GetBus("Bus:/SFX/OTHER");
        UISFXBus = RuntimeManager.GetBus("Bus:/SFX/UI");
        playerSFXBus = RuntimeManager.GetBus("Bus:/SFX/PLAYER");
        SFXBus = RuntimeManager.GetBus("Bus:/SFX");
    }

    public void Update()
    {
        // Both the PAUSE_MENU state and a zero timeScale are required. isPaused keeps this branch
        // from repeating on later calls during the same pause.
        if (Managers.Instance.m_GameManager.NewGameState == GAME_STATE.PAUSE_MENU && Time.timeScale == 0 && !isPaused)
        {   
            otherMusicBus.setPaused(true);
            otherSFXBus.setPaused(true);
            SFXBus.setVolume(SettingsDataUIManager.Instance.GetMasterVolume());
            isPaused = true;
        }
        else if (Managers.Instance.m_GameManager.NewGameState == GAME_STATE.MAIN_MENU)
        {   
            // While in the main menu this runs on every call, keeping both buses unpaused and
            // reapplying the master volume. It does not touch isPaused.
            otherMusicBus.setPaused(false);
            otherSFXBus.setPaused(false);
            otherMusicBus.setVolume(SettingsDataUIManager.Instance.GetMasterVolume());
            SFXBus.setVolume(SettingsDataUIManager.Instance.GetMasterVolume());
        }
        else if (Time.timeScale != 0 && isPaused)
        {
            // Leaving pause happens as soon as time runs again, whatever the state. Clearing
            // isPaused lets a later pause trigger the first branch again.
            otherMusicBus.setPaused(false);
            otherSFXBus.setPaused(false);
            otherMusicBus.setVolume(SettingsDataUIManager.Instance.GetMasterVolume());
            SFXBus.setVolume(SettingsDataUIManager.Instance.GetMasterVolume());
            isPaused = false;
        }

        // Player-bus events are stopped with fade-out on every call made outside MAIN_GAME.
        if (Managers.Instance.m_GameManager.NewGameState != GAME_STATE.MAIN_GAME)
        {
            playerSFXBus.stopAllEvents(ALLOW_FADEOUT);
        }
    }
    
    /// <summary>
    /// Example: "event:/Music/MAIN_MENU" with isOneShot false is stored and started the first time.
    /// A second call finds the key, so the new instance is released unstarted and the first keeps
    /// playing.
    /// </summary>
    public void PlayAudio(string eventPath, bool isOneShot = false)
    {
        var result = m_fmodService.CreateEventInstance(eventPath);
        bool isSFX = IsSFX(eventPath);
        // Volume comes from settings only at creation time. Non-SFX paths get the music volume
        // even when played as one-shots.
        if (!isSFX)
        {
            result.setVolume(SettingsDataUIManager.Instance.GetMusicVolume());
        }
        else if (isOneShot || isSFX)
        {
            result.setVolume(SettingsDataUIManager.Instance.GetSFXVolume());
        }

        if (AudioInstances.Count == 0)
        {
            if (!isOneShot && !isSFX)
                AudioInstances.Add(eventPath, result);
            
            result.start();
    
            if (isOneShot || isSFX)
            {
                // Releasing straight after start lets FMOD free the instance once it stops, so
                // untracked sounds need no later cleanup.
                result.release(); 
            }
        }
        else if (AudioInstances.Count > 0 && !isOneShot && !isSFX && !AudioInstances.Keys.Any(keyName => keyName == eventPath))
        {
            // Reached only for a persistent event whose path is not yet a key, so each path maps
            // to at most one tracked instance.
            AudioInstances.Add(eventPath, result);
            result.start();
        }
        else if (isOneShot || isSFX)
        {
            result.start();
            result.release(); 
        }
        else
        {
            // The path is already playing from the dictionary, so the new instance is not used.
            result.release();
        }
    }

    public void Play3DAudio(string eventPath, Vector3 position, bool isOneShot = true)
    {
        // A null path does nothing. Unlike PlayAudio, this creates the instance through
        // RuntimeManager directly, sets its 3D position before starting, and defaults isOneShot to
        // true.
        if (eventPath != null)
        {
            var result = RuntimeManager.CreateInstance(eventPath);
            result.set3DAttributes(RuntimeUtils.To3DAttributes(position));
            
            bool isSFX = IsSFX(eventPath);
            if (isSFX)
            {
                result.setVolume(SettingsDataUIManager.Instance.GetSFXVolume());
            }
            else
            {
                result.setVolume(SettingsDataUIManager.Instance.GetMusicVolume());
            }
            // There is no check for an existing path here. A path already in AudioInstances makes
            // Dictionary.Add throw ArgumentException.
            if (!isOneShot && !isSFX)
                AudioInstances.Add(eventPath, result);
            
            result.start();
    
            if (isOneShot || isSFX)
            {
                result.release(); 
            }
        }
    }
    
    /// <summary>
    /// Matching compares only the text after the last '/' of eventPath with the text after the last
    /// '/' of each key, so the folders do not matter.
    /// </summary>
    public void StopAudio(string eventPath = "", STOP_AUDIO_ACTION action = STOP_AUDIO_ACTION.STOP_ALL)
    {
        
        // Ends up holding the last matching key, which is the only one REMOVE_FROM_LIST deletes.
        // Earlier matches are stopped and released but stay listed.
        string key = "";
        // For "" no key matches; STOP_ALL still stops and releases every instance.
        int startPath = eventPath.LastIndexOf("/");
        // Example: "event:/Music/MAIN_MENU" gives "MAIN_MENU", which would also match a key such
        // as "event:/Ambience/MAIN_MENU".
        string LocalFilename = eventPath.Substring(startPath + 1);
        foreach (KeyValuePair<string, IEventInstance> audio in AudioInstances)
        {
            if (audio.Key.Substring(audio.Key.LastIndexOf("/") + 1) == LocalFilename)
            {
                key = audio.Key;
                audio.Value.stop(ALLOW_FADEOUT);
                audio.Value.release();
            }
            
            if (action == STOP_AUDIO_ACTION.STOP_ALL)
            {
                audio.Value.stop(ALLOW_FADEOUT);
                audio.Value.release();
            }
        }

        // Any action other than STOP_ALL and REMOVE_FROM_LIST stops and releases the matches but
        // leaves every entry in the dictionary.
        if (action == STOP_AUDIO_ACTION.STOP_ALL)
        {
            AudioInstances.Clear();
        }
        else if (action == STOP_AUDIO_ACTION.REMOVE_FROM_LIST)
        {
            AudioInstances.Remove(key);
        } 
    }

    public void SetAudioParameter(string audioEvent, AudioParameter audioParameter, float value, string name = null)
    {
        IEventInstance instance = null;

        // Matching works as in StopAudio. If several keys match, the last one enumerated is used;
        // with no match the method returns without changes.
        int startPath = audioEvent.LastIndexOf("/");
        string LocalFilename = audioEvent.Substring(startPath + 1);
        foreach (KeyValuePair<string, IEventInstance> audio in AudioInstances)
        {
            if (audio.Key.Substring(audio.Key.LastIndexOf("/") + 1) == LocalFilename)
            {
                instance = audio.Value;
            }
        }

        if (instance == null)
        {
            return;
        }
        
        if (audioParameter == AudioParameter.Volume)
        {
            instance.setVolume(value);
        }
        else if (audioParameter == AudioParameter.TimelinePosition)
        {
            // The float is truncated to an int, which FMOD reads as milliseconds, so 1500.9
            // becomes 1500.
            instance.setTimelinePosition((int)value);
        }
        else 
        { 
            // Every other parameter kind is set by name, so name has to be supplied for it.
            instance.setParameterValue(name, value);
        }
    }

    public bool IsAudioPlaying(string audioEvent)
    {
        int startPath = audioEvent.LastIndexOf("/");
        string LocalFilename = audioEvent.Substring(startPath + 1);
        // Each matching key overwrites this result, so the answer reflects the last match. SFX and
        // one-shot events are never stored, so they are not seen here.
        bool playing = false;
        foreach (KeyValuePair<string, IEventInstance> audio in AudioInstances)
        {
           
            if (audio.Key.Substring(audio.Key.LastIndexOf("/") + 1) == LocalFilename)
            {
                audio.Value.getPlaybackState(out PLAYBACK_STATE playbackState);
                // Any other state, such as STARTING, SUSTAINING or STOPPING, counts as not
                // playing.
                if (playbackState == PLAYING)
                {
                    playing = true;
                }
                else
                {
                    playing = false;
                }
            }
        }

        return playing;
    }

    public void SetSFXBusVolume(float value)
    {
        // Update overwrites this bus volume with the master volume when pausing, while in the main
        // menu and when resuming.
        SFXBus.setVolume(value);
    }

    public void ClearAudioInstances()
    {
        // Only forgets the instances; they are neither stopped nor released. StopAudio with
        // STOP_ALL is what ends their playback.
        AudioInstances.Clear();
    }

    private bool IsSFX(string eventPath)
    {
        // Case-sensitive and needs slashes on both sides, so "event:/SFX/UI/CLICK" counts but
        // "event:/sfx/UI/CLICK" does not.
        if (eventPath.Contains("/SFX/"))
        {
            return true;
        }

        return false;
    }
}
