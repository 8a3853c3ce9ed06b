// A stand-in for the Unity engine: the host's side, which builds scenes and runs the frame loop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine.AI;

namespace UnityEngine;

/// <summary>
/// Scenes are built in code by builders registered under their names. A frame: Start for new
/// components, FixedUpdate, Update, coroutines, the frame's Destroys, then a pending scene load.
/// </summary>
public static class Engine
{
    private class Coroutine
    {
        public MonoBehaviour owner;
        public IEnumerator routine;
        public float resumeAt;
    }

    internal static readonly List<GameObject> objects = new List<GameObject>();
    internal static readonly List<GameObject> destroyQueue = new List<GameObject>();
    internal static string pendingScene = null;
    private static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
    private static readonly List<Coroutine> coroutines = new List<Coroutine>();
    private static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
    private static bool building = false;

    public static string sceneName { get; private set; } = "";
    public static int frameCount { get; private set; } = 0;

    public static void addScene(string name, Action build)
    {
        builders[name] = build;
    }

    /// <summary>
    /// Destroys the scene's objects and builds the named scene; its components get no messages
    /// until every object exists, then each active one gets Awake and OnEnable.
    /// </summary>
    public static void loadScene(string name)
    {
        foreach (GameObject root in objects.Where(g => g.transform.parent is null).ToArray())
            remove(root);
        objects.Clear();
        coroutines.Clear();
        destroyQueue.Clear();
        NavMesh.areas.Clear();
        pendingScene = null;
        sceneName = name;

        building = true;
        builders[name]();
        building = false;
        foreach (GameObject go in objects.ToArray())
            foreach (Component c in go.components.ToArray())
                if (c is MonoBehaviour b && !b.awoken && go.activeInHierarchy)
                    enable(b);
    }

    /// <summary>
    /// Keeps an object and its children out of the scene, to be copied by Instantiate.
    /// </summary>
    public static GameObject prefab(GameObject go)
    {
        foreach (GameObject g in go.transform.subtree())
            objects.Remove(g);
        return go;
    }

    public static void frame()
    {
        // Start runs once, before a component's first FixedUpdate and Update.
        each("Start", false);
        // FixedUpdate runs exactly once per frame here, while Unity runs it on its own fixed
        // timestep, zero or more times per frame.
        each("FixedUpdate", true);
        each("Update", true);
        foreach (Coroutine co in coroutines.ToArray())
        {
            if (co.owner.destroyed || !co.owner.gameObject.activeInHierarchy)
                coroutines.Remove(co);
            else if (Time.time >= co.resumeAt)
                step(co);
        }
        while (destroyQueue.Count > 0)
        {
            GameObject go = destroyQueue[0];
            destroyQueue.RemoveAt(0);
            remove(go);
        }
        frameCount++;
        if (pendingScene != null)
            loadScene(pendingScene);
    }

    public static void run(float seconds)
    {
        int frames = Mathf.RoundToInt(seconds / Time.deltaTime);
        for (int i = 0; i < frames; i++)
            frame();
    }

    /// <summary>
    /// The editor's view: each active component's OnDrawGizmos and OnDrawGizmosSelected, one line a
    /// shape drawn.
    /// </summary>
    public static List<string> drawGizmos()
    {
        Gizmos.lines.Clear();
        foreach (GameObject go in active())
            foreach (MonoBehaviour b in go.GetComponents<MonoBehaviour>())
            {
                send(b, "OnDrawGizmos");
                // Sent to every active component whether or not it is selected, unlike Unity,
                // which calls OnDrawGizmosSelected only for selected objects.
                send(b, "OnDrawGizmosSelected");
            }
        return Gizmos.lines;
    }

    internal static GameObject[] active()
    {
        return objects.Where(g => g.activeInHierarchy).ToArray();
    }

    private static void each(string message, bool whenStarted)
    {
        foreach (GameObject go in objects.ToArray())
            foreach (Component c in go.components.ToArray())
                if (c is MonoBehaviour b && b.awoken && b.enabled && b.started == whenStarted && !b.destroyed && go.activeInHierarchy)
                {
                    b.started = true;
                    send(b, message);
                }
    }

    /// <summary>
    /// Calls a Unity message by name, private ones too, if the component has it.
    /// </summary>
    private static void send(MonoBehaviour b, string message)
    {
        (Type, string) key = (b.GetType(), message);
        if (!messages.TryGetValue(key, out MethodInfo method))
            messages[key] = method = key.Item1.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes);
        try
        {
            method?.Invoke(b, null);
        }
        catch (TargetInvocationException e)
        {
            ExceptionDispatchInfo.Capture(e.InnerException).Throw();
        }
    }

    /// <summary>
    /// Awake the first time, then OnEnable; only for scene objects once the scene is built.
    /// </summary>
    internal static void enable(MonoBehaviour b)
    {
        if (building || !objects.Contains(b.gameObject))
            return;
        if (!b.awoken)
        {
            b.awoken = true;
            send(b, "Awake");
        }
        if (b.enabled)
            send(b, "OnEnable");
    }

    internal static void activate(GameObject root)
    {
        foreach (GameObject go in root.transform.subtree().ToArray())
            foreach (Component c in go.components.ToArray())
                if (c is MonoBehaviour b && go.activeInHierarchy)
                    enable(b);
    }

    private static void remove(GameObject root)
    {
        if (root.destroyed)
            return;
        foreach (GameObject go in root.transform.subtree().ToArray())
        {
            foreach (Component c in go.components)
            {
                if (c is MonoBehaviour b && b.awoken)
                    send(b, "OnDestroy");
                c.destroyed = true;
            }
            go.destroyed = true;
            objects.Remove(go);
        }
        root.transform.parent?.children.Remove(root.transform);
    }

    internal static GameObject instantiate(GameObject original, Vector3 position, Quaternion rotation)
    {
        Dictionary<object, object> copies = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
        GameObject clone = copy(original, null, copies);
        foreach (KeyValuePair<object, object> pair in copies)
            if (pair.Key is Component c && !(c is Transform))
                foreach (FieldInfo field in c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
                    field.SetValue(pair.Value, remap(field.GetValue(c), copies));
        clone.transform.position = position;
        clone.transform.rotation = rotation;
        if (clone.activeInHierarchy)
            activate(clone);
        return clone;
    }

    private static GameObject copy(GameObject original, Transform parent, Dictionary<object, object> copies)
    {
        GameObject go = new GameObject(parent is null ? original.name + "(Clone)" : original.name);
        go.tag = original.tag;
        go.activeSelf = original.activeSelf;
        go.transform.parent = parent;
        go.transform.localPosition = original.transform.localPosition;
        go.transform.localRotation = original.transform.localRotation;
        copies[original] = go;
        copies[original.transform] = go.transform;
        foreach (Component c in original.components.Where(c => !(c is Transform)))
        {
            Component component = (Component)Activator.CreateInstance(c.GetType());
            component.gameObject = go;
            go.components.Add(component);
            copies[c] = component;
        }
        foreach (Transform child in original.transform.children.ToArray())
            copy(child.gameObject, go.transform, copies);
        return go;
    }

    private static object remap(object value, Dictionary<object, object> copies)
    {
        if (value is Array array)
        {
            Array result = (Array)array.Clone();
            for (int i = 0; i < result.Length; i++)
                result.SetValue(remap(result.GetValue(i), copies), i);
            return result;
        }
        return value != null && copies.TryGetValue(value, out object copy) ? copy : value;
    }

    internal static void startCoroutine(MonoBehaviour owner, IEnumerator routine)
    {
        step(new Coroutine { owner = owner, routine = routine });
    }

    private static void step(Coroutine co)
    {
        if (co.routine.MoveNext())
        {
            // Only WaitForSeconds delays a step. Any other yielded value, a nested IEnumerator
            // included, resumes as soon as Time.time reaches the current time, whereas Unity runs
            // a yielded IEnumerator to its end first.
            co.resumeAt = Time.time + ((co.routine.Current as WaitForSeconds)?.seconds ?? 0.0f);
            if (!coroutines.Contains(co))
                coroutines.Add(co);
        }
        else coroutines.Remove(co);
    }
}
