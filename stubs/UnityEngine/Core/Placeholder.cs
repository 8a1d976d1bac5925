// Stand-in for Unity's serialized assets: engine assets are not written, so a prefab, a scene object or a bundle's
// main asset is a blank placeholder carrying the named component, its null serialized fields filled with blank
// children (or blank assets) named after the field (a child of that name already there is used; a project component
// already on the owner or above it is shared), a few levels deep; arrays and lists stay empty. A field that the
// project's code hands to Object.Instantiate is a prefab: a blank asset outside the scene, not a child.
// A bundle's further lines describe the prefab's parts and their serialized values (PrefabData).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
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

        /// <summary>A prefab asset whose parts are described first (PrefabData), then every component's null serialized
        /// fields are filled.</summary>
        public static GameObject Create(Type rootType, IEnumerable<PrefabData> parts)
        {
            var go = new GameObject(rootType.Name, true);
            go.AddComponent(rootType);
            var valued = new List<KeyValuePair<Object, string>>();
            foreach (var part in parts)
            {
                var t = go.transform;
                foreach (var name in part.Path.Length == 0 ? new string[0] : part.Path.Split('/'))
                {
                    var next = t.Find(name);
                    if (next == null) { next = new GameObject(name, true).transform; next.SetParent(t, false); }
                    t = next;
                }
                foreach (var type in part.Components)
                    if (t.gameObject.GetComponent(type) == null) t.gameObject.AddComponent(type);
                if (part.Values != null)
                    valued.Add(new KeyValuePair<Object, string>(part.Components.Length == 0 ? (Object)t.gameObject : t.gameObject.GetComponent(part.Components[0]), part.Values));
            }
            foreach (var v in valued) PrefabData.Write(v.Value, v.Key, go);
            foreach (var c in go.GetComponentsInChildren<Component>(true)) Fill(c, Depth);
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
                    var value = Make(f, owner, depth);
                    if (value != null) f.SetValue(target, value);
                }
            }
        }

        private static object Make(FieldInfo field, GameObject owner, int depth)
        {
            var type = field.FieldType;
            var name = field.Name;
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
                    if (existing == null && Instantiated(field)) return CreateAsset(type, name);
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
                var v = Make(f, owner, depth);
                if (v != null) f.SetValue(value, v);
            }
        }

        // ----- prefab fields: those whose value the code of their assembly passes to Object.Instantiate -----
        private static readonly Dictionary<Assembly, HashSet<FieldInfo>> _instantiated = new Dictionary<Assembly, HashSet<FieldInfo>>();
        private static readonly Dictionary<short, OpCode> _opCodes = typeof(OpCodes).GetFields(BindingFlags.Public | BindingFlags.Static)
            .Select(f => (OpCode)f.GetValue(null)).ToDictionary(o => o.Value);

        private static bool Instantiated(FieldInfo field)
        {
            var assembly = field.DeclaringType.Assembly;
            if (!_instantiated.TryGetValue(assembly, out var fields)) _instantiated[assembly] = fields = ScanInstantiated(assembly);
            return fields.Contains(field);
        }

        // Reads the IL of every method: the first UnityEngine.Object field loaded in a statement that calls Instantiate
        // is its first argument, the prefab.
        private static HashSet<FieldInfo> ScanInstantiated(Assembly assembly)
        {
            var found = new HashSet<FieldInfo>();
            const BindingFlags all = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            foreach (var type in assembly.GetTypes())
            {
                foreach (var method in type.GetMethods(all).Cast<MethodBase>().Concat(type.GetConstructors(all)))
                {
                    var il = method.GetMethodBody()?.GetILAsByteArray();
                    if (il == null) continue;
                    var typeArgs = type.IsGenericType ? type.GetGenericArguments() : null;
                    var methodArgs = method.IsGenericMethod ? method.GetGenericArguments() : null;
                    FieldInfo first = null;
                    for (int i = 0; i < il.Length;)
                    {
                        var code = _opCodes[il[i] == 0xFE ? unchecked((short)(0xFE00 | il[i + 1])) : il[i]];
                        i += code.Size;
                        int token = il.Length >= i + 4 ? BitConverter.ToInt32(il, i) : 0;
                        i += OperandSize(code.OperandType, il, i);
                        if (code.OperandType == OperandType.InlineField && code != OpCodes.Stfld && code != OpCodes.Stsfld)
                        {
                            var f = Resolve(() => method.Module.ResolveField(token, typeArgs, methodArgs));
                            if (first == null && f != null && !f.Name.StartsWith("<") && typeof(Object).IsAssignableFrom(f.FieldType)) first = f;
                        }
                        else if (code.OperandType == OperandType.InlineMethod)
                        {
                            var called = Resolve(() => method.Module.ResolveMethod(token, typeArgs, methodArgs));
                            if (called != null && called.Name == "Instantiate" && called.DeclaringType == typeof(Object))
                            {
                                if (first != null) found.Add(first);
                                first = null;
                            }
                            else if (called is MethodInfo m && m.ReturnType == typeof(void)) first = null;
                        }
                        else if (code.StackBehaviourPush == StackBehaviour.Push0) first = null;
                    }
                }
            }
            return found;
        }

        private static T Resolve<T>(Func<T> resolve) where T : class
        {
            try { return resolve(); } catch (Exception) { return null; }
        }

        private static int OperandSize(OperandType type, byte[] il, int at)
        {
            switch (type)
            {
                case OperandType.InlineNone: return 0;
                case OperandType.ShortInlineBrTarget: case OperandType.ShortInlineI: case OperandType.ShortInlineVar: return 1;
                case OperandType.InlineVar: return 2;
                case OperandType.InlineI8: case OperandType.InlineR: return 8;
                case OperandType.InlineSwitch: return 4 + 4 * BitConverter.ToInt32(il, at);
                default: return 4;
            }
        }
    }
}
