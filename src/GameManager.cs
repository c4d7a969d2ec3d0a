using UnityEngine;

public class GameManager {
    private static GameManager instance;

    public bool Initialized;//save data is loaded
    public bool BattleStarted;
    public bool Sandbox;
    public bool isPlacing;
    public int characterId;//selected troop
    public int UpgradeId;//upgrade of the selected troop
    public CharacterMeta MetaOfPlayer;
    public int PriceOfObjectToInstantiate;
    public GameObject Prefab_to_Instantiate;

    private GameManager() { }

    public static GameManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new GameManager();
            }
            return instance;
        }
    }

    // The battle is over and won; outside sandbox the next level is reached.
    public void TaskComplete()
    {
        BattleStarted = false;
        if (!Sandbox)
        {
            SaveData.Instance.Level = SaveData.Instance.Level + 1;
        }
        GSF_SaveLoad.SaveProgress();
    }

    // The battle is over and the level is lost; the progress is saved as it is.
    public void GameLoose(int value)
    {
        BattleStarted = false;
        GSF_SaveLoad.SaveProgress();
    }
}
