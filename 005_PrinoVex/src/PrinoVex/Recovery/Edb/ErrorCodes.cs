namespace PrinoVex.Recovery.Edb
{
    /// <summary>Error codes the 2007 reader throws when a database lacks its mailbox or folder table.</summary>
    enum ErrorCodes : uint
    {
        MAILBOX_NOT_AVAILABLE = 0xE0000033,
        FOLDER_NOT_AVAILABLE = 0xE0000065
    }
}
