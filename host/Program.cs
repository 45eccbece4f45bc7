/*
 * Runs the game from the console: Main registers the scene builders, loads Start and hands each
 * typed line to Run until Engine.Quit is set or input ends. Run turns a line into axis, button or
 * mouse state, a number of simulated frames, a direct call to a public method of an active script,
 * or a printout of the scene's state. Scripts read input values only while wait steps frames, so a
 * session alternates setting input, waiting and showing.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using TMPro;

// The start: does Unity's part. It builds the scenes, loads the menu and plays the game from typed commands.
public static class Program
{
    const string Help = "commands: call TYPE.METHOD [ARG] | axis Horizontal|Vertical VALUE | press NAME | release NAME"
        + " (Fire1, Fire2, Pleasure, Interact) | mouse X Z | wait SECONDS | show";

    public static void Main()
    {
        Scenes.Register();
        Engine.Load("Start");
        string line;
        // Application.Quit sets Engine.Quit during a frame or a call, which stops the loop before
        // the next line is read; a null from ReadLine means input has ended.
        while (!Engine.Quit && (line = Console.ReadLine()) != null)
            Run(line);
    }

    public static void Run(string line)
    {
        var w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        try
        {
            // The case is picked by the first word and the word count together: "axis Horizontal
            // 1" is ("axis", 3) and runs, while "axis Horizontal" is ("axis", 2) and falls to the
            // help text.
            switch ((w.FirstOrDefault(), w.Length))
            {
                case ("call", 2):
                case ("call", 3):
                    Call(w[1], w.ElementAtOrDefault(2));
                    break;
                case ("axis", 3):
                    Input.SetAxis(w[1], float.Parse(w[2]));
                    break;
                case ("press", 2):
                case ("release", 2):
                    Input.SetButton(w[1], w[0] == "press");
                    break;
                case ("mouse", 3):
                    // The second typed number goes into y, which Camera.ScreenPointToRay turns
                    // into world z.
                    Input.mousePosition = new Vector3(float.Parse(w[1]), float.Parse(w[2]));
                    break;
                case ("wait", 2):
                    // Engine.Run rounds seconds over 1/60 to whole frames: "wait 0.5" steps 30
                    // frames and "wait 0.005" steps none.
                    Engine.Run(float.Parse(w[1]));
                    break;
                case ("show", 1):
                    Show();
                    break;
                default:
                    Console.WriteLine(Help);
                    break;
            }
        }
        catch (Exception e) when (e is FormatException || e is InvalidCastException)
        {
            Console.WriteLine(Help);
        }
    }

    // What a menu button or toggle does: a public method of the scene's active component of that type.
    static void Call(string target, string arg)
    {
        var parts = target.Split('.');
        // Type.GetType looks up a name without namespace or assembly only in the calling assembly
        // and the core library; a miss leaves type null and prints the message.
        var type = Type.GetType(parts[0]);
        var method = type?.GetMethod(parts.Last());
        // Engine.All filters on active objects, not on enabled components, so a disabled script of
        // the type or of a subclass can still be chosen.
        var component = type == null ? null : Engine.All<MonoBehaviour>().FirstOrDefault(type.IsInstanceOfType);
        // Every parameter receives the same arg through Convert.ChangeType: "call T.M 0.5" passes
        // 0.5 to a float parameter, and a method without parameters ignores arg. A missing arg for
        // a value-type parameter throws InvalidCastException and prints the help text.
        if (parts.Length != 2 || method == null || component == null)
            Console.WriteLine($"no active {parts[0]} with a method {parts.Last()}");
        else
            method.Invoke(component, method.GetParameters().Select(p => Convert.ChangeType(arg, p.ParameterType)).ToArray());
    }

    static string On(GameObject g) => g.activeSelf ? "on" : "off";
    /// <summary>
    /// First throws when no active component of the type exists; Show calls One only after it has
    /// found a player.
    /// </summary>
    static T One<T>() => Engine.All<T>().First();
    static string Points(LineRenderer line) => string.Join(" ", Enumerable.Range(0, line.positionCount).Select(line.GetPosition));
    static string Shown(params GameObject[] parts) => parts.FirstOrDefault(g => g.GetComponent<SpriteRenderer>().enabled)?.name ?? "none";

    static void Show()
    {
        Console.WriteLine($"scene {SceneManager.GetActiveScene().name}, fader alpha {Engine.All<Fader>().FirstOrDefault()?.GetComponent<Image>().color.a:F2}");
        if (Engine.All<TutorialToggle>().Any())
            Console.WriteLine($"tutorials {Statics.EnableTutorials}");
        var p = Player.Instance;
        // Without a live Player.Instance, only the scene lines above are printed.
        if (!p)
            return;
        var r = p.GetComponent<RigReplace>();
        // Passing true finds the aim line and the sight line even when their parents are switched
        // off, so their points are printed while hidden.
        var aim = p.LineParent.GetComponentInChildren<AimLine>(true);
        Console.WriteLine($"player {p.transform.position} morale {p.Morale:F2} pleasure {p.Pleasure:F2} ashamed {p.IsAshamed}"
            + $" rig {Shown(r.Left, r.Right, r.Up, r.Down, r.LeftStatic, r.RightStatic, r.UpStatic, r.DownStatic)}"
            + $" pleasure sprite {Shown(p.PleasureRnds.Select(s => s.gameObject).ToArray())} gun {On(p.GunParent)} aim line {On(p.LineParent)}");
        Console.WriteLine($"aim line {Points(aim.GetComponent<LineRenderer>())}, hit indicator {aim.HitIndicator.position}");
        Console.WriteLine($"sight line {Points(p.GunParent.GetComponentInChildren<LineRenderer>(true))}");
        foreach (var e in Engine.All<Enemy>())
            Console.WriteLine($"enemy {e.gameObject.name} {e.transform.position} morale {e.Morale:F2} hunting {e.Hunting} lured {e.Vulnerable} dead {e.Dead.activeSelf}"
                + $" hunting indicator {On(e.HuntingIndicator)} {e.HuntingIndicator.transform.localScale.x:F2} bait indicator {On(e.BaitIndicator)} {e.BaitIndicator.transform.localScale.x:F2}");
        foreach (var b in Engine.All<Bullet>())
            Console.WriteLine($"bullet {b.transform.position}");
        foreach (var g in Engine.All<Granade>().Select(g => g.GetComponentInChildren<MeshRenderer>()))
            Console.WriteLine($"grenade {g.transform.parent.position} radius {(g.enabled ? "shown" : "hidden")} alpha {g.material.color.a:F2}");
        var s = One<Stairs>();
        var w = One<WaterProgression>();
        var m = One<MoraleBar>();
        var t = One<FloorInfo>().GetComponent<TextMeshProUGUI>();
        var gi = One<GranadeLoadInfo>().GetComponent<Image>();
        Console.WriteLine($"stairs: not enough {On(s.NotEnoughParent)}, advance {On(s.AdvanceParent)}, arrow {On(s.Arrow)} z {s.Arrow.transform.localPosition.z:F2}");
        Console.WriteLine($"water level {w.Level.position.y:F2} width {w.waterBody.localScale.x:F2}");
        Console.WriteLine($"HUD: morale bar {m.GetComponent<Scrollbar>().size:F2} target marker {m.MoraleTarget.transform.position},"
            + $" pleasure bar {One<PleasureBar>().GetComponent<Scrollbar>().size:F2}, grenade {gi.fillAmount:F2} {(gi.color.r == 1f ? "white" : "gray")},"
            + $" drown text alpha {One<DrownText>().GetComponent<TextMeshProUGUI>().color.a:F2}, floor text {t.text} at {t.transform.position}");
    }
}
