/*
 * Enumerates the entries of an array of dictionaries as one sequence through the non-generic
 * IEnumerator interface, returning each KeyValuePair boxed from Current. MoveNext walks the
 * dictionaries in array order and moves on when the current enumerator is exhausted. Remove and
 * Clear act on the same shared array, and Clear also empties the ArrayList array given to the
 * second constructor. Each member catches its exceptions and logs them at info level instead of
 * throwing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using PrinoVex.Recovery;
using System.Runtime.CompilerServices;
using EdbEngine;

namespace PrinoVex.Recovery.Edb
{
    [Serializable]
    class PrinoVexDictEnum<TKey, TValue> : IEnumerator
    {
        /// <summary>
        /// The element from the last successful MoveNext; a failed call leaves it unchanged.
        /// </summary>
        private KeyValuePair<TKey, TValue> m_CurrentElement;

        /// <summary>
        /// Enumerator over the dictionary at m_iCurrentdict, created lazily by the first MoveNext.
        /// </summary>
        internal IEnumerator<KeyValuePair<TKey, TValue>> m_IEnum;

        internal Dictionary<TKey, TValue>[] m_DictArrList;

        internal int m_iCurrentdict;

        /// <summary>
        /// Lists paired by index with m_DictArrList. Only Clear uses them, and the first
        /// constructor leaves this null.
        /// </summary>
        internal ArrayList[] m_arlArrayList; 

        [MethodImpl(MethodImplOptions.NoInlining)]
        public PrinoVexDictEnum(Dictionary<TKey, TValue>[] p_dictArray)
        {
            m_DictArrList = p_dictArray;
            m_iCurrentdict = 0;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public PrinoVexDictEnum(Dictionary<TKey, TValue>[] p_dictArray, ArrayList[] p_arlLocalkeys)
        {
            m_DictArrList = p_dictArray;
            m_iCurrentdict = 0;

            m_arlArrayList = p_arlLocalkeys; 
        }

        #region IEnumerator Members

        public object Current
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return m_CurrentElement; }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool MoveNext()
        {
            bool bIsSucceeded = false; 
            try
            {

                // With an empty array, m_IEnum stays null and the next call throws. A null first
                // dictionary throws here. Either way the exception is logged and false is
                // returned.
                if (m_IEnum == null && m_DictArrList.Length != 0)
                {
                    m_IEnum = m_DictArrList[m_iCurrentdict].GetEnumerator();
                }

                bIsSucceeded = m_IEnum.MoveNext();
                // Advances past empty or null dictionaries until an item is found or the array
                // is exhausted.
                while (bIsSucceeded == false && (m_DictArrList.Length - (m_iCurrentdict)) > 1)
                {
                    if ((m_DictArrList.Length - (m_iCurrentdict)) > 1)
                    {
                        m_iCurrentdict++;
                        // A null entry is skipped: the index advances but the exhausted enumerator
                        // is kept. Example: for [{a}, null, {b}], calls yield a, then b, then
                        // false.
                        if (m_DictArrList[m_iCurrentdict] != null)
                        {
                            m_IEnum = m_DictArrList[m_iCurrentdict].GetEnumerator();
                            bIsSucceeded = m_IEnum.MoveNext();
                        }
                    }
                }

                if (bIsSucceeded == true)
                    m_CurrentElement = m_IEnum.Current;
            }
            catch (Exception exp)
            {
                ObjectHolder.m_objLogFile.Info(exp.Message);
                ObjectHolder.m_objLogFile.Info(exp.StackTrace);
            }
            return bIsSucceeded;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Reset()
        {
            try
            {
                // Only the final assignment decides the state: the index returns to 0 with a fresh
                // enumerator over the first dictionary when it exists. Current is not cleared.
                for (int iCount = 0; iCount < m_DictArrList.Length; iCount++)
                {
                    if (m_DictArrList[iCount] == null)
                        break;
                    if (m_DictArrList[iCount].Count > 0 && m_DictArrList[iCount] != null)
                    {
                        m_IEnum = m_DictArrList[iCount].GetEnumerator();
                        m_IEnum.Reset();
                    }
                }
                m_iCurrentdict = 0;
                if (m_DictArrList.Length != 0 && m_DictArrList[0] != null)
                {
                    m_IEnum = m_DictArrList[0].GetEnumerator();
                }
            }
            catch (Exception exp)
            {
                ObjectHolder.m_objLogFile.Info(exp.Message);
                ObjectHolder.m_objLogFile.Info(exp.StackTrace);
            }
        }

        #endregion

        /// <summary>
        /// to clear all dictionaries andf lists
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Clear()
        {
            try
            {
                // Clearing stops at the first null dictionary. m_arlArrayList needs an entry at
                // each cleared index; otherwise the exception is logged and later dictionaries
                // stay as they were.
                for (int iCount = 0; iCount < m_DictArrList.Length; iCount++)
                {
                    if (m_DictArrList[iCount] == null)
                        break;
                    m_DictArrList[iCount].Clear();
                    m_arlArrayList[iCount].Clear();
                }
            }
            catch (Exception exp)
            {
                ObjectHolder.m_objLogFile.Info(exp.Message);
                ObjectHolder.m_objLogFile.Info(exp.StackTrace);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool Remove(TKey key)
        {
            bool result = false;
            try
            {
                // Removes the key from the first dictionary that holds it, searching up to the
                // first null entry; m_arlArrayList is not touched. A null key throws, which is
                // logged and returns false.
                for (int i = 0; i < m_DictArrList.Length; i++)
                {
                    if (m_DictArrList[i] == null)
                        break;
                    result = m_DictArrList[i].Remove(key);
                    if (result == true)
                    {
                        break;
                    }
                }
            }
            catch(Exception exp)
            {
                ObjectHolder.m_objLogFile.Info(exp.Message);
                ObjectHolder.m_objLogFile.Info(exp.StackTrace);
                return false;
            }
            return result;
        }
    }
}
