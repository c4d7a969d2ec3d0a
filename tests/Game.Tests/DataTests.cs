/*
 * Checks the game's data layer. Game.Import turns a character CSV into the list GameMeta serves,
 * and GameMeta answers look-ups by character id and upgrade. Rows written with ToCsv are read back
 * with CSVParsing, and GSF_SaveLoad's progress file survives a save and load. It also covers how
 * InitializeMetaList fills a save and how GraphicsSettings maps slider steps to quality levels.
 * Files go under the test's own SaveFolder from GameTest.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using CsvFiles;
using Example;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The character table, CSV files, the player's progress and the graphics settings.
public class DataTests : GameTest
{
    [Fact]
    public void ImportGroupsRowsByCharacterIdInFileOrder()
    {
        Directory.CreateDirectory(SaveFolder);
        string csv = Path.Combine(SaveFolder, "table.csv");
        // Ids 2, 1, 2, 4 in this file give a list indexed by id minus one: Scout at 0 and Pikeman
        // at 1. The absent id 3 becomes an empty entry with no name and no levels at 2, and Wizard
        // sits at 3. Both Pikeman rows are kept in file order.
        File.WriteAllText(csv, "CharacterID,Name,Type,Upgrades,Health,Damage,Speed,Range,AttackDelay,Coins,Gems\n"
            + "2,Pikeman,Cavalry,2,120,12,300,2,1,10,5\n"
            + "1,Scout,Ranged,1,80,5,400,12.5,0.5,8,0\n"
            + "2,Pikeman,Cavalry,1,100,10,300,2,1,9,0\n"
            + "4,Wizard,Sorcery,9,1,1,1,1,1,1,1\n");
        List<GameMetaData> meta = Game.Import(csv);

        // Import also installs the same list instance as GameMeta's list.
        Assert.Same(meta, GameMeta.GetMetaList());
        Assert.Equal(new[] { "Scout", "Pikeman", null, "Wizard" }, meta.Select(c => c.CharacterName));
        Assert.Equal(CharacterTypes.Ranged, meta[0].CharacterType);
        // The fractional range 12.5 is read as a float.
        Assert.Equal(12.5f, meta[0].CharacterAttributes[0].AttackRange);
        Assert.Equal(new[] { 120, 100 }, meta[1].CharacterAttributes.Select(level => level.Health));
        // Upgrade numbers 2 then 1 map to LevelTwo then LevelOne, in row order.
        Assert.Equal(new[] { UpgradeLevels.LevelTwo, UpgradeLevels.LevelOne }, meta[1].CharacterAttributes.Select(level => level.UpgradeLevel));
        Assert.Empty(meta[2].CharacterAttributes);
        // An unknown type or upgrade number leaves the defaults.
        Assert.Equal(CharacterTypes.Melee, meta[3].CharacterType);
        Assert.Equal((UpgradeLevels)0, meta[3].CharacterAttributes[0].UpgradeLevel);
    }

    [Fact]
    public void MetaLookUpsIndexByCharacterAndUpgrade()
    {
        int giant = Id("Giant");
        // The second number indexes the upgrade levels: index 1 of Swordsman deals 13, and index 0
        // of Giant deals 30.
        Assert.Equal(13, GameMeta.GetUpgradeMeta(Id("Swordsman"), 1).Damage);
        Assert.Equal(30, GameMeta.GetUpgradeMeta(giant, 0).Damage);
        // The last level answers nothing.
        Assert.Null(GameMeta.GetUpgradeMeta(giant, 1));
        // GetCharacterMeta returns the character with the single level at that index, here Giant's
        // second, priced at 60. An index past the levels, or an id past the list, gives null.
        Assert.Equal("Giant", GameMeta.GetCharacterMeta(giant, 1).CharacterName);
        Assert.Equal(60, GameMeta.GetCharacterMeta(giant, 1).CharacterAttributes.CoinsPrice);
        Assert.Null(GameMeta.GetCharacterMeta(giant, 2));
        Assert.Null(GameMeta.GetCharacterMeta(GameMeta.GetMetaList().Count, 0));

        // Giant is saved at upgrade 1 and Swordsman at 2. Archer has no saved row and reports no
        // upgrade.
        SaveData.Instance.CharacterIDs.Add(new CharacterIdentification(giant, 1));
        SaveData.Instance.CharacterIDs.Add(new CharacterIdentification(Id("Swordsman"), 2));
        Assert.False(GameMeta.IsUpgradeAvailable(giant));
        Assert.True(GameMeta.IsUpgradeAvailable(Id("Swordsman")));
        Assert.False(GameMeta.IsUpgradeAvailable(Id("Archer")));
    }

    public class Row
    {
        public string Name;
        public float Value;
        [CsvIgnoreProperty] public string Note { get; set; }
    }

    [Fact]
    public void RowsWrittenToCsvReadBackEqual()
    {
        // The first name holds a comma, quotes and a line break, so writing must quote it and
        // reading must restore it.
        List<MetaInfo> rows = new List<MetaInfo>
        {
            new MetaInfo { CharacterID = 1, Name = "Sword, \"Shield\"\nBearer", Type = "Melee", Upgrades = 1, Health = 10, Damage = 2, Speed = 2.5f, Range = 1.5f, AttackDelay = 0.75f, Coins = 3, Gems = 4 },
            new MetaInfo { CharacterID = 2, Name = "Archer", Type = "Ranged", Upgrades = 2, Health = 11, Damage = 3, Speed = 300f, Range = 15f, AttackDelay = 1.25f, Coins = 5, Gems = 6 }
        };
        // The export folder is not created by the test before writing.
        string path = Path.Combine(SaveFolder, "export", "rows.csv");
        rows.ToCsv(path);
        List<MetaInfo> back = CSVParsing.Instance.readData(path);
        // Rows are compared through their JsonUtility text, so every serialized field must match.
        Assert.Equal(rows.Select(JsonUtility.ToJson), back.Select(JsonUtility.ToJson));

        // Ignored properties are not written.
        string other = Path.Combine(SaveFolder, "export", "other");
        // The path has no extension, and the file is read back with ".csv" appended.
        new[] { new Row { Name = "a", Value = 0.5f, Note = "skip" } }.ToCsv(other);
        // Only the header and the two fields are written, with the default line break and 0.5 as
        // written.
        Assert.StartsWith("Name,Value" + System.Environment.NewLine + "a,0.5", File.ReadAllText(other + ".csv"));
    }

    [Fact]
    public void ProgressSurvivesSaveAndLoad()
    {
        SaveData.Instance.Gems = 7;
        SaveData.Instance.Level = 2;
        SaveData.Instance.qualitysetting = 1;
        SaveData.Instance.Postprocessing = true;
        SaveData.Instance.CharacterIDs.Add(new CharacterIdentification(3, 2));
        SaveData.Instance.EpicCharacters.Add(new EpicCharacterInfo(11, true));
        // Each kind of saved field is set and then saved, before a fresh instance reloads it.
        GSF_SaveLoad.SaveProgress();

        SaveData.Instance = new SaveData();
        GSF_SaveLoad.LoadProgress();
        Assert.Equal(7, SaveData.Instance.Gems);
        Assert.Equal(2, SaveData.Instance.Level);
        Assert.Equal(1, SaveData.Instance.qualitysetting);
        Assert.True(SaveData.Instance.Postprocessing);
        Assert.Equal(2, SaveData.Instance.CharacterIDs.Single(c => c.CharacterID == 3).UpgradeID);
        Assert.True(SaveData.Instance.EpicCharacters.Single().Unlock);

        // Without a saved file the fresh progress stays.
        Application.persistentDataPath = Path.Combine(SaveFolder, "none");
        SaveData.Instance = new SaveData();
        GSF_SaveLoad.LoadProgress();
        Assert.Equal(100, SaveData.Instance.Gems);
    }

    [Fact]
    public void InitializeMetaListSeedsANewSaveAndAddsOnlyMissingRows()
    {
        // A fresh save gets ids 0 to 10 at upgrade 0 and locked epic characters 11 and 12, and the
        // progress file is written.
        GameMeta.InitializeMetaList(false);
        Assert.Equal(Enumerable.Range(0, 11), SaveData.Instance.CharacterIDs.Select(c => c.CharacterID));
        Assert.All(SaveData.Instance.CharacterIDs, c => Assert.Equal(0, c.UpgradeID));
        Assert.Equal(new[] { 11, 12 }, SaveData.Instance.EpicCharacters.Select(e => e.CharacterID));
        Assert.All(SaveData.Instance.EpicCharacters, e => Assert.False(e.Unlock));
        Assert.True(File.Exists(Path.Combine(SaveFolder, "Progress.json")));

        SaveData.Instance = new SaveData();
        for (int i = 0; i < 5; i++)
        {
            // A partial save holds ids 0 to 4 at upgrade 1 and epic 11 unlocked.
            SaveData.Instance.CharacterIDs.Add(new CharacterIdentification(i, 1));
        }
        SaveData.Instance.EpicCharacters.Add(new EpicCharacterInfo(11, true));
        // Only the missing rows are added: ids 5 to 10 at 0 and epic 12 locked. The existing rows
        // keep their values.
        GameMeta.InitializeMetaList(false);
        Assert.Equal(Enumerable.Range(0, 11), SaveData.Instance.CharacterIDs.Select(c => c.CharacterID));
        Assert.Equal(new[] { 1, 1, 1, 1, 1, 0, 0, 0, 0, 0, 0 }, SaveData.Instance.CharacterIDs.Select(c => c.UpgradeID));
        Assert.Equal(new[] { 11, 12 }, SaveData.Instance.EpicCharacters.Select(e => e.CharacterID));
        Assert.Equal(new[] { true, false }, SaveData.Instance.EpicCharacters.Select(e => e.Unlock));
    }

    [Fact]
    public void QualityStepsMapToLevelsAndAreRestoredFromTheSave()
    {
        GraphicsSettings settings = new GameObject("Settings").AddComponent<GraphicsSettings>();
        Slider slider = new GameObject("Slider").AddComponent<Slider>();
        Toggle toggle = new GameObject("Toggle").AddComponent<Toggle>();
        // Slider steps 1, 2 and 0 give quality levels 2, 4 and 0, i.e. twice the step.
        foreach ((int step, int level) in new[] { (1, 2), (2, 4), (0, 0) })
        {
            slider.value = step;
            settings.value(slider);
            Assert.Equal(level, QualitySettings.GetQualityLevel());
        }
        // The int overload maps 1 to 2 the same way.
        settings.value(1);
        Assert.Equal(2, QualitySettings.GetQualityLevel());
        // Step 3 leaves the quality at 2.
        slider.value = 3;
        settings.value(slider);
        Assert.Equal(2, QualitySettings.GetQualityLevel());

        slider.value = 2;
        // The saved step and post-processing toggle go to the save file, and after a reload they
        // are restored onto new controls.
        settings.SaveQuality(slider);
        toggle.isOn = true;
        settings.ToggleChange(toggle);
        SaveData.Instance = new SaveData();
        GSF_SaveLoad.LoadProgress();
        Slider restored = new GameObject("Slider").AddComponent<Slider>();
        Toggle restoredToggle = new GameObject("Toggle").AddComponent<Toggle>();
        settings.SetSliderValueToLastTime(restored);
        settings.Toggle(restoredToggle);
        Assert.Equal(2f, restored.value);
        Assert.True(restoredToggle.isOn);
    }
}
