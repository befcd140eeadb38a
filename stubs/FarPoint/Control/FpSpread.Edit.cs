// Stand-in for FarPoint Spread for Windows Forms: FpSpread mouse, keyboard and in-place editing, with the control's events.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using FarPoint.Win.Spread.CellType;

namespace FarPoint.Win.Spread
{
    public partial class FpSpread
    {
        /// <summary>
        /// Mouse, keyboard and in-place editing for the spread control, with the editing state held
        /// in these fields. A click or navigation key moves the active cell through MoveActiveCell,
        /// which first commits any open edit and then raises LeaveCell (which can cancel the move)
        /// and EnterCell. StartEditing builds a combo, mask or text editor over the active cell and
        /// records its sheet, row, column and original text here. StopEditing writes the editor's
        /// text through CommitText and raises EditChange and Change only when the cell's text ended
        /// up different from the original, with EditModeOff between them. Keys go through
        /// KeyAction, which offers the key to DialogKey first and then runs the InputMap's action
        /// in DoAction. The stopping flag keeps StopEditing from running again while its own events
        /// are raised.
        /// </summary>
        private Control editor;
        private SheetView editSheet;
        private int editRow, editCol;
        private string editOriginal;
        private BaseCellType editType;
        private bool stopping;

        /// <summary>The in-place editor while a cell is edited (a GeneralEditor, MaskEditor or FpCombo), else null.</summary>
        public Control EditingControl { get { return editor; } }

        /// <summary>Whether the active cell is being edited; true opens its editor, false commits and closes it.</summary>
        public bool EditMode
        {
            get { return editor != null; }
            set { if (value) StartEditing(null, false); else StopEditing(true); }
        }

        private static bool CanEdit(SheetView sv, int r, int c, out StyleInfo look)
        {
            look = sv.Composite(r, c);
            return !(sv.Protect && look.Locked);
        }

        private bool ActiveCellOk(SheetView sv)
        {
            return sv != null && sv.ActiveRowIndex >= 0 && sv.ActiveColumnIndex >= 0
                   && sv.ActiveRowIndex < sv.RowCount && sv.ActiveColumnIndex < sv.ColumnCount;
        }

        /// <summary>Opens the editor of the active cell (typed: the first character typed, replacing the text).</summary>
        private void StartEditing(string typed, bool dropDown)
        {
            SheetView sv = ActiveSheet;
            if (editor != null || !ActiveCellOk(sv)) return;
            int r = sv.ActiveRowIndex, c = sv.ActiveColumnIndex;
            StyleInfo look;
            if (!CanEdit(sv, r, c, out look)) return;
            object ct = look.CellType;
            if (ct is CheckBoxCellType || ct is ButtonCellType) return;
            string text = sv.GetText(r, c) ?? "";
            Control ed;
            ComboBoxCellType cb = ct as ComboBoxCellType;
            MaskCellType mk = ct as MaskCellType;
            if (cb != null)
            {
                FpCombo combo = new FpCombo();
                combo.DropDownStyle = cb.Editable ? ComboBoxStyle.DropDown : ComboBoxStyle.DropDownList;
                if (cb.Items != null) combo.Items.AddRange(cb.Items);
                if (cb.MaxDrop > 0) combo.MaxDropDownItems = cb.MaxDrop;
                if (cb.ListWidth > 0) combo.DropDownWidth = cb.ListWidth;
                combo.SelectedIndex = Array.IndexOf(cb.Items ?? new string[0], text);
                if (cb.Editable) combo.Text = typed ?? text;
                combo.DropDown += Combo_DropDown;
                combo.DropDownClosed += Combo_DropDownClosed;
                ed = combo;
            }
            else if (mk != null)
            {
                MaskEditor m = new MaskEditor();
                m.Culture = CultureInfo.InvariantCulture;
                m.Mask = mk.Mask ?? "";
                if (mk.MaskChar != '\0') m.PromptChar = mk.MaskChar;
                m.TextMaskFormat = MaskFormat.IncludePromptAndLiterals;
                m.Text = typed ?? text;
                ed = m;
            }
            else
            {
                GeneralEditor t = new GeneralEditor();
                TextCellType tt = ct as TextCellType;
                GeneralCellType gt = ct as GeneralCellType;
                if (tt != null && tt.Multiline || gt != null && gt.WordWrap) { t.Multiline = true; t.WordWrap = tt == null || tt.WordWrap; }
                if (tt != null && tt.MaxLength > 0) t.MaxLength = tt.MaxLength;
                t.Text = typed ?? text;
                ed = t;
            }
            ed.Font = look.Font ?? Font;
            ed.BackColor = look.BackColor.IsEmpty || look.BackColor.A < 255 ? SystemColors.Window : look.BackColor;
            if (!look.ForeColor.IsEmpty) ed.ForeColor = look.ForeColor;
            editor = ed;
            editSheet = sv;
            editRow = r;
            editCol = c;
            editOriginal = text;
            // CellType.CancelEditing() closes this editor unsaved.
            editType = ct as BaseCellType;
            if (editType != null) editType.CancelEditor = () => StopEditing(false);
            ShowCell(r, c);
            PositionEditor();
            Controls.Add(ed);
            ed.BringToFront();
            ed.Focus();
            TextBoxBase tb = ed as TextBoxBase;
            if (tb != null)
            {
                if (typed == null && EditModeReplace) tb.SelectAll();
                else tb.Select(tb.TextLength, 0);
            }
            Invalidate();
            if (EditModeOn != null) EditModeOn(this, EventArgs.Empty);
            if (dropDown && ed is FpCombo && editor == ed) ((FpCombo)ed).DroppedDown = true;
        }

        private static string EditorText(Control ed)
        {
            FpCombo combo = ed as FpCombo;
            if (combo != null && combo.DropDownStyle == ComboBoxStyle.DropDownList)
                return combo.SelectedItem == null ? "" : combo.SelectedItem.ToString();
            MaskedTextBox m = ed as MaskedTextBox;
            if (m != null)
            {
                // Nothing typed in the mask: the cell stays empty.
                MaskFormat f = m.TextMaskFormat;
                m.TextMaskFormat = MaskFormat.ExcludePromptAndLiterals;
                bool empty = m.Text.Length == 0;
                m.TextMaskFormat = f;
                return empty ? "" : m.Text;
            }
            return ed.Text;
        }

        /// <summary>
        /// Closes the editor. Committing sets the cell's Text from the editor; if the cell's text differs from
        /// when the edit began, EditChange is raised, then EditModeOff, then Change.
        /// </summary>
        private void StopEditing(bool commit)
        {
            if (editor == null || stopping) return;
            stopping = true;
            try
            {
                Control ed = editor;
                SheetView sv = editSheet;
                int r = editRow, c = editCol;
                bool hadFocus = ed.ContainsFocus;
                bool changed = false;
                if (commit && r < sv.RowCount && c < sv.ColumnCount)
                {
                    string text = EditorText(ed);
                    if (text != (sv.GetText(r, c) ?? "")) CommitText(sv, r, c, text);
                    changed = (sv.GetText(r, c) ?? "") != editOriginal;
                }
                if (changed && EditChange != null) EditChange(this, new EditorNotifyEventArgs(ed, r, c));
                if (EditModeOff != null) EditModeOff(this, EventArgs.Empty);
                editor = null;
                editSheet = null;
                if (editType != null) editType.CancelEditor = null;
                editType = null;
                Controls.Remove(ed);
                ed.Dispose();
                if (hadFocus) Focus();
                Invalidate();
                if (changed && Change != null) Change(this, new ChangeEventArgs(r, c));
            }
            finally { stopping = false; }
        }

        /// <summary>What the user typed replaces the cell's formula ("=..." is a formula when AllowUserFormulas).</summary>
        private void CommitText(SheetView sv, int r, int c, string text)
        {
            Cell cell = sv.Cells[r, c];
            if (AllowUserFormulas && text.StartsWith("=")) { cell.Formula = text.Substring(1); return; }
            if (!WithinLimits(sv.GetCellType(r, c), text)) return;
            if (cell.Formula.Length > 0) cell.Formula = "";
            cell.Text = text;
        }

        /// <summary>A number cell takes no typed number below its MinimumValue or above its MaximumValue (the cell keeps its value).</summary>
        private static bool WithinLimits(ICellType type, string text)
        {
            NumberCellType number = type as NumberCellType;
            CurrencyCellType currency = type as CurrencyCellType;
            object value = number == null && currency == null ? null : type.Parse(text);
            if (value == null) return true;
            double d = Convert.ToDouble(value);
            return number != null ? d >= number.MinimumValue && d <= number.MaximumValue
                                  : d >= (double)currency.MinimumValue && d <= (double)currency.MaximumValue;
        }

        /// <summary>The program moved the active cell (SetActiveCell) while a cell was edited: the edit ends there.</summary>
        private void SyncEditorWithActiveCell()
        {
            if (editor == null) return;
            SheetView sv = ActiveSheet;
            if (editSheet != sv || sv.ActiveRowIndex != editRow || sv.ActiveColumnIndex != editCol) StopEditing(true);
            else PositionEditor();
        }

        private void PositionEditor()
        {
            if (editor == null || editSheet != ActiveSheet) return;
            Rectangle rc = CellBounds(editSheet, editRow, editCol);
            rc.Intersect(cellsRect);
            editor.Bounds = rc;
            editor.Visible = rc.Width > 0 && rc.Height > 0;
        }

        private void Combo_DropDown(object sender, EventArgs e)
        {
            if (editor == sender && ComboDropDown != null) ComboDropDown(this, new EditorNotifyEventArgs(editor, editRow, editCol));
        }

        /// <summary>The list closed: the item chosen goes into the cell, then ComboCloseUp.</summary>
        private void Combo_DropDownClosed(object sender, EventArgs e)
        {
            FpCombo combo = sender as FpCombo;
            if (combo == null || editor != combo) return;
            if (combo.SelectedIndex >= 0)
            {
                string text = combo.SelectedItem.ToString();
                if (text != (editSheet.GetText(editRow, editCol) ?? "")) CommitText(editSheet, editRow, editCol, text);
            }
            if (ComboCloseUp != null) ComboCloseUp(this, new EditorNotifyEventArgs(combo, editRow, editCol));
        }

        /// <summary>
        /// Makes a cell the active one: ends the edit, raises LeaveCell (which may cancel) and EnterCell.
        /// Returns false when the move was cancelled.
        /// </summary>
        private bool MoveActiveCell(int row, int col)
        {
            SheetView sv = ActiveSheet;
            StopEditing(true);
            int oldRow = sv.ActiveRowIndex, oldCol = sv.ActiveColumnIndex;
            if (oldRow == row && oldCol == col) return true;
            if (LeaveCell != null)
            {
                LeaveCellEventArgs le = new LeaveCellEventArgs(oldRow, oldCol, row, col);
                LeaveCell(this, le);
                if (le.Cancel) { Invalidate(); return false; }
            }
            sv.SetActiveCell(row, col);
            ShowCell(row, col);
            Invalidate();
            if (EnterCell != null) EnterCell(this, new EnterCellEventArgs(row, col));
            return true;
        }

        private void ToggleCheckBox(SheetView sv, int r, int c)
        {
            sv.Cells[r, c].Value = !IsChecked(sv.GetValue(r, c));
            Invalidate();
            if (ButtonClicked != null) ButtonClicked(this, new EditorNotifyEventArgs(null, r, c));
            if (Change != null) Change(this, new ChangeEventArgs(r, c));
        }

        #region Mouse

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            if (!Focused && CanFocus) Focus();
            SheetView sv = ActiveSheet;
            if (sv == null) return;
            LayoutParts();
            if (tabsRect.Contains(e.Location)) { TabStripMouseDown(e.Location); return; }
            int r, c;
            if (!HitCell(e.Location, out r, out c)) return;
            bool moved = e.Button != MouseButtons.Left || MoveActiveCell(r, c);
            if (CellClick != null) CellClick(this, new CellClickEventArgs(r, c, e.X, e.Y, e.Button, false, false));
            if (e.Button != MouseButtons.Left || !moved || ActiveSheet != sv || sv.ActiveRowIndex != r || sv.ActiveColumnIndex != c) return;
            StyleInfo look;
            if (!CanEdit(sv, r, c, out look)) return;
            if (look.CellType is CheckBoxCellType) ToggleCheckBox(sv, r, c);
            else if (look.CellType is ButtonCellType)
            {
                if (ButtonClicked != null) ButtonClicked(this, new EditorNotifyEventArgs(null, r, c));
            }
            else if (look.CellType is ComboBoxCellType && e.X >= CellBounds(sv, r, c).Right - 18) StartEditing(null, true);
            else if (EditModePermanent) StartEditing(null, false);
        }

        protected override void OnMouseDoubleClick(MouseEventArgs e)
        {
            base.OnMouseDoubleClick(e);
            int r, c;
            SheetView sv = ActiveSheet;
            if (e.Button == MouseButtons.Left && HitCell(e.Location, out r, out c) && sv.ActiveRowIndex == r && sv.ActiveColumnIndex == c)
                StartEditing(null, false);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            Cursor cur = null;
            int r, c;
            SheetView sv = ActiveSheet;
            bool onCell = HitCell(e.Location, out r, out c);
            ShowNote(r, c);
            if (onCell)
            {
                StyleInfo look;
                if (!CanEdit(sv, r, c, out look)) cursors.TryGetValue(CursorType.LockedCell, out cur);
                if (cur == null) cursors.TryGetValue(CursorType.MouseOver, out cur);
                if (cur == null) cursors.TryGetValue(CursorType.Normal, out cur);
            }
            else if (colHeaderRect.Contains(e.Location)) cursors.TryGetValue(CursorType.ColumnHeader, out cur);
            else if (rowHeaderRect.Contains(e.Location)) cursors.TryGetValue(CursorType.RowHeader, out cur);
            if (cur == null) cursors.TryGetValue(CursorType.Default, out cur);
            Cursor = cur ?? Cursors.Default;
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            ShowNote(-1, -1);
        }

        /// <summary>A click in the tab strip: the arrows scroll the tabs; a tab raises SheetTabClick, then shows its sheet.</summary>
        private void TabStripMouseDown(Point p)
        {
            if (p.X < tabsRect.X + TabArrowWidth) { if (firstTab > 0) firstTab--; Invalidate(); return; }
            using (Graphics g = CreateGraphics())
            {
                List<KeyValuePair<int, Rectangle>> tabs = TabRects(g);
                if (p.X < tabsRect.X + 2 * TabArrowWidth)
                {
                    // Scroll right only while the last tabs do not fit.
                    if (tabs.Count > 0 && (tabs[tabs.Count - 1].Value.Right > tabsRect.Right || LastVisibleSheet() > tabs[tabs.Count - 1].Key)) firstTab++;
                    Invalidate();
                    return;
                }
                foreach (KeyValuePair<int, Rectangle> t in tabs)
                {
                    if (!t.Value.Contains(p)) continue;
                    SheetTabClickEventArgs e = new SheetTabClickEventArgs(t.Key);
                    if (SheetTabClick != null) SheetTabClick(this, e);
                    if (!e.Cancel && t.Key < Sheets.Count) ActiveSheetIndex = t.Key;
                    return;
                }
            }
        }

        private int LastVisibleSheet()
        {
            for (int i = Sheets.Count - 1; i >= 0; i--) if (Sheets[i].Visible) return i;
            return -1;
        }

        #endregion

        #region Keyboard

        private static bool IsDialogKeyCode(Keys k)
        {
            return k == Keys.Up || k == Keys.Down || k == Keys.Left || k == Keys.Right || k == Keys.Tab || k == Keys.Enter
                   || k == Keys.Escape || k == Keys.PageUp || k == Keys.PageDown || k == Keys.Home || k == Keys.End;
        }

        protected override bool IsInputKey(Keys keyData)
        {
            // Tab and the arrows are the spread's own (the InputMap), not the form's focus moves.
            return IsDialogKeyCode(keyData & Keys.KeyCode) && ActiveSheet != null || base.IsInputKey(keyData);
        }

        /// <summary>The focus leaves the spread (a button of the form is clicked): the edit in progress is committed.</summary>
        protected override void OnLeave(EventArgs e)
        {
            StopEditing(true);
            base.OnLeave(e);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (!e.Handled && editor == null && KeyAction(e.KeyData)) e.Handled = true;
        }

        protected override bool ProcessDialogKey(Keys keyData)
        {
            // Keys reaching the spread from its editor (the spread itself takes its keys in OnKeyDown).
            if (editor != null && editor.ContainsFocus && KeyAction(keyData)) return true;
            return base.ProcessDialogKey(keyData);
        }

        /// <summary>DialogKey, then the action the InputMap gives the key. True when the key was used.</summary>
        private bool KeyAction(Keys keyData)
        {
            if (ActiveSheet == null) return false;
            Keys code = keyData & Keys.KeyCode;
            if (IsDialogKeyCode(code) && DialogKey != null)
            {
                DialogKeyEventArgs de = new DialogKeyEventArgs(keyData);
                DialogKey(this, de);
                if (de.Handled) return true;
            }
            InputMap map = editor != null ? ancestorMap : focusedMap;
            SpreadActions? a = map.Get(new Keystroke(code, keyData & Keys.Modifiers));
            if (a == null || a.Value == SpreadActions.None) return false;
            return DoAction(a.Value);
        }

        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            base.OnKeyPress(e);
            SheetView sv = ActiveSheet;
            if (e.Handled || editor != null || e.KeyChar < ' ' || !ActiveCellOk(sv)) return;
            int r = sv.ActiveRowIndex, c = sv.ActiveColumnIndex;
            StyleInfo look;
            if (!CanEdit(sv, r, c, out look)) return;
            if (look.CellType is CheckBoxCellType) { if (e.KeyChar == ' ') ToggleCheckBox(sv, r, c); }
            else StartEditing(e.KeyChar.ToString(), false);
            e.Handled = true;
        }

        private bool DoAction(SpreadActions a)
        {
            SheetView sv = ActiveSheet;
            switch (a)
            {
                case SpreadActions.MoveToNextRow: return MoveBy(1, 0, false);
                case SpreadActions.MoveToPreviousRow: return MoveBy(-1, 0, false);
                case SpreadActions.MoveToNextColumn: return MoveBy(0, 1, false);
                case SpreadActions.MoveToPreviousColumn: return MoveBy(0, -1, false);
                case SpreadActions.MoveToNextColumnWrap: return MoveBy(0, 1, true);
                case SpreadActions.MoveToPreviousColumnWrap: return MoveBy(0, -1, true);
                case SpreadActions.MoveToFirstColumn: return MoveBy(0, -sv.ColumnCount, false);
                case SpreadActions.MoveToLastColumn: return MoveBy(0, sv.ColumnCount, false);
                case SpreadActions.MoveToNextPageOfRows: return MoveBy(Math.Max(1, VerticalScrollBar.LargeChange), 0, false);
                case SpreadActions.MoveToPreviousPageOfRows: return MoveBy(-Math.Max(1, VerticalScrollBar.LargeChange), 0, false);
                case SpreadActions.MoveToNextSheet: return MoveSheet(1);
                case SpreadActions.MoveToPreviousSheet: return MoveSheet(-1);
                case SpreadActions.StartEditing: StartEditing(null, false); return true;
                case SpreadActions.CancelEditing:
                    if (editor == null) return false;
                    StopEditing(false);
                    return true;
                case SpreadActions.ClearCell:
                    {
                        int r = sv.ActiveRowIndex, c = sv.ActiveColumnIndex;
                        StyleInfo look;
                        if (!ActiveCellOk(sv) || !CanEdit(sv, r, c, out look) || look.CellType is ButtonCellType) return true;
                        if (string.IsNullOrEmpty(sv.GetText(r, c))) return true;
                        CommitText(sv, r, c, "");
                        Invalidate();
                        if (Change != null) Change(this, new ChangeEventArgs(r, c));
                        return true;
                    }
            }
            return false;
        }

        /// <summary>Moves the active cell by rows/columns over hidden ones and spans (wrap: past the last column to the next row).</summary>
        private bool MoveBy(int dr, int dc, bool wrap)
        {
            SheetView sv = ActiveSheet;
            if (sv.RowCount == 0 || sv.ColumnCount == 0) return false;
            int r = Math.Max(0, sv.ActiveRowIndex), c = Math.Max(0, sv.ActiveColumnIndex);
            FarPoint.Win.Spread.Model.CellRange span = sv.GetSpanCell(r, c);
            int tr = r, tc = c;
            for (int step = 0; step < Math.Abs(dr); step++)
            {
                int n = tr + Math.Sign(dr);
                if (dr > 0 && span != null && step == 0) n = span.Row + span.RowCount;
                while (n >= 0 && n < sv.RowCount && !RowShown(sv, n)) n += Math.Sign(dr);
                if (n < 0 || n >= sv.RowCount) break;
                tr = n;
            }
            for (int step = 0; step < Math.Abs(dc); step++)
            {
                int n = tc + Math.Sign(dc);
                if (dc > 0 && span != null && step == 0) n = span.Column + span.ColumnCount;
                while (n >= 0 && n < sv.ColumnCount && !ColumnShown(sv, n)) n += Math.Sign(dc);
                if ((n < 0 || n >= sv.ColumnCount) && wrap)
                {
                    int nr = tr + Math.Sign(dc);
                    while (nr >= 0 && nr < sv.RowCount && !RowShown(sv, nr)) nr += Math.Sign(dc);
                    if (nr < 0 || nr >= sv.RowCount) break;
                    tr = nr;
                    n = dc > 0 ? 0 : sv.ColumnCount - 1;
                    while (n >= 0 && n < sv.ColumnCount && !ColumnShown(sv, n)) n += Math.Sign(dc);
                }
                if (n < 0 || n >= sv.ColumnCount) break;
                tc = n;
            }
            FarPoint.Win.Spread.Model.CellRange to = sv.GetSpanCell(tr, tc);
            if (to != null) { tr = to.Row; tc = to.Column; }
            if (tr == r && tc == c)
            {
                StopEditing(true);
                return true;
            }
            if (MoveActiveCell(tr, tc) && EditModePermanent) StartEditing(null, false);
            return true;
        }

        private bool MoveSheet(int delta)
        {
            for (int i = ActiveSheetIndex + delta; i >= 0 && i < Sheets.Count; i += delta)
                if (Sheets[i].Visible) { ActiveSheetIndex = i; return true; }
            return true;
        }

        #endregion
    }
}
