using UnityEngine;
using UnityEngine.UI;

public class ShowSpecificationOfArmyMan : MonoBehaviour
{
    public Text damage; //damage which solider ot will deal on enemy unit
    public Text speed;//speed defines how fast villager move towards enemies
    public Text health;//health is how many hits they will handle
    public Text damageRate;//this well define more damaga would deal attack in one second
    public GameObject prefab_to_Instantiate;//which prefab to instantiate when player click on instantiate button
    /// <summary>
    /// Shows the stats and stores the selection in GameManager, which later spawning and pricing
    /// read.
    /// </summary>
    public void ShowSpecification(int characterid, int upgradeid)//show class character you want to show
    {
        CharacterMeta data = GameMeta.GetCharacterMeta(characterid, upgradeid);//get the data from the dicitonary with the key
        damage.text = data.CharacterAttributes.Damage.ToString();
        // Speed is stored in hundredths; a value of 250 shows as 2.5.
        speed.text = (data.CharacterAttributes.Speed / 100.0f).ToString();
        damageRate.text = data.CharacterAttributes.AttackDelay.ToString();
        health.text = data.CharacterAttributes.Health.ToString();
        // The prefab comes from the base meta entry, so every upgrade level spawns the same
        // prefab.
        prefab_to_Instantiate = GameMeta.GetMetaList()[characterid].Prefab;//which prefab to spawn
        GameManager.Instance.Prefab_to_Instantiate = prefab_to_Instantiate;
        GameManager.Instance.MetaOfPlayer = data;//to genrate the price according to upgrade
        GameManager.Instance.characterId = characterid;//save which character player has selected
        GameManager.Instance.PriceOfObjectToInstantiate = data.CharacterAttributes.CoinsPrice;//save the character's price
        GameManager.Instance.UpgradeId = upgradeid;//save which upgrade is selected

    }
    public void ShowSpecification()//show class character you want to show
    {
        Debug.Log("Unlock First");

    }
}
