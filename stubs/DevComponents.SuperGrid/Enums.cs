// Stand-in for DevComponents DotNetBar SuperGrid's enumerations and cell editor types (not
// served): only the values and members the program uses. The editors are plain WinForms controls.
using System.Windows.Forms;

namespace DevComponents.DotNetBar.SuperGrid
{
    public enum ColumnSortMode { Single, Never }

    public enum SortDirection { None, Ascending, Descending }

    public enum SortIndicator { Auto }

    public enum SortCycle { NotSet }

    public enum ColumnAutoSizeMode { ColumnHeader }

    public enum ColumnResizeMode { TemporaryFixedWidth, PermanentFixedWidth }

    public enum FilterEditType { CheckBoxList, DateTime }

    public enum ImageSizeMode { Zoom }

    /// <summary>
    /// Plain WinForms controls in this stub, without the cell-editor interface SuperGrid's editor
    /// classes implement.
    /// </summary>
    public class GridCheckBoxXEditControl : CheckBox
    {
    }

    public class GridDateTimePickerEditControl : DateTimePicker
    {
    }

    public class GridImageEditControl : PictureBox
    {
        public ImageList ImageList { get; set; }

        public ImageSizeMode ImageSizeMode { get; set; }
    }
}

namespace DevComponents.DotNetBar.SuperGrid.Style
{
    using System.Drawing;

    public enum Tbool { NotSet, False }

    public enum Alignment { MiddleCenter, MiddleRight }

    public class ColumnHeaderVisualStyles
    {
        public ColumnHeaderVisualStyle Default { get; } = new ColumnHeaderVisualStyle();
    }

    public class ColumnHeaderVisualStyle
    {
        public Image Image { get; set; }

        public Alignment ImageAlignment { get; set; }
    }

    public class CellVisualStyles
    {
        public CellVisualStyle Default { get; } = new CellVisualStyle();
    }

    public class CellVisualStyle
    {
        public Alignment Alignment { get; set; }
    }
}
