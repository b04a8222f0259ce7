// Stand-in for the Unity 4 engine API (scaffold).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    using System;
    using System.Collections;

    // ---- attributes ----
    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute { public RequireComponent(Type requiredComponent) { } }

    // ---- object model ----
    public class Object
    {
        public string name { get => throw null; set => throw null; }
        public static void Destroy(Object obj) => throw null;
        public static void Destroy(Object obj, float t) => throw null;
        public static void DestroyImmediate(Object obj) => throw null;
        public static void DontDestroyOnLoad(Object target) => throw null;
        public static Object Instantiate(Object original) => throw null;
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => throw null;
        public static T FindObjectOfType<T>() where T : Object => throw null;
        // Unity's "destroyed object == null" semantics are relied upon (GameController, LevelController)
        public static bool operator ==(Object x, Object y) => throw null;
        public static bool operator !=(Object x, Object y) => throw null;
    }

    public class Component : Object
    {
        public Transform transform => throw null;
        public GameObject gameObject => throw null;
        public Collider collider => throw null;      // Unity 4 shortcut
        public Rigidbody rigidbody => throw null;    // Unity 4 shortcut
        public Renderer renderer => throw null;      // Unity 4 shortcut
        public T GetComponent<T>() where T : Component => throw null;
        public T GetComponentInChildren<T>() where T : Component => throw null;
        public T[] GetComponentsInChildren<T>() where T : Component => throw null;
    }

    public class Behaviour : Component
    {
        public bool enabled { set => throw null; }
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) => throw null;
        public void StopAllCoroutines() => throw null;
    }

    public sealed class GameObject : Object
    {
        public GameObject(string name) => throw null;
        public GameObject gameObject => throw null;
        public Transform transform => throw null;
        public Collider collider => throw null;      // Unity 4 shortcut
        public Renderer renderer => throw null;      // Unity 4 shortcut
        public string tag => throw null;
        public bool activeSelf => throw null;
        public bool activeInHierarchy => throw null;
        public void SetActive(bool value) => throw null;
        public T AddComponent<T>() where T : Component => throw null;
        public T GetComponent<T>() where T : Component => throw null;
        public T[] GetComponents<T>() where T : Component => throw null;
        public T[] GetComponentsInChildren<T>() where T : Component => throw null;
    }

    public class Transform : Component
    {
        public Vector3 position { get => throw null; set => throw null; }
        public Vector3 localPosition { get => throw null; set => throw null; }
        public Vector3 localScale { get => throw null; set => throw null; }
        public Quaternion rotation => throw null;
        public Quaternion localRotation { set => throw null; }
        public Vector3 right => throw null;
        public Transform parent { get => throw null; set => throw null; }
        public int childCount => throw null;
        public Transform GetChild(int index) => throw null;
        public Transform FindChild(string name) => throw null;   // Unity 4 (later Find)
        public void Rotate(Vector3 eulerAngles) => throw null;
        public void Rotate(float xAngle, float yAngle, float zAngle, Space relativeTo) => throw null;
        public void LookAt(Vector3 worldPosition, Vector3 worldUp) => throw null;
    }

    public enum Space { World, Self }

    // ---- math ----
    public struct Vector2
    {
        public float x, y;
        public float magnitude => throw null;
        public Vector2 normalized => throw null;
        public static Vector2 operator -(Vector2 a, Vector2 b) => throw null;
        public static Vector2 operator *(Vector2 a, float d) => throw null;
        public static Vector2 operator /(Vector2 a, float d) => throw null;
        public static implicit operator Vector2(Vector3 v) => throw null;
        public static implicit operator Vector3(Vector2 v) => throw null;
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) => throw null;
        public Vector3(float x, float y) => throw null;
        public static Vector3 zero => throw null;
        public static Vector3 one => throw null;
        public static Vector3 up => throw null;
        public static Vector3 down => throw null;
        public static Vector3 right => throw null;
        public static Vector3 back => throw null;
        public float magnitude => throw null;
        public Vector3 normalized => throw null;
        public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => throw null;
        public static float Angle(Vector3 from, Vector3 to) => throw null;
        public static Vector3 operator +(Vector3 a, Vector3 b) => throw null;
        public static Vector3 operator -(Vector3 a, Vector3 b) => throw null;
        public static Vector3 operator -(Vector3 a) => throw null;
        public static Vector3 operator *(Vector3 a, float d) => throw null;
        public static Vector3 operator *(float d, Vector3 a) => throw null;
        public static Vector3 operator /(Vector3 a, float d) => throw null;
    }

    public struct Quaternion
    {
        public static Quaternion identity => throw null;
        public Vector3 eulerAngles => throw null;
        public static Quaternion Euler(float x, float y, float z) => throw null;
        public static Vector3 operator *(Quaternion rotation, Vector3 point) => throw null;
    }

    public struct Color
    {
        public float r, g, b;
        public Color(float r, float g, float b) => throw null;
        public Color(float r, float g, float b, float a) => throw null;
        public static Color red => throw null;
        public static Color blue => throw null;
        public static Color white => throw null;
        public static Color Lerp(Color a, Color b, float t) => throw null;
    }

    public struct Bounds
    {
        public Bounds(Vector3 center, Vector3 size) => throw null;
        public Vector3 size => throw null;
        public Vector3 extents => throw null;
        public Vector3 min => throw null;
        public bool Contains(Vector3 point) => throw null;
    }

    public struct Rect
    {
        public float height => throw null;
    }

    public struct Ray
    {
        public Vector3 GetPoint(float distance) => throw null;
    }

    public static class Mathf
    {
        public const float PI = 3.14159274F;
        public static int Abs(int value) => throw null;
        public static float Abs(float f) => throw null;
        public static float Lerp(float a, float b, float t) => throw null;
        public static int RoundToInt(float f) => throw null;
    }

    public static class Random
    {
        public static float Range(float min, float max) => throw null;
        public static int Range(int min, int max) => throw null;
    }

    // ---- runtime / app ----
    public static class Time
    {
        public static float deltaTime => throw null;
        public static float fixedDeltaTime { get => throw null; set => throw null; }
        public static float timeScale { get => throw null; set => throw null; }
        public static float realtimeSinceStartup => throw null;
    }

    public static class Debug
    {
        public static void Log(object message) => throw null;
        public static void LogWarning(object message) => throw null;
        public static void LogError(object message) => throw null;
    }

    public static class Application
    {
        public static string loadedLevelName => throw null;          // Unity 4
        public static void LoadLevel(string name) => throw null;     // Unity 4
        public static NetworkReachability internetReachability => throw null;
        public static int targetFrameRate { set => throw null; }
        public static string persistentDataPath => throw null;
        public static RuntimePlatform platform => throw null;
    }

    public enum NetworkReachability { ReachableViaCarrierDataNetwork = 1, ReachableViaLocalAreaNetwork = 2 }

    public enum RuntimePlatform { OSXEditor, OSXPlayer, WindowsPlayer, OSXWebPlayer, WindowsWebPlayer, WindowsEditor, LinuxPlayer }


    public static class Screen
    {
        public static float dpi => throw null;
        public static int width => throw null;
        public static int height => throw null;
    }



    public static class Resources
    {
        public static T Load<T>(string path) where T : Object => throw null;
        public static T[] LoadAll<T>(string path) where T : Object => throw null;
    }

    // ---- input ----
    public static class Input
    {
        public static bool GetKeyDown(KeyCode key) => throw null;
        public static bool GetMouseButtonDown(int button) => throw null;
        public static bool GetMouseButton(int button) => throw null;
        public static Vector3 mousePosition => throw null;
        public static int touchCount => throw null;
        public static Touch GetTouch(int index) => throw null;
        public static Touch[] touches => throw null;
    }

    public enum KeyCode { Escape = 27 }

    public struct Touch
    {
        public int fingerId => throw null;
        public Vector2 position => throw null;
        public TouchPhase phase => throw null;
    }

    public enum TouchPhase { Began = 0, Ended = 3, Canceled = 4 }

    // ---- rendering / physics / audio ----
    public sealed class Camera : Behaviour
    {
        public static Camera main => throw null;
        public float farClipPlane => throw null;
        public float aspect => throw null;
        public Ray ScreenPointToRay(Vector3 position) => throw null;
    }

    public static class Physics
    {
        public static Vector3 gravity { set => throw null; }
    }

    public sealed class Rigidbody : Component
    {
        public Vector3 position { get => throw null; set => throw null; }
        public bool isKinematic { get => throw null; set => throw null; }
        public float angularDrag => throw null;
        public void AddForce(Vector3 force, ForceMode mode) => throw null;
        public void AddForce(float x, float y, float z, ForceMode mode) => throw null;
        public void AddRelativeForce(Vector3 force, ForceMode mode) => throw null;
        public void AddRelativeForce(float x, float y, float z, ForceMode mode) => throw null;
        public void AddTorque(float x, float y, float z, ForceMode mode) => throw null;
        public void AddRelativeTorque(float x, float y, float z, ForceMode mode) => throw null;
        public void MovePosition(Vector3 position) => throw null;
    }

    public enum ForceMode { Force = 0, Acceleration = 5, Impulse = 1, VelocityChange = 2 }

    public class Collider : Component
    {
        public bool enabled { set => throw null; }
    }

    public class Renderer : Component
    {
        public bool enabled { set => throw null; }
        public Material material { get => throw null; set => throw null; }
        public Material sharedMaterial => throw null;
        public Bounds bounds => throw null;
    }

    public sealed class MeshRenderer : Renderer { }

    public sealed class SpriteRenderer : Renderer
    {
        public Sprite sprite { get => throw null; set => throw null; }
        public Color color { set => throw null; }
    }

    public sealed class Sprite : Object { }

    public class Material : Object
    {
        public Color color { get => throw null; set => throw null; }
        public void SetFloat(string propertyName, float value) => throw null;
    }

    public sealed class ParticleSystem : Component
    {
        public float duration => throw null;
        public float startSpeed { get => throw null; set => throw null; }
        public bool enableEmission { set => throw null; }
        public float playbackSpeed { set => throw null; }
        public void Play() => throw null;
    }

    public sealed class AudioClip : Object { }

    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip { get => throw null; set => throw null; }
        public float volume { set => throw null; }
        public bool loop { set => throw null; }
        public void Play() => throw null;
        public void Stop() => throw null;
        public void Pause() => throw null;
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position) => throw null;
    }

    public sealed class AudioListener : Behaviour { }

    public static class Gizmos
    {
        public static Color color { set => throw null; }
        public static void DrawLine(Vector3 from, Vector3 to) => throw null;
    }

    // ---- coroutines / networking ----
    public sealed class Coroutine { }
    public sealed class WaitForSeconds { public WaitForSeconds(float seconds) => throw null; }



    // ---- enums used by text ----
    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

    // ---- Android bridge ----


}
