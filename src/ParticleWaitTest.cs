using UnityEngine;
using System.Collections;
using PathologicalGames;

public class ParticleWaitTest : MonoBehaviour
{
    public string particlesPoolName;
    public float spawnInterval = 0.25f;
    public ParticleSystem particleSystemPrefab;

    IEnumerator Start()
    {
        var particlesPool = PoolManager.Pools[particlesPoolName];
        var prefab = particleSystemPrefab;
        // Prefab position and rotation are read once, so every spawn uses the same pose.
        var prefabXform = particleSystemPrefab.transform.position;
        var prefabRot = particleSystemPrefab.transform.rotation;

        while (true)
        {
            yield return new WaitForSeconds(spawnInterval);
            // You can also get spawn the instance and store it to set other properties or 
            // see extra functionality in the console echo from the more details script
            var emitter = particlesPool.Spawn(prefab, prefabXform, prefabRot);

            // Now wait for the particleSystem to stop emiting:
            while (emitter.IsAlive())
            {
                // Polls every 3 seconds, so the next spawn can lag the end of emission by up to 3
                // seconds.
                yield return new WaitForSeconds(3f);
            }

            // Try to use the same starting parameters so it's hard to tell the difference.
            var inst = particlesPool.Spawn(prefab, prefabXform, prefabRot);
            // Despawns after 2 seconds; the 2-second wait below lets that despawn land before the
            // next spawn.
            particlesPool.Despawn(inst.transform, 2f);

            yield return new WaitForSeconds(2f);

            // Spawn and don't despawn to test overflow
            particlesPool.Spawn(prefab, prefabXform, prefabRot);
        }
    }//Start
}
