// Stand-in for the Unity player: loads the scene, runs the frame loop and reads the player's typed commands.
using System;
using System.IO;
using UnityEngine;
using UnityEngine.EventSystems;

public static class Program
{
    public const string Help = "commands: click PATH | drag PATH X Y | drag PATH ONTO-PATH | type PATH TEXT | key KEYCODE | focus off|on | wait SECONDS | show [PATH] | quit";

    // Options: --data DIR (the persistent data folder, default ./save), --seed N (default 1), --log (engine log on stderr).
    public static int Main(string[] args)
    {
        string data = Path.GetFullPath("save");
        int seed = 1;
        for (int i = 0; i < args.Length; i++)
        {
            if (args[i] == "--data") data = Path.GetFullPath(args[++i]);
            else if (args[i] == "--seed") seed = int.Parse(args[++i]);
            else if (args[i] == "--log") StandIn.LogToConsole = true;
        }
        Scene.Load(data, seed);
        Console.WriteLine(Help);
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            if (line.Trim() == "quit") break;
            try { Console.Write(Run(line)); }
            catch (Exception e) { Console.WriteLine("error: " + e.Message); }
            foreach (var e in StandIn.Exceptions) Console.WriteLine("exception: " + e.Message);
            StandIn.Exceptions.Clear();
        }
        StandIn.Quit();
        return 0;
    }

    // Runs one command line and returns what it prints.
    public static string Run(string line)
    {
        var words = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return "";
        switch (words[0])
        {
            case "click":
                PointerInput.Click(Find(words[1]));
                StandIn.Frame();
                return "";
            case "drag":
                // Onto an object: the dragged object itself is steered onto it, wherever the game holds it under the pointer.
                var target = words[2].Split(' ');
                var dragged = Find(words[1]);
                if (target.Length == 2) PointerInput.Drag(dragged, new Vector2(float.Parse(target[0]), float.Parse(target[1])));
                else PointerInput.Drag(dragged, Find(words[2]).transform.position, dragged.transform);
                StandIn.Frame();
                return "";
            case "type":
                PointerInput.Type(Find(words[1]), words.Length > 2 ? words[2] : "");
                StandIn.Frame();
                return "";
            case "key":
                StandIn.KeyDown(Enum.Parse<KeyCode>(words[1], true));
                StandIn.Frame();
                return "";
            case "focus":
                StandIn.Focus(words[1] == "on");
                StandIn.Frame();
                return "";
            case "wait":
                StandIn.Wait(float.Parse(words[1]));
                return "";
            case "show":
                if (words.Length > 1) return PointerInput.Show(Find(words[1]));
                var all = "";
                foreach (var root in StandIn.Roots) all += PointerInput.Show(root);
                return all;
            default:
                return Help + "\n";
        }
    }

    // A '/'-path whose first name is a root or any active object (GameObject.Find), the rest found under it.
    public static GameObject Find(string path)
    {
        var names = path.Split('/', 2);
        GameObject first = StandIn.Roots.Find(r => r.name == names[0] && r.activeSelf) ?? GameObject.Find(names[0]);
        if (first == null) throw new ArgumentException("not found: " + names[0]);
        if (names.Length == 1) return first;
        var child = first.transform.Find(names[1]);
        if (child == null) throw new ArgumentException("not found: " + path);
        return child.gameObject;
    }
}
