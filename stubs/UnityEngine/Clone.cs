// Stand-in for the Unity engine: Instantiate (copies a GameObject with its children, components and serialized fields).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Unity throws the same ArgumentException with the same message when asked to instantiate a
    /// null Object.
    /// </summary>
    static class Cloner
    {
        const BindingFlags Fields = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly;

        internal static Object Clone(Object original)
        {
            if ((object)original == null || original.destroyed) throw new ArgumentException("The Object you want to instantiate is null.");
            if (original is ScriptableObject so)
            {
                var copy = (ScriptableObject)Activator.CreateInstance(so.GetType(), true);
                CopyFields(so, copy, new Dictionary<Object, Object>(), typeof(ScriptableObject));
                copy.name = so.name + "(Clone)";
                return copy;
            }
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<Object, Object>();
            GameObject root = Copy(source, map);
            root.name = source.name + "(Clone)";
            foreach (var pair in map.ToList())
                if (pair.Key is Component c && !(c is Transform)) CopyFields(c, pair.Value, map, typeof(Component));
            root.asset = false;
            // A clone of an asset is made active here even when the asset was stored inactive,
            // unlike Unity, where the clone keeps the original's active state.
            if (source.asset) root.SetActive(true);
            Host.Wake(root);
            return original is GameObject ? root : map[original];
        }

        static GameObject Copy(GameObject src, Dictionary<Object, Object> map)
        {
            var go = new GameObject(src.name) { layer = src.layer, asset = src.asset };
            if (!src.activeSelf) go.SetActive(false);
            Transform st = src.transform;
            if (st.GetType() != typeof(Transform)) go.AddComponent(st.GetType());
            Transform t = go.transform;
            map[src] = go; map[st] = t;
            t.localPosition = st.localPosition; t.localRotation = st.localRotation; t.localScale = st.localScale;
            foreach (Component c in src.components.Where(c => !(c is Transform) && !c.destroyed))
            {
                var n = (Component)Activator.CreateInstance(c.GetType(), true);
                n.go = go;
                go.components.Add(n);
                map[c] = n;
            }
            foreach (Transform child in st.children)
            {
                GameObject cg = Copy(child.gameObject, map);
                cg.transform._parent = t;
                t.children.Add(cg.transform);
            }
            return go;
        }

        /// <summary>Engine types copy all their fields; project types copy their serialized fields (deep for lists and serializable classes).</summary>
        static void CopyFields(object from, object to, Dictionary<Object, Object> map, Type stop)
        {
            if (from is Behaviour b) ((Behaviour)to).enabled = b.enabled;
            for (Type t = from.GetType(); t != null && t != stop && t != typeof(Behaviour) && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
            {
                bool engine = t.Assembly == typeof(Object).Assembly;
                foreach (FieldInfo f in t.GetFields(Fields))
                    if (engine && !f.IsInitOnly) f.SetValue(to, f.GetValue(from) is Object a && !map.ContainsKey(a) && (a is Material || a is Mesh) ? a.Copy() : Value(f.GetValue(from), map, 0));
                    else if (!engine && Serialized(f)) f.SetValue(to, Value(f.GetValue(from), map, 0));
            }
        }

        internal static bool Serialized(FieldInfo f)
        {
            return !f.IsStatic && !f.IsInitOnly && !f.IsLiteral && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && !f.IsDefined(typeof(NonSerializedAttribute), false);
        }

        static object Value(object v, Dictionary<Object, Object> map, int depth)
        {
            if (v == null || depth > 8) return v;
            if (v is Object o) return map.TryGetValue(o, out Object m) ? m : o;
            Type t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string || t.IsValueType) return v;
            if (v is Array a)
            {
                Array copy = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) copy.SetValue(Value(a.GetValue(i), map, depth + 1), i);
                return copy;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(t);
                foreach (object e in (IList)v) list.Add(Value(e, map, depth + 1));
                return list;
            }
            if (t.IsDefined(typeof(SerializableAttribute), false) && !(v is Delegate) && t.GetConstructor(Type.EmptyTypes) != null)
            {
                object copy = Activator.CreateInstance(t);
                for (Type bt = t; bt != null && bt != typeof(object); bt = bt.BaseType)
                    foreach (FieldInfo f in bt.GetFields(Fields))
                        if (Serialized(f)) f.SetValue(copy, Value(f.GetValue(v), map, depth + 1));
                return copy;
            }
            // Other references, such as dictionaries, delegates and classes without
            // [Serializable], end up shared by the original and the clone, whereas Unity does not
            // serialize them, so its clone keeps the field's own initial value.
            return v;
        }
    }
}
