/*
 * Holds one record's subject, time span, attendees and resources as plain mutable fields, with no
 * constructor, validation or behavior.
 */
using System;

namespace PrinoVex.Recovery.Edb
{
    internal class ViewTableCalendarProperties
    {
        #region Instance_Variable

        internal string Id;
        internal DateTime Date;
        internal string Type;
        internal string FolderId;
        internal string Subject;
        internal DateTime StartTime;
        internal DateTime EndTime;
        /// <summary>
        /// Attendees and resources are each kept as a single string; nothing here splits or parses
        /// them.
        /// </summary>
        internal string RequiredAttendees;
        internal string OptionalAttendees;
        internal string Resources;

        #endregion
    }
}
