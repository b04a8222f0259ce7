// Stand-in for Unity 4's object model: Object, GameObject, Component, Behaviour, MonoBehaviour, Transform,
// coroutines and the attributes the scripts use. The frame loop that drives it is in EngineLoop.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    // ---- attributes ----
    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
    }

    // ---- object model ----
    public class Object
    {
        internal string m_Name = "";
        internal bool destroyed;

        public virtual string name { get => m_Name; set => m_Name = value; }

        public static void Destroy(Object obj) { if (obj != null) EngineLoop.destroyQueue.Add(obj); }
        public static void Destroy(Object obj, float t)
        {
            if (obj != null) EngineLoop.timedDestroys.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
        }
        public static void DestroyImmediate(Object obj) => EngineLoop.DestroyNow(obj);
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null) go.transform.root.gameObject.dontDestroy = true;
        }

        public static Object Instantiate(Object original) => Serial.Instantiate(original, null, Quaternion.identity);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) =>
            Serial.Instantiate(original, position, rotation);

        // Only objects active in the scene, as Unity does.
        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
        public static Object FindObjectOfType(Type type)
        {
            for (int i = 0; i < EngineLoop.objects.Count; i++)
            {
                GameObject go = EngineLoop.objects[i];
                if (go.destroyed || !go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) return go;
                foreach (Component c in go.comps) if (!c.destroyed && type.IsInstanceOfType(c)) return c;
            }
            return null;
        }

        static bool Dead(Object o) => (object)o == null || o.destroyed;
        /// <summary>
        /// Two different destroyed objects compare equal in this stub. Unity compares them by
        /// instance ID, so they differ there.
        /// </summary>
        public static bool operator ==(Object x, Object y) => Dead(x) ? Dead(y) : (object)x == (object)y;
        public static bool operator !=(Object x, Object y) => !(x == y);
        public static implicit operator bool(Object o) => !Dead(o);
        public override bool Equals(object o) => ReferenceEquals(this, o) || (o == null && destroyed);
        public override int GetHashCode() => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
        public override string ToString() => name + " (" + GetType().Name + ")";
        internal object MemberwiseCloneObject() => MemberwiseClone();
    }

    public class Component : Object
    {
        internal GameObject go;

        public override string name { get => go.name; set => go.name = value; }
        public Transform transform => go.transform;
        public GameObject gameObject => go;
        public string tag { get => go.tag; set => go.tag = value; }
        public bool CompareTag(string t) => go.tag == t;
        public Collider collider => go.collider;      // Unity 4 shortcut
        public Rigidbody rigidbody => go.rigidbody;    // Unity 4 shortcut
        public Renderer renderer => go.renderer;      // Unity 4 shortcut
        public T GetComponent<T>() where T : Component => go.GetComponent<T>();
        public Component GetComponent(Type type) => go.GetComponent(type);
        public T[] GetComponents<T>() where T : Component => go.GetComponents<T>();
        public T GetComponentInChildren<T>() where T : Component => go.GetComponentInChildren<T>();
        public T[] GetComponentsInChildren<T>() where T : Component => go.GetComponentsInChildren<T>();
        public T[] GetComponentsInChildren<T>(bool includeInactive) where T : Component => go.GetComponentsInChildren<T>(includeInactive);
        public void SendMessage(string methodName) => go.SendMessage(methodName);
        public void SendMessage(string methodName, object value) => go.SendMessage(methodName, value);
    }

    public class Behaviour : Component
    {
        internal bool m_Enabled = true;

        public bool enabled
        {
            get => m_Enabled;
            set
            {
                if (m_Enabled == value) return;
                m_Enabled = value;
                if (this is MonoBehaviour mb && !destroyed && go.activeInHierarchy && mb.awoken)
                {
                    if (value) { EngineLoop.Send(mb, "OnEnable"); EngineLoop.QueueStart(mb); }
                    else EngineLoop.Send(mb, "OnDisable");
                }
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started, startQueued;
        internal readonly List<Coroutine> coroutines = new List<Coroutine>();

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var co = new Coroutine { routine = routine, owner = this };
            if (destroyed || !go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + go.name + "' is inactive!");
                co.done = true;
                return co;
            }
            coroutines.Add(co);
            EngineLoop.coroutines.Add(co);
            EngineLoop.Advance(co);
            return co;
        }

        public void StopCoroutine(Coroutine co) { if (co != null) co.done = true; }
        public void StopCoroutine(IEnumerator routine)
        {
            foreach (Coroutine co in coroutines) if (co.routine == routine) co.done = true;
        }
        public void StopAllCoroutines()
        {
            foreach (Coroutine co in coroutines) co.done = true;
            coroutines.Clear();
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> comps = new List<Component>();
        internal Transform tr;
        internal bool activeFlag = true, template, dontDestroy;
        string m_Tag = "Untagged";

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, EngineLoop.templateDepth > 0) { }
        internal GameObject(string name, bool template)
        {
            m_Name = name;
            this.template = template;
            tr = new Transform { go = this };
            comps.Add(tr);
            if (!template) EngineLoop.objects.Add(this);
        }

        public static GameObject Find(string name) => EngineLoop.Find(name);

        public GameObject gameObject => this;
        public Transform transform => tr;
        public Collider collider => GetComponent<Collider>();      // Unity 4 shortcut
        public Rigidbody rigidbody => GetComponent<Rigidbody>();   // Unity 4 shortcut
        public Renderer renderer => GetComponent<Renderer>();      // Unity 4 shortcut
        /// <summary>
        /// Any string is accepted as a tag in this stub. Unity throws for a tag that the project
        /// does not define.
        /// </summary>
        public string tag { get => m_Tag; set => m_Tag = value; }
        public bool CompareTag(string t) => m_Tag == t;
        public bool activeSelf => activeFlag;
        public bool activeInHierarchy => !template && !destroyed && ActiveChain;
        // Active ignoring the template flag (a prefab's own hierarchy, for GetComponentsInChildren on prefabs).
        internal bool ActiveChain => activeFlag && (tr.par == null || tr.par.go.ActiveChain);
        public bool active { get => activeInHierarchy; set => SetActive(value); }

        public void SetActive(bool value)
        {
            if (activeFlag == value) return;
            bool was = activeInHierarchy;
            activeFlag = value;
            if (was != activeInHierarchy) EngineLoop.ActivationChanged(this, !was);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            // As in Unity, the bare MonoBehaviour is no script of its own: nothing is added.
            if (type == typeof(MonoBehaviour))
            {
                Debug.LogError("AddComponent: the bare MonoBehaviour can't be added to " + name);
                return null;
            }
            AddRequired(type);
            Component c = AddRaw(type);
            EngineLoop.ComponentAdded(c);
            return c;
        }

        internal Component AddRaw(Type type)
        {
            if (type == typeof(Transform)) return tr;
            var c = (Component)Activator.CreateInstance(type, true);
            c.go = this;
            comps.Add(c);
            return c;
        }

        internal void AddRequired(Type type)
        {
            foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (rc.m_Type0 != null && GetComponent(rc.m_Type0) == null) AddComponent(rc.m_Type0);
        }

        public T GetComponent<T>() where T : Component => (T)GetComponent(typeof(T));
        public Component GetComponent(Type type)
        {
            foreach (Component c in comps) if (!c.destroyed && type.IsInstanceOfType(c)) return c;
            return null;
        }
        public T[] GetComponents<T>() where T : Component => comps.OfType<T>().Where(c => !c.destroyed).ToArray();
        public T GetComponentInChildren<T>() where T : Component => GetComponentsInChildren<T>().FirstOrDefault();
        public T[] GetComponentsInChildren<T>() where T : Component => GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive) where T : Component
        {
            var list = new List<T>();
            Collect(this, includeInactive, list);
            return list.ToArray();
        }
        static void Collect<T>(GameObject g, bool includeInactive, List<T> list) where T : Component
        {
            if (g.destroyed || (!includeInactive && !g.ActiveChain)) return;
            foreach (Component c in g.comps) if (c is T t && !c.destroyed) list.Add(t);
            foreach (Transform child in g.tr.kids.ToArray()) Collect(child.go, includeInactive, list);
        }

        public void SendMessage(string methodName) => EngineLoop.SendMessage(this, methodName, null, false);
        public void SendMessage(string methodName, object value) => EngineLoop.SendMessage(this, methodName, value, true);
    }

    public class Transform : Component, IEnumerable
    {
        internal Vector3 lp, ls = Vector3.one;
        internal Quaternion lr = Quaternion.identity;
        internal Transform par;
        internal readonly List<Transform> kids = new List<Transform>();

        public Vector3 localPosition { get => lp; set => lp = value; }
        public Quaternion localRotation { get => lr; set => lr = value.Normalized(); }
        public Vector3 localScale { get => ls; set => ls = value; }
        /// <summary>
        /// This multiplies the scales axis by axis and ignores rotation. Unity's lossyScale differs
        /// from this once a rotated parent has non-uniform scale, and so does TransformPoint built
        /// on it.
        /// </summary>
        public Vector3 lossyScale => par == null ? ls : Vector3.Scale(par.lossyScale, ls);

        public Vector3 position
        {
            get => par == null ? lp : par.TransformPoint(lp);
            set => lp = par == null ? value : par.InverseTransformPoint(value);
        }
        public Quaternion rotation
        {
            get => par == null ? lr : par.rotation * lr;
            set => lr = (par == null ? value : Quaternion.Inverse(par.rotation) * value).Normalized();
        }
        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        public Vector3 right => rotation * Vector3.right;
        public Vector3 up => rotation * Vector3.up;
        public Vector3 forward => rotation * Vector3.forward;

        public Vector3 TransformPoint(Vector3 p) => position + rotation * Vector3.Scale(lossyScale, p);
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 s = lossyScale, v = Quaternion.Inverse(rotation) * (p - position);
            return new Vector3(Div(v.x, s.x), Div(v.y, s.y), Div(v.z, s.z));
        }
        static float Div(float a, float b) => b == 0 ? 0 : a / b;

        public Transform parent { get => par; set => SetParent(value, true); }
        public Transform root => par == null ? this : par.root;

        public void SetParent(Transform p) => SetParent(p, true);
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == par) return;
            for (Transform t = p; t != null; t = t.par) if (t == this) return;
            bool was = go.activeInHierarchy;
            Vector3 wp = position, sc = lossyScale;
            Quaternion wr = rotation;
            par?.kids.Remove(this);
            par = p;
            p?.kids.Add(this);
            if (worldPositionStays)
            {
                position = wp;
                rotation = wr;
                Vector3 ps = p == null ? Vector3.one : p.lossyScale;
                ls = new Vector3(Div(sc.x, ps.x), Div(sc.y, ps.y), Div(sc.z, ps.z));
            }
            if (was != go.activeInHierarchy) EngineLoop.ActivationChanged(go, !was);
        }

        public int childCount => kids.Count;
        public Transform GetChild(int index) => kids[index];
        public IEnumerator GetEnumerator() => kids.ToArray().GetEnumerator();

        // Unity 4: a name or a path of names ("Body/Mesh").
        public Transform FindChild(string name)
        {
            Transform t = this;
            foreach (string part in name.Split('/'))
            {
                t = t.kids.FirstOrDefault(k => k.go.name == part);
                if (t == null) return null;
            }
            return t;
        }
        public Transform Find(string name) => FindChild(name);

        public void Rotate(Vector3 eulerAngles) => Rotate(eulerAngles.x, eulerAngles.y, eulerAngles.z, Space.Self);
        public void Rotate(Vector3 eulerAngles, Space relativeTo) => Rotate(eulerAngles.x, eulerAngles.y, eulerAngles.z, relativeTo);
        public void Rotate(float xAngle, float yAngle, float zAngle, Space relativeTo)
        {
            Quaternion q = Quaternion.Euler(xAngle, yAngle, zAngle);
            if (relativeTo == Space.Self) localRotation = lr * q;
            else rotation = q * rotation;
        }
        public void LookAt(Vector3 worldPosition) => LookAt(worldPosition, Vector3.up);
        public void LookAt(Vector3 worldPosition, Vector3 worldUp) =>
            rotation = Quaternion.LookRotation(worldPosition - position, worldUp);
    }

    public enum Space { World, Self }

    // ---- coroutines ----
    public sealed class Coroutine
    {
        internal IEnumerator routine;
        internal MonoBehaviour owner;
        internal bool done;
        internal int lastFrame;
        internal object wait;
        internal float waitUntil;
    }

    public sealed class WaitForSeconds
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    // ---- enums used by text ----
    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
}
