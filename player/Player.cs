// The host example: what Unity's player does for this headless build. It boots the build list
// (scene 0 "main", scene 1 "game"), runs the frame loop in real time, 60 frames to a game second,
// and reads commands from standard input, one a line (see README.md).
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;

public static class Player
{
    public static readonly string[] BuildList = { "Scenes/main.json", "Scenes/game.json" };

    public static void Boot() => EngineHost.Boot(BuildList);

    public static void Main()
    {
        Boot();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            var words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) continue;
            string rest = string.Join(" ", words.Skip(1));
            switch (words[0])
            {
                case "wait": EngineHost.Wait(Number(words[1]), true); break;
                case "tap": EngineHost.Tap(rest); break;
                case "press": EngineHost.Press(rest); break;
                case "release": EngineHost.Release(rest); break;
                case "drag":
                    EngineHost.Drag(string.Join(" ", words.Skip(1).Take(words.Length - 3)), Number(words[^2]), Number(words[^1]));
                    break;
                case "touch":
                    var n = words.Skip(1).Select(Number).ToArray();
                    EngineHost.Touch(Enumerable.Range(0, n.Length / 2).Select(i => new Vector2(n[2 * i], n[2 * i + 1])).ToArray());
                    break;
                case "show": Console.Write(EngineHost.Show(rest.Length == 0 ? null : rest)); break;
                case "quit": return;
                default: Console.WriteLine("unknown command " + words[0]); break;
            }
        }
    }

    static float Number(string s) => float.Parse(s, CultureInfo.InvariantCulture);
}
