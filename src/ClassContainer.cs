using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ClassContainer : MonoBehaviour
{
    //class container is just like a kind which store pannel and its buttons in chronological order
    [Header("Class Buttons")]
    public List<Button> ClassButtons;
    [Header("")]
    public ShowSpecificationOfArmyMan specification;
    /// <summary>
    /// Button i takes the saved entry at i, so ClassButtons must not outnumber CharacterIDs.
    /// </summary>
    public void SetListener()//this is for if player click on these button this should show the specification
    {
        for (int i = 0; i < ClassButtons.Count; i++)
        {
            // Copied into locals so each listener keeps its own ids rather than sharing the loop
            // variable.
            int tempId = SaveData.Instance.CharacterIDs[i].CharacterID;

            int upgradeid = SaveData.Instance.CharacterIDs[i].UpgradeID;
            ClassButtons[i].onClick.AddListener(() => specification.ShowSpecification(tempId, upgradeid));
        }
    }
}
