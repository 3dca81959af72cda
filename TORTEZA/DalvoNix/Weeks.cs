namespace TORTEZA.DalvoNix
{
    /// <summary>Which week of the month; the numbers are those of the recurrence blob.</summary>
    public enum Weeks
    {
        First = 1,
        Second = 2,
        Third = 3,
        Fourth = 4,
        Last = 5
    }
}
