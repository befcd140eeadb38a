/*
 * A combo box cell type for the spreadsheet grid whose reserved-location hit test and reserved
 * cursor both always return null.
 */
using System.Drawing;
using System.Windows.Forms;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread;

namespace HTKK.Class
{
    public class TaxComboBoxCellType : ComboBoxCellType
    {
        public override object IsReservedLocation(Graphics g, int x, int y, Rectangle rc, FarPoint.Win.Spread.Appearance appearance, object value, float zoomFactor)
        {
            return null;
        }

        /// <summary>
        /// Returns null whether or not o is null.
        /// </summary>
        public override Cursor GetReservedCursor(object o)
        {
            if (o != null)
                return null;
            else
                return null;
        }
    }
}
