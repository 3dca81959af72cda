namespace TORTEZA.DalvoNix
{
    /// <summary>Recurrence pattern.</summary>
    public enum RecType
    {
        Daily,
        Weekly,
        Monthly,
        Yearly,
        // The same four values as the readers and helpers spell them.
        daily = Daily, weekly = Weekly, monthly = Monthly, yearly = Yearly,
        DAILY = Daily, WEEKLY = Weekly, MONTHLY = Monthly, YEARLY = Yearly,
        DailyRecurrence = Daily, WeeklyRecurrence = Weekly, MonthlyRecurrence = Monthly, YearlyRecurrence = Yearly
    }
}
