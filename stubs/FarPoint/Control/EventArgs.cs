// Stand-in for FarPoint Spread for Windows Forms: the control's events, their arguments and handlers.
using System;
using System.Windows.Forms;

namespace FarPoint.Win.Spread
{
    public delegate void CellClickEventHandler(object sender, CellClickEventArgs e);
    public delegate void ChangeEventHandler(object sender, ChangeEventArgs e);
    public delegate void LeaveCellEventHandler(object sender, LeaveCellEventArgs e);
    public delegate void EnterCellEventHandler(object sender, EnterCellEventArgs e);
    public delegate void EditorNotifyEventHandler(object sender, EditorNotifyEventArgs e);
    public delegate void SheetTabClickEventHandler(object sender, SheetTabClickEventArgs e);
    public delegate void TopChangeEventHandler(object sender, TopChangeEventArgs e);
    public delegate void DialogKeyEventHandler(object sender, DialogKeyEventArgs e);
    public delegate void SubEditorOpeningEventHandler(object sender, SubEditorOpeningEventArgs e);

    /// <summary>A mouse click on a cell (or a header: Row or Column is -1 there).</summary>
    public class CellClickEventArgs : EventArgs
    {
        public CellClickEventArgs(int row, int column, int x, int y, MouseButtons button, bool columnHeader, bool rowHeader)
        {
            Row = row; Column = column; X = x; Y = y; Button = button; ColumnHeader = columnHeader; RowHeader = rowHeader;
        }
        public int Row { get; }
        public int Column { get; }
        public int X { get; }
        public int Y { get; }
        public MouseButtons Button { get; }
        public bool ColumnHeader { get; }
        public bool RowHeader { get; }
        public bool Cancel { get; set; }
    }

    /// <summary>The user changed the value of a cell.</summary>
    public class ChangeEventArgs : EventArgs
    {
        public ChangeEventArgs(int row, int column) { Row = row; Column = column; }
        public int Row { get; }
        public int Column { get; }
    }

    /// <summary>The active cell is about to move from (Row, Column) to (NewRow, NewColumn); Cancel keeps it.</summary>
    public class LeaveCellEventArgs : EventArgs
    {
        public LeaveCellEventArgs(int row, int column, int newRow, int newColumn)
        {
            Row = row; Column = column; NewRow = newRow; NewColumn = newColumn;
        }
        public int Row { get; }
        public int Column { get; }
        public int NewRow { get; }
        public int NewColumn { get; }
        public bool Cancel { get; set; }
    }

    /// <summary>The active cell moved to (Row, Column).</summary>
    public class EnterCellEventArgs : EventArgs
    {
        public EnterCellEventArgs(int row, int column) { Row = row; Column = column; }
        public int Row { get; }
        public int Column { get; }
    }

    /// <summary>Something happened in a cell's editor (button clicked, combo closed, text edited).</summary>
    public class EditorNotifyEventArgs : EventArgs
    {
        public EditorNotifyEventArgs(Control editingControl, int row, int column)
        {
            EditingControl = editingControl; Row = row; Column = column;
        }
        public Control EditingControl { get; }
        public int Row { get; }
        public int Column { get; }
    }

    /// <summary>A sheet tab was clicked; Cancel keeps the current sheet.</summary>
    public class SheetTabClickEventArgs : EventArgs
    {
        public SheetTabClickEventArgs(int sheetTabIndex) { SheetTabIndex = sheetTabIndex; }
        public int SheetTabIndex { get; }
        public bool Cancel { get; set; }
    }

    /// <summary>The top row of the view changed (vertical scroll).</summary>
    public class TopChangeEventArgs : EventArgs
    {
        public TopChangeEventArgs(int oldTop, int newTop) { OldTop = oldTop; NewTop = newTop; }
        public int OldTop { get; }
        public int NewTop { get; }
        public int RowViewportIndex { get { return 0; } }
    }

    /// <summary>A dialog key (arrows, Tab, Enter, Escape, paging keys) was pressed; Handled stops the control's own action.</summary>
    public class DialogKeyEventArgs : KeyEventArgs
    {
        public DialogKeyEventArgs(Keys keyData) : base(keyData) { }
    }

    /// <summary>Arguments of a scroll tip request.</summary>
    public class ScrollTipFetchEventArgs : EventArgs
    {
        public ScrollTipFetchEventArgs(int row, int column) { Row = row; Column = column; }
        public int Row { get; }
        public int Column { get; }
        public bool ShowTip { get; set; }
        public string TipText { get; set; }
    }

    /// <summary>Arguments of an edit about to start.</summary>
    public class EditModeStartingEventArgs : EventArgs
    {
        public EditModeStartingEventArgs(int row, int column) { Row = row; Column = column; }
        public int Row { get; }
        public int Column { get; }
        public bool Cancel { get; set; }
    }

    /// <summary>A cell's sub-editor (drop-down calendar or calculator) is about to open; Cancel keeps it closed.</summary>
    public class SubEditorOpeningEventArgs : EventArgs
    {
        public SubEditorOpeningEventArgs(int row, int column) { Row = row; Column = column; }
        public int Row { get; }
        public int Column { get; }
        public bool Cancel { get; set; }
    }
}
