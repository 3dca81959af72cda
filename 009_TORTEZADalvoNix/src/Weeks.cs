namespace TORTEZA.DalvoNix
{
    /// <summary>Which week of the month a recurrence falls in.</summary>
    public enum Weeks
    {
        First,
        Second,
        Third,
        Fourth,
        Last
    }
}
