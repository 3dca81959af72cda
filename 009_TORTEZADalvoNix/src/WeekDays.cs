namespace TORTEZA.DalvoNix
{
    /// <summary>The day (or kind of day) a recurrence falls on.</summary>
    public enum WeekDays
    {
        Sunday,
        Monday,
        Tuesday,
        Wednesday,
        Thursday,
        Friday,
        Saturday,
        Weekday,
        Weekend,
        Weekday_day
    }
}
