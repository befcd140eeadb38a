using FarPoint.Win.Spread;

namespace HTKK
{
    public partial class frmWinToKhai
    {
        /// <summary>
        /// Đổi đường dẫn chỉ tiêu của cột bảng (PathMonHoc) sang dạng ghi trong MapMCT.xml (MSTPath, MaTinhPath...).
        /// </summary>
        private readonly MapCtCot _mapCtCot = new MapCtCot();

        private class MapCtCot
        {
            /// <summary>Đường dẫn bỏ nút đầu (tương đối so với nút sheet), như ProcessXMLNode đọc Path.</summary>
            public string GetInfoFromPath224(string path)
            {
                // A null or empty path yields an empty string, never null.
                if (string.IsNullOrEmpty(path)) return "";
                int i = path.IndexOf('/');
                // With no slash the path is returned whole; otherwise everything after the first
                // slash is kept, so "Sheet/A/B" gives "A/B".
                return i < 0 ? path : path.Substring(i + 1);
            }

            /// <summary>Mã chỉ tiêu: nút cuối của đường dẫn ô.</summary>
            public string GetStringCodeFromCellPath224(string path)
            {
                if (string.IsNullOrEmpty(path)) return "";
                // LastIndexOf gives -1 when there is no slash, so the whole path is returned;
                // "A/B/C" gives "C".
                return path.Substring(path.LastIndexOf('/') + 1);
            }
        }

        private void winFpSpread_EnterCell(object sender, EnterCellEventArgs e)
        {
            // The spread's row and column are zero-based, and EnterCell is given them one-based.
            WinDoWorkEvent.EnterCell(winFpSpread, winFpSpread.ActiveSheetIndex, e.Row + 1, e.Column + 1);
        }
    }
}
