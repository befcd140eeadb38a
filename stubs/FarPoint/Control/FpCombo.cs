// Stand-in for FarPoint Spread for Windows Forms: FpCombo, the in-place editor of a combo box cell.
using System.Windows.Forms;

namespace FarPoint.Win
{
    /// <summary>The list editor the spread opens on a ComboBoxCellType cell (FpSpread.EditingControl).</summary>
    public class FpCombo : ComboBox
    {
        protected override bool IsInputKey(Keys keyData)
        {
            // Up/Down browse the list only while it is open; otherwise the spread moves between cells.
            Keys k = keyData & Keys.KeyCode;
            if ((k == Keys.Up || k == Keys.Down) && !DroppedDown) return false;
            return base.IsInputKey(keyData);
        }
    }

    /// <summary>The text editor the spread opens on a text, number, date or general cell (FpSpread.EditingControl).</summary>
    public class GeneralEditor : TextBox
    {
        protected override bool IsInputKey(Keys keyData)
        {
            // Up/Down leave the cell; Left/Right/Home/End move the caret.
            Keys k = keyData & Keys.KeyCode;
            if (!Multiline && (k == Keys.Up || k == Keys.Down)) return false;
            return base.IsInputKey(keyData);
        }
    }

    /// <summary>The editor of a MaskCellType cell (FpSpread.EditingControl).</summary>
    public class MaskEditor : MaskedTextBox
    {
        protected override bool IsInputKey(Keys keyData)
        {
            Keys k = keyData & Keys.KeyCode;
            if (k == Keys.Up || k == Keys.Down) return false;
            return base.IsInputKey(keyData);
        }
    }
}
