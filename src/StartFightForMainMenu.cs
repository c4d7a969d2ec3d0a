/*
 * Starts NPCManager's main-menu battle when this component starts.
 */
using UnityEngine;

public class StartFightForMainMenu : MonoBehaviour {
	void Start()
    {
        NPCManager.Instance.StartBattleForMainMenu();
    }
}
