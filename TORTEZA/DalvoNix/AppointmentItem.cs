/*
 * Holds the data of one calendar item on top of the shared message fields of GenericMessageItem,
 * with no behaviour of its own.
 */
using System;
using System.Collections;

namespace TORTEZA.DalvoNix
{
    /// <summary>
    /// Binary serialization of this type also requires the base class and every stored field value
    /// to be serializable, including Recurrence, AppointmentID and each element of Recipients.
    /// </summary>
    [Serializable]
    public class AppointmentItem : GenericMessageItem
    {
        public string Location { get; set; }
        public string Organizer { get; set; }
        public string RequiredAttendees { get; set; }
        public string OptionalAttendees { get; set; }
        public string Resources { get; set; }
        /// <summary>
        /// Recurrence is kept both as these strings and as RecurrenceObject; nothing here keeps the
        /// two in step.
        /// </summary>
        public string RecurrenceString { get; set; }
        public string RecurrenceState { get; set; }
        public string TimeZone { get; set; }
        public string StartTimeZone { get; set; }
        public string EndTimeZone { get; set; }
        public string StartTimeZoneOffset { get; set; }
        public string EndTimeZoneOffset { get; set; }
        public string ICSPath { get; set; }
        public string MD5 { get; set; }
        public string SHA1 { get; set; }
        public string ReminderSoundFile { get; set; }
        /// <summary>
        /// Unset DateTime properties read as DateTime.MinValue, so an empty time cannot be told
        /// from that value.
        /// </summary>
        public DateTime Start { get; set; }
        public DateTime End { get; set; }
        public DateTime ClipStart { get; set; }
        public DateTime ClipEnd { get; set; }
        public DateTime CommonStart { get; set; }
        public DateTime CommonEnd { get; set; }
        public DateTime CreationTime { get; set; }
        public DateTime LastModificationTime { get; set; }
        public DateTime ReminderTime { get; set; }
        /// <summary>
        /// Unset flags read as false.
        /// </summary>
        public bool AllDayEvent { get; set; }
        public bool IsRecurring { get; set; }
        public bool IsPrivate { get; set; }
        public bool ReminderSet { get; set; }
        public bool ResponseRequested { get; set; }
        public bool ReminderOverrideDefault { get; set; }
        public bool ReminderPlaySound { get; set; }
        /// <summary>
        /// Unset int properties read as 0, which cannot be told apart from a real code of 0.
        /// </summary>
        public int BusyStatus { get; set; }
        public int Duration { get; set; }
        public int Flags { get; set; }
        public int MeetingStatus { get; set; }
        public int RecurrenceType { get; set; }
        public int ReminderMinutesBeforeStart { get; set; }
        public int ResponseStatus { get; set; }
        public int FlagStatus { get; set; }
        /// <summary>
        /// An untyped ArrayList, so callers must cast each element when they read it.
        /// </summary>
        public ArrayList Recipients { get; set; }
        public AppointmentID Appointment_ID { get; set; }
        public Recurrence RecurrenceObject { get; set; }
    }
}
