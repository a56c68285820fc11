// The host's part: starts the game at build index 0 on the stand-in engine, turns typed commands
// into frames and input, and prints the game's log with the game time.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Hosting;

public static class Program
{
    /// <summary>
    /// --save and --seed each take the next argument. Any other argument, including a flag with
    /// nothing after it, is opened as the command script in place of standard input, and the last
    /// one given wins.
    /// </summary>
    public static int Main(string[] args)
    {
        string save = "save";
        int? seed = null;
        TextReader input = Console.In;
        for (int i = 0; i < args.Length; i++)
        {
            if (args[i] == "--save" && i + 1 < args.Length)
            {
                save = args[++i];
            }
            else if (args[i] == "--seed" && i + 1 < args.Length)
            {
                // A seed that does not parse throws here, before the command loop that catches
                // errors.
                seed = int.Parse(args[++i], CultureInfo.InvariantCulture);
            }
            else
            {
                input = new StreamReader(args[i]);
            }
        }

        // The host is reset before the save folder and seed are set. The scenes are registered
        // before build index 0 is loaded.
        Host.Reset();
        Host.SaveFolder = Path.GetFullPath(save);
        if (seed.HasValue)
        {
            Host.Seed(seed.Value);
        }
        Scenes.Register();
        Host.LoadScene(Scenes.BuildList[0]);

        string line;
        while ((line = input.ReadLine()) != null)
        {
            line = line.Trim();
            // Blank lines and lines starting with # are skipped without being echoed.
            if (line.Length == 0 || line.StartsWith("#"))
            {
                continue;
            }
            // Each command is echoed with "> " and each error printed with "! ", so the output
            // reads as a transcript.
            Console.WriteLine("> " + line);
            // A failing command prints its message and the loop goes on. Only quit or the end of
            // input stops it.
            try
            {
                if (!Run(line))
                {
                    break;
                }
            }
            catch (Exception e)
            {
                Console.WriteLine("! " + e.Message);
            }
        }
        return 0;
    }

    private static bool Run(string line)
    {
        // The line is trimmed and non-empty, so words[0] always exists. rest keeps the inner
        // spacing, so "ui Start Game" gives "Start Game".
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        string rest = line.Substring(words[0].Length).Trim();
        // A mouse-button command without an argument uses button 0.
        int Button() => words.Length > 1 ? int.Parse(words[1], CultureInfo.InvariantCulture) : 0;
        float Number(int i) => float.Parse(words[i], CultureInfo.InvariantCulture);
        switch (words[0])
        {
            case "scene":
                Host.LoadScene(rest);
                break;
            case "wait":
                Host.Wait(Number(1));
                break;
            case "frames":
                // The frame count is parsed as a float and then truncated, so "frames 2.9" runs 2
                // frames.
                Host.Frames((int)Number(1));
                break;
            case "key":
                Host.Key(Host.ParseKey(rest));
                break;
            case "hold":
                Host.Hold(Host.ParseKey(rest));
                break;
            case "release":
                Host.Release(Host.ParseKey(rest));
                break;
            case "mouse":
                Host.Mouse(Number(1), Number(2));
                break;
            case "click":
                Host.Click(Button());
                break;
            case "down":
                Host.MouseDown(Button());
                break;
            case "up":
                Host.MouseUp(Button());
                break;
            case "ui":
                Report(Host.ClickUi(rest), "no shown button " + rest);
                break;
            case "set":
                // The first word after set names the control, and the remaining words are rejoined
                // with single spaces as the value.
                Report(Host.SetUi(words[1], string.Join(" ", words.Skip(2))), "no shown slider or dropdown " + words[1]);
                break;
            case "press":
                Report(Host.Press(Clickable(rest)), "no button at " + rest);
                break;
            case "enter":
                Host.Enter(Clickable(rest));
                break;
            case "exit":
                Host.Exit(Clickable(rest));
                break;
            case "send":
                Host.Send(Object(words[1]), words[2]);
                break;
            case "show":
                // With an argument only that object is shown. Without one every root object is
                // printed.
                foreach (GameObject go in words.Length > 1 ? new[] { Object(rest) } : Host.Roots().ToArray())
                {
                    Console.Write(Host.Show(go));
                }
                break;
            case "files":
                // Save files are listed in path order, each with its size in bytes.
                foreach (string f in Directory.GetFiles(Host.SaveFolder).OrderBy(f => f))
                {
                    Console.WriteLine(Path.GetFileName(f) + " " + new FileInfo(f).Length);
                }
                break;
            case "quit":
                return false;
            default:
                Console.WriteLine("! unknown command " + words[0]);
                break;
        }
        return true;
    }

    /// <summary>
    /// The thrown ArgumentException reaches Main's catch, which prints it as "! no object at ...".
    /// </summary>
    private static GameObject Object(string path) => Host.Find(path) ?? throw new ArgumentException("no object at " + path);

    // Among the objects at that path, the first whose button is interactable, as a player clicks
    // the one shown.
    private static GameObject Clickable(string path) => Host.FindAll(path).FirstOrDefault(g => g.GetComponent<UnityEngine.UI.Button>()?.interactable == true) ?? Object(path);

    private static void Report(bool done, string failure)
    {
        // Nothing is printed on success.
        if (!done)
        {
            Console.WriteLine("! " + failure);
        }
    }
}
