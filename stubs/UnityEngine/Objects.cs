// Stand-in for the Unity engine (not Unity's code): objects, components, behaviours and transforms.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Quaternion = System.Numerics.Quaternion;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        public virtual string name { get; set; }

        /// <summary>
        /// Takes effect at the end of the frame.
        /// </summary>
        public static void Destroy(Object obj) => Engine.destroyQueue.Add(obj);
        public static GameObject Instantiate(GameObject original) => original.Copy();
        public static void DontDestroyOnLoad(Object target) => ((target as Component)?.gameObject ?? (GameObject)target).persistent = true;
        public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();
        public static T[] FindObjectsOfType<T>() where T : Object => Engine.objects.SelectMany(o => o.components).OfType<T>().ToArray();
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public int layer;
        internal bool persistent;
        internal readonly List<Component> components = new List<Component>();
        public Transform transform { get; }

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.objects.Add(this);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T { gameObject = this };
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        /// <summary>
        /// This object's components first, then each child's in sibling order, depth first.
        /// </summary>
        public T[] GetComponentsInChildren<T>() =>
            components.OfType<T>().Concat(transform.children.SelectMany(c => c.gameObject.GetComponentsInChildren<T>())).ToArray();

        /// <summary>
        /// A copy at the root, where the original stands, with copies of its components and children.
        /// </summary>
        internal GameObject Copy()
        {
            GameObject copy = new GameObject(name + "(Clone)") { tag = tag, layer = layer };
            copy.transform.localPosition = transform.position;
            copy.transform.localEulerAngles = transform.eulerAngles;
            foreach (Component component in components.Where(c => !(c is Transform)))
            {
                // MemberwiseClone copies field values as they are, so a clone's fields still point
                // at the original's objects and components, whereas Unity's Instantiate points
                // references inside the copied hierarchy at the copies.
                Component clone = component.Clone();
                clone.gameObject = copy;
                if (clone is MonoBehaviour behaviour) behaviour.started = false;
                copy.components.Add(clone);
            }
            foreach (Transform child in transform.children) child.gameObject.Copy().transform.SetParent(copy.transform);
            return copy;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag { get => gameObject.tag; set => gameObject.tag = value; }
        public override string name { get => gameObject.name; set => gameObject.name = value; }

        public bool CompareTag(string tag) => gameObject.tag == tag;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>() => gameObject.GetComponentsInChildren<T>().FirstOrDefault();

        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parent)
                if (t.GetComponent<T>() is T found) return found;
            return default;
        }

        internal Component Clone() => (Component)MemberwiseClone();
    }

    public class MonoBehaviour : Component
    {
        internal bool started;

        /// <summary>
        /// Runs the routine to its first yield at once; the engine resumes it each frame.
        /// </summary>
        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);
        public Coroutine StartCoroutine(string methodName, object value) => StartCoroutine((IEnumerator)Engine.Call(this, methodName, value));
    }

    /// <summary>
    /// World position is the parent's position plus the parent's rotation applied to the local
    /// position. Euler angles add up along the parents, which is exact for turns about one axis.
    /// </summary>
    public class Transform : Component
    {
        internal Transform parent;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Vector3 localEulerAngles;

        public Vector3 position
        {
            // There is no scale: unlike Unity, a parent's scale never enters the world position.
            get => parent == null ? localPosition : parent.position + Turn(parent.rotation, localPosition);
            set => localPosition = parent == null ? value : Turn(Quaternion.Inverse(parent.rotation), value - parent.position);
        }

        public Vector3 eulerAngles
        {
            // Angles are not wrapped, so -90 reads back as -90, where Unity's eulerAngles gives
            // 270.
            get => parent == null ? localEulerAngles : parent.eulerAngles + localEulerAngles;
            set => localEulerAngles = parent == null ? value : value - parent.eulerAngles;
        }

        public Vector3 right => Turn(rotation, Vector3.right);

        Quaternion rotation
        {
            get
            {
                const float radians = System.MathF.PI / 180;
                Quaternion local = Quaternion.CreateFromYawPitchRoll(localEulerAngles.y * radians, localEulerAngles.x * radians, localEulerAngles.z * radians);
                return parent == null ? local : parent.rotation * local;
            }
        }

        static Vector3 Turn(Quaternion rotation, Vector3 v)
        {
            System.Numerics.Vector3 turned = System.Numerics.Vector3.Transform(new System.Numerics.Vector3(v.x, v.y, v.z), rotation);
            return new Vector3(turned.X, turned.Y, turned.Z);
        }

        /// <summary>
        /// Keeps the world position.
        /// </summary>
        public void SetParent(Transform p)
        {
            Vector3 world = position;
            parent?.children.Remove(this);
            parent = p;
            p?.children.Add(this);
            position = world;
        }

        public void SetAsFirstSibling()
        {
            parent?.children.Remove(this);
            parent?.children.Insert(0, this);
        }

        public void SetAsLastSibling()
        {
            parent?.children.Remove(this);
            parent?.children.Add(this);
        }

        /// <summary>
        /// Moves along the transform's own axes.
        /// </summary>
        public void Translate(Vector3 translation) => position = position + Turn(rotation, translation);
    }
}
