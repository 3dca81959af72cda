// Stand-in for the recurrence types of Independentsoft.Exchange (EWS), only the members the
// project calls. They carry what the client sets.
using System;
using System.Collections.Generic;

namespace Independentsoft.Exchange
{
    public class Recurrence
    {
        public RecurrencePattern Pattern { get; set; }
        public RecurrenceRange Range { get; set; }
    }

    public class TaskRecurrence : Recurrence
    {
    }

    public abstract class RecurrencePattern
    {
    }

    public class DailyRecurrencePattern : RecurrencePattern
    {
        public DailyRecurrencePattern(int interval) { Interval = interval; }
        public int Interval { get; set; }
    }

    public class WeeklyRecurrencePattern : RecurrencePattern
    {
        public WeeklyRecurrencePattern(int interval, IList<DayOfWeek> daysOfWeek)
        {
            Interval = interval;
            DaysOfWeek = daysOfWeek;
        }
        public int Interval { get; set; }
        public IList<DayOfWeek> DaysOfWeek { get; set; }
    }

    public class AbsoluteMonthlyRecurrencePattern : RecurrencePattern
    {
        public AbsoluteMonthlyRecurrencePattern(int interval, int dayOfMonth)
        {
            Interval = interval;
            DayOfMonth = dayOfMonth;
        }
        public int Interval { get; set; }
        public int DayOfMonth { get; set; }
    }

    public class RelativeMonthlyRecurrencePattern : RecurrencePattern
    {
        public RelativeMonthlyRecurrencePattern(int interval, IList<DayOfWeek> daysOfWeek, DayOfWeekIndex dayOfWeekIndex)
        {
            Interval = interval;
            DaysOfWeek = daysOfWeek;
            DayOfWeekIndex = dayOfWeekIndex;
        }
        public int Interval { get; set; }
        public IList<DayOfWeek> DaysOfWeek { get; set; }
        public DayOfWeekIndex DayOfWeekIndex { get; set; }
    }

    public class AbsoluteYearlyRecurrencePattern : RecurrencePattern
    {
        public AbsoluteYearlyRecurrencePattern(Month month, int dayOfMonth)
        {
            Month = month;
            DayOfMonth = dayOfMonth;
        }
        public Month Month { get; set; }
        public int DayOfMonth { get; set; }
    }

    public class RelativeYearlyRecurrencePattern : RecurrencePattern
    {
        public RelativeYearlyRecurrencePattern(Month month, IList<DayOfWeek> daysOfWeek, DayOfWeekIndex dayOfWeekIndex)
        {
            Month = month;
            DaysOfWeek = daysOfWeek;
            DayOfWeekIndex = dayOfWeekIndex;
        }
        public Month Month { get; set; }
        public IList<DayOfWeek> DaysOfWeek { get; set; }
        public DayOfWeekIndex DayOfWeekIndex { get; set; }
    }

    public abstract class RecurrenceRange
    {
        public DateTime StartDate { get; set; }
    }

    public class NoEndRecurrenceRange : RecurrenceRange
    {
        public NoEndRecurrenceRange(DateTime startDate) { StartDate = startDate; }
    }

    public class EndDateRecurrenceRange : RecurrenceRange
    {
        public EndDateRecurrenceRange(DateTime startDate, DateTime endDate)
        {
            StartDate = startDate;
            EndDate = endDate;
        }
        public DateTime EndDate { get; set; }
    }

    public class NumberedRecurrenceRange : RecurrenceRange
    {
        public NumberedRecurrenceRange(DateTime startDate, int numberOfOccurrences)
        {
            StartDate = startDate;
            NumberOfOccurrences = numberOfOccurrences;
        }
        public int NumberOfOccurrences { get; set; }
    }

    public enum DayOfWeek
    {
        Sunday,
        Monday,
        Tuesday,
        Wednesday,
        Thursday,
        Friday,
        Saturday,
        Day,
        Weekday,
        WeekendDay
    }

    public enum DayOfWeekIndex
    {
        First,
        Second,
        Third,
        Fourth,
        Last
    }

    public enum Month
    {
        January,
        February,
        March,
        April,
        May,
        June,
        July,
        August,
        September,
        October,
        November,
        December
    }
}
