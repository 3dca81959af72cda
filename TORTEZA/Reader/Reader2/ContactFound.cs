/*
 * Handler signature for IReader2's eventContactFound, given one contact item.
 */
using TORTEZA.DalvoNix;

namespace TORTEZA.Reader.Reader2
{
    public delegate void ContactFound(ContactItem p_objContact);
}
