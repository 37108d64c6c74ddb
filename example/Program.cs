// The host's part: loads the "Menu" scene, then turns each line typed on standard input into a
// player's input, runs the frames, and prints what was logged and each label whose text changed.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
    /// <summary>Start: dotnet run --project example [seed]. A seed makes the random picks repeatable.</summary>
    public static void Main(string[] args)
    {
        if (args.Length > 0) UnityEngine.Random.InitState(int.Parse(args[0]));
        Scenes.Register();
        SceneManager.LoadScene("Menu");
        Player.Do("wait 0");
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            // As in the engine, a script's exception is logged and play goes on.
            try { Player.Do(line); }
            catch (Exception e) { Console.WriteLine(e.GetType().Name + ": " + e.Message); }
        }
    }
}

public static class Player
{
    /// <summary>The frames run after each line, so that what it started can show.</summary>
    const int FramesAfterInput = 3;

    static readonly Dictionary<UILabel, string> shownTexts = new Dictionary<UILabel, string>();

    /// <summary>
    /// click NAME, hover NAME, drag NAME: OnClick, OnHover(true) or OnDragOver to the active object of
    /// that name, where its collider, if it has one, is enabled. touch DY: a touch that moves DY for
    /// one frame. keys KEY...: keys held for one frame. wait SECONDS: frames for that long.
    /// </summary>
    public static void Do(string line)
    {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return;
        string argument = string.Join(" ", words.Skip(1));
        switch (words[0])
        {
            case "click": Send(argument, "OnClick", null); break;
            case "hover": Send(argument, "OnHover", true); break;
            case "drag": Send(argument, "OnDragOver", null); break;
            case "touch":
                Input.AddTouch(new Vector2(0, float.Parse(argument, CultureInfo.InvariantCulture)));
                EngineHost.Frame();
                break;
            case "keys":
                var keys = new List<KeyCode>();
                foreach (string key in words.Skip(1))
                {
                    if (Enum.TryParse(key, true, out KeyCode code)) keys.Add(code);
                    else Console.WriteLine("Unknown key " + key + ".");
                }
                Input.HoldKeys(keys.ToArray());
                EngineHost.Frame();
                break;
            case "wait": EngineHost.Run(float.Parse(argument, CultureInfo.InvariantCulture)); break;
            default: Console.WriteLine("Unknown line: " + line); break;
        }
        for (int i = 0; i < FramesAfterInput; i++) EngineHost.Frame();
        PrintChangedLabels();
    }

    static void Send(string name, string message, object value)
    {
        // As in the engine, input after a frame that asked for a scene load reaches that scene once it has started.
        if (EngineHost.LoadPending()) EngineHost.Frame();
        GameObject target = GameObject.Find(name);
        if (target == null)
        {
            Console.WriteLine("No active object named " + name + ".");
            return;
        }
        Collider collider = target.GetComponent<Collider>();
        if (collider != null && !collider.enabled)
        {
            Console.WriteLine(name + " is not enabled.");
            return;
        }
        target.SendMessage(message, value, SendMessageOptions.DontRequireReceiver);
    }

    static void PrintChangedLabels()
    {
        foreach (UILabel label in UnityEngine.Object.FindObjectsOfType<UILabel>())
        {
            shownTexts.TryGetValue(label, out string shown);
            if (label.text == (shown ?? "")) continue;
            shownTexts[label] = label.text;
            Console.WriteLine(label.name + ": " + label.text);
        }
    }
}
