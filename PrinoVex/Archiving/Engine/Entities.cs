/*
 * Holds the building blocks for describing database queries. A Filter pairs a column name with a
 * comparison Operator and a value. Each Operator member carries its SQL symbol in a Description
 * attribute, which MessageClass_DAL.GetEnumDescription reads back. Nested constant classes list
 * database column type keywords and .NET type names. ParamProperties bundles query text with
 * parameter names and values.
 */
using System;
using System.Collections.Generic;
using Mono.Data.Sqlite;

using System.Data.OleDb;
using System.Data.SqlClient;
using System.ComponentModel;
using System.Data.OracleClient;
using log4net;

namespace PrinoVex.Archiving.Engine
{
    #region Comparison Helpers
    /// <summary>
    /// Holds a value related to a column
    /// </summary>
    public struct Filter
    {
        /// <summary>
        /// Public mutable fields of a struct, so each copy of a Filter can be changed on its own.
        /// </summary>
        public string FieldName;
        public Operator Operator;
        public object Value;

        /// <summary>
        /// Creates a new Filter object
        /// </summary>
        /// <param name="p_FieldName">Name of the column</param>
        /// <param name="p_Operator">Relationship with value</param>
        /// <param name="p_Value">Value of the column</param>
        public Filter(string p_FieldName, Operator p_Operator, object p_Value)
        {
            FieldName = p_FieldName;
            Operator = p_Operator;
            Value = p_Value;
        }

        /// <summary>
        /// Creates a new filter object using a replacement operator
        /// </summary>
        /// <param name="p_FieldName">Name of the column</param>
        /// <param name="p_Value">Value of the column</param>
        public Filter(string p_FieldName, object p_Value)
        {
            FieldName = p_FieldName;
            Value = p_Value;
            Operator = Operator.EQUALTO;        //Default to an equal to comparison against the supplied variable
        }
    }
    #endregion

    #region Enums

    /// <summary>
    /// Each Description holds the SQL text for the comparison, so GreaterThanEqualTo is turned into
    /// "&gt;=" by GetEnumDescription.
    /// </summary>
    public enum Operator
    {
        [Description("=")]
        EQUALTO,
        [Description("LIKE")]
        LIKE,
        [Description(">")]
        GREATERTHAN,
        [Description("<")]
        LESSTHAN,
        [Description("<>")]
        NOTEQUALTO,
        [Description(">=")]
        GREATERTHANEQUALTO,
        [Description("<=")]
        LESSTHANEQUALTO
    }

    public enum Like_Placeholder
    {
        NONE,
        START,
        END,
        BOTH
    }
    public enum Logical_Operator
    {
        AND,
        OR
    }

    #endregion

    #region MessageClass

    internal class MessageClass_DAL
    {
        /// <summary>
        /// Uses reflection to find the enum field named by value.ToString() and returns its first
        /// DescriptionAttribute text. The value must be a single declared member, since any other
        /// value gives no field and GetField returns null.
        /// </summary>
        public static string GetEnumDescription(Enum value)
        {
            DescriptionAttribute[] attributes = (DescriptionAttribute[])value.GetType().GetField(value.ToString()).GetCustomAttributes(typeof(DescriptionAttribute), false);
            // Members without a Description fall back to their own name, so Like_Placeholder.START
            // gives "START".
            if (attributes != null && attributes.Length > 0)
                return attributes[0].Description;
            else
                return value.ToString();
        }
        #region Variables and Properties
        #region Archived Data Related Events

        /// <summary>
        /// Keywords for declaring column types; str_Primary is a key constraint rather than a type.
        /// </summary>
        internal static class DB_ColTypes
        {
            internal const string str_Text = "TEXT";
            internal const string str_Integer = "INTEGER";
            internal const string str_Real = "REAL";
            internal const string str_Boolean = "BOOLEAN";
            internal const string str_Primary = "PRIMARY KEY";
            internal const string str_TimeStamp = "TIMESTAMP";
            internal const string str_BLOB = "BLOB";
        }

        /// <summary>
        /// These match Type.FullName, for example typeof(int).FullName is "System.Int32".
        /// </summary>
        internal static class System_ColTypes
        {
            internal const string str_String = "System.String";
            internal const string str_Integer = "System.Int32";
            internal const string str_Boolean = "System.Boolean";
            internal const string str_DataTime = "System.DateTime";
            internal const string str_Double = "System.Double";
            internal const string str_Object = "System.Object";
        }
        #endregion
        #endregion
    }
    #endregion
    #region ParamProperties Class
    /// <summary>
    /// Keeps parameter names and values in separate collections. Nothing here checks that the list
    /// and the array have the same length.
    /// </summary>
    internal class ParamProperties
    {
        internal List<string> strParamName;
        internal object[] objParamValues;
        /// <summary>
        /// The constructor always overwrites this empty default.
        /// </summary>
        internal string Query = string.Empty;

        public ParamProperties(List<string> p_ParamName, string p_Query, object[] p_ParamValues)
        {
            strParamName = p_ParamName;
            objParamValues = p_ParamValues;
            Query = p_Query;
        }
    }
    #endregion
}
