// Plays the Unity engine's part for the scripts in src/: loads the scene and runs its first frame, then reads the typed
// commands of README.md from standard input, one a line, and runs a frame after each.
using System;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;

public static class Host
{
    public static void Main()
    {
        Run(Console.In);
    }

    /// <summary>
    /// Runs one frame before any command so every script's Start has run. Each line is split on
    /// single spaces; an exception from a command prints only its message and the next line still
    /// runs, until the input ends.
    /// </summary>
    public static void Run(TextReader input)
    {
        Scene.load();
        Engine.frame();
        for (string line = input.ReadLine(); line != null; line = input.ReadLine())
        {
            try
            {
                command(line.Split(' '));
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }
        }
    }

    static void command(string[] w)
    {
        // UI commands set the flag true and pointer commands set it false; key, hold, release,
        // frame and print leave it as the last of those commands set it.
        if ("click type choose drag open close mouse scroll".Split(' ').Contains(w[0]))
        {
            EventSystem.current.pointerOverUI = w[0] != "mouse" && w[0] != "scroll";
        }
        switch (w[0])
        {
            case "click":
                // The third word is the method name, sent to every script on the object; with no
                // receiver the stub throws and this host prints the message.
                find(w[1]).SendMessage(w[2]);
                break;
            case "type":
                GameObject field = find(w[1]);
                // Split(' ') keeps empty words, so joining with single spaces gives back the typed
                // text exactly, double spaces included.
                field.GetComponent<TMP_InputField>().text = string.Join(" ", w.Skip(2));
                // The prefab wires a move's X, Y and Rot fields to its onChange.
                field.transform.parent.GetComponent<TrajectoryModule>()?.onChange();
                break;
            case "choose":
                find(w[1]).GetComponent<TMP_Dropdown>().value = int.Parse(w[2]);
                break;
            case "drag":
                Module dragged = find(w[1]).GetComponent<Module>();
                // Pointer event data is null throughout. The target's OnPointerEnter comes between
                // begin and end, so the drag ends over that module.
                dragged.OnBeginDrag(null);
                find(w[2]).GetComponent<Module>().OnPointerEnter(null);
                dragged.OnEndDrag(null);
                break;
            case "open":
            case "close":
                find(w[1]).SetActive(w[0] == "open");
                break;
            case "mouse":
                Input.mousePosition = new Vector3(float.Parse(w[1]), float.Parse(w[2]), 0);
                if (w.Length > 3)
                {
                    // The press or release shows as button down or up in the frame that follows,
                    // and that frame's end clears it.
                    Input.setKey(KeyCode.Mouse0, w[3] == "down" ? true : w[3] == "up" ? false : throw new ArgumentException("mouse X Y [down|up]"));
                }
                break;
            case "scroll":
                Input.scrollWheel = float.Parse(w[1]);
                break;
            case "key":
                // Scripts see the key down and held in exactly one frame. It is released before
                // the next command, and the return skips the shared frame at the end.
                Input.setKey(Enum.Parse<KeyCode>(w[1]), true);
                Engine.frame();
                Input.setKey(Enum.Parse<KeyCode>(w[1]), false);
                return;
            case "hold":
            case "release":
                Input.setKey(Enum.Parse<KeyCode>(w[1]), w[0] == "hold");
                break;
            case "frame":
                for (int i = w.Length > 1 ? int.Parse(w[1]) : 1; i > 0; i--)
                {
                    Engine.frame();
                }
                return;
            case "print":
                Console.WriteLine(w[1] == "clipboard" ? GUIUtility.systemCopyBuffer : show(find(w[1])));
                return;
            default:
                throw new ArgumentException("unknown command: " + w[0]);
        }
        Engine.frame();
    }

    /// <summary>
    /// Names from a root joined by /; a number stands for the child at that index.
    /// </summary>
    static GameObject find(string path)
    {
        // Starts at the roots, then each segment searches the last match's children, inactive ones
        // and prefabs included. A segment that parses as a number is always an index, so
        // Canvas/Sequence/List/0 is List's first child, and an object named with digits can be
        // reached only by position.
        Transform t = null;
        foreach (string name in path.Split('/'))
        {
            Transform[] level = t == null ? Engine.roots.ToArray() : t.Cast<Transform>().ToArray();
            t = int.TryParse(name, out int i) ? level.ElementAtOrDefault(i) : level.FirstOrDefault(c => c.name == name);
            if (t == null)
            {
                throw new ArgumentException("no object at " + path);
            }
        }
        return t.gameObject;
    }

    static string show(GameObject g)
    {
        // Text, input field and dropdown are checked in that order. Any other object prints its
        // world position and z angle to two places, for example (1.00, 2.00, 0.00) 90.00, then the
        // camera size or sprite colour if it has them.
        if (g.GetComponent<TMP_Text>() is TMP_Text text)
        {
            return text.text;
        }
        if (g.GetComponent<TMP_InputField>() is TMP_InputField field)
        {
            return field.text;
        }
        if (g.GetComponent<TMP_Dropdown>() is TMP_Dropdown dropdown)
        {
            return dropdown.captionText.text;
        }
        string s = g.transform.position + " " + g.transform.rotation.eulerAngles.z.ToString("F2");
        if (g.GetComponent<Camera>() is Camera camera)
        {
            s += " size " + camera.orthographicSize;
        }
        if (g.GetComponent<SpriteRenderer>() is SpriteRenderer sprite)
        {
            s += " " + sprite.color;
        }
        return s;
    }
}
