using System;

namespace TORTEZA.DalvoNix
{
    /// <summary>A Weekly recurrence pattern and how it ends.</summary>
    [Serializable]
    public class Weekly
    {
        public int Interval { get; set; }
        /// <summary>The weekdays as a bit mask (Sunday = 1).</summary>
        public int WeekDaysInNumber { get; set; }
        /// <summary>The days it falls on, as text.</summary>
        public string WeekDays { get; set; }
        public bool NoEndDate { get; set; }
        public bool EndAfter { get; set; }
        public bool EndBy { get; set; }
        public int Occurrence { get; set; }
        public bool RegenerateNewTask { get; set; }
    }
}
