/*
 * Handler signature for IReader2's eventTaskFound, given one task item.
 */
using TORTEZA.DalvoNix;

namespace TORTEZA.Reader.Reader2
{
    public delegate void TaskFound(TaskItem p_objTask);
}
