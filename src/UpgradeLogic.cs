/*
 * Carries out a gem-paid upgrade for one character. Upgrade checks that another level exists and
 * that the gems cover that level's price. It then raises the saved level, refreshes the matching
 * UpgradeCharacters row, labels the clicked button with the next price, binds the button to the
 * new level, takes the gems and saves progress.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class UpgradeLogic : MonoBehaviour
{
    public GameObject NotEnoughGems;
    public void Upgrade(int characterId, int upgradeid, Text Gems_Text, Button btn)
    {
        if (GameMeta.IsUpgradeAvailable(characterId))
        {
            if (SaveData.Instance.Gems >= GameMeta.GetCharacterMeta(characterId, upgradeid + 1).CharacterAttributes.GemsPrice)
            {
                // Saved index i also indexes UpgradeCharacters.Info, since its SetListener filled
                // Info[i] from CharacterIDs[i].
                for (int i = 0; i < SaveData.Instance.CharacterIDs.Count; i++)
                {
                    if (SaveData.Instance.CharacterIDs[i].CharacterID == characterId)
                    {
                        SaveData.Instance.CharacterIDs[i].UpgradeID = upgradeid + 1;//upgrade
                        UpgradeCharacters.Instance.Info[i].upgradeid = upgradeid + 1;//update
                        UpgradeCharacters.Instance.Info[i].UpdateData();//update data
                        Button tmpBtn = EventSystem.current.currentSelectedGameObject.GetComponent<Button>();//get button
                        if (GameMeta.GetCharacterMeta(characterId,upgradeid+2)!=null)
                        {
                            tmpBtn.GetComponentInChildren<Text>().text = GameMeta.GetCharacterMeta(characterId, upgradeid + 2).CharacterAttributes.GemsPrice.ToString();//check the new price
                        }
                        // The old listener still holds the previous level; removing it before
                        // adding the new one keeps a single click from running two upgrades, such
                        // as level 1 to 2 and then 2 to 3.
                        tmpBtn.onClick.RemoveAllListeners();
                        AddListener(tmpBtn, characterId, upgradeid + 1, Gems_Text, btn);//set on clickl
                    }
                    //upgrade troop
                }
                // The charge is the GemsPrice of level upgradeid + 1, so upgrading from level 0
                // costs level 1's price.
                SaveData.Instance.Gems = SaveData.Instance.Gems - GameMeta.GetCharacterMeta(characterId, upgradeid + 1).CharacterAttributes.GemsPrice;//decrese the gems of player
                Gems_Text.text = SaveData.Instance.Gems.ToString();
            }
            else
            {
                NotEnoughGems.SetActive(true);//show player that his gems is not enough to upgrade troop
            }

            if (!GameMeta.IsUpgradeAvailable(characterId))
            {
                btn.interactable = false;
                btn.GetComponentInChildren<Text>().text = "M A X";
            }


        }
        // Progress is saved on every call, even when no upgrade took place.
        GSF_SaveLoad.SaveProgress();
    }
    private void AddListener(Button tmpBtn, int characterId, int upgradeid, Text Gems_Text, Button btn)
    {
        tmpBtn.onClick.AddListener(() => Upgrade(characterId, upgradeid, Gems_Text, btn));//set the onclick for the text
    }

}
