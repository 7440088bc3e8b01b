// A plain stand-in for the Unity engine, not the engine: objects, components, transforms and copies.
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

        internal virtual bool alive => true;

        public static implicit operator bool(Object o) => o is not null && o.alive;

        /// <summary>
        /// Copies the original's GameObject with its whole hierarchy; fields and array elements that point
        /// into that hierarchy point at the copies, and the copy is a root at position and rotation.
        /// </summary>
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            GameObject source = original as GameObject ?? ((Component)(Object)original).gameObject;
            var copies = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject copy = Copy(source, null, copies);
            foreach (var pair in copies.Where(p => p.Key is Component && p.Key is not Transform).ToList())
            {
                // This copies only public instance fields, and of any type. Unity also copies
                // private fields marked SerializeField, and it skips public fields of types it
                // cannot serialize; here those share the original's object.
                foreach (FieldInfo field in pair.Key.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
                {
                    field.SetValue(pair.Value, Remap(field.GetValue(pair.Key), copies));
                }
            }
            copy.name = source.name + "(Clone)";
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            return (T)copies[original];
        }

        static GameObject Copy(GameObject source, Transform parent, Dictionary<object, object> copies)
        {
            var copy = new GameObject(source.name) { tag = source.tag, activeSelf = source.activeSelf };
            copies[source] = copy;
            foreach (Component component in source.components)
            {
                copies[component] = component.GetType() == typeof(Transform) ? copy.transform : copy.Add(component.GetType());
            }
            Transform t = copy.transform;
            t.Detach();
            t.Attach(parent);
            t.localPosition = source.transform.localPosition;
            t.localRotation = source.transform.localRotation;
            t.localScale = source.transform.localScale;
            foreach (Transform child in source.transform.children)
            {
                Copy(child.gameObject, t, copies);
            }
            return copy;
        }

        static object Remap(object value, Dictionary<object, object> copies)
        {
            if (value == null)
            {
                return null;
            }
            if (copies.TryGetValue(value, out object copy))
            {
                return copy;
            }
            if (value is Array array)
            {
                Array copied = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    copied.SetValue(Remap(array.GetValue(i), copies), i);
                }
                return copied;
            }
            return value;
        }

        /// <summary>The GameObject and its children leave the scene at the end of the frame in which t seconds have passed.</summary>
        public static void Destroy(Object obj, float t = 0)
        {
            // Only a GameObject is scheduled. A component passed here stays in place, whereas
            // Unity would remove that component.
            if (obj is GameObject gameObject)
            {
                Engine.ScheduleDestroy(gameObject, t);
            }
        }
    }

    public sealed class GameObject : Object
    {
        public string tag = "Untagged";
        public bool activeSelf = true;
        internal readonly List<Component> components = new List<Component>();
        internal bool destroyed;

        public GameObject(string name)
        {
            this.name = name;
            Add(typeof(Transform));
            transform.Attach(null);
        }

        public Transform transform { get; private set; }

        internal override bool alive => !destroyed;

        internal bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        /// <summary>
        /// This stub only sets the flag and sends no OnEnable or OnDisable. Unity calls those on
        /// the object's scripts when its activation changes.
        /// </summary>
        public void SetActive(bool value) => activeSelf = value;

        public T GetComponent<T>() where T : Component => components.OfType<T>().FirstOrDefault();

        public T AddComponent<T>() where T : Component => (T)Add(typeof(T));

        /// <summary>Adds a component; a Transform type takes the place of the object's transform.</summary>
        internal Component Add(Type type)
        {
            var component = (Component)Activator.CreateInstance(type);
            component.gameObject = this;
            if (component is Transform t)
            {
                Transform old = transform;
                if (old != null)
                {
                    t.parentTransform = old.parentTransform;
                    if (old.parentTransform != null)
                    {
                        old.parentTransform.children[old.parentTransform.children.IndexOf(old)] = t;
                    }
                    t.children.AddRange(old.children);
                    t.children.ForEach(c => c.parentTransform = t);
                    t.localPosition = old.localPosition;
                    t.localRotation = old.localRotation;
                    t.localScale = old.localScale;
                    components.Remove(old);
                }
                transform = t;
            }
            components.Add(component);
            return component;
        }

        /// <summary>The first active object of that name, searched through every hierarchy in the scene.</summary>
        public static GameObject Find(string name) =>
            Engine.AllObjects().FirstOrDefault(o => o.name == name && o.activeInHierarchy);
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public Transform transform => gameObject.transform;
        public string tag => gameObject.tag;

        internal override bool alive => gameObject.alive;

        public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        /// <summary>Runs the routine at once up to its first yield; the engine resumes it from there.</summary>
        public void StartCoroutine(IEnumerator routine) => Engine.Run(new Engine.Routine { owner = this, body = routine });
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute
    {
    }

    public class Transform : Component, IEnumerable
    {
        internal readonly List<Transform> children = new List<Transform>();
        internal Transform parentTransform;
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Transform parent
        {
            get => parentTransform;
            // World position and rotation are kept, but world scale is not. Unity's parent setter
            // also adjusts localScale to keep the world scale.
            set
            {
                Vector3 worldPosition = position;
                Quaternion worldRotation = rotation;
                Detach();
                Attach(value);
                position = worldPosition;
                rotation = worldRotation;
            }
        }

        internal void Detach()
        {
            if (parentTransform != null)
            {
                parentTransform.children.Remove(this);
            }
            else
            {
                Engine.roots.Remove(gameObject);
            }
            parentTransform = null;
        }

        internal void Attach(Transform newParent)
        {
            parentTransform = newParent;
            if (newParent != null)
            {
                newParent.children.Add(this);
            }
            else
            {
                Engine.roots.Add(gameObject);
            }
        }

        Vector3 lossyScale => parent == null ? localScale : Vector3.Scale(parent.lossyScale, localScale);

        /// <summary>The world box of a collider on this object: its position and scale.</summary>
        internal (Vector3 min, Vector3 max) box
        {
            get
            {
                Vector3 s = lossyScale, half = new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z)) / 2;
                return (position - half, position + half);
            }
        }

        public Vector3 position
        {
            get => parent == null ? localPosition : parent.position + parent.rotation * Vector3.Scale(parent.lossyScale, localPosition);
            set
            {
                if (parent == null)
                {
                    localPosition = value;
                    return;
                }
                Vector3 local = Quaternion.Inverse(parent.rotation) * (value - parent.position), s = parent.lossyScale;
                localPosition = new Vector3(s.x == 0 ? 0 : local.x / s.x, s.y == 0 ? 0 : local.y / s.y, s.z == 0 ? 0 : local.z / s.z);
            }
        }

        public Quaternion rotation
        {
            get => parent == null ? localRotation : parent.rotation * localRotation;
            set => localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value;
        }

        public Vector3 localEulerAngles
        {
            get => localRotation.eulerAngles;
            set => localRotation = Quaternion.Euler(value);
        }

        public Vector3 forward => rotation * Vector3.forward;

        public int childCount => children.Count;

        public Transform GetChild(int index) => children[index];

        public Transform FindChild(string name) => children.FirstOrDefault(c => c.gameObject.name == name);

        public void LookAt(Vector3 point)
        {
            if (point != position)
            {
                rotation = Quaternion.LookRotation(point - position, Vector3.up);
            }
        }

        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();
    }

    public class RectTransform : Transform
    {
    }
}
