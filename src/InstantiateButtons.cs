using System.Collections.Generic;
using UnityEngine;

public class InstantiateButtons : MonoBehaviour
{
    public CharacterTypes type;//these are the type of troops, melee,Ranged or Epic
    public GameObject Prefab;//which prefab to create
    private List<GameMetaData> GameMetaList;//it will have list of all meta data
    public List<int> index;//which index of create buttons
    /// <summary>
    /// Adds to index without clearing it, so calling this twice would leave indices out of step
    /// with the returned buttons.
    /// </summary>
    public List<GameObject> InitiateObjects()
    {
        GameMetaList = GameMeta.GetMetaList();//get the character list
        List<GameObject> Created_Objects = new List<GameObject>();
        for (int i = 0; i < GameMetaList.Count; i++)
        {

            
            // One button per meta entry of this panel's type, created in meta-list order.
            if (GameMetaList[i].CharacterType == type)
            {
                //this buttons is according to requirements like every soldier will have one buuton, so create them according to index and save their indexes too in form of list
                GameObject Obj = Instantiate(Prefab, transform);
                Created_Objects.Add(Obj);
                index.Add(i);
            }
        }
        return Created_Objects;
    }
}
