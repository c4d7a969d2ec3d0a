/*
 * Gives static access to the character meta list held by the WritingScriptableObject asset and
 * syncs that list into the player's save data. InitializeMetaList appends a save entry for each
 * non-Epic character whose index is past the saved count, and an epic entry for Epic characters,
 * then saves progress. The query methods treat a character ID as its position in the meta list.
 * IsUpgradeAvailable compares the saved upgrade with the last attribute index, GetCharacterMeta
 * builds a CharacterMeta for one upgrade level, and GetUpgradeMeta returns one attribute entry.
 * Every method goes through Instance, so the asset must be loadable from Resources.
 */
using UnityEngine;
using System.Collections.Generic;


    public class GameMeta : ScriptableObject
    {
        private const string DatabaseAssetName = "GameMeta";
        private const string DatabaseAssetPath = "ExternalAssets/GameMetaSystem/Resources";
        private const string DatabaseAssetBackupPath = "ExternalAssets/GameMetaSystem/Backup";
        private const string DatabaseAssetExtension = ".asset";

        static WritingScriptableObject instance;


        [SerializeField]
        List<GameMetaData> MetaData = new List<GameMetaData>();


        public static WritingScriptableObject Instance
        {
            get
            {
                // Caches whatever WritingScriptableObject.Instance returns; if that is null, the
                // next access tries again.
                if (instance == null)
                {
                    instance = WritingScriptableObject.Instance;
                }
                return instance;
            }
        }

        /// <summary>
        /// Returns the asset's own list, not a copy, so changes made by a caller are seen by every
        /// other reader.
        /// </summary>
        public static List<GameMetaData> GetMetaList() 
        {
            return Instance.MetaData;
        }

        public static void InitializeMetaList(bool IsActive)
        {
            // First run with an empty save: each non-Epic index is added in meta order, so saved
            // positions match meta indices only for the non-Epic entries that come before any Epic
            // one.
            if (SaveData.Instance.CharacterIDs.Count == 0)//No upgrades done yet
            {
                for (int i = 0; i < Instance.MetaData.Count; i++)
                {
                    if (Instance.MetaData[i].CharacterType != CharacterTypes.Epic)
                    {
                        AddCharacterToSaveData(i);
                    }
                }
            }
            else if (SaveData.Instance.CharacterIDs.Count != Instance.MetaData.Count)//Only a few characters upgraded
            {
                for (int i = 0; i < Instance.MetaData.Count; i++)
                {
                    if (Instance.MetaData[i].CharacterType != CharacterTypes.Epic)
                    {
                        if (i > SaveData.Instance.CharacterIDs.Count - 1)
                        {
                            AddCharacterToSaveData(i);
                        }
                    }
                }
            }

            // With no epic entries saved, every Epic index is added with the IsActive flag.
            if (SaveData.Instance.EpicCharacters.Count == 0)
            {
                for (int i = 0; i < Instance.MetaData.Count; i++)
                {
                    if (Instance.MetaData[i].CharacterType != CharacterTypes.Epic)
                        continue;
                    AddEpicCharacterToSaveData(i, IsActive);
                }
            }
            else if (SaveData.Instance.EpicCharacters.Count != (Instance.MetaData.Count - SaveData.Instance.CharacterIDs.Count))
            {
                for (int i = 0; i < (Instance.MetaData.Count - SaveData.Instance.CharacterIDs.Count); i++)
                {
                    if (Instance.MetaData[i + SaveData.Instance.CharacterIDs.Count].CharacterType == CharacterTypes.Epic)
                    {
                        if (i > SaveData.Instance.EpicCharacters.Count - 1)
                        {
                            AddEpicCharacterToSaveData(i + SaveData.Instance.CharacterIDs.Count, IsActive);
                        }
                    }
                }
            }
            // Saves once after all additions, even when nothing was added.
            GSF_SaveLoad.SaveProgress();
        }

        public static void AddCharacterToSaveData(int charID)
        {
            SaveData.Instance.CharacterIDs.Add(new CharacterIdentification(charID, 0));
        }

        public static void AddEpicCharacterToSaveData(int charID, bool check)
        {
            SaveData.Instance.EpicCharacters.Add(new EpicCharacterInfo(charID, check));
        }

        /// <summary>
        /// Returns true only when a saved entry with this ID has an upgrade below the last
        /// attribute index. For example, with 4 attributes, upgrade 2 gives true and upgrade 3
        /// gives false. No matching entry, or an ID outside the meta list, gives false. If several
        /// entries match, the last one decides.
        /// </summary>
        public static bool IsUpgradeAvailable(int charID)
        {
            int UpgradeID = 0; //Not initialized 
            bool CheckUpgrade = false;
            for (int i = 0; i < SaveData.Instance.CharacterIDs.Count; i++)
            {
                if (SaveData.Instance.CharacterIDs[i].CharacterID == charID)
                {
                    UpgradeID = SaveData.Instance.CharacterIDs[i].UpgradeID;

                    // The loop only acts at j == charID, so it works as a bounds-checked index
                    // lookup.
                    for (int j = 0; j < Instance.MetaData.Count; j++)
                    {
                        if (j == charID)
                        {
                            if (UpgradeID >= (Instance.MetaData[j].CharacterAttributes.Count - 1)) //Maximun level
                            {
                                CheckUpgrade = false;
                            }
                            else if (UpgradeID < (Instance.MetaData[j].CharacterAttributes.Count - 1))  //Non Maximum level
                            {
                                CheckUpgrade = true;
                            }
                        }
                    }
                }
            }
            return CheckUpgrade;
        }

        /// <summary>
        /// Returns null when charID or upgradeID falls outside the lists. Otherwise the result
        /// carries the character's shared fields plus the attribute at upgradeID.
        /// </summary>
        public static CharacterMeta GetCharacterMeta(int charID, int upgradeID)
        {
            CharacterMeta Temp = null;
            for (int i = 0; i < Instance.MetaData.Count; i++)
            {
                if (i == charID)
                {
                    for (int j = 0; j < Instance.MetaData[i].CharacterAttributes.Count; j++)
                    {
                        if (j == upgradeID)
                        {
                            Temp = new CharacterMeta(Instance.MetaData[i].CharacterName, Instance.MetaData[i].CharacterType,
                                                        Instance.MetaData[i].PurchaseType, Instance.MetaData[i].RequiredRank,
                                                        Instance.MetaData[i].TeamA, Instance.MetaData[i].TeamB, Instance.MetaData[i].CharacterAttributes[upgradeID],
                                                        Instance.MetaData[i].Icon, Instance.MetaData[i].Prefab);
                        }
                    }
                }
            }
            return Temp;
        }

        /// <summary>
        /// Matches at j == UpgradeID + 1 but reads index UpgradeID, so a level is returned only
        /// when a later level exists. For example, with 4 attributes, UpgradeID 0 to 2 returns that
        /// level and 3 returns null.
        /// </summary>
        public static CharacterAttribute GetUpgradeMeta(int CharacterID, int UpgradeID)
        {
            CharacterAttribute UpgradeData = null;
            for (int i = 0; i < Instance.MetaData.Count; i++)
            {
                if (i == CharacterID)
                {
                    for (int j = 0; j < Instance.MetaData[i].CharacterAttributes.Count; j++)
                    {
                        if (j == UpgradeID + 1)
                        {
                            UpgradeData = Instance.MetaData[i].CharacterAttributes[UpgradeID];
                        }
                    }
                }
            }
            return UpgradeData;
        }
    }
