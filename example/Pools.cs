// The "Pools" scene as its scene file holds it: the pool examples (shapes pool made and destroyed,
// particle and audio spawners), the particle colour changer, a self-destroying object and props; and
// what their pools hold as the seconds pass.
using System.Collections.Generic;
using System.Linq;
using PathologicalGames;
using UnityEngine;

namespace Example
{
    /// <summary>
    /// Builds the Pools scene's objects in code, steps the scene one second at a time and reports
    /// which pools still exist and how many instances each holds. Load hands Demo.Build to
    /// Host.LoadScene as the build callback and returns the Demo, whose fields point at what was
    /// built. Run then drives the scene, triggers the smoke puff's destruction at 3 s and reads
    /// pool state through Describe, which uses Find and Count. Find turns a missing pool name into
    /// null, so each report still works after pools have been removed. A second load without the
    /// recycler leaves the particle and audio examples running.
    /// </summary>
    public static class Pools
    {
        /// <summary>
        /// Holds a reference to each object Build makes, so Run can inspect them after the scene
        /// has been stepped; the fields stay empty until Build has run inside Host.LoadScene.
        /// </summary>
        public class Demo
        {
            public SpawnPool ShapesPrefab;
            public DeleteAndCreateInSameFrame Recycler;
            public OnCreatedDelegateExample OnCreated;
            public SpawnPool Particles;
            public ReallySimpleParticleSpawner ParticleSpawner;
            public ParticleWaitTest WaitTest;
            public ParticleSystem Sparkle, Burst;
            public SpawnPool Audio;
            public ReallySimpleAudioSpawner AudioSpawner;
            public AudioSource Shot, Music;
            public particleColorChanger ColorChanger;
            public ParticleSystem[] Fires;
            public Gradient FireColors;
            public DestroyObject Puff;
            public GameObject Wreck;
            public ChangeTexture Texture;

            // recycler: whether the scene holds DeleteAndCreateInSameFrame, whose DestroyAll every
            // 4 s removes every pool of the scene.
            public void Build(bool recycler)
            {
                // The shapes pool lives on a prefab object from Host.Prefab; the recycler gets it
                // directly as poolPrefab, while OnCreatedDelegateExample reaches it only through
                // the shared name "Shapes".
                GameObject shapes = Host.Prefab(new GameObject("Shapes"));
                ShapesPrefab = shapes.AddComponent<SpawnPool>();
                ShapesPrefab.poolName = "Shapes";
                OnCreated = new GameObject("OnCreatedDelegateExample").AddComponent<OnCreatedDelegateExample>();
                OnCreated.poolName = "Shapes";
                if (recycler)
                {
                    Recycler = new GameObject("DeleteAndCreateInSameFrame").AddComponent<DeleteAndCreateInSameFrame>();
                    Recycler.poolPrefab = ShapesPrefab;
                }

                Sparkle = Effect("Sparkle");
                Burst = Effect("Burst");
                GameObject particles = new GameObject("Particles");
                particles.transform.position = new Vector3(0f, 1f, 0f);
                Particles = particles.AddComponent<SpawnPool>();
                Particles.poolName = "Particles";
                // The spawner sits on the same GameObject as the Particles pool, so if that object
                // is destroyed the spawner is destroyed with it; Run checks this at the end.
                ParticleSpawner = particles.AddComponent<ReallySimpleParticleSpawner>();
                ParticleSpawner.poolName = "Particles";
                ParticleSpawner.prefab = Sparkle;
                // Off the recycler's 2 s beat: a lookup by name in the very frame of its DestroyAll
                // finds no pool (KeyNotFoundException), since the pools leave the table at once.
                ParticleSpawner.spawnInterval = 0.75f;
                // The wait test also sits on the pool's object and draws the Burst prefab from the
                // Particles pool by name.
                WaitTest = particles.AddComponent<ParticleWaitTest>();
                WaitTest.particlesPoolName = "Particles";
                WaitTest.particleSystemPrefab = Burst;

                Shot = Sound("Shot", false);
                Music = Sound("Music", true);
                GameObject audio = new GameObject("Audio");
                Audio = audio.AddComponent<SpawnPool>();
                Audio.poolName = "Audio";
                // The audio spawner shares the Audio pool's object, like the particle spawner; its
                // prefab is the non-looping Shot and its musicPrefab the looping Music.
                AudioSpawner = audio.AddComponent<ReallySimpleAudioSpawner>();
                AudioSpawner.prefab = Shot;
                AudioSpawner.musicPrefab = Music;

                Fires = new[] { new GameObject("Fire A").AddComponent<ParticleSystem>(), new GameObject("Fire B").AddComponent<ParticleSystem>() };
                FireColors = new Gradient { start = Color.red, end = Color.yellow };
                ColorChanger = new GameObject("Particle Color Changer").AddComponent<particleColorChanger>();
                // Both fires share one change entry named "Fire"; Run later compares each fire's
                // colour-over-lifetime gradient with FireColors.
                ColorChanger.colorChangeList = new[] { new particleColorChanger.colorChange { Name = "Fire", colored_ParticleSystem = Fires, customer_Gradient = FireColors } };

                Puff = new GameObject("Smoke Puff").AddComponent<DestroyObject>();
                Puff.gameObject.AddComponent<Animator>();
                Wreck = new GameObject("Wreck");
                // With a deathtimer of 3 the wreck is tested at the 3 s report in Run.
                destroyMe gone = Wreck.AddComponent<destroyMe>();
                gone.wheels = true;
                gone.deathtimer = 3f;
                GameObject ground = new GameObject("Ground");
                ground.AddComponent<MeshRenderer>();
                Texture = ground.AddComponent<ChangeTexture>();
            }

            /// <summary>
            /// Each effect prefab carries OnSpawnedExample next to its ParticleSystem, so every
            /// pooled copy of Sparkle or Burst has the spawn callback.
            /// </summary>
            static ParticleSystem Effect(string name)
            {
                GameObject effect = Host.Prefab(new GameObject(name));
                effect.AddComponent<OnSpawnedExample>();
                return effect.AddComponent<ParticleSystem>();
            }

            /// <summary>
            /// The clip is a blank AudioClip named after the source; loop true gives Music and loop
            /// false gives Shot.
            /// </summary>
            static AudioSource Sound(string name, bool loop)
            {
                AudioSource source = Host.Prefab(new GameObject(name)).AddComponent<AudioSource>();
                source.clip = new AudioClip { name = name };
                source.loop = loop;
                return source;
            }
        }

        /// <summary>
        /// Build runs as the scene's build callback, and one more frame is run before the Demo is
        /// returned.
        /// </summary>
        public static Demo Load(bool recycler = true)
        {
            Demo demo = new Demo();
            Host.LoadScene("Pools", () => demo.Build(recycler));
            Host.Frame();
            return demo;
        }

        // The registered pool of that name, or null when there is none.
        public static SpawnPool Find(string poolName)
        {
            try
            {
                // The Pools indexer throws KeyNotFoundException for an unknown name instead of
                // returning null, so the catch is needed.
                return PoolManager.Pools[poolName];
            }
            catch (KeyNotFoundException)
            {
                return null;
            }
        }

        // A pool's instances: spawned ones are active, despawned ones wait inactive under the pool.
        public static int Count(SpawnPool pool, string prefab, bool spawned)
        {
            // Only direct children of the pool's transform are counted. A child counts when its
            // name starts with the prefab name and its activeSelf equals spawned, so "Shot" would
            // also match any other child whose name begins with "Shot".
            return pool.transform.Cast<Transform>().Count(t => t.name.StartsWith(prefab) && t.gameObject.activeSelf == spawned);
        }

        static string Describe(string poolName, params string[] prefabs)
        {
            SpawnPool pool = Find(poolName);
            if (pool == null)
            {
                return poolName + " pool gone";
            }
            // With no prefab names the text only says whether the pool exists. Otherwise each
            // prefab gets its counts; for example, two active and one inactive Sparkle child give
            // "Sparkle 2 spawned/1 despawned".
            return poolName + " pool " + (prefabs.Length == 0 ? "present" : string.Join(", ", prefabs.Select(p => p + " " + Count(pool, p, true) + " spawned/" + Count(pool, p, false) + " despawned")));
        }

        public static void Run()
        {
            Game.Print("-- Pools scene, 10 s");
            Demo demo = Load();
            // Ten one-second steps, each followed by a report, so pool state is printed at 1 s
            // through 10 s of run time.
            for (int second = 1; second <= 10; second++)
            {
                Host.Run(1f);
                if (second == 3)
                {
                    // The puff's animation ends with an event calling DestroyItself.
                    demo.Puff.DestroyItself();
                    // One frame is run so that a destruction requested by DestroyItself has taken
                    // effect before Puff and Wreck are tested with Unity's object truth check.
                    Host.Frame();
                    Game.Print("Smoke Puff after its animation event: " + (demo.Puff ? "still there" : "gone") + "; Wreck after its 3 s: " + (demo.Wreck ? "still there" : "gone"));
                }
                // Shapes is only checked for presence; Particles and Audio are broken down per
                // prefab.
                Game.Print("At " + Time.time.ToString("0.0") + " s: " + Describe("Shapes") + "; " + Describe("Particles", "Sparkle", "Burst") + "; " + Describe("Audio", "Shot", "Music"));
            }
            // Prints True or False for each fire, depending on whether its colour-over-lifetime
            // gradient equals FireColors.
            Game.Print("Particle systems with the gradient '" + demo.ColorChanger.colorChangeList[0].Name + "': "
                + string.Join(", ", demo.Fires.Select(fire => fire.name + " " + (fire.colorOverLifetime.color.gradient == demo.FireColors))));
            // Lists only the pool names that Find still resolves. A destroyed component tests
            // false, so the last value is True only when both spawners are gone.
            Game.Print("Pools left: " + string.Join(", ", new[] { "Shapes", "Particles", "Audio" }.Where(name => Find(name) != null))
                + "; the spawners went with their pools: " + (!demo.ParticleSpawner && !demo.AudioSpawner));

            // The same scene without the shapes example: the particle and audio examples run their course.
            Game.Print("-- The same scene without DeleteAndCreateInSameFrame, 10 s");
            // Load(false) leaves Recycler null, so nothing removes the pools and the spawners keep
            // running for the full 10 s.
            demo = Load(false);
            Host.Run(10f);
            // Counts the Music children whose AudioSource is playing, whether or not those
            // children are active.
            Game.Print("After 10 s: " + Describe("Particles", "Sparkle", "Burst") + "; " + Describe("Audio", "Shot", "Music")
                + "; music playing: " + demo.Audio.transform.Cast<Transform>().Count(t => t.name.StartsWith("Music") && t.GetComponent<AudioSource>().isPlaying));
        }
    }
}
