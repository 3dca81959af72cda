namespace PrinoVex.Recovery.Edb
{
    /// <summary>Body formats as an item's BodyFormat holds them (Outlook's OlBodyFormat values).</summary>
    enum MessageType
    {
        Text = 1,
        HTML = 2,
        RTF = 3
    }
}
