/*
 * Handler signature for IReader2's eventJournalFound, given one journal item.
 */
using TORTEZA.DalvoNix;

namespace TORTEZA.Reader.Reader2
{
    public delegate void JournalFound(JournalItem p_objJournal);
}
