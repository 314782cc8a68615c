// The host example: does the script host's part for the KillCounter script in the stand-in world.
// It reads game events from standard input, one a line, and prints what the host shows.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using GTA;

static class Program
{
    /// <summary>
    /// Maps the words after a ped's name to a setter that turns one flag on. A line such as "bob in
    /// cover" sets IsInCover. Flags are only ever set to true here, so a ped keeps every state it
    /// has been given.
    /// </summary>
    private static readonly Dictionary<string, Action<Ped>> States = new Dictionary<string, Action<Ped>>
    {
        { "on fire", ped => ped.IsOnFire = true },
        { "in vehicle", ped => ped.InVehicle = true },
        { "prone", ped => ped.IsProne = true },
        { "getting up", ped => ped.IsGettingUp = true },
        { "shooting", ped => ped.IsShooting = true },
        { "reloading", ped => ped.IsReloading = true },
        { "ducking", ped => ped.IsDucking = true },
        { "running", ped => ped.IsRunning = true },
        { "fleeing", ped => ped.IsFleeing = true },
        { "stealth", ped => ped.KilledByStealth = true },
        { "in cover", ped => ped.IsInCover = true },
    };

    /// <summary>
    /// Maps the third word of a spawn line to a model hash. Civilian and animal get the fixed
    /// hashes 1 and 2, but an animal is told apart by the isHuman argument in spawn, not by its
    /// hash.
    /// </summary>
    private static readonly Dictionary<string, int> Models = new Dictionary<string, int>
    {
        { "cop", KillCounter.KillCounter.MODEL_HASH_COP },
        { "fed", KillCounter.KillCounter.MODEL_HASH_FED },
        { "civilian", 1 },
        { "animal", 2 },
    };

    /// <summary>
    /// Peds named in spawn lines. Spawning a name again replaces the entry here, but the earlier
    /// ped stays in World.Peds.
    /// </summary>
    private static readonly Dictionary<string, Ped> Peds = new Dictionary<string, Ped>();
    /// <summary>
    /// How many subtitles and notifications have already been printed, so that ShowMessages prints
    /// only the new ones.
    /// </summary>
    private static int shownSubtitles, shownNotifications;

    static void Main()
    {
        // The game's folder holds scripts/, where the script keeps its files.
        Directory.CreateDirectory("scripts");
        // The player is a human ped with model 0 that stays at the default position (0, 0). Every
        // spawned ped therefore lands at (5, 0).
        var player = new Ped(new Model(0), true);
        World.Peds.Add(player);
        Game.Player.Character = player;
        var script = new KillCounter.KillCounter();

        string line;
        while ((line = Console.ReadLine()) != null)
        {
            // Echoing each input line makes the output read as a transcript of input and response.
            Console.WriteLine("> " + line);
            // Because empty entries are removed, runs of spaces don't matter. For example, "kill
            // bob" gives rest "bob", the same as "kill bob".
            var words = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            var rest = string.Join(" ", words.Skip(1));
            Ped ped;
            // A bare "tick" runs one frame. int.TryParse is reached, and overwrites this, only
            // when rest is non-empty, because || short-circuits. A count of 0 or below runs no
            // frames but still prints the money.
            int ticks = 1;
            Keys key;
            if (words.Length == 0)
            {
                continue;
            }
            else if (words[0] == "spawn" && words.Length == 3 && Models.ContainsKey(words[2]))
            {
                ped = new Ped(new Model(Models[words[2]]), words[2] != "animal") { Position = new PointF(player.Position.X + 5, player.Position.Y) };
                Peds[words[1]] = ped;
                World.Peds.Add(ped);
            }
            else if (words[0] == "hit" && Peds.TryGetValue(rest, out ped))
            {
                // Records the player as attacker, which makes HasBeenDamagedBy(player) and the
                // hurt native true for this ped.
                ped.Damage(player);
            }
            else if (words[0] == "kill" && Peds.TryGetValue(rest, out ped))
            {
                // Only sets the flag. The script sees the death on the next tick.
                ped.IsDead = true;
            }
            else if (words[0] == "tick" && (rest == "" || int.TryParse(rest, out ticks)))
            {
                for (int i = 0; i < ticks; i++)
                {
                    script.RaiseTick();
                    // The player is revived after each frame, so a "die" line counts for exactly
                    // one frame.
                    player.IsDead = false;
                    ShowMessages();
                }
                // Money and drawn texts are printed once, after all frames. Since RaiseTick clears
                // UI.Drawn, only the last frame's texts appear.
                Console.WriteLine("money: $" + Game.Player.Money);
                foreach (var text in UI.Drawn)
                {
                    Console.WriteLine("  drawn \"{0}\" at ({1}, {2}) {3}", text.Caption, text.Position.X, text.Position.Y, text.Color.Name);
                }
            }
            else if (words[0] == "key" && Enum.TryParse(rest, out key))
            {
                // The rest must name a Keys member, such as "NumLock" or "PageDown". Enum.TryParse
                // also accepts a number.
                script.RaiseKeyUp(key);
                ShowMessages();
            }
            else if (words[0] == "die" && rest == "")
            {
                player.IsDead = true;
            }
            else if (Peds.TryGetValue(words[0], out ped) && States.ContainsKey(rest))
            {
                States[rest](ped);
            }
            else
            {
                Console.WriteLine("can't read: " + line);
            }
        }
    }

    /// <summary>
    /// Skip passes over the entries already printed. The host lists are never cleared here, so both
    /// counters only grow.
    /// </summary>
    private static void ShowMessages()
    {
        foreach (var subtitle in UI.Subtitles.Skip(shownSubtitles))
        {
            Console.WriteLine("subtitle: " + subtitle);
        }
        foreach (var notification in UI.Notifications.Skip(shownNotifications))
        {
            Console.WriteLine("notification: " + notification);
        }
        shownSubtitles = UI.Subtitles.Count;
        shownNotifications = UI.Notifications.Count;
    }
}
