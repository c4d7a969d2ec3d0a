using UnityEngine;

/// <summary>
/// Tutorial steps: val is the step shown; each step's Next button moves on to the following one.
/// Troop buttons answer only at step 2.
/// </summary>
public class GameTutorial : MonoBehaviour
{
    public int val;
    public GameObject[] Steps;

    void Start()
    {
        for (int i = 0; i < Steps.Length; i++)
        {
            Steps[i].SetActive(i == val);
        }
    }

    public void NextStep()
    {
        Steps[val].SetActive(false);
        val++;
        if (val < Steps.Length)
        {
            Steps[val].SetActive(true);
        }
    }
}
