// The host's part shared by every scene: the editor's import of the character table into the meta
// asset, UI objects as a scene file holds them, and what the screens show.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using PathologicalGames;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Example
{
    public static class Game
    {
        /// <summary>
        /// The shipped character table is looked up next to the program's base directory, not in
        /// the working directory.
        /// </summary>
        public static readonly string ShippedCsv = Path.Combine(AppContext.BaseDirectory, "Characters.csv");
        /// <summary>
        /// Created on the first Import and reused by every later one; each Import overwrites its
        /// meta through SetMeta.
        /// </summary>
        static WritingScriptableObject asset;

        // As the editor does: reads the CSV with ReadDataFromJSON into the "GameMeta" asset of Resources.
        public static List<GameMetaData> Import(string csv)
        {
            ReadDataFromJSON reader = ReadDataFromJSON.Instance;
            // A null csv makes the reader use ShippedCsv through SetVariables and GetData(). Any
            // other value is handed to GetData(csv).
            if (csv == null)
            {
                reader.SetVariables(ShippedCsv);
                reader.GetData();
            }
            else
            {
                reader.GetData(csv);
            }
            if (asset == null)
            {
                asset = ScriptableObject.CreateInstance<WritingScriptableObject>();
            }
            asset.SetMeta(reader.GetFinalReadMeta());
            // Every entry gets a new Sprite named after its character, so the icons are replaced
            // on each Import even though the asset is reused.
            foreach (GameMetaData character in asset.MetaData)
            {
                character.Icon = new Sprite { name = character.CharacterName };
            }
            // Registered under the reader's DatabaseAssetName, and the same meta list is returned.
            Host.AddResource(reader.DatabaseAssetName, asset);
            return asset.MetaData;
        }

        // A fresh start of the player on a save folder; Import then hands in the meta asset.
        public static void Start(string saveFolder)
        {
            // Host.Reset runs first. Then the save folder is set, SaveData is replaced with a new
            // instance, and GameManager's Initialized flag and instantiate prefab are cleared, so
            // the next load starts from these values rather than a previous run's.
            Host.Reset();
            Application.persistentDataPath = saveFolder;
            SaveData.Instance = new SaveData();
            GameManager.Instance.Initialized = false;
            GameManager.Instance.Prefab_to_Instantiate = null;
        }

        public static void Print(string line)
        {
            Console.WriteLine(line);
        }

        public static GameObject Ui(string name, Transform parent, bool active = true)
        {
            // The RectTransform is given at creation. SetParent with false keeps the local
            // position, rotation and scale rather than the world ones. A null parent leaves the
            // object at the root, and active false creates it inactive.
            GameObject go = new GameObject(name, typeof(RectTransform));
            if (parent != null)
            {
                go.transform.SetParent(parent, false);
            }
            go.SetActive(active);
            return go;
        }

        // What every scene with units holds: the event system, the ground (layer 8) and the "Projectiles" pool.
        public static SpawnPool Battlefield()
        {
            new GameObject("EventSystem").AddComponent<EventSystem>();
            GameObject ground = new GameObject("Ground");
            ground.layer = 8;
            // The collider is centred at y -0.5 and is 1 high, so its top lies at y 0 and spans
            // -100 to 100 in x and z.
            BoxCollider floor = ground.AddComponent<BoxCollider>();
            floor.center = new Vector3(0f, -0.5f, 0f);
            floor.size = new Vector3(200f, 1f, 200f);
            SpawnPool pool = new GameObject("Projectiles").AddComponent<SpawnPool>();
            pool.poolName = "Projectiles";
            return pool;
        }

        public static Text Label(string name, Transform parent, string text = "")
        {
            Text label = Ui(name, parent).AddComponent<Text>();
            label.text = text;
            return label;
        }

        public static Button MakeButton(string name, Transform parent, UnityAction onClick)
        {
            // The caption is a child Text named "Text" that holds the button's name. Show prints
            // such labels under their parent's name, and MainMenu.Menu.Price reads the first Text
            // found. A null onClick adds no listener.
            GameObject go = Ui(name, parent);
            go.AddComponent<Image>();
            Button button = go.AddComponent<Button>();
            Label("Text", go.transform, name);
            if (onClick != null)
            {
                button.onClick.AddListener(onClick);
            }
            return button;
        }

        public static CanvasGroup Group(string name, Transform parent)
        {
            return Ui(name, parent).AddComponent<CanvasGroup>();
        }

        public static GameObject Child(GameObject parent, string name, Vector3 localPosition)
        {
            GameObject go = new GameObject(name);
            go.transform.SetParent(parent.transform, false);
            go.transform.localPosition = localPosition;
            return go;
        }

        // The troop menu: one panel of troop buttons per character type, the spec panel and the
        // Locked panel; a troop button's click goes to its ShowImageOnButtons.
        public static ButtonsInstantiateManager TroopMenu(Transform parent, GameTutorial tutorial)
        {
            GameObject menu = Ui("Troop Menu", parent);
            // One prefab is the template for every troop button in every panel. Its click listener
            // is bound to the template's own ShowImageOnButtons.Onclick, and tutorial may be null.
            GameObject template = Host.Prefab(Ui("Troop Button", null));
            ShowImageOnButtons troop = template.AddComponent<ShowImageOnButtons>();
            troop.img = template.AddComponent<Image>();
            template.AddComponent<Button>().onClick.AddListener(troop.Onclick);
            troop.PriceTextBox = Label("Price", template.transform);
            troop.tot = tutorial;
            ShowSpecificationOfArmyMan spec = Ui("Specification", menu.transform, false).AddComponent<ShowSpecificationOfArmyMan>();
            spec.damage = Label("Damage", spec.transform);
            spec.speed = Label("Speed", spec.transform);
            spec.health = Label("Health", spec.transform);
            spec.damageRate = Label("Attack Delay", spec.transform);
            GameObject locked = Label("Locked", menu.transform, "Unlock First").gameObject;
            locked.SetActive(false);
            ButtonsInstantiateManager buttons = menu.AddComponent<ButtonsInstantiateManager>();
            // Makes one InstantiateButtons panel per CharacterTypes value, in the order
            // Enum.GetValues returns. Every panel shares the same template.
            buttons.AllPanels = ((CharacterTypes[])Enum.GetValues(typeof(CharacterTypes))).Select(type =>
            {
                InstantiateButtons panel = Ui(type + " Panel", menu.transform).AddComponent<InstantiateButtons>();
                panel.type = type;
                panel.Prefab = template;
                return panel;
            }).ToArray();
            buttons.specification = spec;
            buttons.Locked = locked;
            // ClassContainer gets the same specification panel as the ButtonsInstantiateManager.
            menu.AddComponent<ClassContainer>().specification = spec;
            return buttons;
        }

        public static void ShowTroops(ButtonsInstantiateManager buttons)
        {
            foreach (InstantiateButtons panel in buttons.AllPanels)
            {
                // characterId indexes GetMetaList directly, so an id outside the list throws.
                Print("  " + panel.type + ": " + string.Join(", ", panel.GetComponentsInChildren<ShowImageOnButtons>()
                    .Select(troop => GameMeta.GetMetaList()[troop.characterId].CharacterName + " " + troop.PriceTextBox.text)));
            }
        }

        public static ShowImageOnButtons Troop(ButtonsInstantiateManager buttons, string name)
        {
            // Only active buttons are searched, since GetComponentsInChildren skips inactive ones
            // by default. First throws InvalidOperationException when no button has that name.
            return buttons.GetComponentsInChildren<ShowImageOnButtons>().First(troop => GameMeta.GetMetaList()[troop.characterId].CharacterName == name);
        }

        // What a screen shows: every visible text under root, by its object's name.
        public static void Show(string title, GameObject root)
        {
            Print("[" + title + "]");
            // Inactive objects are left out by GetComponentsInChildren's default. A text is
            // printed when no CanvasGroup lies above it, or when the nearest one has alpha above
            // 0, so an alpha-0 group hides its texts even while it is active.
            foreach (Text text in root.GetComponentsInChildren<Text>())
            {
                CanvasGroup group = text.GetComponentInParent<CanvasGroup>();
                if (group == null || group.alpha > 0f)
                {
                    Print("  " + (text.name == "Text" ? text.transform.parent.name : text.name) + ": " + text.text);
                }
            }
        }

        public static string Names(IEnumerable<int> characterIds)
        {
            // Each id indexes the meta list; an empty sequence gives an empty string.
            return string.Join(", ", characterIds.Select(id => GameMeta.GetMetaList()[id].CharacterName));
        }
    }
}
