namespace TORTEZA.Writer
{
    /// <summary>Kind of item an ItemInfo tells of.</summary>
    public enum ItemType
    {
        Mail,
        Contact,
        Calendar,
        Appointment,
        Task,
        Journal,
        Note,
        ChatRecord,
        CallRecord,
        SMSRecord
    }
}
