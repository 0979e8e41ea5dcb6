using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Photon.Pun;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Does for the game what Unity's player does: starts it, runs frames of 1/60 s and turns typed
/// commands into taps and drags. The program and the tests both drive the game through it.
/// </summary>
public class GameHost
{
    public const float FrameTime = 1f / 60;

    static Dictionary<FieldInfo, object> firstValues;

    /// <summary>
    /// Starts the game as a new process would: the static fields of the game and the stand-ins back
    /// to their first values (collections empty), prefabs and scenes built, MainMenu loaded and one
    /// frame run.
    /// </summary>
    public void Launch(string dataPath = null)
    {
        firstValues ??= new[] { typeof(AppController), typeof(Engine) }.SelectMany(t => t.Assembly.GetTypes())
            .Where(t => !t.IsGenericTypeDefinition)
            .SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
            .Where(f => !f.IsLiteral && !f.IsInitOnly)
            .ToDictionary(f => f, f => f.GetValue(null));
        foreach (var (field, value) in firstValues)
            field.SetValue(null, value is IEnumerable && value is not string ? Activator.CreateInstance(field.FieldType) : value);
        if (dataPath != null) Application.persistentDataPath = dataPath;
        Scenes.Register();
        SceneManager.LoadScene("MainMenu");
        Frame();
    }

    /// <summary>Runs one command line; a bad line prints why and changes nothing.</summary>
    public void Run(string line)
    {
        Console.WriteLine("> " + line);
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return;
        try
        {
            Execute(words, line);
            Frame();
        }
        catch (ArgumentException e)
        {
            Console.WriteLine("error: " + e.Message);
        }
    }

    void Execute(string[] words, string line)
    {
        switch (words[0])
        {
            case "click":
                var button = Find<Button>(Arg(words, 1));
                EventSystem.current.SetSelectedGameObject(button.gameObject);
                button.onClick.Invoke();
                break;
            case "type":
                var parts = line.Split(' ', 3, StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
                Find<InputField>(Arg(words, 1)).text = parts.Length > 2 ? parts[2] : "";
                break;
            case "drag":
                Drag(new Vector2(Number(words, 1), Number(words, 2)), Number(words, 3));
                break;
            case "wait":
                Wait(Number(words, 1));
                break;
            case "network":
                if (Arg(words, 1) != "on" && words[1] != "off") throw new ArgumentException("network takes on or off");
                Application.internetReachability = words[1] == "on" ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable;
                break;
            case "join":
            case "leave":
                var refused = words[0] == "join" ? PhotonNetwork.JoinOtherPlayer(Arg(words, 1)) : PhotonNetwork.LeaveOtherPlayer(Arg(words, 1));
                if (refused != null) throw new ArgumentException(refused);
                break;
            case "show":
                Show();
                break;
            default:
                throw new ArgumentException("unknown command " + words[0] + "; commands: click, type, drag, wait, network, join, leave, show");
        }
    }

    public void Wait(float seconds)
    {
        for (int i = 0; i < Math.Round(seconds / FrameTime); i++) Frame();
    }

    /// <summary>Begins a drag on the touch area, then holds it at offset, one OnDrag a frame.</summary>
    void Drag(Vector2 offset, float seconds)
    {
        var touch = UnityEngine.Object.FindObjectsOfType<MonoBehaviour>().OfType<IDragHandler>().FirstOrDefault() ?? throw new ArgumentException("no touch area in this scene");
        var start = new Vector2(540, 960);
        ((IBeginDragHandler)touch).OnBeginDrag(new PointerEventData(EventSystem.current) { position = start });
        for (int i = 0; i < Math.Round(seconds / FrameTime); i++)
        {
            touch.OnDrag(new PointerEventData(EventSystem.current) { position = start + offset });
            Frame();
        }
    }

    /// <summary>One frame, and one more when it loaded a scene, so the new scene's Start has run.</summary>
    void Frame()
    {
        if (Engine.Frame(FrameTime)) Engine.Frame(FrameTime);
    }

    void Show()
    {
        Console.WriteLine("scene " + SceneManager.GetActiveScene().name);
        foreach (var t in UnityEngine.Object.FindObjectsOfType<Transform>().Where(t => t.gameObject.name.EndsWith("Panel")))
            Console.WriteLine("panel " + t.gameObject.name);
        foreach (var t in UnityEngine.Object.FindObjectsOfType<Text>()) Console.WriteLine("text " + t.gameObject.name + ": " + t.text);
        foreach (var t in UnityEngine.Object.FindObjectsOfType<InputField>()) Console.WriteLine("input " + t.gameObject.name + ": " + t.text);
        foreach (var t in UnityEngine.Object.FindObjectsOfType<TextMesh>()) Console.WriteLine("label " + t.transform.parent?.gameObject.name + ": " + t.text);
        foreach (var r in UnityEngine.Object.FindObjectsOfType<Rigidbody>()) Console.WriteLine("ball " + r.gameObject.name + " at " + r.transform.position);
    }

    static T Find<T>(string name) where T : Component
        => UnityEngine.Object.FindObjectsOfType<T>().FirstOrDefault(c => c.gameObject.name == name) ?? throw new ArgumentException("no active " + typeof(T).Name + " named " + name);

    static string Arg(string[] words, int index) => index < words.Length ? words[index] : throw new ArgumentException(words[0] + " needs more arguments");

    static float Number(string[] words, int index)
        => float.TryParse(Arg(words, index), NumberStyles.Float, CultureInfo.InvariantCulture, out var n) ? n : throw new ArgumentException(words[index] + " is not a number");
}
