using System;

namespace TORTEZA.DalvoNix
{
    /// <summary>A Monthly recurrence pattern and how it ends.</summary>
    [Serializable]
    public class Monthly
    {
        public int Interval { get; set; }
        /// <summary>The weekdays as a bit mask (Sunday = 1).</summary>
        public int WeekDaysInNumber { get; set; }
        public RecSubType RecSubType { get; set; }
        public string DayOfMonth { get; set; }
        /// <summary>Which week of the month (1 to 5, 5 = last).</summary>
        public int Week { get; set; }
        /// <summary>The weekdays it falls on, as text.</summary>
        public string Week_Day { get; set; }
        public bool NoEndDate { get; set; }
        public bool EndAfter { get; set; }
        public bool EndBy { get; set; }
        public int Occurrence { get; set; }
        public bool RegenerateNewTask { get; set; }
    }
}
