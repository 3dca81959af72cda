namespace TORTEZA.SysReader2Helper
{
    /// <summary>
    /// The kind of item SysReader2CommanMethods.applyFilter checks. Its mail case is named Note
    /// (an IPM.Note); the readers name the same value Mail, EMAIL or Edb (a mail of an EDB's
    /// logs), and the calendar case Appointment, Calendar or CALENDAR.
    /// </summary>
    public enum MailItemType
    {
        Note = 0,
        Mail = Note,
        EMAIL = Note,
        Edb = Note,
        Appointment = 1,
        Calendar = Appointment,
        CALENDAR = Appointment,
        Task = 2,
        TASK = Task,
        Journal = 3,
        DistList = 4,
        StickyNote = 5
    }
}
