// Stand-in for the Unity engine: what the engine does around the scripts, for a host program to
// drive. It keeps the scene's objects, builds the registered scenes, copies prefabs, sends the
// messages and runs the frame loop; it renders nothing.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Unity.Jobs;

namespace UnityEngine
{
    public static class Engine
    {
        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<Component> components = new List<Component>();
        static List<Object> toDestroy = new List<Object>();
        static List<CoroutineState> coroutines = new List<CoroutineState>();
        static Dictionary<int, Action> scenes = new Dictionary<int, Action>();
        static Dictionary<string, MethodInfo> messages = new Dictionary<string, MethodInfo>();
        static int sceneToLoad = -1;
        static int suspendAwake;

        public static int activeScene { get; private set; }
        public static bool quit { get; internal set; }
        public static float time { get; private set; }
        public static int frameCount { get; private set; }

        /// <summary>
        /// Every exception a message or coroutine threw; each is also written to the console.
        /// </summary>
        public static List<Exception> exceptions = new List<Exception>();

        class CoroutineState
        {
            public MonoBehaviour owner;
            public Stack<IEnumerator> stack = new Stack<IEnumerator>();
            public float resumeAt;
            public int steppedFrame;
        }

        public static void RegisterScene(int buildIndex, Action build)
        {
            scenes[buildIndex] = build;
        }

        /// <summary>
        /// Destroys every object of the current scene (OnDestroy runs) and builds the given one.
        /// </summary>
        public static void LoadScene(int buildIndex)
        {
            Unload();
            activeScene = buildIndex;
            scenes[buildIndex]();
        }

        /// <summary>
        /// Destroys every object of the current scene, as quitting does; OnDestroy runs.
        /// </summary>
        public static void Unload()
        {
            sceneToLoad = -1;
            Task.WaitAll(IJobExtensions.running.ToArray());
            foreach (GameObject obj in objects.ToArray())
                if (obj.transform.parent == null && InScene(obj))
                    DestroyNow(obj);
            objects.Clear();
            components.Clear();
            coroutines.Clear();
            toDestroy.Clear();
            quit = false;
        }

        internal static void RequestScene(int buildIndex)
        {
            sceneToLoad = buildIndex;
        }

        /// <summary>
        /// Keeps the object out of the scene: it gets no messages, and Instantiate copies it in.
        /// </summary>
        public static GameObject Prefab(GameObject obj)
        {
            obj.isPrefab = true;
            return obj;
        }

        public static void Frame()
        {
            Input.BeginFrame();
            StartPending();
            // FixedUpdate runs exactly once per Frame and physics steps once by fixedDeltaTime,
            // unlike Unity, which runs zero or more fixed steps per frame to keep up with elapsed
            // time.
            foreach (MonoBehaviour behaviour in Behaviours())
                if (Live(behaviour))
                    Send(behaviour, "FixedUpdate");
            Physics.Step(Time.fixedDeltaTime);
            StartPending();
            foreach (MonoBehaviour behaviour in Behaviours())
                if (Live(behaviour))
                    Send(behaviour, "Update");
            // Coroutines resume after Update, as in Unity, but no LateUpdate message follows,
            // unlike Unity, which sends it after all Updates each frame.
            ResumeCoroutines();
            foreach (AudioSource source in components.OfType<AudioSource>().ToArray())
                if (source.enabled && source.gameObject.activeInHierarchy)
                    source.Advance(Time.deltaTime);
            time += Time.deltaTime;
            frameCount++;
            ProcessDestroy();
            Input.EndFrame();
            if (sceneToLoad >= 0)
                LoadScene(sceneToLoad);
        }

        internal static bool InScene(GameObject obj)
        {
            return !obj.destroyed && !obj.transform.root.gameObject.isPrefab;
        }

        internal static bool Live(Component component)
        {
            return !component.destroyed && (!(component is Behaviour b) || b.enabled) && component.gameObject.activeInHierarchy && InScene(component.gameObject);
        }

        static MonoBehaviour[] Behaviours()
        {
            return components.OfType<MonoBehaviour>().ToArray();
        }

        static void StartPending()
        {
            foreach (MonoBehaviour behaviour in Behaviours())
                if (behaviour.awoken && !behaviour.started && Live(behaviour))
                {
                    behaviour.started = true;
                    Send(behaviour, "Start");
                }
        }

        internal static void Awaken(MonoBehaviour behaviour)
        {
            if (suspendAwake == 0 && !behaviour.awoken && behaviour.gameObject.activeInHierarchy && InScene(behaviour.gameObject))
            {
                behaviour.awoken = true;
                // Only Awake is sent. This stub never sends OnEnable, which Unity sends to an
                // enabled behaviour right after Awake.
                Send(behaviour, "Awake");
            }
        }

        internal static void Awaken(GameObject obj)
        {
            if (suspendAwake > 0 || !obj.activeInHierarchy || !InScene(obj))
                return;
            foreach (Component component in obj.components.ToArray())
                if (component is MonoBehaviour behaviour)
                    Awaken(behaviour);
            foreach (Transform child in obj.transform.children.ToArray())
                Awaken(child.gameObject);
        }

        static MethodInfo Message(Type type, string name)
        {
            string key = type.FullName + "." + name;
            if (messages.TryGetValue(key, out MethodInfo found))
                return found;
            for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length <= 1);
            messages[key] = found;
            return found;
        }

        internal static void Send(MonoBehaviour behaviour, string name, object argument = null)
        {
            MethodInfo method = Message(behaviour.GetType(), name);
            if (method == null)
                return;
            try
            {
                method.Invoke(behaviour, method.GetParameters().Length == 0 ? null : new[] { argument });
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
        }

        /// <summary>
        /// Sends a message to every live behaviour of the object.
        /// </summary>
        internal static void SendToObject(GameObject obj, string name, object argument)
        {
            foreach (Component component in obj.components.ToArray())
                if (component is MonoBehaviour behaviour && behaviour.started && Live(behaviour))
                    Send(behaviour, name, argument);
        }

        internal static void Call(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        internal static void Destroy(Object obj)
        {
            if (!ReferenceEquals(obj, null) && !toDestroy.Contains(obj))
                toDestroy.Add(obj);
        }

        static void ProcessDestroy()
        {
            Object[] list = toDestroy.ToArray();
            toDestroy.Clear();
            foreach (Object obj in list)
            {
                if (obj is GameObject gameObject)
                    DestroyNow(gameObject);
                else if (obj is Component component && !component.destroyed)
                {
                    DestroyComponent(component);
                    component.gameObject.components.Remove(component);
                }
            }
            if (list.Length > 0)
            {
                components.RemoveAll(c => c.destroyed);
                objects.RemoveAll(o => o.destroyed);
            }
        }

        static void DestroyComponent(Component component)
        {
            // Only OnDestroy is sent, unlike Unity, which first sends OnDisable to an enabled,
            // active behaviour that is being destroyed.
            if (component is MonoBehaviour behaviour && behaviour.awoken)
                Send(behaviour, "OnDestroy");
            component.destroyed = true;
        }

        static void DestroyNow(GameObject obj)
        {
            if (obj.destroyed)
                return;
            foreach (Transform child in obj.transform.children.ToArray())
                DestroyNow(child.gameObject);
            foreach (Component component in obj.components.ToArray())
                DestroyComponent(component);
            obj.destroyed = true;
            if (obj.transform.parentTransform != null)
                obj.transform.parentTransform.children.Remove(obj.transform);
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            CoroutineState state = new CoroutineState();
            state.owner = owner;
            state.stack.Push(routine);
            if (Step(state))
                coroutines.Add(state);
            return new Coroutine();
        }

        static bool Step(CoroutineState state)
        {
            state.steppedFrame = frameCount;
            while (state.stack.Count > 0)
            {
                IEnumerator top = state.stack.Peek();
                try
                {
                    if (!top.MoveNext())
                    {
                        state.stack.Pop();
                        continue;
                    }
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    return false;
                }
                if (top.Current is IEnumerator nested)
                {
                    state.stack.Push(nested);
                    continue;
                }
                // Any yield other than WaitForSeconds or a nested enumerator resumes on the next
                // frame here. That includes the Coroutine that StartCoroutine returns, which Unity
                // would wait on until it finishes. It also includes WaitForFixedUpdate and
                // WaitForEndOfFrame, which Unity resumes at their own points in the frame.
                state.resumeAt = top.Current is WaitForSeconds wait ? time + wait.seconds : 0;
                return true;
            }
            return false;
        }

        static void ResumeCoroutines()
        {
            foreach (CoroutineState state in coroutines.ToArray())
            {
                if (state.owner.destroyed || !state.owner.gameObject.activeInHierarchy)
                    coroutines.Remove(state);
                else if (state.steppedFrame != frameCount && time + 0.0001f >= state.resumeAt && !Step(state))
                    coroutines.Remove(state);
            }
        }

        internal static T[] FindObjectsOfType<T>() where T : Object
        {
            return components.OfType<T>().Where(c => Live(c as Component)).ToArray();
        }

        /// <summary>
        /// This returns the first live camera whatever its tag, unlike Unity, where Camera.main is
        /// the first enabled camera tagged MainCamera.
        /// </summary>
        internal static Camera MainCamera()
        {
            foreach (Component component in components)
                if (component is Camera camera && Live(camera))
                    return camera;
            return null;
        }

        /// <summary>
        /// Copies a GameObject with its children and components; references inside the copy point
        /// to the copy. Only the fields the engine serializes are copied.
        /// </summary>
        internal static Object Clone(Object original, Transform parent, bool placed, Vector3 position, Quaternion rotation)
        {
            GameObject source = original as GameObject ?? (original as Component).gameObject;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            suspendAwake++;
            GameObject copy = CloneTree(source, map);
            foreach (KeyValuePair<Object, Object> pair in map.ToArray())
                if (pair.Key is Component component && !(component is Transform))
                    CopyFields(component, pair.Value, component.GetType(), map, 0);
            copy.name = source.name + "(Clone)";
            if (parent != null)
                copy.transform.SetParent(parent, false);
            else
            {
                copy.transform.position = source.transform.position;
                copy.transform.rotation = source.transform.rotation;
            }
            if (placed)
            {
                copy.transform.position = position;
                copy.transform.rotation = rotation;
            }
            suspendAwake--;
            Awaken(copy);
            return original is GameObject ? copy : map[original];
        }

        static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            GameObject copy = source.transform is RectTransform ? new GameObject(source.name, typeof(RectTransform)) : new GameObject(source.name);
            copy.active = source.active;
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localRotation = source.transform.localRotation;
            copy.transform.localScale = source.transform.localScale;
            map[source] = copy;
            map[source.transform] = copy.transform;
            foreach (Component component in source.components)
                if (!(component is Transform))
                    map[component] = copy.AddComponent(component.GetType());
            foreach (Transform child in source.transform.children)
            {
                GameObject childCopy = CloneTree(child.gameObject, map);
                childCopy.transform.parentTransform = copy.transform;
                copy.transform.children.Add(childCopy.transform);
            }
            return copy;
        }

        static readonly object skip = new object();

        /// <summary>
        /// The fields the engine serializes: Instantiate copies them and JsonUtility writes them.
        /// </summary>
        internal static bool Serialized(FieldInfo field)
        {
            Type type = field.FieldType;
            return !field.IsStatic && !field.IsInitOnly && !field.IsNotSerialized
                && (field.IsPublic || field.IsDefined(typeof(SerializeField), false))
                && !type.IsInterface && !typeof(Delegate).IsAssignableFrom(type)
                && !(type.IsGenericType && typeof(IDictionary).IsAssignableFrom(type));
        }

        static void CopyFields(object from, object to, Type type, Dictionary<Object, Object> map, int depth)
        {
            for (Type t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (Serialized(field))
                    {
                        object value = CopyValue(field.GetValue(from), map, depth);
                        if (value != skip)
                            field.SetValue(to, value);
                    }
        }

        static object CopyValue(object value, Dictionary<Object, Object> map, int depth)
        {
            if (value == null)
                return null;
            if (value is Object engineObject)
                return map.TryGetValue(engineObject, out Object mapped) ? mapped : engineObject;
            Type type = value.GetType();
            if (type.IsValueType || value is string)
                return value;
            if (depth > 10)
                return skip;
            if (value is Array array)
            {
                Array copy = Array.CreateInstance(type.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                    copy.SetValue(CopyValue(array.GetValue(i), map, depth + 1), i);
                return copy;
            }
            if (value is IList list && type.IsGenericType)
            {
                IList copy = (IList)Activator.CreateInstance(type);
                foreach (object item in list)
                    copy.Add(CopyValue(item, map, depth + 1));
                return copy;
            }
            if (type.IsDefined(typeof(SerializableAttribute), false) && !(value is Delegate))
            {
                object copy = Activator.CreateInstance(type, true);
                CopyFields(value, copy, type, map, depth + 1);
                return copy;
            }
            return skip;
        }
    }
}
