using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class ShowImageOnButtons : MonoBehaviour
{
    public Sprite picture;//which sprite to show on button
    public Image img;//which image to show
    public int characterId;
    public int UpgradeId;

    public int EpicStartingIndex;
    public int EpicIndex;
    public ShowSpecificationOfArmyMan specification;//which panel to show on click button
    public GameObject Locked;//locked panel
    public Text PriceTextBox;//what will be the price of that soldier
    public GameTutorial tot;
    private int index;
    private void Start()
    {
        // In the tutorial scene this script may run before the manager, so save data is loaded
        // here if still missing.
        if(SceneManager.GetActiveScene().name== "Toturial" && !GameManager.Instance.Initialized)
        {
            InitializeGame();
        }
        img.sprite = picture;
        name = "Character Id " + characterId + " Upgrade Id " + UpgradeId;
        // Relies on all epic entries coming after every other character in the meta list.
        if (characterId >= EpicStartingIndex)
        {

            // EpicIndex selects the saved epic; locked epics show "Locked" instead of a price.
            if (SaveData.Instance.EpicCharacters[EpicIndex].Unlock)//if we click on daemon or clown
            {

                PriceTextBox.text = GameMeta.GetCharacterMeta(characterId, UpgradeId).CharacterAttributes.CoinsPrice.ToString();

            }
            else
            {
                PriceTextBox.text = "Locked";

            }

        }
        else
        {
            PriceTextBox.text = GameMeta.GetCharacterMeta(characterId, UpgradeId).CharacterAttributes.CoinsPrice.ToString();
        }
    }
    /// <summary>
    /// Click handler: shows stats for troops and unlocked epics, or the locked panel for locked
    /// epics.
    /// </summary>
    public void Onclick()
    {
        if(tot!=null)
        {
            // Without a tutorial, index stays at its last value, so outside gameplay clicks do
            // nothing until step 2 is reached.
            index = tot.val;
        }
        if (index == 2||UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "GamePlay")//if the tutorial has reached this step or we are in gameplay
        {

            if (GetComponentInParent<InstantiateButtons>().type == CharacterTypes.Epic)//if clicked character is epic one
            {
                if (SaveData.Instance.EpicCharacters[EpicIndex].Unlock)//if we click on daemon or clown
                {
                    // Turning the panel off and on resets it even when it is already visible.
                    specification.gameObject.SetActive(false);
                    Locked.SetActive(false);
                    specification.gameObject.SetActive(true);
                    specification.ShowSpecification(characterId, UpgradeId);
                    // Needs the clicked button to be the selected UI object; the panel is anchored
                    // 300 units below it.
                    specification.transform.parent = EventSystem.current.currentSelectedGameObject.transform;
                    specification.GetComponent<RectTransform>().localPosition = new Vector3(0f, -300f, 0f);


                }

                else
                {
                    specification.gameObject.SetActive(false);
                    Locked.SetActive(false);
                    Locked.SetActive(true);
                    Locked.transform.parent = EventSystem.current.currentSelectedGameObject.transform;
                    Locked.GetComponent<RectTransform>().localPosition = new Vector3(0f, -300f, 0f);

                    // The no-argument overload only logs, so the last selected troop in
                    // GameManager is kept.
                    specification.ShowSpecification();//locked colossus



                }

            }
            else//if soldier
            {


                specification.gameObject.SetActive(true);
                specification.ShowSpecification(characterId, UpgradeId);
                specification.transform.parent = EventSystem.current.currentSelectedGameObject.transform;
                specification.GetComponent<RectTransform>().localPosition = new Vector3(0f, -300f, 0f);


            }
        }

    }
    public void ToogleUI()
    {
        NPCSpawner.Instance.ToggleUI();
    }
    private void InitializeGame()//load all save data i.e which character are unlocked/how many coins/gems player has
    {
        SaveData.Instance = new SaveData();//initialize save data
        GSF_SaveLoad.LoadProgress();//load the game data
        GameManager.Instance.Initialized = true;

    }
}
