/*
 * Builds the scene, calls Host.Frame twice, prints the command list and the state, then reads
 * standard input one line at a time until input ends or "quit" arrives. Each line splits into a
 * command word and the rest as its argument. The pointer's x and pressed flag live across lines,
 * so a later "move" keeps a button held by an earlier "press". Any exception a command throws is
 * printed and the loop goes on.
 */
using System;
using System.Globalization;
using UnityEngine;

/// <summary>
/// The start: builds the scene, runs the first frames, then reads typed commands, one a line.
/// </summary>
public static class Program
{
    const string Help = "commands: frames N | tap NAME | press X | move X | release | touch TAG | leave TAG | show | quit";

    public static void Main()
    {
        var controller = Scene.Build();
        Host.Frame();
        Host.Frame();
        Console.WriteLine(Help);
        Console.WriteLine(Scene.Show(controller));
        // The pointer starts at the middle of the screen, so a "release" before any press or move
        // is sent at that x.
        float x = Screen.width / 2f;
        bool pressed = false;
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            // The count of 2 keeps inner spaces in the argument: "tap play now" gives "tap" and
            // "play now". A blank line yields no words and is skipped without an echo.
            var words = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
            {
                continue;
            }
            var argument = words.Length > 1 ? words[1].Trim() : string.Empty;
            Console.WriteLine("> " + line.Trim());
            try
            {
                switch (words[0])
                {
                    case "frames":
                        int count;
                        // Anything but an integer leaves the frames unrun. A negative count runs
                        // no frames but is still printed as given.
                        if (!int.TryParse(argument, out count))
                        {
                            Console.WriteLine("frames takes a number");
                            break;
                        }
                        for (int i = 0; i < count; i++)
                        {
                            Host.Frame();
                        }
                        Console.WriteLine(count + " frames, time " + Time.time.ToString("0.00") + " s, state " + controller.state);
                        break;
                    case "tap":
                        Console.WriteLine(Scene.Tap(argument));
                        break;
                    case "press":
                    case "move":
                        float at;
                        // The invariant culture makes "12.5" read as twelve and a half whatever
                        // the machine's locale.
                        if (!float.TryParse(argument, NumberStyles.Float, CultureInfo.InvariantCulture, out at))
                        {
                            Console.WriteLine(words[0] + " takes a screen x in pixels");
                            break;
                        }
                        x = at;
                        // Only "press" can set the flag and only "release" clears it, so "move"
                        // sends a held pointer after a press and a free one otherwise.
                        pressed |= words[0] == "press";
                        Host.Pointer(x, pressed);
                        break;
                    case "release":
                        pressed = false;
                        Host.Pointer(x, false);
                        break;
                    case "touch":
                    case "leave":
                        Console.WriteLine(Scene.Touch(controller, argument, words[0] == "touch"));
                        break;
                    case "show":
                        Console.WriteLine(Scene.Show(controller));
                        break;
                    case "quit":
                        return;
                    default:
                        Console.WriteLine(Help);
                        break;
                }
            }
            catch (Exception exception)
            {
                // The whole exception, stack included, is printed, and the next line is read as
                // before.
                Console.WriteLine("error: " + exception);
            }
        }
    }
}
