/*
 * Holds one column's description as plain fields: name, type text, default text, order, record
 * offset, length, flag, type id, locale, and whether it is tagged or variable.
 */
using System;

namespace PrinoVex.Recovery.Edb
{
    [Serializable]
    internal class EdbColumn
    {
        internal string m_strColName;
        internal string m_strColType;
        internal string m_strDefualt;

        internal int m_i32ColOrder;
        internal int m_i32RecordOffset;
        internal int m_i32Length;
        internal int m_i32Flag;
        internal bool m_blIsTagged;
        internal bool m_blIsVariable;
        internal int m_intTypeId;

        internal int m_intLocale;

        /// <summary>
        /// Zeroes the numeric fields and clears both flags; the three strings stay null and
        /// m_intTypeId keeps its default of 0.
        /// </summary>
        internal EdbColumn()
        {
            m_i32ColOrder = 0;
            m_i32RecordOffset = 0;
            m_i32Length = 0;
            m_i32Flag = 0;
            m_intLocale = 0;
            m_blIsTagged = false;
            m_blIsVariable = false;
        }
        
    }
}
