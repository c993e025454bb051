// Stand-in for the Unity engine: JsonUtility, implemented with Newtonsoft.Json and a contract
// resolver that follows Unity's serialization rules (fields only, [SerializeField], no
// dictionaries, interfaces, delegates or UnityEngine.Object references).

using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    /// <summary>
    /// Converts objects to and from JSON using their serializable fields.
    /// Safe to call from several threads at once.
    /// </summary>
    public static class JsonUtility
    {
        private static readonly JsonSerializerSettings Settings = CreateSettings(Formatting.None);
        private static readonly JsonSerializerSettings PrettySettings = CreateSettings(Formatting.Indented);

        public static string ToJson(object obj)
        {
            return ToJson(obj, false);
        }

        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null)
            {
                return string.Empty;
            }
            return JsonConvert.SerializeObject(obj, obj.GetType(), prettyPrint ? PrettySettings : Settings);
        }

        public static T FromJson<T>(string json)
        {
            if (string.IsNullOrWhiteSpace(json))
            {
                return default(T);
            }
            return JsonConvert.DeserializeObject<T>(json, Settings);
        }

        /// <summary>
        /// Writes the fields named in the text into an existing object. Fields the text does not
        /// mention keep their values; lists, arrays and nested objects that it names are replaced.
        /// Null or blank text leaves the object unchanged.
        /// </summary>
        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            if (objectToOverwrite == null)
            {
                throw new ArgumentNullException(nameof(objectToOverwrite));
            }
            if (string.IsNullOrWhiteSpace(json))
            {
                return;
            }
            JsonConvert.PopulateObject(json, objectToOverwrite, Settings);
        }

        private static JsonSerializerSettings CreateSettings(Formatting formatting)
        {
            return new JsonSerializerSettings
            {
                ContractResolver = UnityContractResolver.Instance,
                Formatting = formatting,
                ObjectCreationHandling = ObjectCreationHandling.Replace,
                ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
                ConstructorHandling = ConstructorHandling.AllowNonPublicDefaultConstructor,
                MissingMemberHandling = MissingMemberHandling.Ignore,
                TypeNameHandling = TypeNameHandling.None
            };
        }

        /// <summary>
        /// Picks members the way Unity's serializer does. Newtonsoft caches the contracts it
        /// builds (thread-safely), so the reflection below runs once per type.
        /// </summary>
        private sealed class UnityContractResolver : DefaultContractResolver
        {
            public static readonly UnityContractResolver Instance = new UnityContractResolver();

            private UnityContractResolver()
            {
                // Unity ignores ISerializable and [Serializable]-driven field rules of Newtonsoft;
                // the member list comes only from GetSerializableMembers below.
                IgnoreSerializableInterface = true;
                IgnoreSerializableAttribute = true;
                IgnoreIsSpecifiedMembers = true;
                IgnoreShouldSerializeMembers = true;
            }

            protected override List<MemberInfo> GetSerializableMembers(Type objectType)
            {
                List<MemberInfo> members = new List<MemberInfo>();

                // Base classes first, so their fields come before the derived class's fields.
                Stack<Type> chain = new Stack<Type>();
                for (Type t = objectType; t != null && t != typeof(object) && t != typeof(ValueType); t = t.BaseType)
                {
                    chain.Push(t);
                }

                while (chain.Count > 0)
                {
                    Type t = chain.Pop();
                    FieldInfo[] fields = t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
                    foreach (FieldInfo field in fields)
                    {
                        if (IsSerializableField(field))
                        {
                            members.Add(field);
                        }
                    }
                }

                return members;
            }

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                JsonProperty property = base.CreateProperty(member, memberSerialization);

                // Every member that reached here passed Unity's rules; make sure Newtonsoft's
                // own opt-in/visibility checks do not drop it.
                property.Ignored = false;
                property.Readable = true;
                property.Writable = true;
                property.ShouldSerialize = null;
                property.ShouldDeserialize = null;
                property.GetIsSpecified = null;
                property.SetIsSpecified = null;
                return property;
            }

            protected override JsonObjectContract CreateObjectContract(Type objectType)
            {
                JsonObjectContract contract = base.CreateObjectContract(objectType);

                // Create nested objects through their parameterless constructor (any visibility),
                // or, when there is none, without running a constructor at all, as Unity does.
                // Constructors with parameters are never used.
                if (!objectType.IsAbstract && !objectType.IsInterface && !objectType.IsValueType)
                {
                    ConstructorInfo ctor = objectType.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
                    if (ctor != null)
                    {
                        contract.DefaultCreator = () => ctor.Invoke(null);
                    }
                    else
                    {
                        contract.DefaultCreator = () => RuntimeHelpers.GetUninitializedObject(objectType);
                    }
                    contract.DefaultCreatorNonPublic = false;
                    contract.OverrideCreator = null;
                }

                return contract;
            }

            private static bool IsSerializableField(FieldInfo field)
            {
                if (field.IsStatic || field.IsInitOnly || field.IsLiteral)
                {
                    return false;
                }
                if (field.IsDefined(typeof(NonSerializedAttribute), false))
                {
                    return false;
                }
                if (!field.IsPublic && !HasSerializeField(field))
                {
                    return false;
                }
                return IsSerializableType(field.FieldType);
            }

            // Matched by name so it works whether the attribute class is declared as
            // UnityEngine.SerializeField (Unity's name) or UnityEngine.SerializeFieldAttribute.
            private static bool HasSerializeField(FieldInfo field)
            {
                foreach (CustomAttributeData attribute in field.CustomAttributes)
                {
                    string name = attribute.AttributeType.FullName;
                    if (name == "UnityEngine.SerializeField" || name == "UnityEngine.SerializeFieldAttribute")
                    {
                        return true;
                    }
                }
                return false;
            }

            private static bool IsSerializableType(Type type)
            {
                if (IsExcludedType(type))
                {
                    return false;
                }

                // Unity applies the same rules to the elements of arrays and List<T>.
                Type element = null;
                if (type.IsArray)
                {
                    element = type.GetElementType();
                }
                else if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
                {
                    element = type.GetGenericArguments()[0];
                }
                return element == null || !IsExcludedType(element);
            }

            private static bool IsExcludedType(Type type)
            {
                if (type.IsInterface)
                {
                    return true;
                }
                if (typeof(Delegate).IsAssignableFrom(type))
                {
                    return true;
                }
                if (typeof(UnityEngine.Object).IsAssignableFrom(type))
                {
                    return true;
                }
                if (typeof(IDictionary).IsAssignableFrom(type))
                {
                    return true;
                }
                foreach (Type implemented in type.GetInterfaces())
                {
                    if (implemented.IsGenericType)
                    {
                        Type definition = implemented.GetGenericTypeDefinition();
                        if (definition == typeof(IDictionary<,>) || definition == typeof(IReadOnlyDictionary<,>))
                        {
                            return true;
                        }
                    }
                }
                return false;
            }
        }
    }
}
