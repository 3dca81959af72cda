using System;

namespace TORTEZA.DalvoNix
{
    /// <summary>The recurrence of an appointment or task: its pattern and range.</summary>
    [Serializable]
    public class Recurrence
    {
        public RecType RecurrencePattern { get; set; }
        /// <summary>The item's recurrence type as text.</summary>
        public string RecurreneType { get; set; }
        public DateTime RecurrenceStartDate { get; set; }
        public DateTime RecurrenceEndDate { get; set; }
        /// <summary>Length of each occurrence in minutes.</summary>
        public int Duration { get; set; }
        public Daily DailyRecurrence { get; set; }
        public Weekly WeeklyRecurrence { get; set; }
        public Monthly MonthlyRecurrence { get; set; }
        public Yearly YearlyRecurrence { get; set; }
    }
}
