/*
 * Holds a lazily created, shared list of MetaInfo rows. It also defines MetaInfo, one parsed CSV
 * row with an ID, name, type string, upgrade number, stats and prices. Both are Serializable for
 * Unity.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

[Serializable]
public class SaveMeta {
    private static SaveMeta instance;

    public List<MetaInfo> Meta = new List<MetaInfo>();

    private SaveMeta() { }

    public static SaveMeta Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new SaveMeta();
            }
            return instance;
        }
    }
}

[Serializable]
public class MetaInfo {
	public int CharacterID;
	public string Name;
	public string Type;
	public int Upgrades;
	public int Health;
	public int Damage;
	public float Speed;
	public float Range;
	public float AttackDelay;
	public int Coins;
	public int Gems;
}
