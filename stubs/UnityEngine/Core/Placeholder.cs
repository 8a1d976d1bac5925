// Stand-in for Unity's serialized assets: engine assets are not written, so a prefab, a scene object or a bundle's
// main asset is a blank placeholder carrying the named component, its null serialized fields filled with blank
// children (or blank assets) named after the field (a child of that name already there is used; a project component
// already on the owner or above it is shared), a few levels deep; arrays and lists stay empty.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;

namespace UnityEngine
{
    public static class Placeholder
    {
        public static int Depth = 3;

        /// <summary>A prefab-like asset: not in any scene until instantiated.</summary>
        public static GameObject Create(Type componentType) { return Create(componentType.Name, componentType); }
        public static GameObject Create(string name, params Type[] components)
        {
            var go = new GameObject(name, true);
            foreach (var t in components) Fill(go.AddComponent(t), Depth);
            return go;
        }

        /// <summary>A prefab asset whose children are described first ("Child/Path" with its component types), then every
        /// component's null serialized fields are filled.</summary>
        public static GameObject Create(Type rootType, IEnumerable<KeyValuePair<string, Type[]>> children)
        {
            var go = new GameObject(rootType.Name, true);
            var added = new List<Component> { go.AddComponent(rootType) };
            foreach (var child in children)
            {
                var t = go.transform;
                foreach (var name in child.Key.Split('/'))
                {
                    var next = t.Find(name);
                    if (next == null) { next = new GameObject(name, true).transform; next.SetParent(t, false); }
                    t = next;
                }
                foreach (var type in child.Value)
                    if (t.gameObject.GetComponent(type) == null) added.Add(t.gameObject.AddComponent(type));
            }
            foreach (var c in added) Fill(c, Depth);
            return go;
        }

        /// <summary>A scene object, left inactive so that its scene can inject it before Awake; the caller activates it.</summary>
        public static GameObject CreateInScene(string name, params Type[] components)
        {
            var go = new GameObject(name);
            go.SetActive(false);
            foreach (var t in components) Fill(go.AddComponent(t), Depth);
            return go;
        }

        public static Type FindType(string fullName)
        {
            return AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(fullName)).FirstOrDefault(t => t != null);
        }

        public static Object CreateAsset(Type type, string name)
        {
            if (type == typeof(GameObject)) return new GameObject(name, true);
            if (typeof(Component).IsAssignableFrom(type)) return type.IsAbstract ? null : Create(name, type).GetComponent(type);
            if (type.IsAbstract) return null;
            var asset = (Object)(type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(type, true) : FormatterServices.GetUninitializedObject(type));
            asset.name = name;
            return asset;
        }

        private static bool Serialized(FieldInfo f)
        {
            if (f.IsStatic || f.IsInitOnly || f.IsLiteral || f.IsNotSerialized) return false;
            if (f.GetCustomAttributes(true).Any(a => a.GetType().Name == "InjectAttribute" || a.GetType().Name == "InjectOptionalAttribute")) return false;
            return f.IsPublic || f.IsDefined(typeof(SerializeField), true);
        }

        public static void Fill(object target, int depth)
        {
            if (target == null || depth < 0) return;
            var owner = (target as Component)?.gameObject;
            for (var type = target.GetType(); type != null && type.Assembly != typeof(Placeholder).Assembly; type = type.BaseType)
            {
                foreach (var f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!Serialized(f) || f.GetValue(target) != null) continue;
                    var value = Make(f.FieldType, f.Name, owner, depth);
                    if (value != null) f.SetValue(target, value);
                }
            }
        }

        private static object Make(Type type, string name, GameObject owner, int depth)
        {
            if (type == typeof(string)) return string.Empty;
            if (type.IsArray) return Array.CreateInstance(type.GetElementType(), 0);
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) return Activator.CreateInstance(type);
            if (typeof(Object).IsAssignableFrom(type))
            {
                if (depth == 0 || type.IsAbstract && type != typeof(Object)) return null;
                if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
                {
                    if (owner == null) return null;
                    // A field naming a project component that the owner or one above it carries is that component
                    // (a prefab's parts refer back to each other).
                    if (type.Assembly != typeof(Placeholder).Assembly && owner.GetComponentInParent(type) is Component shared) return shared;
                    var existing = owner.transform.Find(name);
                    var child = existing != null ? existing.gameObject : new GameObject(name, true);
                    if (existing == null) child.transform.SetParent(owner.transform, false);
                    if (type == typeof(GameObject)) return child;
                    if (typeof(Transform).IsAssignableFrom(type)) return child.transform;
                    if (existing != null && child.GetComponent(type) != null) return child.GetComponent(type);
                    var c = child.AddComponent(type);
                    Fill(c, depth - 1);
                    return c;
                }
                return CreateAsset(type == typeof(Object) ? typeof(GameObject) : type, name);
            }
            if (type.IsClass && !type.IsAbstract && type.IsSerializable && !typeof(Delegate).IsAssignableFrom(type)
                && type.GetConstructor(Type.EmptyTypes) != null && !typeof(IDictionary).IsAssignableFrom(type))
            {
                var value = Activator.CreateInstance(type);
                if (depth > 0) FillPlain(value, owner, depth - 1);
                return value;
            }
            return null;
        }

        private static void FillPlain(object value, GameObject owner, int depth)
        {
            foreach (var f in value.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                if (!Serialized(f) || f.GetValue(value) != null) continue;
                var v = Make(f.FieldType, f.Name, owner, depth);
                if (v != null) f.SetValue(value, v);
            }
        }
    }
}
