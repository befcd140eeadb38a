/*
 * Builds name fragments from the current declaration settings, one from the submission flag and
 * the period's codes, one from a refund period kind code; both return an empty string when no case
 * matches.
 */
using System;

namespace HTKK
{
    public partial class WinDoWorkEvent
    {
        /// <summary>
        /// Ham lay ten neu co thong tin nop theo tinh
        /// </summary>
        public static string GetNameNopTheoTinhCQT()
        {
            if (!String.IsNullOrEmpty(WinSettings.ToKhaiInfo.NopTheoTinhCQT))
            {
                if (WinSettings.ToKhaiInfo.NopTheoTinhCQT == "1")
                {
                    // Flag "1" prefers the province code, so MaTinh "01" gives "TINH01", and falls
                    // back to the managing authority code; if both are empty it ends at the final
                    // empty return.
                    if (!string.IsNullOrEmpty(WinSettings.TTPeriodInfo.MaTinh)) return "TINH" + WinSettings.TTPeriodInfo.MaTinh;
                    else if (!string.IsNullOrEmpty(WinSettings.TTPeriodInfo.maCQTQuanLy)) return "CQTQL" + WinSettings.TTPeriodInfo.maCQTQuanLy;
                }
                
                // Flag "2" uses only the managing authority code, and any other flag value yields
                // "".
                if (WinSettings.ToKhaiInfo.NopTheoTinhCQT == "2")
                {
                    if (!string.IsNullOrEmpty(WinSettings.TTPeriodInfo.maCQTQuanLy)) return "CQTQL" + WinSettings.TTPeriodInfo.maCQTQuanLy;
                }
            }
            return "";
        }
        /// <summary>
        /// Ham lay danh muc khi to khai hoan thue
        /// </summary>
        public static string GetNameTheoKieuKyHoanThue(string kieuKyHT)
        {
            string NameTheoKieuKyHT = "";
            // Codes "1", "3", "4" and "2" each map to a tag, and any other value, null included,
            // returns "".
            if (kieuKyHT == "1")
            {
                NameTheoKieuKyHT = "TT";
            }
            else if (kieuKyHT == "3")
            {
                NameTheoKieuKyHT = "TQ";
            }
            else if (kieuKyHT == "4")
            {
                NameTheoKieuKyHT = "QT";
            }
            else if (kieuKyHT == "2")
            {
                NameTheoKieuKyHT = "QQ";
            }

            return NameTheoKieuKyHT;
        }
    }
}
