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
        Note,
        // The same values as the readers of each Exchange version spell them (Note is a sticky note).
        IPM_Note = Mail,
        IPF_APPOINTMENT = Appointment, IPM_APPOINTMENT = Appointment, TYPE_APPT = Appointment,
        IPF_CONTACT = Contact, IPM_CONTACT = Contact, TYPE_CONTACT = Contact, PublicContact = Contact,
        IPF_DIST_LIST = DistList, IPM_DISTLIST = DistList, TYPE_CONTACT_LIST = DistList, ContactList = DistList, DistributionList = DistList, PublicFolderDistList = DistList,
        IPF_TASK = Task, IPM_TASK = Task, TYPE_TASK = Task,
        IPF_JOURNAL = Journal, IPM_JOURNAL = Journal, TYPE_JOURNAL = Journal, ipmJournal = Journal,
        IPF_NOTE = Note, IPM_STICKY_NOTE = Note, TYPE_STCKY = Note, NOTE = Note
    }
}
