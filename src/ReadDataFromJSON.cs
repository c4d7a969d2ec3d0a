/*
 * Builds the per-character meta list from CSV rows. GetData parses a CSV file through CSVParsing
 * into MetaInfo rows, finds the highest CharacterID, then for each ID from 1 up to that maximum
 * gathers its rows in file order. Each row becomes one CharacterAttribute, so a character's
 * attribute index is its row order, while name and type come from the last row. SetVariables sets
 * the path used by the parameterless GetData, and GetFinalReadMeta hands out the built list.
 * WritingScriptableObject reads the asset name field when loading the stored asset.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

[ExecuteInEditMode]
public class ReadDataFromJSON : MonoBehaviour
{
    private ReadDataFromJSON() { }
    private static ReadDataFromJSON instance;
    /// <summary>
    /// Uses an existing component in the scene if there is one, otherwise creates a new GameObject
    /// carrying one.
    /// </summary>
    public static ReadDataFromJSON Instance {
        get {
            if (instance == null) {
                instance = FindObjectOfType<ReadDataFromJSON> ();
            }
            if (instance == null) {
                instance = new GameObject ("ReadDataFromJSON").AddComponent<ReadDataFromJSON> ();
            }
            return instance;
        }
    }

	 public List<MetaInfo> Meta = new List<MetaInfo> ();
    public string CSVPath = string.Empty;

    /// <summary>
    /// Stays null until a GetData call runs, so GetFinalReadMeta returns null before then.
    /// </summary>
    List<GameMetaData> MetaValues = null;
    int MaxCharacterId = 0;

    public string DatabaseAssetName = "GameMeta";
    public string DatabaseAssetPath = "ExternalAssets/GameMetaSystem/Resources";
    public string DatabaseAssetBackupPath = "ExternalAssets/GameMetaSystem/Backup";
    public string DatabaseAssetExtension = ".asset";

    
    /// <summary>
    /// Resets the results first, so a repeated call rebuilds the list instead of appending to it.
    /// </summary>
    public void GetData ()
    {
        MetaValues = null;
        MaxCharacterId = 0;
        Meta = CSVParsing.Instance.readData(CSVPath);
	     for (int i = 0; i < Meta.Count; i++) 
        {
            if (Meta[i].CharacterID > MaxCharacterId) 
            {
                MaxCharacterId = Meta[i].CharacterID;
            }
        }

        MetaValues = new List<GameMetaData>();
        // IDs are read as 1-based: with a maximum of 3, IDs 1, 2 and 3 are built, and list
        // position n holds ID n + 1. Rows with ID 0 or below are never gathered, and an absent ID
        // still yields an entry with no attributes and a default name and type.
        for (int i = 0; i < MaxCharacterId; i++) 
        {
            SameCharacterRows = RetrieveValueOfSameCharacter(Meta , (i+1));
            GameMetaData StorageData = new GameMetaData();
            StorageData.CharacterAttributes = new List<CharacterAttribute>();
            for (int j = 0;j < SameCharacterRows.Count; j++) 
            {
                CharacterAttribute NewCharAttributes = new CharacterAttribute();
                MetaInfo Row = Meta[SameCharacterRows[j]];

                NewCharAttributes.Health = Row.Health;
                NewCharAttributes.AttackDelay = Row.AttackDelay;
                NewCharAttributes.Damage = Row.Damage;
                NewCharAttributes.GemsPrice = Row.Gems;
                NewCharAttributes.CoinsPrice = Row.Coins;
                NewCharAttributes.AttackRange = Row.Range;
                NewCharAttributes.Speed = Row.Speed;

                // An upgrade number that matches no case leaves UpgradeLevel at its default.
                SetUpgradeValue(NewCharAttributes , Row.Upgrades);
                // Type and name are overwritten on each row, so the character's last row decides
                // them.
                SetCharacterType(StorageData, Row.Type);
                StorageData.CharacterName = Row.Name;

                StorageData.CharacterAttributes.Add(NewCharAttributes);

            }
            MetaValues.Add(StorageData);
        }
    }

    public List<GameMetaData> GetFinalReadMeta()
    {
        return MetaValues;
    }


    public void GetData(string CSVPathFromHDD)
    {
        // Parses before clearing anything, so if readData throws, the previous Meta and MetaValues
        // stay in place.
        List<MetaInfo> TempMeta = CSVParsing.Instance.readData(CSVPathFromHDD);
        MetaValues = null;
        MaxCharacterId = 0;
        Meta = TempMeta;

        for (int i = 0; i < Meta.Count; i++)
        {
            if (Meta[i].CharacterID > MaxCharacterId)
            {
                MaxCharacterId = Meta[i].CharacterID;
            }
        }

        MetaValues = new List<GameMetaData>();
        for (int i = 0; i < MaxCharacterId; i++)
        {
            SameCharacterRows = RetrieveValueOfSameCharacter(Meta, (i + 1));
            GameMetaData StorageData = new GameMetaData();
            StorageData.CharacterAttributes = new List<CharacterAttribute>();
            for (int j = 0; j < SameCharacterRows.Count; j++)
            {
                CharacterAttribute NewCharAttributes = new CharacterAttribute();
                MetaInfo Row = Meta[SameCharacterRows[j]];

                NewCharAttributes.Health = Row.Health;
                NewCharAttributes.AttackDelay = Row.AttackDelay;
                NewCharAttributes.Damage = Row.Damage;
                NewCharAttributes.GemsPrice = Row.Gems;
                NewCharAttributes.CoinsPrice = Row.Coins;
                NewCharAttributes.AttackRange = Row.Range;
                NewCharAttributes.Speed = Row.Speed;

                SetUpgradeValue(NewCharAttributes, Row.Upgrades);
                SetCharacterType(StorageData, Row.Type);
                StorageData.CharacterName = Row.Name;

                StorageData.CharacterAttributes.Add(NewCharAttributes);

            }
            MetaValues.Add(StorageData);
        }
    }

	/// <summary>
	/// Maps the CSV integer to an UpgradeLevels value only for the four listed levels.
	/// </summary>
	private void SetUpgradeValue(CharacterAttribute Attributes, int value)
    {
		switch (value) {
		case (int)UpgradeLevels.LevelOne:
			Attributes.UpgradeLevel = UpgradeLevels.LevelOne;
			break;
		case (int)UpgradeLevels.LevelTwo:
			Attributes.UpgradeLevel = UpgradeLevels.LevelTwo;
			break;
		case (int)UpgradeLevels.LevelThree:
			Attributes.UpgradeLevel = UpgradeLevels.LevelThree;
			break;
		case (int)UpgradeLevels.LevelFour:
			Attributes.UpgradeLevel = UpgradeLevels.LevelFour;
			break;            
		}
	}

	/// <summary>
	/// Matches the exact, case-sensitive type strings; any other string leaves the type unchanged.
	/// </summary>
	private void SetCharacterType(GameMetaData Attributes, string value)
    {
		switch (value) 
        {
		case "Melee":
			Attributes.CharacterType = CharacterTypes.Melee;
			break;
		case "Ranged":
			Attributes.CharacterType = CharacterTypes.Ranged;
			break;
		case "Cavalry":
			Attributes.CharacterType = CharacterTypes.Cavalry;
			break;            
		case "Heavy":
			Attributes.CharacterType = CharacterTypes.Heavy;
			break;            
		case "Healer":
			Attributes.CharacterType = CharacterTypes.Healer;
			break;            
		case "Special":
			Attributes.CharacterType = CharacterTypes.Special;
			break;            
		case "Epic":
			Attributes.CharacterType = CharacterTypes.Epic;
			break;
		}
	}

	/// <summary>
	/// Scratch list that is overwritten for each character while GetData runs.
	/// </summary>
	List<int> SameCharacterRows = new List<int>();

	/// <summary>
	/// Returns row indices into Meta in ascending order, not the rows themselves; the list is empty
	/// when the ID does not occur.
	/// </summary>
	private List<int> RetrieveValueOfSameCharacter(List<MetaInfo> Meta, int characterId) {
		List<int> CharacterList	= new List<int> ();
		for (int i = 0; i < Meta.Count; i++) 
        {
			if (characterId == Meta [i].CharacterID) 
            {
                CharacterList.Add (i);
			}
		}
		return CharacterList;
	}

    /// <summary>
    /// Only stores the path; the parameterless GetData must then be called to parse it.
    /// </summary>
    public void SetVariables(string CSVPathFromHDD) {
        CSVPath = CSVPathFromHDD;
    }
}
