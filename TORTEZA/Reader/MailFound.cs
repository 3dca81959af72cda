/*
 * Handler signature for IReader's eGetMail event, given one found Mail.
 */
using TORTEZA.DalvoNix;

namespace TORTEZA.Reader
{
    public delegate void MailFound(Mail p_objMail);
}
