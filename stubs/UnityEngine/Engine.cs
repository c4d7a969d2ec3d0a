// Plain stand-in for the Unity engine: application settings, input, camera, assets, JSON, and the
// animator, audio, particle and renderer components, which record what they are told.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization.Metadata;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogException(Exception exception) { Console.WriteLine(exception); }
    }

    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        // Settings of the host: where progress is saved, and whether the network is reachable.
        public static string persistentDataPath { get; set; } = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "GameSave");
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;

        // By build index: the host holds no scene files, so the scene is unloaded and named only.
        public static void LoadLevel(int index) { Host.LoadScene("Scene " + index, () => { }); }
    }

    public static class QualitySettings
    {
        static int level = 2;
        public static void SetQualityLevel(int index) { level = index; }
        public static int GetQualityLevel() { return level; }
    }

    public struct LayerMask
    {
        public int value;
        public static implicit operator int(LayerMask mask) { return mask.value; }
        public static implicit operator LayerMask(int value) { return new LayerMask { value = value }; }

        public static int NameToLayer(string layerName)
        {
            switch (layerName)
            {
                // Only these two layer names are known here. Unity looks every name up in the
                // project's layer settings, and like this stub it gives -1 for an unknown name.
                case "TeamA": return 10;
                case "TeamB": return 11;
                default: return -1;
            }
        }
    }

    public static class Resources
    {
        public static Object Load(string path) { return Host.Resource(path); }
    }

    public static class JsonUtility
    {
        // Unity's rules: public fields and [SerializeField] ones, no properties.
        static readonly JsonSerializerOptions options = new JsonSerializerOptions
        {
            IncludeFields = true,
            TypeInfoResolver = new DefaultJsonTypeInfoResolver { Modifiers = { Fields } }
        };

        static void Fields(JsonTypeInfo info)
        {
            if (info.Kind != JsonTypeInfoKind.Object) return;
            info.Properties.Clear();
            for (Type t = info.Type; t != null && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsNotSerialized || !f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                    JsonPropertyInfo p = info.CreateJsonPropertyInfo(f.FieldType, f.Name);
                    p.Get = f.GetValue;
                    p.Set = f.SetValue;
                    info.Properties.Add(p);
                }
            }
        }

        public static string ToJson(object obj) { return JsonSerializer.Serialize(obj, obj.GetType(), options); }
        public static T FromJson<T>(string json) { return JsonSerializer.Deserialize<T>(json, options); }
    }

    public static class Screen
    {
        /// <summary>
        /// The screen is fixed at 1280 by 720, whereas Unity reports the real window size.
        /// </summary>
        public static int width { get { return 1280; } }
        public static int height { get { return 720; } }
    }

    public static class Input
    {
        public static Vector3 mousePosition { get { return Host.pointer; } }
        public static bool GetMouseButtonDown(int button) { return button == 0 && Host.pointerDownFrame == Time.frameCount; }
        /// <summary>
        /// An axis never set through Host reads 0 here, whereas Unity throws for an axis name not
        /// defined in the input settings.
        /// </summary>
        public static float GetAxis(string axisName) { return Host.axes.TryGetValue(axisName, out float v) ? v : 0f; }
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;

        public static Camera main
        {
            get { return Host.Objects().Where(g => g.activeInHierarchy && !g.InPrefab && g.CompareTag("MainCamera")).Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c && c.enabled); }
        }

        float TanHalf { get { return (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad); } }
        float Aspect { get { return (float)Screen.width / Screen.height; } }

        public Ray ScreenPointToRay(Vector3 position)
        {
            Vector3 local = new Vector3((2f * position.x / Screen.width - 1f) * TanHalf * Aspect, (2f * position.y / Screen.height - 1f) * TanHalf, 1f);
            return new Ray(transform.position, transform.rotation * local);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            return new Vector3((local.x / (local.z * TanHalf * Aspect) + 1f) * 0.5f * Screen.width, (local.y / (local.z * TanHalf) + 1f) * 0.5f * Screen.height, local.z);
        }
    }

    public class Sprite : Object { }
    public class Material : Object { public Color color = Color.white; }
    public class AudioClip : Object { }

    public class Renderer : Component
    {
        public Material material;
    }

    public class MeshRenderer : Renderer { }
    public class SkinnedMeshRenderer : Renderer { }

    public class LineRenderer : Renderer
    {
        public Vector3[] positions = new Vector3[2];
        public void SetPosition(int index, Vector3 position) { positions[index] = position; }
    }

    public struct AnimatorStateInfo
    {
        internal string state;
        public bool IsName(string name) { return state == name; }
    }

    public class Animator : Behaviour
    {
        public float speed = 1f;
        public string state = "";

        public void Play(string stateName) { state = stateName; }

        /// <summary>
        /// The trigger name becomes the current state at once, whereas a Unity trigger only sets a
        /// parameter that the controller's transitions consume.
        /// </summary>
        public void SetTrigger(string name) { state = name; }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo { state = state }; }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float pitch = 1f;
        public bool loop;
        public bool isPlaying;

        /// <summary>
        /// isPlaying stays true until Stop, even past the clip's end, whereas Unity clears it when
        /// a non-looping clip finishes.
        /// </summary>
        public void Play() { isPlaying = clip != null; }
        public void Stop() { isPlaying = false; }
        /// <summary>
        /// Plays nothing, whereas Unity plays the clip once through this source.
        /// </summary>
        public void PlayOneShot(AudioClip clip) { }
    }

    [Serializable]
    public class Gradient
    {
        public Color start = Color.white;
        public Color end = Color.white;
    }

    public struct MinMaxGradient
    {
        public Gradient gradient;
        public static implicit operator MinMaxGradient(Gradient gradient) { return new MinMaxGradient { gradient = gradient }; }
    }

    public class ParticleSystem : Component
    {
        public float duration = 1f;
        public bool loop;
        public bool isPlaying;
        float playedAt;
        internal MinMaxGradient lifetimeColor;

        public struct ColorOverLifetimeModule
        {
            internal ParticleSystem system;
            public MinMaxGradient color { get { return system.lifetimeColor; } set { system.lifetimeColor = value; } }
        }

        public ColorOverLifetimeModule colorOverLifetime { get { return new ColorOverLifetimeModule { system = this }; } }

        public void Play()
        {
            isPlaying = true;
            playedAt = Time.time;
        }

        /// <summary>
        /// Aliveness depends only on duration and loop, whereas Unity's IsAlive asks whether the
        /// system still emits or still has live particles.
        /// </summary>
        public bool IsAlive() { return isPlaying && (loop || Time.time - playedAt < duration); }
    }

    public static class Social
    {
        public static ISocialPlatform Active { get; set; }
        public static ILocalUser localUser { get { return Active.localUser; } }
        public static void ReportScore(long score, string board, Action<bool> callback) { Active.ReportScore(score, board, callback); }
    }
}

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        bool authenticated { get; }
        void Authenticate(Action<bool> callback);
    }

    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
        void ReportScore(long score, string board, Action<bool> callback);
    }
}
