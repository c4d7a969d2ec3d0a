// The battle scenes as their scene files hold them: "GamePlay" (a level, or sandbox when the menu
// chose it) and "Toturial"; and the player's clicks and touches on them.
using System.Linq;
using PathologicalGames;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Example
{
    public class Battle
    {
        public Prefabs Prefabs;
        public NPCManager Manager;
        public NPCSpawner Spawner;
        public ButtonsInstantiateManager Troops;
        public GameTutorial Tutorial;
        public Button StartButton;
        public GameObject Canvas;
        public PlacementCamera Placement;
        public CameraMovement Movement;

        /// <summary>
        /// Sets GameManager.Instance.Sandbox before the scene loads, so Build and the scene's
        /// components read the mode chosen here. Build runs through Host.LoadScene, and two frames
        /// are stepped before the caller gets the battle, as MainMenu.Load does for the menu. The
        /// fields stay null until Build has run.
        /// </summary>
        public static Battle Load(string scene, bool sandbox)
        {
            GameManager.Instance.Sandbox = sandbox;
            Battle battle = new Battle();
            Host.LoadScene(scene, () => battle.Build(scene));
            Host.Frame();
            Host.Frame();
            return battle;
        }

        /// <summary>
        /// Makes an empty object that serves only for its position and rotation, as a view target
        /// for the camera scripts. The euler angles are in degrees, so (55, 180, 0) pitches the
        /// view down 55° and faces it along -z.
        /// </summary>
        static Transform Marker(string name, Vector3 position, Vector3 euler)
        {
            Transform marker = new GameObject(name).transform;
            marker.position = position;
            marker.rotation = Quaternion.Euler(euler);
            return marker;
        }

        /// <summary>
        /// Makes one Text per label under panel, in the order given, so index i of the result
        /// belongs to labels[i]. Build relies on that order when it hands these labels to
        /// NPCManager's fields.
        /// </summary>
        static Text[] Screen(GameObject panel, params string[] labels)
        {
            return labels.Select(label => Game.Label(label, panel.transform)).ToArray();
        }

        /// <summary>
        /// Order matters twice here. The tutorial exists before the troop menu, so its buttons get
        /// it. NPCManager is made only after every object it is given.
        /// </summary>
        void Build(string scene)
        {
            SpawnPool pool = Game.Battlefield();
            Prefabs = new Prefabs();

            Canvas = Game.Ui("Canvas", null);
            CanvasGroup placing = Game.Group("Placement HUD", Canvas.transform);
            CanvasGroup fighting = Game.Group("Battle HUD", Canvas.transform);
            CanvasGroup joystick = Game.Group("Joystick", Canvas.transform);
            // The joystick group starts fully transparent, and Game.Show skips text under a group
            // whose alpha is 0.
            joystick.alpha = 0f;
            Text coins = Game.Label("Coins", placing.transform);
            // In the tutorial each step becomes a panel with its own Next button. ToArray runs the
            // Select at once, while Tutorial is already set, so every button is bound to this
            // tutorial's NextStep.
            if (scene == "Toturial")
            {
                Tutorial = new GameObject("GameTutorial").AddComponent<GameTutorial>();
                string[] steps = { "Welcome, commander", "Open the troop menu", "Pick a troop", "Place it on your grid", "Press Start" };
                Tutorial.Steps = steps.Select(step =>
                {
                    GameObject panel = Game.Label("Step", placing.transform, step).gameObject;
                    Game.MakeButton("Next", panel.transform, Tutorial.NextStep);
                    return panel;
                }).ToArray();
            }
            // Tutorial is null outside the tutorial scene, so the troop buttons then get no
            // tutorial.
            Troops = Game.TroopMenu(placing.transform, Tutorial);
            // The lambda reads Manager when the button is clicked, not now. Manager is only
            // assigned further down, so a method group taken here would find it still null.
            StartButton = Game.MakeButton("Start", placing.transform, () => Manager.StartBattle());
            // Starts hidden; the spawner holds it as NotEnoughCoins.
            GameObject notEnough = Game.Label("Not Enough Coins", placing.transform, "Not enough coins").gameObject;
            notEnough.SetActive(false);
            // Starts inactive and scaled to zero; NPCManager gets it through info.PopUp.
            GameObject popUp = Game.Ui("PopUp", placing.transform, false);
            popUp.transform.localScale = Vector3.zero;
            Game.Label("Text", popUp.transform);
            GameObject pause = Game.MakeButton("Pause", fighting.transform, null).gameObject;
            pause.SetActive(false);
            // Pairs the placement HUD as BattlePanel with the fighting HUD as OtherPanel;
            // NPCManager gets this pairing as Reference.
            ActiveDeactiveBattleStarted reference = Canvas.AddComponent<ActiveDeactiveBattleStarted>();
            reference.BattlePanel = placing;
            reference.OtherPanel = fighting;
            GameObject completed = Game.Ui("Battle Completed", Canvas.transform, false);
            // won has seven labels, index 6 being the winner text; failed has six. Their order is
            // matched one to one onto NPCManager's CompleteGame and FailGame fields below, so
            // reordering a label means changing both places.
            Text[] won = Screen(completed, "Team A total", "Team A killed", "Team A dead", "Team B total", "Team B killed", "Team B dead", "Winner");
            GameObject lost = Game.Ui("Battle Lost", Canvas.transform, false);
            Text[] failed = Screen(lost, "Team A total", "Team A killed", "Team A dead", "Team B total", "Team B killed", "Team B dead");
            GameObject tutorialDone = Game.Label("Toturial Complete", Canvas.transform, "Tutorial complete!").gameObject;
            tutorialDone.SetActive(false);

            // The spawner's Update comes before the cameras', so a touch meets the view it was aimed at.
            Spawner = new GameObject("NPCSpawner").AddComponent<NPCSpawner>();
            // Starting coins are 100 in the tutorial and 300 in a level or sandbox.
            Spawner.Coins = scene == "Toturial" ? 100 : 300;
            Spawner.CoinsText = coins;
            Spawner.TroopPanel = Troops.gameObject;
            Spawner.NotEnoughCoins = notEnough;
            // 1 << 9 is 512, the mask bit for layer 9, which both grids are put on below. The mask
            // and the layer must change together.
            Spawner.GridLayer = 1 << 9;

            // Tagged MainCamera, so Camera.main in Touch finds this camera.
            GameObject cam = new GameObject("Main Camera");
            cam.tag = "MainCamera";
            cam.AddComponent<Camera>();
            cam.transform.position = new Vector3(0f, 30f, -25f);
            cam.transform.rotation = Quaternion.Euler(50f, 0f, 0f);
            Placement = cam.AddComponent<PlacementCamera>();
            // PlacementCamera gets three markers: the placement view, the battle view, and a view
            // over grid B turned 180° to face back toward grid A.
            Placement.StartPos = Marker("Placement View", new Vector3(0f, 22f, -14f), new Vector3(55f, 0f, 0f));
            Placement.PlayTimeCam = Marker("Battle View", new Vector3(0f, 20f, -8f), new Vector3(45f, 0f, 0f));
            Placement.Destination = Marker("Grid B View", new Vector3(0f, 22f, 40f), new Vector3(55f, 180f, 0f));
            Placement.Group = joystick;
            Placement.xMinLimit = -10f;
            Placement.xMaxLimit = 10f;
            Placement.yMinLimit = 10f;
            Placement.yMaxLimit = 35f;
            Placement.zMinLimit = -25f;
            Placement.zMaxLimit = 10f;
            Movement = cam.AddComponent<CameraMovement>();
            // Added disabled, so Unity calls no Update on it until something enables it;
            // NPCManager holds it as Move.
            Movement.enabled = false;
            Movement.MoveSpeed = 5f;
            Movement.RotateSpeed = 20f;
            // A melee hit gives a short, light shake.
            Movement.shakeAmountMelee = 0.3f;
            Movement.decreaseFactorMelee = 4f;
            Movement.StartPos = Marker("Battle Start", new Vector3(0f, 15f, -6f), new Vector3(40f, 0f, 0f));
            // Both camera scripts share the same grid-B marker object, so moving that one
            // transform moves both targets.
            Movement.Destination = Placement.Destination;
            Movement.xMinLimit = -15f;
            Movement.xMaxLimit = 15f;
            Movement.yMinLimit = 5f;
            Movement.yMaxLimit = 30f;
            Movement.zMinLimit = -20f;
            Movement.zMaxLimit = 30f;

            GameObject actionCam = new GameObject("ActionCam");
            // The action camera sits 4 up and 8 back from its parent in local space. The parent
            // starts inactive, so this camera does not render until the parent is activated.
            // NPCManager holds the parent as camm.
            ActionCamera action = Game.Child(actionCam, "Action Camera", new Vector3(0f, 4f, -8f)).AddComponent<ActionCamera>();
            action.gameObject.AddComponent<Camera>();
            action.MainCameraObj = cam;
            action.PlayerControls = fighting;
            action.PlayerControls1 = joystick;
            action.ActionObj = actionCam;
            actionCam.SetActive(false);

            // Grid A stands at x -5, z 0. Grid B stands 25 further along z at x 2.5 and is turned
            // 180°, so the two grids face each other. Both carry layer 9 for the spawner's mask,
            // plus the TeamA or TeamB tag.
            GameObject gridA = new GameObject("GridA");
            gridA.tag = "TeamA";
            gridA.layer = 9;
            gridA.transform.position = new Vector3(-5f, 0f, 0f);
            GameObject gridB = new GameObject("GridB");
            gridB.tag = "TeamB";
            gridB.layer = 9;
            gridB.transform.position = new Vector3(2.5f, 0f, 25f);
            gridB.transform.rotation = Quaternion.Euler(0f, 180f, 0f);
            // The cell prefab carries a collider, a renderer and CellInfo. Cell below finds a
            // grid's cells by their CellInfo.
            GameObject cell = Host.Prefab(new GameObject("Cell"));
            cell.AddComponent<BoxCollider>().size = new Vector3(2.4f, 0.2f, 2.4f);
            cell.AddComponent<MeshRenderer>();
            cell.AddComponent<CellInfo>();

            GameObject manager = new GameObject("NPCManager");
            Manager = manager.AddComponent<NPCManager>();
            Manager.PoolManager = pool.transform;
            Manager.Reference = reference;
            Manager.GridA = gridA;
            Manager.GridB = gridB;
            Manager.BattleCompleted = completed;
            Manager.BattleLoose = lost;
            Manager.camm = actionCam;
            Manager.Pause = pause;
            Manager.CompleteGameTotalTeamA = won[0];
            Manager.CompleteGameKilledTeamA = won[1];
            Manager.CompleteGameDeadTeamA = won[2];
            Manager.CompleteGameTotalTeamB = won[3];
            Manager.CompleteGameKilledTeamB = won[4];
            Manager.CompleteGameDeadTeamB = won[5];
            Manager.SandBoxWinText = won[6];
            Manager.FailGameTotalTeamA = failed[0];
            Manager.FailGameKilledTeamA = failed[1];
            Manager.FailGameDeadTeamA = failed[2];
            Manager.FailGameTotalTeamB = failed[3];
            Manager.FailGameKilledTeamB = failed[4];
            Manager.FailGameDeadTeamB = failed[5];
            Manager.Source = manager.AddComponent<AudioSource>();
            Manager.BGM = new AudioClip { name = "Battle music" };
            Manager.MeleeClips = new[] { new AudioClip { name = "Clash" } };
            Manager.info = new PopUpInfo { PopUp = popUp, Text = "Place troops on both sides first", In = Game.Ui("In", Canvas.transform), Out = Game.Ui("Out", Canvas.transform), MovingPanel = Troops.gameObject };
            // Only Out is moved, to x -600 in world space; In keeps its place under the canvas.
            Manager.info.Out.transform.position = new Vector3(-600f, 0f, 0f);
            Manager.HudSystem = Troops.gameObject;
            Manager.ToturialComplete = tutorialDone;
            Manager.Move = Movement;
            Manager.Cam = Placement;
            Manager.Rows = 4;
            Manager.Columns = 3;
            Manager.CellOffset = 2.5f;
            Manager.CellOffsetZ = 2.5f;
            Manager.Cell = cell;
            Manager.TeamAM1 = new Material { name = "Blue", color = Color.blue };
            Manager.TeamAM2 = new Material { name = "Light blue", color = Color.white };

            if (scene == "Toturial")
            {
                // The tutorial's enemy stands in the scene; no level is built.
                GameObject enemy = Prefabs.Unit("Swordsman", NPCTeams.TeamB);
                // Placed at z 22 and turned 180°, near grid B at z 25 and facing grid A.
                enemy.transform.position = new Vector3(0f, 0f, 22f);
                enemy.transform.rotation = Quaternion.Euler(0f, 180f, 0f);
            }
            else
            {
                // Outside the tutorial the LevelManager gets three armies: Level 1 holds three
                // units, Level 2 four and Level 3 seven.
                LevelManager levels = new GameObject("LevelManager").AddComponent<LevelManager>();
                levels.Levels = new[]
                {
                    Prefabs.Army("Level 1", "Swordsman", "Swordsman", "Archer"),
                    Prefabs.Army("Level 2", "Giant", "Knight", "Archer", "Gunner"),
                    Prefabs.Army("Level 3", "Tank", "Ram", "Helicopter", "Bomber", "Carrier", "Dragon", "Colossus")
                };
            }
        }

        public CellInfo Cell(bool gridB, int index)
        {
            // Takes the grid's CellInfo children in GetComponentsInChildren order, which lists
            // only active ones by Unity's default, and indexes that array. An index past the count
            // throws IndexOutOfRangeException. gridB false means grid A.
            return (gridB ? Manager.GridB : Manager.GridA).GetComponentsInChildren<CellInfo>()[index];
        }

        public void Select(string troop)
        {
            // Clicks the troop button whose meta entry has that CharacterName, then steps one
            // frame. Game.Troop throws InvalidOperationException when no button matches.
            Host.Click(Game.Troop(Troops, troop).gameObject);
            Host.Frame();
        }

        // A touch on the cell where the main camera shows it.
        public void Touch(CellInfo cell)
        {
            // Projects the cell's centre to screen space, touches there, then steps two frames.
            Host.Touch(Camera.main.WorldToScreenPoint(cell.transform.position));
            Host.Frame();
            Host.Frame();
        }

        /// <summary>
        /// Selects once, then touches each index in order, all on the same grid. An empty cells
        /// list only selects.
        /// </summary>
        public void Place(string troop, bool gridB, params int[] cells)
        {
            Select(troop);
            foreach (int index in cells)
            {
                Touch(Cell(gridB, index));
            }
        }

        public void PressStart()
        {
            Host.Click(StartButton.gameObject);
            Host.Frame();
        }

        /// <summary>
        /// Latched: set once any frame checked by RunToEnd had Time.timeScale below 1. Nothing here
        /// clears it, so it stays true across later calls.
        /// </summary>
        public bool SlowMotion;

        // Runs until an end screen shows; notes the action camera's slow motion on the way.
        public bool RunToEnd(float maxSeconds)
        {
            // Host.RunUntil checks this predicate within maxSeconds. It stops on whichever end
            // screen is active first: win, loss or tutorial complete. RunUntil's result is
            // returned as is.
            return Host.RunUntil(() =>
            {
                SlowMotion |= Time.timeScale < 1f;
                return Manager.BattleCompleted.activeSelf || Manager.BattleLoose.activeSelf || Manager.ToturialComplete.activeSelf;
            }, maxSeconds);
        }
    }
}
