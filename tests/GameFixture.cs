// Test helper: boots the game as example/Program.cs does (the "Managers" scene of GameScenes) with
// fresh engine state and a fresh persistent data folder, and drives it: clicks, axes, frames.
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using PlayerComponents;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Base of every test: a booted game in the main menu, torn down afterwards.</summary>
public abstract class GameTest : IDisposable
{
    protected const float Frame = 1f / 60f;
    private const BindingFlags Any = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;

    private readonly string m_dataDir = Path.Combine(Path.GetTempPath(), "horror-tests-" + Guid.NewGuid().ToString("N"));
    private readonly TextWriter m_stdout = Console.Out;
    private StringWriter m_log;

    protected GameTest()
    {
        Directory.CreateDirectory(m_dataDir);
        Environment.SetEnvironmentVariable("XDG_DATA_HOME", m_dataDir);
        Boot();
    }

    /// <summary>Forgets the engine and the game's statics, then loads "Managers" and runs ten frames.</summary>
    protected void Boot()
    {
        EngineHost.Reset();
        Managers.Instance = null;
        SettingsDataUIManager.Instance = null;
        typeof(Singleton<ManagersBehaviour>).GetField("m_Instance", Any).SetValue(null, null);
        typeof(Singleton<ManagersBehaviour>).GetField("m_ShuttingDown", Any).SetValue(null, false);
        Type runtime = typeof(FMODUnity.RuntimeManager);
        ((System.Collections.IList)runtime.GetField("s_liveInstances", Any).GetValue(null)).Clear();
        ((System.Collections.IDictionary)runtime.GetField("s_buses", Any).GetValue(null)).Clear();
        NavMeshSourceTag.m_Meshes.Clear();
        NavMeshSourceTag.m_Terrains.Clear();
        Time.timeScale = 1;
        m_log = new StringWriter();
        Console.SetOut(TextWriter.Synchronized(m_log));
        GameScenes.RegisterAll();
        SceneManager.LoadScene("Managers");
        Frames(10);
    }

    public void Dispose()
    {
        Console.SetOut(m_stdout);
        EngineHost.Reset();
        Environment.SetEnvironmentVariable("XDG_DATA_HOME", null);
        foreach (string path in Directory.GetFileSystemEntries(m_dataDir, "*", SearchOption.AllDirectories))
        {
            File.SetAttributes(path, FileAttributes.Normal);
        }
        Directory.Delete(m_dataDir, true);
    }

    protected static Managers M => Managers.Instance;
    protected static GameManager GM => Managers.Instance.m_GameManager;
    protected static GAME_STATE State => (GAME_STATE)typeof(GameManager).GetField("currentGameState", Any).GetValue(GM);
    protected static string SaveFile => Path.Combine(Application.persistentDataPath, "Saved Games", "Save01.bin");
    protected string Log => m_log.ToString();

    /// <summary>How many times the audio stand-in started the event at this path.</summary>
    protected int Started(string path) => Log.Split('\n').Count(line => line.TrimEnd() == "audio: start " + path);

    protected static void Frames(int count)
    {
        for (int i = 0; i < count; i++)
        {
            EngineHost.RunFrame(Frame);
        }
    }

    /// <summary>Runs frames of 1/60 s for this many seconds, keeping pace with real time.</summary>
    protected static void Run(float seconds)
    {
        int frames = (int)Math.Round(seconds / Frame);
        Until(() => frames-- <= 0, float.MaxValue);
    }

    /// <summary>Runs frames of 1/60 s in pace with real time until the condition holds or the real-time timeout ends.</summary>
    protected static bool Until(Func<bool> condition, float timeout = 15)
    {
        var clock = Stopwatch.StartNew();
        for (int i = 1; !condition(); i++)
        {
            if (clock.Elapsed.TotalSeconds > timeout)
            {
                return false;
            }
            EngineHost.RunFrame(Frame);
            int ahead = (int)(i * Frame * 1000 - clock.ElapsedMilliseconds);
            if (ahead > 0)
            {
                Thread.Sleep(ahead);
            }
        }
        return true;
    }

    protected static Transform Canvas => ManagersBehaviour.Instance.transform.Find("Canvas");

    protected static bool IsOpen(string panel) => Canvas.Find(panel).gameObject.activeSelf;

    /// <summary>The open panels under the canvas, in order.</summary>
    protected static string[] OpenPanels => Canvas.Cast<Transform>().Where(t => t.gameObject.activeSelf).Select(t => t.name).ToArray();

    /// <summary>Clicks as the start's click command does.</summary>
    protected static void Click(string name)
    {
        Assert.True(Program.Click(name, Frames), "no active UI element " + name + "; open: " + string.Join(", ", OpenPanels));
    }

    protected static void Axis(string name, float value, int frames = 1)
    {
        Input.SetAxis(name, value);
        Frames(frames);
    }

    /// <summary>Holds an axis for some frames, then releases it and runs two frames.</summary>
    protected static void Press(string name, int frames = 2)
    {
        Axis(name, 1, frames);
        Axis(name, 0, 2);
    }

    /// <summary>The first object of the loaded scenes (inactive ones too) by name or path ending ("Parent/Name").</summary>
    protected static GameObject Find(string name)
    {
        for (int i = 0; i < SceneManager.sceneCount; i++)
        {
            foreach (GameObject root in SceneManager.GetSceneAt(i).GetRootGameObjects())
            {
                Transform match = root.GetComponentsInChildren<Transform>(true).FirstOrDefault(t => Program.PathOf(t).EndsWith("/" + name));
                if (match != null)
                {
                    return match.gameObject;
                }
            }
        }
        return null;
    }

    protected static GameObject PlayerObject => GameObject.FindGameObjectWithTag("Player");
    protected static Player Player => PlayerObject.GetComponent<PlayerBehaviour>().Player;
    protected static Transform Camera => PlayerObject.transform.GetChild(0);
    protected static Stat Stat(StatType type) => Player.Status.m_stats.First(s => s.m_StatType == type);

    /// <summary>Clicks Play and runs until the game is in MAIN_GAME with the HUD open in "Act 0".</summary>
    protected static void NewGame()
    {
        Click("Play");
        InGame();
    }

    /// <summary>Runs until the game is in MAIN_GAME with the player and the HUD.</summary>
    protected static void InGame()
    {
        Assert.True(Until(() => State == GAME_STATE.MAIN_GAME && PlayerObject != null && IsOpen("HUD") && GM.PlayerTransform != null), "the game did not start; open: " + string.Join(", ", OpenPanels));
        Frames(2);
    }

    /// <summary>Turns the player and its camera so the camera looks straight at the point, then runs two frames.</summary>
    protected static void LookAt(Vector3 point)
    {
        Vector3 to = point - Camera.position;
        float yaw = (float)(Math.Atan2(to.x, to.z) * 180 / Math.PI);
        float pitch = (float)(-Math.Atan2(to.y, Math.Sqrt(to.x * to.x + to.z * to.z)) * 180 / Math.PI);
        PlayerObject.transform.rotation = Quaternion.Euler(0, yaw, 0);
        Camera.localRotation = Quaternion.Euler(pitch, 0, 0);
        Frames(2);
    }

    /// <summary>Looks at the object and presses Interact.</summary>
    protected static void TakeObject(string name)
    {
        LookAt(Find(name).transform.position);
        Press("Interact");
    }

    /// <summary>Moves the player (a root object) to a position and runs until fixed steps have passed.</summary>
    protected static void Teleport(Vector3 position, int frames = 4)
    {
        PlayerObject.transform.position = position;
        Frames(frames);
    }

    /// <summary>The spawned monster whose prefab has this name.</summary>
    protected static GameObject Monster(string prefab) => M.m_MonsterManager.Monsters.FirstOrDefault(m => m != null && m.name == prefab + "(Clone)");

    /// <summary>Runs through the checkpoint trigger and waits until Save01 is written.</summary>
    protected static void ReachCheckpoint()
    {
        Teleport(Find("Checkpoint").transform.position - new Vector3(0, 1, 0));
        Assert.True(Until(() => GM.saveData.isSaved && File.Exists(SaveFile) && M.m_UIManager.IsSavedDataExist(), 10), "checkpoint not saved");
    }
}
