/*
 * Keeps the game's option settings as a flat list of name and value pairs that JsonUtility can
 * write. It applies them to the display mode, frame rate, anti-aliasing, camera brightness, input
 * flags and audio. SettingsDataUIManager loads the saved list, or builds defaults, and applies it
 * when constructed. It then registers the dropdowns, sliders and toggles that pop-ups pass in and
 * fills each one from the list by its object name. Save works the other way: it copies every
 * registered control's value into the list, writes the JSON, and calls UpdateAllData to apply the
 * values again and push the saved slider values back to the sliders.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

/// <summary>
/// Name matches a UI control's object name; Value holds a slider value, a dropdown index, or 0 and
/// 1 for a toggle.
/// </summary>
[Serializable]
public class SettingsData
{
    public string Name;
    public float Value;
}

[Serializable]
public class SettingsDataList
{
    /// <summary>
    /// Entries are looked up with List.Find, so if two entries share a name, the first one wins.
    /// </summary>
    public List<SettingsData> DataList = new List<SettingsData>();
}

public class SettingsDataUIManager
{
    #region Save Setting Value

    /// <summary>
    /// The Set methods overwrite these public fields from the saved list during construction, so
    /// the initializers only hold until then.
    /// </summary>
    public float MouseSensitivity = 1f;
    /// <summary>
    /// Stays null until UpdateAllData finds it on the player, so no filter is changed by the
    /// brightness step at construction.
    /// </summary>
    public BrightnessFilter brightnessFilter;
    public bool IsHeadBobbing = true;
    public bool IsDepthOfField = true;
    public bool IsMouseXSetToInverted;
    public bool IsDefaultCrosshairVisible;
    #endregion

    List<Dropdown> m_DropdownList;
    List<KorpusSliderBehaviour> m_KorpusSliderList;
    List<Toggle> m_ToggleList;
    /// <summary>
    /// Keys are dropdown object names, and a stored index points into that key's option list; for
    /// example, FramerateDropdown index 2 is Unlocked, which SetGraphicsSettings turns into an
    /// uncapped frame rate.
    /// </summary>
    Dictionary<string, List<string>> m_DropdownData;

    SettingsDataList m_SettingsDataList;
    Player m_player;
    /// <summary>
    /// Only the first manager constructed becomes Instance.
    /// </summary>
    public static SettingsDataUIManager Instance;
    
    public SettingsDataUIManager()
    {
        // Must come first, because Load reads through the handler that Init creates.
        UISaveSystem.Init();
        // InitSettingData applies audio through Managers.Instance, so that manager must already
        // exist when this constructor runs.
        InitSettingData();
        if (Instance == null)
        {
            Instance = this;
        }
    }

    void InitSettingData()
    {
        Load();
        // A missing or empty save leaves the list null, and the defaults then supply every name
        // the Set methods look up.
        if (m_SettingsDataList == null)
        {
            Debug.Log("Set to default setting data");
            DefaultSettings();
        }
        SetGraphicsSettings();
        SetGameplaySettings();
        SetAudioSettings();

        m_DropdownList = new List<Dropdown>();
        m_KorpusSliderList = new List<KorpusSliderBehaviour>();
        m_ToggleList = new List<Toggle>();
        m_DropdownData = new Dictionary<string, List<string>>();

        m_DropdownData.Clear();
        m_DropdownData.Add("DisplayModeDropdown", new List<string>() {
            "Windowed",
            "Fullscreen"
        });
        m_DropdownData.Add("FramerateDropdown", new List<string>() {
            "30",
            "60",
            "Unlocked"
        });
        m_DropdownData.Add("VSyncDropdown", new List<string>() {
            "OFF",
            "ON"
        });

        m_DropdownData.Add("AADropdown", new List<string>() {
            "OFF",
            "ON"
        });
    }

    #region Dropdown Setting
    /// <summary>
    /// Called each time a GraphicsPopupUI is built; a dropdown whose object name has no key in
    /// m_DropdownData is only logged.
    /// </summary>
    public void initDropdowns(Dropdown[] dropdowns)
    {
        foreach (var dropdown in dropdowns)
        {
            List<string> options;
            if (m_DropdownData.TryGetValue(dropdown.gameObject.name, out options))
            {
                // Options and the listener are added once per dropdown, so reopening the pop-up
                // only reapplies the saved value.
                if (!m_DropdownList.Contains(dropdown))
                {
                    dropdown.ClearOptions();
                    dropdown.AddOptions(options);
                    dropdown.onValueChanged.AddListener((int a) =>
                    {
                        OnDropdownChangeValue(dropdown);
                    });
                    m_DropdownList.Add(dropdown);
                }

                if (m_SettingsDataList != null)
                {
                    SettingsData data = m_SettingsDataList.DataList.Find(data => data.Name.Equals(dropdown.name));
                    if (data != null)
                    {
                        // A stored 2f becomes index 2; assigning value selects that option and
                        // raises onValueChanged.
                        dropdown.value = (int)data.Value;
                    }
                    else
                    {
                        Debug.Log("set value for " + dropdown.name);
                    }
                }
            }
            else
            {
                Debug.Log("Dropdown " + dropdown.name + " not found");
            }
        }
    }

    #endregion

    #region Korpus Slider init setting
    public void initKorpusSliders(KorpusSliderBehaviour[] sliders)
    {
        // An exception from any slider is logged and ends the loop, so the sliders after it keep
        // their current values.
        try
        {
            foreach (var slider in sliders)
            {
                if (!m_KorpusSliderList.Contains(slider))
                {
                    m_KorpusSliderList.Add(slider);
                }
                if (m_SettingsDataList != null)
                {
                    SettingsData data = m_SettingsDataList.DataList.Find(data => data.Name.Equals(slider.name));
                    if (data != null)
                    {
                        slider.SetValue(data.Value);
                    }
                    else
                    {
                        Debug.Log("set value for " + slider.name);
                    }
                }
                else
                {
                    Debug.Log("Cannot find or set value for " + slider.name);
                }
            }
        }
        catch(System.Exception e)
        {
            Debug.Log(e);
        }
       
    }
    #endregion

    #region Toggle init setting
    public void initToggles(Toggle[] toggles)
    {
        foreach (var toggle in toggles)
        {
            if (!m_ToggleList.Contains(toggle))
            {
                toggle.onValueChanged.AddListener((isToggle) =>
                {
                    OnToggleChangeValue(toggle);
                });
                m_ToggleList.Add(toggle);
            }

            if (m_SettingsDataList != null)
            {
                SettingsData data = m_SettingsDataList.DataList.Find(data => data.Name.Equals(toggle.name));
                if (data != null)
                {
                    // A stored 1 becomes true and 0 becomes false; any other non-zero whole number
                    // also reads as true.
                    toggle.isOn = Convert.ToBoolean((int)data.Value);
                }
                else
                {
                    Debug.Log("set value for " + toggle.name);
                }
            }
        }
    }
    #endregion

    private void OnDropdownChangeValue(Dropdown dropDown)
    {
    }

    private void OnToggleChangeValue(Toggle toggle)
    {
    }
    
    /// <summary>
    /// Called at the end of Save: it reapplies every setting from the list, then writes the saved
    /// slider values back to the registered sliders.
    /// </summary>
    public void UpdateAllData()
    {

        #region Update data save
        if (Managers.Instance.m_GameManager.PlayerTransform != null)
        {
            // Looked up before the Set methods run, so the brightness step in SetGraphicsSettings
            // has a filter to change.
            brightnessFilter = Managers.Instance.m_GameManager.PlayerTransform.gameObject.GetComponentInChildren<BrightnessFilter>();
        }

        SetGraphicsSettings();
        SetGameplaySettings();
        SetAudioSettings();

        //Update Player Setting
        if (Managers.Instance.m_GameManager.PlayerTransform != null)
        {
            // Runs after the Set methods, so the player sees the already updated public fields.
            Managers.Instance.m_GameManager.PlayerTransform.GetComponent<PlayerBehaviour>().Player.OnUpdatePlayerSettingsOption();
        }

        #endregion

        #region Set popup value from setting save
        if (m_SettingsDataList != null)
        {
            foreach (var kSlider in m_KorpusSliderList)
            {
                // When called from Save, every registered slider has an entry, because
                // GetAllValuesInEveryKorpusSlider adds any missing ones first.
                var data = m_SettingsDataList.DataList.Find(data => data.Name.Equals(kSlider.name));

                kSlider.SetValue(data.Value);
            }
        }
        #endregion

    }

    #region Set value from each type of setting menu popup to save 
    /// <summary>
    /// Upserts each registered slider's value by name; all three GetAllValues methods assume
    /// m_SettingsDataList is not null, which Save ensures before calling them.
    /// </summary>
    void GetAllValuesInEveryKorpusSlider()
    {
        foreach (var slider in m_KorpusSliderList)
        {
            SettingsData data = m_SettingsDataList.DataList.Find(data => data.Name.Equals(slider.name));
            if (data == null)
            {
                
                m_SettingsDataList.DataList.Add(new SettingsData()
                {
                    Name = slider.name,
                    Value = slider.GetValue()
                });
            }
            else
            {
                data.Value = slider.GetValue();
            }
        }
    }

    void GetAllValuesInEveryDropdown()
    {
        foreach (var dropdown in m_DropdownList)
        {
            SettingsData data = m_SettingsDataList.DataList.Find(data => data.Name.Equals(dropdown.name));
            if (data == null)
            {
                m_SettingsDataList.DataList.Add(new SettingsData()
                {
                    Name = dropdown.name,
                    Value = dropdown.value
                });
            }
            else
            {
                data.Value = dropdown.value;
            }
        }
    }

    /// <summary>
    /// Toggles are stored as 1 for on and 0 for off, matching how initToggles and the Set methods
    /// read them back.
    /// </summary>
    void GetAllValuesInEveryToggle()
    {
        foreach (var toggle in m_ToggleList)
        {
            SettingsData data = m_SettingsDataList.DataList.Find(data => data.Name.Equals(toggle.name));
            if (data == null)
            {
                m_SettingsDataList.DataList.Add(new SettingsData()
                {
                    Name = toggle.name,
                    Value = Convert.ToInt32(toggle.isOn)
                });
            }
            else
            {
                data.Value = Convert.ToInt32(toggle.isOn);
            }
        }
    }
    #endregion

    /// <summary>
    /// Order matters: the values are collected and written first, then UpdateAllData applies them.
    /// </summary>
    public void Save()
    {
        if (m_SettingsDataList == null)
        {
            m_SettingsDataList = new SettingsDataList();
        }
        
        #region Set all save value
        GetAllValuesInEveryKorpusSlider();
        GetAllValuesInEveryDropdown();
        GetAllValuesInEveryToggle();
        UISaveSystem.SaveSettings(JsonUtility.ToJson(m_SettingsDataList));
        #endregion

        #region Update all data when save

        //Update All Data
        UpdateAllData();
            

        #endregion
    }

    /// <summary>
    /// On success, the loaded list replaces whatever was there; otherwise m_SettingsDataList keeps
    /// its previous value.
    /// </summary>
    void Load()
    {
        string json = UISaveSystem.LoadSettings();
        if (!string.IsNullOrEmpty(json))
        {
            m_SettingsDataList = JsonUtility.FromJson<SettingsDataList>(json);
            return;
        }
        Debug.Log("Failed to load settings data ");
    }

    /// <summary>
    /// List.Find returns null for an unknown name, so asking for a name that is not in the list
    /// throws NullReferenceException.
    /// </summary>
    float GetValueByName(string name)
    {
        return m_SettingsDataList.DataList.Find(data => data.Name.Equals(name)).Value;
    }

    public float GetMasterVolume() { return GetValueByName("MasterVolumnKSlider"); }
    public float GetSFXVolume() { return GetValueByName("VFXKSlider"); }
    public float GetMusicVolume() { return GetValueByName("MusicKSlider"); }

    void SetGameplaySettings()
    {
        // The slider value is scaled by 10 and clamped to the range 1 to 10: the default 0.4 gives
        // 4, while 0.05 gives 0.5, which is raised to 1.
        MouseSensitivity = Mathf.Clamp(GetValueByName("SensitivityKSlider") * 10, 1 , 10); 
        IsMouseXSetToInverted = Convert.ToBoolean((int)GetValueByName("InvertXAxisToggle"));
        IsDefaultCrosshairVisible = Convert.ToBoolean((int)GetValueByName("CrosshairsToggle"));
        IsHeadBobbing = Convert.ToBoolean((int)GetValueByName("HeadBobbingToggle"));
    }

    void SetGraphicsSettings()
    {
        IsDepthOfField = Convert.ToBoolean((int)GetValueByName("DepthOfFieldToggle"));
        // The stored dropdown index (0 OFF, 1 ON) gives no anti-aliasing or 4x multisampling.
        QualitySettings.antiAliasing = (int)GetValueByName("AADropdown") * 4;
        // Index 0 selects windowed and 1 exclusive fullscreen, following the DisplayModeDropdown
        // options; any other value leaves the current mode unchanged.
        int displayModeSelect = (int)GetValueByName("DisplayModeDropdown");
        if (displayModeSelect == 0)
        {
            Screen.fullScreenMode = FullScreenMode.Windowed;
        }
        else if (displayModeSelect == 1)
        {
            Screen.fullScreenMode = FullScreenMode.ExclusiveFullScreen;
        }
        int vsyncCount = (int)GetValueByName("VSyncDropdown");
        if (vsyncCount == 0)
        {
            QualitySettings.vSyncCount = 0;
        }
        else if (vsyncCount == 1)
        {
            QualitySettings.vSyncCount = 1;
        }

            // Runs after the VSync step, so a 30 or 60 limit forces vSyncCount back to 0 and the
            // target rate takes effect; Unlocked sets -1 and leaves the VSync choice in place.
            int frameRatesSelect = (int)GetValueByName("FramerateDropdown");
            if (frameRatesSelect == 0)
            {
                // Apply 30fps limit
                QualitySettings.vSyncCount = 0;
                Application.targetFrameRate = 30;
            }
            else if (frameRatesSelect == 1)
            {
                // Apply 60fps limit
                QualitySettings.vSyncCount = 0;
                Application.targetFrameRate = 60;
            }
            else if (frameRatesSelect == 2)
            {
                // Apply unlimited fps limit
                Application.targetFrameRate = -1;
            }

        float brightness = GetValueByName("BrightnessKSlider");

        #region Set default brightness on player camera
        // Worked mapping: 0.4 gives Brightness 0 and Contrast 1; 0.8 gives 0.16 and 1.3184; 0.2 is
        // first shifted to -0.3, giving -0.06 and 0.8806. The first branch needs exact equality,
        // which the default 0.4f stored by DefaultSettings meets.
        if (brightnessFilter != null && brightness == 0.4f)
        {
            brightnessFilter.Brightness = 0f;
            brightnessFilter.Contrast = 1f;
        }
        else if (brightnessFilter != null && brightness > 0.4f)
        {
            brightnessFilter.Brightness = brightness * .2f;
            brightnessFilter.Contrast = 1f + (brightnessFilter.Brightness * 1.99f);
        }

        //Less then brightness default level
        else if (brightnessFilter != null && brightness < 0.4f)
        {
            brightness -= 0.5f;
            brightnessFilter.Brightness = brightness * .2f;
            brightnessFilter.Contrast = 1f + (brightnessFilter.Brightness * 1.99f);
        }
        #endregion
    }

    //Sets brightness at startup to what's setting data saved on options menu
    public void SetBrightnessSettingForPlayerCamera(BrightnessFilter playerBrightnessFilter)
    {
        // Uses the same mapping as SetGraphicsSettings, but on the filter the caller passes rather
        // than the stored one; a null filter changes nothing.
        float brightness = GetValueByName("BrightnessKSlider");
        if (playerBrightnessFilter != null && brightness == 0.4f)
        {
            playerBrightnessFilter.Brightness = 0f;
            playerBrightnessFilter.Contrast = 1f;
        }
        else if (playerBrightnessFilter != null && brightness > 0.4f)
        {
            playerBrightnessFilter.Brightness = brightness * .2f;
            playerBrightnessFilter.Contrast = 1f + (playerBrightnessFilter.Brightness * 1.99f);
        }

        //Less then brightness default level
        else if (playerBrightnessFilter != null && brightness < 0.4f)
        {
            brightness -= 0.5f;
            playerBrightnessFilter.Brightness = brightness * .2f;
            playerBrightnessFilter.Contrast = 1f + (playerBrightnessFilter.Brightness * 1.99f);
        }
    }

    void SetAudioSettings()
    {
        // The music volume goes to every audio instance, and the VFX slider value goes to the SFX
        // bus.
        foreach (var audioInstance in Managers.Instance.m_AudioManager.AudioInstances)
        {
            audioInstance.Value.setVolume(GetMusicVolume());   //Audio Instancess to set
        }

        Managers.Instance.m_AudioManager.SetSFXBusVolume(GetSFXVolume());
    }

    void DefaultSettings()
    {
        // Every name the Set methods read is added here, so a first run applies its settings
        // without a failed lookup; dropdown values are indexes, so DisplayModeDropdown 1 selects
        // exclusive fullscreen and AADropdown 1 gives 4x.
        m_SettingsDataList = new SettingsDataList();
        m_SettingsDataList.DataList.Add(new SettingsData() { Name = "BrightnessKSlider", Value = 0.4f });
        m_SettingsDataList.DataList.Add(new SettingsData() { Name = "DisplayModeDropdown", Value = 1f });
        m_SettingsDataList.DataList.Add(new SettingsData() { Name = "FramerateDropdown", Value = 2f });
        m_SettingsDataList.DataList.Add(new SettingsData() { Name = "VSyncDropdown", Value = 1f });
        m_SettingsDataList.DataList.Add(new SettingsData() { Name = "AADropdown", Value = 1f });

        m_SettingsDataList.DataList.Add(new SettingsData() { Name = "InvertXAxisToggle", Value = 0f });
        m_SettingsDataList.DataList.Add(new SettingsData() { Name = "HeadBobbingToggle", Value = 1f });
        m_SettingsDataList.DataList.Add(new SettingsData() { Name = "CrosshairsToggle", Value = 0f });

        m_SettingsDataList.DataList.Add(new SettingsData() { Name = "MasterVolumnKSlider", Value = 0.9f });
        m_SettingsDataList.DataList.Add(new SettingsData() { Name = "VFXKSlider", Value = 0.9f });
        m_SettingsDataList.DataList.Add(new SettingsData() { Name = "MusicKSlider", Value = 0.9f });

        m_SettingsDataList.DataList.Add(new SettingsData() { Name = "DepthOfFieldToggle", Value = 1f });
        m_SettingsDataList.DataList.Add(new SettingsData() { Name = "SensitivityKSlider", Value = 0.4f });
    }

    /// <summary>
    /// The ref parameter lets the caller's axis value be negated in place when
    /// IsMouseXSetToInverted is set.
    /// </summary>
    public void ApplyMouseXInversion(ref float mouseY)
    {
        if (IsMouseXSetToInverted)
        {
            mouseY = -mouseY;
        }
    }

}
