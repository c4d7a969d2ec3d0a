/*
 * Each time the pool spawns it, returns itself to the Projectiles pool 2.5 seconds later.
 */
using UnityEngine;

public class DespawnItself : MonoBehaviour
{


    private void OnSpawned()
    {
        PathologicalGames.PoolManager.Pools["Projectiles"].Despawn (gameObject.transform,2.5f);

    }
    
        

  

}
