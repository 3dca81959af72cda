using TORTEZA.DalvoNix;
using TORTEZA.MailExaminerCommon;

namespace TORTEZA.Reader.Reader2
{
    /// <summary>
    /// A reader that also hands out calendar items, contacts, tasks, notes, journal entries and
    /// distribution lists, each fetched with the caller's GetParams (filters, mode).
    /// </summary>
    public interface IReader2 : IReader
    {
        event CalendarFound eventCalendarFound;
        event ContactFound eventContactFound;
        event TaskFound eventTaskFound;
        event NoteFound eventNoteFound;
        event JournalFound eventJournalFound;
        event DistributionListFound eventDistListFound;

        uint GetFolderItems(GetParams p_objGetParams, FolderID p_objFolderIds);
        Mail GetMail(GetParams p_objGetParams, MailID p_objMailId);
        uint GetMailList(GetParams p_objGetParams, MailID[] p_objMailId);
        AppointmentItem GetCalendar(GetParams p_objGetParams, AppointmentID p_objCalendarID);
        uint GetCalendarList(GetParams p_objGetParams, AppointmentID[] p_objCalendarIDs);
        ContactItem GetContact(GetParams p_objGetParams, ContactID p_objContactID);
        uint GetContactList(GetParams p_objGetParams, ContactID[] p_objContactIDs);
        TaskItem GetTask(GetParams p_objGetParams, TaskID p_objTaskID);
        uint GetTaskList(GetParams p_objGetParams, TaskID[] p_objTaskIDs);
        NoteItem GetNote(GetParams p_objGetParams, NoteID p_objNoteID);
        uint GetNoteList(GetParams p_objGetParams, NoteID[] p_objNotesIDs);
        JournalItem GetJournal(GetParams p_objGetParams, JournalID p_objJournalID);
        uint GetJournalList(GetParams p_objGetParams, JournalID[] p_objJournalIDs);
        DistListItem GetDistributionList(GetParams p_objGetParams, DistributionListID p_objDistributionListID);
        uint GetDistributionItemsList(GetParams p_objGetParams, DistributionListID[] p_objDistributionListIDs);
    }
}
