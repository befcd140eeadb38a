// Stand-in for FarPoint Spread for Windows Forms: the control's policy and option enums.
namespace FarPoint.Win
{
    /// <summary>Whether the control draws with the system's visual styles.</summary>
    public enum VisualStyles { Auto = 0, On = 1, Off = 2 }
}
namespace FarPoint.Win.Spread
{
    /// <summary>When a scroll bar is shown.</summary>
    public enum ScrollBarPolicy { AsNeeded = 0, Always = 1, Never = 2 }
    /// <summary>Whether the sheet follows the scroll box while it is dragged.</summary>
    public enum ScrollBarTrackPolicy { Off = 0, Vertical = 1, Horizontal = 2, Both = 3 }
    /// <summary>Whether a tip shows the row/column while scrolling.</summary>
    public enum ScrollTipPolicy { Off = 0, Vertical = 1, Horizontal = 2, Both = 3 }
    /// <summary>How the text of a cell too narrow for it is shown on hover.</summary>
    public enum TextTipPolicy { Off = 0, Fixed = 1, Floating = 2, FixedFocusOnly = 3, FloatingFocusOnly = 4 }
    /// <summary>When the split boxes are shown.</summary>
    public enum SplitBoxPolicy { AsNeeded = 0, Always = 1, Never = 2 }
    /// <summary>When the sheet tabs are shown.</summary>
    public enum TabStripPolicy { AsNeeded = 0, Always = 1, Never = 2 }
    /// <summary>When button cells draw their button.</summary>
    public enum ButtonDrawModes { CurrentCell = 0, CurrentRow = 1, CurrentColumn = 2, Always = 3 }
    /// <summary>The look of the control.</summary>
    public enum DefaultSpreadSkins { Default = 0, Classic = 1, Colorful = 2 }
    /// <summary>The places of the control a cursor can be set for (SetCursor).</summary>
    public enum CursorType { Normal = 0, ColumnHeader = 1, RowHeader = 2, LockedCell = 3, ColumnResize = 4, RowResize = 5, Default = 6, MouseOver = 7 }
    /// <summary>Which key map applies: the control focused, or a child of it (the editor) focused.</summary>
    public enum InputMapMode { WhenFocused = 0, WhenAncestorOfFocused = 1 }
    /// <summary>The actions a keystroke can be mapped to.</summary>
    public enum SpreadActions
    {
        None, MoveToNextRow, MoveToPreviousRow, MoveToNextColumn, MoveToPreviousColumn,
        MoveToNextColumnWrap, MoveToPreviousColumnWrap, MoveToFirstColumn, MoveToLastColumn,
        MoveToNextPageOfRows, MoveToPreviousPageOfRows, MoveToNextSheet, MoveToPreviousSheet,
        StartEditing, CancelEditing, ClearCell
    }
}
