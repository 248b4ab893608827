// The start: a console host that does the Unity engine's part for the game. It registers the scenes
// and prefabs, loads MainMenuScene and runs engine frames in real time while it reads one command a
// line from standard input (see README.md).
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
    /// <summary>Whether frames keep to real time; the tests run them as fast as they go.</summary>
    public static bool Paced;
    static readonly Stopwatch clock = new Stopwatch();

    public static void Main()
    {
        Paced = true;
        clock.Start();
        Start();
        var lines = new BlockingCollection<string>();
        new Thread(() =>
        {
            for (string line; (line = Console.ReadLine()) != null;)
            {
                lines.Add(line);
            }
            lines.CompleteAdding();
        }) { IsBackground = true }.Start();
        string command;
        while (!lines.IsCompleted)
        {
            if (!lines.TryTake(out command))
            {
                Step();
            }
            else if (command.Trim() == "quit")
            {
                break;
            }
            else
            {
                Run(command);
            }
        }
        Engine.Quit();
    }

    /// <summary>Registers the scenes and prefabs and loads MainMenuScene.</summary>
    public static void Start()
    {
        Scenes.Register();
        SceneManager.LoadScene("MainMenuScene");
        Step();
    }

    public static void Run(string command)
    {
        var parts = command.Trim().Split(new[] { ' ' }, 2);
        string argument = parts.Length > 1 ? parts[1] : "";
        switch (parts[0])
        {
            case "click":
                Click(argument);
                break;
            case "type":
                Type(argument);
                break;
            case "key":
                var key = argument.Split(' ');
                var code = key[0] == "space" ? KeyCode.Space : KeyCode.Return;
                Input.SetKey(code, true);
                Wait(Number(key[1]));
                Input.SetKey(code, false);
                break;
            case "drag":
                Drag(Number(argument));
                break;
            case "wait":
                Wait(Number(argument));
                break;
            case "show":
                Console.Write(Show());
                break;
            default:
                Console.WriteLine("Unknown command: " + command);
                break;
        }
    }

    /// <summary>Presses the Button on the active object of that name; one that is not interactable does nothing.</summary>
    static void Click(string name)
    {
        var button = UnityEngine.Object.FindObjectsOfType<Button>().FirstOrDefault(b => b.gameObject.name == name);
        if (button == null)
        {
            Console.WriteLine("No active button " + name);
        }
        else if (button.interactable)
        {
            button.onClick();
        }
    }

    /// <summary>Types into the nickname field and ends the edit.</summary>
    static void Type(string text)
    {
        var field = UnityEngine.Object.FindObjectsOfType<InputField>().FirstOrDefault(f => f.gameObject.name == "Nickname");
        if (field == null)
        {
            Console.WriteLine("No active nickname field");
            return;
        }
        field.text = text;
        field.onEndEdit(text);
    }

    /// <summary>Presses the mouse at the middle of the screen, moves it across by pixels and lets go.</summary>
    static void Drag(float pixels)
    {
        var middle = new Vector3(Camera.ScreenWidth / 2, Camera.ScreenHeight / 2, 0);
        for (int i = 0; i <= 10; i++)
        {
            Input.SetMouse(true, middle + new Vector3(pixels * i / 10, 0, 0));
            Step();
        }
        Input.SetMouse(false, middle + new Vector3(pixels, 0, 0));
        Step();
    }

    static void Wait(float seconds)
    {
        for (float end = Time.time + seconds; Time.time < end;)
        {
            Step();
        }
    }

    /// <summary>Every active Text and InputField with its text, every active Button, and the shop panel.</summary>
    public static string Show()
    {
        var screen = new StringBuilder("-- screen --\n");
        foreach (var element in UnityEngine.Object.FindObjectsOfType<Behaviour>())
        {
            string shown = element is Text ? ((Text) element).text
                : element is InputField ? ((InputField) element).text
                : element is Button ? (((Button) element).interactable ? "[button]" : "[button, not interactable]") : null;
            if (shown != null)
            {
                screen.AppendLine(element.gameObject.name + ": " + shown);
            }
        }
        var shop = GameObject.Find("IAPPanel");
        if (shop != null)
        {
            screen.AppendLine("IAPPanel IsOpen: " + shop.GetComponent<Animator>().GetBool("IsOpen"));
        }
        return screen.ToString();
    }

    static void Step()
    {
        Engine.Frame();
        double ahead = Time.realtimeSinceStartup - clock.Elapsed.TotalSeconds;
        if (Paced && ahead > 0)
        {
            Thread.Sleep(TimeSpan.FromSeconds(ahead));
        }
    }

    static float Number(string text)
    {
        return float.Parse(text, CultureInfo.InvariantCulture);
    }
}
