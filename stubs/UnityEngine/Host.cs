// Plain stand-in for the Unity engine: the player loop (messages, coroutines, Invoke, Destroy, Instantiate)
// and the few host-only members with which a console program plays Unity's part.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal float wakeAt;
        internal int wakeFrame;
        internal bool done;
    }

    public static class Time
    {
        public static float time;
        public static float deltaTime;
        public static float fixedDeltaTime = 0.02f;
        public static float timeScale = 1f;
        public static int frameCount;
    }

    public static class Host
    {
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Coroutine> routines = new List<Coroutine>();
        static readonly List<(MonoBehaviour owner, string method, float at)> invokes = new List<(MonoBehaviour, string, float)>();
        static readonly List<(Object obj, float at)> doomed = new List<(Object, float)>();
        static readonly Dictionary<string, Object> resources = new Dictionary<string, Object>();
        static readonly Dictionary<(Type, string), MethodInfo[]> methods = new Dictionary<(Type, string), MethodInfo[]>();
        static bool loading;
        internal static string sceneName = "";
        internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        internal static Vector3 pointer;
        internal static int pointerDownFrame = -1;

        internal static IEnumerable<GameObject> Objects() { return objects.ToArray(); }

        internal static void Register(GameObject go) { objects.Add(go); }

        // Host-only: forgets every object and resets time, as a fresh start of the player.
        public static void Reset()
        {
            foreach (GameObject go in objects.ToArray()) Kill(go);
            objects.Clear();
            routines.Clear();
            invokes.Clear();
            doomed.Clear();
            resources.Clear();
            axes.Clear();
            Physics.overlaps.Clear();
            pointerDownFrame = -1;
            Time.time = 0f;
            Time.timeScale = 1f;
            Time.frameCount = 0;
            sceneName = "";
        }

        // Host-only: unloads the scene (but what DontDestroyOnLoad keeps), then builds the next one
        // with Awake held back until all its objects are set, as a scene file loads.
        public static void LoadScene(string name, Action build)
        {
            foreach (GameObject go in objects.ToArray())
                if (!go.transform.root.gameObject.keep) Kill(go);
            sceneName = name;
            loading = true;
            try { build(); }
            finally { loading = false; }
            foreach (GameObject go in objects.ToArray())
                foreach (Component c in go.components.ToArray()) Awaken(c);
        }

        // Host-only: marks an object built by the host as a prefab asset: it stays out of the loop, its clones run.
        public static GameObject Prefab(GameObject go)
        {
            go.prefab = true;
            return go;
        }

        public static void AddResource(string name, Object asset) { resources[name] = asset; }
        internal static Object Resource(string name) { return resources.TryGetValue(name, out Object o) ? o : null; }
        public static void SetAxis(string axis, float value) { axes[axis] = value; }

        // Host-only: a touch (or mouse press) at a screen point, seen by Input during the next frame.
        public static void Touch(Vector3 screenPoint)
        {
            pointer = screenPoint;
            pointerDownFrame = Time.frameCount + 1;
        }

        // Host-only: a click on a UI button: the event system selects it, then its onClick runs.
        public static void Click(GameObject button)
        {
            if (EventSystems.EventSystem.current != null) EventSystems.EventSystem.current.SetSelectedGameObject(button);
            UI.Button b = button.GetComponent<UI.Button>();
            if (b.interactable) b.onClick.Invoke();
        }

        // Host-only: the application is paused or resumed, or quits.
        public static void Broadcast(string message, object value)
        {
            foreach (MonoBehaviour m in Live()) Call(m, message, value);
        }

        public static void Run(float seconds)
        {
            float end = Time.time + seconds;
            while (Time.time < end - 1e-4f) Frame();
        }

        public static bool RunUntil(Func<bool> condition, float maxSeconds)
        {
            float end = Time.time + maxSeconds;
            while (!condition())
            {
                if (Time.time >= end) return false;
                Frame();
            }
            return true;
        }

        public static void Frame()
        {
            // Every frame lasts exactly one fixed step scaled by timeScale, so FixedUpdate and the
            // physics step run exactly once per frame. Unity's frames vary in length and can run
            // FixedUpdate zero or several times.
            Time.deltaTime = Time.fixedDeltaTime * Time.timeScale;
            Time.time += Time.deltaTime;
            Time.frameCount++;
            RunStarts();
            foreach (MonoBehaviour m in Live()) if (m.started && m.isActiveAndEnabled) Call(m, "FixedUpdate", null);
            Physics.Step(Time.deltaTime);
            RunStarts();
            foreach (MonoBehaviour m in Live()) if (m.started && m.isActiveAndEnabled) Call(m, "Update", null);
            foreach (var inv in invokes.Where(i => Time.time >= i.at - 1e-5f).ToArray())
            {
                invokes.Remove(inv);
                if (inv.owner) Call(inv.owner, inv.method, null);
            }
            foreach (Coroutine r in routines.ToArray())
            {
                if (!r.owner || !r.owner.gameObject.activeInHierarchy) r.done = true;
                if (r.done) { routines.Remove(r); continue; }
                if (Time.frameCount >= r.wakeFrame && Time.time >= r.wakeAt - 1e-5f) Step(r);
                if (r.done) routines.Remove(r);
            }
            foreach (MonoBehaviour m in Live()) if (m.started && m.isActiveAndEnabled) Call(m, "LateUpdate", null);
            foreach (var d in doomed.Where(d => Time.time >= d.at - 1e-5f).ToArray())
            {
                doomed.Remove(d);
                DestroyNow(d.obj);
            }
        }

        // Objects created by a Start start in the same pass, before any physics step reaches them.
        static void RunStarts()
        {
            for (bool any = true; any;)
            {
                any = false;
                foreach (MonoBehaviour m in Live())
                {
                    if (m.started || !m.isActiveAndEnabled) continue;
                    m.started = any = true;
                    if (Call(m, "Start", null) is IEnumerator e) StartCoroutine(m, e);
                }
            }
        }

        static IEnumerable<MonoBehaviour> Live()
        {
            foreach (GameObject go in objects.ToArray())
            {
                if (go.destroyed || !go.activeInHierarchy || go.InPrefab) continue;
                foreach (Component c in go.components.ToArray())
                    if (c is MonoBehaviour m && m && m.awoken) yield return m;
            }
        }

        static bool IsLive(Component c) { return !loading && c && c.gameObject.activeInHierarchy && !c.gameObject.InPrefab; }

        // Unity's serializer leaves no serialized field of a script null: strings, arrays, lists and
        // serializable classes start empty.
        internal static void Serialize(object target, int depth)
        {
            for (Type t = target.GetType(); t != null && t.Assembly != typeof(Host).Assembly && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    Type type = f.FieldType;
                    if (f.GetValue(target) != null || f.IsInitOnly || f.IsNotSerialized || !f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                    if (type == typeof(string)) f.SetValue(target, "");
                    else if (type.IsArray) f.SetValue(target, Array.CreateInstance(type.GetElementType(), 0));
                    else if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(target, Activator.CreateInstance(type));
                    else if (type.IsClass && type.IsSerializable && !typeof(Object).IsAssignableFrom(type) && !typeof(Delegate).IsAssignableFrom(type) && depth < 7)
                    {
                        object value = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
                        if (type.GetConstructor(Type.EmptyTypes) != null) value = Activator.CreateInstance(type);
                        Serialize(value, depth + 1);
                        f.SetValue(target, value);
                    }
                }
            }
        }

        internal static void Awaken(Component c)
        {
            if (!(c is Behaviour b) || !IsLive(c)) return;
            if (!b.awoken)
            {
                b.awoken = true;
                Call(b, "Awake", null);
            }
            if (b && b.enabled && !b.enableCalled && b.gameObject.activeInHierarchy)
            {
                b.enableCalled = true;
                Call(b, "OnEnable", null);
            }
        }

        static void Disable(Behaviour b)
        {
            if (!b.enableCalled) return;
            b.enableCalled = false;
            Call(b, "OnDisable", null);
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (b.enabled) Awaken(b);
            else Disable(b);
        }

        internal static void ActivationChanged(GameObject go, bool was)
        {
            if (was == go.activeInHierarchy) return;
            foreach (GameObject g in Hierarchy(go))
            {
                foreach (Component c in g.components.ToArray())
                {
                    if (go.activeInHierarchy) Awaken(c);
                    else if (c is Behaviour b) Disable(b);
                }
            }
        }

        static IEnumerable<GameObject> Hierarchy(GameObject go)
        {
            yield return go;
            foreach (Transform child in go.transform.children.ToArray())
                foreach (GameObject g in Hierarchy(child.gameObject)) yield return g;
        }

        // Calls a message by name whatever its access, with the value where it takes one; exceptions are logged as Unity does.
        internal static object Call(Component target, string name, object value)
        {
            Type type = target.GetType();
            if (!methods.TryGetValue((type, name), out MethodInfo[] found))
            {
                List<MethodInfo> list = new List<MethodInfo>();
                for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                    list.AddRange(t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .Where(m => m.Name == name && m.GetParameters().Length <= 1));
                found = methods[(type, name)] = list.ToArray();
            }
            MethodInfo method = found.FirstOrDefault(m => m.GetParameters().Length == 1 && (value == null || m.GetParameters()[0].ParameterType.IsInstanceOfType(value)))
                ?? found.FirstOrDefault(m => m.GetParameters().Length == 0);
            if (method == null) return null;
            try
            {
                return method.Invoke(target, method.GetParameters().Length == 1 ? new[] { value } : null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
                return null;
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine r = new Coroutine { owner = owner, routine = routine };
            routines.Add(r);
            Step(r);
            return r;
        }

        static void Step(Coroutine r)
        {
            try { r.done = !r.routine.MoveNext(); }
            catch (Exception e) { Debug.LogException(e); r.done = true; }
            if (r.done) return;
            r.wakeFrame = Time.frameCount + 1;
            // Any yielded value other than WaitForSeconds, including another coroutine or an
            // IEnumerator, resumes on the next frame. Unity waits for a yielded coroutine or
            // IEnumerator to finish.
            r.wakeAt = r.routine.Current is WaitForSeconds w ? Time.time + w.seconds : 0f;
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine r in routines)
                if (r.owner == owner) r.done = true;
        }

        internal static void Invoke(MonoBehaviour owner, string method, float time) { invokes.Add((owner, method, Time.time + time)); }

        internal static void ScheduleDestroy(Object obj, float t)
        {
            if (obj) doomed.Add((obj, Time.time + t));
        }

        internal static void DestroyNow(Object obj)
        {
            if (!obj) return;
            if (obj is GameObject go)
            {
                if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
                Kill(go);
            }
            else if (obj is Component c)
            {
                if (c is Behaviour b) Disable(b);
                c.gameObject.components.Remove(c);
                c.destroyed = true;
                Call(c, "OnDestroy", null);
            }
            else obj.destroyed = true;
        }

        static void Kill(GameObject go)
        {
            foreach (GameObject g in Hierarchy(go).ToArray())
            {
                foreach (Component c in g.components.ToArray())
                    if (c is Behaviour b && g.activeInHierarchy) Disable(b);
                foreach (Component c in g.components) c.destroyed = true;
                g.destroyed = true;
                objects.Remove(g);
                foreach (Component c in g.components)
                    if (c is Behaviour b && b.awoken) Call(c, "OnDestroy", null);
            }
        }

        // Instantiate: clones the hierarchy with its components; references into the original hierarchy
        // point at their clones, lists and arrays are copied, serializable classes copied by value.
        internal static T Clone<T>(T original, Transform parent, bool placed, Vector3 position, Quaternion rotation) where T : Object
        {
            if (!(original is GameObject) && !(original is Component))
            {
                Object copy = (Object)Activator.CreateInstance(original.GetType(), true);
                CopyFields(original, copy, new Dictionary<object, object>());
                return (T)copy;
            }
            GameObject source = original as GameObject ?? ((Component)(object)original).gameObject;
            Dictionary<object, object> map = new Dictionary<object, object>();
            GameObject clone = CloneObject(source, map);
            clone.name = source.name + "(Clone)";
            foreach (KeyValuePair<object, object> pair in map.ToArray())
                if (pair.Key is Component c) CopyFields(c, pair.Value, map);
            bool wasLoading = loading;
            loading = true;
            if (parent != null) clone.transform.SetParent(parent, false);
            loading = wasLoading;
            if (placed)
            {
                clone.transform.position = position;
                clone.transform.rotation = rotation;
            }
            foreach (GameObject g in Hierarchy(clone).ToArray())
                foreach (Component c in g.components.ToArray()) Awaken(c);
            return (T)map[original];
        }

        static GameObject CloneObject(GameObject source, Dictionary<object, object> map)
        {
            GameObject go = new GameObject(source.name) { layer = source.layer, tag = source.tag, active = source.active };
            go.components.Clear();
            map[source] = go;
            foreach (Component c in source.components)
            {
                Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
                go.Attach(copy);
                map[c] = copy;
            }
            foreach (Transform child in source.transform.children)
            {
                GameObject childCopy = CloneObject(child.gameObject, map);
                childCopy.transform.parentTransform = go.transform;
                go.transform.children.Add(childCopy.transform);
            }
            return go;
        }

        static void CopyFields(object from, object to, Dictionary<object, object> map)
        {
            for (Type t = from.GetType(); t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                bool engine = t.Assembly == typeof(Host).Assembly;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsNotSerialized || f.Name.Contains("k__BackingField") && !engine) continue;
                    if (!engine && !f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                    if (t == typeof(Component) || t == typeof(Transform) && f.Name == nameof(Transform.parentTransform)) continue;
                    if (t == typeof(Behaviour) && f.Name != "m_Enabled") continue;
                    f.SetValue(to, CopyValue(f.GetValue(from), map));
                }
            }
        }

        static object CopyValue(object value, Dictionary<object, object> map)
        {
            if (value == null) return null;
            if (value is Object o) return map.TryGetValue(o, out object mapped) ? mapped : o;
            Type type = value.GetType();
            if (value is Delegate d && d.Target is Object target && map.TryGetValue(target, out object newTarget))
                return Delegate.CreateDelegate(type, newTarget, d.Method);
            if (type.IsPrimitive || type.IsEnum || value is string || value is Delegate) return value;
            if (value is Array array)
            {
                Array copy = Array.CreateInstance(type.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++) copy.SetValue(CopyValue(array.GetValue(i), map), i);
                return copy;
            }
            if (value is IList list && type.IsGenericType)
            {
                IList copy = (IList)Activator.CreateInstance(type);
                foreach (object item in list) copy.Add(CopyValue(item, map));
                return copy;
            }
            // A value Unity would not serialize, such as a Dictionary or a class without
            // [Serializable], is shared by reference with the clone here. Unity's Instantiate
            // leaves such a field as the clone's own constructor and field initializers set it.
            if (type.IsValueType || !type.IsSerializable || type.Assembly == typeof(object).Assembly) return value;
            object clone = Activator.CreateInstance(type, true);
            CopyFields(value, clone, map);
            return clone;
        }
    }
}
