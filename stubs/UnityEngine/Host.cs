// Stand-in for the Unity engine's player loop: the host (the example or a test) builds a scene in
// code and runs frames. Scripts get their messages by name, as Unity sends them: Awake, OnEnable,
// Start, Update, LateUpdate, OnDisable, OnDestroy, the physics messages and whatever the host sends.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Host
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<Object> destroyQueue = new List<Object>();
        static readonly List<Component> pending = new List<Component>();
        static readonly Dictionary<int, KeyValuePair<string, Action>> scenes = new Dictionary<int, KeyValuePair<string, Action>>();
        static readonly Dictionary<Tuple<Type, string>, MethodInfo> methods = new Dictionary<Tuple<Type, string>, MethodInfo>();
        static int loading;
        static int? levelToLoad;

        // Where PlayerPrefs and Application.persistentDataPath keep their files.
        public static string persistentDataPath = System.IO.Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "unity-stand-in");

        public static void DeclareLayers(params string[] names) { LayerMask.names = names; }

        public static void RegisterScene(int index, string name, Action build)
        {
            scenes[index] = new KeyValuePair<string, Action>(name, build);
        }

        // Destroys every object and builds the scene again, as Application.LoadLevel does.
        public static void LoadScene(int index)
        {
            DestroyAll();
            Application.loadedLevelName = scenes[index].Key;
            Build(scenes[index].Value);
        }

        // Objects made inside build get their Awake and OnEnable only once it has returned, so
        // that their fields are set first, as a loaded scene's are.
        public static void Build(Action build)
        {
            loading++;
            try { build(); }
            finally { loading--; }
            if (loading > 0) return;
            var list = pending.ToList();
            pending.Clear();
            foreach (var c in list) Awaken(c);
        }

        // Runs one frame: Start, physics, Update, coroutines, LateUpdate, then the frame's
        // destructions and any scene load.
        public static void Step(float deltaTime)
        {
            Time.frameCount++;
            Time.deltaTime = deltaTime * Time.timeScale;
            Time.clock += Time.deltaTime;

            foreach (var c in Running().Where(c => !c.started))
            {
                c.started = true;
                Send(c, "Start");
            }
            // Unity runs physics together with FixedUpdate on a fixed timestep, zero or more times
            // a frame. This stub instead simulates exactly once per frame with the frame's scaled
            // delta, and never sends FixedUpdate.
            Physics2D.Simulate(Time.deltaTime);
            foreach (var c in Running().Where(c => c.started)) if (IsRunning(c)) Send(c, "Update");
            foreach (var co in coroutines.ToList())
            {
                if (co.done || co.owner.destroyed || !co.owner.gameObject.activeInHierarchy) co.done = true;
                else if (co.steppedFrame != Time.frameCount && Ready(co)) Advance(co);
            }
            coroutines.RemoveAll(co => co.done);
            foreach (var c in Running().Where(c => c.started)) if (IsRunning(c)) Send(c, "LateUpdate");

            while (destroyQueue.Count > 0)
            {
                var list = destroyQueue.ToList();
                destroyQueue.Clear();
                foreach (var obj in list) DestroyNow(obj);
            }
            if (levelToLoad != null)
            {
                var level = levelToLoad.Value;
                levelToLoad = null;
                LoadScene(level);
            }
        }

        // Sends a message to every script on every active object, as Unity does with
        // OnApplicationPause.
        public static void SendToAll(string message, object value)
        {
            foreach (var o in objects.ToList()) o.SendMessage(message, value);
        }

        // Clears the scene and the clock, for a fresh start.
        public static void Reset()
        {
            DestroyAll();
            levelToLoad = null;
            Time.clock = Time.deltaTime = 0;
            Time.timeScale = 1;
            Physics2D.ignored.Clear();
            AudioListener.pause = false;
        }

        internal static void RequestLoad(int index) { levelToLoad = index; }

        static bool Enabled(Component c)
        {
            var behaviour = c as Behaviour;
            return behaviour == null || behaviour.isEnabled;
        }

        static bool IsRunning(Component c) { return !c.destroyed && c.awoken && Enabled(c) && c.gameObject.activeInHierarchy; }

        static List<Component> Running()
        {
            return objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components).Where(IsRunning).ToList();
        }

        internal static IEnumerable<GameObject> Subtree(GameObject go)
        {
            yield return go;
            foreach (var child in go.transform.children.ToList())
                foreach (var o in Subtree(child.gameObject)) yield return o;
        }

        internal static void ComponentAdded(Component c)
        {
            if (loading > 0) pending.Add(c);
            else Awaken(c);
        }

        static void Awaken(Component c)
        {
            if (c.destroyed || !c.gameObject.activeInHierarchy) return;
            if (!c.awoken)
            {
                c.awoken = true;
                Send(c, "Awake");
            }
            if (Enabled(c) && c.gameObject.activeInHierarchy) Send(c, "OnEnable");
        }

        // Applies an activation or parent change and tells each object whose activeInHierarchy
        // changed: Awake and OnEnable when it comes on, OnDisable when it goes off, which also ends
        // the coroutines of its scripts.
        internal static void ChangeActivation(GameObject go, Action change)
        {
            var tree = Subtree(go).ToList();
            var before = tree.Select(o => o.activeInHierarchy).ToList();
            change();
            if (loading > 0) return;
            for (var i = 0; i < tree.Count; i++)
            {
                var o = tree[i];
                if (o.activeInHierarchy == before[i] || o.destroyed) continue;
                if (o.activeInHierarchy)
                {
                    foreach (var c in o.components.ToList()) Awaken(c);
                    continue;
                }
                foreach (var c in o.components.ToList()) if (c.awoken && Enabled(c)) Send(c, "OnDisable");
                foreach (var co in coroutines) if (co.owner.gameObject == o) co.done = true;
            }
        }

        internal static void Send(Component c, string message, object value = null)
        {
            var key = Tuple.Create(c.GetType(), message);
            MethodInfo method;
            if (!methods.TryGetValue(key, out method))
            {
                for (var t = c.GetType(); t != null && method == null; t = t.BaseType)
                    method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == message && m.GetParameters().Length <= 1);
                methods[key] = method;
            }
            if (method == null) return;
            try
            {
                method.Invoke(c, method.GetParameters().Length == 0 ? null : new[] { value });
            }
            catch (TargetInvocationException e)
            {
                Debug.LogError(e.InnerException);
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { owner = owner, routine = routine };
            coroutines.Add(co);
            Advance(co);
            return co;
        }

        internal static void StopCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            foreach (var co in coroutines) if (co.owner == owner && co.routine == routine) co.done = true;
        }

        static bool Ready(Coroutine co)
        {
            var current = co.routine.Current;
            if (current is WaitForSeconds) return Time.time >= co.resumeAt;
            if (current is WWW) return ((WWW)current).isDone;
            if (current is Coroutine) return ((Coroutine)current).done;
            return true;
        }

        static void Advance(Coroutine co)
        {
            co.steppedFrame = Time.frameCount;
            try
            {
                if (!co.routine.MoveNext())
                {
                    co.done = true;
                    return;
                }
            }
            catch (Exception e)
            {
                Debug.LogError(e);
                co.done = true;
                return;
            }
            var wait = co.routine.Current as WaitForSeconds;
            if (wait != null) co.resumeAt = Time.time + wait.seconds;
        }

        internal static void Destroy(Object obj)
        {
            if (obj != null && !destroyQueue.Contains(obj)) destroyQueue.Add(obj);
        }

        static void DestroyAll()
        {
            foreach (var o in objects.Where(o => o.transform.parent == null).ToList()) DestroyNow(o);
            coroutines.Clear();
            destroyQueue.Clear();
            pending.Clear();
            Physics2D.contacts.Clear();
        }

        static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            var component = obj as Component;
            if (component != null)
            {
                if (component.awoken && Enabled(component) && component.gameObject.activeInHierarchy) Send(component, "OnDisable");
                if (component.awoken) Send(component, "OnDestroy");
                component.destroyed = true;
                component.gameObject.components.Remove(component);
                return;
            }
            var go = (GameObject)obj;
            ChangeActivation(go, () => go.active = false);
            var tree = Subtree(go).ToList();
            foreach (var o in tree)
                foreach (var c in o.components.ToList()) if (c.awoken) Send(c, "OnDestroy");
            foreach (var o in tree)
            {
                foreach (var c in o.components) c.destroyed = true;
                o.destroyed = true;
                objects.Remove(o);
            }
            if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
        }

        // Copies a GameObject with its children and components: serialized fields are copied, and
        // references into the copied hierarchy point at the copies.
        internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
        {
            var source = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<Object, Object>();
            var copy = CopyTree(source, map);
            copy.transform.localPosition = position ?? source.transform.position;
            copy.transform.localRotation = rotation ?? source.transform.rotation;
            foreach (var pair in map.ToList())
                if (pair.Key is Component && !(pair.Key is Transform)) CopyFields(pair.Key, pair.Value, map, true);
            foreach (var o in Subtree(copy).ToList())
                foreach (var c in o.components.ToList()) if (!(c is Transform)) ComponentAdded(c);
            return map[original];
        }

        static GameObject CopyTree(GameObject source, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name + (map.Count == 0 ? "(Clone)" : "")) { layer = source.layer };
            copy.active = source.active;
            map[source] = copy;
            map[source.transform] = copy.transform;
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localRotation = source.transform.localRotation;
            copy.transform.localScale = source.transform.localScale;
            foreach (var c in source.components.Where(c => !(c is Transform)))
            {
                var cc = (Component)Activator.CreateInstance(c.GetType());
                cc.gameObject = copy;
                copy.components.Add(cc);
                map[c] = cc;
                if (c is Behaviour) ((Behaviour)cc).isEnabled = ((Behaviour)c).isEnabled;
            }
            foreach (var child in source.transform.children) CopyTree(child.gameObject, map).transform.Attach(copy.transform);
            return copy;
        }

        // Scripts keep their public fields, as Unity serializes them; the engine's own components
        // keep all of theirs.
        static void CopyFields(object source, object target, Dictionary<Object, Object> map, bool component)
        {
            for (var t = source.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(object); t = t.BaseType)
            {
                var all = component && t.Assembly == typeof(Host).Assembly;
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // When Unity clones a script, it also copies the script's non-public fields
                    // marked SerializeField. Here a script's non-public fields are never copied
                    // and keep whatever the new instance's constructor gave them.
                    if ((!all && !f.IsPublic) || f.IsInitOnly || f.IsNotSerialized) continue;
                    object value;
                    if (CopyValue(f.GetValue(source), map, out value)) f.SetValue(target, value);
                }
            }
        }

        static bool CopyValue(object value, Dictionary<Object, Object> map, out object result)
        {
            result = value;
            if (value == null || value is string || value.GetType().IsValueType) return true;
            var obj = value as Object;
            if (obj != null)
            {
                Object mapped;
                if (map.TryGetValue(obj, out mapped)) result = mapped;
                return true;
            }
            var type = value.GetType();
            if (value is Array)
            {
                var array = (Array)value;
                var copy = Array.CreateInstance(type.GetElementType(), array.Length);
                for (var i = 0; i < array.Length; i++)
                {
                    object item;
                    if (CopyValue(array.GetValue(i), map, out item)) copy.SetValue(item, i);
                }
                result = copy;
                return true;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(type);
                foreach (var item in (IList)value)
                {
                    object copied;
                    CopyValue(item, map, out copied);
                    list.Add(copied);
                }
                result = list;
                return true;
            }
            if ((type.Attributes & TypeAttributes.Serializable) == 0 || type.FullName.StartsWith("System.")) return false;
            result = Activator.CreateInstance(type);
            CopyFields(value, result, map, false);
            return true;
        }
    }
}
