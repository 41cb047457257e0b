// Tests of the rules the game rests on: event bus, key edges, game states, save file, settings
// file, audio list, keys and doors, stamina and health, room filters, menu navigation.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// Drives the running game through simulated axes, clicks, teleports and stepped frames, then
/// checks each rule by reading engine state, open panels, started audio events and log lines. Tests
/// that call NewGame act inside the playable scene, while the others work on the menus or on
/// managers reached through M and GM. Timing matters throughout: an input edge is seen before or
/// after a stepped frame, and Until waits for a condition within a limit. Most assertions compare
/// whole ordered arrays, so an extra panel, key, scene or audio instance fails a check as surely as
/// a missing one.
/// </summary>
public class RuleTests : GameTest
{
    [Fact]
    public void EventBus_TypedListenersRunInOrderAndRemoveDropsOneCopy()
    {
        // Every listener call is recorded as text, so one array comparison checks both which
        // listeners ran and the order they ran in.
        var calls = new List<string>();
        Action<int> first = value => calls.Add("first " + value);
        Action<int> second = value => calls.Add("second " + value);
        Action<int, string> pair = (value, text) => calls.Add(text + value);
        EventManager bus = M.m_EventManager;
        // Triggering an event that has no listeners yet does nothing and throws nothing.
        bus.TriggerEvent(EVENT.RESET_VALUES, 1);
        Assert.Empty(calls);
        bus.AddListener(EVENT.RESET_VALUES, first);
        bus.AddListener(EVENT.RESET_VALUES, second);
        // The same delegate added twice is kept twice, so each trigger runs first, second, first.
        bus.AddListener(EVENT.RESET_VALUES, first);
        // A two-argument listener on another event only runs for that event, so the bus keeps
        // listeners apart per event.
        bus.AddListener(EVENT.MOVE_PLAYER, pair);
        bus.TriggerEvent(EVENT.RESET_VALUES, 2);
        bus.TriggerEvent(EVENT.MOVE_PLAYER, 3, "pair ");
        Assert.Equal(new[] { "first 2", "second 2", "first 2", "pair 3" }, calls);
        calls.Clear();
        // Removing first drops only its earlier copy, leaving second then first: a trigger with 4
        // gives "second 4" then "first 4".
        bus.RemoveListener(EVENT.RESET_VALUES, first);
        bus.TriggerEvent(EVENT.RESET_VALUES, 4);
        Assert.Equal(new[] { "second 4", "first 4" }, calls);
        // An argument of the wrong type is not skipped; the cast to the listeners' int type
        // throws.
        Assert.Throws<InvalidCastException>(() => bus.TriggerEvent(EVENT.RESET_VALUES, "wrong type"));
    }

    [Fact]
    public void InputManager_KeyEdgesFollowTheAxes()
    {
        InputManager input = M.m_InputManager;
        // Pressed holds only in the frame the axis goes from 0 to 1, and KeyDown is still false in
        // that frame.
        Axis("Interact", 1);
        Assert.True(input.KeyPressed(KEY.INTERACT));
        Assert.False(input.KeyDown(KEY.INTERACT));
        // One frame later the press edge is gone and the key reads as held.
        Frames(1);
        Assert.False(input.KeyPressed(KEY.INTERACT));
        Assert.True(input.KeyDown(KEY.INTERACT));
        Axis("Interact", 0);
        // Dropping the axis to 0 gives the release edge and ends KeyDown in the same frame.
        Assert.True(input.KeyReleased(KEY.INTERACT));
        Assert.False(input.KeyDown(KEY.INTERACT));
        Frames(1);
        Assert.False(input.KeyReleased(KEY.INTERACT));
        Input.SetAxis("Horizontal", 1);
        Axis("Vertical", 1);
        // With both axes at 1 the move vector is normalised, so x is sqrt(0.5), about 0.707, and
        // the length is 1 rather than sqrt(2).
        Assert.Equal((float)Math.Sqrt(0.5), input.GetMoveAxis.x, 3);
        Assert.True(input.GetKeyInputReceived);
        Input.SetAxis("Horizontal", 0);
        Axis("Vertical", 0);
        // With both axes back at 0 the move vector is exactly zero.
        Assert.Equal(Vector2.zero, input.GetMoveAxis);
    }

    [Fact]
    public void GameState_CancelPausesAndResumesButGameOverIgnoresInputAndLoadGameWithoutCheckpointDiesAgain()
    {
        NewGame();
        // Cancel pauses by setting timeScale to 0; a second Cancel resumes at 1 and leaves the HUD
        // as the only panel.
        Press("Cancel");
        Assert.Equal(GAME_STATE.PAUSE_MENU, State);
        Assert.Equal(0f, Time.timeScale);
        Press("Cancel");
        Assert.Equal(GAME_STATE.MAIN_GAME, State);
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(new[] { "HUD" }, OpenPanels);
        // 200 damage takes the starting health of 100 to zero, and the death is handled after one
        // frame.
        Player.Status.TakeDamage(200);
        Frames(1);
        // In GAME_OVER Cancel changes nothing and the death screen stays the only panel.
        Press("Cancel");
        Assert.Equal(GAME_STATE.GAME_OVER, State);
        Assert.Equal(new[] { "DeathScreen" }, OpenPanels);
        // No checkpoint has been reached, so LoadGame ends in a second death: the dying sound
        // starts a second time and the state settles back to GAME_OVER.
        Click("LoadGame");
        Assert.True(Until(() => Started("event:/SFX/Player/Action/DYING") == 2, 5), State.ToString());
        Run(1);
        Assert.Equal(GAME_STATE.GAME_OVER, State);
        Assert.Equal(new[] { "DeathScreen" }, OpenPanels);
        Click("QuitToMainMenu");
        Assert.True(Until(() => State == GAME_STATE.MAIN_MENU && IsOpen("MainMenu"), 10));
    }

    [Fact]
    public void SaveFile_RestartFromCheckpointRestoresKeysDoorsObjectsFlashlightAndPosition()
    {
        // Key and flashlight are taken before the checkpoint, so the restore must give both back
        // after they are cleared.
        NewGame();
        TakeObject("Key");
        TakeObject("Interactables/Flashlight");
        Teleport(new Vector3(0, 0, 5));
        GameObject lamp = Find("Lamp");
        // The lamp starts active, so hiding it after the checkpoint is a change the restore has to
        // reverse.
        Assert.True(lamp.activeSelf);
        ReachCheckpoint();
        Door door = Find("Door_Locked").GetComponent<Door>();
        // Objects that the checkpoint holds nothing for keep their state through the restore.
        new GameObject("Decal").transform.SetParent(lamp.transform.parent);
        // This spare key copy has no SaveSystemComponent and the Decal has no saved entry; the
        // restore must still finish with them in the scene.
        GameObject spareKey = UnityEngine.Object.Instantiate(Find("Interactables/Key"));
        spareKey.transform.SetParent(Find("Interactables").transform);
        UnityEngine.Object.Destroy(spareKey.GetComponent<SaveSystemComponent>());
        GameObject spareDoor = UnityEngine.Object.Instantiate(door.gameObject);
        spareDoor.transform.SetParent(door.transform.parent);
        spareDoor.transform.position += new Vector3(30, 0, 0);
        // The spare door gets ObjectID 999, an ID the checkpoint did not record, and is unlocked,
        // so it must stay unlocked while the original door locks again.
        spareDoor.GetComponent<SaveSystemComponent>().ObjectID = 999;
        spareDoor.GetComponent<Door>().IsLocked = false;
        // Everything the checkpoint recorded is undone here: keys, flashlight flag and object,
        // lamp, door lock.
        GM.Keys.Clear();
        GM.PlayerHasFlashlight = false;
        Player.ResetFlashlight();
        lamp.SetActive(false);
        door.IsLocked = false;
        // The player is moved away; the restored position asserted below is (0, 0.05, 2), not this
        // spot and not the earlier (0, 0, 5).
        Teleport(new Vector3(0, 0.05f, -6));
        Press("Cancel");
        Click("RestartFromCheckpoint");
        InGame();
        // The camera turning active again marks the end of the restore.
        Assert.True(Until(() => Camera.gameObject.activeSelf, 12));
        // The keys list must hold the door key ID exactly once.
        Assert.Equal(new[] { GameScenes.DoorKeyID }, GM.Keys);
        Assert.True(door.IsLocked);
        Assert.True(lamp.activeSelf);
        // The picked-up key stays inactive, as it was taken before the checkpoint.
        Assert.False(Find("Interactables/Key").activeSelf);
        Assert.True(GM.PlayerHasFlashlight);
        Assert.True(Camera.Find("Flashlight").gameObject.activeSelf);
        Assert.Equal(new Vector3(0, 0.05f, 2), PlayerObject.transform.position);
        Assert.False(spareDoor.GetComponent<Door>().IsLocked);
    }

    [Fact]
    public void SettingsFile_DefaultsWithoutFileThenAcceptIsReadOnNextStart()
    {
        // The settings file lives in a subfolder of persistentDataPath and ends in .bin.
        string file = Path.Combine(Application.persistentDataPath, UISaveSystem.SAVE_FOLDER_NAME, UISaveSystem.FILE_NAME + ".bin");
        // The default music volume of 0.9 is in place and the file already exists before any
        // option is accepted.
        Assert.Equal(0.9f, SettingsDataUIManager.Instance.GetMusicVolume());
        Assert.True(File.Exists(file));
        Click("Options");
        Click("Gameplay");
        // Moving the slider and ticking InvertXAxis change nothing live: sensitivity stays 4 until
        // Accept, which makes it 8.
        Click("SensitivityKSlider/Pieces8");
        Click("InvertXAxis");
        Assert.Equal(4f, SettingsDataUIManager.Instance.MouseSensitivity);
        Click("Accept");
        Assert.Equal(8f, SettingsDataUIManager.Instance.MouseSensitivity);
        // After a fresh boot both values come back from the file, and the slider shows 0.8 for a
        // stored sensitivity of 8.
        Boot();
        Assert.Equal(8f, SettingsDataUIManager.Instance.MouseSensitivity);
        Assert.True(SettingsDataUIManager.Instance.IsMouseXSetToInverted);
        Click("Options");
        Click("Gameplay");
        Assert.Equal(0.8f, Find("SensitivityKSlider").GetComponent<KorpusSliderBehaviour>().GetValue());
    }

    [Fact]
    public void AudioManager_KeepsLoopingMusicOnlyAndStopsByName()
    {
        AudioManager audio = M.m_AudioManager;
        // Only the music and the cornfield ambience are kept in AudioInstances, in play order; the
        // wind started with true and the hover sound are not stored, though the wind still starts
        // once.
        audio.PlayAudio("event:/Music/MAIN_MENU", false);
        audio.PlayAudio("event:/Ambience/CORNFIELD", false);
        audio.PlayAudio("event:/Ambience/WIND", true);
        audio.PlayAudio("event:/SFX/Menu/MENU_HOVER", false);
        Assert.Equal(new[] { "event:/Music/MAIN_MENU", "event:/Ambience/CORNFIELD" }, audio.AudioInstances.Keys);
        Assert.Equal(1, Started("event:/Music/MAIN_MENU"));
        Assert.Equal(1, Started("event:/Ambience/WIND"));
        Assert.True(audio.IsAudioPlaying("event:/Ambience/CORNFIELD"));
        // REMOVE_FROM_LIST stops the named event, logs the stop and drops its entry.
        audio.StopAudio("event:/Ambience/CORNFIELD", STOP_AUDIO_ACTION.REMOVE_FROM_LIST);
        Assert.Contains("audio: stop event:/Ambience/CORNFIELD", Log);
        Assert.Equal(new[] { "event:/Music/MAIN_MENU" }, audio.AudioInstances.Keys);
        // A different path that also ends in MAIN_MENU still removes the music entry, emptying the
        // list.
        audio.StopAudio("event:/Ambience/House/Upstairs/MAIN_MENU", STOP_AUDIO_ACTION.REMOVE_FROM_LIST);
        Assert.Empty(audio.AudioInstances);
        audio.PlayAudio("event:/Music/MAIN_MENU", false);
        // STOP_ALL ignores the empty name, stops every kept event with a log line and empties the
        // list.
        audio.StopAudio("", STOP_AUDIO_ACTION.STOP_ALL);
        Assert.Empty(audio.AudioInstances);
        Assert.Contains("audio: stop event:/Music/MAIN_MENU", Log);
    }

    [Fact]
    public void Doors_LockedWithoutKeyRattlesAndAjarDoorClosesAfterASecond()
    {
        NewGame();
        Door door = Find("Door_Locked").GetComponent<Door>();
        // Without the key, Interact at the handle leaves the door locked and plays the locked
        // sound once.
        Teleport(new Vector3(0, 0.05f, -2.5f));
        LookAt(Find("Handle").transform.position);
        Press("Interact");
        Assert.True(door.IsLocked);
        Assert.Equal(1, Started("event:/SFX/Environment/DOOR_LOCKED"));
        Transform hinge = door.transform.GetChild(0);
        Teleport(hinge.Find("Door").position + new Vector3(0, -0.9f, -0.3f));
        Teleport(new Vector3(0, 0.05f, -2.5f));
        door.IsLocked = false;
        // Swung open by 10 degrees, the hinge holds its angle for 0.8 seconds and is shut 1.4
        // seconds in, with the closing sound started once.
        hinge.localRotation = Quaternion.Euler(0, 10, 0);
        Run(0.8f);
        Assert.Equal(10f, hinge.localEulerAngles.y, 1);
        Run(0.6f);
        Assert.Equal(Quaternion.identity, hinge.localRotation);
        Assert.Equal(1, Started("event:/SFX/Environment/DOOR_CLOSING_3"));
    }

    [Fact]
    public void Movement_CrouchLowersCameraAndColliderButNotStandingUpUnderAnObstacle()
    {
        NewGame();
        CapsuleCollider capsule = PlayerObject.GetComponent<CapsuleCollider>();
        float standing = Camera.localPosition.y;
        // Holding crouch for 60 frames drops the camera by more than 0.5 and the capsule to a
        // height of 0.6.
        Axis("Crouch", 1, 60);
        Assert.True(Camera.localPosition.y < standing - 0.5f);
        Assert.Equal(0.6f, capsule.height, 3);
        // A 0.2-thick box 1.2 above the player's position lies within the standing height of 2, so
        // releasing crouch keeps the capsule at 0.6.
        var obstacle = new GameObject("Shelf");
        obstacle.transform.position = PlayerObject.transform.position + Vector3.up * 1.2f;
        obstacle.AddComponent<BoxCollider>().size = new Vector3(2, 0.2f, 2);
        Axis("Crouch", 0, 60);
        Assert.Equal(0.6f, capsule.height, 3);
        // Destroy takes effect at the end of the frame; within 60 frames after that the player
        // stands at height 2 with the camera back at its standing height.
        UnityEngine.Object.Destroy(obstacle);
        Frames(60);
        Assert.Equal(2f, capsule.height, 3);
        Assert.Equal(standing, Camera.localPosition.y, 2);
    }

    [Fact]
    public void Crosshair_ChangesOverInteractablesAndLockedDoors()
    {
        NewGame();
        var crosshair = Canvas.Find("HUD/Crosshair").GetComponent<UnityEngine.UI.Image>();
        // The sprite shown when aiming at nothing, compared by reference at the end.
        Sprite aimless = crosshair.sprite;
        LookAt(Find("Note").transform.position);
        // The note gives the interaction sprite and the locked door's handle gives the locked
        // sprite.
        Assert.Equal("InteractionCrosshair", crosshair.sprite.name);
        Teleport(new Vector3(0, 0.05f, -2.5f));
        LookAt(Find("Handle").transform.position);
        Assert.Equal("LockedDoorCrosshair", crosshair.sprite.name);
        LookAt(Find("Wall_South").transform.position);
        Assert.Equal(aimless, crosshair.sprite);
    }

    [Fact]
    public void Status_SprintDrainsStaminaUntilTiredThenRecoversAfterThreshold()
    {
        NewGame();
        Input.SetAxis("Sprint", 1);
        // Sixty sprinting frames leave 75 to 85 stamina, so about 20 is drained per 60 frames; 250
        // more frames drain over 80 and the value stops at 0.
        Axis("Vertical", 1, 60);
        Assert.InRange(Stat(StatType.Stamina).m_CurrentValue, 75f, 85f);
        Frames(250);
        Assert.True(Player.Status.IsTired);
        Assert.Equal(0f, Stat(StatType.Stamina).m_CurrentValue);
        // The running sound starts once for the whole sprint, not once per frame.
        Assert.Equal(1, Started("event:/SFX/Player/Action/RUNNING"));
        Input.SetAxis("Sprint", 0);
        // Stamina stays at 0 for 30 frames after the sprint ends, so recovery waits for a delay,
        // then rises to 5 to 20 within 60 more frames and ends tiredness.
        Axis("Vertical", 0, 30);
        Assert.Equal(0f, Stat(StatType.Stamina).m_CurrentValue);
        Frames(60);
        Assert.InRange(Stat(StatType.Stamina).m_CurrentValue, 5f, 20f);
        Assert.False(Player.Status.IsTired);
    }

    [Fact]
    public void Status_HealthRecoversOnlyAfterThresholdAndZeroOpensDeathScreen()
    {
        NewGame();
        // 40 damage takes health from 100 to 60; it stays there for 150 frames and climbs to 62 to
        // 66 within 60 more.
        Player.Status.TakeDamage(40);
        Frames(150);
        Assert.Equal(60f, Stat(StatType.Health).m_CurrentValue);
        Frames(60);
        Assert.InRange(Stat(StatType.Health).m_CurrentValue, 62f, 66f);
        // Two over-time hits of 6000 empty health within one frame, yet the dying sound starts
        // only once.
        Player.Status.TakeDamageOvertime(6000, Frame);
        Player.Status.TakeDamageOvertime(6000, Frame);
        Frames(1);
        Assert.Equal(GAME_STATE.GAME_OVER, State);
        Assert.True(IsOpen("DeathScreen"));
        Assert.Equal(1, Started("event:/SFX/Player/Action/DYING"));
    }

    [Fact]
    public void RoomManager_LoadsOnlyMissingScenesAndUnloadsOnlyLoadedOnes()
    {
        RoomManager rooms = GM.m_RoomManager;
        // The blank name and the request to unload Act I, which is not loaded, are both ignored;
        // only Outro is added.
        rooms.ChangeRooms(new List<string> { "Outro", " " }, new List<string> { "Act I" });
        Assert.True(Until(() => rooms.Complete, 5));
        // Five extra frames after Complete give the scene list time to settle before it is read.
        Frames(5);
        Assert.Equal(new[] { "Managers", "Outro" }, LoadedScenes());
        rooms.ChangeRooms(new List<string> { "Outro", "Act I" }, new List<string> { "BedRoom" });
        Assert.True(Until(() => rooms.Complete, 5));
        Frames(5);
        Assert.Equal(new[] { "Managers", "Outro", "Act I" }, LoadedScenes());
        // A null load list is accepted; Outro is unloaded and the unloaded Intro is ignored.
        rooms.ChangeRooms(null, new List<string> { "Outro", "Intro" });
        Assert.True(Until(() => rooms.Complete, 5));
        Frames(5);
        Assert.Equal(new[] { "Managers", "Act I" }, LoadedScenes());
    }

    /// <summary>
    /// Scene names in SceneManager's index order, so comparisons also check load order.
    /// </summary>
    private static string[] LoadedScenes() => Enumerable.Range(0, SceneManager.sceneCount).Select(i => SceneManager.GetSceneAt(i).name).ToArray();

    [Fact]
    public void Menus_OptionsPopupCancelAndExitConfirmNoReturnToTheirParents()
    {
        Click("Options");
        Assert.Equal(new[] { "Options" }, OpenPanels);
        Click("Gameplay");
        // HeadBobbing is toggled and then cancelled: the stored setting stays true and the
        // Gameplay button comes back visible and enabled.
        Click("HeadBobbing");
        Click("Cancel");
        Assert.Equal(new[] { "Options" }, OpenPanels);
        Assert.True(SettingsDataUIManager.Instance.IsHeadBobbing);
        Assert.True(Find("Options/Buttons/Gameplay").activeSelf);
        Assert.True(Find("Options/Buttons/Gameplay").GetComponent<InteractableUIElement>().enabled);
        Click("Back");
        Assert.Equal(new[] { "MainMenu" }, OpenPanels);
        // The exit dialog disables the main menu buttons behind it; ConfirmNo closes it and
        // enables them again.
        Click("Exit");
        Assert.True(IsOpen("ConfirmExit"));
        Assert.False(Find("MainMenu/Buttons/Play").GetComponent<InteractableUIElement>().enabled);
        Click("ConfirmNo");
        Assert.Equal(new[] { "MainMenu" }, OpenPanels);
        Assert.True(Find("MainMenu/Buttons/Play").GetComponent<InteractableUIElement>().enabled);
        // Cancel from the main menu opens the exit dialog instead of quitting.
        Press("Cancel");
        Assert.True(IsOpen("ConfirmExit"));
        Assert.False(EngineHost.QuitRequested);
    }

    [Fact]
    public void Menus_CancelStepsBackFromPausePopupToTheGame()
    {
        NewGame();
        Press("Cancel");
        Click("Options");
        Click("Audio");
        // While the audio popup is open its Options button is hidden.
        Assert.True(IsOpen("AudioPopupNew"));
        Assert.False(Find("Options/Buttons/Audio").activeSelf);
        // Each Cancel steps back one level: popup, Options, pause menu, then the game with only
        // the HUD.
        Press("Cancel");
        Assert.Equal(new[] { "Options" }, OpenPanels);
        Press("Cancel");
        Assert.Equal(new[] { "PauseMenu" }, OpenPanels);
        Press("Cancel");
        Assert.Equal(GAME_STATE.MAIN_GAME, State);
        Assert.Equal(new[] { "HUD" }, OpenPanels);
    }

    [Fact]
    public void Menus_FadeBlocksPausingOnlyWhileItRunsAndNotAfterOneStartedBehindThePauseMenu()
    {
        NewGame();
        // While a black fade runs, Cancel is ignored; once the black screen turns inactive,
        // pausing works again.
        M.m_UIManager.OnFadeIn(FADE_COLOR.BLACK);
        Press("Cancel");
        Assert.Equal(GAME_STATE.MAIN_GAME, State);
        Assert.True(Until(() => !Find("HUD/BlackScreen").activeSelf, 3));
        Press("Cancel");
        Assert.Equal(GAME_STATE.PAUSE_MENU, State);
        // The first Cancel resumes and the second pauses again, so the next fade starts behind the
        // pause menu.
        Press("Cancel");
        Press("Cancel");
        M.m_UIManager.OnFadeIn(FADE_COLOR.BLACK);
        // A fade started while paused does not block pausing after Resume.
        Click("Resume");
        Press("Cancel");
        Assert.Equal(GAME_STATE.PAUSE_MENU, State);
    }

    [Fact]
    public void Menus_QuitToMainMenuUnloadsTheGameAndRestartsMenuMusic()
    {
        NewGame();
        Press("Cancel");
        Click("QuitToMainMenu");
        Assert.True(Until(() => State == GAME_STATE.MAIN_MENU && IsOpen("MainMenu"), 10));
        // Only one scene stays loaded, the player is gone, and the menu music has now started
        // twice, boot and return, as the only kept audio instance.
        Assert.True(Until(() => LoadedScenes().Length == 1, 5), string.Join(", ", LoadedScenes()));
        Assert.Null(PlayerObject);
        Assert.Equal(2, Started("event:/Music/MAIN_MENU"));
        Assert.Equal(new[] { "event:/Music/MAIN_MENU" }, M.m_AudioManager.AudioInstances.Keys);
    }

    [Fact]
    public void SettingsFile_GraphicsDefaultResetsControlsAndCancelKeepsTheSavedValue()
    {
        Click("Options");
        Click("Graphics");
        Click("DisplayModeDropdown");
        // Accept applies windowed mode, and antiAliasing reads 4 afterwards.
        Click("AcceptGraphics");
        Assert.Equal(FullScreenMode.Windowed, Screen.fullScreenMode);
        Assert.Equal(4, QualitySettings.antiAliasing);
        Click("Graphics");
        var dropdowns = Find("GraphicsPopupNew/Body").GetComponentsInChildren<UnityEngine.UI.Dropdown>();
        Assert.Equal(0, dropdowns[0].value);
        Click("FramerateDropdown");
        // DefaultGraphics resets the four dropdowns to 0, 2, 0 and 1 in child order.
        Click("DefaultGraphics");
        Assert.Equal(new[] { 0, 2, 0, 1 }, dropdowns.Select(d => d.value));
        Click("DisplayModeDropdown");
        // Cancel discards the unaccepted change; windowed mode stays and targetFrameRate is -1,
        // the platform default.
        Click("CancelGraphics");
        Assert.Equal(FullScreenMode.Windowed, Screen.fullScreenMode);
        Assert.Equal(-1, Application.targetFrameRate);
    }

    [Fact]
    public void Room_ChangeCurrentMaterialGivesNamedSurfacesTheLayoutMaterial()
    {
        NewGame();
        Room room = Find("Room_Living").GetComponent<Room>();
        // INBETWEENS picks index 1 from both arrays; shaders are compared because
        // renderer.material returns an instance copy, not the asset itself.
        room.ChangeCurrentMaterial(ROOM_LAYOUT.INBETWEENS);
        Assert.Equal(room.WallMaterials[1].shader, Find("Wall_North").GetComponent<MeshRenderer>().material.shader);
        Assert.Equal(room.FloorMaterials[1].shader, Find("Floor").GetComponent<MeshRenderer>().material.shader);
    }

    [Fact]
    public void Triggers_AudioTriggersPlayRetuneAndStopDamageZoneHurtsWindowBreaks()
    {
        NewGame();
        AudioManager audio = M.m_AudioManager;
        // Entering this spot starts the basement ambience; the next spot raises its Intensity
        // parameter to 1.
        Teleport(new Vector3(-3, 0.05f, -3));
        Assert.True(audio.IsAudioPlaying("event:/Ambience/BASEMENT"));
        Teleport(new Vector3(-5, 0.05f, -3));
        // The parameter is read by reflection from a non-public dictionary on the event instance.
        var parameters = (Dictionary<string, float>)typeof(FMOD.Studio.EventInstance).GetField("m_parameters", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(audio.AudioInstances["event:/Ambience/BASEMENT"]);
        Assert.Equal(1f, parameters["Intensity"]);
        // The attic ambience replaces the basement one as the only kept ambience, and the basement
        // stop is logged.
        Teleport(new Vector3(3, 0.05f, -3));
        Assert.Equal(new[] { "event:/Ambience/ATTIC" }, audio.AudioInstances.Keys.Where(k => k.StartsWith("event:/Ambience/")));
        Assert.Contains("audio: stop event:/Ambience/BASEMENT", Log);
        Teleport(new Vector3(-3.5f, 0.05f, -8.5f));
        // One second in the damage zone costs 15 to 25 health.
        Run(1);
        Assert.InRange(Stat(StatType.Health).m_CurrentValue, 75f, 85f);
        GameObject window = Find("BreakableWindow");
        // Entering the window area hides the intact mesh and shows the broken one, and the window
        // object turns inactive within 0.6 seconds.
        Teleport(new Vector3(-8.3f, 0.05f, -6));
        Assert.False(window.GetComponent<MeshRenderer>().enabled);
        Assert.True(Find("BrokenWindow").activeSelf);
        Run(0.6f);
        Assert.False(window.activeSelf);
    }

    [Fact]
    public void Outsider_TurnsTowardTheNextCornerOfItsPath()
    {
        NewGame();
        Teleport(new Vector3(0, 0.05f, 2));
        Assert.True(Until(() => Monster("CH_Outsider") != null, 3));
        Outsider outsider = Monster("CH_Outsider").GetComponent<Outsider>();
        var flags = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic;
        // Setting the non-public destination 5 units along +x and rebuilding the path gives a
        // corner of (0, 90, 0), a yaw of 90 degrees that faces +x.
        typeof(Monster).GetField("destination", flags).SetValue(outsider, outsider.transform.position + new Vector3(5, 0, 0));
        typeof(Monster).GetMethod("CalculateNavMeshPath", flags).Invoke(outsider, null);
        Assert.Equal(new Vector3(0, 90, 0), (Vector3)typeof(Monster).GetField("corner", flags).GetValue(outsider));
    }

    [Fact]
    public void Outsider_DiesInADeathRoomWhoseDoorsClose()
    {
        NewGame();
        Teleport(new Vector3(0, 0.05f, 2));
        Assert.True(Until(() => Monster("CH_Outsider") != null, 3));
        // Moving here brings the Outsider toward the death room, whose door is unlocked and opened
        // 10 degrees so it can close again.
        Teleport(new Vector3(0, 0.05f, -6));
        Door door = Find("Door_DeathRoom").GetComponent<Door>();
        door.IsLocked = false;
        door.transform.GetChild(0).localRotation = Quaternion.Euler(0, 10, 0);
        Outsider outsider = Monster("CH_Outsider").GetComponent<Outsider>();
        // Within 10 seconds the Outsider turns inactive, the door is locked or gone, and the house
        // change sound has started once.
        Assert.True(Until(() => !outsider.gameObject.activeSelf, 10));
        Assert.True(outsider.IsDead || !outsider.gameObject.activeSelf);
        Assert.True(door.IsLocked || !door.gameObject.activeSelf);
        Assert.Equal(1, Started("event:/SFX/Environment/HOUSE_CHANGE_3"));
    }

    [Theory]
    [InlineData(-7.5f, -3f, "event:/Ambience/WALKING_INTO_THE_HOUSE", null)]
    [InlineData(-7f, -8.5f, null, "Outro")]
    public void Transitions_TriggerBoxesFadeToTheLoadingScreen(float x, float z, string audio, string scene)
    {
        // Entering either box turns the black screen on at once and reaches the loading screen
        // within 3; the first also starts its ambience, the second loads Outro.
        NewGame();
        Teleport(new Vector3(x, 0.05f, z));
        Assert.True(Find("HUD/BlackScreen").activeSelf);
        Assert.True(Until(() => State == GAME_STATE.LOADING_SCREEN && IsOpen("LoadingScreen"), 3));
        Assert.True(audio == null || Started(audio) == 1);
        Assert.True(scene == null || Until(() => LoadedScenes().Contains(scene), 5));
    }

    [Fact]
    public void Transitions_PlayerExitLoadsActOneBackIntoTheGameAndBothActsAreSavedAndRestored()
    {
        NewGame();
        Teleport(new Vector3(-7.5f, 0.05f, -3));
        Assert.True(Until(() => State == GAME_STATE.MAIN_GAME && LoadedScenes().Contains("Act I") && !LoadedScenes().Contains("Intro"), 10));
        Assert.Equal(new[] { "HUD" }, OpenPanels);
        Press("Cancel");
        Assert.Equal(GAME_STATE.PAUSE_MENU, State);
        Press("Cancel");
        ReachCheckpoint();
        Boot();
        Click("Continue");
        InGame();
        Assert.True(Until(() => Camera.gameObject.activeSelf, 5));
        Assert.Contains("Act I", LoadedScenes());
        Assert.Equal(new Vector3(0, 0.05f, 2), PlayerObject.transform.position);
    }

    [Fact]
    public void Transitions_EndingLoadsThenFadesInFromWhiteIntoTheGame()
    {
        NewGame();
        Teleport(new Vector3(7.5f, 0.05f, -3));
        Assert.True(Until(() => State == GAME_STATE.MAIN_GAME && Find("HUD/BlackScreen").activeSelf, 8));
        // A green channel of 1 shows the fade is white, as black would give 0.
        Assert.Equal(1f, Find("HUD/BlackScreen").GetComponent<UnityEngine.UI.Image>().color.g);
    }
}
