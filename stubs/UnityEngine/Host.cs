// Stand-in for the Unity engine's player loop (messages, coroutines, destroy, scene loading) and the small
// host-facing part a host program uses to drive it: register scene builders, run frames, set input, mark
// prefabs, and reset everything for tests.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Host
    {
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<GameObject> madeWhileLoading = new List<GameObject>();
        static readonly List<Object> destroyQueue = new List<Object>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<KeyValuePair<string, Action>> scenes = new List<KeyValuePair<string, Action>>();
        static readonly Dictionary<(Type, string), MethodInfo> messageCache = new Dictionary<(Type, string), MethodInfo>();
        static string pendingScene;
        static bool loading;

        internal static string activeScene = "";
        internal static int activeSceneIndex = -1;

        /// <summary>Every line the engine logged, for tests to read.</summary>
        public static readonly List<string> Log = new List<string>();

        /// <summary>Every URL Application.OpenURL was asked to open.</summary>
        public static readonly List<string> OpenedUrls = new List<string>();

        public static bool QuitRequested { get; internal set; }

        /// <summary>Scenes get their build index in the order they are registered.</summary>
        public static void RegisterScene(string name, Action build)
        {
            scenes.RemoveAll(s => s.Key == name);
            scenes.Add(new KeyValuePair<string, Action>(name, build));
        }

        internal static int SceneIndex(string name)
        {
            return scenes.FindIndex(s => s.Key == name);
        }

        /// <summary>A prefab is kept outside the scene: no messages, not found, not unloaded.</summary>
        public static void MarkPrefab(GameObject prefab)
        {
            foreach (GameObject go in Tree(prefab))
            {
                go.isPrefab = true;
                objects.Remove(go);
                madeWhileLoading.Remove(go);
            }
        }

        public static void SetMouse(Vector3 position, bool down, bool held, bool up)
        {
            Input.mousePosition = position;
            Input.mouseDown = down;
            Input.mouseHeld = held;
            Input.mouseUp = up;
        }

        public static void KeyUp(KeyCode key)
        {
            Input.keyUp = key;
        }

        public static void SetReachability(NetworkReachability reachability)
        {
            Application.reachability = reachability;
        }

        public static void RunFrames(int count)
        {
            for (int i = 0; i < count && !QuitRequested; i++)
                Frame();
        }

        public static void RunSeconds(float seconds)
        {
            RunFrames(Mathf.CeilToInt(seconds / Time.deltaTime));
        }

        /// <summary>One frame: Start, Update, coroutines, end of frame, destroys, then a pending scene load.</summary>
        public static void Frame()
        {
            Time.frameCount++;
            // Time moves only when a frame is run, by Time.deltaTime each frame, whereas in Unity
            // it follows the real time the frames take.
            Time.time += Time.deltaTime;

            foreach (MonoBehaviour mb in Behaviours())
            {
                if (mb.awoken && !mb.started && mb.isActiveAndEnabled && !mb.destroyed)
                {
                    mb.started = true;
                    Send(mb, "Start");
                }
            }
            foreach (MonoBehaviour mb in Behaviours())
            {
                if (mb.started && mb.isActiveAndEnabled && !mb.destroyed)
                    Send(mb, "Update");
            }
            RunCoroutines(false);
            RunCoroutines(true);

            foreach (Object o in destroyQueue.ToList())
                DestroyNow(o);
            destroyQueue.Clear();
            if (pendingScene != null)
                LoadPendingScene();
            Input.EndFrame();
        }

        /// <summary>Destroys every object and clears time, input, logs and pending work, for a test's fresh start.</summary>
        public static void Reset()
        {
            foreach (GameObject go in objects.Where(o => o.transform.parent == null).ToList())
                DestroyNow(go);
            objects.Clear();
            madeWhileLoading.Clear();
            destroyQueue.Clear();
            coroutines.Clear();
            pendingScene = null;
            activeScene = "";
            activeSceneIndex = -1;
            Time.time = 0;
            Time.frameCount = 0;
            Input.EndFrame();
            Log.Clear();
            OpenedUrls.Clear();
            QuitRequested = false;
            Application.reachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            AudioListener.volume = 1;
        }

        internal static IEnumerable<GameObject> LiveObjects()
        {
            return objects.Where(o => !o.destroyed).ToList();
        }

        static List<MonoBehaviour> Behaviours()
        {
            return objects.SelectMany(o => o.components).OfType<MonoBehaviour>().ToList();
        }

        static List<GameObject> Tree(GameObject root)
        {
            var list = new List<GameObject> { root };
            foreach (Transform child in root.transform.children.ToList())
                list.AddRange(Tree(child.gameObject));
            return list;
        }

        internal static void Register(GameObject go)
        {
            objects.Add(go);
            if (loading)
                madeWhileLoading.Add(go);
        }

        /// <summary>A fresh clone is woken at once, or with its scene when made while one loads.</summary>
        internal static void Adopt(GameObject clone)
        {
            if (loading)
                return;
            foreach (GameObject go in Tree(clone))
                Activate(go, true);
        }

        internal static void ComponentAdded(Component c)
        {
            if (!loading && c is MonoBehaviour && c.gameObject.activeInHierarchy)
                Activate(c.gameObject, true);
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (loading || !(b is MonoBehaviour mb) || !mb.awoken || !mb.gameObject.activeInHierarchy)
                return;
            Send(mb, mb.enabled ? "OnEnable" : "OnDisable");
        }

        /// <summary>Runs a change of activity or parent, then sends OnEnable / OnDisable where it changed.</summary>
        internal static void ChangeHierarchy(GameObject root, Action change)
        {
            List<GameObject> tree = Tree(root);
            bool[] before = tree.Select(go => go.activeInHierarchy).ToArray();
            change();
            if (loading)
                return;
            for (int i = 0; i < tree.Count; i++)
            {
                bool now = tree[i].activeInHierarchy;
                if (now && !before[i])
                    Activate(tree[i], false);
                else if (!now && before[i])
                    Deactivate(tree[i]);
            }
        }

        /// <summary>Awake (once, even for a disabled component), then OnEnable for the enabled ones.</summary>
        static void Activate(GameObject go, bool newOnly)
        {
            foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToList())
            {
                if (mb.destroyed || !go.activeInHierarchy || (newOnly && mb.awoken))
                    continue;
                if (!mb.awoken)
                {
                    mb.awoken = true;
                    Send(mb, "Awake");
                }
                if (mb.enabled && go.activeInHierarchy && !mb.destroyed)
                    Send(mb, "OnEnable");
            }
        }

        static void Deactivate(GameObject go)
        {
            foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToList())
            {
                if (mb.awoken && mb.enabled)
                    Send(mb, "OnDisable");
                StopCoroutines(mb);
            }
        }

        internal static void QueueDestroy(Object obj)
        {
            if (!ReferenceEquals(obj, null) && !destroyQueue.Contains(obj))
                destroyQueue.Add(obj);
        }

        internal static void DestroyNow(Object obj)
        {
            if (ReferenceEquals(obj, null) || obj.destroyed)
                return;
            if (obj is GameObject root)
            {
                List<GameObject> tree = Tree(root);
                bool[] wasActive = tree.Select(go => go.activeInHierarchy).ToArray();
                root.transform.parent?.children.Remove(root.transform);
                for (int i = 0; i < tree.Count; i++)
                {
                    foreach (Component c in tree[i].components.ToList())
                        DestroyComponent(c, wasActive[i]);
                    tree[i].destroyed = true;
                    objects.Remove(tree[i]);
                }
            }
            else if (obj is Component component)
            {
                DestroyComponent(component, component.gameObject.activeInHierarchy);
                component.gameObject.components.Remove(component);
            }
            else
            {
                obj.destroyed = true;
            }
        }

        static void DestroyComponent(Component c, bool wasActive)
        {
            if (c is MonoBehaviour mb && mb.awoken)
            {
                if (wasActive && mb.enabled)
                    Send(mb, "OnDisable");
                Send(mb, "OnDestroy");
                StopCoroutines(mb);
            }
            c.destroyed = true;
        }

        /// <summary>Gives null List and array fields that the engine would serialize an empty value.</summary>
        internal static void FillSerializedCollections(Component c)
        {
            for (Type t = c.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    bool serialized = (f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsDefined(typeof(NonSerializedAttribute));
                    if (!serialized || f.GetValue(c) != null)
                        continue;
                    if (f.FieldType.IsArray)
                        f.SetValue(c, Array.CreateInstance(f.FieldType.GetElementType(), 0));
                    else if (f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(List<>))
                        f.SetValue(c, Activator.CreateInstance(f.FieldType));
                }
            }
        }

        /// <summary>Calls a message by name, any access modifier; an exception is logged and the frame goes on.</summary>
        internal static void Send(Component target, string message, params object[] args)
        {
            Type type = target.GetType();
            if (!messageCache.TryGetValue((type, message), out MethodInfo method))
            {
                for (Type t = type; t != null && method == null; t = t.BaseType)
                {
                    method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == message && m.GetParameters().Length <= 1);
                }
                messageCache[(type, message)] = method;
            }
            if (method == null)
                return;
            try
            {
                method.Invoke(target, method.GetParameters().Length == 0 ? null : args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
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
            Step(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine co in coroutines.Where(c => ReferenceEquals(c.owner, owner)))
                co.done = true;
        }

        static void Step(Coroutine co)
        {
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
                Debug.LogException(e);
                co.done = true;
                return;
            }
            co.wait = co.routine.Current;
            if (co.wait is WaitForSeconds w)
                co.resumeTime = Time.time + w.seconds;
            else if (co.wait is IEnumerator nested)
                co.wait = StartCoroutine(co.owner, nested);
            co.resumeFrame = Time.frameCount + 1;
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine co in coroutines.ToList())
            {
                if (co.done || (co.wait is WaitForEndOfFrame) != endOfFrame)
                    continue;
                bool ready = co.wait is WaitForSeconds ? Time.time >= co.resumeTime
                    : co.wait is Coroutine inner ? inner.done
                    : endOfFrame || Time.frameCount >= co.resumeFrame;
                if (ready)
                    Step(co);
            }
            coroutines.RemoveAll(c => c.done);
        }

        internal static void RequestScene(string name)
        {
            pendingScene = name;
        }

        /// <summary>Unloads what is not kept, builds the scene, wakes it, then tells the survivors.</summary>
        static void LoadPendingScene()
        {
            string name = pendingScene;
            pendingScene = null;
            int index = SceneIndex(name);
            if (index < 0)
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
                return;
            }
            foreach (GameObject go in objects.Where(o => o.transform.parent == null && !o.keepOnLoad).ToList())
                DestroyNow(go);
            List<GameObject> survivors = objects.ToList();
            activeScene = name;
            activeSceneIndex = index;
            loading = true;
            try
            {
                scenes[index].Value();
            }
            finally
            {
                loading = false;
            }
            List<GameObject> made = madeWhileLoading.ToList();
            madeWhileLoading.Clear();
            foreach (GameObject go in made)
                Activate(go, true);
            foreach (MonoBehaviour mb in survivors.SelectMany(o => o.components).OfType<MonoBehaviour>().ToList())
            {
                if (mb.isActiveAndEnabled && !mb.destroyed)
                    Send(mb, "OnLevelWasLoaded", index);
            }
        }
    }

    public class YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal object wait;
        internal int resumeFrame;
        internal float resumeTime;
        internal bool done;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
        public int buildIndex { get; internal set; }
    }

    public static class SceneManager
    {
        /// <summary>Takes effect at the end of the frame, as the engine's non-additive load does.</summary>
        public static void LoadScene(string sceneName)
        {
            Host.RequestScene(sceneName);
        }

        public static Scene GetActiveScene()
        {
            return new Scene { name = Host.activeScene, buildIndex = Host.activeSceneIndex };
        }
    }
}
