namespace TORTEZA.MessagingHelper
{
    /// <summary>Note colours as a note item stores them (PidLidNoteColor; Red is not one Outlook sets).</summary>
    public enum NoteColors
    {
        Blue = 0,
        Green = 1,
        Pink = 2,
        Yellow = 3,
        White = 4,
        Red = 5
    }
}
