// The "MainMenu" scene as its scene file holds it: troop menu with class tabs, upgrade shop, graphics
// settings, leaderboard, purchases, analytics and the background battle; and the player's clicks on it.
using System.Linq;
using PathologicalGames;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using VoxelBusters.NativePlugins;

namespace Example
{
    public static class MainMenu
    {
        /// <summary>
        /// Product ids for both the billing settings and PurchaseController; index 0 is what the
        /// Remove Ads button buys.
        /// </summary>
        public static readonly string[] ProductIds = { "remove_ads", "gem_pack" };

        /// <summary>
        /// Holds the objects Build makes, so Run can click them and read them back.
        /// </summary>
        public class Menu
        {
            public Prefabs Prefabs;
            public GameObject Canvas;
            // Troop menu, class buttons, type tabs, panel swap.
            public ButtonsInstantiateManager Troops;
            public ClassContainer Classes;
            public ArmySelection Selection;
            public Button[] Tabs;
            public GameObject Highlight;
            public ActiveDeactiveObjects MainPanel;
            public GameObject ModePanel;
            public Button ShowModes, HideModes;
            // Upgrade shop.
            public UpgradeCharacters Upgrades;
            public UpgradeLogic Logic;
            // Graphics settings.
            public GraphicsSettings Graphics;
            public Slider Quality;
            public Toggle PostProcessing;
            public Button SettingsButton;
            // Leaderboard, purchases, analytics.
            public LeaderBoardScript LeaderBoard;
            public Button AddScore, ShowBoard, LogOut;
            public PurchaseController Purchase;
            public Button Buy, Restore;
            public ReportAnalytics Analytics;
            // Background battle.
            public NPCManager Manager;
            public LevelManager Levels;

            public UpgradeInfo Row(string troop)
            {
                // Finds the upgrade row whose troop label matches; First throws
                // InvalidOperationException when none does.
                return Upgrades.Info.First(info => info.TroopName.text == troop);
            }

            public Button RowButton(string troop)
            {
                // Info and ClassButtons are read as parallel lists: the row's index in Info picks
                // its button. Row throws first when the troop has no row.
                return Upgrades.ClassButtons[Upgrades.Info.IndexOf(Row(troop))];
            }

            public static string Price(Button button)
            {
                // Takes the first Text on the button or below it as its price. Affordable's
                // int.Parse needs that text to hold a whole number.
                return button.GetComponentInChildren<Text>().text;
            }

            public void Build()
            {
                SpawnPool pool = Game.Battlefield();
                Prefabs = new Prefabs();
                GameObject cam = new GameObject("Main Camera");
                // Tagged MainCamera, so Camera.main finds it.
                cam.tag = "MainCamera";
                cam.AddComponent<Camera>();
                cam.transform.position = new Vector3(0f, 15f, -15f);
                cam.transform.rotation = Quaternion.Euler(35f, 0f, 0f);

                Canvas = Game.Ui("Canvas", null);
                CanvasGroup menuHud = Game.Group("Menu HUD", Canvas.transform);
                CanvasGroup battleHud = Game.Group("Battle HUD", Canvas.transform);
                Game.Label("Battle Info", battleHud.transform, "Battle in progress");
                // Pairs the menu HUD as BattlePanel with the battle HUD as OtherPanel, as Battle
                // does with its placement and fighting HUDs; NPCManager gets this pairing as
                // Reference.
                ActiveDeactiveBattleStarted reference = Canvas.AddComponent<ActiveDeactiveBattleStarted>();
                reference.BattlePanel = menuHud;
                reference.OtherPanel = battleHud;

                // The main panel swaps with the mode panel and back.
                MainPanel = Game.Ui("Main Panel", menuHud.transform).AddComponent<ActiveDeactiveObjects>();
                Game.Label("Title", MainPanel.transform, "Battle Simulator");
                ModePanel = Game.Ui("Mode Panel", menuHud.transform, false);
                Game.Label("Title", ModePanel.transform, "Choose a mode");
                // Play calls ShowPanel and Back calls HidePanel, each on the main panel with the
                // mode panel. Run checks both panels' active state after each click.
                ShowModes = Game.MakeButton("Play", MainPanel.transform, () => MainPanel.ShowPanel(ModePanel));
                HideModes = Game.MakeButton("Back", ModePanel.transform, () => MainPanel.HidePanel(ModePanel));

                // The troop menu: its Start loads the save, so it comes before every save reader.
                Troops = Game.TroopMenu(menuHud.transform, null);
                Classes = Troops.GetComponent<ClassContainer>();
                GameObject spec = Classes.specification.gameObject;
                // The three class buttons are named after the first three meta entries, so the
                // meta list must hold at least three. Each click only activates the specification
                // panel.
                for (int i = 0; i < 3; i++)
                {
                    Classes.ClassButtons.Add(Game.MakeButton(GameMeta.GetMetaList()[i].CharacterName, Troops.transform, () => spec.SetActive(true)));
                }
                GameObject tabBar = Game.Ui("Class Tabs", Troops.transform);
                Selection = tabBar.AddComponent<ArmySelection>();
                // The tab bar's panels are the troop menu's type panels, in AllPanels order.
                Selection.armyClass = Troops.AllPanels.Select(panel => panel.gameObject).ToArray();
                Highlight = Game.Ui("Highlight", tabBar.transform);
                Highlight.AddComponent<Image>();
                Selection.HighlightedImage = Highlight;
                // Each tab has two listeners, run in the order added: ShowClass for its panel,
                // then SwitchHighlighted.
                Tabs = Troops.AllPanels.Select(panel =>
                {
                    Button tab = Game.MakeButton(panel.type.ToString(), tabBar.transform, () => Selection.ShowClass(panel.gameObject));
                    tab.onClick.AddListener(Selection.SwitchHighlighted);
                    return tab;
                }).ToArray();
                // The highlight starts under the first tab; SetParent with false keeps its local
                // offsets.
                Highlight.transform.SetParent(Tabs[0].transform, false);

                // The upgrade shop: one row per non-epic troop, made from the row prefab.
                GameObject row = Host.Prefab(Game.Ui("Upgrade Row", null));
                UpgradeInfo info = row.AddComponent<UpgradeInfo>();
                info.TroopName = Game.Label("Troop", row.transform);
                info.Health = Game.Label("Health", row.transform);
                info.Damage = Game.Label("Damage", row.transform);
                info.Speed = Game.Label("Speed", row.transform);
                info.Icon = Game.Ui("Icon", row.transform).AddComponent<Image>();
                Game.MakeButton("Upgrade", row.transform, null);
                GameObject shop = Game.Ui("Upgrade Shop", menuHud.transform);
                Upgrades = shop.AddComponent<UpgradeCharacters>();
                Upgrades.Prefab = row;
                Upgrades.parent = Game.Ui("Content", shop.transform).transform;
                // UpgradeLogic owns the Not Enough Gems label, which starts hidden, and
                // UpgradeCharacters is given this UpgradeLogic as upgrade.
                Logic = shop.AddComponent<UpgradeLogic>();
                Logic.NotEnoughGems = Game.Label("Not Enough Gems", shop.transform, "Not enough gems").gameObject;
                Logic.NotEnoughGems.SetActive(false);
                Upgrades.upgrade = Logic;
                Upgrades.GemsText = Game.Label("Gems", shop.transform);

                // Graphics settings: the panel's button restores the saved step and toggle.
                GameObject settings = Game.Ui("Settings Panel", menuHud.transform);
                Graphics = settings.AddComponent<GraphicsSettings>();
                Quality = Game.Ui("Quality", settings.transform).AddComponent<Slider>();
                // The slider has two listeners, run in order: Graphics.value, then SaveQuality.
                // Both receive the slider itself, and the step argument goes unused.
                Quality.onValueChanged.AddListener(step => Graphics.value(Quality));
                Quality.onValueChanged.AddListener(step => Graphics.SaveQuality(Quality));
                PostProcessing = Game.Ui("Post Processing", settings.transform).AddComponent<Toggle>();
                PostProcessing.onValueChanged.AddListener(on => Graphics.ToggleChange(PostProcessing));
                // The settings button restores the slider first and the toggle second.
                SettingsButton = Game.MakeButton("Settings", menuHud.transform, () => Graphics.SetSliderValueToLastTime(Quality));
                SettingsButton.onClick.AddListener(() => Graphics.Toggle(PostProcessing));

                LeaderBoard = new GameObject("LeaderBoard").AddComponent<LeaderBoardScript>();
                LeaderBoard.leaderboard = "leaderboard_top_score";
                AddScore = Game.MakeButton("Add Score", menuHud.transform, LeaderBoard.OnAddScoreToLeaderBorad);
                ShowBoard = Game.MakeButton("Leaderboard", menuHud.transform, LeaderBoard.OnShowLeaderBoard);
                LogOut = Game.MakeButton("Log Out", menuHud.transform, LeaderBoard.OnLogOut);

                Purchase = new GameObject("Purchase").AddComponent<PurchaseController>();
                // ToArray hands the controller its own array, separate from ProductIds.
                Purchase.PurchaseId = ProductIds.ToArray();
                Buy = Game.MakeButton("Remove Ads", menuHud.transform, () => Purchase.BuyProduct(0));
                Restore = Game.MakeButton("Restore", menuHud.transform, Purchase.RestoreProduct);

                Analytics = new GameObject("Analytics").AddComponent<ReportAnalytics>();

                // The background battle: team A stands in the scene, team B is the level army, whose
                // last child starts the fight once every unit has registered.
                string[] teamA = { "Swordsman", "Swordsman", "Archer" };
                for (int i = 0; i < teamA.Length; i++)
                {
                    // Team A's three units stand 3 apart, at x -3, 0 and 3 on z 0.
                    Prefabs.Unit(teamA[i], NPCTeams.TeamA).transform.position = new Vector3(-3f + 3f * i, 0f, 0f);
                }
                // These grids are plain objects, without the tags and layer Battle gives its
                // grids.
                GameObject gridA = new GameObject("GridA");
                GameObject gridB = new GameObject("GridB");
                Levels = new GameObject("LevelManager").AddComponent<LevelManager>();
                GameObject army = Prefabs.Army("Menu Army", "Swordsman", "Swordsman", "Archer");
                // The Start Fight child is added after the army's units, as its last child.
                Game.Child(army, "Start Fight", Vector3.zero).AddComponent<StartFightForMainMenu>();
                Levels.Levels = new[] { army };
                Manager = new GameObject("NPCManager").AddComponent<NPCManager>();
                Manager.PoolManager = pool.transform;
                Manager.Reference = reference;
                Manager.GridA = gridA;
                Manager.GridB = gridB;
                Manager.MeleeClips = new[] { new AudioClip { name = "Clash" } };
            }
        }

        // Loads the menu as a fresh scene (the billing plugin's product list set first) and runs
        // its first frames.
        public static Menu Load()
        {
            GameManager.Instance.Sandbox = false;
            // Each product gets its id as both identifier and name.
            NPSettings.Billing.Products = ProductIds.Select(id => new BillingProduct { ProductIdentifier = id, Name = id }).ToArray();
            Menu menu = new Menu();
            Host.LoadScene("MainMenu", menu.Build);
            Host.Frame();
            Host.Frame();
            return menu;
        }

        static void ShowRows(Menu menu)
        {
            // Row i and button i are read at the same index.
            for (int i = 0; i < menu.Upgrades.Info.Count; i++)
            {
                UpgradeInfo row = menu.Upgrades.Info[i];
                Game.Print("  " + row.TroopName.text + ": health " + row.Health.text + ", damage " + row.Damage.text + ", speed " + row.Speed.text
                    + " [" + Menu.Price(menu.Upgrades.ClassButtons[i]) + "]");
            }
        }

        static void Buy(Menu menu, string troop)
        {
            Button button = menu.RowButton(troop);
            // Gems and price are printed before the click; after it, the gems, the row, the button
            // state and the label state are printed, so one line shows either the change or the
            // refusal.
            Game.Print("Upgrade " + troop + " for " + Menu.Price(button) + " gems (" + SaveData.Instance.Gems + " owned)");
            Host.Click(button.gameObject);
            UpgradeInfo row = menu.Row(troop);
            Game.Print("  gems " + menu.Upgrades.GemsText.text + "; " + troop + ": health " + row.Health.text + ", damage " + row.Damage.text
                + ", speed " + row.Speed.text + " [" + Menu.Price(button) + "], button active " + button.interactable
                + "; not enough gems shown " + menu.Logic.NotEnoughGems.activeSelf);
        }

        static bool Affordable(Button button)
        {
            // Worked example: a price text of "50" with 40 gems gives false, and with 50 gems
            // gives true. A non-numeric price makes int.Parse throw FormatException.
            return button.interactable && int.Parse(Menu.Price(button)) <= SaveData.Instance.Gems;
        }

        static string ShownPanels(Menu menu)
        {
            // Lists the names of the active type panels, in armyClass order.
            return string.Join(", ", menu.Selection.armyClass.Where(panel => panel.activeSelf).Select(panel => panel.name));
        }

        public static void Run()
        {
            Game.Print("-- Load (Awake and Start logs)");
            Menu menu = Load();

            Game.Print("-- Troop menu");
            Game.ShowTroops(menu.Troops);
            // ClassButtons[1] is the second class button; Show then prints the specification
            // panel's visible texts.
            Host.Click(menu.Classes.ClassButtons[1].gameObject);
            Game.Show("Class button " + menu.Classes.ClassButtons[1].name + " clicked", menu.Classes.specification.gameObject);
            // Tabs[1] and Tabs[3] need at least four CharacterTypes values. After each click, the
            // shown panels and the highlight's parent and offsets are printed.
            foreach (Button tab in new[] { menu.Tabs[1], menu.Tabs[3] })
            {
                Host.Click(tab.gameObject);
                RectTransform mark = menu.Highlight.GetComponent<RectTransform>();
                Game.Print("Tab " + tab.name + ": shown " + ShownPanels(menu) + "; highlight on " + mark.parent.name + " (offsets " + mark.offsetMin + ", " + mark.offsetMax + ")");
            }
            Host.Click(menu.ShowModes.gameObject);
            Game.Print("Play: main panel active " + menu.MainPanel.gameObject.activeSelf + ", mode panel active " + menu.ModePanel.activeSelf);
            Host.Click(menu.HideModes.gameObject);
            Game.Print("Back: main panel active " + menu.MainPanel.gameObject.activeSelf + ", mode panel active " + menu.ModePanel.activeSelf);

            Game.Print("-- Upgrade shop (gems " + menu.Upgrades.GemsText.text + ")");
            ShowRows(menu);
            Button giant = menu.RowButton("Giant");
            // Giant is tried first. If it is not affordable, the first affordable row button is
            // used, or null when none is.
            Button cheap = Affordable(giant) ? giant : menu.Upgrades.ClassButtons.FirstOrDefault(Affordable);
            if (cheap != null)
            {
                Buy(menu, menu.Upgrades.Info[menu.Upgrades.ClassButtons.IndexOf(cheap)].TroopName.text);
            }
            else
            {
                Game.Print("No upgrade affordable with " + SaveData.Instance.Gems + " gems");
            }
            // Takes the first active button that costs more than the gems owned and clicks it to
            // show the refusal. This is skipped when every active button is affordable.
            Button dear = menu.Upgrades.ClassButtons.FirstOrDefault(button => button.interactable && !Affordable(button));
            if (dear != null)
            {
                Buy(menu, menu.Upgrades.Info[menu.Upgrades.ClassButtons.IndexOf(dear)].TroopName.text);
            }
            Game.Print("Giant's row: [" + Menu.Price(giant) + "]");

            Game.Print("-- Graphics settings");
            Host.Click(menu.SettingsButton.gameObject);
            Game.Print("Restored: step " + menu.Quality.value + ", post-processing " + menu.PostProcessing.isOn + ", quality level " + QualitySettings.GetQualityLevel());
            // The step cycles through 0, 1 and 2: from 2, (2 + 1) % 3 gives 0. The cast drops any
            // fraction first. Setting value and isOn fires the listeners above when the value
            // changes.
            menu.Quality.value = ((int)menu.Quality.value + 1) % 3;
            menu.PostProcessing.isOn = !menu.PostProcessing.isOn;
            Game.Print("Changed: step " + menu.Quality.value + ", post-processing " + menu.PostProcessing.isOn + ", quality level " + QualitySettings.GetQualityLevel()
                + "; saved step " + SaveData.Instance.qualitysetting + ", saved post-processing " + SaveData.Instance.Postprocessing);

            Game.Print("-- Leaderboard");
            // 2.1 s of game time pass before the sign-in state is read.
            Host.Run(2.1f);
            Game.Print("Signed in after 2 s: " + Social.localUser.authenticated);
            Host.Click(menu.AddScore.gameObject);
            Host.Click(menu.ShowBoard.gameObject);
            Host.Click(menu.LogOut.gameObject);
            Game.Print("After log out, signed in: " + Social.localUser.authenticated);

            Game.Print("-- Purchase");
            System.Action<BillingTransaction> answer = t => Game.Print("Purchase of " + t.ProductIdentifier + ": " + t.TransactionState + " (verification " + t.VerificationState + ")");
            // The handler is attached only around the Buy click, so only that purchase's answer is
            // printed.
            Billing.DidFinishProductPurchaseEvent += answer;
            Host.Click(menu.Buy.gameObject);
            Billing.DidFinishProductPurchaseEvent -= answer;
            Host.Click(menu.Restore.gameObject);
            Game.Print("Ads hidden: " + ConsoliAds.Instance.hideAds + ", banner shown: " + ConsoliAds.Instance.bannerShown);

            Game.Print("-- Analytics");
            // Pause, resume and quit are sent in that order.
            Host.Broadcast("OnApplicationPause", true);
            Host.Broadcast("OnApplicationPause", false);
            Host.Broadcast("OnApplicationQuit", null);

            Game.Print("-- Background battle");
            // Takes seven snapshots with six 10 s runs between them, so the last comes 60 s after
            // the first. The i < 6 check skips a run after the final snapshot.
            for (int i = 0; i <= 6; i++)
            {
                Game.Print("At " + Time.time.ToString("0.0") + " s: team A " + menu.Manager.TeamACount + " (" + string.Join(", ", menu.Manager.TeamA_NPC.Select(npc => npc.AITransform.name))
                    + "), team B " + menu.Manager.TeamBCount + " (" + string.Join(", ", menu.Manager.TeamB_NPC.Select(npc => npc.AITransform.name)) + ")");
                if (i < 6)
                {
                    Host.Run(10f);
                }
            }
        }
    }
}
