// A stand-in for the Unity engine: objects, components and transforms as the game's scripts use them.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine;

/// <summary>
/// Base of what a scene holds. As in Unity, a destroyed object compares equal to null.
/// </summary>
public class Object
{
    internal bool destroyed;
    private string objectName = "";

    public virtual string name { get { return objectName; } set { objectName = value; } }

    private static bool isNull(Object o)
    {
        return o is null || o.destroyed;
    }

    public static bool operator ==(Object a, Object b)
    {
        return isNull(a) ? isNull(b) : !isNull(b) && ReferenceEquals(a, b);
    }

    public static bool operator !=(Object a, Object b)
    {
        return !(a == b);
    }

    public override bool Equals(object other)
    {
        return this == other as Object;
    }

    public override int GetHashCode()
    {
        return base.GetHashCode();
    }

    /// <summary>
    /// A copy of the object and its children, named "name(Clone)", with new components whose public
    /// fields are copied; references into the original are pointed at the copy.
    /// </summary>
    public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
    {
        return Engine.instantiate(original, position, rotation);
    }

    /// <summary>
    /// Carried out at the end of the frame.
    /// </summary>
    public static void Destroy(GameObject obj)
    {
        Engine.destroyQueue.Add(obj);
    }

    public static T[] FindObjectsOfType<T>() where T : Component
    {
        return Engine.active().SelectMany(g => g.GetComponents<T>()).ToArray();
    }
}

public class GameObject : Object
{
    internal readonly List<Component> components = new List<Component>();
    public string tag = "Untagged";

    public GameObject(string name)
    {
        this.name = name;
        transform = AddComponent<Transform>();
        Engine.objects.Add(this);
    }

    public Transform transform { get; }
    public bool activeSelf { get; internal set; } = true;

    public bool activeInHierarchy
    {
        get { return activeSelf && (transform.parent is null || transform.parent.gameObject.activeInHierarchy); }
    }

    public void SetActive(bool value)
    {
        bool wasActive = activeInHierarchy;
        activeSelf = value;
        if (!wasActive && activeInHierarchy)
            Engine.activate(this);
    }

    public T AddComponent<T>() where T : Component, new()
    {
        T component = new T();
        component.gameObject = this;
        components.Add(component);
        if (component is MonoBehaviour behaviour && activeInHierarchy)
            Engine.enable(behaviour);
        return component;
    }

    public T GetComponent<T>() where T : Component
    {
        return components.OfType<T>().FirstOrDefault();
    }

    public T[] GetComponents<T>() where T : Component
    {
        return components.OfType<T>().ToArray();
    }

    public T[] GetComponentsInChildren<T>() where T : Component
    {
        return transform.subtree().Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<T>()).ToArray();
    }

    public static GameObject Find(string name)
    {
        return Engine.active().FirstOrDefault(g => g.name == name);
    }

    public static GameObject[] FindGameObjectsWithTag(string tag)
    {
        return Engine.active().Where(g => g.tag == tag).ToArray();
    }
}

public class Component : Object
{
    public GameObject gameObject { get; internal set; }
    public Transform transform { get { return gameObject.transform; } }
    public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

    public T GetComponent<T>() where T : Component
    {
        return gameObject.GetComponent<T>();
    }
}

/// <summary>
/// Gets the Unity messages (Awake, OnEnable, Start, FixedUpdate, Update, OnDestroy) from Engine.
/// </summary>
public class MonoBehaviour : Component
{
    public bool enabled = true;
    internal bool awoken;
    internal bool started;

    public void StartCoroutine(IEnumerator routine)
    {
        Engine.startCoroutine(this, routine);
    }
}

/// <summary>
/// Position and rotation, kept relative to the parent; no scale.
/// </summary>
public class Transform : Component
{
    private Transform parentTransform;
    internal readonly List<Transform> children = new List<Transform>();
    internal Quaternion localRotation = Quaternion.identity;

    public Vector3 localPosition { get; set; }

    public Vector3 position
    {
        get { return parent is null ? localPosition : parent.position + parent.rotation * localPosition; }
        set { localPosition = parent is null ? value : parent.InverseTransformPoint(value); }
    }

    public Quaternion rotation
    {
        get { return parent is null ? localRotation : parent.rotation * localRotation; }
        set { localRotation = parent is null ? value : Quaternion.Inverse(parent.rotation) * value; }
    }

    /// <summary>
    /// Setting it keeps the world position and rotation.
    /// </summary>
    public Transform parent
    {
        get { return parentTransform; }
        set
        {
            Vector3 worldPosition = position;
            Quaternion worldRotation = rotation;
            parentTransform?.children.Remove(this);
            parentTransform = value;
            value?.children.Add(this);
            position = worldPosition;
            rotation = worldRotation;
        }
    }

    public Vector3 InverseTransformPoint(Vector3 position)
    {
        return Quaternion.Inverse(rotation) * (position - this.position);
    }

    internal IEnumerable<GameObject> subtree()
    {
        return new[] { gameObject }.Concat(children.SelectMany(c => c.subtree()));
    }
}
