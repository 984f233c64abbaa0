// The start: composes the scene and plays it from typed commands, one a line on standard input:
// tap NAME [X Y] | down NAME | up NAME | key KEYCODE | tilt X Y Z | slide NAME VALUE | wait SECONDS | show
// Each runs at least one frame; end of input or Application.Quit ends it.
using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

static class Program
{
    static float F(string s) => float.Parse(s, CultureInfo.InvariantCulture);

    static void Main()
    {
        Scene.Load();
        Engine.Frame();
        string line;
        while (!Engine.quit && (line = Console.ReadLine()) != null)
        {
            var a = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (a.Length == 0 || a[0].StartsWith("#")) continue;
            Console.WriteLine("> " + line.Trim());
            try { Run(a); }
            catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is ArgumentException) { Console.WriteLine("bad command: " + e.Message); Engine.Frame(); }
        }
    }

    static void Run(string[] a)
    {
        var target = a.Length > 1 ? GameObject.Find(a[1]) : null;
        if (a[0] is "tap" or "down" or "up" or "slide" && target == null) Console.WriteLine("no active object named " + a[1]);
        switch (a[0])
        {
            case "tap":
                if (target && !Engine.Tap(target, a.Length > 3 ? new Vector2(F(a[2]), F(a[3])) : default)) Console.WriteLine(a[1] + " refused the tap");
                break;
            case "down": Engine.Down(target); break;
            case "up": Engine.Up(target); break;
            case "key": Input.Press(Enum.Parse<KeyCode>(a[1], true)); break;
            case "tilt": Input.acceleration = new Vector3(F(a[1]), F(a[2]), F(a[3])); break;
            case "slide": if (target && target.GetComponent<Slider>() is Slider slider) slider.value = F(a[2]); break;
            case "wait": Engine.Run(F(a[1])); break;
            case "show": Console.Write(TextRenderer.Render()); break;
            default: Console.WriteLine("unknown command " + a[0]); break;
        }
        Engine.Frame();
    }
}
