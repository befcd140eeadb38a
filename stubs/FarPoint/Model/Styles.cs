// Stand-in for FarPoint Spread for Windows Forms: styles, alignments, notes and grid lines of the sheet model.
using System.Drawing;
using FarPoint.Win.Spread.CellType;

namespace FarPoint.Win.Spread
{
    public enum CellHorizontalAlignment { General, Left, Center, Right }
    public enum CellVerticalAlignment { General, Top, Center, Bottom }
    /// <summary>How a cell note is shown: a pop-up on hover, always shown, or a red corner mark.</summary>
    public enum NoteStyle { PopupNote, StickyNote, CommentIndicator }
    /// <summary>How a negative number is shown (NumberCellType, CurrencyCellType).</summary>
    public enum NegativeFormat { None = 0, Parentheses = 1, Parenthesis = 1 }
    public enum GridLineType { None, Flat }

    /// <summary>The lines drawn between cells.</summary>
    public class GridLine
    {
        public GridLine() : this(GridLineType.Flat, Color.LightGray) { }
        public GridLine(GridLineType type, Color color) : this(type, color, color, color) { }
        /// <summary>The highlight and shadow colours are those of raised/lowered lines, which this stand-in draws flat.</summary>
        public GridLine(GridLineType type, Color color, Color highlightColor, Color shadowColor)
        {
            Type = type; Color = color;
        }
        public GridLineType Type { get; }
        public Color Color { get; }
    }

    /// <summary>The look a cell is painted with (a parameter of BaseCellType.IsReservedLocation).</summary>
    public class Appearance { }

    /// <summary>The style settings of a cell, row, column or sheet; a setting left unset comes from the level below
    /// (cell, then row, then column, then the sheet's DefaultStyle).</summary>
    public class StyleInfo
    {
        private CellHorizontalAlignment? hAlign;
        private CellVerticalAlignment? vAlign;
        private bool? locked, canFocus;

        public Color BackColor { get; set; } = Color.Empty;
        public Color ForeColor { get; set; } = Color.Empty;
        public Font Font { get; set; }
        public ICellType CellType { get; set; }
        public IBorder Border { get; set; }
        public Color NoteIndicatorColor { get; set; } = Color.Empty;
        /// <summary>Name of the named style this one is based on.</summary>
        public string Parent { get; set; }
        public CellHorizontalAlignment HorizontalAlignment { get { return hAlign ?? CellHorizontalAlignment.General; } set { hAlign = value; } }
        public CellVerticalAlignment VerticalAlignment { get { return vAlign ?? CellVerticalAlignment.General; } set { vAlign = value; } }
        public bool Locked { get { return locked ?? false; } set { locked = value; } }
        public bool CanFocus { get { return canFocus ?? true; } set { canFocus = value; } }

        internal bool LockedSet { get { return locked.HasValue; } }
        internal void ResetLocked() { locked = null; }

        /// <summary>Fills the settings left unset here from lower.</summary>
        internal StyleInfo Under(StyleInfo lower)
        {
            if (lower == null) return this;
            if (BackColor.IsEmpty) BackColor = lower.BackColor;
            if (ForeColor.IsEmpty) ForeColor = lower.ForeColor;
            if (NoteIndicatorColor.IsEmpty) NoteIndicatorColor = lower.NoteIndicatorColor;
            if (Font == null) Font = lower.Font;
            if (CellType == null) CellType = lower.CellType;
            if (Border == null) Border = lower.Border;
            if (Parent == null) Parent = lower.Parent;
            if (!hAlign.HasValue) hAlign = lower.hAlign;
            if (!vAlign.HasValue) vAlign = lower.vAlign;
            if (!locked.HasValue) locked = lower.locked;
            if (!canFocus.HasValue) canFocus = lower.canFocus;
            return this;
        }

        internal StyleInfo Clone()
        {
            return (StyleInfo)MemberwiseClone();
        }
    }
}
