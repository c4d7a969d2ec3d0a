using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using VoxelBusters.Utility;

/// <summary>
/// Builds the troop buttons for every panel and fills each one with the saved character, upgrade,
/// icon and lock data.
/// </summary>
public class ButtonsInstantiateManager : MonoBehaviour
{
    public InstantiateButtons[] AllPanels;//all the panel which will create buttons for creating a new troop
    public ShowSpecificationOfArmyMan specification; //show class specification when click on any troop
    public GameObject Locked;//locked sign on troop which are locked in starting
    private List<GameObject> Objs;//instantiated Objects
    private List<int> indices;//which index of troops in current panel
    private ClassContainer Container;//storing characters with respective to panel
    private int characterId;
    private int upgradeId;
    private bool checkCountOfEpic;
    private int epicNumber;
    public bool UnLockEpicForTesting;
    private void Start()
    {
        // Records the first meta index whose base entry is Epic; later matches are ignored once
        // the flag is set.
        for (int i = 0; i < GameMeta.GetMetaList().Count; i++)
        {
            if(GameMeta.GetCharacterMeta(i,0).CharacterType == CharacterTypes.Epic)
            {
                if (!checkCountOfEpic)
                {
                    epicNumber = i;
                    checkCountOfEpic = true;
                }
            }
        }
        // Save data must be loaded before any SaveData lookup below, and only once per session.
        if (!GameManager.Instance.Initialized)
        {
            InitializeGame();//load all data
            GameMeta.InitializeMetaList(UnLockEpicForTesting);
        }
        
        Container = GetComponent<ClassContainer>();//store the class
        Container.SetListener();
        // Objs and indices are overwritten per panel, so the index at z always belongs to the same
        // panel as the object at z.
        for (int y = 0; y < AllPanels.Length; y++)
        {
            Objs = AllPanels[y].InitiateObjects();//populate all obj with respective panel
            indices = AllPanels[y].index;
            for (int z = 0; z < Objs.Count; z++)
            {
                //create troops
                if (AllPanels[y].type != CharacterTypes.Epic)
                {
                    // The meta index from the panel maps into the saved list, so CharacterIDs must
                    // be at least as long as the meta list.
                    characterId = SaveData.Instance.CharacterIDs[indices[z]].CharacterID;//get character id from saved list according to index
                    upgradeId = SaveData.Instance.CharacterIDs[indices[z]].UpgradeID;//get upgrade id from saved list according to index
                    Objs[z].GetComponent<ShowImageOnButtons>().picture = GameMeta.GetMetaList()[characterId].Icon;//set the imageon button to character image
                    Objs[z].GetComponent<ShowImageOnButtons>().characterId = characterId;//set the character id in script
                    Objs[z].GetComponent<ShowImageOnButtons>().UpgradeId = upgradeId;//set the upgrade on the index on script
                    Objs[z].GetComponent<ShowImageOnButtons>().specification = specification;//set which information panel to show
                    Objs[z].GetComponent<ShowImageOnButtons>().EpicStartingIndex = epicNumber;//index of the first epic character
                }
                //create epic character
                else
                {
                    // Epic buttons read saved epics by position z, so EpicCharacters must list
                    // epics in the same order as the meta list.
                    characterId = SaveData.Instance.EpicCharacters[z].CharacterID;//character on index z on list
                    Objs[z].GetComponent<ShowImageOnButtons>().picture = GameMeta.GetMetaList()[characterId].Icon;//get the icon accroding to index
                    Objs[z].GetComponent<ShowImageOnButtons>().characterId = characterId;//set the character id in button
                    Objs[z].GetComponent<ShowImageOnButtons>().UpgradeId = 0;//no upgrade
                    // EpicIndex is the position in EpicCharacters that ShowImageOnButtons reads to decide
                    // locked or unlocked.
                    Objs[z].GetComponent<ShowImageOnButtons>().EpicIndex = z;//EpicIndex is for check wether the epic is unlock or not
                    Objs[z].GetComponent<ShowImageOnButtons>().specification = specification;//which panel to chow
                    Objs[z].GetComponent<ShowImageOnButtons>().Locked = Locked;//Locked panel which to be shown if character is not unlock
                    Objs[z].GetComponent<ShowImageOnButtons>().EpicStartingIndex = epicNumber;//index of the first epic character
                }
            }
        }
    }
    /// <summary>
    /// Creates a fresh SaveData before loading, so any earlier in-memory values are replaced.
    /// </summary>
    private void InitializeGame()//load all save data i.e which character are unlocked/how many coins/gems player has
    {
        SaveData.Instance = new SaveData();//initialize save data
        GSF_SaveLoad.LoadProgress();//load the game data
        GameManager.Instance.Initialized = true;//game is initiated now

    }
}
