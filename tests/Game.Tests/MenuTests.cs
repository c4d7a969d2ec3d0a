/*
 * Exercises the main menu through MainMenu.Load and Host.Click, and the pool demo scene through
 * Pools. It covers class buttons, tabs, panels, gem-priced upgrades, the menu's self-running
 * battle, leaderboard sign-in via Social, ad removal through Billing and ConsoliAds, analytics on
 * pause and quit, and pooled spawning. Console output is captured with Printed where the game
 * reports by printing.
 */
using System.Linq;
using Example;
using PathologicalGames;
using UnityEngine;
using UnityEngine.UI;
using VoxelBusters.NativePlugins;
using Xunit;

// The main menu's parts and the pool scene.
public class MenuTests : GameTest
{
    [Fact]
    public void ClassButtonsTabsAndPanelsShowWhatWasChosen()
    {
        MainMenu.Menu menu = MainMenu.Load();
        // The second class button shows the Giant's damage and selects it in GameManager.
        Host.Click(menu.Classes.ClassButtons[1].gameObject);
        Assert.Equal("30", menu.Classes.specification.damage.text);
        Assert.Equal(Id("Giant"), GameManager.Instance.characterId);

        // Tab 3 shows only the Heavy Panel and moves the highlight under itself.
        Host.Click(menu.Tabs[3].gameObject);
        Assert.Equal(new[] { "Heavy Panel" }, menu.Selection.armyClass.Where(panel => panel.activeSelf).Select(panel => panel.name));
        Assert.Same(menu.Tabs[3].transform, menu.Highlight.transform.parent);

        Host.Click(menu.ShowModes.gameObject);
        Assert.False(menu.MainPanel.gameObject.activeSelf);
        Assert.True(menu.ModePanel.activeSelf);
    }

    [Fact]
    public void UpgradesSpendGemsUntilTheLastLevel()
    {
        MainMenu.Menu menu = MainMenu.Load();
        Button giant = menu.RowButton("Giant");
        // The Giant's upgrade costs 60 of the 100 starting gems, leaving 40. Its row then shows
        // health 300, its price reads "M A X" and the button is disabled.
        Assert.Equal("60", MainMenu.Menu.Price(giant));
        Host.Click(giant.gameObject);
        Assert.Equal(40, SaveData.Instance.Gems);
        Assert.Equal("40", menu.Upgrades.GemsText.text);
        Assert.Equal("300", menu.Row("Giant").Health.text);
        Assert.Equal("M A X", MainMenu.Menu.Price(giant));
        Assert.False(giant.interactable);

        // The button is bound anew to the next level after each purchase.
        Button swordsman = menu.RowButton("Swordsman");
        // The Swordsman's upgrade costs 20, leaving 20. The next level's price, 40, is more than
        // that, so the second click only shows NotEnoughGems.
        Host.Click(swordsman.gameObject);
        Assert.Equal(20, SaveData.Instance.Gems);
        Assert.Equal("40", MainMenu.Menu.Price(swordsman));
        Host.Click(swordsman.gameObject);
        Assert.True(menu.Logic.NotEnoughGems.activeSelf);
        Assert.Equal(20, SaveData.Instance.Gems);
        Assert.Equal(1, SaveData.Instance.CharacterIDs[Id("Swordsman")].UpgradeID);

        SaveData.Instance = new SaveData();
        GSF_SaveLoad.LoadProgress();
        menu = MainMenu.Load();
        // After a reload, the maxed row's price reads "MAX", and the gems read 20.
        Assert.Equal("MAX", MainMenu.Menu.Price(menu.RowButton("Giant")));
        Assert.Equal("20", menu.Upgrades.GemsText.text);
    }

    [Fact]
    public void TheMenuBattleRunsByItselfWithoutAnEndScreen()
    {
        MainMenu.Menu menu = MainMenu.Load();
        // The menu starts its own three-against-three battle, which runs until one side is empty.
        // It neither sets BattleStarted nor changes the level.
        Assert.Equal(3, menu.Manager.TeamACount);
        Assert.Equal(3, menu.Manager.TeamBCount);
        Assert.True(Host.RunUntil(() => menu.Manager.TeamACount == 0 || menu.Manager.TeamBCount == 0, 120f));
        Assert.False(GameManager.Instance.BattleStarted);
        Assert.Equal(0, SaveData.Instance.Level);
    }

    [Fact]
    public void LeaderboardSignsInReportsAndSignsOut()
    {
        MainMenu.Menu menu = MainMenu.Load();
        string shown = Printed(() =>
        {
            // Sign-in happens within 2.1 s, and the score report is printed as shown.
            Host.Run(2.1f);
            Assert.True(Social.localUser.authenticated);
            Host.Click(menu.AddScore.gameObject);
            Host.Click(menu.ShowBoard.gameObject);
            Host.Click(menu.LogOut.gameObject);
        });
        Assert.Contains("leaderboard_top_score: best score 100", shown);
        Assert.False(Social.localUser.authenticated);

        // Offline, sign-in is not tried.
        Application.internetReachability = NetworkReachability.NotReachable;
        menu = MainMenu.Load();
        Host.Run(2.1f);
        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        Assert.False(Social.localUser.authenticated);
    }

    [Fact]
    public void PurchasesAreUnpaidUnlessTheProductIsOwned()
    {
        MainMenu.Menu menu = MainMenu.Load();
        // Buy and restore leave the ads on while the product is not owned.
        Host.Click(menu.Buy.gameObject);
        Host.Click(menu.Restore.gameObject);
        Assert.False(ConsoliAds.Instance.hideAds);

        // Once the product is owned, buying hides the ads and the banner.
        Billing.OwnForTestOnly("remove_ads");
        Host.Click(menu.Buy.gameObject);
        Assert.True(ConsoliAds.Instance.hideAds);
        Assert.False(ConsoliAds.Instance.bannerShown);
    }

    [Fact]
    public void AnalyticsReportsStartPauseResumeAndQuit()
    {
        string shown = Printed(() =>
        {
            MainMenu.Load();
            Host.Broadcast("OnApplicationPause", false);
            Host.Broadcast("OnApplicationPause", true);
            Host.Broadcast("OnApplicationPause", false);
            Host.Broadcast("OnApplicationQuit", null);
        });
        // Substring(15) cuts the 15-character "GameAnalytics: " prefix. The load and four
        // broadcasts must give exactly these four lines, in order.
        Assert.Equal(new[] { "Start GameStart", "Complete GamePaused", "Start GameResume", "Complete GameQuit" },
            shown.Split('\n').Where(line => line.StartsWith("GameAnalytics: ")).Select(line => line.Substring(15).Trim()));
    }

    [Fact]
    public void PoolsSpawnReuseAndDespawnWithTheirMessages()
    {
        Pools.Demo demo = null;
        string shown = Printed(() =>
        {
            // demo is assigned inside the lambda while the console is captured.
            demo = Pools.Load(false);
            Host.Run(5.5f);
        });
        SpawnPool audio = Pools.Find("Audio");
        // The music despawned at 2 s was spawned again at 3 s.
        Assert.Equal(1, Pools.Count(audio, "Music", true));
        Assert.Equal(0, Pools.Count(audio, "Music", false));
        Assert.Equal(8, Pools.Count(Pools.Find("Particles"), "Sparkle", true));
        Assert.Contains("OnSpawned running for 'Sparkle", shown);
        Assert.Contains("OnDespawned unning for 'Burst", shown);
        Assert.Equal(1, Pools.Count(Pools.Find("Particles"), "Burst", false));

        shown = Printed(() =>
        {
            // The other demo variant runs RunMe for the Shapes pool. About 2 s later the Particles
            // pool is gone.
            demo = Pools.Load(true);
            Host.Run(2.1f);
        });
        Assert.Contains("RunMe ran for pool Shapes", shown);
        Assert.NotNull(Pools.Find("Shapes"));
        Host.Run(2f);
        Assert.Null(Pools.Find("Particles"));
    }

    [Fact]
    public void PropsColourParticlesAndRemoveThemselves()
    {
        Pools.Demo demo = Pools.Load(false);
        // Every fire shares the FireColors gradient instance.
        Assert.All(demo.Fires, fire => Assert.Same(demo.FireColors, fire.colorOverLifetime.color.gradient));
        // The puff is gone one frame after DestroyItself. The wreck is still there, and is gone 3
        // s later.
        demo.Puff.DestroyItself();
        Host.Frame();
        Assert.True(demo.Puff == null);
        Assert.True(demo.Wreck != null);
        Host.Run(3f);
        Assert.True(demo.Wreck == null);
    }
}
