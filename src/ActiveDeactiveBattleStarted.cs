/*
 * Switches visibility and input between two canvas groups. HideBattlePanel(true) shows OtherPanel
 * and hides BattlePanel, false does the reverse, and ShowBattlePanel hides both.
 */
using UnityEngine;
using UnityEngine.UI;

public class ActiveDeactiveBattleStarted : MonoBehaviour {

	public CanvasGroup BattlePanel;
	public CanvasGroup OtherPanel;

	public void ShowBattlePanel()
	{
		BattlePanel.alpha = 0;
		BattlePanel.interactable = false;
		BattlePanel.blocksRaycasts = false;

		OtherPanel.alpha = 0;
		OtherPanel.interactable = false;
		OtherPanel.blocksRaycasts = false;
	}

	public void HideBattlePanel(bool check)
	{
		// Alpha, interactable and blocksRaycasts are set together, so a hidden panel also stops
		// taking clicks.
		if (check) 
		{
			BattlePanel.alpha = 0;
			BattlePanel.interactable = false;
			BattlePanel.blocksRaycasts = false;

			OtherPanel.alpha = 1;
			OtherPanel.interactable = true;
			OtherPanel.blocksRaycasts = true;
		}
		else if (!check) 
		{
			BattlePanel.alpha = 1;
			BattlePanel.interactable = true;
			BattlePanel.blocksRaycasts = true;

			OtherPanel.alpha = 0;
			OtherPanel.interactable = false;
			OtherPanel.blocksRaycasts = false;
		}
	}
}
