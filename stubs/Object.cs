// A plain stand-in for the Unity engine (objects, components and their lifecycle), not the engine.
// Written from the game's callers and Unity's public documentation.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>Base of everything the engine owns; a destroyed object compares equal to null.</summary>
    public class Object
    {
        internal bool destroyed;
        string objectName = "";

        public virtual string name { get { return objectName; } set { objectName = value; } }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = ReferenceEquals(a, null) || a.destroyed;
            bool bNull = ReferenceEquals(b, null) || b.destroyed;
            if (aNull || bNull)
                return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object o)
        {
            return o != null;
        }

        public override string ToString()
        {
            return name + " (" + GetType().FullName + ")";
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return Host.Clone(original, null, null);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return Host.Clone(original, parent, null);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return Host.Clone(original, null, (position, rotation));
        }

        public static void DestroyImmediate(Object obj)
        {
            Host.DestroyNow(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null)
                Host.SetScene(go.transform.root.gameObject, Host.dontDestroyScene);
        }

        /// <summary>The first active (and enabled) instance, in creation order.</summary>
        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (GameObject go in Host.objects.ToArray())
            {
                if (go.destroyed || !go.activeInHierarchy)
                    continue;
                foreach (Component c in go.components)
                {
                    if (c is T found && !(c is Behaviour b && !b.enabled))
                        return found;
                }
            }
            return null;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal Host.SceneData scene;
        internal bool dying;
        bool active = true;

        public string tag = "Untagged";
        public int layer;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            scene = Host.SceneForNewObject();
            bool rect = components.Contains(typeof(RectTransform));
            Transform t = rect ? new RectTransform() : new Transform();
            t.gameObject = this;
            this.components.Add(t);
            Host.objects.Add(this);
            foreach (Type type in components)
            {
                if (type != typeof(RectTransform))
                    AddComponent(type);
            }
        }

        public Transform transform { get { return (Transform)components[0]; } }
        public bool activeSelf { get { return active; } }

        public bool activeInHierarchy
        {
            get
            {
                Transform parent = transform.parent;
                return active && !destroyed && !dying && (parent == null || parent.gameObject.activeInHierarchy);
            }
        }

        /// <summary>Marks the hierarchy, then calls OnDisable or Awake/OnEnable as Unity does.</summary>
        public void SetActive(bool value)
        {
            if (active == value)
                return;
            active = value;
            if (value)
                Host.Wake(this);
            else
                Host.Sleep(this);
        }

        internal void SetActiveQuietly(bool value)
        {
            active = value;
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            return Host.AddComponent(this, type, true);
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
            {
                if (c is T found)
                    return found;
            }
            return default(T);
        }

        public Component GetComponent(Type type)
        {
            return components.FirstOrDefault(type.IsInstanceOfType);
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            return GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            List<T> found = new List<T>();
            Collect(transform, includeInactive, found);
            return found.ToArray();
        }

        static void Collect<T>(Transform t, bool includeInactive, List<T> found)
        {
            if (!includeInactive && !t.gameObject.activeInHierarchy)
                return;
            found.AddRange(t.gameObject.components.OfType<T>());
            for (int i = 0; i < t.childCount; i++)
                Collect(t.GetChild(i), includeInactive, found);
        }

        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                T found = t.gameObject.GetComponent<T>();
                if (found != null)
                    return found;
            }
            return default(T);
        }

        /// <summary>The first active object of that name.</summary>
        public static GameObject Find(string name)
        {
            return Host.objects.FirstOrDefault(go => !go.destroyed && go.activeInHierarchy && go.name == name);
        }
    }

    public class Component : Object
    {
        internal GameObject owner;

        public GameObject gameObject { get { return owner; } internal set { owner = value; } }
        public Transform transform { get { return owner.transform; } }
        public override string name { get { return owner.name; } set { owner.name = value; } }
        public string tag { get { return owner.tag; } set { owner.tag = value; } }

        public T GetComponent<T>()
        {
            return owner.GetComponent<T>();
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            return owner.GetComponentInChildren<T>(includeInactive);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            return owner.GetComponentsInChildren<T>(includeInactive);
        }

        public T GetComponentInParent<T>()
        {
            return owner.GetComponentInParent<T>();
        }
    }

    /// <summary>A component that can be enabled; enabling calls OnEnable, disabling OnDisable.</summary>
    public class Behaviour : Component
    {
        bool isEnabled = true;
        internal bool awoken;
        internal bool live;
        internal bool started;

        public bool enabled
        {
            get { return isEnabled; }
            set
            {
                if (isEnabled == value)
                    return;
                isEnabled = value;
                Host.Refresh(this);
            }
        }

        internal void SetEnabledQuietly(bool value)
        {
            isEnabled = value;
        }

        public bool isActiveAndEnabled { get { return isEnabled && owner.activeInHierarchy; } }
    }

    /// <summary>The base of the game's scripts; the host calls their messages by name.</summary>
    public class MonoBehaviour : Behaviour
    {
    }

    /// <summary>A data asset; made with CreateInstance.</summary>
    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            T asset = (T)Activator.CreateInstance(typeof(T), true);
            Host.SetSerializedDefaults(asset);
            return asset;
        }
    }

    [Serializable]
    public struct LayerMask
    {
        public int value;

        public static implicit operator int(LayerMask mask)
        {
            return mask.value;
        }

        public static implicit operator LayerMask(int value)
        {
            return new LayerMask { value = value };
        }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static float timeScale = 1f;
        public static float fixedDeltaTime = 0.02f;
    }

    /// <summary>Writes to standard error.</summary>
    public static class Debug
    {
        public static void Log(object message)
        {
            Console.Error.WriteLine(message);
        }

        public static void LogWarning(object message)
        {
            Console.Error.WriteLine("Warning: " + message);
        }

        public static void LogException(Exception exception)
        {
            Console.Error.WriteLine("Exception: " + exception);
        }

        /// <summary>
        /// Draws nothing in this stub, unlike Unity, which shows the line in the Scene view for one
        /// frame or for a given duration.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end, Color color = default(Color))
        {
        }

        /// <summary>
        /// Draws nothing in this stub, unlike Unity, which shows the ray in the Scene view.
        /// </summary>
        public static void DrawRay(Vector3 start, Vector3 dir, Color color = default(Color))
        {
        }
    }

    /// <summary>Editor drawing; there is no renderer, so nothing is drawn.</summary>
    public static class Gizmos
    {
        public static Color color;

        public static void DrawLine(Vector3 from, Vector3 to)
        {
        }

        public static void DrawSphere(Vector3 center, float radius)
        {
        }

        public static void DrawWireSphere(Vector3 center, float radius)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class RangeAttribute : Attribute
    {
        /// <summary>
        /// The bounds are dropped in this stub, unlike Unity, which keeps them in the readonly
        /// fields min and max for the inspector's slider.
        /// </summary>
        public RangeAttribute(float min, float max)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class MinAttribute : Attribute
    {
        /// <summary>
        /// The minimum is dropped in this stub, unlike Unity, which keeps it in a readonly min
        /// field that the inspector clamps to.
        /// </summary>
        public MinAttribute(float min)
        {
        }
    }

    /// <summary>
    /// This stub has neither a height field nor a constructor taking one, unlike Unity, whose
    /// SpaceAttribute also accepts a height in pixels.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class SpaceAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class TooltipAttribute : Attribute
    {
        /// <summary>
        /// The text is dropped in this stub, unlike Unity, which keeps it in a readonly tooltip
        /// field shown on hover in the inspector.
        /// </summary>
        public TooltipAttribute(string tooltip)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public readonly Type[] types;

        public RequireComponent(Type type)
        {
            types = new[] { type };
        }

        public RequireComponent(Type type, Type type2)
        {
            types = new[] { type, type2 };
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ExecuteAlways : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class CreateAssetMenuAttribute : Attribute
    {
        public string fileName;
        public string menuName;
        public int order;
    }
}

/// <summary>
/// A stand-in for the inspector attribute of a third-party editor add-on: it groups fields in the
/// inspector and does nothing here.
/// </summary>
[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
public sealed class FoldoutAttribute : Attribute
{
    public FoldoutAttribute(string name, bool foldEverything = false)
    {
    }
}
