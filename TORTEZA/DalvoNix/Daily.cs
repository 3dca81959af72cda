/*
 * Holds the settings of a daily recurrence, as kept in Recurrence.DailyRecurrence.
 */
using System;

namespace TORTEZA.DalvoNix
{
    /// <summary>Every Interval days, or every weekday.</summary>
    [Serializable]
    public class Daily
    {
        public int Interval { get; set; }
        public int Occurrence { get; set; }
        /// <summary>
        /// EndBy, EndAfter and NoEndDate are separate flags; nothing here stops more than one from
        /// being set.
        /// </summary>
        public bool EndBy { get; set; }
        public bool EndAfter { get; set; }
        public bool NoEndDate { get; set; }
        public bool RegenerateNewTask { get; set; }
        public bool EveryWeekDay { get; set; }
        public int WeekDaysInNumber { get; set; }
    }
}
