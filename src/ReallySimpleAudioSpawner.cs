/*
 * Uses this object's SpawnPool to spawn prefab at its position with a random pitch every
 * spawnInterval seconds, forever. If musicPrefab is set, music is spawned three times: the first
 * copy is despawned after 2 seconds, and the other two are only stopped.
 */
using UnityEngine;
using System.Collections;
using PathologicalGames;

public class ReallySimpleAudioSpawner : MonoBehaviour
{
    public AudioSource prefab;
    public AudioSource musicPrefab;
    public float spawnInterval = 2f;
    SpawnPool pool;

    // Use this for initialization
    void Start()
    {
        pool = GetComponent<SpawnPool>();
        StartCoroutine(Spawner());

        if (musicPrefab != null)
            StartCoroutine(MusicSpawner());
    }

    IEnumerator MusicSpawner()
    {
        AudioSource music = pool.Spawn(musicPrefab);
        yield return new WaitForSeconds(2f);
        pool.Despawn(music.transform);

        yield return new WaitForSeconds(1f);
        music = pool.Spawn(musicPrefab);
        yield return new WaitForSeconds(2f);
        music.Stop();

        yield return new WaitForSeconds(1f);
        music = pool.Spawn(musicPrefab);
        yield return new WaitForSeconds(2f);
        music.Stop();
    }

    IEnumerator Spawner()
    {
        while (true)
        {
            var source = pool.Spawn(prefab, transform.position, transform.rotation);
            // The float range gives a pitch from 0.7 to 1.4, so copies can differ by up to a
            // factor of two.
            source.pitch = Random.Range(0.70f, 1.40f);
            yield return new WaitForSeconds(spawnInterval);
        }
    }
}
