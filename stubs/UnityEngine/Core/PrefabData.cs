// Stand-in for a prefab's serialized data (the editor writes it, Unity reads it): a bundle file's line describes one
// part of the prefab, "Child/Path" (empty for the root), then "=Full.Type.Name,Other.Type" for its components, then a
// JSON object of serialized values, as JsonUtility.FromJsonOverwrite reads them, for the first component named or, with
// none, for the GameObject itself (tag, active, layer). An object reference is a string: a part's child path, else the
// name of a blank asset (a clip, a sprite, a prefab ...); a blank clip with a length is {"name":"Song","length":4}
// (seconds); a UnityEvent is a list of persistent calls, {"target":"Child/Path","method":"Name"}, each a public method
// with no argument of a component at that path.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;
using UnityEngine.Events;

namespace UnityEngine
{
    public sealed class PrefabData
    {
        public string Path;
        public Type[] Components;
        /// <summary>The JSON object of serialized values, or null.</summary>
        public string Values;

        /// <summary>One line: PATH[=TYPE,TYPE...][ {JSON}].</summary>
        public static PrefabData Parse(string line)
        {
            var brace = line.IndexOf('{');
            var head = (brace < 0 ? line : line.Substring(0, brace)).Split(new[] { '=' }, 2);
            return new PrefabData
            {
                Path = head[0].Trim(),
                Components = head.Length < 2 ? new Type[0] : head[1].Split(',').Select(n => Placeholder.FindType(n.Trim())).Where(t => t != null).ToArray(),
                Values = brace < 0 ? null : line.Substring(brace)
            };
        }

        /// <summary>Writes the values into a component or GameObject of the prefab whose root is given.</summary>
        internal static void Write(string json, Object target, GameObject root)
        {
            var settings = new JsonSerializerSettings { ContractResolver = new SerializedMembers() };
            settings.Converters.Add(new References(root));
            JsonConvert.PopulateObject(json, target, settings);
        }

        // The members the inspector shows: serialized fields, and the engine types' settable properties.
        private sealed class SerializedMembers : DefaultContractResolver
        {
            protected override JsonContract CreateContract(Type objectType)
            {
                return typeof(Object).IsAssignableFrom(objectType) ? CreateObjectContract(objectType) : base.CreateContract(objectType);
            }

            protected override List<MemberInfo> GetSerializableMembers(Type objectType)
            {
                const BindingFlags declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
                var members = new List<MemberInfo>();
                for (var t = objectType; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
                {
                    members.AddRange(t.GetFields(declared).Where(f => !f.IsInitOnly && !f.Name.StartsWith("<") && (f.IsPublic || f.IsDefined(typeof(SerializeField), true))));
                    if (t.Assembly == typeof(Object).Assembly)
                        members.AddRange(t.GetProperties(declared).Where(p => p.GetSetMethod() != null && p.GetIndexParameters().Length == 0));
                }
                return members.GroupBy(m => m.Name).Select(g => g.First()).ToList();
            }

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                var property = base.CreateProperty(member, memberSerialization);
                property.Writable = true;
                return property;
            }
        }

        private sealed class References : JsonConverter
        {
            private readonly GameObject _root;
            public References(GameObject root) { _root = root; }

            public override bool CanWrite { get { return false; } }
            public override bool CanConvert(Type objectType) { return typeof(Object).IsAssignableFrom(objectType) || typeof(UnityEventBase).IsAssignableFrom(objectType); }
            public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer) { throw new NotSupportedException(); }

            public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
            {
                if (reader.TokenType == JsonToken.Null) return null;
                if (typeof(UnityEventBase).IsAssignableFrom(objectType))
                {
                    var unityEvent = (UnityEventBase)(existingValue ?? Activator.CreateInstance(objectType, true));
                    foreach (var call in JArray.Load(reader))
                    {
                        var name = (string)call["method"];
                        Func<Component, MethodInfo> method = c => c.GetType().GetMethod(name, BindingFlags.Public | BindingFlags.Instance, null, Type.EmptyTypes, null);
                        var target = Part((string)call["target"])?.GetComponents<Component>().FirstOrDefault(c => method(c) != null);
                        if (target == null) throw new JsonSerializationException("No component at '" + call["target"] + "' has a public method " + name + "()");
                        unityEvent.AddPersistentCall(target, method(target));
                    }
                    return unityEvent;
                }
                if (reader.TokenType == JsonToken.StartObject && objectType == typeof(AudioClip))
                {
                    var clip = JObject.Load(reader);
                    return AudioClip.Create((string)clip["name"], (int)((float)clip["length"] * 44100), 1, 44100, false);
                }
                var path = (string)reader.Value;
                var found = Part(path);
                if (found != null && objectType == typeof(GameObject)) return found.gameObject;
                if (found != null && typeof(Component).IsAssignableFrom(objectType)) return found.GetComponent(objectType) ?? found.gameObject.AddComponent(objectType);
                return Placeholder.CreateAsset(objectType == typeof(Object) ? typeof(GameObject) : objectType, path);
            }

            private Transform Part(string path) { return path.Length == 0 ? _root.transform : _root.transform.Find(path); }
        }
    }
}
