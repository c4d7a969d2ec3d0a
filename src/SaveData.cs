/*
 * Holds the player's progress as one serializable object: character and upgrade ID pairs, epic
 * characters with an unlock flag, gems, the quality and post-processing settings, and the level.
 * Until a loaded object is assigned through the setter, reading Instance creates a default one
 * with 100 gems and empty lists.
 */
using System.Collections.Generic;
using System;

// The player's progress, written and read by GSF_SaveLoad.
[Serializable]
public class SaveData {
    /// <summary>
    /// This field is static, so it is not part of the serialized data.
    /// </summary>
    private static SaveData instance;

    public List<CharacterIdentification> CharacterIDs = new List<CharacterIdentification>();
    public List<EpicCharacterInfo> EpicCharacters = new List<EpicCharacterInfo>();
    public int Gems = 100;
    public int qualitysetting;
    public bool Postprocessing;
    public int Level;//the level the player has reached

    public static SaveData Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new SaveData();
            }
            return instance;
        }
        set
        {
            instance = value;
        }
    }
}

[Serializable]
public class CharacterIdentification {
    public int CharacterID;
    public int UpgradeID;

    public CharacterIdentification() { }

    public CharacterIdentification(int characterId, int upgradeId)
    {
        CharacterID = characterId;
        UpgradeID = upgradeId;
    }
}

[Serializable]
public class EpicCharacterInfo {
    public int CharacterID;
    public bool Unlock;

    public EpicCharacterInfo() { }

    public EpicCharacterInfo(int characterId, bool unlock)
    {
        CharacterID = characterId;
        Unlock = unlock;
    }
}
