// Stand-in for DevComponents DotNetBar SuperGrid's event-argument types (not served), with the
// members the program reads.
using System;
using System.Windows.Forms;

namespace DevComponents.DotNetBar.SuperGrid
{
    public class GridEventArgs : EventArgs
    {
        public GridEventArgs(GridPanel gridPanel)
        {
            GridPanel = gridPanel;
        }

        public GridPanel GridPanel { get; }
    }

    public class GridVirtualRowEventArgs : GridEventArgs
    {
        public GridVirtualRowEventArgs(GridPanel gridPanel, GridRow gridRow)
            : base(gridPanel)
        {
            GridRow = gridRow;
        }

        public GridRow GridRow { get; }
    }

    public class GridColumnHeaderClickEventArgs : GridEventArgs
    {
        public GridColumnHeaderClickEventArgs(GridPanel gridPanel, GridColumn gridColumn, MouseEventArgs mouseEventArgs)
            : base(gridPanel)
        {
            GridColumn = gridColumn;
            MouseEventArgs = mouseEventArgs;
        }

        public GridColumn GridColumn { get; }

        public MouseEventArgs MouseEventArgs { get; }
    }

    public class GridFilterEventArgs : GridEventArgs
    {
        public GridFilterEventArgs(GridPanel gridPanel, GridColumn gridColumn)
            : base(gridPanel)
        {
            GridColumn = gridColumn;
        }

        public GridColumn GridColumn { get; }
    }

    public class GridFilterBeginEditEventArgs : GridFilterEventArgs
    {
        public GridFilterBeginEditEventArgs(GridPanel gridPanel, GridColumn gridColumn) : base(gridPanel, gridColumn) { }
    }

    public class GridFilterEndEditEventArgs : GridFilterEventArgs
    {
        public GridFilterEndEditEventArgs(GridPanel gridPanel, GridColumn gridColumn) : base(gridPanel, gridColumn) { }
    }

    public class GridFilterCancelEditEventArgs : GridFilterEventArgs
    {
        public GridFilterCancelEditEventArgs(GridPanel gridPanel, GridColumn gridColumn) : base(gridPanel, gridColumn) { }
    }

    public class GridFilterHeaderClickEventArgs : GridFilterEventArgs
    {
        public GridFilterHeaderClickEventArgs(GridPanel gridPanel, GridColumn gridColumn) : base(gridPanel, gridColumn) { }
    }
}
