/*
 * Handler signature that takes one attachment as it is found.
 */
using TORTEZA.DalvoNix;

namespace TORTEZA.Reader
{
    public delegate void AttachmentFound(Attachment p_objAttachment);
}
