namespace TORTEZA.DalvoNix
{
    /// <summary>A day of the week, or weekdays, weekend days, or every day (Weekday_day).</summary>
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
