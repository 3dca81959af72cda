using TORTEZA.DalvoNix;

namespace TORTEZA.Reader
{
    public delegate void MailboxFound(Mailbox p_objMailbox);
}
