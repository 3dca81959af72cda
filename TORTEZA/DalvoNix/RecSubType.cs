namespace TORTEZA.DalvoNix
{
    /// <summary>Whether a monthly or yearly recurrence falls on a day of the month or on the nth weekday.</summary>
    public enum RecSubType
    {
        day,
        week
    }
}
