// The player's part in the battle scenes, and the editor's CSV export.
using System.Collections.Generic;
using System.Linq;
using CsvFiles;
using UnityEngine;

namespace Example
{
    /// <summary>
    /// Drives the battle scenes as a player would and prints what the screens and game state show,
    /// plus the editor's meta export round trip. GamePlay, Sandbox and Toturial each start from
    /// Battle.Load, place troops on grid cells and press start. GamePlay hands the battle run to
    /// ShowBattle, which also checks the joystick-driven battle camera and picks the end screen.
    /// Export has nothing to do with battles and works only on the imported meta rows.
    /// </summary>
    public static class Scenes
    {
        static void ShowBattle(Battle battle, string title)
        {
            Game.Print("Team A: " + string.Join(", ", battle.Manager.TeamA_NPC.Select(npc => npc.AITransform.name)));
            Game.Print("Team B: " + string.Join(", ", battle.Manager.TeamB_NPC.Select(npc => npc.AITransform.name)));
            battle.PressStart();
            Game.Print("Battle started: " + GameManager.Instance.BattleStarted + ", placement camera on: " + battle.Placement.enabled + ", battle camera on: " + battle.Movement.enabled);
            // The joystick is held through the battle and until the action camera hands back; the
            // battle camera answers it once its 5 s glide to the start is done.
            Host.SetAxis("Vertical 1", 1f);
            Host.SetAxis("Mouse X", 0.5f);
            // RunToEnd gives up after 240 s and returns whether the battle ended; the result is
            // printed as is.
            bool ended = battle.RunToEnd(240f);
            Game.Print(title + " ended: " + ended + " at " + Time.time.ToString("0.0") + " s; action camera slow motion seen: " + battle.SlowMotion);
            // Three more seconds pass with the axes still held, then both are released.
            Host.Run(3f);
            Host.SetAxis("Vertical 1", 0f);
            Host.SetAxis("Mouse X", 0f);
            Game.Print("Battle camera after the joystick: " + battle.Movement.transform.position + " (it started at " + battle.Movement.StartPos.position + ")");
            // An active BattleLoose means the battle was lost; otherwise BattleCompleted is shown.
            Game.Show("End screen", battle.Manager.BattleLoose.activeSelf ? battle.Manager.BattleLoose : battle.Manager.BattleCompleted);
        }

        // A level: the troop menu, placement with its refusals, the battle and its end screen; then
        // the next level, lost.
        public static void GamePlay()
        {
            Battle battle = Battle.Load("GamePlay", false);
            // The saved Level is printed plus one.
            Game.Print("Level " + (SaveData.Instance.Level + 1) + ": " + string.Join(", ", battle.Manager.TeamB_NPC.Select(npc => npc.AITransform.name)));
            Game.Print("[Troop menu]");
            Game.ShowTroops(battle.Troops);
            // Start is pressed before any troop is placed, and the canvas shown next records the
            // refusal.
            battle.PressStart();
            Game.Show("Start pressed before placing", battle.Canvas);
            battle.Select("Swordsman");
            Game.Show("Swordsman chosen", battle.Troops.specification.gameObject);
            battle.Select("Dragon");
            Game.Print("Dragon chosen: Locked panel shown " + battle.Troops.Locked.activeInHierarchy);
            // Place takes the troop name, false for grid A or true for grid B, and one or more
            // cell numbers.
            battle.Place("Swordsman", false, 0, 1);
            battle.Place("Archer", false, 3, 4);
            battle.Place("Giant", false, 6);
            battle.Place("Tank", false, 9, 10, 11);
            Game.Print("Coins " + battle.Spawner.Coins + "; not enough coins shown: " + battle.Spawner.NotEnoughCoins.activeSelf + "; melee placed " + battle.Spawner.MeleePlacedA);
            // Touching the occupied cell 0 takes the Swordsman back; the next print shows the
            // refund and the melee count.
            battle.Touch(battle.Cell(false, 0));
            Game.Print("Swordsman on cell 0 taken back: coins " + battle.Spawner.Coins + ", melee placed " + battle.Spawner.MeleePlacedA);
            // The Knight goes onto the cell freed by the take-back.
            battle.Place("Knight", false, 0);
            ShowBattle(battle, "Level " + (SaveData.Instance.Level + 1));
            Game.Print("Level reached: " + (SaveData.Instance.Level + 1));

            // Loading GamePlay again starts the next level, as SaveData now holds it.
            battle = Battle.Load("GamePlay", false);
            Game.Print("Level " + (SaveData.Instance.Level + 1) + ": " + string.Join(", ", battle.Manager.TeamB_NPC.Select(npc => npc.AITransform.name)));
            battle.Place("Swordsman", false, 4);
            ShowBattle(battle, "Level " + (SaveData.Instance.Level + 1));
            Game.Print("Level reached: " + (SaveData.Instance.Level + 1));
        }

        // Sandbox battles, one per unit family (the epics stay locked), each against two of the
        // troop chosen for grid B.
        public static void Sandbox(string family, string against)
        {
            // With no family given, all eleven families run, one fresh battle each.
            string[] families = family != null ? new[] { family } : new[] { "Swordsman", "Giant", "Archer", "Gunner", "Knight", "Ram", "Tank", "Carrier", "Fighter", "Helicopter", "Bomber" };
            foreach (string troop in families)
            {
                // The second argument opens the scene in sandbox mode.
                Battle battle = Battle.Load("GamePlay", true);
                battle.Place(troop, false, 4);
                // Two of the chosen troop go on cells 4 and 7 of grid B, facing one unit on cell 4
                // of grid A.
                battle.Place(against, true, 4, 7);
                // Gems are read before start so the print shows the count before and after the
                // battle.
                int gems = SaveData.Instance.Gems;
                battle.PressStart();
                bool ended = battle.RunToEnd(240f);
                Game.Print(troop + " vs 2 " + against + ": ended " + ended + " at " + Time.time.ToString("0.0") + " s: " + battle.Manager.SandBoxWinText.text
                    + " (A killed " + battle.Manager.CompleteGameKilledTeamA.text + ", B killed " + battle.Manager.CompleteGameKilledTeamB.text + "); gems " + gems + " -> " + SaveData.Instance.Gems);
            }
        }

        // The tutorial: troop clicks answer only at step 2, and the end shows ToturialComplete.
        public static void Toturial()
        {
            Battle battle = Battle.Load("Toturial", false);
            Game.Show("Tutorial", battle.Canvas);
            // Selected before any step button is clicked, to show how the troop menu answers at
            // that step.
            battle.Select("Swordsman");
            Game.Print("Troop clicked at step " + battle.Tutorial.val + ": spec panel shown " + battle.Troops.specification.gameObject.activeInHierarchy);
            // The buttons of steps 0 and 1 are clicked in order to reach the step at which troop
            // clicks answer.
            Host.Click(battle.Tutorial.Steps[0].GetComponentInChildren<UnityEngine.UI.Button>().gameObject);
            Host.Click(battle.Tutorial.Steps[1].GetComponentInChildren<UnityEngine.UI.Button>().gameObject);
            battle.Select("Swordsman");
            Game.Print("Troop clicked at step " + battle.Tutorial.val + ": spec panel shown " + battle.Troops.specification.gameObject.activeInHierarchy);
            battle.Place("Swordsman", false, 4);
            battle.Place("Archer", false, 7);
            Host.Click(battle.Tutorial.Steps[2].GetComponentInChildren<UnityEngine.UI.Button>().gameObject);
            Host.Click(battle.Tutorial.Steps[3].GetComponentInChildren<UnityEngine.UI.Button>().gameObject);
            battle.PressStart();
            // Eight seconds cover the camera's glide before its position is printed.
            Host.Run(8f);
            Game.Print("Camera after the glide to the battle view: " + battle.Placement.transform.position);
            bool ended = battle.RunToEnd(240f);
            // TeamBTotal comes from the unit placed in the scene, since no level is built here.
            Game.Print("Tutorial battle ended: " + ended + "; no level built, team B was " + battle.Manager.TeamBTotal + " unit from the scene");
            Game.Show("End", battle.Canvas);
        }

        // The editor's export: the imported rows written with ToCsv, then read back.
        public static void Export(string path)
        {
            foreach (GameMetaData character in GameMeta.GetMetaList())
            {
                // One line per character, with one segment per upgrade level.
                Game.Print(character.CharacterName + " (" + character.CharacterType + "): " + string.Join(" | ", character.CharacterAttributes.Select(level =>
                    level.UpgradeLevel + " health " + level.Health + " damage " + level.Damage + " speed " + level.Speed + " range " + level.AttackRange
                    + " delay " + level.AttackDelay + " coins " + level.CoinsPrice + " gems " + level.GemsPrice)));
            }
            // CsvDestination adds the extension to a name without it; the file is read back by its full name.
            path = path.EndsWith(".csv") ? path : path + ".csv";
            // The imported rows are copied into SaveMeta before ToCsv writes them.
            SaveMeta.Instance.Meta = ReadDataFromJSON.Instance.Meta;
            SaveMeta.Instance.Meta.ToCsv(path);
            List<MetaInfo> back = CSVParsing.Instance.readData(path);
            // Each row is serialized with JsonUtility and compared in order, so the rows must
            // match field for field and position for position.
            Game.Print("Exported " + SaveMeta.Instance.Meta.Count + " rows to " + path + "; read back " + back.Count + " rows, equal: "
                + back.Select(JsonUtility.ToJson).SequenceEqual(SaveMeta.Instance.Meta.Select(JsonUtility.ToJson)));
        }
    }
}
