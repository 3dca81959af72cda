namespace GalneVan.Widgets.BriroNex.Properties {
    /// <summary>
    ///   The header check-box and page images the item list uses; the pictures are not here, so
    ///   each is a blank placeholder.
    /// </summary>
    internal partial class Resources {

        internal static System.Drawing.Bitmap Checked_10x10 {
            get {
                return new System.Drawing.Bitmap(10, 10);
            }
        }

        internal static System.Drawing.Bitmap Unchecked_10x10 {
            get {
                return new System.Drawing.Bitmap(10, 10);
            }
        }

        internal static System.Drawing.Bitmap page {
            get {
                return new System.Drawing.Bitmap(16, 16);
            }
        }
    }
}
