// Stands in for the Unity engine's objects and frame, so that the scripts in src/ compile and run
// here; it is not Unity. It holds only the members that the scripts and host/ call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public virtual string name { get; set; }

        /// <summary>
        /// Copies the whole hierarchy; a field that points inside it points at the copy, and a List
        /// field is a new list.
        /// </summary>
        public static GameObject Instantiate(GameObject original, Transform parent)
        {
            // Every field is copied, private and non-serialized ones too, whereas Unity copies
            // only serialized fields and leaves the rest at their initial values.
            Dictionary<object, object> copies = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject copy = original.copy(copies);
            foreach (object o in copies.Values)
            {
                for (Type t = o.GetType(); t != null; t = t.BaseType)
                {
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        object v = f.GetValue(o);
                        if (v is IList list && !(v is Array))
                        {
                            IList items = (IList)Activator.CreateInstance(v.GetType());
                            foreach (object item in list)
                            {
                                items.Add(copied(item, copies));
                            }
                            v = items;
                        }
                        f.SetValue(o, copied(v, copies));
                    }
                }
            }
            copy.name = original.name + "(Clone)";
            copy.transform.SetParent(parent, false);
            Engine.awaken(copy);
            return copy;
        }

        static object copied(object o, Dictionary<object, object> copies)
        {
            return o != null && copies.TryGetValue(o, out object copy) ? copy : o;
        }

        /// <summary>
        /// The object gets no message after this and leaves its parent at the end of the frame.
        /// </summary>
        public static void Destroy(Object obj)
        {
            // Takes only a GameObject: a component fails this cast, whereas Unity's Destroy
            // removes just that component.
            Engine.doomed.Add((GameObject)obj);
            ((GameObject)obj).kill();
        }

        internal Object clone()
        {
            return (Object)MemberwiseClone();
        }
    }

    public class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        internal bool destroyed;

        public Transform transform { get; private set; }
        public bool activeSelf { get; private set; } = true;
        internal bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            transform = components.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform();
            add(transform);
            Engine.roots.Add(transform);
            foreach (Type t in components.Where(t => t != typeof(RectTransform)))
            {
                add((Component)Activator.CreateInstance(t));
            }
        }

        internal void kill()
        {
            destroyed = true;
            foreach (Transform child in transform)
            {
                child.gameObject.kill();
            }
        }

        internal GameObject copy(Dictionary<object, object> copies)
        {
            copies[this] = clone();
            foreach (Component c in components)
            {
                copies[c] = c.clone();
            }
            foreach (Transform child in transform)
            {
                child.gameObject.copy(copies);
            }
            return (GameObject)copies[this];
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T c = new T();
            add(c);
            return c;
        }

        void add(Component c)
        {
            c.gameObject = this;
            components.Add(c);
            Engine.awaken(this);
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public void SetActive(bool value)
        {
            // Sends only Awake, on activation; Unity also sends OnEnable and OnDisable, which no
            // script gets here.
            activeSelf = value;
            Engine.awaken(this);
        }

        /// <summary>
        /// Active objects only.
        /// </summary>
        public static GameObject Find(string name)
        {
            // Matches the whole name only; Unity's Find also takes a path with slashes.
            return Engine.all().FirstOrDefault(g => g.name == name);
        }

        /// <summary>
        /// Calls the method on each script of the object, private ones too.
        /// </summary>
        public void SendMessage(string methodName)
        {
            // With no receiver this throws, whereas Unity's default only logs that error.
            bool received = false;
            foreach (MonoBehaviour m in components.OfType<MonoBehaviour>().ToList())
            {
                received |= Engine.send(m, methodName);
            }
            if (!received)
            {
                throw new MissingMethodException("SendMessage " + methodName + " has no receiver!");
            }
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public override string name
        {
            get { return gameObject.name; }
            set { gameObject.name = value; }
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        public T GetComponentInParent<T>()
        {
            // Inactive objects are searched too, unlike Unity's default, which skips them.
            for (Transform t = transform; t != null; t = t.parent)
            {
                T c = t.GetComponent<T>();
                if (c != null)
                {
                    return c;
                }
            }
            return default;
        }
    }

    public class MonoBehaviour : Component
    {
    }

    public class Transform : Component, IEnumerable
    {
        internal List<Transform> children = new List<Transform>();
        public Transform parent { get; private set; }
        public Vector3 localPosition;
        public Quaternion localRotation;
        public Vector3 localScale = new Vector3(1, 1, 1);

        public Vector3 position
        {
            get { return parent == null ? localPosition : parent.toWorld(localPosition); }
            set { localPosition = parent == null ? value : parent.toLocal(value); }
        }

        public Quaternion rotation
        {
            get { return parent == null ? localRotation : Quaternion.Euler(0, 0, parent.rotation.z + localRotation.z); }
            set { localRotation = parent == null ? value : Quaternion.Euler(0, 0, value.z - parent.rotation.z); }
        }

        internal float lossyScale => localScale.x * (parent == null ? 1 : parent.lossyScale);

        Vector3 toWorld(Vector3 p)
        {
            Vector3 q = localPosition + localRotation.turn(new Vector3(p.x * localScale.x, p.y * localScale.y, p.z * localScale.z));
            return parent == null ? q : parent.toWorld(q);
        }

        Vector3 toLocal(Vector3 w)
        {
            Vector3 q = Quaternion.Euler(0, 0, -localRotation.z).turn((parent == null ? w : parent.toLocal(w)) - localPosition);
            return new Vector3(q.x / localScale.x, q.y / localScale.y, q.z / localScale.z);
        }

        /// <summary>
        /// Keeps the local pose, as Unity's does with worldPositionStays false; the child goes last.
        /// </summary>
        public void SetParent(Transform parent, bool worldPositionStays)
        {
            // worldPositionStays is ignored: true also keeps the local pose, whereas Unity's then
            // keeps the world pose.
            siblings().Remove(this);
            this.parent = parent;
            siblings().Add(this);
        }

        List<Transform> siblings()
        {
            return parent == null ? Engine.roots : parent.children;
        }

        public int GetSiblingIndex()
        {
            return siblings().IndexOf(this);
        }

        public void SetSiblingIndex(int index)
        {
            siblings().Remove(this);
            siblings().Insert(Math.Min(index, siblings().Count), this);
        }

        public IEnumerator GetEnumerator()
        {
            return children.ToList().GetEnumerator();
        }
    }

    public class RectTransform : Transform
    {
    }

    /// <summary>
    /// The engine's part that the host drives: the scene's roots, the life cycle and one frame.
    /// </summary>
    internal static class Engine
    {
        internal static List<Transform> roots = new List<Transform>();
        internal static List<GameObject> doomed = new List<GameObject>();
        static HashSet<MonoBehaviour> awoken = new HashSet<MonoBehaviour>();
        static HashSet<MonoBehaviour> started = new HashSet<MonoBehaviour>();
        static GameObject hover;
        static GameObject pressed;

        internal static void reset()
        {
            roots.Clear();
            doomed.Clear();
            awoken.Clear();
            started.Clear();
            hover = pressed = null;
            Input.reset();
            GUIUtility.systemCopyBuffer = "";
        }

        /// <summary>
        /// Active objects, parents before their children.
        /// </summary>
        internal static IEnumerable<GameObject> all()
        {
            return roots.ToList().SelectMany(walk);
        }

        static IEnumerable<GameObject> walk(Transform t)
        {
            if (!t.gameObject.activeSelf || t.gameObject.destroyed)
            {
                return Enumerable.Empty<GameObject>();
            }
            return new[] { t.gameObject }.Concat(t.children.ToList().SelectMany(walk));
        }

        internal static void awaken(GameObject g)
        {
            if (!g.activeInHierarchy)
            {
                return;
            }
            foreach (MonoBehaviour m in g.components.OfType<MonoBehaviour>().ToList())
            {
                if (awoken.Add(m))
                {
                    send(m, "Awake");
                }
            }
            foreach (Transform child in g.transform)
            {
                awaken(child.gameObject);
            }
        }

        /// <summary>
        /// Calls a script's message, if it has one; an exception from it is printed as one line.
        /// </summary>
        internal static bool send(MonoBehaviour m, string method)
        {
            for (Type t = m.GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
            {
                MethodInfo f = t.GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, Type.EmptyTypes);
                if (f != null)
                {
                    try
                    {
                        if (!m.gameObject.destroyed)
                        {
                            f.Invoke(m, null);
                        }
                    }
                    catch (TargetInvocationException e)
                    {
                        Console.WriteLine(e.InnerException.GetType().Name + ": " + e.InnerException.Message);
                    }
                    return true;
                }
            }
            return false;
        }

        static void message(GameObject g, string method)
        {
            foreach (MonoBehaviour m in g.components.OfType<MonoBehaviour>().ToList())
            {
                send(m, method);
            }
        }

        static void mouse()
        {
            Vector3 point = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            // Overlapping colliders give the first active object in hierarchy order, parents
            // first, rather than what Unity's raycast from the camera meets.
            GameObject hit = all().FirstOrDefault(g => g.GetComponent<CircleCollider2D>() is CircleCollider2D c && Math.Pow(point.x - c.bounds.center.x, 2) + Math.Pow(point.y - c.bounds.center.y, 2) <= c.bounds.extents.x * c.bounds.extents.x);
            if (hit != hover)
            {
                if (hover != null)
                {
                    message(hover, "OnMouseExit");
                }
                if (hit != null)
                {
                    message(hit, "OnMouseEnter");
                }
                hover = hit;
            }
            if (Input.GetMouseButtonDown(0) && hit != null)
            {
                pressed = hit;
                message(hit, "OnMouseDown");
            }
            else if (pressed != null && Input.GetMouseButton(0))
            {
                message(pressed, "OnMouseDrag");
            }
            if (Input.GetMouseButtonUp(0) && pressed != null)
            {
                message(pressed, "OnMouseUp");
                pressed = null;
            }
        }

        static List<MonoBehaviour> behaviours()
        {
            return all().SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();
        }

        internal static void frame()
        {
            mouse();
            foreach (MonoBehaviour m in behaviours())
            {
                if (started.Add(m))
                {
                    send(m, "Start");
                }
            }
            foreach (MonoBehaviour m in behaviours())
            {
                send(m, "Update");
            }
            foreach (MonoBehaviour m in behaviours())
            {
                send(m, "LateUpdate");
            }
            foreach (GameObject g in doomed)
            {
                (g.transform.parent?.children ?? roots).Remove(g.transform);
            }
            doomed.Clear();
            Input.endFrame();
        }
    }
}
