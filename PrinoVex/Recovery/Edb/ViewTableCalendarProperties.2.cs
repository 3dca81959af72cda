/*
 * Holds one calendar entry's values as plain fields without logic; callers assign and read them
 * directly.
 */
using System;

namespace PrinoVex.Recovery.Edb
{
    class ViewTableCalendarProperties
    {
        internal string Id;
        internal DateTime Date;
        internal string Type;
        internal string FolderId;
        internal string Subject;
        internal DateTime StartTime;
        internal DateTime EndTime;
        /// <summary>
        /// Attendee lists and resources are single strings, not collections.
        /// </summary>
        internal string RequiredAttendees;
        internal string OptionalAttendees;
        internal string Resources;
    }
}
