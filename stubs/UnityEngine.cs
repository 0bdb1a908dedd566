// A stand-in for the Unity engine: not the engine, only the members that the game's scripts, its
// start and its tests call, and a frame loop (Engine.Step) that sends the scripts' messages the way
// the engine does. The host is the input devices, the contacts and the speaker.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using N = System.Numerics;

namespace UnityEngine;

public static class Engine
{
    class Contact { public GameObject a, b; public Vector3 normal; public int state; }

    public static List<GameObject> scene = new();
    public static Action<string> Report = Console.WriteLine;
    public static string nextLevel;
    public static int frameCount;
    static List<Contact> contacts = new();
    internal static List<Object> doomed = new();

    public static void Clear() { scene.Clear(); contacts.Clear(); doomed.Clear(); nextLevel = null; }

    /// <summary>A contact between a and b; normal is b's face, a gets it and b gets it reversed.</summary>
    public static void Touch(GameObject a, GameObject b, Vector3 normal) => contacts.Add(new Contact { a = a, b = b, normal = normal });

    public static void Leave(GameObject a, GameObject b)
    {
        foreach (var c in contacts.Where(c => c.a == a && c.b == b)) c.state = 2;
    }

    /// <summary>One frame: Start for new behaviours, physics and contacts, Update, LateUpdate, OnGUI.</summary>
    public static void Step()
    {
        var live = scene.ToList();
        foreach (var b in Behaviours(live).Where(b => !b.started))
        {
            b.started = true;
            Send(b, "Start", null);
        }
        foreach (var go in live.Where(g => g.rigidbody != null))
        {
            var body = go.rigidbody;
            if (body.useGravity) body.velocity.y -= 9.81f * Time.deltaTime;
            foreach (var c in contacts.Where(c => c.state < 2 && (c.a == go || c.b == go)))
            {
                var n = c.a == go ? c.normal : c.normal * -1;
                float into = Vector3.Dot(body.velocity, n);
                if (into < 0) body.velocity -= n * into;
            }
            go.transform.position += body.velocity * Time.deltaTime;
        }
        foreach (var c in contacts.ToList())
        {
            var message = new[] { "OnCollisionEnter", "OnCollisionStay", "OnCollisionExit" }[c.state];
            Collide(c.a, c.b, c.normal, message);
            Collide(c.b, c.a, c.normal * -1, message);
            if (c.state == 2) contacts.Remove(c); else c.state = 1;
        }
        foreach (var message in new[] { "Update", "LateUpdate", "OnGUI" })
            foreach (var b in Behaviours(live)) Send(b, message, null);
        foreach (var o in doomed)
            if (o is Component c) c.gameObject.components.Remove(c); else scene.Remove((GameObject)o);
        doomed.Clear();
        contacts.RemoveAll(c => !scene.Contains(c.a) || !scene.Contains(c.b));
        Input.down.Clear();
        Input.mouseDown = false;
        frameCount++;
    }

    static IEnumerable<MonoBehaviour> Behaviours(List<GameObject> objects) =>
        objects.SelectMany(g => g.components.OfType<MonoBehaviour>().ToList());

    static void Collide(GameObject self, GameObject other, Vector3 normal, string message)
    {
        var collision = new Collision { gameObject = other, contacts = new[] { new ContactPoint { normal = normal } } };
        foreach (var b in Behaviours(new List<GameObject> { self })) Send(b, message, collision);
    }

    static void Send(MonoBehaviour b, string message, object argument)
    {
        var method = b.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
        method?.Invoke(b, method.GetParameters().Length == 0 ? null : new[] { argument });
    }
}

public class Object
{
    public string name;

    public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
    {
        // Only a GameObject can be copied here; passing a component throws, unlike Unity, which
        // copies the component's whole GameObject.
        var source = (GameObject)original;
        var copy = new GameObject(source.name + "(Clone)") { tag = source.tag };
        copy.components.Clear();
        foreach (var c in source.components)
        {
            var component = (Component)c.MemberwiseClone();
            component.gameObject = copy;
            if (component is MonoBehaviour b) b.started = false;
            copy.components.Add(component);
        }
        copy.transform.parent = null;
        copy.transform.position = position;
        copy.transform.rotation = rotation;
        return copy;
    }

    public static void Destroy(Object o) => Engine.doomed.Add(o);
}

public class GameObject : Object
{
    public string tag = "Untagged";
    internal List<Component> components = new();

    public GameObject(string name)
    {
        this.name = name;
        AddComponent<Transform>();
        Engine.scene.Add(this);
    }

    public Transform transform => GetComponent<Transform>();
    public Rigidbody rigidbody => GetComponent<Rigidbody>();
    public Renderer renderer => GetComponent<Renderer>();

    public T AddComponent<T>() where T : Component, new()
    {
        var c = new T { gameObject = this };
        components.Add(c);
        return c;
    }

    public T GetComponent<T>() where T : Component => components.OfType<T>().FirstOrDefault();
    public static GameObject Find(string name) => Engine.scene.Find(g => g.name == name);
    public static GameObject FindGameObjectWithTag(string tag) => Engine.scene.Find(g => g.tag == tag);
}

public class Component : Object
{
    public GameObject gameObject;
    public Transform transform => gameObject.transform;
    public Rigidbody rigidbody => gameObject.rigidbody;
    public Renderer renderer => gameObject.renderer;
}

public class MonoBehaviour : Component
{
    internal bool started;
}

public class Transform : Component
{
    Vector3 local;
    Transform up;
    public Quaternion rotation = Quaternion.identity;

    /// <summary>A child keeps its place relative to its parent.</summary>
    public Transform parent
    {
        get => up;
        set { var p = position; up = value; position = p; }
    }

    public Vector3 position
    {
        // A child's position is the parent's position plus an offset, ignoring the parent's
        // rotation and scale, unlike Unity, which applies both.
        get => up == null ? local : up.position + local;
        set => local = up == null ? value : value - up.position;
    }
}

public enum ForceMode { Impulse }

public class Rigidbody : Component
{
    public Vector3 velocity;
    /// <summary>
    /// Defaults to false here, unlike Unity, where a new Rigidbody uses gravity.
    /// </summary>
    public bool useGravity;
    public void AddForce(Vector3 force, ForceMode mode) => velocity += force;
}

public class Renderer : Component
{
    public Material material = new();
}

public class Material
{
    public Texture2D mainTexture;
    public Vector2 mainTextureOffset;
    public void SetTextureOffset(string name, Vector2 offset) => mainTextureOffset = offset;
}

public class Texture2D : Object { }
public class AudioClip : Object { }

public class AudioSource : Component
{
    /// <summary>
    /// Only reports the clip's name and plays nothing, unlike Unity, which plays the clip from a
    /// temporary source at the point.
    /// </summary>
    public static void PlayClipAtPoint(AudioClip clip, Vector3 position) => Engine.Report("sound " + clip.name);
}

public class Camera : Component
{
    public static Camera main => GameObject.FindGameObjectWithTag("MainCamera")?.GetComponent<Camera>();
}

public class GUITexture : Component
{
    public Rect pixelInset;
    /// <summary>
    /// The camera argument and the object's transform are ignored, and pixelInset is tested as
    /// screen pixels, unlike Unity, which also places the texture by its transform.
    /// </summary>
    public bool HitTest(Vector3 point, Camera camera) => pixelInset.Contains(point.x, point.y);
}

public static class GUI
{
    public static Matrix4x4 matrix;

    /// <summary>True when the mouse goes down inside the rect as matrix places it; GUI y runs down.</summary>
    public static bool Button(Rect rect, string text)
    {
        if (!Input.GetMouseButtonDown(0)) return false;
        N.Matrix4x4.Invert(matrix.m, out var inverse);
        var p = N.Vector2.Transform(new N.Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y), inverse);
        return rect.Contains(p.X, p.Y);
    }
}

public struct Rect
{
    public float x, y, width, height;
    public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
    internal bool Contains(float px, float py) => px >= x && px < x + width && py >= y && py < y + height;
}

public static class Resources
{
    /// <summary>
    /// Looks only for a .png beside the program and always returns a Texture2D, unlike Unity, which
    /// returns assets of any type from the game's Resources folders.
    /// </summary>
    public static Object Load(string path) =>
        File.Exists(Path.Combine(AppContext.BaseDirectory, "Resources", path + ".png")) ? new Texture2D { name = Path.GetFileName(path) } : null;
}

public enum RuntimePlatform { LinuxPlayer, Android }

public static class Application
{
    public static RuntimePlatform platform;

    public static void LoadLevel(string name)
    {
        Engine.nextLevel = name;
        Engine.Report("level " + name);
    }
}

public static class Screen
{
    public static int width = 1280, height = 800;
}

public static class Time
{
    public static float timeScale = 1;
    /// <summary>
    /// A fixed 1/60 second scaled by timeScale, unlike Unity, where deltaTime is the measured time
    /// of the last frame.
    /// </summary>
    public static float deltaTime => timeScale / 60f;
}

public enum KeyCode { Escape, LeftArrow, RightArrow, X, Z }

public static class Input
{
    internal static HashSet<KeyCode> held = new(), down = new();
    internal static bool mouseDown;
    public static Vector3 mousePosition;

    public static bool GetKey(KeyCode key) => held.Contains(key);
    public static bool GetKeyDown(KeyCode key) => down.Contains(key);
    public static bool GetMouseButtonDown(int button) => button == 0 && mouseDown;

    public static void Hold(KeyCode key)
    {
        if (held.Add(key)) down.Add(key);
    }

    public static void Release(KeyCode key) => held.Remove(key);
    public static void Clear()
    {
        held.Clear();
        down.Clear();
        mouseDown = false;
    }

    public static void Tap(float x, float y)
    {
        mousePosition = new Vector3(x, y, 0);
        mouseDown = true;
    }
}

public class Collision
{
    public GameObject gameObject;
    public ContactPoint[] contacts;
}

public struct ContactPoint
{
    public Vector3 normal;
}

public static class Mathf
{
    public static float Cos(float f) => MathF.Cos(f);
    public static float Sin(float f) => MathF.Sin(f);
}

public struct Vector2
{
    public float x, y;
    public Vector2(float x, float y) { this.x = x; this.y = y; }
    public override string ToString() => $"({x:F2}, {y:F2})";
}

public struct Vector3
{
    public float x, y, z;
    public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
    public static Vector3 zero => new(0, 0, 0);
    public static Vector3 up => new(0, 1, 0);
    public static Vector3 operator +(Vector3 a, Vector3 b) => new(a.x + b.x, a.y + b.y, a.z + b.z);
    public static Vector3 operator -(Vector3 a, Vector3 b) => new(a.x - b.x, a.y - b.y, a.z - b.z);
    public static Vector3 operator *(Vector3 a, float f) => new(a.x * f, a.y * f, a.z * f);
    public static float Dot(Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;

    public static float Angle(Vector3 a, Vector3 b) =>
        (float)(Math.Acos(Math.Clamp(Dot(a, b) / Math.Sqrt(Dot(a, a) * Dot(b, b)), -1, 1)) * 180 / Math.PI);

    public override string ToString() => $"({x:F2}, {y:F2}, {z:F2})";
}

/// <summary>Unity's Euler order (z, then x, then y) is System.Numerics' roll, pitch, yaw.</summary>
public struct Quaternion
{
    internal N.Quaternion q;
    public static Quaternion identity => new() { q = N.Quaternion.Identity };

    public static Quaternion Euler(Vector3 e) =>
        new() { q = N.Quaternion.CreateFromYawPitchRoll(e.y * MathF.PI / 180, e.x * MathF.PI / 180, e.z * MathF.PI / 180) };

    public static Quaternion Slerp(Quaternion a, Quaternion b, float t) => new() { q = N.Quaternion.Slerp(a.q, b.q, Math.Clamp(t, 0, 1)) };

    public Vector3 eulerAngles
    {
        get
        {
            var m = N.Matrix4x4.CreateFromQuaternion(q);
            float sinX = Math.Clamp(-m.M32, -1, 1);
            if (MathF.Abs(sinX) > 0.9999f) return new(Degrees(MathF.Asin(sinX)), Degrees(MathF.Atan2(sinX * m.M21, m.M11)), 0);
            return new(Degrees(MathF.Asin(sinX)), Degrees(MathF.Atan2(m.M31, m.M33)), Degrees(MathF.Atan2(m.M12, m.M22)));
        }
    }

    static float Degrees(float radians) => (radians * 180 / MathF.PI + 360) % 360;
}

public struct Matrix4x4
{
    internal N.Matrix4x4 m;

    public static Matrix4x4 TRS(Vector3 position, Quaternion rotation, Vector3 scale) => new()
    {
        m = N.Matrix4x4.CreateScale(scale.x, scale.y, scale.z) * N.Matrix4x4.CreateFromQuaternion(rotation.q) * N.Matrix4x4.CreateTranslation(position.x, position.y, position.z)
    };
}
