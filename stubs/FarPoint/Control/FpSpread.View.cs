// Stand-in for FarPoint Spread for Windows Forms: the FpSpread view (layout, scrolling, painting of the active sheet, cell notes).
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace FarPoint.Win.Spread
{
    public partial class FpSpread
    {
        private const int TabArrowWidth = 16;

        private class Viewport { public int TopRow; public int LeftColumn; }
        private readonly Dictionary<SheetView, Viewport> viewports = new Dictionary<SheetView, Viewport>();
        private int firstTab;
        private bool inScrollUpdate;

        // Parts of the control, worked out by LayoutParts.
        private Rectangle cellsRect, colHeaderRect, rowHeaderRect, tabsRect;

        private Viewport ViewOf(SheetView sv)
        {
            Viewport v;
            if (!viewports.TryGetValue(sv, out v)) viewports[sv] = v = new Viewport();
            return v;
        }

        private int TopRow(SheetView sv)
        {
            Viewport v = ViewOf(sv);
            v.TopRow = Math.Max(0, Math.Min(v.TopRow, MaxFirst(sv, true)));
            return v.TopRow;
        }

        private int LeftColumn(SheetView sv)
        {
            Viewport v = ViewOf(sv);
            v.LeftColumn = Math.Max(0, Math.Min(v.LeftColumn, MaxFirst(sv, false)));
            return v.LeftColumn;
        }

        /// <summary>The last top row (left column) to scroll to: the one that puts the last row (column) at the bottom (right).</summary>
        private int MaxFirst(SheetView sv, bool rows)
        {
            return FirstShowing(sv, rows, (rows ? sv.RowCount : sv.ColumnCount) - 1);
        }

        /// <summary>The smallest top row (left column) that still shows row (column) 'last' whole.</summary>
        private int FirstShowing(SheetView sv, bool rows, int last)
        {
            float room = rows ? cellsRect.Height : cellsRect.Width, used = 0;
            if (room <= 0) return Math.Max(0, last);
            int first = last;
            for (int i = last; i >= 0; i--)
            {
                if (!(rows ? RowShown(sv, i) : ColumnShown(sv, i))) continue;
                used += rows ? sv.Rows[i].Height : sv.Columns[i].Width;
                if (used > room) return Math.Max(0, first);
                first = i;
            }
            return 0;
        }

        /// <summary>Called by the model when a sheet is Reset: its view goes back to the top-left cell.</summary>
        internal void OnSheetReset(SheetView sheet)
        {
            viewports.Remove(sheet);
            OnModelChanged(sheet);
        }

        /// <summary>Scrolls the active sheet so that a row is the top row of the view.</summary>
        public void SetViewportTopRow(int rowViewportIndex, int row)
        {
            // In this stub rowViewportIndex is ignored, as it is in the sheet overload below: each
            // sheet keeps one scroll position. Spread can split a sheet into several viewports,
            // each scrolled on its own.
            if (ActiveSheetIndex >= 0) SetViewportTopRow(ActiveSheetIndex, rowViewportIndex, row);
        }

        /// <summary>Scrolls a sheet so that a row is the top row of its view.</summary>
        public void SetViewportTopRow(int sheetIndex, int rowViewportIndex, int row)
        {
            if (sheetIndex < 0 || sheetIndex >= Sheets.Count) return;
            SheetView sv = Sheets[sheetIndex];
            int old = TopRow(sv);
            ViewOf(sv).TopRow = Math.Max(0, row);
            if (sv == ActiveSheet) AfterScroll(old);
        }

        /// <summary>The cell under a point of the control (Row/Column -1 when the point is on no cell).</summary>
        public FarPoint.Win.Spread.Model.CellRange GetCellFromPixel(int rowViewportIndex, int columnViewportIndex, int x, int y)
        {
            int r, c;
            LayoutParts();
            if (!HitCell(new Point(x, y), out r, out c)) { r = -1; c = -1; }
            return new FarPoint.Win.Spread.Model.CellRange(r, c, 1, 1);
        }

        private void OnActiveSheetShown()
        {
            if (activeSheetIndex < firstTab) firstTab = activeSheetIndex;
            UpdateScrollBars();
            Invalidate();
            if (EditModePermanent && Focused) StartEditing(null, false);
        }

        #region Geometry

        private static bool RowShown(SheetView sv, int r) { return sv.Rows[r].Visible && sv.Rows[r].Height > 0; }
        private static bool ColumnShown(SheetView sv, int c) { return sv.Columns[c].Visible && sv.Columns[c].Width > 0; }

        private int ColumnHeaderHeight(SheetView sv)
        {
            // Only the first column-header row counts here, whereas Spread stacks all its
            // column-header rows and sums their heights.
            return sv.ColumnHeader.Visible ? (int)sv.ColumnHeader.Rows.Get(0).Height : 0;
        }

        private int RowHeaderWidthOf(SheetView sv)
        {
            // Only the first row-header column counts here, whereas Spread lays out all its
            // row-header columns side by side.
            return sv.RowHeader.Visible ? (int)sv.RowHeader.Columns.Get(0).Width : 0;
        }

        private bool TabsShown()
        {
            if (TabStripPolicy == TabStripPolicy.Never) return false;
            if (TabStripPolicy == TabStripPolicy.Always) return Sheets.Count > 0;
            int n = 0;
            foreach (SheetView s in Sheets) if (s.Visible) n++;
            return n > 1;
        }

        /// <summary>Places the scroll bars, the tabs, the headers and the cells in the client area.</summary>
        private void LayoutParts()
        {
            Rectangle inner = ClientRectangle;
            int b = BorderStyle == BorderStyle.None ? 0 : BorderStyle == BorderStyle.FixedSingle ? 1 : 2;
            inner.Inflate(-b, -b);
            SheetView sv = ActiveSheet;
            int sbw = SystemInformation.VerticalScrollBarWidth, sbh = SystemInformation.HorizontalScrollBarHeight;
            bool tabs = TabsShown();
            int chh = sv == null ? 0 : ColumnHeaderHeight(sv), rhw = sv == null ? 0 : RowHeaderWidthOf(sv);
            bool vbar = VerticalScrollBarPolicy == ScrollBarPolicy.Always, hbar = HorizontalScrollBarPolicy == ScrollBarPolicy.Always;
            if (sv != null)
            {
                float th = Offset(sv, 0, sv.RowCount, true), tw = Offset(sv, 0, sv.ColumnCount, false);
                for (int pass = 0; pass < 2; pass++)
                {
                    int h = inner.Height - chh - (hbar || tabs ? sbh : 0), w = inner.Width - rhw - (vbar ? sbw : 0);
                    if (VerticalScrollBarPolicy == ScrollBarPolicy.AsNeeded) vbar = th > h || TopRow(sv) > 0;
                    if (HorizontalScrollBarPolicy == ScrollBarPolicy.AsNeeded) hbar = tw > w || LeftColumn(sv) > 0;
                }
            }
            else { vbar = false; hbar = false; }
            int bottom = hbar || tabs ? sbh : 0;
            int right = vbar ? sbw : 0;
            Rectangle data = new Rectangle(inner.X, inner.Y, Math.Max(0, inner.Width - right), Math.Max(0, inner.Height - bottom));
            colHeaderRect = new Rectangle(data.X + rhw, data.Y, Math.Max(0, data.Width - rhw), chh);
            rowHeaderRect = new Rectangle(data.X, data.Y + chh, rhw, Math.Max(0, data.Height - chh));
            cellsRect = new Rectangle(data.X + rhw, data.Y + chh, Math.Max(0, data.Width - rhw), Math.Max(0, data.Height - chh));
            int tabsWidth = !tabs ? 0 : hbar ? inner.Width * 3 / 5 : inner.Width;
            tabsRect = new Rectangle(inner.X, inner.Bottom - bottom, tabsWidth, bottom);
            VerticalScrollBar.Bounds = new Rectangle(data.Right, inner.Y, sbw, data.Height);
            VerticalScrollBar.Visible = vbar;
            HorizontalScrollBar.Bounds = new Rectangle(inner.X + tabsWidth, inner.Bottom - bottom, Math.Max(0, inner.Width - tabsWidth - right), bottom);
            HorizontalScrollBar.Visible = hbar;
        }

        /// <summary>Rows (columns) of a sheet shown from one on, over a length: index, position and size of each.</summary>
        private static List<RowCol> Shown(SheetView sv, bool rows, int first, float start, float length)
        {
            List<RowCol> list = new List<RowCol>();
            float pos = start;
            for (int i = Math.Max(0, first); i < (rows ? sv.RowCount : sv.ColumnCount) && pos < start + length; i++)
            {
                if (!(rows ? RowShown(sv, i) : ColumnShown(sv, i))) continue;
                float size = rows ? sv.Rows[i].Height : sv.Columns[i].Width;
                list.Add(new RowCol(i, pos, size));
                pos += size;
            }
            return list;
        }

        private struct RowCol
        {
            public RowCol(int index, float pos, float size) { Index = index; Pos = pos; Size = size; }
            public int Index;
            public float Pos;
            public float Size;
        }

        /// <summary>The cell at a point of the control, on the active sheet (the anchor of a span); uses the last layout.</summary>
        private bool HitCell(Point p, out int row, out int col)
        {
            row = -1; col = -1;
            SheetView sv = ActiveSheet;
            if (sv == null || !cellsRect.Contains(p)) return false;
            foreach (RowCol r in Shown(sv, true, TopRow(sv), cellsRect.Y, cellsRect.Height))
                if (p.Y >= r.Pos && p.Y < r.Pos + r.Size) { row = r.Index; break; }
            foreach (RowCol c in Shown(sv, false, LeftColumn(sv), cellsRect.X, cellsRect.Width))
                if (p.X >= c.Pos && p.X < c.Pos + c.Size) { col = c.Index; break; }
            if (row < 0 || col < 0) { row = -1; col = -1; return false; }
            FarPoint.Win.Spread.Model.CellRange span = sv.GetSpanCell(row, col);
            if (span != null) { row = span.Row; col = span.Column; }
            return true;
        }

        /// <summary>Rectangle of a cell (its whole span) on the screen, relative to the view's top-left cell.</summary>
        private Rectangle CellBounds(SheetView sv, int row, int col)
        {
            int rows = 1, cols = 1;
            FarPoint.Win.Spread.Model.CellRange span = sv.GetSpanCell(row, col);
            if (span != null) { row = span.Row; col = span.Column; rows = span.RowCount; cols = span.ColumnCount; }
            float y = Offset(sv, TopRow(sv), row, true) + cellsRect.Y, x = Offset(sv, LeftColumn(sv), col, false) + cellsRect.X;
            float h = Offset(sv, row, row + rows, true), w = Offset(sv, col, col + cols, false);
            return Rectangle.Round(new RectangleF(x, y, w, h));
        }

        /// <summary>Distance from row (column) 'from' to row (column) 'to', negative when 'to' comes first.</summary>
        private static float Offset(SheetView sv, int from, int to, bool rows)
        {
            float d = 0;
            int lo = Math.Min(from, to), hi = Math.Max(from, to);
            for (int i = lo; i < hi; i++)
                if (rows ? RowShown(sv, i) : ColumnShown(sv, i)) d += rows ? sv.Rows[i].Height : sv.Columns[i].Width;
            return to >= from ? d : -d;
        }

        #endregion

        #region Scrolling

        private void UpdateScrollBars()
        {
            // The program clears the spread's Controls before loading a template: the bars come back.
            if (VerticalScrollBar.Parent != this) Controls.Add(VerticalScrollBar);
            if (HorizontalScrollBar.Parent != this) Controls.Add(HorizontalScrollBar);
            SheetView sv = ActiveSheet;
            LayoutParts();
            if (sv == null) return;
            inScrollUpdate = true;
            try
            {
                // Scroll values are row (column) indexes, from 0 to the last top row (left column).
                int visRows = Math.Max(1, Shown(sv, true, TopRow(sv), cellsRect.Y, cellsRect.Height).Count - 1);
                VerticalScrollBar.Value = 0;
                VerticalScrollBar.LargeChange = visRows;
                VerticalScrollBar.Maximum = MaxFirst(sv, true) + visRows - 1;
                VerticalScrollBar.Value = TopRow(sv);
                int visCols = Math.Max(1, Shown(sv, false, LeftColumn(sv), cellsRect.X, cellsRect.Width).Count - 1);
                HorizontalScrollBar.Value = 0;
                HorizontalScrollBar.LargeChange = visCols;
                HorizontalScrollBar.Maximum = MaxFirst(sv, false) + visCols - 1;
                HorizontalScrollBar.Value = LeftColumn(sv);
            }
            finally { inScrollUpdate = false; }
            PositionEditor();
        }

        private void VerticalScrollBar_Scroll(object sender, ScrollEventArgs e)
        {
            SheetView sv = ActiveSheet;
            if (sv == null || inScrollUpdate) return;
            if (e.Type == ScrollEventType.ThumbTrack && (ScrollBarTrackPolicy & ScrollBarTrackPolicy.Vertical) == 0) return;
            int old = TopRow(sv);
            ViewOf(sv).TopRow = e.NewValue;
            AfterScroll(old);
        }

        private void HorizontalScrollBar_Scroll(object sender, ScrollEventArgs e)
        {
            SheetView sv = ActiveSheet;
            if (sv == null || inScrollUpdate) return;
            if (e.Type == ScrollEventType.ThumbTrack && (ScrollBarTrackPolicy & ScrollBarTrackPolicy.Horizontal) == 0) return;
            ViewOf(sv).LeftColumn = e.NewValue;
            UpdateScrollBars();
            Invalidate();
        }

        /// <summary>After the top row changed: scroll bars, editor, repaint and TopChange.</summary>
        private void AfterScroll(int oldTop)
        {
            SheetView sv = ActiveSheet;
            UpdateScrollBars();
            Invalidate();
            int top = TopRow(sv);
            if (top != oldTop && TopChange != null) TopChange(this, new TopChangeEventArgs(oldTop, top));
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            base.OnMouseWheel(e);
            SheetView sv = ActiveSheet;
            if (sv == null) return;
            int old = TopRow(sv), step = 3 * Math.Max(1, VerticalScrollBar.SmallChange);
            int r = old;
            for (int n = 0; n < step; n++)
            {
                int next = r + (e.Delta < 0 ? 1 : -1);
                while (next >= 0 && next < sv.RowCount && !RowShown(sv, next)) next += e.Delta < 0 ? 1 : -1;
                if (next < 0 || next >= sv.RowCount) break;
                r = next;
            }
            ViewOf(sv).TopRow = r;
            AfterScroll(old);
        }

        /// <summary>Scrolls the active sheet so that a cell is in the view.</summary>
        private void ShowCell(int row, int col)
        {
            SheetView sv = ActiveSheet;
            LayoutParts();
            if (cellsRect.Width <= 0 || cellsRect.Height <= 0) return;
            Viewport v = ViewOf(sv);
            int old = TopRow(sv);
            if (row < v.TopRow) v.TopRow = row;
            else v.TopRow = Math.Max(v.TopRow, FirstShowing(sv, true, row));
            if (col < v.LeftColumn) v.LeftColumn = col;
            else v.LeftColumn = Math.Max(v.LeftColumn, FirstShowing(sv, false, col));
            AfterScroll(old);
        }

        protected override void OnLayout(LayoutEventArgs e)
        {
            base.OnLayout(e);
            // A child being taken off (Controls.Clear before a template is loaded): the bars come back with the next sheet
            // shown; put back here, the clearing would never end.
            if (e.AffectedProperty == "Parent" && e.AffectedComponent is Control && !Controls.Contains((Control)e.AffectedComponent)) return;
            UpdateScrollBars();
        }

        #endregion

        #region Painting

        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            g.Clear(BackColor);
            LayoutParts();
            SheetView sv = ActiveSheet;
            if (sv != null && !initializing)
            {
                Color gray = sv.GrayAreaBackColor.IsEmpty ? SystemColors.ControlDark : sv.GrayAreaBackColor;
                using (SolidBrush b = new SolidBrush(gray)) g.FillRectangle(b, cellsRect);
                List<RowCol> rows = Shown(sv, true, TopRow(sv), cellsRect.Y, cellsRect.Height);
                List<RowCol> cols = Shown(sv, false, LeftColumn(sv), cellsRect.X, cellsRect.Width);
                g.SetClip(cellsRect);
                try
                {
                    DrawCells(g, sv, rows, cols, true, true);
                    DrawSelections(g, sv, rows, cols);
                }
                catch (InvalidOperationException)
                {
                    // The program's background workers (ProgressForm) fill sheets while the view repaints: paint again later.
                    modelDirty = true;
                }
                g.ResetClip();
                DrawHeaders(g, sv, rows, cols);
            }
            DrawTabs(g);
            if (BorderStyle != BorderStyle.None)
                ControlPaint.DrawBorder3D(g, ClientRectangle, BorderStyle == BorderStyle.FixedSingle ? Border3DStyle.Flat : Border3DStyle.Sunken);
        }

        /// <summary>
        /// Draws the cells of the given rows and columns (positions in the Graphics' units): back colours, grid lines,
        /// texts as the cell types format them, spans, borders. Shared by the screen and the printer.
        /// </summary>
        private void DrawCells(Graphics g, SheetView sv, List<RowCol> rows, List<RowCol> cols, bool screen, bool gridLines)
        {
            if (rows.Count == 0 || cols.Count == 0) return;
            Dictionary<int, RowCol> colAt = new Dictionary<int, RowCol>();
            foreach (RowCol c in cols) colAt[c.Index] = c;
            RectangleF area = RectangleF.FromLTRB(cols[0].Pos, rows[0].Pos, cols[cols.Count - 1].Pos + cols[cols.Count - 1].Size, rows[rows.Count - 1].Pos + rows[rows.Count - 1].Size);
            Color defaultBack = sv.DefaultStyle.BackColor.IsEmpty ? SystemColors.Window : sv.DefaultStyle.BackColor;
            using (SolidBrush b = new SolidBrush(defaultBack)) g.FillRectangle(b, area);

            // Cell rectangles (a span takes the rectangle of all its cells; cells it covers are skipped).
            List<KeyValuePair<Point, RectangleF>> cells = new List<KeyValuePair<Point, RectangleF>>();
            HashSet<Point> spansDone = new HashSet<Point>();
            foreach (RowCol r in rows)
                foreach (RowCol c in cols)
                {
                    FarPoint.Win.Spread.Model.CellRange span = sv.GetSpanCell(r.Index, c.Index);
                    if (span == null) { cells.Add(new KeyValuePair<Point, RectangleF>(new Point(c.Index, r.Index), new RectangleF(c.Pos, r.Pos, c.Size, r.Size))); continue; }
                    Point anchor = new Point(span.Column, span.Row);
                    if (!spansDone.Add(anchor)) continue;
                    float y = r.Pos + Offset(sv, r.Index, span.Row, true), x = c.Pos + Offset(sv, c.Index, span.Column, false);
                    float h = Offset(sv, span.Row, span.Row + span.RowCount, true), w = Offset(sv, span.Column, span.Column + span.ColumnCount, false);
                    cells.Add(new KeyValuePair<Point, RectangleF>(anchor, new RectangleF(x, y, w, h)));
                }

            Dictionary<Point, StyleInfo> looks = new Dictionary<Point, StyleInfo>();
            foreach (KeyValuePair<Point, RectangleF> kv in cells)
            {
                StyleInfo l = sv.Composite(kv.Key.Y, kv.Key.X);
                looks[kv.Key] = l;
                if (!l.BackColor.IsEmpty) using (SolidBrush b = new SolidBrush(l.BackColor)) g.FillRectangle(b, kv.Value);
            }
            if (gridLines)
            {
                GridLine hl = sv.HorizontalGridLine, vl = sv.VerticalGridLine;
                bool hOn = hl == null || hl.Type != GridLineType.None, vOn = vl == null || vl.Type != GridLineType.None;
                using (Pen hp = new Pen(hl == null || hl.Color.IsEmpty ? Color.LightGray : hl.Color, 0))
                using (Pen vp = new Pen(vl == null || vl.Color.IsEmpty ? Color.LightGray : vl.Color, 0))
                    foreach (KeyValuePair<Point, RectangleF> kv in cells)
                    {
                        RectangleF rc = kv.Value;
                        if (hOn) g.DrawLine(hp, rc.Left, rc.Bottom - 1, rc.Right - 1, rc.Bottom - 1);
                        if (vOn) g.DrawLine(vp, rc.Right - 1, rc.Top, rc.Right - 1, rc.Bottom - 1);
                    }
            }
            foreach (KeyValuePair<Point, RectangleF> kv in cells)
                DrawCellContent(g, sv, kv.Key.Y, kv.Key.X, kv.Value, looks[kv.Key], colAt, screen);
            foreach (KeyValuePair<Point, RectangleF> kv in cells)
            {
                IBorder border = looks[kv.Key].Border;
                if (border != null) border.Paint(g, Rectangle.Round(kv.Value));
            }
            if (screen)
                foreach (KeyValuePair<Point, RectangleF> kv in cells)
                    if (!string.IsNullOrEmpty(sv.GetData(kv.Key.Y, kv.Key.X)?.Note)) DrawNoteIndicator(g, kv.Value, looks[kv.Key].NoteIndicatorColor);
        }

        private void DrawCellContent(Graphics g, SheetView sv, int r, int c, RectangleF rc, StyleInfo l,
                                     Dictionary<int, RowCol> colAt, bool screen)
        {
            Font font = l.Font ?? Font;
            Color fore = l.ForeColor.IsEmpty ? SystemColors.WindowText : l.ForeColor;
            object ct = l.CellType;
            FarPoint.Win.Spread.CellType.GeneralCellType gt = ct as FarPoint.Win.Spread.CellType.GeneralCellType;
            if (gt != null && gt.BackgroundImage != null) gt.BackgroundImage.Paint(g, Rectangle.Round(rc));
            FarPoint.Win.Spread.CellType.CheckBoxCellType cbt = ct as FarPoint.Win.Spread.CellType.CheckBoxCellType;
            if (cbt != null)
            {
                // The box, centred; with a caption, the box at the left and the caption beside it.
                int size = (int)Math.Min(13, Math.Min(rc.Width, rc.Height) - 2);
                if (size <= 2) return;
                bool caption = !string.IsNullOrEmpty(cbt.Caption);
                float bx = caption ? rc.X + 3 : rc.X + (rc.Width - size) / 2;
                Rectangle box = new Rectangle((int)bx, (int)(rc.Y + (rc.Height - size) / 2), size, size);
                bool on = IsChecked(sv.GetValue(r, c));
                ControlPaint.DrawCheckBox(g, box, ButtonState.Flat | (on ? ButtonState.Checked : ButtonState.Normal));
                if (caption)
                    DrawText(g, cbt.Caption, font, fore, RectangleF.FromLTRB(box.Right + 2, rc.Top, rc.Right, rc.Bottom),
                             CellHorizontalAlignment.Left, l.VerticalAlignment, false);
                return;
            }
            string text;
            if (ct is FarPoint.Win.Spread.CellType.ButtonCellType)
            {
                FarPoint.Win.Spread.CellType.ButtonCellType bt = (FarPoint.Win.Spread.CellType.ButtonCellType)ct;
                Rectangle face = Rectangle.Round(rc);
                face.Inflate(-1, -1);
                if (face.Width > 2 && face.Height > 2) ControlPaint.DrawButton(g, face, ButtonState.Normal);
                text = string.IsNullOrEmpty(bt.Text) ? sv.GetText(r, c) : bt.Text;
                DrawText(g, text, font, bt.TextColor.IsEmpty ? SystemColors.ControlText : bt.TextColor, rc,
                         CellHorizontalAlignment.Center, CellVerticalAlignment.Center, false);
                return;
            }
            text = sv.GetText(r, c);
            if (screen && ct is FarPoint.Win.Spread.CellType.ComboBoxCellType && sv == ActiveSheet && r == sv.ActiveRowIndex
                && c == sv.ActiveColumnIndex && editor == null)
            {
                float bw = Math.Min(16, rc.Width / 2);
                ControlPaint.DrawComboButton(g, Rectangle.Round(new RectangleF(rc.Right - bw - 1, rc.Y + 1, bw, rc.Height - 2)), ButtonState.Normal);
                rc.Width -= bw + 1;
            }
            if (string.IsNullOrEmpty(text)) return;
            CellHorizontalAlignment ha = l.HorizontalAlignment;
            if (ha == CellHorizontalAlignment.General)
                ha = IsNumber(sv.GetValue(r, c)) ? CellHorizontalAlignment.Right : CellHorizontalAlignment.Left;
            bool wrap = false;
            FarPoint.Win.Spread.CellType.TextCellType tt = ct as FarPoint.Win.Spread.CellType.TextCellType;
            if (tt != null) wrap = tt.WordWrap || tt.Multiline;
            if (gt != null) wrap = gt.WordWrap;
            if (!wrap && AllowCellOverflow && ha == CellHorizontalAlignment.Left && g.MeasureString(text, font).Width > rc.Width)
            {
                // Run the text on over the empty cells at its right.
                for (int n = c + 1; n < sv.ColumnCount && colAt.ContainsKey(n); n++)
                {
                    if (sv.GetSpanCell(r, n) != null || !string.IsNullOrEmpty(sv.GetText(r, n))) break;
                    rc.Width += colAt[n].Size;
                }
            }
            DrawText(g, text, font, fore, rc, ha, l.VerticalAlignment, wrap);
        }

        private static void DrawText(Graphics g, string text, Font font, Color color, RectangleF rc,
                                     CellHorizontalAlignment ha, CellVerticalAlignment va, bool wrap)
        {
            using (StringFormat sf = new StringFormat())
            using (SolidBrush b = new SolidBrush(color))
            {
                sf.Alignment = ha == CellHorizontalAlignment.Right ? StringAlignment.Far
                             : ha == CellHorizontalAlignment.Center ? StringAlignment.Center : StringAlignment.Near;
                sf.LineAlignment = va == CellVerticalAlignment.Top ? StringAlignment.Near
                                 : va == CellVerticalAlignment.Bottom ? StringAlignment.Far : StringAlignment.Center;
                if (!wrap) sf.FormatFlags |= StringFormatFlags.NoWrap;
                sf.Trimming = StringTrimming.None;
                RectangleF inner = RectangleF.Inflate(rc, -2, -1);
                g.DrawString(text, font, b, inner, sf);
            }
        }

        internal static bool IsChecked(object value)
        {
            if (value is bool) return (bool)value;
            if (value == null) return false;
            string s = value.ToString().Trim();
            return s == "1" || s.Equals("true", StringComparison.OrdinalIgnoreCase);
        }

        private static bool IsNumber(object v)
        {
            return v is double || v is int || v is decimal || v is float || v is long || v is short;
        }

        private void DrawSelections(Graphics g, SheetView sv, List<RowCol> rows, List<RowCol> cols)
        {
            if (rows.Count == 0 || cols.Count == 0) return;
            using (SolidBrush sel = new SolidBrush(Color.FromArgb(60, SystemColors.Highlight)))
                foreach (FarPoint.Win.Spread.Model.CellRange cr in sv.GetSelections())
                {
                    RectangleF rc = RangeRect(sv, rows[0], cols[0], cr.Row < 0 ? 0 : cr.Row, cr.Column < 0 ? 0 : cr.Column,
                                              cr.Row < 0 ? sv.RowCount : cr.RowCount, cr.Column < 0 ? sv.ColumnCount : cr.ColumnCount);
                    g.FillRectangle(sel, rc);
                }
            int ar = sv.ActiveRowIndex, ac = sv.ActiveColumnIndex;
            if (FocusRenderer != null && ar >= 0 && ac >= 0 && ar < sv.RowCount && ac < sv.ColumnCount)
            {
                // When any FocusRenderer is set, this stub draws its own 2-pixel black frame,
                // unlike Spread, which leaves the painting of the active cell's focus to that
                // renderer.
                Rectangle rc = CellBounds(sv, ar, ac);
                using (Pen p = new Pen(Color.Black, 2)) g.DrawRectangle(p, rc.X + 1, rc.Y + 1, rc.Width - 2, rc.Height - 2);
            }
        }

        private static RectangleF RangeRect(SheetView sv, RowCol top, RowCol left, int row, int col, int rowCount, int colCount)
        {
            float y = top.Pos + Offset(sv, top.Index, row, true), x = left.Pos + Offset(sv, left.Index, col, false);
            return new RectangleF(x, y, Offset(sv, col, col + colCount, false), Offset(sv, row, row + rowCount, true));
        }

        private void DrawHeaders(Graphics g, SheetView sv, List<RowCol> rows, List<RowCol> cols)
        {
            using (Pen line = new Pen(SystemColors.ControlDark))
            {
                if (colHeaderRect.Height > 0)
                {
                    g.FillRectangle(SystemBrushes.Control, new Rectangle(rowHeaderRect.X, colHeaderRect.Y, colHeaderRect.Right - rowHeaderRect.X, colHeaderRect.Height));
                    g.SetClip(colHeaderRect);
                    DrawHeaderCells(g, sv, cols, false, colHeaderRect.Y, colHeaderRect.Height, Font, line);
                    g.ResetClip();
                }
                if (rowHeaderRect.Width > 0)
                {
                    g.FillRectangle(SystemBrushes.Control, rowHeaderRect);
                    g.SetClip(rowHeaderRect);
                    DrawHeaderCells(g, sv, rows, true, rowHeaderRect.X, rowHeaderRect.Width, Font, line);
                    g.ResetClip();
                }
            }
        }

        /// <summary>The header cells along rows (numbers) or columns (labels); 'at' and 'depth' place the strip across.</summary>
        private static void DrawHeaderCells(Graphics g, SheetView sv, List<RowCol> items, bool rows, float at, float depth, Font f, Pen line)
        {
            foreach (RowCol i in items)
            {
                RectangleF rc = rows ? new RectangleF(at, i.Pos, depth, i.Size) : new RectangleF(i.Pos, at, i.Size, depth);
                g.DrawRectangle(line, rc.X, rc.Y, rc.Width - 1, rc.Height - 1);
                // Header cells here always show row numbers and generated column labels, and text
                // or labels set on the header cells are never drawn, unlike Spread, which paints
                // the headers' own cell text.
                DrawText(g, rows ? (i.Index + 1).ToString() : ColumnLabel(sv, i.Index), f, SystemColors.ControlText, rc,
                         CellHorizontalAlignment.Center, CellVerticalAlignment.Center, false);
            }
        }

        /// <summary>Column header label: letters (A, B, ..., AA) in A1 style, numbers in R1C1 style.</summary>
        private static string ColumnLabel(SheetView sv, int col)
        {
            if (sv.ReferenceStyle == FarPoint.Win.Spread.Model.ReferenceStyle.R1C1) return (col + 1).ToString();
            string s = "";
            for (int n = col + 1; n > 0; n = (n - 1) / 26) s = (char)('A' + (n - 1) % 26) + s;
            return s;
        }

        /// <summary>Tabs of the visible sheets, from firstTab on: sheet index and rectangle.</summary>
        private List<KeyValuePair<int, Rectangle>> TabRects(Graphics g)
        {
            List<KeyValuePair<int, Rectangle>> list = new List<KeyValuePair<int, Rectangle>>();
            if (tabsRect.Width <= 0) return list;
            int x = tabsRect.X + 2 * TabArrowWidth + 2;
            for (int i = Math.Max(0, firstTab); i < Sheets.Count && x < tabsRect.Right; i++)
            {
                if (!Sheets[i].Visible) continue;
                int w = (int)g.MeasureString(Sheets[i].SheetName ?? "", Font).Width + 16;
                list.Add(new KeyValuePair<int, Rectangle>(i, new Rectangle(x, tabsRect.Y, w, tabsRect.Height - 1)));
                x += w;
            }
            return list;
        }

        private void DrawTabs(Graphics g)
        {
            if (tabsRect.Width <= 0) return;
            g.FillRectangle(SystemBrushes.Control, tabsRect);
            ControlPaint.DrawScrollButton(g, new Rectangle(tabsRect.X, tabsRect.Y, TabArrowWidth, tabsRect.Height), ScrollButton.Left, ButtonState.Flat);
            ControlPaint.DrawScrollButton(g, new Rectangle(tabsRect.X + TabArrowWidth, tabsRect.Y, TabArrowWidth, tabsRect.Height), ScrollButton.Right, ButtonState.Flat);
            g.SetClip(tabsRect);
            foreach (KeyValuePair<int, Rectangle> t in TabRects(g))
            {
                Color c = TabStrip.GetBackColor(Sheets[t.Key]);
                bool active = t.Key == ActiveSheetIndex;
                using (SolidBrush b = new SolidBrush(!c.IsEmpty ? c : active ? SystemColors.Window : SystemColors.Control))
                    g.FillRectangle(b, t.Value);
                g.DrawRectangle(SystemPens.ControlDark, t.Value);
                Font f = active ? new Font(Font, FontStyle.Bold) : Font;
                DrawText(g, Sheets[t.Key].SheetName, f, SystemColors.ControlText, t.Value, CellHorizontalAlignment.Center, CellVerticalAlignment.Center, false);
                if (active) f.Dispose();
            }
            g.ResetClip();
        }

        #endregion

        #region Notes

        private const int NoteIndicatorSize = 6;
        private Label noteTip;
        private Point noteCell = new Point(-1, -1);

        /// <summary>The mark of a cell with a note: a small triangle in its top right corner (red unless the style names a colour).</summary>
        private static void DrawNoteIndicator(Graphics g, RectangleF rc, Color color)
        {
            float right = rc.Right - 1, top = rc.Top;
            using (SolidBrush b = new SolidBrush(color.IsEmpty ? Color.Red : color))
                g.FillPolygon(b, new[] { new PointF(right - NoteIndicatorSize, top), new PointF(right, top), new PointF(right, top + NoteIndicatorSize) });
        }

        /// <summary>The pointer rests on a cell of the active sheet (row, col; -1 when on none): its note is shown beside it, else none.</summary>
        private void ShowNote(int row, int col)
        {
            SheetView sv = ActiveSheet;
            string note = row < 0 || sv == null ? null : sv.GetData(row, col)?.Note;
            if (string.IsNullOrEmpty(note))
            {
                noteCell = new Point(-1, -1);
                if (noteTip != null) noteTip.Visible = false;
                return;
            }
            if (noteCell == new Point(col, row) && noteTip.Visible) return;
            noteCell = new Point(col, row);
            if (noteTip == null)
            {
                noteTip = new Label { Name = "noteTip", BorderStyle = BorderStyle.FixedSingle, BackColor = SystemColors.Info,
                                      ForeColor = SystemColors.InfoText, Padding = new Padding(2) };
                Controls.Add(noteTip);
            }
            noteTip.Text = note;
            Size text = TextRenderer.MeasureText(note, noteTip.Font, new Size(300, 0), TextFormatFlags.WordBreak);
            noteTip.Size = new Size(text.Width + 8, text.Height + 8);
            Rectangle rc = CellBounds(sv, row, col);
            int x = rc.Right + 2;
            if (x + noteTip.Width > ClientSize.Width) x = Math.Max(0, rc.Left - noteTip.Width - 2);
            noteTip.Location = new Point(x, Math.Max(0, Math.Min(rc.Top, ClientSize.Height - noteTip.Height)));
            noteTip.Visible = true;
            noteTip.BringToFront();
        }

        #endregion
    }
}
