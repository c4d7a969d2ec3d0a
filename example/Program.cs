// The start: plays Unity's part for one scene of the game and prints what its screens show.
// dotnet run --project example -- <MainMenu|GamePlay|Sandbox|Toturial|Pools|Export> [--csv file] [--save folder] [--out file]
//     [--family troop] [--against troop]
using System;
using System.IO;
using System.Linq;
using UnityEngine;

namespace Example
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            string scene = args.Length > 0 ? args[0] : "MainMenu";
            string csv = Option(args, "--csv", null);
            string save = Option(args, "--save", Path.Combine(Path.GetTempPath(), "GameSave"));
            Game.Start(save);
            Game.Import(csv);
            Game.Print("== " + scene + " (save folder " + save + ")");
            switch (scene)
            {
                case "MainMenu": MainMenu.Run(); break;
                case "GamePlay": Scenes.GamePlay(); break;
                case "Sandbox": Scenes.Sandbox(Option(args, "--family", null), Option(args, "--against", "Swordsman")); break;
                case "Toturial": Scenes.Toturial(); break;
                case "Pools": Pools.Run(); break;
                case "Export": Scenes.Export(Option(args, "--out", Path.Combine(save, "Export.csv"))); break;
                default:
                    Game.Print("Unknown scene " + scene);
                    return 1;
            }
            return 0;
        }

        static string Option(string[] args, string name, string fallback)
        {
            int at = Array.IndexOf(args, name);
            return at >= 0 && at + 1 < args.Length ? args[at + 1] : fallback;
        }
    }
}
