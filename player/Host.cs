using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

// The engine's part: registers the game's scenes and prefabs, runs frames and carries out the typed commands.
public static class Host
{
    // Frames run after every command, so that what it started shows.
    public const int FramesAfterCommand = 5;

    public static string PlayerFolder
    {
        get
        {
            var meta = typeof(Host).Assembly.GetCustomAttributes<AssemblyMetadataAttribute>().First(a => a.Key == "PlayerFolder");
            return meta.Value;
        }
    }

    // Boots the game with its data kept in dataFolder; the first frames load the boot scene (build index 0).
    public static void Start(string dataFolder)
    {
        StandIn.Reset();
        StandIn.DataFolder = dataFolder;
        Scenes.Register();
        StandInPlatform.MapHost(Scenes.ContentHost, Path.Combine(AppContext.BaseDirectory, "content", Scenes.ContentHost));
        Frames(FramesAfterCommand);
    }

    public static void Frames(int count)
    {
        for (int i = 0; i < count; i++)
        {
            StandIn.Step();
        }
    }

    public static string Command(string line)
    {
        string[] parts = line.Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
        string arg = parts.Length > 1 ? parts[1].Trim() : "";
        string output = "";
        switch (parts[0])
        {
            case "wait":
                StandIn.Run(float.Parse(arg, CultureInfo.InvariantCulture));
                break;
            case "press":
                output = Press(arg);
                break;
            case "tap":
                StandIn.Tap(arg);
                break;
            case "hold":
                StandIn.Hold(arg);
                break;
            case "release":
                StandIn.Release(arg);
                break;
            case "key":
                StandIn.Key((KeyCode)Enum.Parse(typeof(KeyCode), arg, true));
                break;
            case "tilt":
                StandIn.Tilt(float.Parse(arg, CultureInfo.InvariantCulture));
                break;
            case "pause":
                // the app goes to the background ("pause on") and comes back ("pause off"), as when a link opens elsewhere
                StandIn.Pause(arg != "off");
                break;
            case "screen":
                output = Screen();
                break;
            default:
                throw new ArgumentException("unknown command: " + parts[0]);
        }
        Frames(FramesAfterCommand);
        return output;
    }

    // Taps the scene's active button whose action is Class.Method (a GameButton or the game's Button with that control and
    // method name); where none is active, nothing changes, as on a phone.
    public static string Press(string classAndMethod)
    {
        int dot = classAndMethod.LastIndexOf('.');
        if (dot <= 0)
        {
            throw new ArgumentException("press Class.Method");
        }
        string className = classAndMethod.Substring(0, dot);
        string method = classAndMethod.Substring(dot + 1);
        var buttons = UnityEngine.Object.FindObjectsOfType<GameButton>().Select(b => (b.gameObject, b.control, b.methodName))
            .Concat(UnityEngine.Object.FindObjectsOfType<Button>().Select(b => (b.gameObject, b.control, b.methodName)));
        foreach (var (button, control, action) in buttons)
        {
            if (control != null && action == method && IsA(control.GetType(), className))
            {
                StandIn.Tap(button);
                return "";
            }
        }
        return "no active button for " + classAndMethod + "\n";
    }

    static bool IsA(Type type, string className)
    {
        for (; type != null; type = type.BaseType)
        {
            if (type.FullName == className || type.Name == className)
            {
                return true;
            }
        }
        return false;
    }

    // What a player would see: the scene, then each active object's text under its path.
    public static string Screen()
    {
        var lines = new List<string>();
        foreach (TextMesh mesh in UnityEngine.Object.FindObjectsOfType<TextMesh>())
        {
            var renderer = mesh.GetComponent<Renderer>();
            if ((renderer == null || renderer.enabled) && !string.IsNullOrEmpty(mesh.text))
            {
                lines.Add(StandIn.PathOf(mesh.transform) + ": " + mesh.text.Replace("\n", " "));
            }
        }
        foreach (Text text in UnityEngine.Object.FindObjectsOfType<Text>())
        {
            if (text.enabled && !string.IsNullOrEmpty(text.text))
            {
                lines.Add(StandIn.PathOf(text.transform) + ": " + text.text.Replace("\n", " "));
            }
        }
        lines.Sort(StringComparer.Ordinal);
        var sb = new StringBuilder();
        sb.AppendLine("[" + StandIn.ActiveSceneName + "]");
        foreach (string l in lines)
        {
            sb.AppendLine("  " + l);
        }
        return sb.ToString();
    }
}
