/*
 * Holds the settings of a weekly recurrence, as kept in Recurrence.WeeklyRecurrence.
 */
using System;

namespace TORTEZA.DalvoNix
{
    /// <summary>Every Interval weeks on WeekDays.</summary>
    [Serializable]
    public class Weekly
    {
        public int Interval { get; set; }
        public int Occurrence { get; set; }
        public bool EndBy { get; set; }
        public bool EndAfter { get; set; }
        public bool NoEndDate { get; set; }
        public bool RegenerateNewTask { get; set; }
        /// <summary>
        /// The days as text, while WeekDaysInNumber holds them as a number; nothing here keeps the
        /// two in step.
        /// </summary>
        public string WeekDays { get; set; }
        public int WeekDaysInNumber { get; set; }
    }
}
