using UnityEngine;
using UnityEngine.EventSystems;
public class ArmySelection : MonoBehaviour {
	/// <summary>
	/// Every panel listed here is hidden before the chosen one is shown, so at most one class panel
	/// stays visible.
	/// </summary>
	public GameObject[] armyClass;
	public GameObject HighlightedImage;//highlighted army class
	Vector3 newPos;
	public void ShowClass(GameObject showingClass)
	{
		for(int i=0;i<armyClass.Length;i++)
		{
			armyClass[i].SetActive(false);//set false all the other icon
		}
		  showingClass.SetActive(true);// set the class want to see to true
	}
       //switch highlighted panel
	public void SwitchHighlighted()
	{
		// Needs a selected UI object; re-parenting to it and zeroing both offsets makes the
		// highlight stretch to that button's bounds.
		HighlightedImage.transform.parent = EventSystem.current.currentSelectedGameObject.transform;
		HighlightedImage.GetComponent<RectTransform> ().offsetMin = new Vector2 (0, 0);//first margin
		HighlightedImage.GetComponent<RectTransform> ().offsetMax = new Vector2 (0, 0);//second margin
	}


}
