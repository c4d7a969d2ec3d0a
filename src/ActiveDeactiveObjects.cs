/*
 * Swaps UI panels: ShowPanel hides this object and shows the given one, and HidePanel does the
 * reverse.
 */
using UnityEngine;

public class ActiveDeactiveObjects : MonoBehaviour {

   public void ShowPanel(GameObject NextPanel)
    {
        gameObject.SetActive(false);
        NextPanel.SetActive(true);
    }
   public void HidePanel(GameObject NextPanel)
    {
        gameObject.SetActive(true);
        NextPanel.SetActive(false);
    }
}
