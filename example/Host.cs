// The host example: it does the Unity player's part and no more. It builds the start scene that Unity would
// load (Canvas with CanvasScene and CanvasTop, the Global object with its fields set, the CameraAlbumController
// object), steps frames, and reads commands on standard input:
//   click PATH | type PATH TEXT | key KEYCODE | wait SECONDS | open POPENUM [ARG] | scene SCENEBASEENUM [ARGS] | show | quit
// PATH is the end of an active object's path, e.g. "Keys/3"; the newest match is taken, or the N-th with "PATH#N".
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Host
{
    /// <summary>Frames run in real time; a command is taken when the pause after the last one is over.</summary>
    public static void Main()
    {
        var lines = new BlockingCollection<string>();
        new Thread(() =>
        {
            string read;
            while ((read = Console.ReadLine()) != null) lines.Add(read);
            lines.Add("quit");
        }) { IsBackground = true }.Start();
        BuildStartScene();
        float resume = 2;
        string line;
        while (!Player.QuitRequested)
        {
            if (Time.time >= resume && lines.TryTake(out line))
            {
                string[] words = line.Trim().Split(new[] { ' ' }, 3);
                if (words[0] == "quit") break;
                try
                {
                    resume = Time.time + Command(words);
                }
                catch (Exception e)
                {
                    Console.WriteLine("! " + e.Message);
                }
            }
            Player.Step(1f / 60);
            Thread.Sleep(16);
        }
        Console.WriteLine(Player.QuitRequested ? "the app quit" : "bye");
    }

    /// <summary>Runs a command; returns how long to let the app run before the next one.</summary>
    static float Command(string[] w)
    {
        string rest = w.Length > 1 ? string.Join(" ", w.Skip(1)) : null;
        switch (w[0])
        {
            case "click": Click(rest); break;
            case "type": Type(w[1], w.Length > 2 ? w[2] : string.Empty); break;
            case "key": Player.Press((KeyCode)Enum.Parse(typeof(KeyCode), w[1])); break;
            case "wait": return float.Parse(w[1]);
            case "open": Open(w[1], w.Length > 2 ? w[2] : null); break;
            case "scene":
                object[] args = w.Length > 2 ? w[2].Split(' ').Select(a => { int i; return int.TryParse(a, out i) ? (object)i : a; }).ToArray() : new object[0];
                SceneManager.Get().OpenScene((SceneBaseEnum)Enum.Parse(typeof(SceneBaseEnum), w[1]), args);
                break;
            case "show": Console.Write(Show()); return 0;
            case "": return 0;
            default: throw new ArgumentException("unknown command " + w[0]);
        }
        return 0.5f;
    }

    /// <summary>The start scene, as the Unity player would load it.</summary>
    public static Global BuildStartScene()
    {
        var canvas = new GameObject("Canvas");
        var scene = new GameObject("CanvasScene");
        var top = new GameObject("CanvasTop");
        scene.transform.SetParent(canvas.transform, false);
        top.transform.SetParent(canvas.transform, false);
        var go = new GameObject("Global");
        go.SetActive(false);
        Global global = go.AddComponent<Global>();
        global.mCanvasScene = scene.transform;
        global.mCanvasTop = top.transform;
        global.mFontKimi = Resources.Load<Font>("font/kimi");
        global.mFontUI_Default = Resources.Load<Font>("font/ui_default");
        global.mFontUI_Big = Resources.Load<Font>("font/ui_big");
        global.mPublic = go.AddComponent<UguiSpriteControl>();
        global.mPublic.mSprites = new[] { "white", "progress_bg", "progress_fill", "button_next" }.Select(s => Resources.Load<Sprite>("public/" + s)).ToArray();
        go.SetActive(true);
        new GameObject("CameraAlbumController").AddComponent<CameraAlbumController>();
        return global;
    }

    /// <summary>
    /// The newest active object whose path ends with the given one; "PATH#N/REST" takes the N-th match (from 0) of
    /// PATH in screen order, then its active descendant REST. Null when there is none.
    /// </summary>
    public static GameObject Find(string path)
    {
        string[] parts = path.Split(new[] { '#' }, 2);
        Transform[] matches = All().Where(t => (Path(t) + "/").EndsWith("/" + parts[0] + "/") || Path(t) == parts[0]).ToArray();
        string[] rest = parts.Length > 1 ? parts[1].Split(new[] { '/' }, 2) : new[] { (matches.Length - 1).ToString() };
        int index = int.Parse(rest[0]);
        Transform found = index >= 0 && index < matches.Length ? matches[index] : null;
        if (found != null && rest.Length > 1) found = found.Find(rest[1]);
        return found != null && found.gameObject.activeInHierarchy ? found.gameObject : null;
    }

    static GameObject Shown(string path)
    {
        GameObject go = Find(path);
        if (go == null) throw new ArgumentException("no active object " + path);
        return go;
    }

    public static void Click(string path)
    {
        foreach (IPointerClickHandler handler in Shown(path).GetComponents<MonoBehaviour>().OfType<IPointerClickHandler>())
            handler.OnPointerClick(new PointerEventData());
    }

    public static void Type(string path, string text)
    {
        InputField field = Shown(path).GetComponent<InputField>();
        field.text = text;
        field.onEndEdit.Invoke(text);
    }

    static void Open(string pop, string arg)
    {
        PopBase p = PopUIManager.Open((PopEnum)Enum.Parse(typeof(PopEnum), pop));
        MethodInfo flush = p.GetType().GetMethods().FirstOrDefault(m => m.Name == "Flush" && m.GetParameters().Length == 1);
        if (arg != null && flush != null)
            flush.Invoke(p, new[] { Enum.Parse(flush.GetParameters()[0].ParameterType, arg) });
    }

    /// <summary>The screen: the active hierarchy with its texts, inputs, toggles and sprite names.</summary>
    public static string Show()
    {
        var screen = new System.Text.StringBuilder();
        foreach (Transform t in All())
        {
            var parts = new List<string>();
            Text text = t.GetComponent<Text>();
            InputField input = t.GetComponent<InputField>();
            Toggle toggle = t.GetComponent<Toggle>();
            Image image = t.GetComponent<Image>();
            RawImage raw = t.GetComponent<RawImage>();
            if (text != null && text.text != string.Empty) parts.Add("\"" + text.text.Replace("\n", "\\n") + "\"");
            if (input != null) parts.Add("input \"" + input.text + "\"");
            if (toggle != null) parts.Add(toggle.isOn ? "[x]" : "[ ]");
            if (image != null && image.sprite != null) parts.Add("sprite " + image.sprite.name);
            if (raw != null && raw.texture != null) parts.Add("texture " + raw.texture.name + " " + raw.texture.width + "x" + raw.texture.height);
            string depth = new string(' ', 2 * (Path(t).Count(c => c == '/')));
            screen.AppendLine(depth + t.name + (parts.Count > 0 ? "  " + string.Join("  ", parts) : string.Empty));
        }
        return screen.ToString();
    }

    static IEnumerable<Transform> All()
    {
        var stack = new Stack<Transform>(new[] { GameObject.Find("Canvas").transform });
        while (stack.Count > 0)
        {
            Transform t = stack.Pop();
            if (!t.gameObject.activeInHierarchy) continue;
            yield return t;
            for (int i = t.childCount - 1; i >= 0; i--) stack.Push(t.GetChild(i));
        }
    }

    static string Path(Transform t) { return t.parent == null ? t.name : Path(t.parent) + "/" + t.name; }
}
