using System;

namespace TORTEZA.DalvoNix
{
    /// <summary>How an appointment or task recurs: the pattern, its dates and the pattern's own details.</summary>
    [Serializable]
    public class Recurrence
    {
        public RecType RecurrencePattern { get; set; }
        public string RecurreneType { get; set; }
        public DateTime RecurrenceStartDate { get; set; }
        public DateTime RecurrenceEndDate { get; set; }
        public int Duration { get; set; }
        public Daily DailyRecurrence { get; set; }
        public Weekly WeeklyRecurrence { get; set; }
        public Monthly MonthlyRecurrence { get; set; }
        public Yearly YearlyRecurrence { get; set; }
    }
}
