using System;

namespace TORTEZA.DalvoNix
{
    /// <summary>A Daily recurrence pattern and how it ends.</summary>
    [Serializable]
    public class Daily
    {
        public int Interval { get; set; }
        /// <summary>The weekdays as a bit mask (Sunday = 1).</summary>
        public int WeekDaysInNumber { get; set; }
        /// <summary>Every weekday rather than every Interval days.</summary>
        public bool EveryWeekDay { get; set; }
        public bool NoEndDate { get; set; }
        public bool EndAfter { get; set; }
        public bool EndBy { get; set; }
        public int Occurrence { get; set; }
        public bool RegenerateNewTask { get; set; }
    }
}
