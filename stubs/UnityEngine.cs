// A plain stand-in for the Unity engine, which these machines lack: only the members that src/ and
// example/ use, in their plainest form, and a player loop that runs the scripts as Unity would.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine;

public class Object
{
    public virtual string name { get; set; }

    /// <summary>
    /// RuntimeHelpers.GetHashCode is not guaranteed unique, so two objects may share an ID here,
    /// unlike Unity's instance IDs.
    /// </summary>
    public int GetInstanceID() => RuntimeHelpers.GetHashCode(this);

    internal Object Clone() => (Object)MemberwiseClone();

    /// <summary>Copies the object with its children and components; its fields point into the copy.</summary>
    public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
    {
        var map = new Dictionary<Object, Object>();
        // Only GameObjects can be copied here: a component passed as the original fails, where
        // Unity copies its object. The rotation argument is ignored, and the copy keeps the
        // original's name, where Unity appends (Clone).
        GameObject copy = (original as GameObject).Copy(null, map);
        copy.transform.position = position;
        foreach (MonoBehaviour b in map.Values.OfType<MonoBehaviour>())
            foreach (FieldInfo f in b.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                if (f.GetValue(b) is Object o && map.TryGetValue(o, out Object c))
                    f.SetValue(b, c);
        foreach (MonoBehaviour b in map.Values.OfType<MonoBehaviour>())
            b.Call("Awake");
        return (T)(Object)copy;
    }

    /// <summary>The object leaves the scene at the end of the frame.</summary>
    public static void Destroy(Object obj) => ((GameObject)obj).destroyed = true;

    public static T[] FindObjectsOfType<T>() where T : Object =>
        GameObject.all.Where(g => g.Live).SelectMany(g => g.components.OfType<T>()).ToArray();
}

public class Component : Object
{
    public GameObject gameObject;
    public Transform transform => gameObject.transform;
    public override string name { get => gameObject.name; set => gameObject.name = value; }
    public T GetComponent<T>() => gameObject.GetComponent<T>();
}

public class MonoBehaviour : Component
{
    internal bool started;

    internal void Call(string method, object arg = null)
    {
        MethodInfo m = GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
        m?.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { arg });
    }
}

public class GameObject : Object
{
    internal static readonly List<GameObject> all = new List<GameObject>();
    internal readonly List<Component> components = new List<Component>();
    internal bool asset, destroyed;

    public GameObject(string name)
    {
        this.name = name;
        AddComponent<Transform>();
        all.Add(this);
    }

    public Transform transform => (Transform)components[0];
    public bool activeSelf { get; private set; } = true;
    GameObject up => transform.parent?.gameObject;
    internal bool Live => activeSelf && (up == null ? !asset : up.Live);
    internal bool Gone => destroyed || (up?.Gone ?? false);

    /// <summary>Stand-in only: makes this an asset (a prefab), whose scripts never run.</summary>
    public GameObject AsPrefab()
    {
        asset = true;
        return this;
    }

    public T AddComponent<T>() where T : Component, new()
    {
        T c = new T { gameObject = this };
        components.Add(c);
        if (!asset && c is MonoBehaviour b)
            b.Call("Awake");
        return c;
    }

    public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
    /// <summary>
    /// No OnEnable or OnDisable is called here, unlike Unity.
    /// </summary>
    public void SetActive(bool value) => activeSelf = value;

    public void SendMessage(string methodName, object value)
    {
        // A method that no script has is skipped silently, where Unity's default SendMessage logs
        // an error for a missing receiver.
        foreach (MonoBehaviour b in components.OfType<MonoBehaviour>().ToArray())
            b.Call(methodName, value);
    }

    internal GameObject Copy(Transform parent, Dictionary<Object, Object> map)
    {
        var copy = new GameObject(name) { activeSelf = activeSelf };
        map[this] = copy;
        copy.transform.parent = parent;
        copy.transform.localPosition = transform.localPosition;
        copy.transform.localScale = transform.localScale;
        copy.transform.eulerAngles = transform.eulerAngles;
        foreach (Component c in components.Skip(1))
        {
            var cc = (Component)c.Clone();
            cc.gameObject = copy;
            if (cc is Renderer r)
                r.material = new Material { color = r.material.color };
            copy.components.Add(cc);
            map[c] = cc;
        }
        foreach (Transform child in transform.children.ToArray())
            child.gameObject.Copy(copy.transform, map);
        return copy;
    }
}

/// <summary>Translation only: a child's position is its parent's plus its local position.</summary>
public class Transform : Component
{
    Transform _parent;
    internal readonly List<Transform> children = new List<Transform>();
    public Vector3 localPosition;
    public Vector3 localScale = Vector3.one;
    public Vector3 eulerAngles;

    /// <summary>Setting the parent keeps the world position, as in Unity.</summary>
    public Transform parent
    {
        get => _parent;
        set
        {
            Vector3 p = position;
            _parent?.children.Remove(this);
            _parent = value;
            _parent?.children.Add(this);
            position = p;
        }
    }

    public Vector3 position
    {
        get => _parent == null ? localPosition : _parent.position + localPosition;
        set => localPosition = _parent == null ? value : value - _parent.position;
    }
}

public enum RigidbodyConstraints { None = 0, FreezeAll = 126 }

public class Rigidbody : Component
{
    /// <summary>
    /// Nothing here moves a body by its velocity or applies gravity, unlike Unity's physics; only
    /// scripts change velocity and position.
    /// </summary>
    public Vector3 velocity;
    public bool isKinematic;
    public RigidbodyConstraints constraints;

    /// <summary>A push on a body of mass 1 for one physics step; none on a kinematic body.</summary>
    public void AddForce(Vector3 force)
    {
        if (!isKinematic)
            velocity = velocity + force * Time.fixedDeltaTime;
    }
}

public class Collider : Component { }

public struct ContactPoint { public Vector3 point; }

public class Collision
{
    public Collider collider;
    public ContactPoint[] contacts;
    public GameObject gameObject => collider.gameObject;
    public Transform transform => collider.transform;
}

public class Material { public Color color = Color.white; }

public class Renderer : Component { public Material material = new Material(); }

public class TextMesh : Component { public string text = string.Empty; }

public class AudioClip : Object { }

/// <summary>There is no sound device here: a played clip is logged by name.</summary>
public class AudioSource : Component
{
    public void PlayOneShot(AudioClip clip) => Debug.Log("Sound: " + clip.name);
}

public struct Vector3
{
    public float x, y, z;

    public Vector3(float x, float y, float z) => (this.x, this.y, this.z) = (x, y, z);

    public static Vector3 zero => new Vector3(0, 0, 0);
    public static Vector3 one => new Vector3(1, 1, 1);
    public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
    public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
    public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
    public static bool operator ==(Vector3 a, Vector3 b) => a.x == b.x && a.y == b.y && a.z == b.z;
    public static bool operator !=(Vector3 a, Vector3 b) => !(a == b);
    public override string ToString() => FormattableString.Invariant($"({x:F2}, {y:F2}, {z:F2})");
}

public struct Quaternion { public static Quaternion identity => new Quaternion(); }

public struct Color
{
    public float r, g, b, a;

    public Color(float r, float g, float b, float a) => (this.r, this.g, this.b, this.a) = (r, g, b, a);

    public static Color white => new Color(1, 1, 1, 1);
}

public static class Mathf
{
    public const float Rad2Deg = (float)(180 / Math.PI);
    public static float Atan2(float y, float x) => (float)Math.Atan2(y, x);
    public static int Min(int a, int b) => Math.Min(a, b);
    public static int Max(int a, int b) => Math.Max(a, b);
}

/// <summary>Every frame is one fixed step of 0.02 s.</summary>
public static class Time
{
    public static float deltaTime => 0.02f;
    public static float fixedDeltaTime => 0.02f;
}

public static class Debug
{
    public static void Log(object message) => Console.WriteLine(message);
}

public static class PlayerPrefs
{
    /// <summary>
    /// Kept in memory only and survives Clear, unlike Unity, which saves prefs to disk.
    /// </summary>
    static readonly Dictionary<string, int> ints = new Dictionary<string, int>();
    public static void SetInt(string key, int value) => ints[key] = value;
    public static int GetInt(string key, int defaultValue = 0) => ints.TryGetValue(key, out int v) ? v : defaultValue;
}

public enum SystemLanguage { English, Spanish, Unknown }

public static class Application
{
    /// <summary>From the machine's locale, LANG: es is Spanish, en English.</summary>
    public static SystemLanguage systemLanguage => (Environment.GetEnvironmentVariable("LANG") ?? "") switch
    {
        string l when l.StartsWith("es") => SystemLanguage.Spanish,
        string l when l.StartsWith("en") => SystemLanguage.English,
        _ => SystemLanguage.Unknown
    };
}

public class HideInInspector : Attribute { }

/// <summary>Stand-in only: the host's frame driver, with Clear for a fresh scene.</summary>
public static class PlayerLoop
{
    /// <summary>Start before a script's first frame, then FixedUpdate and Update on active objects.</summary>
    public static void Run(int frames)
    {
        for (int i = 0; i < frames; i++)
        {
            MonoBehaviour[] live = Object.FindObjectsOfType<MonoBehaviour>();
            foreach (MonoBehaviour b in live.Where(b => !b.started))
            {
                b.started = true;
                b.Call("Start");
            }
            foreach (MonoBehaviour b in live)
                b.Call("FixedUpdate");
            foreach (MonoBehaviour b in live)
                b.Call("Update");
            // Destroyed objects just leave the list; no OnDestroy is called, unlike Unity.
            GameObject.all.RemoveAll(g => g.Gone);
        }
    }

    public static void Clear() => GameObject.all.Clear();
}
