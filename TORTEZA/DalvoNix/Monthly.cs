using System;

namespace TORTEZA.DalvoNix
{
    /// <summary>Every Interval months, on a day of the month (RecSubType.day) or on the nth weekday (RecSubType.week).</summary>
    [Serializable]
    public class Monthly
    {
        public int Interval { get; set; }
        public int Occurrence { get; set; }
        public bool EndBy { get; set; }
        public bool EndAfter { get; set; }
        public bool NoEndDate { get; set; }
        public bool RegenerateNewTask { get; set; }
        public RecSubType RecSubType { get; set; }
        public string DayOfMonth { get; set; }
        public string Week_Day { get; set; }
        public int Week { get; set; }
        public int WeekDaysInNumber { get; set; }
    }
}
