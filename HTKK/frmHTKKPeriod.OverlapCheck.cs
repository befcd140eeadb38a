/*
 * Decides whether the period in an HTKKPeriodInfo clashes with periods already saved as XML files.
 * It reads each stored period's dates from the file name, not the file content. Both methods scan
 * the folder named by WinSettings.HTKKHeaderInfo.mst under HTKKConfig.DATAFILES and keep names
 * that start with the given data-file prefix. They split the rest of each name on underscores and
 * compare two date segments with TuNgay and DenNgay using sign-only day counts. CheckKyKKTrungNgay
 * also requires the stored year segment to equal periodInfo.Nam, while CheckKyKKTrungNgay1 adds
 * maCQTQuanLy to the prefix and ignores the year. Each returns true at the first clash, and false
 * on an exact match, no clash or an exception.
 */
using System;
using System.Windows.Forms;
using TAX.HTKK.Utilities.Core;
using TAX.HTKK.Utilities.Entity;
using System.IO;

namespace HTKK {
    public partial class frmHTKKPeriod : Form {
        /// <summary>
        /// The scan stops at the first file that decides the outcome, so an exact match met before
        /// an overlapping file yields false. Files whose year segment differs from Nam never stop
        /// the scan.
        /// </summary>
        private bool CheckKyKKTrungNgay(string sDataFile, HTKKPeriodInfo periodInfo) {
            bool rs = false;
            try {
                string sTN = periodInfo.TuNgay;
                string sDN = periodInfo.DenNgay;
                string Nam = periodInfo.Nam;

                string sTNTemp = "";
                string sDNTemp = "";
                DateTime dtTN, dtDN, dtTNTemp, dtDNTemp;
                int iCheck1 = 0, iCheck2 = 0;
                // Directory.GetFiles throws if this folder is missing, and the catch below turns
                // that into false.
                string sDataPath = HTKKConfig.DATAFILES + "\\" + WinSettings.HTKKHeaderInfo.mst;
                string[] arrFileName = Directory.GetFiles(sDataPath, "*.xml");
                string[] arrKyKK;
                string sFile = "";
                string sNam = "";
                for (int i = 0; i < arrFileName.Length; i++) {
                    sFile = arrFileName[i].Substring(arrFileName[i].LastIndexOf('\\') + 1);
                    // Names of 31 characters or fewer are skipped before the prefix test.
                    if (sFile.Length > 31) {
                        if (sFile.IndexOf(sDataFile) == 0) {
                            // Replace removes every occurrence of the prefix plus underscore. The
                            // segments are then read by position, so prefix_Y_A_B gives sNam Y,
                            // sDNTemp A and sTNTemp B.
                            arrKyKK = sFile.Replace(sDataFile + "_", "").Split('_');
                            if (arrKyKK != null && arrKyKK.Length > 2) {
                                sNam = arrKyKK[0];
                                sDNTemp = arrKyKK[1];
                                sTNTemp = arrKyKK[2];
                                // The parsed values cross over: dtDNTemp comes from sTNTemp and
                                // dtTNTemp from sDNTemp. The checks below therefore use the second
                                // segment as the stored start and the third as the stored end.
                                dtDNTemp =
                                        ConvertHelpers.ConvertToDateTime(
                                                HTKKFormater.FormatStringToDate(sTNTemp), "dd/MM/yyyy");
                                dtTNTemp =
                                        ConvertHelpers.ConvertToDateTime(
                                                HTKKFormater.FormatStringToDate(sDNTemp), "dd/MM/yyyy");
                                dtTN = ConvertHelpers.ConvertToDateTime(HTKKFormater.FormatStringToDate(sTN), "dd/MM/yyyy");
                                dtDN = ConvertHelpers.ConvertToDateTime(HTKKFormater.FormatStringToDate(sDN), "dd/MM/yyyy");

                                //Kỳ đang khai trùng khớp kỳ khai đã tồn tại
                                iCheck1 = DateUtils.GetSoNgay(dtTN, dtTNTemp);
                                iCheck2 = DateUtils.GetSoNgay(dtDNTemp, dtDN);
                                // Only the sign of each day count is kept, so -12 becomes -1, 5
                                // becomes 1 and 0 stays 0. The products below then test only
                                // whether two counts agree in sign.
                                if (iCheck1 != 0) iCheck1 /= Math.Abs(iCheck1);
                                if (iCheck2 != 0) iCheck2 /= Math.Abs(iCheck2);

                                // The same start and end in the same year counts as the same
                                // period rather than a clash, and it ends the scan with false.
                                if (iCheck1 == 0 && iCheck2 == 0 && sNam.Equals(Nam)) {
                                    rs = false;
                                    break;
                                }
                                // Read as signed day differences, a shared nonzero sign means one
                                // range strictly encloses the other at both ends.
                                if (iCheck1 * iCheck2 > 0 && sNam.Equals(Nam)) {
                                    rs = true;
                                    break;
                                }

                                //Từ ngày khai khai thuế bằng hoặc nằm trong kỳ kê khai đã tồn tại
                                iCheck1 = DateUtils.GetSoNgay(dtTN, dtTNTemp);
                                // dtTN is compared with both stored bounds. A zero or opposite
                                // signs put it on or between them, which makes the product zero or
                                // negative.
                                iCheck2 = DateUtils.GetSoNgay(dtTN, dtDNTemp);
                                if (iCheck1 != 0) iCheck1 /= Math.Abs(iCheck1);
                                if (iCheck2 != 0) iCheck2 /= Math.Abs(iCheck2);

                                if (iCheck1 * iCheck2 <= 0 && sNam.Equals(Nam)) {
                                    rs = true;
                                    break;
                                }

                                //Đến ngày khai khai thuế bằng hoặc nằm trong kỳ kê khai đã tồn tại
                                iCheck1 = DateUtils.GetSoNgay(dtDN, dtTNTemp);
                                // The same bound test is repeated for dtDN. Together with the two
                                // tests above, this catches ranges that overlap at only one end.
                                iCheck2 = DateUtils.GetSoNgay(dtDN, dtDNTemp);
                                if (iCheck1 != 0) iCheck1 /= Math.Abs(iCheck1);
                                if (iCheck2 != 0) iCheck2 /= Math.Abs(iCheck2);

                                if (iCheck1 * iCheck2 <= 0 && sNam.Equals(Nam)) {
                                    rs = true;
                                    break;
                                }
                            }
                        }
                    }
                }
            } catch (Exception ex) {
                // Any exception thrown during the scan is logged under this method's name and
                // reported as no clash.
                HTKKFile.Log(System.Reflection.MethodInfo.GetCurrentMethod().Name, ex);
                rs = false;
            }
            return rs;
        }

        /// <summary>
        /// Runs the same tests as CheckKyKKTrungNgay, but with no year comparison, so a stored file
        /// of any year can clash.
        /// </summary>
        private bool CheckKyKKTrungNgay1(string sDataFile, HTKKPeriodInfo periodInfo) {
            bool rs = false;
            try {
                string sTN = periodInfo.TuNgay;
                string sDN = periodInfo.DenNgay;
                string sTNTemp = "";
                string sDNTemp = "";
                DateTime dtTN, dtDN, dtTNTemp, dtDNTemp;
                int iCheck1 = 0, iCheck2 = 0;

                string sDataPath = HTKKConfig.DATAFILES + "\\" + WinSettings.HTKKHeaderInfo.mst;
                // When maCQTQuanLy is empty, the plain prefix also matches names that carry a
                // _CQTQL part.
                sDataFile = sDataFile + (!string.IsNullOrEmpty(periodInfo.maCQTQuanLy) ? ("_CQTQL" + periodInfo.maCQTQuanLy) : "");
                string[] arrFileName = Directory.GetFiles(sDataPath, "*.xml");
                string[] arrKyKK;
                string sFile = "";
                for (int i = 0; i < arrFileName.Length; i++) {
                    sFile = arrFileName[i].Substring(arrFileName[i].LastIndexOf('\\') + 1);
                    if (sFile.Length > 31) {
                        if (sFile.IndexOf(sDataFile) == 0) {
                            arrKyKK = sFile.Replace(sDataFile + "_", "").Split('_');
                            if (arrKyKK != null && arrKyKK.Length > 2) {
                                // Dates are counted from the end, as the third-last and
                                // second-last segments, so extra leading segments do not shift
                                // them, and the last segment is not read. With segments [Y, A, B,
                                // C], sDNTemp is A and sTNTemp is B.
                                sDNTemp = arrKyKK[arrKyKK.Length - 3];
                                sTNTemp = arrKyKK[arrKyKK.Length - 2];
                                // As in the first method, dtTNTemp is parsed from sDNTemp and
                                // dtDNTemp from sTNTemp.
                                dtDNTemp = ConvertHelpers.ConvertToDateTime(HTKKFormater.FormatStringToDate(sTNTemp), "dd/MM/yyyy");
                                dtTNTemp = ConvertHelpers.ConvertToDateTime(HTKKFormater.FormatStringToDate(sDNTemp), "dd/MM/yyyy");
                                dtTN = ConvertHelpers.ConvertToDateTime(HTKKFormater.FormatStringToDate(sTN), "dd/MM/yyyy");
                                dtDN = ConvertHelpers.ConvertToDateTime(HTKKFormater.FormatStringToDate(sDN), "dd/MM/yyyy");

                                //Kỳ đang khai trùng khớp kỳ khai đã tồn tại
                                iCheck1 = DateUtils.GetSoNgay(dtTN, dtTNTemp);
                                iCheck2 = DateUtils.GetSoNgay(dtDNTemp, dtDN);
                                if (iCheck1 != 0) iCheck1 /= Math.Abs(iCheck1);
                                if (iCheck2 != 0) iCheck2 /= Math.Abs(iCheck2);

                                // An exact date match in any matching file ends the scan with
                                // false, whatever its year.
                                if (iCheck1 == 0 && iCheck2 == 0) {
                                    rs = false;
                                    break;
                                }
                                if (iCheck1 * iCheck2 > 0) {
                                    rs = true;
                                    break;
                                }

                                //Từ ngày khai khai thuế bằng hoặc nằm trong kỳ kê khai đã tồn tại
                                iCheck1 = DateUtils.GetSoNgay(dtTN, dtTNTemp);
                                iCheck2 = DateUtils.GetSoNgay(dtTN, dtDNTemp);
                                if (iCheck1 != 0) iCheck1 /= Math.Abs(iCheck1);
                                if (iCheck2 != 0) iCheck2 /= Math.Abs(iCheck2);

                                // A stored range with the same start as dtTN gives iCheck1 of 0
                                // here, so touching a bound counts as a clash.
                                if (iCheck1 * iCheck2 <= 0) {
                                    rs = true;
                                    break;
                                }

                                //Đến ngày khai khai thuế bằng hoặc nằm trong kỳ kê khai đã tồn tại
                                iCheck1 = DateUtils.GetSoNgay(dtDN, dtTNTemp);
                                iCheck2 = DateUtils.GetSoNgay(dtDN, dtDNTemp);
                                if (iCheck1 != 0) iCheck1 /= Math.Abs(iCheck1);
                                if (iCheck2 != 0) iCheck2 /= Math.Abs(iCheck2);

                                if (iCheck1 * iCheck2 <= 0) {
                                    rs = true;
                                    break;
                                }
                            }
                        }
                    }
                }
            } catch (Exception ex) {
                HTKKFile.Log(System.Reflection.MethodInfo.GetCurrentMethod().Name, ex);
                rs = false;
            }
            return rs;
        }
    }
}
