using TORTEZA.DalvoNix;
using TORTEZA.MailExaminerCommon;

namespace TORTEZA.Reader.Reader2
{
    /// <summary>
    /// A reader that also hands out calendar items, contacts, tasks, notes, journal entries and
    /// distribution lists through its events, listing a folder's items with the caller's GetParams
    /// (filters, mode).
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
    }
}
