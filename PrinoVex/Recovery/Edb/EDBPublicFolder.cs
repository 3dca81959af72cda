/*
 * Models the root public folder of a recovered mailbox database. On construction it names itself,
 * registers itself in the shared application variables under key 0, and gets a fresh GUID that is
 * also copied into the shared state as the public folder mailbox ID.
 */
using PrinoVex.Recovery.Edb.ESE;
using System;
using System.Collections;
using System.Runtime.CompilerServices;

namespace PrinoVex.Recovery.Edb
{
    [Serializable]
    public class EDBPublicFolder
    {
        /// <summary>
        /// Shared application state passed in at construction; the constructor writes both the
        /// folder registry and the mailbox ID into it.
        /// </summary>
        EdbEngine.ApplicationVariables m_appVariables;
        public ArrayList alistSubFolderIds;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public EDBPublicFolder(EdbEngine.ApplicationVariables p_appVariables)
        {
            m_appVariables = p_appVariables;
            Name = "Public folder";
            // Key 0 is fixed, so building a second instance replaces the first one in the shared
            // table.
            m_appVariables.hshEDBPublicFolder[0] = this;
            // A new GUID is made on every construction, so the ID differs between runs and between
            // instances; the shared mailbox ID always matches the most recently built folder.
            strPublicFolderId = Guid.NewGuid().ToString();
            p_appVariables.m_publicFolderMailboxID = strPublicFolderId;
            // The subfolder list and PublicFolders start empty, so callers can add to them without
            // a null check unless a setter later assigns null.
            alistSubFolderIds = new ArrayList();
            PublicFolders = new Hashtable();
        }

        string m_strPublicFolderId;
        string m_strName;
        Hashtable m_hshPublicFolders;

        public string strPublicFolderId
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return m_strPublicFolderId;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                m_strPublicFolderId = value;
            }
        }

        public string Name
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return m_strName;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                m_strName = value;
            }
        }

        public Hashtable PublicFolders
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return m_hshPublicFolders;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                m_hshPublicFolders = value;
            }
        }
    }
}
