/*
 * Walks an array of dictionaries as one run of key-value pairs through the non-generic
 * IEnumerator, moving to the next dictionary when the current one is used up. It also offers Clear
 * and Remove across the same array. Loops over the array stop at the first null slot. Exceptions
 * are logged at info level, so calls return false or do nothing instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using EdbEngine;

namespace PrinoVex.Recovery.Edb
{
    [Serializable()]
    internal class PrinoVexDictEnum<TKey,TValue> : IEnumerator
    {
        /// <summary>
        /// Holds the last pair MoveNext found; Current returns it boxed, giving a default pair
        /// before the first success and the last pair after the end.
        /// </summary>
        KeyValuePair<TKey, TValue> m_CurrentElement = new KeyValuePair<TKey,TValue>();
        internal IEnumerator<KeyValuePair<TKey, TValue>> m_IEnum;
        internal Dictionary<TKey, TValue>[] m_DictArrList;
        internal int m_iCurrentdict;
        /// <summary>
        /// Set only by the second constructor; Clear empties entry iCount here along with each
        /// dictionary.
        /// </summary>
        internal ArrayList[] m_arlArrayList;
        public PrinoVexDictEnum(Dictionary<TKey, TValue>[] p_dictArray)
        {
            ModuleSetup.Initializer.Run();
            m_IEnum = null;
            m_DictArrList = null;
            m_arlArrayList = null;
            m_DictArrList = p_dictArray;
            m_iCurrentdict = 0;
        }

        public PrinoVexDictEnum(Dictionary<TKey, TValue>[] p_dictArray, ArrayList[] p_arlLocalkeys)
        {
            ModuleSetup.Initializer.Run();
            m_IEnum = null;
            m_DictArrList = null;
            m_arlArrayList = null;
            m_DictArrList = p_dictArray;
            m_iCurrentdict = 0;
            m_arlArrayList = p_arlLocalkeys;
        }
        #region IEnumerator Members

        public object Current
        {
            get
            {
                return m_CurrentElement;
            }
        }

        public bool MoveNext()
        {
            bool bNext = false;
            try
            {
                // The first enumerator is created lazily; with an empty array m_IEnum stays null,
                // the call throws and MoveNext returns false.
                if (m_IEnum == null && m_DictArrList.Length != 0)
                    m_IEnum = m_DictArrList[m_iCurrentdict].GetEnumerator();

                bNext = m_IEnum.MoveNext();
                if (!bNext)
                {
                    // Advances at most one dictionary per call, so an empty dictionary ends a
                    // pass. With counts 2, 0, 3 the third call returns false, and only a further
                    // call reaches the last three pairs. A null slot is stepped over without a new
                    // enumerator, so that call returns false too.
                    if (m_DictArrList.Length - m_iCurrentdict > 1)
                    {
                        m_iCurrentdict = m_iCurrentdict + 1;
                        if (m_DictArrList[m_iCurrentdict] != null)
                        {
                            m_IEnum = m_DictArrList[m_iCurrentdict].GetEnumerator();
                            bNext = m_IEnum.MoveNext();
                        }
                    }
                }
                if (bNext)
                {
                    m_CurrentElement = m_IEnum.Current;
                }
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Info(ex.Message);
                ObjectHolder.m_objLogFile.Info(ex.StackTrace);
            }
            return bNext;
        }

        public void Reset()
        {
            try
            {
                // Gives each non-empty dictionary up to the first null a fresh enumerator, then
                // leaves m_IEnum on dictionary 0; m_iCurrentdict keeps its value.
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
                if (m_DictArrList.Length != 0 && m_DictArrList[0] != null)
                    m_IEnum = m_DictArrList[0].GetEnumerator();
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Info(ex.Message);
                ObjectHolder.m_objLogFile.Info(ex.StackTrace);
            }

        }

        #endregion

        public void Clear()
        {
            try
            {
                for (int iCount = 0; iCount < m_DictArrList.Length; iCount++)
                {
                    if (m_DictArrList[iCount] == null)
                        break;
                    m_DictArrList[iCount].Clear();
                    m_arlArrayList[iCount].Clear();
                }
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Info(ex.Message);
                ObjectHolder.m_objLogFile.Info(ex.StackTrace);
            }

        }

        public bool Remove(TKey key)
        {
            bool flag = false;

            try
            {
                // Removes the key from the first dictionary in order that holds it and stops.
                // Returns false if none does, or if Remove throws, as for a null key.
                for (int iCount = 0; iCount < m_DictArrList.Length; iCount++)
                {

                    if (m_DictArrList[iCount] == null)
                    {
                        break;
                    }
                    flag = m_DictArrList[iCount].Remove(key);
                    if (flag)
                        break;
                }

            }
            catch (Exception ob)
            {
                ObjectHolder.m_objLogFile.Info(ob.Message);
                ObjectHolder.m_objLogFile.Info(ob.StackTrace);
                return false;
            }
            return flag;
        }
    }
}
