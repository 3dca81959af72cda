using System;

namespace TORTEZA.DalvoNix
{
    /// <summary>Every Interval years in MonthOfYearEnum, on a day of the month (RecSubType.day) or on the nth weekday (RecSubType.week).</summary>
    [Serializable]
    public class Yearly
    {
        public int Interval { get; set; }
        public int Occurrence { get; set; }
        public bool EndBy { get; set; }
        public bool EndAfter { get; set; }
        public bool NoEndDate { get; set; }
        public bool RegenerateNewTask { get; set; }
        public RecSubType RecSubType { get; set; }
        public string DayOfMonth { get; set; }
        public Months MonthOfYearEnum { get; set; }
        public Weeks WeekEnum { get; set; }
        public WeekDays WeekDaysEnum { get; set; }
    }
}
