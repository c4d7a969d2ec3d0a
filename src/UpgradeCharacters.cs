/*
 * Builds the upgrade screen: Start creates one row from Prefab for each non-epic character in the
 * meta list, adds its button and UpgradeInfo to the lists, then shows the gem count and binds the
 * buttons. Instance holds the first instance, and UpgradeLogic uses it to reach Info rows after an
 * upgrade. Rows match saved characters by position, so row i shows and upgrades
 * SaveData.CharacterIDs[i].
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using PathologicalGames;
using VoxelBusters.Utility;

public class UpgradeCharacters : MonoBehaviour
{
    [Header("Class Buttons")]
    public List<Button> ClassButtons;
    [Header("Info Setting")]
    public List<UpgradeInfo> Info;
    [Header("")]
    public UpgradeLogic upgrade;
    public Transform parent;
    public GameObject Prefab;
    public float offset;
    public Text GemsText;
    public static UpgradeCharacters Instance
    {
        set;
        get;
    }
    void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
    }
    void Start()
    {
        for (int i = 0; i < GameMeta.GetMetaList().Count; i++)
        {
            if (GameMeta.GetCharacterMeta(i, 0).CharacterType != CharacterTypes.Epic)
            {
                // From the second meta entry on, a row is placed at the position of Info[i - 1];
                // for example, meta index 3 uses Info[2].
                if (i >= 1)
                {


                    GameObject temp = Instantiate(Prefab, Info[i - 1].transform.position, Quaternion.identity, parent);
                    ClassButtons.Add(temp.GetComponentInChildren<Button>());
                    Info.Add(temp.GetComponent<UpgradeInfo>());

                }
                else
                {
                    GameObject temp = Instantiate(Prefab, parent);
                    ClassButtons.Add(temp.GetComponentInChildren<Button>());
                    Info.Add(temp.GetComponent<UpgradeInfo>());
                }

            }

        }
        GemsText.text = SaveData.Instance.Gems.ToString();
        SetListener();
    }
    private void SetListener()
    {
        for (int i = 0; i < ClassButtons.Count; i++)
        {
            int tempId = SaveData.Instance.CharacterIDs[i].CharacterID;
            int upgradeid = SaveData.Instance.CharacterIDs[i].UpgradeID;
            // A character with a further level shows that level's gem price and gives its current
            // level to UpgradeLogic; at upgrade 1 the button shows the price of upgrade 2.
            if (GameMeta.IsUpgradeAvailable(tempId))
            {

                Button tmp = ClassButtons[i];
                ClassButtons[i].GetComponentInChildren<Text>().text =GameMeta.GetCharacterMeta(tempId, upgradeid + 1).CharacterAttributes.GemsPrice.ToString();
                ClassButtons[i].onClick.AddListener(() => upgrade.Upgrade(tempId, upgradeid, GemsText, tmp));//listener

            }
            else
            {
                ClassButtons[i].interactable = false;
                ClassButtons[i].GetComponentInChildren<Text>().text = "MAX";
            }
            // Each row gets its saved id and level here, before its own Start reads them to fill
            // in its texts.
            Info[i].characterId = tempId;
            Info[i].upgradeid = upgradeid;
        }
    }

}
