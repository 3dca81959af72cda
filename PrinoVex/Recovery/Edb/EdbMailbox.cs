/*
 * Holds one mailbox's id, display name, user name parts and message count, and registers the
 * mailbox in shared application state. The constructor gives every text field an empty string and
 * creates empty folder and sub-folder collections. SetFields then fills those fields from a
 * column-to-values dictionary and adds the mailbox to m_appVariables.hshMailbox, keyed by its id
 * or by a fresh GUID when no id was read. GetFormattedId is a standalone static helper that
 * rewrites a 16-character hex id into a shorter dash-separated form.
 */
using EdbEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.CompilerServices;

namespace PrinoVex.Recovery.Edb
{
    [Serializable]
    public class EdbMailbox
    {
        /// <summary>
        /// Shared application state: SetFields reads its stop flag and adds this mailbox to its
        /// hshMailbox table.
        /// </summary>
        public EdbEngine.ApplicationVariables m_appVariables;
        internal System.Data.DataTable m_dtabItems;
        internal bool m_isViewTablePopulation;
        internal Hashtable m_extendedPropertyNameMapping;
        public ArrayList alistSubFolderIds;
        /// <summary>
        /// Backing store for MailBoxFolders; the constructor creates it empty, so it is non-null
        /// until an internal setter replaces it.
        /// </summary>
        private Hashtable m_hshMailBoxFolder;

        private string m_strMailBoxId;
        private string m_strMailBoxName;
        private string m_strUserFullName;
        private string m_strUserLastName;
        private string m_strUserFirstName1;
        private string m_strUserFirstName2;
        /// <summary>
        /// Backing value for intMessageCount, set from the count column through Convert.ToInt32 in
        /// SetFields.
        /// </summary>
        private int m_strNoOfMsgs;

        public Hashtable MailBoxFolders
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.m_hshMailBoxFolder;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal set
            {
                this.m_hshMailBoxFolder = value;
            }
        }

        public string strMailBoxId
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.m_strMailBoxId;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal set
            {
                this.m_strMailBoxId = value;
            }
        }

        public string strMailBoxName
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.m_strMailBoxName;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal set
            {
                this.m_strMailBoxName = value;
            }
        }

        public string strUserFullName
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.m_strUserFullName;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal set
            {
                this.m_strUserFullName = value;
            }
        }

        public string strUserLastName
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.m_strUserLastName;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal set
            {
                this.m_strUserLastName = value;
            }
        }

        public string strUserFirstName1
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.m_strUserFirstName1;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal set
            {
                this.m_strUserFirstName1 = value;
            }
        }

        public string strUserFirstName2
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.m_strUserFirstName2;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal set
            {
                this.m_strUserFirstName2 = value;
            }
        }

        public int intMessageCount
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.m_strNoOfMsgs;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal set
            {
                this.m_strNoOfMsgs = value;
            }
        }

        /// <summary>
        /// Every text field starts as an empty string, so SetFields can compare the id with "" and
        /// call Contains or StartsWith on the name even when no matching column was present.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public EdbMailbox(EdbEngine.ApplicationVariables p_appVariables)
        {
            this.m_appVariables = p_appVariables;
            this.strMailBoxName = "";
            this.strUserFullName = "";
            this.strUserLastName = "";
            this.strUserFirstName1 = "";
            this.strUserFirstName2 = "";
            this.strMailBoxId = "";
            this.intMessageCount = 0;
            this.alistSubFolderIds = new ArrayList();
            this.MailBoxFolders = new Hashtable();
        }

        /// <summary>
        /// Copies the first value of each recognised column into its field, then registers the
        /// mailbox. Returns true when the pass completes and false when anything throws, such as an
        /// empty value list, a non-numeric or out-of-range count, or an id already in hshMailbox,
        /// since Hashtable.Add rejects duplicate keys. On failure the error is logged, and fields
        /// set before it keep their new values.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal bool SetFields(ref Dictionary<string, ArrayList> p_dictColVal)
        {
            bool flag;
            bool flag1 = false;
            try
            {
                foreach (string key in p_dictColVal.Keys)
                {
                    // A stop request ends the loop early, but the registration step below still
                    // runs with whatever fields were filled so far.
                    if (this.m_appVariables.isStopEventRaised)
                    {
                        break;
                    }
                    ArrayList dictColVal = p_dictColVal[key];
                    // A null list or null first element skips the column and leaves the empty
                    // default; an empty list instead throws and makes the method return false.
                    if (dictColVal != null && dictColVal[0] != null)
                    {
                        switch (key)
                        {
                            case "DisplayName":
                            case "S3001":
                                this.strMailBoxName = dictColVal[0].ToString();
                                // new char[1] holds a single '\0', so this strips trailing NUL
                                // characters, e.g. "Sales\0\0" becomes "Sales".
                                this.strMailBoxName = this.strMailBoxName.TrimEnd(new char[1]);
                                break;
                            case "S6773":
                                this.strUserFullName = dictColVal[0].ToString();
                                break;
                            case "S6775":
                                this.strUserLastName = dictColVal[0].ToString();
                                break;
                            case "S6776":
                                this.strUserFirstName1 = dictColVal[0].ToString();
                                break;
                            case "S6778":
                                this.strUserFirstName2 = dictColVal[0].ToString();
                                break;
                            case "MessageCount":
                            case "L3602":
                                this.intMessageCount = Convert.ToInt32(dictColVal[0]);
                                break;
                            case "MailboxNumber":
                            case "Q6764":
                                this.strMailBoxId = dictColVal[0].ToString();
                                break;
                        }
                    }
                }
                // A mailbox with an id is registered only if its name matches none of the three
                // excluded patterns. An excluded mailbox is not added, yet the method still
                // returns true.
                if (this.strMailBoxId != "" && !this.strMailBoxName.Contains("Mailbox - System Attendant") && !this.strMailBoxName.StartsWith("SMTP") && !this.strMailBoxName.StartsWith("Mailbox - /o"))
                {
                    this.m_appVariables.hshMailbox.Add(this.strMailBoxId, this);
                    ObjectHolder.m_objLogFile.Error(this.strMailBoxName);
                }
                else if (string.IsNullOrEmpty(this.strMailBoxId))
                {
                    // With no id, a random GUID becomes the key, so such mailboxes do not collide
                    // with each other. A missing name becomes "<guid> - Mailbox".
                    this.strMailBoxId = Guid.NewGuid().ToString();
                    if (string.IsNullOrEmpty(this.strMailBoxName))
                    {
                        this.strMailBoxName = this.strMailBoxId + " - Mailbox";
                    }
                    this.m_appVariables.hshMailbox.Add(this.strMailBoxId, this);
                }
                flag = true;
            }
            catch (Exception exception)
            {
                ObjectHolder.m_objLogFile.Error(exception.Message);
                ObjectHolder.m_objLogFile.Error(exception.StackTrace);
                flag = flag1;
            }
            return flag;
        }

        /// <summary>
        /// Expects exactly 16 hex characters. The first two bytes swap places, and the remaining 12
        /// digits are read as one number. Each part loses its leading zeros, and only the first
        /// part is lowercased. Example: "0A01000000001234" swaps to "010A", giving "10a", and the
        /// tail "000000001234" gives "1234", so the result is "10a-1234". Any failure, including
        /// the length check's own exception, is caught and logged, and "" is returned.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static string GetFormattedId(string p_strId)
        {
            ulong num1;
            string strFinal = "";
            string strTemp = "";
            string strParam = "";
            try
            {
                if (p_strId.Length != 16)
                {
                    throw new EdbException(3758096488, "Folder ID string length size not 16.");
                }
                else
                {
                    strTemp = p_strId.Substring(0, 2);
                    strTemp = string.Concat(p_strId.Substring(2, 2), strTemp);
                    // Twelve hex digits always fit in a ulong; a non-hex character throws a
                    // FormatException, which the catch below handles.
                    ulong num = ulong.Parse(p_strId.Substring(4, p_strId.Length - 4), NumberStyles.AllowHexSpecifier);
                    ObjectHolder.m_objLogFile.Info("stage 1");
                    // "X" gives uppercase hex with no padding, so the tail stays uppercase while
                    // the prefix is lowercased below.
                    strParam = num.ToString("X");
                    num1 = ulong.Parse(strTemp, NumberStyles.AllowHexSpecifier);
                    ObjectHolder.m_objLogFile.Info("stage 2");
                    strTemp = num1.ToString("X");
                    strTemp = strTemp.ToLower();
                    strFinal = string.Concat(strTemp, "-", strParam);
                    ObjectHolder.m_objLogFile.Info(string.Concat("Final ", strFinal));
                }
            }
            catch (Exception exception)
            {
                ObjectHolder.m_objLogFile.Error(exception.Message);
                ObjectHolder.m_objLogFile.Error(exception.StackTrace);
            }
            return strFinal;
        }
    }
}
