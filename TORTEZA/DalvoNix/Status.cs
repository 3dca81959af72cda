namespace TORTEZA.DalvoNix
{
    /// <summary>Task status, in Outlook's OlTaskStatus order.</summary>
    public enum Status
    {
        NotStarted,
        InProgress,
        Completed,
        Waiting,
        Deferred
    }
}
