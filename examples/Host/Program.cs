/*
 * Runs the host. It starts a local game server under a per-process temporary folder, builds the
 * boot scene, and builds the main scene whenever a scene load is reported. It then reads commands
 * from standard input one per line until input ends or a line reads quit. Each command is applied
 * to live objects or the server, and a snapshot of the active object tree is compared with the
 * previous one to print what changed. server, main and jumpsSeen are shared between the command
 * handler and the printer.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.InteropServices;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Utage;

/// <summary>
/// The stand-in Unity player: starts the stand-in game server, builds the boot scene (and the main scene when it is
/// loaded), runs frames and takes commands on standard input, printing what each one changed.
/// </summary>
public static class Program
{
    [DllImport("user32.dll")]
    static extern void HostSetWindowTitle(string title);

    static StandInServer server;
    static MainScene main;
    /// <summary>
    /// Counts how many entries of the engine's JumpedLabels have already been printed, so each jump
    /// is reported once.
    /// </summary>
    static int jumpsSeen;

    public static void Main(string[] args)
    {
        // A run is a fresh install, as the stand-in server and PlayerPrefs start empty: no comment cache is left
        // from a run whose server handed out the same ids.
        Application.persistentDataPath = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "HLSunnyHost-" + Environment.ProcessId);
        // The server keeps its data inside the temporary folder, and that folder is deleted as a
        // whole on exit.
        server = new StandInServer(System.IO.Path.Combine(Application.persistentDataPath, "server")).Start();
        HostSetWindowTitle(Application.productName);
        // The main scene is rebuilt on every load. Its current page then gets a label named Scene1
        // with ten text commands, ids 1 to 10, that the text command can find.
        SceneManager.sceneLoaded += (scene, mode) =>
        {
            Console.WriteLine("scene: " + scene.name);
            main = MainScene.Create(server.BaseUrl);
            var texts = new List<AdvCommand>();
            for (int id = 1; id <= 10; id++)
            {
                texts.Add(new AdvCommandText(id));
            }
            main.Engine.Page.CurrentData.ScenarioLabelData = new AdvScenarioLabelData("Scene1", texts);
        };
        BootScene.Build(server.FilesUrl, false);
        // Half a second of frames runs first, so the boot scene acts before the first snapshot.
        HostPlayer.Run(0.5f);
        var before = Snapshot();
        // Against an empty map, every active object is printed once with a plus sign.
        Print(new Dictionary<string, string>(), before);
        string line;
        while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
        {
            try
            {
                // The split makes at most four parts, so the last part keeps its inner spaces.
                // "type Path big world now" gives Path and "big world now".
                Run(line.Trim().Split(' ', 4, StringSplitOptions.RemoveEmptyEntries));
            }
            catch (Exception ex)
            {
                Console.WriteLine("error: " + ex.Message);
            }
            var after = Snapshot();
            Print(before, after);
            before = after;
        }
        server.Stop();
        System.IO.Directory.Delete(Application.persistentDataPath, true);
    }

    static void Run(string[] c)
    {
        if (c.Length == 0)
        {
            return;
        }
        switch (c[0])
        {
            case "click":
                // Find only sees active objects. A toggle is flipped; otherwise the object must
                // hold a Button, which is clicked only while interactable.
                var go = Find(c[1]);
                var toggle = go.GetComponent<Toggle>();
                if (toggle != null)
                {
                    toggle.isOn = !toggle.isOn;
                }
                else if (go.GetComponent<Button>().interactable)
                {
                    go.GetComponent<Button>().onClick.Invoke();
                }
                else
                {
                    Console.WriteLine("not interactable: " + c[1]);
                }
                break;
            case "type":
                Find(c[1]).GetComponent<InputField>().text = string.Join(" ", c.Skip(2));
                break;
            case "text":
                int id = int.Parse(c[1]);
                var list = main.Engine.Page.CurrentData.ScenarioLabelData.CommandList;
                // The id is matched against each text command's Danmaku value. If no command in
                // the current label matches, a new text command with that id is run instead.
                main.Engine.RunCommand(list.OfType<AdvCommandText>().FirstOrDefault(t => t.Danmaku == id) ?? new AdvCommandText(id));
                break;
            case "command":
                var command = new AdvCommandSendMessageByName(c[1], c[2]);
                if (c.Length > 3)
                {
                    command[AdvColumnName.Arg3] = c[3];
                }
                main.Engine.RunCommand(command);
                break;
            case "comment":
                // The comment goes to the server under the current label. It returns before
                // running frames, so nothing changes until a later command advances time.
                server.AddComment(main.Engine.Page.CurrentData.ScenarioLabelData.ScenarioLabel,
                    new Utage.HL.AdvDanmu.DanmakuJsonData { ScenarioId = int.Parse(c[1]), Content = string.Join(" ", c.Skip(2)),
                        Time = (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds() });
                return;
            case "wait":
                // The invariant culture makes "0.25" parse with a dot whatever the machine's
                // locale is.
                HostPlayer.Run(float.Parse(c[1], CultureInfo.InvariantCulture));
                return;
            case "show":
                // Show prints the whole subtree, inactive objects included, and marks those that
                // are inactive.
                Show(Find(c[1]).transform, "");
                return;
            default:
                Console.WriteLine("commands: click PATH, type PATH TEXT, text ID, comment SCENE TEXT, command OBJECT METHOD [ARG3], wait SECONDS, show PATH, quit");
                return;
        }
        // Every command that reaches the end of the switch advances half a second of frames before
        // the snapshot.
        HostPlayer.Run(0.5f);
    }

    static GameObject Find(string path)
    {
        return GameObject.Find(path) ?? throw new ArgumentException("no active object " + path);
    }

    static string Describe(GameObject go)
    {
        // The text comes from the first of Text, TMP_Text or InputField present on the object. If
        // none is present, no quoted text is added.
        string text = go.GetComponent<Text>()?.text ?? go.GetComponent<TMP_Text>()?.text ?? go.GetComponent<InputField>()?.text;
        var selectable = go.GetComponent<Selectable>();
        var toggle = go.GetComponent<Toggle>();
        return (text != null ? " \"" + text + "\"" : "") + (selectable != null && !selectable.interactable ? " (locked)" : "")
            + (toggle != null ? (toggle.isOn ? " [on]" : " [off]") : "");
    }

    static void Show(Transform t, string indent)
    {
        Console.WriteLine(indent + t.name + (t.gameObject.activeSelf ? "" : " (inactive)") + Describe(t.gameObject));
        foreach (Transform child in t)
        {
            Show(child, indent + "  ");
        }
    }

    /// <summary>Every active object's path (#2, #3 for same-named siblings) with its text, lock and toggle state.</summary>
    static Dictionary<string, string> Snapshot()
    {
        var result = new Dictionary<string, string>();
        void Walk(Transform t, string parent)
        {
            string path = parent + "/" + t.name;
            // The first sibling named A keeps the path /A. The second finds /A taken and becomes
            // /A#2, and the third tries /A#2 and becomes /A#3.
            for (int n = 2; result.ContainsKey(path); n++)
            {
                path = parent + "/" + t.name + "#" + n; // same-named siblings, such as comments or list items
            }
            result[path] = Describe(t.gameObject);
            foreach (Transform child in t)
            {
                // An inactive child is skipped together with its whole subtree.
                if (child.gameObject.activeSelf)
                {
                    Walk(child, path);
                }
            }
        }
        // Roots that were destroyed, are inactive or are named Prefabs are left out of the
        // snapshot.
        foreach (var root in Build.Roots.Where(r => r != null && r.activeSelf && r.name != "Prefabs"))
        {
            Walk(root.transform, "");
        }
        return result;
    }

    static void Print(Dictionary<string, string> before, Dictionary<string, string> after)
    {
        // New and changed paths print with a plus sign and their current description, and paths
        // that disappeared print with a minus sign.
        foreach (var pair in after.Where(p => !before.TryGetValue(p.Key, out var old) || old != p.Value))
        {
            Console.WriteLine("+ " + pair.Key + pair.Value);
        }
        foreach (var key in before.Keys.Where(k => !after.ContainsKey(k)))
        {
            Console.WriteLine("- " + key);
        }
        // main stays null until the first scene load, so no jumps print before then.
        var jumps = main?.Engine.JumpedLabels;
        for (; jumps != null && jumpsSeen < jumps.Count; jumpsSeen++)
        {
            Console.WriteLine("jump: " + jumps[jumpsSeen]);
        }
    }
}
