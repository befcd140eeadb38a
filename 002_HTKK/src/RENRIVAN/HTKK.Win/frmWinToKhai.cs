using System.Windows.Forms;

using TAX.HTKK.Utilities.Entity;

namespace HTKK
{    
    public partial class frmWinToKhai : Form
    {
        
    }
}
