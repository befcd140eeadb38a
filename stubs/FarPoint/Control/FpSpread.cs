// Stand-in for FarPoint Spread for Windows Forms: the FpSpread control (sheets, options, events, layout).
// The model (SheetView, cells, styles, cell types) and OpenExcel/SaveExcel live in the other files of this project.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace FarPoint.Win.Spread
{
    /// <summary>The spreadsheet control: shows the active sheet, edits cells in place, prints sheets.</summary>
    public partial class FpSpread : Control, ISupportInitialize
    {
        private int activeSheetIndex;
        private int layoutSuspended;
        private bool initializing;
        private volatile bool modelDirty;
        private readonly Timer repaintTimer;
        private readonly Dictionary<CursorType, Cursor> cursors = new Dictionary<CursorType, Cursor>();
        private readonly InputMap focusedMap = new InputMap(false);
        private readonly InputMap ancestorMap = new InputMap(true);
        private BorderStyle borderStyle = BorderStyle.Fixed3D;

        public FpSpread()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.UserPaint
                     | ControlStyles.ResizeRedraw | ControlStyles.Selectable, true);
            Sheets = new SheetViewCollection(this);
            TabStrip = new SheetTabStrip(this);
            BackColor = SystemColors.Control;
            VerticalScrollBar = new VScrollBar { Visible = false, Minimum = 0, SmallChange = 1 };
            HorizontalScrollBar = new HScrollBar { Visible = false, Minimum = 0, SmallChange = 1 };
            VerticalScrollBar.Scroll += VerticalScrollBar_Scroll;
            HorizontalScrollBar.Scroll += HorizontalScrollBar_Scroll;
            Controls.Add(VerticalScrollBar);
            Controls.Add(HorizontalScrollBar);
            ScrollBarTrackPolicy = ScrollBarTrackPolicy.Both;
            repaintTimer = new Timer { Interval = 60 };
            repaintTimer.Tick += RepaintTimer_Tick;
        }

        #region Sheets

        /// <summary>The sheets of the spread.</summary>
        public SheetViewCollection Sheets { get; }

        /// <summary>The sheet tabs (TabStrip[i].BackColor).</summary>
        public SheetTabStrip TabStrip { get; }

        /// <summary>Index of the sheet shown; setting it ends any edit and shows that sheet.</summary>
        public int ActiveSheetIndex
        {
            get { return Sheets.Count == 0 ? -1 : Math.Min(activeSheetIndex, Sheets.Count - 1); }
            set
            {
                if (Sheets.Count == 0) { activeSheetIndex = 0; return; }
                if (value < 0 || value >= Sheets.Count) throw new ArgumentOutOfRangeException("value");
                if (value == activeSheetIndex) return;
                if (IsHandleCreated && InvokeRequired)
                {
                    // Set from a background worker: the UI thread ends the edit and shows the sheet on its next tick.
                    activeSheetIndex = value;
                    modelDirty = true;
                    return;
                }
                StopEditing(true);
                activeSheetIndex = value;
                OnActiveSheetShown();
            }
        }

        /// <summary>The sheet shown (null while the spread has no sheet).</summary>
        public SheetView ActiveSheet
        {
            get { int i = ActiveSheetIndex; return i < 0 ? null : Sheets[i]; }
            set
            {
                int i = Sheets.IndexOf(value);
                if (i < 0) throw new ArgumentException("The sheet is not in this spread.");
                ActiveSheetIndex = i;
            }
        }

        internal void OnSheetsChanged()
        {
            if (activeSheetIndex >= Sheets.Count) activeSheetIndex = Math.Max(0, Sheets.Count - 1);
            OnModelChanged(null);
        }

        internal void OnSheetsRemoved(int index)
        {
            if (index < activeSheetIndex || activeSheetIndex >= Sheets.Count) activeSheetIndex = Math.Max(0, activeSheetIndex - 1);
            OnModelChanged(null);
        }

        /// <summary>Drops what the control keeps about a sheet that left it (scroll position, tab colour).</summary>
        internal void ForgetSheet(SheetView sheet)
        {
            if (editSheet == sheet) StopEditing(false);
            viewports.Remove(sheet);
            TabStrip.Forget(sheet);
        }

        /// <summary>Called by the model when something visible in a sheet changed; repaints on the UI thread.</summary>
        internal void OnModelChanged(SheetView sheet)
        {
            modelDirty = true;
        }

        private void RepaintTimer_Tick(object sender, EventArgs e)
        {
            if (!modelDirty) return;
            modelDirty = false;
            SyncEditorWithActiveCell();
            UpdateScrollBars();
            Invalidate();
        }

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            repaintTimer.Start();
        }

        protected override void OnHandleDestroyed(EventArgs e)
        {
            repaintTimer.Stop();
            base.OnHandleDestroyed(e);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing) repaintTimer.Dispose();
            base.Dispose(disposing);
        }

        #endregion

        #region Options

        public BorderStyle BorderStyle
        {
            get { return borderStyle; }
            set { borderStyle = value; PerformLayout(); Invalidate(); }
        }
        public ScrollBarPolicy HorizontalScrollBarPolicy { get; set; }
        public ScrollBarPolicy VerticalScrollBarPolicy { get; set; }
        public ScrollBarTrackPolicy ScrollBarTrackPolicy { get; set; }
        public ScrollTipPolicy ScrollTipPolicy { get; set; }
        public TextTipPolicy TextTipPolicy { get; set; }
        public SplitBoxPolicy RowSplitBoxPolicy { get; set; }
        public SplitBoxPolicy ColumnSplitBoxPolicy { get; set; }
        public TabStripPolicy TabStripPolicy { get; set; }
        public bool TabStripInsertTab { get; set; }
        public ButtonDrawModes ButtonDrawMode { get; set; }
        public DefaultSpreadSkins Skin { get; set; }
        public FarPoint.Win.VisualStyles VisualStyles { get; set; }
        public object InterfaceRenderer { get; set; }
        /// <summary>What marks the active cell; null: nothing marks it (the default draws a frame).</summary>
        public object FocusRenderer { get; set; } = DefaultFocusFrame;
        private static readonly object DefaultFocusFrame = new object();
        /// <summary>Whether the text of a cell runs on into empty cells at its right.</summary>
        public bool AllowCellOverflow { get; set; }
        public bool AllowEditOverflow { get; set; }
        public bool AllowColumnMove { get; set; }
        public bool AllowRowMove { get; set; }
        public bool AllowDragDrop { get; set; }
        public bool AllowSheetMove { get; set; }
        public bool AllowUserFormulas { get; set; }
        /// <summary>The active cell is always in edit mode.</summary>
        public bool EditModePermanent { get; set; }
        /// <summary>Starting an edit selects the cell's text, so typing replaces it.</summary>
        public bool EditModeReplace { get; set; }
        public bool SkipMouseProcessing { get; set; }
        public int VerticalScrollBarSmallChange
        {
            get { return VerticalScrollBar.SmallChange; }
            set { VerticalScrollBar.SmallChange = value; }
        }
        public int HorizontalScrollBarSmallChange
        {
            get { return HorizontalScrollBar.SmallChange; }
            set { HorizontalScrollBar.SmallChange = value; }
        }

        /// <summary>The vertical scroll bar (its mouse events are public).</summary>
        public VScrollBar VerticalScrollBar { get; }
        /// <summary>The horizontal scroll bar.</summary>
        public HScrollBar HorizontalScrollBar { get; }

        /// <summary>Sets the cursor shown over a part of the control.</summary>
        public void SetCursor(CursorType type, Cursor cursor)
        {
            cursors[type] = cursor;
        }

        /// <summary>The key map of the control focused or of its editor focused; Put changes what a key does.</summary>
        public InputMap GetInputMap(InputMapMode mode)
        {
            return mode == InputMapMode.WhenFocused ? focusedMap : ancestorMap;
        }

        #endregion

        #region Layout suspension and ISupportInitialize

        public bool IsLayoutSuspended { get { return layoutSuspended > 0; } }

        public new void SuspendLayout()
        {
            layoutSuspended++;
            base.SuspendLayout();
        }

        public new void ResumeLayout()
        {
            ResumeLayout(true);
        }

        public new void ResumeLayout(bool performLayout)
        {
            if (layoutSuspended > 0) layoutSuspended--;
            base.ResumeLayout(performLayout);
            if (layoutSuspended == 0) OnModelChanged(null);
        }

        public void BeginInit()
        {
            initializing = true;
        }

        public void EndInit()
        {
            initializing = false;
            OnModelChanged(null);
        }

        #endregion

        #region Events

        public event CellClickEventHandler CellClick;
        public event ChangeEventHandler Change;
        public event LeaveCellEventHandler LeaveCell;
        public event EnterCellEventHandler EnterCell;
        public event EditorNotifyEventHandler ButtonClicked;
        public event EditorNotifyEventHandler ComboCloseUp;
        public event EditorNotifyEventHandler ComboDropDown;
        public event EditorNotifyEventHandler EditChange;
        public event EventHandler EditModeOn;
        public event EventHandler EditModeOff;
        public event SheetTabClickEventHandler SheetTabClick;
        public event TopChangeEventHandler TopChange;
        public event DialogKeyEventHandler DialogKey;
        /// <summary>Raised before a drop-down sub-editor would open; this stand-in has no sub-editors.</summary>
        public event SubEditorOpeningEventHandler SubEditorOpening;

        #endregion
    }
}
