namespace PrinoVex.Recovery.Edb
{
    /// <summary>Body formats as an item's BodyFormat holds them (Outlook's OlBodyFormat values).</summary>
    enum MessageType
    {
        Text = 1,
        RTF = 3
    }
}
