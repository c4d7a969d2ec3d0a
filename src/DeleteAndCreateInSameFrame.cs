/*
 * Loops forever in 2-second steps. It instantiates the pool prefab, destroys that pool by name
 * through PoolManager, instantiates another copy, then destroys every pool.
 */
using UnityEngine;
using System.Collections;
using PathologicalGames;

public class DeleteAndCreateInSameFrame : MonoBehaviour
{
    public SpawnPool poolPrefab;

    // Use this for initialization
    void Start()
    {
        StartCoroutine(DoIt());
    }

    IEnumerator DoIt()
    {
        while (true)
        {
            var inst = Instantiate(poolPrefab);

            yield return new WaitForSeconds(2f);

            PoolManager.Pools.Destroy(inst.poolName);

            inst = Instantiate(poolPrefab);

            yield return new WaitForSeconds(2f);

            PoolManager.Pools.DestroyAll();
        }
    }
}
