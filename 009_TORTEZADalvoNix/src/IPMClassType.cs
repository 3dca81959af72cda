namespace TORTEZA.DalvoNix
{
    /// <summary>Kind of item (its IPM message class).</summary>
    public enum IPMClassType
    {
        Mail,
        Appointment,
        Contact,
        DistList,
        Task,
        Journal,
        Note
    }
}
