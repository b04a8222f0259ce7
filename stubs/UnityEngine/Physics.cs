// Stand-in for Unity 4's camera, physics (plain Euler integration, box triggers), rendering, particle and audio
// components: state holders with the behaviour the scripts rely on. World units are screen pixels.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    // Orthographic pixel camera: world (0,0) is the screen centre.
    public sealed class Camera : Behaviour
    {
        public float farClipPlane = 1000f;

        public static Camera main => EngineLoop.FindMainCamera();
        public float aspect => (float)Screen.width / Screen.height;

        public Ray ScreenPointToRay(Vector3 position)
        {
            Vector3 c = transform.position;
            // The ray starts at the camera position, shifted by the pixel offset from the screen
            // centre, and always points along +z. Camera rotation and projection size are ignored,
            // unlike Unity, which projects through the camera's actual view.
            return new Ray(new Vector3(c.x + position.x - Screen.width / 2f, c.y + position.y - Screen.height / 2f, c.z), Vector3.forward);
        }
    }

    public static class Physics
    {
        public static Vector3 gravity { get; set; } = new Vector3(0, -9.81f, 0);

        // One fixed step: integrate the bodies, then OnTriggerEnter for pairs that began to overlap.
        internal static void Simulate(float dt)
        {
            var colliders = new List<Collider>();
            var triggers = new List<Collider>();
            for (int i = 0, n = EngineLoop.objects.Count; i < n; i++)
            {
                GameObject go = EngineLoop.objects[i];
                if (go.destroyed || !go.activeInHierarchy) continue;
                foreach (Component c in go.comps.ToArray())
                {
                    if (c is Rigidbody rb && !rb.destroyed) rb.Integrate(dt);
                    else if (c is Collider col && col.enabled && !col.destroyed) (col.isTrigger ? triggers : colliders).Add(col);
                }
            }
            // pairs with at least one trigger
            var now = new HashSet<(Collider, Collider)>();
            var entered = new List<(Collider, Collider)>();
            for (int i = 0; i < triggers.Count; i++)
            {
                Bounds tb = triggers[i].bounds;
                for (int j = 0; j < colliders.Count + i; j++)
                {
                    Collider a = triggers[i], b = j < colliders.Count ? colliders[j] : triggers[j - colliders.Count];
                    if (a.go == b.go || !tb.Intersects(b.bounds)) continue;
                    now.Add((a, b));
                    if (!overlaps.Contains((a, b))) entered.Add((a, b));
                }
            }
            overlaps = now;
            // Unlike Unity, neither side needs a Rigidbody for a trigger to fire, and only
            // entering is reported. There is no OnTriggerStay or OnTriggerExit, and solid
            // colliders never block each other.
            foreach (var (a, b) in entered)
            {
                Trigger(a.go, b);
                Trigger(b.go, a);
            }
        }

        static HashSet<(Collider, Collider)> overlaps = new HashSet<(Collider, Collider)>();

        static void Trigger(GameObject go, Collider other)
        {
            if (go.destroyed || !go.activeInHierarchy) return;
            foreach (Component c in go.comps.ToArray())
                if (c is MonoBehaviour mb && mb.awoken && !mb.destroyed) EngineLoop.Send(mb, "OnTriggerEnter", other);
        }

        internal static void Reset() { overlaps.Clear(); gravity = new Vector3(0, -9.81f, 0); }
    }

    public enum ForceMode { Force = 0, Acceleration = 5, Impulse = 1, VelocityChange = 2 }

    public sealed class Rigidbody : Component
    {
        public float mass = 1f, drag = 0f, angularDrag = 0.05f, maxAngularVelocity = 7f;
        public bool useGravity = true, isKinematic;
        public Vector3 velocity, angularVelocity;   // angular velocity in radians per second
        Vector3 force, torque;

        public Vector3 position { get => transform.position; set => transform.position = value; }
        public Quaternion rotation { get => transform.rotation; set => transform.rotation = value; }

        public void MovePosition(Vector3 position) => transform.position = position;

        public void AddForce(Vector3 f, ForceMode mode = ForceMode.Force) => Apply(ref force, ref velocity, f, mode);
        public void AddForce(float x, float y, float z, ForceMode mode = ForceMode.Force) => AddForce(new Vector3(x, y, z), mode);
        public void AddRelativeForce(Vector3 f, ForceMode mode = ForceMode.Force) => AddForce(rotation * f, mode);
        public void AddRelativeForce(float x, float y, float z, ForceMode mode = ForceMode.Force) => AddRelativeForce(new Vector3(x, y, z), mode);
        public void AddTorque(Vector3 t, ForceMode mode = ForceMode.Force) => Apply(ref torque, ref angularVelocity, t, mode);
        public void AddTorque(float x, float y, float z, ForceMode mode = ForceMode.Force) => AddTorque(new Vector3(x, y, z), mode);
        public void AddRelativeTorque(Vector3 t, ForceMode mode = ForceMode.Force) => AddTorque(rotation * t, mode);
        public void AddRelativeTorque(float x, float y, float z, ForceMode mode = ForceMode.Force) => AddRelativeTorque(new Vector3(x, y, z), mode);

        // Force and Acceleration act over the next step; Impulse and VelocityChange change the velocity at once.
        // The inertia of every body is taken as its mass.
        void Apply(ref Vector3 accumulated, ref Vector3 vel, Vector3 v, ForceMode mode)
        {
            if (isKinematic) return;
            switch (mode)
            {
                case ForceMode.Force: accumulated += v; break;
                case ForceMode.Acceleration: accumulated += v * mass; break;
                case ForceMode.Impulse: vel += v / mass; break;
                case ForceMode.VelocityChange: vel += v; break;
            }
        }

        internal void Integrate(float dt)
        {
            // A kinematic body keeps no motion of its own: made dynamic again, it starts from rest.
            if (isKinematic) { force = torque = velocity = angularVelocity = Vector3.zero; return; }
            velocity += (force / mass + (useGravity ? Physics.gravity : Vector3.zero)) * dt;
            velocity *= Mathf.Clamp01(1f - drag * dt);
            angularVelocity += torque / mass * dt;
            angularVelocity *= Mathf.Clamp01(1f - angularDrag * dt);
            if (angularVelocity.magnitude > maxAngularVelocity) angularVelocity = angularVelocity.normalized * maxAngularVelocity;
            force = torque = Vector3.zero;
            transform.position += velocity * dt;
            float w = angularVelocity.magnitude;
            if (w > 0) transform.rotation = Quaternion.AngleAxis(w * dt * Mathf.Rad2Deg, angularVelocity) * transform.rotation;
        }
    }

    // A box of `size` (scaled by the transform) centred on the object.
    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
        public Vector3 size = Vector3.one;
        public Vector3 center;

        public Bounds bounds
        {
            get
            {
                Vector3 s = transform.lossyScale;
                // Only scale and position are applied, so a rotated box keeps its unrotated
                // extents, whereas Unity's bounds enclose the rotated box.
                return new Bounds(transform.TransformPoint(center), new Vector3(Math.Abs(size.x * s.x), Math.Abs(size.y * s.y), Math.Abs(size.z * s.z)));
            }
        }
    }

    public sealed class BoxCollider : Collider { }

    // `size` is the drawn size (set by a builder or a prefab file); bounds scale it by the transform.
    public class Renderer : Component
    {
        public bool enabled = true;
        public Vector3 size;
        [SerializeField] Material m_Material;
        bool ownMaterial;

        // As in Unity, the first read gives this renderer its own copy of the shared material.
        public Material material
        {
            get
            {
                if (!ownMaterial && (object)m_Material != null) m_Material = new Material(m_Material) { name = m_Material.name + " (Instance)" };
                ownMaterial = true;
                return m_Material;
            }
            set { m_Material = value; ownMaterial = true; }
        }
        public Material sharedMaterial { get => m_Material; set => m_Material = value; }
        public Bounds bounds
        {
            get
            {
                Vector3 s = transform.lossyScale;
                return new Bounds(transform.position, new Vector3(Math.Abs(size.x * s.x), Math.Abs(size.y * s.y), Math.Abs(size.z * s.z)));
            }
        }
    }

    public sealed class MeshRenderer : Renderer { }

    public sealed class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public sealed class Sprite : Object { }

    public class Material : Object
    {
        public Color color = Color.white;
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();

        public Material() { }
        public Material(Material source)
        {
            name = source.name;
            color = source.color;
            foreach (var kv in source.floats) floats[kv.Key] = kv.Value;
        }
        public void SetFloat(string propertyName, float value) => floats[propertyName] = value;
    }

    public sealed class ParticleSystem : Component
    {
        public float duration = 1f, startSpeed = 5f, playbackSpeed = 1f;
        public bool enableEmission = true, loop;
        public bool isPlaying { get; private set; }
        /// <summary>
        /// Play only sets the flag. Nothing is emitted, and a non-looping system stays playing
        /// after its duration, unlike in Unity.
        /// </summary>
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }

    public sealed class AudioClip : Object { }

    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool loop;
        public bool isPlaying { get; private set; }
        /// <summary>Clips played with PlayClipAtPoint since the last EngineLoop.Reset.</summary>
        public static readonly List<AudioClip> ClipsPlayedAtPoint = new List<AudioClip>();

        /// <summary>
        /// No sound is produced, and isPlaying stays true until Stop or Pause, even after the clip
        /// would have ended in Unity.
        /// </summary>
        public void Play() => isPlaying = clip != null;
        public void Stop() => isPlaying = false;
        public void Pause() => isPlaying = false;
        /// <summary>
        /// Only records the clip, whereas Unity creates a temporary object that plays it.
        /// </summary>
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position) => ClipsPlayedAtPoint.Add(clip);
    }

    public sealed class AudioListener : Behaviour { }

    // Editor drawing: nothing to draw here.
    public static class Gizmos
    {
        public static Color color { get; set; }
        public static void DrawLine(Vector3 from, Vector3 to) { }
    }
}
