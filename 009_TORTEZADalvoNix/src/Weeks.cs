namespace TORTEZA.DalvoNix
{
    /// <summary>Week of the month of a monthly/yearly recurrence (instance 1 to 4, 5 = last).</summary>
    public enum Weeks
    {
        First = 1,
        Second = 2,
        Third = 3,
        Fourth = 4,
        Last = 5
    }
}
