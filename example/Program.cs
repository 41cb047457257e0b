// The start: does the engine's part of loading the scenes and running frames, driven by typed
// commands (click, axis, key, wait, show, quit) read from standard input.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using PlayerComponents;

public static class Program
{
    private const float FrameTime = 1f / 60f;

    private static readonly BlockingCollection<string> s_lines = new BlockingCollection<string>();
    private static readonly Stopwatch s_clock = Stopwatch.StartNew();
    private static long s_frames;

    /// <summary>The material value `show` prints for each image effect.</summary>
    private static readonly Dictionary<string, string> s_effectValues = new Dictionary<string, string>
    {
        { "PlayerDamageEffect", "_DamageMultiplier" }, { "BrightnessFilter", "_Brightness" }, { "DepthOfFieldEffect", "_FocusDistance" },
        { "GameBoyFilter", "_0Filter" }, { "PixelatedEffect", "_XResolution" }, { "StaticDistortion", "_Distance" }
    };

    public static void Main()
    {
        GameScenes.RegisterAll();
        SceneManager.LoadScene("Managers");

        // Lines are read on their own thread, so frames keep running while the user types.
        var reader = new Thread(() =>
        {
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                s_lines.Add(line);
            }
            s_lines.CompleteAdding();
        });
        reader.IsBackground = true;
        reader.Start();

        // A few frames first, so the managers wake and the main menu is up before any command.
        RunFrames(10);
        while (!EngineHost.QuitRequested)
        {
            if (s_lines.TryTake(out string line))
            {
                Execute(line.Trim());
            }
            else if (s_lines.IsCompleted)
            {
                break;
            }
            else
            {
                RunFrames(1);
            }
        }
    }

    /// <summary>Runs frames of 1/60 s, sleeping to keep them at 60 a second of real time.</summary>
    private static void RunFrames(int count)
    {
        for (int i = 0; i < count && !EngineHost.QuitRequested; i++)
        {
            EngineHost.RunFrame(FrameTime);
            s_frames++;
            double ahead = s_frames * FrameTime * 1000 - s_clock.Elapsed.TotalMilliseconds;
            if (ahead > 0)
            {
                Thread.Sleep((int)ahead);
            }
        }
    }

    private static void Execute(string line)
    {
        if (line.Length == 0 || line.StartsWith("#"))
        {
            return;
        }
        Console.WriteLine("> " + line);
        string[] words = line.Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
        string argument = words.Length > 1 ? words[1].Trim() : "";
        try
        {
            switch (words[0])
            {
                case "click":
                    if (!Click(argument, RunFrames))
                    {
                        Console.WriteLine("no active UI element \"" + argument + "\"");
                    }
                    break;
                case "axis":
                    int split = argument.LastIndexOf(' ');
                    Input.SetAxis(argument.Substring(0, split), float.Parse(argument.Substring(split + 1), CultureInfo.InvariantCulture));
                    RunFrames(1);
                    break;
                case "key":
                    Input.PressKey(Enum.Parse<KeyCode>(argument, true));
                    RunFrames(1);
                    break;
                case "wait":
                    RunFrames((int)Math.Round(float.Parse(argument, CultureInfo.InvariantCulture) / FrameTime));
                    break;
                case "show":
                    Show();
                    break;
                case "quit":
                    Application.Quit();
                    break;
                default:
                    Console.WriteLine("unknown command; use click NAME, axis NAME VALUE, key KEYCODE, wait SECONDS, show or quit");
                    break;
            }
        }
        catch (Exception e) when (e is FormatException || e is ArgumentException || e is IndexOutOfRangeException)
        {
            Console.WriteLine("bad command: " + e.Message);
        }
    }

    private static Transform Canvas()
    {
        var managers = (ManagersBehaviour)UnityEngine.Object.FindObjectOfType(typeof(ManagersBehaviour));
        return managers == null ? null : managers.transform.Find("Canvas");
    }

    /// <summary>
    /// The active elements under the canvas whose name, or path ending ("Parent/Name"), matches.
    /// </summary>
    private static IEnumerable<Transform> Elements(Transform parent, string path)
    {
        foreach (Transform child in parent)
        {
            if (!child.gameObject.activeInHierarchy)
            {
                continue;
            }
            if (PathOf(child).EndsWith("/" + path))
            {
                yield return child;
            }
            foreach (Transform match in Elements(child, path))
            {
                yield return match;
            }
        }
    }

    public static string PathOf(Transform transform)
    {
        return transform.parent == null ? "/" + transform.name : PathOf(transform.parent) + "/" + transform.name;
    }

    /// <summary>
    /// As the engine's event system does on a mouse click: pointer enter, down, up (choosing the
    /// next option of a Dropdown), then exit, on the element's enabled handlers, with a frame
    /// between each; false when no active element under the canvas has that name (or path ending
    /// "Parent/Name"). No code listens to Button.onClick, so it is not raised.
    /// </summary>
    public static bool Click(string name, Action<int> runFrames)
    {
        Transform canvas = Canvas();
        Transform element = canvas == null ? null : Elements(canvas, name).FirstOrDefault();
        if (element == null)
        {
            return false;
        }
        var data = new PointerEventData(null);
        Send<IPointerEnterHandler>(element, handler => handler.OnPointerEnter(data), runFrames);
        Send<IPointerDownHandler>(element, handler => handler.OnPointerDown(data), runFrames);
        Send<IPointerUpHandler>(element, handler => handler.OnPointerUp(data), runFrames);
        Dropdown dropdown = element.GetComponent<Dropdown>();
        if (dropdown != null && dropdown.isActiveAndEnabled)
        {
            // The value is kept within the options, so past the last one it wraps to the first.
            int previous = dropdown.value;
            dropdown.value = previous + 1;
            if (dropdown.value == previous)
            {
                dropdown.value = 0;
            }
        }
        runFrames(1);
        Send<IPointerExitHandler>(element, handler => handler.OnPointerExit(data), runFrames);
        return true;
    }

    private static void Send<T>(Transform element, Action<T> call, Action<int> runFrames)
    {
        foreach (UnityEngine.Component component in element.GetComponents<UnityEngine.Component>())
        {
            if (component is T handler && (!(component is Behaviour behaviour) || behaviour.isActiveAndEnabled))
            {
                call(handler);
            }
        }
        runFrames(1);
    }

    /// <summary>
    /// Prints the open panels under the canvas with their texts, then the player's position and
    /// the target its camera looks at.
    /// </summary>
    private static void Show()
    {
        Transform canvas = Canvas();
        if (canvas != null)
        {
            foreach (Transform panel in canvas)
            {
                if (!panel.gameObject.activeSelf)
                {
                    continue;
                }
                var texts = panel.GetComponentsInChildren<Text>().Where(text => !string.IsNullOrEmpty(text.text)).Select(text => "\"" + text.text + "\"");
                Console.WriteLine("panel " + panel.name + ": " + string.Join(", ", texts));
            }
        }
        GameObject player = GameObject.FindGameObjectWithTag("Player");
        if (player == null)
        {
            Console.WriteLine("player: none");
            ShowMonsters();
            ShowEffects();
            return;
        }
        Vector3 position = player.transform.position;
        CameraController camera = (CameraController)typeof(Player).GetField("m_cameraController", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(player.GetComponent<PlayerBehaviour>().Player);
        Transform target = camera.m_TargetTransform;
        Stat health = player.GetComponent<PlayerBehaviour>().Player.Status.m_stats.First(stat => stat.m_StatType == StatType.Health);
        Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "player: position ({0:0.00}, {1:0.00}, {2:0.00}), facing {3:0}°, looking at {4}, health {5:0.#}",
            position.x, position.y, position.z, player.transform.eulerAngles.y, target == null ? "nothing" : target.name, health.m_CurrentValue));
        ShowMonsters();
        ShowEffects();
    }

    /// <summary>
    /// The monsters the manager spawned: position, the ghost's alpha, the footprints left.
    /// </summary>
    private static void ShowMonsters()
    {
        foreach (GameObject monster in Managers.Instance.m_MonsterManager.Monsters.Where(monster => monster != null))
        {
            Vector3 at = monster.transform.position;
            MonsterFade fade = monster.GetComponentInChildren<MonsterFade>(true);
            FootprintMonster footprints = monster.GetComponent<FootprintMonster>();
            Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "monster {0}: {1}, at ({2:0.00}, {3:0.00}, {4:0.00}){5}{6}{7}", monster.name,
                monster.activeSelf ? "active" : "inactive", at.x, at.y, at.z,
                fade == null ? "" : string.Format(CultureInfo.InvariantCulture, ", alpha {0:0.00}", fade.monsterMaterials[0].color.a),
                footprints == null ? "" : ", footprints " + footprints.footprintList.Count,
                monster.GetComponent<Soldier>() != null && monster.GetComponent<Animator>().GetBool("Aim") ? ", aiming" : ""));
        }
    }

    /// <summary>
    /// The values each image effect of an active camera last passed to its material, then the
    /// props that move on their own (emission, tornado, window, navigation sources).
    /// </summary>
    private static void ShowEffects()
    {
        var values = new List<string>();
        foreach (Camera camera in UnityEngine.Object.FindObjectsOfType<Camera>().Where(camera => camera.isActiveAndEnabled))
        {
            foreach (MonoBehaviour effect in camera.GetComponents<MonoBehaviour>())
            {
                FieldInfo field = effect.GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic).FirstOrDefault(info => info.FieldType == typeof(Material));
                var material = field == null ? null : (Material)field.GetValue(effect);
                if (material != null)
                {
                    string name = s_effectValues[effect.GetType().Name];
                    values.Add(effect.GetType().Name + " " + name + "=" + material.GetFloat(name).ToString("0.###", CultureInfo.InvariantCulture));
                }
            }
        }
        Console.WriteLine("effects: " + string.Join(", ", values));
        Console.WriteLine("scenes: " + string.Join(", ", Enumerable.Range(0, SceneManager.sceneCount).Select(i => SceneManager.GetSceneAt(i).name)));
        var lamp = UnityEngine.Object.FindObjectOfType<EmissiveOscillator>();
        var tornado = UnityEngine.Object.FindObjectOfType<RotateBugTornado>();
        if (tornado == null)
        {
            return;
        }
        Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "props: lamp emission {0}, tornado turned {1:0}°, window {2}, navmesh sources {3} meshes {4} terrains",
            lamp == null ? "off" : lamp.GetComponent<MeshRenderer>().material.GetColor("_Emission").r.ToString("0.00", CultureInfo.InvariantCulture),
            tornado.transform.eulerAngles.y, UnityEngine.Object.FindObjectOfType<BreakableWindow>() == null ? "gone" : "whole",
            NavMeshSourceTag.m_Meshes.Count, NavMeshSourceTag.m_Terrains.Count));
    }
}
