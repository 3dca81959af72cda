using System;

namespace TORTEZA.DalvoNix
{
    /// <summary>A Yearly recurrence pattern and how it ends.</summary>
    [Serializable]
    public class Yearly
    {
        public int Interval { get; set; }
        /// <summary>The weekdays as a bit mask (Sunday = 1).</summary>
        public int WeekDaysInNumber { get; set; }
        public RecSubType RecSubType { get; set; }
        public string DayOfMonth { get; set; }
        public Months MonthOfYearEnum { get; set; }
        public Weeks WeekEnum { get; set; }
        public WeekDays WeekDaysEnum { get; set; }
        public bool NoEndDate { get; set; }
        public bool EndAfter { get; set; }
        public bool EndBy { get; set; }
        public int Occurrence { get; set; }
        public bool RegenerateNewTask { get; set; }
    }
}
