// Stand-in for FarPoint Spread for Windows Forms: the sheet tabs at the bottom of the control (fpSpread.TabStrip).
using System.Collections.Generic;
using System.Drawing;

namespace FarPoint.Win.Spread
{
    /// <summary>The sheet tabs of a spread: TabStrip[i] is the tab of Sheets[i].</summary>
    public class SheetTabStrip
    {
        private readonly FpSpread owner;
        private readonly Dictionary<SheetView, Color> BackColors = new Dictionary<SheetView, Color>();

        internal SheetTabStrip(FpSpread owner)
        {
            this.owner = owner;
        }

        /// <summary>Whether a double-click on a tab lets the user rename the sheet (the stand-in never renames).</summary>
        public bool Editable { get; set; }

        public SheetTab this[int index]
        {
            get { return new SheetTab(this, owner.Sheets[index]); }
        }

        // The program colours the tabs from its background workers too (WinDoWorkKiemTra under ProgressForm).
        internal Color GetBackColor(SheetView sheet)
        {
            Color c;
            lock (BackColors) return BackColors.TryGetValue(sheet, out c) ? c : Color.Empty;
        }

        internal void SetBackColor(SheetView sheet, Color c)
        {
            lock (BackColors) BackColors[sheet] = c;
            owner.OnModelChanged(null);
        }

        internal void Forget(SheetView sheet)
        {
            lock (BackColors) BackColors.Remove(sheet);
        }
    }

    /// <summary>The tab of one sheet.</summary>
    public class SheetTab
    {
        private readonly SheetTabStrip strip;
        private readonly SheetView sheet;

        internal SheetTab(SheetTabStrip strip, SheetView sheet)
        {
            this.strip = strip;
            this.sheet = sheet;
        }

        /// <summary>Back colour of the tab (Color.Empty: the default); the program marks sheets with errors in pink.</summary>
        public Color BackColor
        {
            get { return strip.GetBackColor(sheet); }
            set { strip.SetBackColor(sheet, value); }
        }
    }
}
