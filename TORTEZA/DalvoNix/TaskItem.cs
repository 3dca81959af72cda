/*
 * A task item: the shared message fields plus owner, dates, completion, reminder, work, priority,
 * status and recurrence.
 */
using System;

namespace TORTEZA.DalvoNix
{
    [Serializable]
    public class TaskItem : GenericMessageItem
    {
        public string Owner { get; set; }
        public string Mileage { get; set; }
        public string BillingInformation { get; set; }
        public string Companies { get; set; }
        public string RecurrenceState { get; set; }
        public string FlagRequest { get; set; }
        public string ReminderSoundFile { get; set; }
        public DateTime StartDate { get; set; }
        public DateTime DueDate { get; set; }
        public DateTime DateCompleted { get; set; }
        public DateTime EndDate { get; set; }
        public DateTime CommonStart { get; set; }
        public DateTime CommonEnd { get; set; }
        public DateTime ReminderTime { get; set; }
        public bool Complete { get; set; }
        public bool ReminderSet { get; set; }
        public bool TaskAccepted { get; set; }
        public bool TeamTask { get; set; }
        public bool Private { get; set; }
        public bool IsRecurring { get; set; }
        public bool ReminderPlaySound { get; set; }
        /// <summary>
        /// PercentComplete is not tied to Complete or Status here; each is set on its own.
        /// </summary>
        public int PercentComplete { get; set; }
        public int ActualWork { get; set; }
        public int TotalWork { get; set; }
        public int Flags { get; set; }
        /// <summary>
        /// An int kept apart from ObjectRecurrence.RecurrencePattern. Nothing here keeps them, or
        /// IsRecurring, in step.
        /// </summary>
        public int RecurrenceType { get; set; }
        public int ReminderMinutesBeforeStart { get; set; }
        public int Priority { get; set; }
        /// <summary>
        /// When unset this is NotStarted, since that is value 0.
        /// </summary>
        public Status Status { get; set; }
        public TaskID Task_ID { get; set; }
        /// <summary>
        /// Null until a reader sets it.
        /// </summary>
        public Recurrence ObjectRecurrence { get; set; }
    }
}
