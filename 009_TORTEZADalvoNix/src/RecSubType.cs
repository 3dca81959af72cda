namespace TORTEZA.DalvoNix
{
    /// <summary>How a monthly or yearly recurrence picks its day: a day number, or a week and weekday.</summary>
    public enum RecSubType
    {
        day,
        week,
        Monthly,
        AbsoluteMonthly,
        Yearly
    }
}
