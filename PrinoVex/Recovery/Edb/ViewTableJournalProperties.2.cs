/*
 * Holds one journal entry's values as plain strings, each starting empty until assigned.
 */
using System;

namespace PrinoVex.Recovery.Edb
{
    class ViewTableJournalProperties
    {
        internal string Id = string.Empty;
        /// <summary>
        /// Unlike the other fields, this starts null, so reading it before assignment gives null
        /// rather than an empty string.
        /// </summary>
        internal string HasAttachment = null;
        internal string From = string.Empty;
        internal string Subject = string.Empty;
        internal string Type = string.Empty;
        internal string FolderID = string.Empty;
        internal string Postedon = string.Empty;
        internal string StartTime = string.Empty;
    }
}
