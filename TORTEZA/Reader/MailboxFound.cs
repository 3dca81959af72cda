namespace TORTEZA.Reader
{
    /// <summary>A mailbox found (a TORTEZA.DalvoNix.Mailbox); some readers forward it as they got it, untyped.</summary>
    public delegate void MailboxFound(object p_objMailbox);
}
