/*
 * Handler signature for IReader2's eventNoteFound, given one note item.
 */
using TORTEZA.DalvoNix;

namespace TORTEZA.Reader.Reader2
{
    public delegate void NoteFound(NoteItem p_objNote);
}
