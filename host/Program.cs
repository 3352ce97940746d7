// The start. It does the engine's part for the game's scripts and no more: it loads the scenes that
// Scenes.cs builds, steps the frames on the engine stand-in's clock and reads typed commands, one a
// line, until the input ends:
//   click PATH              press and release over that object ("Parent/Child" paths allowed)
//   drag X1 Y1 X2 Y2        press, move in steps and release, in screen pixels (800 by 480, 0 0 bottom left)
//   wait SECONDS            run that much game time
//   show                    print what the screen shows
//   quit                    stop
// Options: --device MODEL (e.g. "Amazon KFTT"), --prefs FILE (the saved preferences), --seed N.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;

public static class Program
{
    public static int Main(string[] args)
    {
        string prefs = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".playerprefs");
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            switch (args[i])
            {
                case "--device": SystemInfo.deviceModel = args[i + 1]; break;
                case "--prefs": prefs = args[i + 1]; break;
                case "--seed": UnityEngine.Random.InitState(int.Parse(args[i + 1])); break;
                default:
                    Console.Error.WriteLine("usage: Host [--device MODEL] [--prefs FILE] [--seed N]");
                    return 2;
            }
        }
        PlayerPrefs.Open(prefs);
        Scenes.Boot();

        string line;
        while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
        {
            Console.WriteLine("> " + line);
            Console.Write(Run(line.Trim()));
        }
        // As on a device, the preferences are written when the game closes.
        PlayerPrefs.Save();
        return 0;
    }

    /// <summary>Runs one typed command and returns what it prints.</summary>
    public static string Run(string command)
    {
        string[] words = command.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        string verb = words.Length > 0 ? words[0] : string.Empty;
        string rest = command.Length > verb.Length ? command.Substring(verb.Length).Trim() : string.Empty;
        float[] numbers = words.Skip(1).Select(w => float.TryParse(w, out float n) ? n : float.NaN).ToArray();
        if (verb == "click")
        {
            GameObject target = Find(rest);
            if (target == null)
                return "no object " + rest + "\n";
            Engine.Click(target);
        }
        else if (verb == "drag" && numbers.Length == 4 && !numbers.Any(float.IsNaN))
        {
            Vector3 from = new Vector3(numbers[0], numbers[1], 0);
            Vector3 to = new Vector3(numbers[2], numbers[3], 0);
            Engine.Press(from);
            for (int step = 1; step <= 10; step++)
                Engine.Move(from + (to - from) * (step / 10f));
            Engine.Release(to);
        }
        else if (verb == "wait" && numbers.Length == 1 && numbers[0] >= 0)
        {
            Engine.Run(numbers[0]);
        }
        else if (verb == "show")
        {
            return Show();
        }
        else if (verb != string.Empty)
        {
            return "unknown command: " + command + " (click PATH, drag X1 Y1 X2 Y2, wait SECONDS, show, quit)\n";
        }
        return string.Empty;
    }

    /// <summary>The object at that path, the active one first.</summary>
    public static GameObject Find(string path)
    {
        return Engine.Objects.Where(go => Engine.Matches(go, path)).OrderBy(go => go.activeInHierarchy ? 0 : 1).FirstOrDefault();
    }

    /// <summary>What the screen shows: texts, sprites, bases, buttons, the light, the bombs and drops on the field,
    /// the units on their way or thrown, the camera off its rest place and the map screen's textures.</summary>
    public static string Show()
    {
        StringBuilder screen = new StringBuilder();
        screen.AppendFormat("scene {0}, time {1:0.00} s, time scale {2}\n", Engine.sceneName, Time.time, Time.timeScale);
        foreach (GameObject go in Engine.Objects.Where(go => go.activeInHierarchy && go.tag != "Unit"))
        {
            string path = PathOf(go);
            if (go.GetComponent<TextMesh>() is TextMesh text && text.text != string.Empty && go.name != "UnitCount")
                screen.AppendFormat("text {0}: \"{1}\"\n", path, text.text.Replace("\n", "\\n"));
            if (go.GetComponent<SpriteRenderer>() is SpriteRenderer sprite)
                screen.AppendFormat("sprite {0}: {1}, alpha {2:0.00}\n", path, sprite.sprite == null ? "blank" : sprite.sprite.name, sprite.color.a);
            if (go.GetComponent<Base>() is Base mBase)
            {
                Renderer shown = go.GetComponent<BaseMeshManager>().baseMeshes.FirstOrDefault(r => r.enabled);
                screen.AppendFormat("base {0}: {1}, {2}, {3} units\n", path, mBase.baseTeam, shown == null ? "no mesh" : shown.name, mBase.unitsInBase.Count);
            }
            if (go.GetComponent<Collider>() is Collider button && go.GetComponent<MonoBehaviour>() is MonoBehaviour script && !(script is Base)
                && script.GetType().GetMethod("OnMouseUpAsButton", BindingFlags.Instance | BindingFlags.NonPublic) != null)
                screen.AppendFormat("button {0}{1}\n", path, button.enabled ? string.Empty : " (off)");
            if (go.GetComponent<Light>() is Light light)
                screen.AppendFormat("light {0}: {1}\n", path, light.color);
        }
        if (MainGame.instance != null)
        {
            // Unused bombs and drops are kept far off the ground (200 by 200 around the middle).
            foreach (GameObject go in Engine.Objects.Where(go => (go.GetComponent<AudioSource>() != null || go.GetComponent<FallingGOHandler>() != null)
                && Math.Abs(go.transform.position.x) < 100 && Math.Abs(go.transform.position.z) < 100))
            {
                Transform part = go.transform.Find("Explosion") ?? go.transform.Find("Parachute");
                screen.AppendFormat("{0} {1} at {2}, {3} {4}\n", part.name == "Explosion" ? "bomb" : "drop", go.name, go.transform.position, part.name, part.gameObject.activeSelf ? "on" : "off");
            }
            foreach (IGrouping<string, Unit> units in MainGame.instance.units.Where(u => u.moveTweener != null || u.GetComponent<Rigidbody>() != null)
                .GroupBy(u => u.GetComponent<Rigidbody>() != null ? "thrown: {0} " + u.UnitTeam : "moving: {0} " + u.UnitTeam + " to " + u.newBase.name))
                screen.AppendFormat(units.Key + "\n", units.Count());
            if (Camera.main.transform.position != Scenes.gameCamera)
                screen.AppendFormat("camera at {0}\n", Camera.main.transform.position);
        }
        if (MapScroller.instance != null)
            foreach (Material material in MapScroller.instance.materials)
                screen.AppendFormat("material {0}: {1}\n", material.name, material.mainTexture == null ? "none" : material.mainTexture.name);
        return screen.ToString();
    }

    private static string PathOf(GameObject go)
    {
        return go.transform.parent == null ? go.name : PathOf(go.transform.parent.gameObject) + "/" + go.name;
    }
}
