namespace TORTEZA.DalvoNix
{
    /// <summary>Recurrence pattern.</summary>
    public enum RecType
    {
        Daily,
        Weekly,
        Monthly,
        Yearly
    }
}
