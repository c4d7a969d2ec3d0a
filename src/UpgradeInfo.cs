using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Displays one troop's name, stats and icon for the given character and upgrade level.
/// </summary>
public class UpgradeInfo : MonoBehaviour
{
    public int characterId;
    public int upgradeid;
    public bool tmp;
    public Text TroopName;
    public Text Health;//health is how many hits they will handle
    public Text Damage;//this well define more damaga would deal attack in one second
    public Text Speed;//speed defines how fast villager move towards enemies
    public Image Icon;//image of soldier
    void Start()
    {
        // characterId and upgradeid must be set before Start runs, which SetListener does in the
        // same frame.
        CharacterMeta data = GameMeta.GetCharacterMeta(characterId, upgradeid);//find metadata for every prefab
        TroopName.text = data.CharacterName;
        Health.text = data.CharacterAttributes.Health.ToString();
        Damage.text = data.CharacterAttributes.Damage.ToString();
        // Shows the raw speed value, unlike the spec panel, which divides it by 100.
        Speed.text = data.CharacterAttributes.Speed.ToString();
        Icon.sprite = data.Icon;
    }
    /// <summary>
    /// Refreshes the stats after an upgrade; the name is left unchanged.
    /// </summary>
    public void UpdateData()//meta data is updated
    {
        CharacterMeta data = GameMeta.GetCharacterMeta(characterId, upgradeid);//find metadata for every prefab
        Health.text = data.CharacterAttributes.Health.ToString();
        Damage.text = data.CharacterAttributes.Damage.ToString();
        Speed.text = data.CharacterAttributes.Speed.ToString();
        Icon.sprite = data.Icon;
    }

}
