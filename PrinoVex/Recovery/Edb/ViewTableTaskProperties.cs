/*
 * Holds one row of display values: six text fields and four DateTime fields.
 */
using System;

namespace PrinoVex.Recovery.Edb
{
    class ViewTableTaskProperties
    {
        /// <summary>
        /// Until assigned, strings stay null and dates stay DateTime.MinValue.
        /// </summary>
        public ViewTableTaskProperties()
        {

        }
        internal string Id;
        internal string HasAttachment;
        internal string From;
        internal string Subject;
        internal DateTime Date;
        internal DateTime StartDate;
        internal DateTime DueDate;
        internal string Type;
        internal string FolderID;
        internal DateTime Postedon;
    }
}
