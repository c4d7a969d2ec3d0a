/*
 * Drives the battle scenes through the Battle helper, as a player would. Each test loads
 * "GamePlay" or "Toturial", selects troops and places them on numbered cells of one side, presses
 * start and advances simulated time with Host.Run, Host.RunUntil or RunToEnd. It then checks the
 * shared GameManager.Instance, the scene's NPCManager lists and counters, and SaveData.Instance. A
 * saved result is checked by swapping in a new SaveData and calling GSF_SaveLoad.LoadProgress, so
 * it must have reached the file in the test's own save folder.
 */
using System.Linq;
using Example;
using UnityEngine;
using Xunit;

// The battle scenes as the player plays them.
public class BattleTests : GameTest
{
    [Fact]
    public void TroopMenuShowsPricesAndSelectsTheClickedTroop()
    {
        // The false flag loads the level mode, whose enemy team is already placed (see
        // ALevelWonMovesOnAndALevelLostKeepsIt). The true flag used elsewhere loads the sandbox,
        // where both sides start empty.
        Battle battle = Battle.Load("GamePlay", false);
        Assert.Equal("10", Game.Troop(battle.Troops, "Swordsman").PriceTextBox.text);
        // A troop that is not unlocked shows the word Locked where the price would be.
        Assert.Equal("Locked", Game.Troop(battle.Troops, "Dragon").PriceTextBox.text);

        // Selecting writes the choice into GameManager.Instance: the character id, the coin price
        // and the prefab that the next touched cell will receive.
        battle.Select("Giant");
        Assert.True(battle.Troops.specification.gameObject.activeInHierarchy);
        Assert.Equal("30", battle.Troops.specification.damage.text);
        Assert.Equal("2", battle.Troops.specification.speed.text);
        Assert.Equal(Id("Giant"), GameManager.Instance.characterId);
        Assert.Equal(50, GameManager.Instance.PriceOfObjectToInstantiate);
        Assert.Same(battle.Prefabs.Units["Giant"], GameManager.Instance.Prefab_to_Instantiate);

        // A locked troop opens the Locked panel and hides the specification, but the Giant chosen
        // before stays selected, so a following placement would still use it.
        battle.Select("Dragon");
        Assert.True(battle.Troops.Locked.activeInHierarchy);
        Assert.False(battle.Troops.specification.gameObject.activeInHierarchy);
        Assert.Equal(Id("Giant"), GameManager.Instance.characterId);
    }

    [Fact]
    public void PlacingAndTakingBackPaysCoinsAndCountsMelee()
    {
        // The Swordsman's second level is bought: it costs 12 and deals 13.
        GameMeta.InitializeMetaList(false);
        // The save is indexed by character id, which works because InitializeMetaList seeds one
        // row per id in order. It is written to disk before the scene loads, so the placement uses
        // the level-two price and damage.
        SaveData.Instance.CharacterIDs[Id("Swordsman")].UpgradeID = 1;
        GSF_SaveLoad.SaveProgress();
        Battle battle = Battle.Load("GamePlay", false);
        // Two cells at 12 coins each: the coins start at 300, so 300 - 24 = 276, and the melee
        // count becomes 2.
        battle.Place("Swordsman", false, 0, 1);
        Assert.Equal(276, battle.Spawner.Coins);
        Assert.Equal("276", battle.Spawner.CoinsText.text);
        Assert.Equal(13f, battle.Cell(false, 0).GetObjectOccupied().GetComponent<NPCBehaviour>().Damage);
        Assert.Equal(2, battle.Spawner.MeleePlacedA);
        Assert.Equal(2, battle.Manager.TeamA_NPC.Count);
        Assert.True(battle.Cell(false, 1).GetBoolOccupied());

        // A touch on an occupied cell takes its unit back, whatever troop is chosen.
        GameObject taken = battle.Cell(false, 1).GetObjectOccupied();
        // The touched cell is occupied, so the swordsman is sold back for its 12 coins: 276 + 12 =
        // 288. It leaves both team lists and is destroyed.
        battle.Place("Archer", false, 1);
        Assert.Equal(288, battle.Spawner.Coins);
        Assert.Equal(1, battle.Spawner.MeleePlacedA);
        Assert.False(battle.Cell(false, 1).GetBoolOccupied());
        Assert.Single(battle.Manager.TeamA_NPC);
        Assert.Single(battle.Manager.TeamA_NPCManager);
        // Unity's == reports a destroyed object as null, which Assert.Null would not see.
        Assert.True(taken == null);

        // Archer stays the chosen troop after the take-back, so this touch buys an archer: 288 -
        // 273 = 15 coins. The melee count stays 1 because an archer is not melee.
        battle.Touch(battle.Cell(false, 2));
        Assert.Equal(273, battle.Spawner.Coins);
        Assert.Equal(1, battle.Spawner.MeleePlacedA);
        Assert.Equal(NPCTeams.TeamA, battle.Cell(false, 2).GetObjectOccupied().GetComponent<NPCBehaviour>().Team);

        // The coins are set below the Tank's price, so the touch only shows the NotEnoughCoins
        // message and leaves both the coins and the cell unchanged.
        battle.Spawner.Coins = 10;
        battle.Place("Tank", false, 3);
        Assert.True(battle.Spawner.NotEnoughCoins.activeSelf);
        Assert.False(battle.Cell(false, 3).GetBoolOccupied());
        Assert.Equal(10, battle.Spawner.Coins);
    }

    [Fact]
    public void StartIsRefusedUntilBothTeamsHaveTroops()
    {
        Battle battle = Battle.Load("GamePlay", true);
        battle.Place("Swordsman", false, 0);
        // Only team A has troops, so start is refused and the pop-up explains why.
        battle.PressStart();
        GameObject popUp = battle.Manager.info.PopUp;
        Assert.False(GameManager.Instance.BattleStarted);
        Assert.True(popUp.activeSelf);
        Assert.Equal("Place troops on both sides first", popUp.GetComponentInChildren<UnityEngine.UI.Text>().text);
        // After 1.5 s the pop-up's animated scale has settled at one.
        Host.Run(1.5f);
        Assert.Equal(Vector3.one, popUp.transform.localScale);

        battle.Place("Swordsman", true, 0);
        Assert.Equal(1, battle.Spawner.MeleePlacedB);
        // With a troop on each side, start is accepted: placing ends and team A's grid is hidden.
        battle.PressStart();
        Assert.True(GameManager.Instance.BattleStarted);
        Assert.False(GameManager.Instance.isPlacing);
        Assert.False(battle.Manager.GridA.activeSelf);
    }

    [Theory]
    [InlineData("Giant")]
    [InlineData("Archer")]
    [InlineData("Gunner")]
    [InlineData("Knight")]
    [InlineData("Ram")]
    [InlineData("Tank")]
    [InlineData("Carrier")]
    [InlineData("Fighter")]
    [InlineData("Helicopter")]
    [InlineData("Bomber")]
    public void EachUnitFamilyFightsToTheSandboxEndScreen(string troop)
    {
        // Each troop in the list fights one Swordsman on cell 4 of the other side.
        Battle battle = Battle.Load("GamePlay", true);
        battle.Place(troop, false, 4);
        battle.Place("Swordsman", true, 4);
        // Gems are read before the fight so that the sandbox reward of 10 can be checked against
        // them.
        int gems = SaveData.Instance.Gems;
        battle.PressStart();
        bool ended = false;
        // ended is assigned inside the lambda, so the console can be captured while the battle
        // runs for up to 240 s. No printed line may contain "Exception".
        Assert.DoesNotContain("Exception", Printed(() => ended = battle.RunToEnd(240f)));
        Assert.True(ended);

        NPCManager manager = battle.Manager;
        Assert.True(manager.TeamACount == 0 || manager.TeamBCount == 0);
        // Team A is the blue side, so an empty team B means "Blue Team Win".
        Assert.Equal(manager.TeamBCount == 0 ? "Blue Team Win" : "Red Team Win", manager.SandBoxWinText.text);
        // Killed counts the enemies placed minus those left, e.g. 1 placed - 0 left shows "1".
        Assert.Equal((manager.TeamBTotal - manager.TeamBCount).ToString(), manager.CompleteGameKilledTeamA.text);
        Assert.Equal((manager.TeamATotal - manager.TeamACount).ToString(), manager.CompleteGameDeadTeamA.text);
        // Reloading from disk proves the 10 gems were saved, while a sandbox win leaves the level
        // at 0.
        SaveData.Instance = new SaveData();
        GSF_SaveLoad.LoadProgress();
        Assert.Equal(gems + 10, SaveData.Instance.Gems);
        Assert.Equal(0, SaveData.Instance.Level);
    }

    [Fact]
    public void ADeadUnitLeavesBothListsAndTheLastOneEndsTheBattle()
    {
        Battle battle = Battle.Load("GamePlay", true);
        battle.Place("Swordsman", false, 4);
        // One swordsman faces two archers, on cells 0 and 4.
        battle.Place("Archer", true, 0, 4);
        battle.PressStart();
        NPCBehaviour first = battle.Manager.TeamB_NPC[0].AI;
        NPCBehaviour second = battle.Manager.TeamB_NPC[1].AI;

        // 1000 damage kills at once. Within 0.2 s the dead archer leaves both TeamB lists, its
        // name gains "(DEAD)" and the battle goes on with one enemy.
        first.ReceiveDamage(1000f);
        Host.Run(0.2f);
        Assert.Equal(new[] { second }, battle.Manager.TeamB_NPC.Select(npc => npc.AI));
        Assert.Equal(new[] { second.GetComponent<NPCStateManager>() }, battle.Manager.TeamB_NPCManager);
        Assert.Equal(1, battle.Manager.TeamBCount);
        Assert.EndsWith("(DEAD)", first.name);
        Assert.True(GameManager.Instance.BattleStarted);

        // The last kill ends the battle within 5 s and starts slow motion. After one more second,
        // Time.timeScale is back at 1.
        second.ReceiveDamage(1000f);
        Assert.True(battle.RunToEnd(5f));
        Assert.Empty(battle.Manager.TeamB_NPCManager);
        Assert.False(GameManager.Instance.BattleStarted);
        Assert.Equal("Blue Team Win", battle.Manager.SandBoxWinText.text);
        Assert.True(battle.SlowMotion);
        Host.Run(1f);
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void MeleeNeverTargetsFliers()
    {
        Battle battle = Battle.Load("GamePlay", true);
        battle.Place("Swordsman", false, 4);
        battle.Place("Helicopter", true, 4);
        battle.PressStart();
        NPCBehaviour swordsman = battle.Manager.TeamA_NPC[0].AI;
        NPCBehaviour helicopter = battle.Manager.TeamB_NPC[0].AI;
        // After 5 s the swordsman still has no target while the helicopter attacks it.
        // CurrentAttackers counts the attackers on each unit: 1 on the swordsman, 0 on the
        // helicopter. The helicopter then wins for team B.
        Host.Run(5f);
        Assert.Null(swordsman.TargetAI_B);
        Assert.Equal(0, helicopter.CurrentAttackers);
        Assert.Same(swordsman, helicopter.TargetAI_B);
        Assert.Equal(1, swordsman.CurrentAttackers);
        Assert.True(battle.RunToEnd(120f));
        Assert.Equal("Red Team Win", battle.Manager.SandBoxWinText.text);
    }

    [Fact]
    public void MeleeTakesTheNearestFreeGroundEnemyPastFliers()
    {
        Battle battle = Battle.Load("GamePlay", true);
        // Two swordsmen are placed on cells 4 and 7.
        battle.Place("Swordsman", false, 4, 7);
        // The flier is the nearest enemy of both swordsmen and the giant on cell 4 the next: one
        // swordsman takes that giant, the other the giant that no one attacks yet.
        battle.Place("Helicopter", true, 5);
        battle.Place("Giant", true, 4, 0);
        battle.PressStart();
        Host.Run(0.2f);
        // Skip(1) drops the helicopter, which is first in TeamB_NPC because it was placed first.
        NPCBehaviour[] giants = battle.Manager.TeamB_NPC.Skip(1).Select(npc => npc.AI).ToArray();
        // Both giants are targeted, and each by exactly one swordsman.
        Assert.Equal(2, battle.Manager.TeamA_NPC.Select(npc => npc.AI.TargetAI_B).Intersect(giants).Count());
        Assert.All(giants, g => Assert.Equal(1, g.CurrentAttackers));
    }

    [Fact]
    public void ACarKilledWhileDrivingStopsWhereItDied()
    {
        Battle battle = Battle.Load("GamePlay", true);
        battle.Place("Ram", false, 4);
        battle.Place("Giant", true, 4);
        battle.PressStart();
        NPCBehaviour ram = battle.Manager.TeamA_NPC[0].AI;
        // After 2 s the ram is in Chase, i.e. driving. It is then killed, and over the next 3 s it
        // must move less than 1 unit.
        Host.Run(2f);
        Assert.Equal(NPCStates.Chase, ram.GetComponent<NPCStateManager>().State);
        ram.ReceiveDamage(100000f);
        Vector3 died = ram.transform.position;
        Host.Run(3f);
        Assert.True(Vector3.Distance(died, ram.transform.position) < 1f);
    }

    [Fact]
    public void APlaneLandsOnItsShipUntilTheShipIsGone()
    {
        Battle battle = Battle.Load("GamePlay", true);
        battle.Place("Carrier", false, 4);
        battle.Place("Giant", true, 4);
        battle.PressStart();
        // Team A also holds the carrier's plane, so the carrier is picked out by its name.
        NPCBehaviour ship = battle.Manager.TeamA_NPC.Single(npc => npc.AITransform.name == "Carrier").AI;
        // Single requires the carrier to hold exactly one plane at its stopping point.
        NPCStateManager plane = ship.PlaneStoppingPoint.Single().GetComponent<NPCStateManager>();
        // The plane must land (FlyDown), take off (FlyUp) and return to Search, each step within
        // its time limit.
        Assert.True(Host.RunUntil(() => plane.State == NPCStates.FlyDown, 30f));
        Assert.True(Host.RunUntil(() => plane.State == NPCStates.FlyUp, 10f));
        Assert.True(Host.RunUntil(() => plane.State == NPCStates.Search, 10f));

        ship.ReceiveDamage(1000f);
        // Once the carrier is dead, the plane does not fly down again within 30 s and stays on
        // team A.
        Assert.False(Host.RunUntil(() => plane.State == NPCStates.FlyDown, 30f));
        Assert.Equal(NPCTeams.TeamA, plane.GetComponent<NPCBehaviour>().Team);
    }

    [Fact]
    public void ALevelWonMovesOnAndALevelLostKeepsIt()
    {
        Battle battle = Battle.Load("GamePlay", false);
        // Level 0's enemies are two swordsmen and an archer.
        Assert.Equal(new[] { "Swordsman", "Swordsman", "Archer" }, battle.Manager.TeamB_NPC.Select(npc => npc.AITransform.name));
        // Tanks on cells 3 and 4 and archers on 6 and 7 beat level 0: three killed, and level 1 is
        // saved.
        battle.Place("Tank", false, 3, 4);
        battle.Place("Archer", false, 6, 7);
        battle.PressStart();
        Assert.True(battle.RunToEnd(240f));
        Assert.True(battle.Manager.BattleCompleted.activeSelf);
        Assert.Equal("3", battle.Manager.CompleteGameKilledTeamA.text);
        SaveData.Instance = new SaveData();
        GSF_SaveLoad.LoadProgress();
        Assert.Equal(1, SaveData.Instance.Level);

        battle = Battle.Load("GamePlay", false);
        Assert.Equal(new[] { "Giant", "Knight", "Archer", "Gunner" }, battle.Manager.TeamB_NPC.Select(npc => npc.AITransform.name));
        // A lone swordsman loses to level 1's four enemies. The fail screen shows 1 dead, and the
        // saved level stays 1.
        battle.Place("Swordsman", false, 4);
        battle.PressStart();
        Assert.True(battle.RunToEnd(240f));
        Assert.True(battle.Manager.BattleLoose.activeSelf);
        Assert.Equal("1", battle.Manager.FailGameDeadTeamA.text);
        SaveData.Instance = new SaveData();
        GSF_SaveLoad.LoadProgress();
        Assert.Equal(1, SaveData.Instance.Level);

        // Past the last level, the last one is fought again.
        SaveData.Instance.Level = 9;
        // The level is set in memory only, and the load must print no "Exception" and field 8
        // enemies.
        Assert.DoesNotContain("Exception", Printed(() => battle = Battle.Load("GamePlay", false)));
        Assert.Equal(8, battle.Manager.TeamB_NPC.Count);
    }

    [Fact]
    public void TutorialLetsTroopClicksThroughOnlyAtStepTwo()
    {
        Battle battle = Battle.Load("Toturial", false);
        // Before step two of the tutorial, a troop click neither opens the specification nor
        // selects a prefab.
        battle.Select("Archer");
        Assert.False(battle.Troops.specification.gameObject.activeInHierarchy);
        Assert.Null(GameManager.Instance.Prefab_to_Instantiate);

        // Two steps take the tutorial to step index 2, where troop clicks go through.
        battle.Tutorial.NextStep();
        battle.Tutorial.NextStep();
        Assert.True(battle.Tutorial.Steps[2].activeSelf);
        battle.Select("Archer");
        Assert.True(battle.Troops.specification.gameObject.activeInHierarchy);
        battle.Touch(battle.Cell(false, 4));
        battle.PressStart();
        // The tutorial's enemy side holds a single unit.
        Assert.Equal(1, battle.Manager.TeamBTotal);
        Host.Run(7f);
        // 7 s after start the play-time camera has reached the placement camera's position, within
        // 0.5.
        Assert.True(Vector3.Distance(battle.Placement.PlayTimeCam.position, battle.Placement.transform.position) < 0.5f);
        Assert.True(battle.RunToEnd(120f));
        // Only the tutorial's end screen shows, and the saved level stays 0.
        Assert.True(battle.Manager.ToturialComplete.activeSelf);
        Assert.False(battle.Manager.BattleCompleted.activeSelf || battle.Manager.BattleLoose.activeSelf);
        Assert.Equal(0, SaveData.Instance.Level);
    }

    [Fact]
    public void CamerasGlideMoveWithinLimitsAndShakeBack()
    {
        Battle battle = Battle.Load("GamePlay", true);
        PlacementCamera placement = battle.Placement;
        // After 7.5 s the placement camera has glided to StartPos and its canvas group is fully
        // visible.
        Host.Run(7.5f);
        Assert.True(Vector3.Distance(placement.StartPos.position, placement.transform.position) < 0.5f);
        Assert.Equal(1f, placement.Group.alpha);
        Host.SetAxis("Horizontal", 1f);
        // Holding Horizontal for 20 s stops x at xMaxLimit, compared to 3 decimals.
        Host.Run(20f);
        Assert.Equal(placement.xMaxLimit, placement.transform.position.x, 3);
        Host.SetAxis("Horizontal", 0f);

        // Bombers fight long enough, and without melee hits, whose shakes would hold the camera.
        battle.Place("Bomber", false, 4);
        battle.Place("Bomber", true, 4);
        battle.PressStart();
        CameraMovement movement = battle.Movement;
        // After 5.5 s of battle, forward and sideways input are held for 5 s. The camera's
        // position must stay inside each limit.
        Host.Run(5.5f);
        Host.SetAxis("Vertical 1", 50f);
        Host.SetAxis("Mouse X", 20f);
        Host.Run(5f);
        Vector3 at = movement.transform.position;
        Assert.InRange(at.x, movement.xMinLimit, movement.xMaxLimit);
        Assert.InRange(at.z, movement.zMinLimit, movement.zMaxLimit);
        // Forward is pitched down, so the move ends at the lowest height.
        Assert.Equal(movement.yMinLimit, at.y, 3);
        Host.SetAxis("Vertical 1", 0f);
        Host.SetAxis("Mouse X", 0f);
        Host.Run(3f);

        // localPosition is taken at rest. A shake moves it within 0.1 s and returns it to within
        // 0.01 after 1.2 s more.
        Vector3 still = movement.transform.localPosition;
        movement.CameraShake();
        Host.Run(0.1f);
        Assert.NotEqual(still, movement.transform.localPosition);
        Host.Run(1.2f);
        Assert.True(Vector3.Distance(still, movement.transform.localPosition) < 0.01f);
    }

    [Fact]
    public void CarsGetOneWheelColliderPerWheelUnderOneWheelsChild()
    {
        Battle battle = Battle.Load("GamePlay", true);
        CarCreating car = battle.Prefabs.Units["Tank"].GetComponent<CarCreating>();
        // The prefab itself is built, not a placed copy.
        car.CreateWheelColliders();
        Transform[] wheels = car.transform.Cast<Transform>().Where(child => child.name == "Wheels").ToArray();
        Assert.Single(wheels);
        // It gets one "Wheels" child, which holds one child per wheel, in order and with the
        // wheel's name. Their colliders are the car's WheelCollider array, each with radius 4.5,
        // and the first sits at the first wheel.
        Assert.Equal(car.Wheels.Select(wheel => wheel.name), wheels[0].Cast<Transform>().Select(child => child.name));
        Assert.Equal(wheels[0].GetComponentsInChildren<WheelCollider>(), car.WheelCollider);
        Assert.All(car.WheelCollider, collider => Assert.Equal(4.5f, collider.radius));
        Assert.Equal(car.Wheels[0].position, car.WheelCollider[0].transform.position);

        battle.Place("Tank", false, 4);
        Host.Run(0.1f);
        CarCreating placed = battle.Cell(false, 4).GetObjectOccupied().GetComponent<CarCreating>();
        // After 0.1 s the placed tank's rigidbody centre of mass equals its com transform,
        // converted into the car's local space.
        Assert.Equal(placed.transform.InverseTransformPoint(placed.com.position), placed.rb.centerOfMass);
    }
}
