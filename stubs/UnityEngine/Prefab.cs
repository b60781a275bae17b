// Stand-in for Unity's prefab assets and Instantiate. A prefab is a text file Resources/<path>.prefab, one line a node:
//   path  Component Component...  member=value  member=value...
// fields apart by two spaces or a tab. A value is a node path (object fields, comma-separated for lists), a literal
// (text, number, bool, "x,y[,z]" vectors and "r,g,b,a" colours, enum names, sprite/texture/font names that load as
// blank placeholders), active=false, or persistent calls "path:Component.Method[(argument)]", comma-separated.
// A member names a field or property of the node's components or of its RectTransform ("Component.member" to choose).
// Instantiate copies a hierarchy, its serialized fields and persistent calls, and points references inside it at the copy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine.Events;

namespace UnityEngine
{
    internal static class Prefab
    {
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();

        internal static GameObject Load(string file)
        {
            var nodes = new Dictionary<string, GameObject>();
            var members = new List<KeyValuePair<GameObject, string>>();
            GameObject root = null;
            foreach (string raw in File.ReadAllLines(file))
            {
                string line = raw.Trim();
                if (line.Length == 0 || line.StartsWith("#")) continue;
                string[] fields = Regex.Split(line, @"\s{2,}|\t");
                GameObject go = Node(fields[0], nodes, ref root);
                int i = 1;
                if (fields.Length > 1 && !fields[1].Contains("="))
                    foreach (string type in fields[i++].Split(' '))
                        go.AddComponent(TypeOf(type));
                for (; i < fields.Length; i++)
                    members.Add(new KeyValuePair<GameObject, string>(go, fields[i]));
            }
            foreach (var m in members)
                Assign(m.Key, m.Value, nodes);
            return root;
        }

        static GameObject Node(string path, Dictionary<string, GameObject> nodes, ref GameObject root)
        {
            GameObject go;
            if (nodes.TryGetValue(path, out go)) return go;
            int cut = path.LastIndexOf('/');
            go = new GameObject(path.Substring(cut + 1), true);
            if (cut < 0) root = go;
            else go.transform.SetParent(Node(path.Substring(0, cut), nodes, ref root).transform, false);
            return nodes[path] = go;
        }

        static Type TypeOf(string name)
        {
            Type t;
            if (!types.TryGetValue(name, out t))
                types[name] = t = AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => a.GetTypes())
                    .First(x => x.Name == name && typeof(Component).IsAssignableFrom(x));
            return t;
        }

        static void Assign(GameObject go, string member, Dictionary<string, GameObject> nodes)
        {
            int eq = member.IndexOf('=');
            string name = member.Substring(0, eq), value = member.Substring(eq + 1), component = null;
            if (name == "active") { go.m_Active = bool.Parse(value); return; }
            if (name.Contains(".")) { component = name.Split('.')[0]; name = name.Split('.')[1]; }
            foreach (Component c in go.components.Skip(1).Concat(new Component[] { go.transform }))
            {
                if (component != null && c.GetType().Name != component) continue;
                FieldInfo f = Field(c.GetType(), name);
                PropertyInfo p = f == null ? c.GetType().GetProperty(name) : null;
                if (f != null) { f.SetValue(c, Parse(value, f.FieldType, nodes)); return; }
                if (p != null && p.CanWrite) { p.SetValue(c, Parse(value, p.PropertyType, nodes), null); return; }
            }
            throw new ArgumentException("prefab: no member " + name + " on " + go.name);
        }

        static FieldInfo Field(Type type, string name)
        {
            for (Type t = type; t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(name, Fields);
                if (f != null) return f;
            }
            return null;
        }

        static object Parse(string value, Type type, Dictionary<string, GameObject> nodes)
        {
            type = Nullable.GetUnderlyingType(type) ?? type;
            if (type == typeof(string)) return value.Replace("\\n", "\n");
            if (type.IsEnum) return Enum.Parse(type, value);
            if (type.IsPrimitive) return Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
            float[] n = type.IsValueType ? value.Split(',').Select(x => float.Parse(x, CultureInfo.InvariantCulture)).ToArray() : null;
            if (type == typeof(Vector2)) return new Vector2(n[0], n[1]);
            if (type == typeof(Vector3)) return new Vector3(n[0], n[1], n.Length > 2 ? n[2] : 0);
            if (type == typeof(Color)) return new Color(n[0], n[1], n[2], n.Length > 3 ? n[3] : 1);
            // Each reference builds a new blank 100 by 100 placeholder and never reads the art
            // file, so two fields naming the same sprite get different objects; in Unity a prefab
            // refers to the one real asset.
            if (type == typeof(Sprite) || type == typeof(Texture) || type == typeof(Texture2D) || type == typeof(Font))
                return Resources.Placeholder(type, value);
            if (typeof(UnityEventBase).IsAssignableFrom(type))
            {
                var ev = (UnityEventBase)Activator.CreateInstance(type);
                foreach (string call in value.Split(','))
                {
                    Match m = Regex.Match(call.Trim(), @"^(.+):(\w+)\.(\w+)(?:\((.*)\))?$");
                    GameObject target = nodes[m.Groups[1].Value];
                    Object obj = m.Groups[2].Value == "GameObject" ? (Object)target : target.GetComponent(TypeOf(m.Groups[2].Value));
                    ev.AddPersistentListener(obj, m.Groups[3].Value, m.Groups[4].Success ? m.Groups[4].Value : null);
                }
                return ev;
            }
            if (type.IsArray || typeof(IList).IsAssignableFrom(type))
            {
                Type element = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
                object[] items = value.Split(',').Select(x => Parse(x.Trim(), element, nodes)).ToArray();
                var list = type.IsArray ? Array.CreateInstance(element, items.Length) : (IList)Activator.CreateInstance(type);
                for (int i = 0; i < items.Length; i++)
                    if (type.IsArray) list[i] = items[i]; else list.Add(items[i]);
                return list;
            }
            GameObject node = nodes[value];
            if (type == typeof(GameObject)) return node;
            return node.GetComponent(type);
        }

        internal static Object Clone(Object original)
        {
            // Only a GameObject or a component can be cloned: any other Object, such as a texture,
            // fails this cast and throws, while Unity's Instantiate copies any Object.
            GameObject src = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<Object, Object>();
            GameObject copy = CopyTree(src, null, map);
            foreach (var pair in map.Where(p => p.Key is Component && !(p.Key is Transform)).ToArray())
                CopyFields((Component)pair.Key, (Component)pair.Value, map);
            copy.name = src.name + "(Clone)";
            foreach (Object o in map.Values.OfType<GameObject>())
                ((GameObject)o).isAsset = false;
            Player.roots.Add(copy);
            Player.Activate(copy);
            return map[original];
        }

        static GameObject CopyTree(GameObject src, Transform parent, Dictionary<Object, Object> map)
        {
            var go = new GameObject(src.name, true) { m_Active = src.m_Active };
            RectTransform from = src.m_Transform, to = go.m_Transform;
            if (parent != null) to.SetParent(parent, false);
            to.localPosition = from.localPosition; to.localScale = from.localScale; to.localEulerAngles = from.localEulerAngles;
            to.sizeDelta = from.sizeDelta; to.anchorMin = from.anchorMin; to.anchorMax = from.anchorMax; to.pivot = from.pivot;
            map[src] = go;
            map[from] = to;
            foreach (Component c in src.components.Skip(1).Where(c => !c.destroyed))
            {
                var nc = (Component)Activator.CreateInstance(c.GetType(), true);
                nc.m_GameObject = go;
                go.components.Add(nc);
                map[c] = nc;
            }
            foreach (Transform child in from.m_Children.Where(c => !c.destroyed))
                CopyTree(child.gameObject, to, map);
            return go;
        }

        static void CopyFields(Component src, Component dst, Dictionary<Object, Object> map)
        {
            if (src is Behaviour) ((Behaviour)dst).enabled = ((Behaviour)src).enabled;
            for (Type t = src.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(Fields))
                    if (!f.IsNotSerialized && !f.IsInitOnly && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && Serialized(f.FieldType))
                        f.SetValue(dst, Remap(f.GetValue(src), map));
        }

        static bool Serialized(Type t)
        {
            if (t.IsArray) return Serialized(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serialized(t.GetGenericArguments()[0]);
            return t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || typeof(UnityEventBase).IsAssignableFrom(t)
                || (t.IsSerializable && !typeof(Delegate).IsAssignableFrom(t));
        }

        internal static object Remap(object v, Dictionary<Object, Object> map)
        {
            Object o = v as Object;
            if ((object)o != null) { Object r; return map.TryGetValue(o, out r) ? r : o; }
            var ev = v as UnityEventBase;
            if (ev != null) return ev.Copy(map);
            var a = v as Array;
            if (a != null)
            {
                var copy = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) copy.SetValue(Remap(a.GetValue(i), map), i);
                return copy;
            }
            var list = v as IList;
            if (list != null && v.GetType().IsGenericType)
            {
                var copy = (IList)Activator.CreateInstance(v.GetType());
                foreach (object item in list) copy.Add(Remap(item, map));
                return copy;
            }
            return v;
        }
    }
}
