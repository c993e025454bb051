// Stand-in for the Unity engine: JsonUtility, handed on to Newtonsoft.Json with a contract resolver
// that follows the engine's serialization rules (the fields Engine.Serialized takes, less references
// to engine objects).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    /// <summary>
    /// Safe to call from several threads at once.
    /// </summary>
    public static class JsonUtility
    {
        static readonly JsonSerializerSettings settings = Settings(Formatting.None);
        static readonly JsonSerializerSettings prettySettings = Settings(Formatting.Indented);

        public static string ToJson(object obj)
        {
            return ToJson(obj, false);
        }

        public static string ToJson(object obj, bool prettyPrint)
        {
            return obj == null ? "" : JsonConvert.SerializeObject(obj, obj.GetType(), prettyPrint ? prettySettings : settings);
        }

        /// <summary>
        /// Fields the text does not name keep their values; lists, arrays and nested objects it
        /// names are replaced. Empty text changes nothing.
        /// </summary>
        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            if (!string.IsNullOrWhiteSpace(json))
                JsonConvert.PopulateObject(json, objectToOverwrite, settings);
        }

        static JsonSerializerSettings Settings(Formatting formatting)
        {
            return new JsonSerializerSettings
            {
                ContractResolver = new UnityContractResolver(),
                Formatting = formatting,
                ObjectCreationHandling = ObjectCreationHandling.Replace,
                ReferenceLoopHandling = ReferenceLoopHandling.Ignore
            };
        }

        class UnityContractResolver : DefaultContractResolver
        {
            public UnityContractResolver()
            {
                IgnoreSerializableInterface = true;
                IgnoreSerializableAttribute = true;
            }

            protected override List<MemberInfo> GetSerializableMembers(Type objectType)
            {
                List<MemberInfo> members = new List<MemberInfo>();
                for (Type t = objectType; t != null && t != typeof(object) && t != typeof(ValueType); t = t.BaseType)
                    members.InsertRange(0, t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .Where(f => Engine.Serialized(f) && !typeof(Object).IsAssignableFrom(f.FieldType)));
                return members;
            }

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                JsonProperty property = base.CreateProperty(member, memberSerialization);
                property.Ignored = false;
                property.Readable = true;
                property.Writable = true;
                return property;
            }

            /// <summary>
            /// Nested objects are made by their parameterless constructor of any visibility, or,
            /// without one, with no constructor run, as the engine does.
            /// </summary>
            protected override JsonObjectContract CreateObjectContract(Type objectType)
            {
                JsonObjectContract contract = base.CreateObjectContract(objectType);
                if (!objectType.IsAbstract && !objectType.IsValueType)
                {
                    ConstructorInfo constructor = objectType.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
                    contract.DefaultCreator = constructor != null ? () => constructor.Invoke(null) : () => RuntimeHelpers.GetUninitializedObject(objectType);
                    contract.DefaultCreatorNonPublic = false;
                }
                return contract;
            }
        }
    }
}
