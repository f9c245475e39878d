// Stand-in for the Unity engine: only the members that src/ and example/ call, and one frame of its loop.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine;

public record struct Vector3(float x, float y, float z)
{
    public static Vector3 down => new(0, -1, 0);
    public static Vector3 left => new(-1, 0, 0);
    public static Vector3 right => new(1, 0, 0);
    public static Vector3 operator +(Vector3 a, Vector3 b) => new(a.x + b.x, a.y + b.y, a.z + b.z);
    public static Vector3 operator -(Vector3 a, Vector3 b) => new(a.x - b.x, a.y - b.y, a.z - b.z);
}

public enum KeyCode { None, LeftArrow, RightArrow, DownArrow, Space }

public static class Mathf
{
    public static int FloorToInt(float f) => (int)MathF.Floor(f);
}

public static class Random
{
    public static float Range(float min, float max) => min + System.Random.Shared.NextSingle() * (max - min);
}

public static class Time
{
    public static float deltaTime { get; internal set; }
}

public static class Input
{
    /// <summary>
    /// Only one key can be held per frame here, while Unity tracks every key separately.
    /// </summary>
    internal static KeyCode held, last;

    public static bool GetKey(KeyCode key) => held == key;
    public static bool GetKeyDown(KeyCode key) => held == key && last != key;
}

public class Transform(GameObject owner)
{
    readonly List<Transform> children = new();
    Transform parent;

    public GameObject gameObject => owner;

    public Vector3 position
    {
        get;
        set
        {
            foreach (Transform child in children)
            {
                child.position += value - field;
            }
            field = value;
        }
    }

    public Vector3 eulerAngles
    {
        get;
        set
        {
            float angle = (value.z - field.z) * MathF.PI / 180, cos = MathF.Cos(angle), sin = MathF.Sin(angle);
            foreach (Transform child in children)
            {
                Vector3 offset = child.position - position;
                child.position = position + new Vector3(offset.x * cos - offset.y * sin, offset.x * sin + offset.y * cos, offset.z);
            }
            field = value;
        }
    }

    public void SetParent(Transform newParent)
    {
        parent?.children.Remove(this);
        parent = newParent;
        parent?.children.Add(this);
    }

    public IEnumerator<Transform> GetEnumerator() => children.GetEnumerator();
}

public class GameObject
{
    internal MonoBehaviour component;

    public GameObject() => transform = new(this);

    public Transform transform { get; }

    /// <summary>
    /// Each GameObject holds one component here, and adding another replaces it, whereas Unity
    /// keeps every added component.
    /// </summary>
    public T AddComponent<T>() where T : MonoBehaviour, new() => (T)(component = new T { gameObject = this });
}

public class MonoBehaviour
{
    internal bool started;

    public GameObject gameObject { get; internal set; }
    public Transform transform => gameObject.transform;

    public static GameObject Instantiate(GameObject original)
    {
        GameObject copy = new();
        copy.transform.position = original.transform.position;
        copy.component = (MonoBehaviour)original.component?.MemberwiseClone();
        copy.component?.gameObject = copy;
        foreach (Transform child in original.transform)
        {
            Instantiate(child.gameObject).transform.SetParent(copy.transform);
        }
        Engine.scene.Add(copy);
        return copy;
    }

    public static void Destroy(GameObject gameObject)
    {
        // Removal is immediate here, whereas Unity destroys the object at the end of the frame.
        Engine.scene.Remove(gameObject);
        gameObject.transform.SetParent(null);
    }

    public static T FindObjectOfType<T>() => Engine.scene.Select(gameObject => gameObject.component).OfType<T>().FirstOrDefault();
}

public static class Engine
{
    public static readonly List<GameObject> scene = new();

    public static void Tick(float deltaTime, KeyCode key)
    {
        Time.deltaTime = deltaTime;
        (Input.last, Input.held) = (Input.held, key);
        foreach (MonoBehaviour component in scene.Select(gameObject => gameObject.component).OfType<MonoBehaviour>().ToList())
        {
            if (!component.started)
            {
                component.started = true;
                Call(component, "Start");
            }
            Call(component, "Update");
        }
    }

    /// <summary>
    /// Only non-public Start and Update are found here, while Unity calls them whether public or
    /// not.
    /// </summary>
    static void Call(MonoBehaviour component, string method) =>
        component.GetType().GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance)?.Invoke(component, null);
}
