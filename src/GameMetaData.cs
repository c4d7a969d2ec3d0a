/*
 * Holds the character data: GameMetaData is one serialized character with a CharacterAttribute per
 * upgrade level, and CharacterMeta joins one character with one chosen CharacterAttribute into a
 * single object.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public enum CharacterTypes { Melee, Ranged, Cavalry, Heavy, Healer, Special, Epic }

// Valued as the CSV's Upgrades column.
public enum UpgradeLevels { LevelOne = 1, LevelTwo = 2, LevelThree = 3, LevelFour = 4 }

// One character of the meta asset, with one CharacterAttribute per upgrade level.
[Serializable]
public class GameMetaData {
    public string CharacterName;
    public CharacterTypes CharacterType;
    public int PurchaseType;
    public int RequiredRank;
    public bool TeamA;
    public bool TeamB;
    /// <summary>
    /// Starts empty rather than null, so attributes can be added to a new character without a null
    /// check.
    /// </summary>
    public List<CharacterAttribute> CharacterAttributes = new List<CharacterAttribute>();
    public Sprite Icon;
    public GameObject Prefab;
}

[Serializable]
public class CharacterAttribute {
    /// <summary>
    /// Holds an UpgradeLevels value, which runs 1 to 4, not 0 to 3.
    /// </summary>
    public UpgradeLevels UpgradeLevel;
    public int Health;
    public int Damage;
    public float Speed;
    public float AttackRange;
    public float AttackDelay;
    public int CoinsPrice;
    public int GemsPrice;
}

// One character at one upgrade level, as GameMeta.GetCharacterMeta hands it out.
public class CharacterMeta {
    public string CharacterName;
    public CharacterTypes CharacterType;
    public int PurchaseType;
    public int RequiredRank;
    public bool TeamA;
    public bool TeamB;
    /// <summary>
    /// The one attribute set for the chosen upgrade, not the whole list; the constructor stores the
    /// object it is given, so a change to it shows through both.
    /// </summary>
    public CharacterAttribute CharacterAttributes;
    public Sprite Icon;
    public GameObject Prefab;

    public CharacterMeta(string characterName, CharacterTypes characterType, int purchaseType, int requiredRank,
                         bool teamA, bool teamB, CharacterAttribute characterAttributes, Sprite icon, GameObject prefab)
    {
        CharacterName = characterName;
        CharacterType = characterType;
        PurchaseType = purchaseType;
        RequiredRank = requiredRank;
        TeamA = teamA;
        TeamB = teamB;
        CharacterAttributes = characterAttributes;
        Icon = icon;
        Prefab = prefab;
    }
}
