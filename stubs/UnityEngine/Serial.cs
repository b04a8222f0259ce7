// Stand-in for Unity 4's serialization side: which fields are serialized, Instantiate's deep copy of a hierarchy
// (references inside it remapped to the copy), and the placeholder fill for references nothing has set.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class Serial
    {
        const int FillDepth = 3;
        static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();
        static readonly object Skip = new object();

        // Serialized fields as Unity sees them: public or [SerializeField], not static/const/readonly/[NonSerialized],
        // no delegates; the engine's own base classes hold no serialized state.
        internal static FieldInfo[] Fields(Type type)
        {
            if (fieldCache.TryGetValue(type, out FieldInfo[] cached)) return cached;
            var list = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(object) && t != typeof(Object) && t != typeof(Component)
                 && t != typeof(Behaviour) && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsInitOnly && !f.IsLiteral && !f.IsDefined(typeof(NonSerializedAttribute), false) && (f.IsPublic || f.IsDefined(typeof(SerializeField), false))
                        && !typeof(Delegate).IsAssignableFrom(f.FieldType))
                        list.Add(f);
            return fieldCache[type] = list.ToArray();
        }

        // A [Serializable] class of the game (not a collection of the base library).
        internal static bool IsDataClass(Type t) =>
            t.IsClass && !t.IsArray && !typeof(Object).IsAssignableFrom(t) && t.IsDefined(typeof(SerializableAttribute), false)
            && !(t.Namespace ?? "").StartsWith("System");

        internal static bool IsList(Type t) => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);

        internal static object New(Type t) =>
            t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(t, true)
                : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);

        // ---- Instantiate ----
        internal static Object Instantiate(Object original, Vector3? position, Quaternion rotation)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            if (!(original is GameObject) && !(original is Component))
            {
                // The copy is shallow, so lists and data classes stay shared with the original.
                // Unity's Instantiate of an asset copies its serialized fields deeply.
                var copy = (Object)original.MemberwiseCloneObject();
                copy.name = original.name + "(Clone)";
                return copy;
            }
            GameObject src = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            var pairs = new List<KeyValuePair<Component, Component>>();
            EngineLoop.BeginDefer();
            try
            {
                GameObject root = CloneTree(src, null, map, pairs);
                root.name = src.name + "(Clone)";
                root.tr.lp = position ?? src.tr.position;
                root.tr.lr = position.HasValue ? rotation : src.tr.rotation;
                foreach (var p in pairs)
                {
                    foreach (FieldInfo f in Fields(p.Key.GetType()))
                    {
                        object v = Copy(f.GetValue(p.Key), map, 0);
                        if (v != Skip) f.SetValue(p.Value, v);
                    }
                    if (p.Value is MonoBehaviour mb) EngineLoop.Defer(mb);
                }
                return map[original];
            }
            finally { EngineLoop.EndDefer(); }
        }

        static GameObject CloneTree(GameObject src, GameObject parent, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            var g = new GameObject(src.name, false) { activeFlag = src.activeFlag, tag = src.tag };
            map[src] = g;
            map[src.tr] = g.tr;
            g.tr.lp = src.tr.lp; g.tr.lr = src.tr.lr; g.tr.ls = src.tr.ls;
            if (parent != null) { g.tr.par = parent.tr; parent.tr.kids.Add(g.tr); }
            foreach (Component c in src.comps)
            {
                if (c is Transform || c.destroyed) continue;
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.go = g;
                if (c is Behaviour b) ((Behaviour)copy).m_Enabled = b.m_Enabled;
                g.comps.Add(copy);
                map[c] = copy;
                pairs.Add(new KeyValuePair<Component, Component>(c, copy));
            }
            foreach (Transform child in src.tr.kids) CloneTree(child.go, g, map, pairs);
            return g;
        }

        // Deep copy of a serialized value; Skip for what Unity does not serialize (the copy keeps its own).
        static object Copy(object v, Dictionary<Object, Object> map, int depth)
        {
            if (v == null) return null;
            if (v is Object o) return map.TryGetValue(o, out Object m) ? m : o;
            Type t = v.GetType();
            if (t.IsValueType || v is string) return v;
            if (depth > 10) return Skip;
            if (v is Array a)
            {
                Array r = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) { object e = Copy(a.GetValue(i), map, depth + 1); if (e != Skip) r.SetValue(e, i); }
                return r;
            }
            if (IsList(t))
            {
                var r = (IList)Activator.CreateInstance(t);
                foreach (object e in (IList)v) { object x = Copy(e, map, depth + 1); r.Add(x == Skip ? null : x); }
                return r;
            }
            if (IsDataClass(t))
            {
                object r = New(t);
                foreach (FieldInfo f in Fields(t)) { object x = Copy(f.GetValue(v), map, depth + 1); if (x != Skip) f.SetValue(r, x); }
                return r;
            }
            return Skip;
        }

        // ---- placeholder fill ----
        internal static void Fill(GameObject root)
        {
            EngineLoop.BeginDefer();
            try { FillObject(root, 0, new HashSet<object>(ReferenceEqualityComparer.Instance)); }
            finally { EngineLoop.EndDefer(); }
        }

        static void FillObject(GameObject go, int depth, HashSet<object> seen)
        {
            if (!seen.Add(go)) return;
            foreach (Component c in go.comps.ToArray()) FillFields(c, go, depth, seen, 0);
            foreach (Transform child in go.tr.kids.ToArray()) FillObject(child.go, depth, seen);
        }

        static void FillFields(object target, GameObject owner, int depth, HashSet<object> seen, int nest)
        {
            if (nest > 6 || (!(target is Component) && !seen.Add(target))) return;
            foreach (FieldInfo f in Fields(target.GetType()))
            {
                object v = f.GetValue(target);
                if (v == null)
                {
                    object made = Placeholder(f.FieldType, f.Name, owner, depth, seen, nest);
                    if (made != null) f.SetValue(target, made);
                }
                else FillInside(v, f.Name, owner, depth, seen, nest);
            }
        }

        static void FillInside(object v, string name, GameObject owner, int depth, HashSet<object> seen, int nest)
        {
            if (v is Array a && !(v is Object))
            {
                for (int i = 0; i < a.Length; i++)
                {
                    object e = a.GetValue(i);
                    if (e == null) { object made = Placeholder(a.GetType().GetElementType(), name + "[" + i + "]", owner, depth, seen, nest); if (made != null) a.SetValue(made, i); }
                    else FillInside(e, name, owner, depth, seen, nest + 1);
                }
            }
            else if (v is IList l && IsList(v.GetType()))
            {
                Type et = v.GetType().GetGenericArguments()[0];
                for (int i = 0; i < l.Count; i++)
                {
                    if (l[i] == null) { object made = Placeholder(et, name + "[" + i + "]", owner, depth, seen, nest); if (made != null) l[i] = made; }
                    else FillInside(l[i], name, owner, depth, seen, nest + 1);
                }
            }
            else if (IsDataClass(v.GetType())) FillFields(v, owner, depth, seen, nest + 1);
        }

        static object Placeholder(Type t, string name, GameObject owner, int depth, HashSet<object> seen, int nest)
        {
            if (t == typeof(string)) return "";
            if (t.IsArray) return Array.CreateInstance(t.GetElementType(), 0);
            if (IsList(t)) return Activator.CreateInstance(t);
            // Unity leaves an unset GameObject or Component reference null. This stub instead
            // makes a child object under the owner to fill it, going FillDepth levels deep at
            // most.
            if (t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t))
            {
                if (depth >= FillDepth || t.IsAbstract) return null;
                var child = new GameObject(name, owner.template);
                child.tr.par = owner.tr;
                owner.tr.kids.Add(child.tr);
                if (t == typeof(GameObject)) return child;
                Component c = child.AddComponent(t);
                FillObject(child, depth + 1, seen);
                return c;
            }
            // Unity leaves an unset asset reference null. This stub makes a new instance named
            // after the field.
            if (typeof(Object).IsAssignableFrom(t))
            {
                if (t.IsAbstract || t == typeof(Object)) return null;
                var asset = (Object)New(t);
                asset.name = name;
                return asset;
            }
            if (IsDataClass(t))
            {
                object r = New(t);
                FillFields(r, owner, depth, seen, nest + 1);
                return r;
            }
            return null;
        }
    }
}
