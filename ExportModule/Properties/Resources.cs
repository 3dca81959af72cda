using System.Drawing;

namespace ExportModule.Properties
{
    /// <summary>
    /// The export module's images (tree icons, validation states). The pictures themselves are not
    /// here: each is a blank 16x16 placeholder.
    /// </summary>
    internal class Resources
    {
        private static Bitmap GetImage(string p_strName)
        {
            // The name is ignored and each call allocates a new Bitmap, so every property read
            // gives a separate 16x16 image that the caller must dispose.
            return new Bitmap(16, 16);
        }

        /// <summary>
        /// Each property passes its own name to GetImage, with the same casing.
        /// </summary>
        internal static Bitmap folder16 { get { return GetImage("folder16"); } }
        internal static Bitmap Inbox { get { return GetImage("Inbox"); } }
        internal static Bitmap Mailbox { get { return GetImage("Mailbox"); } }
        internal static Bitmap notes16 { get { return GetImage("notes16"); } }
        internal static Bitmap Search { get { return GetImage("Search"); } }
        internal static Bitmap SentItems { get { return GetImage("SentItems"); } }
        internal static Bitmap tasks16 { get { return GetImage("tasks16"); } }
        internal static Bitmap Root_Folder { get { return GetImage("Root_Folder"); } }
        internal static Bitmap journal16 { get { return GetImage("journal16"); } }
        internal static Bitmap Drafts { get { return GetImage("Drafts"); } }
        internal static Bitmap DeletedItems { get { return GetImage("DeletedItems"); } }
        internal static Bitmap valid { get { return GetImage("valid"); } }
        internal static Bitmap Invalid { get { return GetImage("Invalid"); } }
        internal static Bitmap Unknown { get { return GetImage("Unknown"); } }
        internal static Bitmap loading1 { get { return GetImage("loading1"); } }
    }
}
