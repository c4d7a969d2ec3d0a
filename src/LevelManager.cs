using UnityEngine;

/// <summary>
/// Builds the enemy army of the level that the player has reached.
/// </summary>
public class LevelManager : MonoBehaviour
{
    public static LevelManager Instance { get; private set; }
    public GameObject[] Levels;    //Team B armies, one per level

    void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
    }

    public void InstantiateLevel()
    {
        // Past the last level, the last one is fought again.
        Instantiate(Levels[Mathf.Min(SaveData.Instance.Level, Levels.Length - 1)]);
    }
}
