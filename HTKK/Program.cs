/*
 * Starts the Windows Forms app by pointing the working directory at the executable's folder, then
 * showing the start form.
 */
using System;
using System.Windows.Forms;

namespace HTKK
{
    internal static class Program
    {
        [STAThread]
        private static void Main()
        {
            // Relative paths such as MapMCT_TieuMuc.xml load from the program folder, whatever
            // directory the program was launched from.
            Environment.CurrentDirectory = Application.StartupPath;
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new HTKK.Forms.frmFormStart());
        }
    }
}
