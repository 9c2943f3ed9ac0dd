// Stand-in for the Unity engine: the frame loop, scenes, Instantiate and Destroy. EngineHost's
// public members are host-side hooks, not engine API: the host registers its scene builders and
// Resources prefabs, runs frames, and presses keys or taps points for the next frame.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineHost
    {
        internal class Invocation
        {
            public MonoBehaviour target;
            public string method;
            public float due;
            public float rate;
        }

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Object> destroyQueue = new List<Object>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        internal static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
        internal static string activeScene;
        static readonly Dictionary<string, Action> _sceneBuilders = new Dictionary<string, Action>();
        static readonly List<string> _sceneNames = new List<string>();
        static readonly Dictionary<(Type, string), MethodInfo> _methods = new Dictionary<(Type, string), MethodInfo>();

        #region Host hooks
        /// <summary>
        /// Scenes are registered in build index order.
        /// </summary>
        public static void RegisterScene(string name, Action build)
        {
            _sceneNames.Add(name);
            _sceneBuilders[name] = build;
        }

        /// <summary>
        /// The prefab leaves the scene, so scene loads keep it.
        /// </summary>
        public static void RegisterPrefab(string path, GameObject prefab)
        {
            objects.RemoveAll(o => o == prefab || IsChildOf(o.transform, prefab.transform));
            prefabs[path] = prefab;
        }

        public static void PressKey(KeyCode key) => Input.keys.Add(key);

        public static void Tap(Vector3 point)
        {
            Input.mouseDown = true;
            Input.mousePosition = point;
        }

        public static void RunFrame(float seconds)
        {
            Time.deltaTime = seconds * Time.timeScale;
            Time.time += Time.deltaTime;
            List<MonoBehaviour> notStarted;
            while ((notStarted = Behaviours().Where(b => !b.started).ToList()).Count > 0)
            {
                foreach (MonoBehaviour behaviour in notStarted.Where(Alive))
                {
                    behaviour.started = true;
                    Call(behaviour, "Start");
                }
            }
            foreach (MonoBehaviour behaviour in Behaviours().ToList().Where(Alive))
                Call(behaviour, "Update");
            Invocation next;
            while ((next = invokes.Where(i => i.due <= Time.time).OrderBy(i => i.due).FirstOrDefault()) != null)
            {
                if (next.rate < 0)
                    invokes.Remove(next);
                else
                    next.due += next.rate;
                if (Alive(next.target))
                    Call(next.target, next.method);
            }
            foreach (Object obj in destroyQueue.ToList())
                Remove(obj);
            destroyQueue.Clear();
            Input.keys.Clear();
            Input.mouseDown = false;
        }
        #endregion

        /// <summary>
        /// The scene changes at once, mid-frame, whereas Unity's LoadScene completes in the next
        /// frame.
        /// </summary>
        internal static void LoadScene(string name)
        {
            foreach (GameObject obj in objects.ToList())
                Remove(obj);
            destroyQueue.Clear();
            activeScene = name;
            _sceneBuilders[name]();
        }

        internal static string SceneName(int buildIndex) => _sceneNames[buildIndex];

        internal static void Schedule(MonoBehaviour target, string method, float time, float rate) =>
            invokes.Add(new Invocation { target = target, method = method, due = Time.time + time, rate = rate });

        internal static IEnumerable<Component> Find(Type type) =>
            objects.Where(o => o.ActiveInHierarchy).SelectMany(o => o.components).Where(type.IsInstanceOfType);

        /// <summary>
        /// Copies the object with its children and components; the components' serialized fields
        /// that point into the original point at the copies.
        /// </summary>
        internal static GameObject Copy(GameObject original)
        {
            Dictionary<Object, Object> copies = new Dictionary<Object, Object>();
            GameObject copy = Clone(original, null, copies);
            foreach (KeyValuePair<Object, Object> pair in copies)
            {
                for (Type type = pair.Key.GetType(); type != typeof(Component) && pair.Key is Component; type = type.BaseType)
                {
                    foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if ((field.IsPublic || field.IsDefined(typeof(SerializeField))) && !field.IsDefined(typeof(NonSerializedAttribute)))
                        {
                            object value = field.GetValue(pair.Key);
                            // The copy keeps the original's name, whereas Unity's Instantiate
                            // appends (Clone); arrays, lists and other non-Object field values
                            // stay shared with the original here, while Unity gives the copy its
                            // own serialized data.
                            field.SetValue(pair.Value, value is Object obj && copies.TryGetValue(obj, out Object mapped) ? mapped : value);
                        }
                    }
                }
            }
            return copy;
        }

        static GameObject Clone(GameObject original, Transform parent, Dictionary<Object, Object> copies)
        {
            GameObject copy = new GameObject(original.name);
            copy.SetActive(original.activeSelf);
            copy.transform.parent = parent;
            copy.transform.position = original.transform.position;
            copy.transform.rotation = original.transform.rotation;
            copies[original] = copy;
            copies[original.transform] = copy.transform;
            foreach (Component component in original.components.Where(c => !(c is Transform)))
            {
                Component componentCopy = (Component)Activator.CreateInstance(component.GetType());
                componentCopy.gameObject = copy;
                copy.components.Add(componentCopy);
                copies[component] = componentCopy;
            }
            foreach (Transform child in original.transform.children)
                Clone(child.gameObject, copy.transform, copies);
            return copy;
        }

        /// <summary>
        /// Nothing is notified here, whereas Unity calls OnDisable and OnDestroy on a destroyed
        /// behaviour.
        /// </summary>
        static void Remove(Object obj)
        {
            if (obj is GameObject gameObject)
            {
                foreach (Transform child in gameObject.transform.children.ToList())
                    Remove(child.gameObject);
                gameObject.transform.parent = null;
                objects.Remove(gameObject);
                gameObject.destroyed = true;
                foreach (Component component in gameObject.components.ToList())
                    Remove(component);
            }
            else if (obj is Component component)
            {
                component.gameObject.components.Remove(component);
                component.destroyed = true;
                invokes.RemoveAll(i => i.target == component);
            }
        }

        static bool IsChildOf(Transform transform, Transform parent) =>
            transform.parent != null && (transform.parent == parent || IsChildOf(transform.parent, parent));

        static IEnumerable<MonoBehaviour> Behaviours() => Find(typeof(MonoBehaviour)).Cast<MonoBehaviour>();

        static bool Alive(MonoBehaviour behaviour) => !behaviour.destroyed && behaviour.gameObject.ActiveInHierarchy;

        static void Call(MonoBehaviour behaviour, string method)
        {
            Type type = behaviour.GetType();
            if (!_methods.TryGetValue((type, method), out MethodInfo info))
            {
                for (Type t = type; info == null && t != null; t = t.BaseType)
                    info = t.GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                _methods[(type, method)] = info;
            }
            // DoNotWrapExceptions lets an exception from Start or Update escape RunFrame and end
            // the frame, whereas Unity logs it and goes on with the other scripts.
            info?.Invoke(behaviour, BindingFlags.DoNotWrapExceptions, null, null, null);
        }
    }
}
