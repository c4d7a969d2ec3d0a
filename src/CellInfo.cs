using UnityEngine;

/// <summary>
/// Tracks whether a grid cell holds a unit and keeps the per-team melee counts in NPCSpawner
/// matching the placements.
/// </summary>
public class CellInfo : MonoBehaviour
{
    private bool IsOccupied;
    private GameObject SpawnObj;//object on this cell
    public void SetBoolOccupied(bool value)
    {

        IsOccupied = value;
        
    }
    public bool GetBoolOccupied()
    {
        return IsOccupied;
    }
    /// <summary>
    /// Set the occupied flag first: true counts the new unit by the current selection, false
    /// uncounts the unit stored before.
    /// </summary>
    public void SetObjectOccupied(GameObject PlacedOnCell)
    {
        if (IsOccupied)//true
        {
            if (GameMeta.GetCharacterMeta(GameManager.Instance.characterId, GameManager.Instance.UpgradeId).CharacterType == CharacterTypes.Melee && PlacedOnCell.GetComponent<NPCBehaviour>().Team == NPCTeams.TeamA)//player has choose melee for teamA
            {
                NPCSpawner.Instance.MeleePlacedA++;
            }
            if (GameMeta.GetCharacterMeta(GameManager.Instance.characterId, GameManager.Instance.UpgradeId).CharacterType == CharacterTypes.Melee && PlacedOnCell.GetComponent<NPCBehaviour>().Team == NPCTeams.TeamB)//player has choose melee for teamB
            {
                NPCSpawner.Instance.MeleePlacedB++;
            }
            
        }
        else
        {
            // On clearing, SpawnObj must still hold the old unit, since its own character and
            // upgrade decide whether to decrement.
            if (GameMeta.GetCharacterMeta(SpawnObj.GetComponent<AttributesSetter>().characterID, SpawnObj.GetComponent<AttributesSetter>().upgradeID).CharacterType == CharacterTypes.Melee && SpawnObj.GetComponent<NPCBehaviour>().Team == NPCTeams.TeamA)//melee was there for teamA but now it is not there
            {
                NPCSpawner.Instance.MeleePlacedA--;
            }
            if (GameMeta.GetCharacterMeta(SpawnObj.GetComponent<AttributesSetter>().characterID, SpawnObj.GetComponent<AttributesSetter>().upgradeID).CharacterType == CharacterTypes.Melee && SpawnObj.GetComponent<NPCBehaviour>().Team == NPCTeams.TeamB)//melee was there for teamB but now it is not there
            {
                NPCSpawner.Instance.MeleePlacedB--;
            }
        }
        // Assigned last so the clearing branch above can still read the previous object.
        SpawnObj = PlacedOnCell;//on this cell was an obj
    }
    public GameObject GetObjectOccupied()
    {
        return SpawnObj;//return what is on spawn obj
    }


}
