// One short test for each thing the game offers, driven as the start drives the game.
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Every test starts from the GameTest constructor: a new temporary data folder, reset engine and
/// game statics, and the main menu after ten frames. xUnit makes a new instance for each test, and
/// Dispose tears it down.
/// </summary>
public class JobTests : GameTest
{
    [Fact]
    public void Start_ShowsMainMenuWithMusicAndDefaults()
    {
        // OpenPanels lists the canvas's active direct children in order, so this checks that the
        // main menu is the only open panel, not just that it is open.
        Assert.Equal(new[] { "MainMenu" }, OpenPanels);
        // Started counts "audio: start" lines in the captured console log, so exactly 1 means the
        // menu music started once during the ten boot frames.
        Assert.Equal(1, Started("event:/Music/MAIN_MENU"));
        // Find also searches inactive objects, so it returns the Continue button while it is
        // hidden. The data folder starts empty here.
        Assert.False(Find("Continue").activeSelf);
        Assert.True(SettingsDataUIManager.Instance.IsHeadBobbing);
        Assert.Equal(4f, SettingsDataUIManager.Instance.MouseSensitivity);
        Assert.Equal(FullScreenMode.ExclusiveFullScreen, Screen.fullScreenMode);
    }

    [Fact]
    public void NewGame_LoadsTheLevelAndOpensHud()
    {
        // The loading screen must show at some frame before InGame waits for the level. Until uses
        // its default 15 s real-time timeout.
        Click("Play");
        Assert.True(Until(() => IsOpen("LoadingScreen")));
        // InGame asserts the state, the player, the open HUD and PlayerTransform, then runs two
        // more frames.
        InGame();
        Assert.Equal(new[] { "HUD" }, OpenPanels);
        Assert.Equal(GAME_STATE.MAIN_GAME, State);
        Assert.Equal("Act 0", PlayerObject.scene.name);
        Assert.Equal(1, Started("event:/SFX/Menu/NEW_GAME"));
    }

    [Fact]
    public void MoveAndLook_WalksTurnsAndPlaysWoodFootsteps()
    {
        NewGame();
        Vector3 start = PlayerObject.transform.position;
        // Sixty frames of 1/60 s is one simulated second, so the 1.5 to 2.5 range accepts about 2
        // units per second of forward movement. The next line releases the axis for one frame.
        Axis("Vertical", 1, 60);
        Axis("Vertical", 0);
        Assert.InRange(PlayerObject.transform.position.z - start.z, 1.5f, 2.5f);
        Assert.True(Started("event:/SFX/Player/Footsteps/FOOTSTEP_WOOD") > 0);
        Axis("Mouse X", 1, 5);
        Axis("Mouse X", 0);
        // Five frames of Mouse X at 1 must turn the player between 10 and 30 degrees of yaw.
        Assert.InRange(PlayerObject.transform.eulerAngles.y, 10f, 30f);
    }

    [Fact]
    public void Note_OpensNoteViewWithTextAndCloses()
    {
        NewGame();
        // TakeObject aims the camera with LookAt, then holds Interact for two frames and releases
        // it for two.
        TakeObject("Note");
        Assert.Equal(GAME_STATE.NOTE_VIEW, State);
        Assert.True(IsOpen("NoteView"));
        Assert.Equal("Placeholder note 1", Canvas.Find("NoteView/Title/Text").GetComponent<Text>().text);
        Assert.Equal("Placeholder text for note 1.", Canvas.Find("NoteView/Body/Text").GetComponent<Text>().text);
        Assert.Equal("Note(Clone)", Canvas.Find("NoteView/NoteRender").GetChild(0).name);
        Click("Close");
        Assert.Equal(GAME_STATE.MAIN_GAME, State);
        Assert.True(IsOpen("HUD"));
    }

    [Fact]
    public void KeysAndDoors_KeyUnlocksTheDoorWhichSwings()
    {
        NewGame();
        // The door and the handle position are taken before anything moves. The handle is read
        // before the door can swing.
        Door door = Find("Door_Locked").GetComponent<Door>();
        Vector3 handle = Find("Handle").transform.position;
        TakeObject("Key");
        Assert.Contains(GameScenes.DoorKeyID, GM.Keys);
        Assert.False(Find("Key").activeSelf);
        Assert.True(Find("ItemPopup").activeSelf);
        Teleport(new Vector3(0, 0.05f, -2.5f));
        LookAt(handle);
        Press("Interact");
        Assert.False(door.IsLocked);
        Assert.Empty(GM.Keys);
        // Interact is held across the whole Mouse Y movement (20 for 40 frames) and released last,
        // so the drag lasts the full turn.
        Axis("Interact", 1);
        Axis("Mouse Y", 20, 40);
        Axis("Mouse Y", 0);
        Axis("Interact", 0);
        Assert.False(door.IsClosed);
    }

    [Fact]
    public void Flashlight_PickedUpAndToggled()
    {
        NewGame();
        // Find matches path endings, so "Interactables/Flashlight" picks the pickup rather than
        // the "Flashlight" light under the camera.
        TakeObject("Interactables/Flashlight");
        Assert.True(GM.PlayerHasFlashlight);
        Light light = Camera.Find("Flashlight").GetComponent<Light>();
        Assert.True(light.gameObject.activeSelf);
        // The flashlight is compared with its own earlier state, so the test holds whichever state
        // it starts in.
        bool before = light.enabled;
        Press("Flashlight");
        Assert.NotEqual(before, light.enabled);
    }

    [Fact]
    public void Checkpoint_SavesAndOffersRestart()
    {
        NewGame();
        TakeObject("Key");
        // ReachCheckpoint puts the player one unit below the checkpoint. It then waits up to 10 s
        // for the saved flag, the Save01 file and the UI's save check.
        ReachCheckpoint();

        Assert.True(Find("CheckpointPopup").activeSelf);
        Assert.True(Find("RestartFromCheckpoint").activeSelf);
        Assert.Contains(GameScenes.DoorKeyID, GM.saveData.Keys);
        Assert.Contains("Act 0", GM.saveData.ActiveSceneNames);
    }

    [Fact]
    public void Continue_RestoresTheCheckpoint()
    {
        NewGame();
        TakeObject("Key");
        ReachCheckpoint();
        // Boot resets the engine and the game's statics but keeps XDG_DATA_HOME and the data
        // folder, so the save file survives as it would across a restart.
        Boot();
        Assert.True(Find("Continue").activeSelf);
        Click("Continue");
        InGame();
        // The camera can turn on some frames after InGame's conditions hold, so this waits for it
        // separately, up to 5 s.
        Assert.True(Until(() => Camera.gameObject.activeSelf, 5));
        Assert.Equal(new[] { GameScenes.DoorKeyID }, GM.Keys);
        Assert.Equal(new Vector3(0, 0.05f, 2), PlayerObject.transform.position);
        Assert.False(Find("Key").activeSelf);
    }

    [Fact]
    public void Pause_StopsTimeAndResumes()
    {
        NewGame();
        Press("Cancel");
        Assert.Equal(GAME_STATE.PAUSE_MENU, State);
        Assert.True(IsOpen("PauseMenu"));
        Assert.Equal(0f, Time.timeScale);
        Assert.True((bool)typeof(FMOD.Studio.Bus).GetField("m_paused", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(M.m_AudioManager.otherMusicBus));
        Click("Resume");
        Assert.Equal(GAME_STATE.MAIN_GAME, State);
        // Time.timeScale is also reset to 1 by Boot, so a test that ends while paused does not
        // slow the next one.
        Assert.Equal(1f, Time.timeScale);
        Assert.True(IsOpen("HUD"));
    }

    [Fact]
    public void Options_AcceptWritesAndAppliesGameplaySettings()
    {
        // Options is reached straight from the main menu, without starting a game.
        Click("Options");
        Click("Gameplay");
        Assert.True(IsOpen("GameplaySettingsPopup"));
        Click("HeadBobbing");
        Click("Accept");
        Assert.False(SettingsDataUIManager.Instance.IsHeadBobbing);
        Assert.Equal(new[] { "Options" }, OpenPanels);
        string file = Path.Combine(Application.persistentDataPath, UISaveSystem.SAVE_FOLDER_NAME, UISaveSystem.FILE_NAME + ".bin");
        // The settings file is read as text, so this only checks that the toggle's name appears
        // somewhere in the written bytes.
        Assert.Contains("HeadBobbingToggle", File.ReadAllText(file));
    }

    [Fact]
    public void Credits_LoadsTheOutro()
    {
        Click("Credits");
        // Both the loading panel and the LOADING_SCREEN state must hold within 3 s of real time.
        Assert.True(Until(() => IsOpen("LoadingScreen") && State == GAME_STATE.LOADING_SCREEN, 3));
        Assert.True(Until(() => LoadedScenes().Contains("Outro")));
        Assert.Empty(M.m_AudioManager.AudioInstances);
    }

    [Fact]
    public void Exit_ConfirmYesQuits()
    {
        Click("Exit");
        Assert.True(IsOpen("ConfirmExit"));
        Click("ConfirmYes");
        // The quit request is recorded by EngineHost instead of ending the test process.
        Assert.True(EngineHost.QuitRequested);
    }

    [Fact]
    public void Death_OpensDeathScreenAndLoadGameRestarts()
    {
        NewGame();
        // The checkpoint is saved first, so LoadGame on the death screen has a save to load.
        ReachCheckpoint();
        // 150 damage is more than the 100 health that the final assertion expects back after
        // loading.
        Player.Status.TakeDamage(150);
        Frames(2);
        Assert.Equal(GAME_STATE.GAME_OVER, State);
        Assert.True(IsOpen("DeathScreen"));
        Assert.Equal(1, Started("event:/SFX/Player/Action/DYING"));
        Click("LoadGame");
        InGame();
        Assert.True(Until(() => Camera.gameObject.activeSelf, 10));
        Assert.Equal(100f, Stat(StatType.Health).m_CurrentValue);
    }

    [Fact]
    public void TriggerObjects_RunTheirComponentsOnce()
    {
        NewGame();
        Teleport(new Vector3(-3, 0.05f, -6));
        Assert.True(Until(() => Monster("CH_OldLady") != null && LoadedScenes().Contains("MainRoomBig"), 5));
        Assert.True(Find("Lamp").activeSelf);
        Assert.Equal(LIGHTSWITCHOPTIONS.OFF, GM.LightSwitchStatus);
        Assert.Equal(1, Started("event:/Ambience/GHOST_TOILET"));
        var trigger = Find("Trigger_OldLady").GetComponent<InteractableObjectBehaviour>();
        // The trigger must be marked used and deactivated, so it cannot fire a second time.
        Assert.True(trigger.IsUsed);
        Assert.False(trigger.gameObject.activeSelf);
    }

    [Fact]
    public void Outsider_SpawnsSeesThePlayerChasesAndHurts()
    {
        NewGame();
        Teleport(new Vector3(0, 0.05f, 2));
        Assert.True(Until(() => Monster("CH_Outsider") != null, 3));
        Vector3 spawn = Monster("CH_Outsider").transform.position;
        Assert.True(Until(() => Stat(StatType.Health).m_CurrentValue < 100, 10));
        Assert.Equal(1, Started("event:/Ambience/OUTSIDER_CHASING"));
        Assert.True(Monster("CH_Outsider").transform.Find("Icons/IconChasing").gameObject.activeSelf);
        // A move of more than 3 units from the spawn point shows the monster actually chased the
        // player.
        Assert.True(Vector3.Distance(spawn, Monster("CH_Outsider").transform.position) > 3);
    }

    [Fact]
    public void Soldier_ChasesAimsAndShootsOnTheAnimationEvent()
    {
        NewGame();
        Teleport(new Vector3(3, 0.05f, -8.5f));
        Assert.True(Until(() => Monster("CH_Soldier") != null, 3));
        Soldier soldier = Monster("CH_Soldier").GetComponent<Soldier>();
        Assert.True(Until(() => soldier.GetComponent<Animator>().GetBool("Aim"), 10));
        Assert.True(Vector3.Distance(soldier.transform.position, PlayerObject.transform.position) <= 4);
        soldier.damageAmount = 0;
        // ReadyToShoot is private and is invoked by reflection in place of the animation event.
        typeof(Soldier).GetMethod("ReadyToShoot", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(soldier, null);
        // Run(1.5f) rounds to 90 frames, paced with real time.
        Run(1.5f);
        Assert.True(Started("event:/SFX/Monsters/Soldier/GUNSHOT_3") > 0);
        Assert.True(Stat(StatType.Health).m_CurrentValue <= 90);
    }

    [Fact]
    public void FootprintMonster_MovesWhileUnseenAndFreezesWhenSeen()
    {
        NewGame();
        Teleport(new Vector3(3, 0.05f, -6));
        Assert.True(Until(() => Monster("CH_FootprintMonster") != null, 3));
        var monster = Monster("CH_FootprintMonster").GetComponent<FootprintMonster>();
        // Turning the player 180 degrees points the camera away, so the monster is unseen while it
        // moves.
        PlayerObject.transform.rotation = Quaternion.Euler(0, 180, 0);
        Vector3 start = monster.transform.position;
        Run(2);
        Assert.True(Vector3.Distance(start, monster.transform.position) > 1);
        Assert.InRange(monster.footprintList.Count, 1, 12);
        Assert.Equal(1, Started("event:/Music/FOOTPRINT_MONSTER"));
        // The camera aims one unit above the monster's origin.
        LookAt(monster.transform.position + Vector3.up);
        Vector3 seen = monster.transform.position;
        Run(0.5f);
        // Exact equality: the monster must not move at all during the 30 frames after it is seen.
        Assert.Equal(seen, monster.transform.position);
    }

    [Fact]
    public void Ghosts_FadeWithDistanceAndVanishNearby()
    {
        NewGame();
        Teleport(new Vector3(-3, 0.05f, -6));
        Assert.True(Until(() => Monster("CH_OldLady") != null, 3));
        GameObject lady = Monster("CH_OldLady");
        Material material = lady.GetComponentInChildren<MonsterFade>().monsterMaterials[0];
        Teleport(new Vector3(-4, 0.05f, -6));
        // Alpha is compared to two decimal places.
        Assert.Equal(0.3f, material.color.a, 2);
        Teleport(new Vector3(-5.5f, 0.05f, -6));
        Assert.False(lady.activeSelf);
        Assert.Equal(1, Started("event:/SFX/Monsters/Ghost Lady/FADING_AWAY"));
    }

    [Fact]
    public void SceneTransitions_EndingFadesToWhiteAndLoads()
    {
        NewGame();
        Teleport(new Vector3(7.5f, 0.05f, -3));
        Image screen = Find("HUD/BlackScreen").GetComponent<Image>();
        Assert.Equal(Color.white.r, screen.color.r);
        // This is checked through the != operator rather than Assert.Null, so any equality the
        // object type defines applies.
        Assert.False(PlayerObject != null);
        Assert.True(Until(() => State == GAME_STATE.LOADING_SCREEN, 3));
        Assert.Equal(1, Started("event:/Ambience/CORNFIELD"));
        Assert.True(Until(() => LoadedScenes().Contains("MainRoomBig"), 5));
    }

    [Fact]
    public void CameraEffects_FollowHealthBrightnessAndLookDistance()
    {
        NewGame();
        Press("Cancel");
        Click("Options");
        Click("Graphics");
        // Pieces8 is a child of the brightness slider.
        Click("BrightnessKSlider/Pieces8");
        Click("AcceptGraphics");
        BrightnessFilter brightness = Camera.GetComponent<BrightnessFilter>();
        Assert.Equal(0.16f, brightness.Brightness, 3);
        // With brightness 0.16, contrast is 1 + 0.16 × 1.99 = 1.3184.
        Assert.Equal(1 + 0.16f * 1.99f, brightness.Contrast, 3);
        // The first Cancel leaves the options, and the second leaves the pause menu.
        Press("Cancel");
        Press("Cancel");
        Assert.Equal(GAME_STATE.MAIN_GAME, State);
        Player.Status.TakeDamage(25);
        Frames(2);
        PlayerDamageEffect damage = Camera.GetComponent<PlayerDamageEffect>();
        Assert.Equal(0.25f, damage.DamageAmount, 3);
        // 25 damage from 100 health gives 0.25, and the shader magnitude is 0.25 × 0.3 = 0.075.
        Assert.Equal(0.25f * 0.3f, Material(damage, "PDMaterial").GetFloat("_Magnitude"), 3);
        DepthOfFieldEffect focus = Camera.GetComponent<DepthOfFieldEffect>();
        Run(2);
        Assert.InRange(focus.FocusDistance, 4.9f, 6f);
        Assert.Equal(focus.FocusDistance, Material(focus, "m_depthOfFieldMaterial").GetFloat("_FocusDistance"), 3);
        Transform tornado = Find("BugTornado").transform;
        float yaw = tornado.eulerAngles.y;
        Frames(30);
        // Thirty frames is 0.5 s, so the tornado must turn 90 degrees per second. The modulo
        // handles wrapping: a yaw of 330 expects 15.
        Assert.Equal((yaw + 45) % 360, tornado.eulerAngles.y, 1);
        Find("Lamp").SetActive(true);
        // One frame lets the newly active lamp start before its material is read.
        Frames(1);
        Material lamp = Material(Find("Lamp").GetComponent<EmissiveOscillator>(), "emissiveMaterial");
        Color first = lamp.GetColor("_Emission");
        Frames(20);
        Assert.NotEqual(first, lamp.GetColor("_Emission"));
    }

    [Fact]
    public void RoomsAndNavigationSources_SwitchLayoutCollectAndSpawnTile()
    {
        NewGame();
        Room room = Find("Room_Living").GetComponent<Room>();
        room.ChangeLayout(ROOM_LAYOUT.TWENTIES);
        // The TWENTIES layout must leave only the third of the room's three layouts active.
        Assert.Equal(new[] { false, false, true }, room.Layouts.Select(l => l.activeSelf));
        var sources = new System.Collections.Generic.List<UnityEngine.AI.NavMeshBuildSource>();
        NavMeshSourceTag.Collect(ref sources);
        Assert.Equal(2, sources.Count);
        Input.PressKey(KeyCode.T);
        Frames(1);
        NavMeshSourceTag.Collect(ref sources);
        // Pressing T adds one navigation source, and the new mesh is expected at (20, -1, 30).
        Assert.Equal(3, sources.Count);
        Assert.Equal(new Vector3(20, -1, 30), NavMeshSourceTag.m_Meshes.Last().transform.position);
    }

    /// <summary>
    /// Gives the names of the loaded scenes in load order, as SceneManager keeps them.
    /// </summary>
    private static string[] LoadedScenes() => Enumerable.Range(0, UnityEngine.SceneManagement.SceneManager.sceneCount).Select(i => UnityEngine.SceneManagement.SceneManager.GetSceneAt(i).name).ToArray();

    /// <summary>
    /// Reads a private instance field by name. A misspelt name makes GetField return null, and the
    /// call then throws NullReferenceException.
    /// </summary>
    private static Material Material(object effect, string field) => (Material)effect.GetType().GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(effect);
}
