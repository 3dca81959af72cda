using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Numerics;
using System.Runtime.Serialization;
using Oyster.Math;

namespace EdbEngine
{
    /// <summary>
    /// Lets a reader's DeSerialize build only the types its Serialize writes into a saved-state
    /// file: the program's own types, and the framework types they are saved with. Any other type
    /// makes Deserialize throw, and the reader's catch reports the file as not read.
    /// </summary>
    internal sealed class SavedStateBinder : SerializationBinder
    {
        /// <summary>
        /// The framework types and generic type definitions a saved state holds: the values and
        /// collections of ApplicationVariables, DBHash and the item model, the comparers the
        /// dictionaries keep (their defaults), the folder item tables (DataTable, saved with its
        /// Version) and the leaf-page keys (IntX, holding a BigInteger).
        /// </summary>
        private static readonly Type[] m_savedTypes =
        {
            typeof(object), typeof(string), typeof(Guid), typeof(Version),
            typeof(Hashtable), typeof(ArrayList), typeof(List<>), typeof(Dictionary<,>),
            typeof(KeyValuePair<,>), typeof(ConcurrentDictionary<,>),
            EqualityComparer<string>.Default.GetType().GetGenericTypeDefinition(),
            EqualityComparer<object>.Default.GetType().GetGenericTypeDefinition(),
            typeof(DataTable), typeof(IntX), typeof(BigInteger)
        };

        /// <summary>
        /// Resolves the type as the formatter would, and returns it only when it is saved.
        /// </summary>
        public override Type BindToType(string assemblyName, string typeName)
        {
            Type type = Type.GetType(typeName + ", " + assemblyName);
            if (type != null && IsSaved(type))
            {
                return type;
            }
            throw new SerializationException("Unexpected type in saved-state file: " + typeName);
        }

        /// <summary>
        /// An array counts by its element type, a generic type by its definition and arguments.
        /// </summary>
        private static bool IsSaved(Type type)
        {
            if (type.IsArray)
            {
                return IsSaved(type.GetElementType());
            }
            if (type.IsGenericType && !type.IsGenericTypeDefinition)
            {
                return IsSaved(type.GetGenericTypeDefinition()) && Array.TrueForAll(type.GetGenericArguments(), IsSaved);
            }
            return type.Assembly == typeof(SavedStateBinder).Assembly || type.IsPrimitive || Array.IndexOf(m_savedTypes, type) >= 0;
        }
    }
}
