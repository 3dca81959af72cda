namespace CoreDataTree.UI.MailPreview
{
    /// <summary>
    /// A token to highlight in a previewed item. The presenters only pass arrays of these between
    /// the host and the views; nothing here reads their contents.
    /// </summary>
    public class HighlightTokens
    {
    }
}
