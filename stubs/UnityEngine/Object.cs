// Stand-in for the Unity engine: objects, components, the transform hierarchy and scripts.
// Only the members that the game's scripts, the start, host/ and tests/ call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destroyed;

        static bool IsNull(Object o) => o is null || o.destroyed;

        // As in the engine, a destroyed object compares equal to null.
        public static bool operator ==(Object a, Object b) => IsNull(a) ? IsNull(b) : !IsNull(b) && ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object o) => o is Object u ? this == u : o is null && destroyed;
        public override int GetHashCode() => base.GetHashCode();

        public static void Destroy(Object obj)
        {
            // Here destruction is immediate, takes the whole GameObject even when a component is
            // passed, and calls no OnDestroy. Unity destroys after the current update, removes
            // only the given component, and calls OnDestroy.
            GameObject go = obj as GameObject ?? (obj as Component)?.gameObject;
            if (IsNull(go)) return;
            go.transform.SetParent(null, false);
            foreach (GameObject g in go.Tree())
            {
                g.destroyed = true;
                foreach (Component c in g.components)
                {
                    c.destroyed = true;
                    (c as MonoBehaviour)?.routines.Clear();
                }
            }
        }

        /// <summary>
        /// Copies the original's whole hierarchy under parent, keeping local values. Public fields
        /// are copied, each list into a list of its own (empty where nothing set it), and a
        /// reference into the copied hierarchy points into the copy.
        /// </summary>
        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            GameObject src = original as GameObject ?? (original as Component).gameObject;
            var map = new Dictionary<Object, Object>();
            var pairs = new List<(Component from, Component to)>();
            GameObject copy = Copy(src, parent, map, pairs);
            copy.name = src.name + "(Clone)";
            foreach ((Component from, Component to) in pairs)
            {
                // Only public fields are copied here. Unity's clone also copies private fields
                // marked [SerializeField], which here keep the value a new component starts with.
                foreach (FieldInfo f in from.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
                {
                    object v = f.GetValue(from);
                    if (f.FieldType.IsGenericType && typeof(IList).IsAssignableFrom(f.FieldType))
                    {
                        IList own = (IList)Activator.CreateInstance(f.FieldType);
                        if (v != null) foreach (object item in (IList)v) own.Add(Remap(item, map));
                        v = own;
                    }
                    f.SetValue(to, Remap(v, map));
                }
            }
            if (copy.activeInHierarchy) Engine.Awaken(copy);
            return original is GameObject ? copy as T : map[original] as T;
        }

        static object Remap(object v, Dictionary<Object, Object> map) => v is Object o && map.TryGetValue(o, out Object c) ? c : v;

        static GameObject Copy(GameObject src, Transform parent, Dictionary<Object, Object> map, List<(Component, Component)> pairs)
        {
            GameObject go = new GameObject(src.name, src.transform is RectTransform ? new[] { typeof(RectTransform) } : new Type[0]);
            go.active = src.active;
            go.transform.SetParent(parent, false);
            map[src] = go;
            foreach (Component c in src.components)
            {
                Component n = c is Transform ? go.transform : go.Attach((Component)Activator.CreateInstance(c.GetType()));
                map[c] = n;
                pairs.Add((c, n));
            }
            foreach (Transform child in src.transform.children)
            {
                Copy(child.gameObject, go.transform, map, pairs);
            }
            return go;
        }
    }

    public class GameObject : Object
    {
        internal bool active = true;
        internal readonly List<Component> components = new List<Component>();

        public Transform transform { get; }
        public GameObject gameObject => this;
        public bool activeSelf => active;
        public bool activeInHierarchy => !destroyed && active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        /// <summary>
        /// Of the component types, only RectTransform is taken: it stands in for the Transform.
        /// </summary>
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            // Unity adds every listed component type; here the other types are dropped.
            transform = components.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform();
            Attach(transform);
        }

        internal Component Attach(Component c)
        {
            c.gameObject = this;
            components.Add(c);
            if (c is MonoBehaviour mb) Engine.behaviours.Add(mb);
            return c;
        }

        /// <summary>
        /// Awake runs at once when the object is active.
        /// </summary>
        public T AddComponent<T>() where T : Component, new()
        {
            T c = (T)Attach(new T());
            if (activeInHierarchy) Engine.Awaken(this);
            return c;
        }

        public void SetActive(bool value)
        {
            if (active == value) return;
            bool was = activeInHierarchy;
            active = value;
            // No OnEnable or OnDisable is called here when activity changes; Unity calls them.
            if (activeInHierarchy)
            {
                Engine.Awaken(this);
            }
            else if (was)
            {
                // Deactivating ends the coroutines of every script beneath.
                foreach (GameObject g in Tree())
                {
                    foreach (MonoBehaviour mb in g.components.OfType<MonoBehaviour>()) mb.routines.Clear();
                }
            }
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        /// <summary>
        /// Depth first, this object first, on active objects only.
        /// </summary>
        public T GetComponentInChildren<T>() => Tree().Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).FirstOrDefault();

        internal IEnumerable<GameObject> Tree()
        {
            yield return this;
            foreach (Transform child in transform.children.ToList())
            {
                foreach (GameObject g in child.gameObject.Tree()) yield return g;
            }
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
    }

    public class Transform : Component
    {
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();

        public Transform parent => parentTransform;
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];

        public void SetParent(Transform parent, bool worldPositionStays = true)
        {
            Vector3 pos = position;
            Quaternion rot = rotation;
            parentTransform?.children.Remove(this);
            parentTransform = parent;
            parent?.children.Add(this);
            // Only position and rotation are kept here; Unity also adjusts localScale so that the
            // world scale stays the same.
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
            }
        }

        public Vector3 position
        {
            get => parentTransform == null ? localPosition : parentTransform.TransformPoint(localPosition);
            set => localPosition = parentTransform == null ? value : parentTransform.ToLocal(value, true);
        }

        public Quaternion rotation
        {
            get => parentTransform == null ? localRotation : parentTransform.rotation * localRotation;
            set => localRotation = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value;
        }

        public Vector3 TransformPoint(Vector3 p)
        {
            Vector3 q = localPosition + localRotation * Vector3.Scale(localScale, p);
            return parentTransform == null ? q : parentTransform.TransformPoint(q);
        }

        /// <summary>
        /// A world point (or, with point false, a direction) in this transform's own space, scale
        /// included.
        /// </summary>
        internal Vector3 ToLocal(Vector3 v, bool point)
        {
            Vector3 q = parentTransform == null ? v : parentTransform.ToLocal(v, point);
            if (point) q -= localPosition;
            q = Quaternion.Inverse(localRotation) * q;
            return new Vector3(q.x / localScale.x, q.y / localScale.y, q.z / localScale.z);
        }

        public void LookAt(Vector3 worldPosition) => rotation = Quaternion.LookRotation(worldPosition - position, Vector3.up);
        public void Rotate(Vector3 axis, float angle) => localRotation = localRotation * Quaternion.AngleAxis(angle, axis);
        public void Rotate(float xAngle, float yAngle, float zAngle) => localRotation = localRotation * Quaternion.Euler(xAngle, yAngle, zAngle);
    }

    public class RectTransform : Transform
    {
    }

    public class MonoBehaviour : Component
    {
        internal bool awoken;
        internal bool started;
        internal readonly List<Engine.Routine> routines = new List<Engine.Routine>();

        /// <summary>
        /// Runs the routine to its first yield at once; the frame loop resumes it.
        /// </summary>
        public void StartCoroutine(IEnumerator routine)
        {
            // Returns nothing here and takes only an IEnumerator; Unity returns a Coroutine
            // handle.
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + gameObject.name + "' is inactive!");
                return;
            }
            var r = new Engine.Routine { body = routine };
            routines.Add(r);
            Engine.Step(this, r);
        }

        public void StopAllCoroutines() => routines.Clear();
    }
}
