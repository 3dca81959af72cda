/*
 * Turns one AppointmentItem into a single-event iCalendar file. The constructor keeps the
 * appointment. str_CreateICSText builds the VCALENDAR text in memory, writes it to a new
 * GUID-named file and returns the path. Stamp gives times in UTC form, and Escape
 * backslash-escapes text for property values.
 */
using System;
using System.IO;
using System.Text;
using TORTEZA.DalvoNix;

namespace TORTEZA.ICSWriter
{
    /// <summary>Writes an appointment as an iCalendar (.ics) file.</summary>
    public class ConvertToICS
    {
        private readonly AppointmentItem m_objCalendar;

        public ConvertToICS(AppointmentItem p_objCalendar)
        {
            m_objCalendar = p_objCalendar;
        }

        /// <summary>Writes the appointment into a new .ics file in p_strFolderPath and returns its path.</summary>
        public string str_CreateICSText(string p_strFolderPath)
        {
            AppointmentItem item = m_objCalendar;
            StringBuilder ics = new StringBuilder();
            ics.Append("BEGIN:VCALENDAR\r\nVERSION:2.0\r\nPRODID:-//TORTEZA//ICSWriter//EN\r\nBEGIN:VEVENT\r\n");
            // A fresh GUID on each call, so writing the same appointment twice gives two unrelated
            // events.
            ics.Append("UID:").Append(Guid.NewGuid()).Append("\r\n");
            ics.Append("DTSTAMP:").Append(Stamp(DateTime.Now)).Append("\r\n");
            // All-day events use bare local dates with no UTC conversion; timed events go through
            // Stamp.
            if (item.AllDayEvent)
            {
                ics.Append("DTSTART;VALUE=DATE:").Append(item.Start.ToString("yyyyMMdd")).Append("\r\n");
                ics.Append("DTEND;VALUE=DATE:").Append(item.End.ToString("yyyyMMdd")).Append("\r\n");
            }
            else
            {
                ics.Append("DTSTART:").Append(Stamp(item.Start)).Append("\r\n");
                ics.Append("DTEND:").Append(Stamp(item.End)).Append("\r\n");
            }
            // SUMMARY is always written, and is empty when Subject is null, because Escape turns
            // null into "".
            ics.Append("SUMMARY:").Append(Escape(item.Subject)).Append("\r\n");
            if (!string.IsNullOrEmpty(item.Location)) ics.Append("LOCATION:").Append(Escape(item.Location)).Append("\r\n");
            // The address after MAILTO is not escaped and is empty when SenderEmailAddress is
            // null.
            if (!string.IsNullOrEmpty(item.Organizer)) ics.Append("ORGANIZER;CN=").Append(Escape(item.Organizer)).Append(":MAILTO:").Append(item.SenderEmailAddress ?? "").Append("\r\n");
            if (!string.IsNullOrEmpty(item.Body)) ics.Append("DESCRIPTION:").Append(Escape(item.Body)).Append("\r\n");
            // The recurrence text goes in only as a COMMENT, not as a rule, so the event itself
            // does not repeat.
            if (!string.IsNullOrEmpty(item.RecurrenceString)) ics.Append("COMMENT:").Append(Escape(item.RecurrenceString)).Append("\r\n");
            ics.Append("END:VEVENT\r\nEND:VCALENDAR\r\n");
            // A new GUID name means each call makes a new file. The folder must already exist,
            // because File.WriteAllText does not create it.
            string path = Path.Combine(p_strFolderPath, Guid.NewGuid().ToString() + ".ics");
            // UTF-8 with no byte order mark.
            File.WriteAllText(path, ics.ToString(), new UTF8Encoding(false));
            return path;
        }

        private static string Stamp(DateTime p_dt)
        {
            // Local times are converted to UTC, and a DateTime of Kind Utc is left as it is.
            // Example: 14:30 local at UTC+2 gives a time part of T123000Z.
            return p_dt.ToUniversalTime().ToString("yyyyMMdd'T'HHmmss'Z'");
        }

        private static string Escape(string p_str)
        {
            // Backslashes are doubled first, so the backslashes added before ";" and "," are not
            // doubled again. CRLF is replaced before lone LF, so one line break gives one \n.
            // Example: "a;b,c" CRLF "d" becomes a\;b\,c\nd.
            return (p_str ?? "").Replace("\\", "\\\\").Replace(";", "\\;").Replace(",", "\\,").Replace("\r\n", "\\n").Replace("\n", "\\n");
        }
    }
}
