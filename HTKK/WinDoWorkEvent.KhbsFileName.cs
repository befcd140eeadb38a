/*
 * Builds the full path of the XML data file to open for one return period, choosing a naming
 * layout from the period kind (KieuKy), the menu ID and the submission count (SoLan). In most
 * branches it first forms a "bs"+SoLan-prefixed candidate and uses it only when isLoadSavedFile is
 * true and that file exists on disk. Otherwise it falls back to an unprefixed name when SoLan is
 * "1", or to a "bs"-prefixed name built from an adjusted counter. Segments come from
 * HTKKPeriodInfo fields, shared WinSettings values and GetNameNopTheoTinhCQT, and names end with a
 * dot-free version and ".xml". A few daily menu IDs instead scan a data folder for the latest
 * earlier file, and any exception is logged and rethrown.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Reflection;

using TAX.HTKK.Utilities.Entity;
using TAX.HTKK.Utilities.Core;
using TAX.HTKK.Utilities.Control;

namespace HTKK
{
    public partial class WinDoWorkEvent
    {
        /// <summary>
        /// Returns a path string and does not check that a fallback path exists, so callers must
        /// handle a missing file. sFolder is prepended with no separator added, so it must already
        /// end with one. sDataFile is the base file name that every layout starts from, and it also
        /// picks the version source. periodInfor supplies the period fields and menuID.
        /// isLoadSavedFile gates each "bs"+SoLan candidate: when it is false, that candidate is
        /// skipped even if it exists, and the fallback name is returned instead.
        /// </summary>
        public static string GetFileNameLoadKhbs(HTKKPeriodInfo periodInfor, string sDataFile, string sFolder, bool isLoadSavedFile)
        {
            // The whole name-building body sits inside this try, so a failure in any branch
            // reaches the single logging handler at the end. Such failures include a null field
            // being dereferenced, a missing dicVar key, or an I/O error while listing a directory.
            try
            {
                // Starts from the period's XML version. The KHBS check below may replace it, and
                // all dots are stripped before it becomes the final name segment.
                string tempVersion = periodInfor.VersionXML;
                // A fixed list of menu IDs wrapped and separated by "~". Membership is tested by
                // searching for "~" + menuID + "~". This position test is repeated in the monthly,
                // quarterly and yearly branches and in the TieuMucHachToan mapping just below.
                string tax_Code_Item_97_TT80 = "~98~92~08~40~42~44~M8~M9~K2~K3~J9~J8~J7~E2~E3~E4~E5~E6~E7~E9~D7~D8~D9~";
                // A one-entry list in the same "~" format. It is tested with IndexOf(...) >= 0, so
                // a match at position 0 counts here, unlike the > 0 tests on
                // tax_Code_Item_97_TT80.
                string khbs_k8 = "~J3~";
                // Stays empty unless the mapping below assigns a code. When it is empty, layouts
                // that insert "_" + sTieuMucHachToan + "_" produce two underscores in a row. It is
                // also tested in the daily branch to choose a layout.
                string sTieuMucHachToan = "";
                // The value returned. Branches that assign nothing, such as menu "95" under yearly
                // periods, return this initial empty string.
                string sDataFileNameLoad = "";
                // Holds the "bs"+SoLan candidate path for the current branch. Each branch
                // overwrites it before testing it with File.Exists.
                string sDataFileNameTheoTinh = "";
                // Integer form of SoLan, used only to build the "bs" + counter prefix for fallback
                // names when SoLan is not "1". A non-numeric SoLan goes through ConvertToInt with
                // 0 passed as its second argument.
                int ssolanbanxuchu = ConvertHelpers.ConvertToInt(periodInfor.SoLan, 0);
                // The Contains check is ordinal and case-sensitive. A data file name containing
                // "KHBS" keeps the counter equal to SoLan and switches to the KBS version, while
                // any other name lowers the counter by one.
                if (sDataFile.Contains("KHBS"))
                {
                    // For KHBS files, the version segment comes from the shared
                    // WinSettings.ToKhaiInfo.VersionKBSXML instead of the period's own VersionXML.
                    tempVersion = WinSettings.ToKhaiInfo.VersionKBSXML;
                }
                else
                {
                    // Example: SoLan "3" on a non-KHBS file gives counter 2, so fallback names
                    // start with "bs2_" while the candidate still starts with "bs3_". With SoLan
                    // "1" the counter becomes 0, but every SoLan == "1" branch uses the unprefixed
                    // fallback instead.
                    ssolanbanxuchu -= 1;
                }
                // String form of the adjusted counter, inserted after "bs" in fallback paths.
                string solanbanxuchu = ConvertHelpers.ConvertToString(ssolanbanxuchu);
                // Dots are removed so the version forms a single file-name token. Example: "2.1.0"
                // becomes "210", and a name then ends "_210.xml".
                tempVersion = tempVersion.Replace(".", "");
                // TieuMucHachToanVal is turned into a letter code only for menu IDs found in the
                // list. Other menus keep sTieuMucHachToan empty even when TieuMucHachToanVal is
                // set. Some of those menus insert the raw TieuMucHachToanVal into the name
                // instead.
                if (tax_Code_Item_97_TT80.IndexOf("~" + periodInfor.menuID + "~") > 0)
                {
                    // An empty TieuMucHachToanVal skips the mapping and leaves sTieuMucHachToan
                    // empty.
                    if (!periodInfor.TieuMucHachToanVal.Equals(""))
                    {
                        // Maps "1" through "6" to the six codes shown. Any other value, for
                        // example "7", matches no branch and leaves the code empty, exactly like
                        // an empty input.
                        if (periodInfor.TieuMucHachToanVal.Equals("1")) sTieuMucHachToan = "DT";
                        else if (periodInfor.TieuMucHachToanVal.Equals("2")) sTieuMucHachToan = "KTN";
                        else if (periodInfor.TieuMucHachToanVal.Equals("3")) sTieuMucHachToan = "CD";
                        else if (periodInfor.TieuMucHachToanVal.Equals("4")) sTieuMucHachToan = "KDDT";
                        else if (periodInfor.TieuMucHachToanVal.Equals("5")) sTieuMucHachToan = "KDKTN";
                        else if (periodInfor.TieuMucHachToanVal.Equals("6")) sTieuMucHachToan = "KDCD";
                    }
                }
                // Monthly periods. Names use Thang followed by Nam directly, for example "03" +
                // "2023" gives "032023", so the month is expected to arrive already padded if a
                // fixed width is needed.
                if (periodInfor.KieuKy == "M")
                {
                    // For listed menu IDs the monthly path is built directly, with no File.Exists
                    // probe, so isLoadSavedFile has no effect in this sub-branch.
                    if (tax_Code_Item_97_TT80.IndexOf("~" + periodInfor.menuID + "~") > 0)
                    {
                        // SoLan is compared as the exact string "1". A value such as "01" takes
                        // the "bs" branch even though it parses to 1.
                        if (periodInfor.SoLan == "1")
                        {
                            // Example: sFolder "C:\d\", sDataFile "X", empty DonViTinhMa, code
                            // "DT", month "03", year "2023" and version "210" give
                            // "C:\d\X_DT_032023_210.xml". A non-empty DonViTinhMa adds "_" plus
                            // its value after the base name.
                            sDataFileNameLoad = sFolder + sDataFile + (!String.IsNullOrEmpty(periodInfor.DonViTinhMa) ? "_" + periodInfor.DonViTinhMa : "") + "_" + sTieuMucHachToan + "_" + periodInfor.Thang + periodInfor.Nam + "_" + tempVersion + ".xml";
                        }
                        else
                        {
                            // Same layout as the first submission, but prefixed with "bs" and the
                            // adjusted counter, for example "bs2_X_DT_032023_210.xml" when SoLan
                            // is "3".
                            sDataFileNameLoad = sFolder + "bs" + solanbanxuchu + "_" + sDataFile + (!String.IsNullOrEmpty(periodInfor.DonViTinhMa) ? "_" + periodInfor.DonViTinhMa : "") + "_" + sTieuMucHachToan + "_" + periodInfor.Thang + periodInfor.Nam + "_" + tempVersion + ".xml";
                        }
                    }
                    else
                    {
                        // Cleared before the menu-specific candidate below is assigned. Every
                        // following sub-branch sets it, so the File.Exists check always tests a
                        // name built for this period.
                        sDataFileNameTheoTinh = "";

                        // Menus "01" and "I5" switch layout on the year. From 2021 on, the raw
                        // TieuMucHachToanVal is inserted, and earlier years omit it. Neither
                        // layout includes the GetNameNopTheoTinhCQT segment.
                        if (periodInfor.menuID.Equals("01") || periodInfor.menuID.Equals("I5"))
                        {
                            // The year comparison uses ConvertToInt with fallback argument 0, so
                            // an Nam value that converts to below 2021 selects the shorter
                            // pre-2021 layout on the next line.
                            if (ConvertHelpers.ConvertToInt(periodInfor.Nam, 0) >= 2021)
                                sDataFileNameTheoTinh = sFolder + "bs" + periodInfor.SoLan + "_" + sDataFile + "_" + periodInfor.TieuMucHachToanVal + "_" + periodInfor.Thang + periodInfor.Nam + "_" + tempVersion + ".xml";
                            else
                                sDataFileNameTheoTinh = sFolder + "bs" + periodInfor.SoLan + "_" + sDataFile + "_" + periodInfor.Thang + periodInfor.Nam + "_" + tempVersion + ".xml";

                        }
                        else if (periodInfor.menuID.Equals("D1"))
                        {
                            // Menu "D1" has no year switch. It always carries the optional CQT
                            // segment followed by the raw TieuMucHachToanVal.
                            sDataFileNameTheoTinh = sFolder + "bs" + periodInfor.SoLan + "_" + sDataFile + (!String.IsNullOrEmpty(GetNameNopTheoTinhCQT()) ? "_" + GetNameNopTheoTinhCQT() : "") + "_" + periodInfor.TieuMucHachToanVal + "_" + periodInfor.Thang + periodInfor.Nam + "_" + tempVersion + ".xml";
                        }
                        else if (periodInfor.menuID.Equals("02") || periodInfor.menuID.Equals("D2"))
                        {
                            // For "02" and "D2" from 2021 on, the optional CQT segment and
                            // MaHSDuAnDT are inserted. The pre-2021 layout drops both.
                            if (ConvertHelpers.ConvertToInt(periodInfor.Nam, 0) >= 2021)
                                sDataFileNameTheoTinh = sFolder + "bs" + periodInfor.SoLan + "_" + sDataFile + (!String.IsNullOrEmpty(GetNameNopTheoTinhCQT()) ? "_" + GetNameNopTheoTinhCQT() : "") + "_" + periodInfor.MaHSDuAnDT + "_" + periodInfor.Thang + periodInfor.Nam + "_" + tempVersion + ".xml";
                            else
                                sDataFileNameTheoTinh = sFolder + "bs" + periodInfor.SoLan + "_" + sDataFile + "_" + periodInfor.Thang + periodInfor.Nam + "_" + tempVersion + ".xml";
                        }
                        else if (periodInfor.menuID.Equals("71") || periodInfor.menuID.Equals("D4"))
                        {
                            // For "71" and "D4", ThuHo is inserted only when the year is 2021 or
                            // later and ThuHo is non-empty. Otherwise the name keeps just the
                            // optional CQT segment. ThuHo is dereferenced here, so it must not be
                            // null.
                            if (ConvertHelpers.ConvertToInt(periodInfor.Nam, 0) >= 2021 && !periodInfor.ThuHo.Equals(""))
                                sDataFileNameTheoTinh = sFolder + "bs" + periodInfor.SoLan + "_" + sDataFile + (!String.IsNullOrEmpty(GetNameNopTheoTinhCQT()) ? "_" + GetNameNopTheoTinhCQT() : "") + "_" + periodInfor.ThuHo + "_" + periodInfor.Thang + periodInfor.Nam + "_" + tempVersion + ".xml";
                            else
                                sDataFileNameTheoTinh = sFolder + "bs" + periodInfor.SoLan + "_" + sDataFile + (!String.IsNullOrEmpty(GetNameNopTheoTinhCQT()) ? "_" + GetNameNopTheoTinhCQT() : "") + "_" + periodInfor.Thang + periodInfor.Nam + "_" + tempVersion + ".xml";
                        }
                        else
                        {
                            // Default monthly layout for every other unlisted menu: the base name,
                            // the optional CQT segment, then month, year and version.
                            sDataFileNameTheoTinh = sFolder + "bs" + periodInfor.SoLan + "_" + sDataFile + (!String.IsNullOrEmpty(GetNameNopTheoTinhCQT()) ? "_" + GetNameNopTheoTinhCQT() : "") + "_" + periodInfor.Thang + periodInfor.Nam + "_" + tempVersion + ".xml";
                        }
                        // SoLan decides between the two kinds of fallback: no prefix for the first
                        // submission, or the "bs" + adjusted counter prefix for later ones.
                        if (periodInfor.SoLan == "1")
                        {
                            // The saved candidate wins only when both conditions hold. With
                            // isLoadSavedFile false, an existing "bs1_" file is ignored and the
                            // unprefixed name is returned.
                            if (File.Exists(sDataFileNameTheoTinh) && isLoadSavedFile)
                            {
                                // The returned path keeps the "bs" + SoLan prefix, which differs
                                // from the fallback names for the same period.
                                sDataFileNameLoad = sDataFileNameTheoTinh;
                            }
                            else
                            {
                                // The fallback names below repeat the per-menu layouts of the
                                // candidate but without any "bs" prefix. Each menu keeps the same
                                // year and ThuHo conditions, so the two names differ only in the
                                // prefix.
                                if (periodInfor.menuID.Equals("01") || periodInfor.menuID.Equals("I5"))
                                {
                                    if (ConvertHelpers.ConvertToInt(periodInfor.Nam, 0) >= 2021)
                                        sDataFileNameLoad = sFolder + sDataFile + "_" + periodInfor.TieuMucHachToanVal + "_" + periodInfor.Thang + periodInfor.Nam + "_" + tempVersion + ".xml";
                                    else
                                        sDataFileNameLoad = sFolder + sDataFile + "_" + periodInfor.Thang + periodInfor.Nam + "_" + tempVersion + ".xml";

                                }
                                else if (periodInfor.menuID.Equals("D1"))
                                {
                                    // Unprefixed "D1" layout: the base name, optional CQT segment,
                                    // raw TieuMucHachToanVal, month and year, and version.
                                    sDataFileNameLoad = sFolder + sDataFile + (!String.IsNullOrEmpty(GetNameNopTheoTinhCQT()) ? "_" + GetNameNopTheoTinhCQT() : "") + "_" + periodInfor.TieuMucHachToanVal + "_" + periodInfor.Thang + periodInfor.Nam + "_" + tempVersion + ".xml";
                                }
                                else if (periodInfor.menuID.Equals("02") || periodInfor.menuID.Equals("D2"))
                                {
                                    // Same year switch as the candidate. From 2021 the CQT segment
                                    // and MaHSDuAnDT are included, and earlier years use the bare
                                    // month-year layout.
                                    if (ConvertHelpers.ConvertToInt(periodInfor.Nam, 0) >= 2021)
                                        sDataFileNameLoad = sFolder + sDataFile + (!String.IsNullOrEmpty(GetNameNopTheoTinhCQT()) ? "_" + GetNameNopTheoTinhCQT() : "") + "_" + periodInfor.MaHSDuAnDT + "_" + periodInfor.Thang + periodInfor.Nam + "_" + tempVersion + ".xml";
                                    else
                                        sDataFileNameLoad = sFolder + sDataFile + "_" + periodInfor.Thang + periodInfor.Nam + "_" + tempVersion + ".xml";
                                }
                                else if (periodInfor.menuID.Equals("71") || periodInfor.menuID.Equals("D4"))
                                {
                                    // Same ThuHo rule as the candidate: the year must be 2021 or
                                    // later and ThuHo non-empty for ThuHo to appear in the name.
                                    if (ConvertHelpers.ConvertToInt(periodInfor.Nam, 0) >= 2021 && !periodInfor.ThuHo.Equals(""))
                                        sDataFileNameLoad = sFolder + sDataFile + (!String.IsNullOrEmpty(GetNameNopTheoTinhCQT()) ? "_" + GetNameNopTheoTinhCQT() : "") + "_" + periodInfor.ThuHo + "_" + periodInfor.Thang + periodInfor.Nam + "_" + tempVersion + ".xml";
                                    else
                                        sDataFileNameLoad = sFolder + sDataFile + (!String.IsNullOrEmpty(GetNameNopTheoTinhCQT()) ? "_" + GetNameNopTheoTinhCQT() : "") + "_" + periodInfor.Thang + periodInfor.Nam + "_" + tempVersion + ".xml";
                                }
                                else
                                {
                                    // Unprefixed default for other menus, with only the optional
                                    // CQT segment between the base name and the period.
                                    sDataFileNameLoad = sFolder + sDataFile + (!String.IsNullOrEmpty(GetNameNopTheoTinhCQT()) ? "_" + GetNameNopTheoTinhCQT() : "") + "_" + periodInfor.Thang + periodInfor.Nam + "_" + tempVersion + ".xml";
                                }
                            }
                        }
                        else
                        {
                            // For later submissions, the candidate still uses the raw SoLan
                            // string, for example "bs3_". The fallback below uses the adjusted
                            // counter, for example "bs2_".
                            if (File.Exists(sDataFileNameTheoTinh) && isLoadSavedFile)
                            {
                                // An existing candidate returns the current submission's own "bs"
                                // file instead of the one built from the adjusted counter.
                                sDataFileNameLoad = sDataFileNameTheoTinh;
                            }
                            else
                            {
                                // The fallback layouts below mirror the candidate layouts above,
                                // with the counter prefix in place of SoLan.
                                if (periodInfor.menuID.Equals("01") || periodInfor.menuID.Equals("I5"))
                                {
                                    if (ConvertHelpers.ConvertToInt(periodInfor.Nam, 0) >= 2021)
                                        sDataFileNameLoad = sFolder + "bs" + solanbanxuchu + "_" + sDataFile + "_" + periodInfor.TieuMucHachToanVal + "_" + periodInfor.Thang + periodInfor.Nam + "_" + tempVersion + ".xml";
                                    else
                                        sDataFileNameLoad = sFolder + "bs" + solanbanxuchu + "_" + sDataFile + "_" + periodInfor.Thang + periodInfor.Nam + "_" + tempVersion + ".xml";

                                }
                                else if (periodInfor.menuID.Equals("D1"))
                                {
                                    // "D1" fallback with the counter prefix, keeping the CQT
                                    // segment and the raw TieuMucHachToanVal.
                                    sDataFileNameLoad = sFolder + "bs" + solanbanxuchu + "_" + sDataFile + (!String.IsNullOrEmpty(GetNameNopTheoTinhCQT()) ? "_" + GetNameNopTheoTinhCQT() : "") + "_" + periodInfor.TieuMucHachToanVal + "_" + periodInfor.Thang + periodInfor.Nam + "_" + tempVersion + ".xml";
                                }
                                else if (periodInfor.menuID.Equals("02") || periodInfor.menuID.Equals("D2"))
                                {
                                    // "02"/"D2" fallback with the counter prefix, including
                                    // MaHSDuAnDT only from 2021.
                                    if (ConvertHelpers.ConvertToInt(periodInfor.Nam, 0) >= 2021)
                                        sDataFileNameLoad = sFolder + "bs" + solanbanxuchu + "_" + sDataFile + (!String.IsNullOrEmpty(GetNameNopTheoTinhCQT()) ? "_" + GetNameNopTheoTinhCQT() : "") + "_" + periodInfor.MaHSDuAnDT + "_" + periodInfor.Thang + periodInfor.Nam + "_" + tempVersion + ".xml";
                                    else
                                        sDataFileNameLoad = sFolder + "bs" + solanbanxuchu + "_" + sDataFile + "_" + periodInfor.Thang + periodInfor.Nam + "_" + tempVersion + ".xml";
                                }
                                else if (periodInfor.menuID.Equals("71") || periodInfor.menuID.Equals("D4"))
                                {
                                    // "71"/"D4" fallback with the counter prefix, including ThuHo
                                    // only from 2021 and when ThuHo is non-empty.
                                    if (ConvertHelpers.ConvertToInt(periodInfor.Nam, 0) >= 2021 && !periodInfor.ThuHo.Equals(""))
                                        sDataFileNameLoad = sFolder + "bs" + solanbanxuchu + "_" + sDataFile + (!String.IsNullOrEmpty(GetNameNopTheoTinhCQT()) ? "_" + GetNameNopTheoTinhCQT() : "") + "_" + periodInfor.ThuHo + "_" + periodInfor.Thang + periodInfor.Nam + "_" + tempVersion + ".xml";
                                    else
                                        sDataFileNameLoad = sFolder + "bs" + solanbanxuchu + "_" + sDataFile + (!String.IsNullOrEmpty(GetNameNopTheoTinhCQT()) ? "_" + GetNameNopTheoTinhCQT() : "") + "_" + periodInfor.Thang + periodInfor.Nam + "_" + tempVersion + ".xml";
                                }
                                else
                                {
                                    // Default monthly fallback with the counter prefix and the
                                    // optional CQT segment.
                                    sDataFileNameLoad = sFolder + "bs" + solanbanxuchu + "_" + sDataFile + (!String.IsNullOrEmpty(GetNameNopTheoTinhCQT()) ? "_" + GetNameNopTheoTinhCQT() : "") + "_" + periodInfor.Thang + periodInfor.Nam + "_" + tempVersion + ".xml";
                                }

                            }
                        }
                    }
                }
                else if (periodInfor.KieuKy == "Q")
                {
                    // Quarterly periods split first on whether both TuThang and DenThang are
                    // filled. Only then do the names carry the month range; otherwise they carry
                    // just the quarter and year.
                    if (!HTKKFormater.isNullString(periodInfor.TuThang) && !HTKKFormater.isNullString(periodInfor.DenThang))
                    {
                        // Menu "42" is named explicitly in addition to the listed-ID test. These
                        // menus use the mapped sTieuMucHachToan and have no CQT segment.
                        if (periodInfor.menuID.Equals("42") || tax_Code_Item_97_TT80.IndexOf("~" + periodInfor.menuID + "~") > 0)
                        {
                            // Example: Quy "2", Nam "2023", TuThang "04/2023", DenThang "06/2023"
                            // and code "DT" give "bs1_X_DT_Q022023_042023_062023_210.xml". The "/"
                            // characters are stripped from both month values.
                            sDataFileNameTheoTinh = sFolder + "bs" + periodInfor.SoLan + "_" + sDataFile + "_" + sTieuMucHachToan + "_Q0" + periodInfor.Quy + periodInfor.Nam + "_" + periodInfor.TuThang.Replace("/", "") + "_" + periodInfor.DenThang.Replace("/", "") + "_" + tempVersion + ".xml";
                            // The candidate is built once above and shared by both SoLan arms,
                            // which differ only in their fallback.
                            if (periodInfor.SoLan == "1")
                            {
                                // Unprefixed fallback for the first submission, with the same
                                // quarter and month-range segments as the candidate.
                                if (File.Exists(sDataFileNameTheoTinh) && isLoadSavedFile) sDataFileNameLoad = sDataFileNameTheoTinh;
                                else
                                    sDataFileNameLoad = sFolder + sDataFile + "_" + sTieuMucHachToan + "_Q0" + periodInfor.Quy + periodInfor.Nam + "_" + periodInfor.TuThang.Replace("/", "") + "_" + periodInfor.DenThang.Replace("/", "") + "_" + tempVersion + ".xml";
                            }
                            else
                            {
                                // Later submissions fall back to the counter-prefixed version of
                                // the same range layout.
                                if (File.Exists(sDataFileNameTheoTinh) && isLoadSavedFile) sDataFileNameLoad = sDataFileNameTheoTinh;
                                else
                                    sDataFileNameLoad = sFolder + "bs" + solanbanxuchu + "_" + sDataFile + "_" + sTieuMucHachToan + "_Q0" + periodInfor.Quy + periodInfor.Nam + "_" + periodInfor.TuThang.Replace("/", "") + "_" + periodInfor.DenThang.Replace("/", "") + "_" + tempVersion + ".xml";
                            }
                        }
                        else if (periodInfor.menuID.Equals("A4") || periodInfor.menuID.Equals("99") || periodInfor.menuID.Equals("H6"))
                        {
                            // Menus "A4", "99" and "H6" build the quarter part from the month
                            // range alone: "_Q0" + stripped TuThang + "_0" + stripped DenThang.
                            // Neither Quy nor Nam appears in these names.
                            string sDataFileNameTheoTinhQuy = "";
                            // MaHSDuAnDT is dereferenced by Equals here, so it must not be null.
                            // An empty value omits that segment.
                            if (periodInfor.MaHSDuAnDT.Equals(""))
                            {
                                // Example: TuThang "04/2023" and DenThang "06/2023" give
                                // "bs1_X_Q0042023_0062023_210.xml".
                                sDataFileNameTheoTinhQuy = sFolder + "bs" + periodInfor.SoLan + "_" + sDataFile + "_Q0" + periodInfor.TuThang.Replace("/", "") + "_0" + periodInfor.DenThang.Replace("/", "") + "_" + tempVersion + ".xml";
                            }
                            else
                            {
                                // A non-empty MaHSDuAnDT is placed between the base name and
                                // "_Q0".
                                sDataFileNameTheoTinhQuy = sFolder + "bs" + periodInfor.SoLan + "_" + sDataFile + "_" + periodInfor.MaHSDuAnDT + "_Q0" + periodInfor.TuThang.Replace("/", "") + "_0" + periodInfor.DenThang.Replace("/", "") + "_" + tempVersion + ".xml";
                            }

                            // The same saved-candidate test decides between the candidate and the
                            // fallback for both submission kinds.
                            if (periodInfor.SoLan == "1")
                            {
                                if (File.Exists(sDataFileNameTheoTinhQuy) && isLoadSavedFile)
                                    sDataFileNameLoad = sDataFileNameTheoTinhQuy;
                                else
                                {
                                    // The first-submission fallback drops the "bs" prefix but
                                    // keeps the MaHSDuAnDT rule.
                                    if (periodInfor.MaHSDuAnDT.Equals(""))
                                        sDataFileNameLoad = sFolder + sDataFile + "_Q0" + periodInfor.TuThang.Replace("/", "") + "_0" + periodInfor.DenThang.Replace("/", "") + "_" + tempVersion + ".xml";
                                    else
                                        sDataFileNameLoad = sFolder + sDataFile + "_" + periodInfor.MaHSDuAnDT + "_Q0" + periodInfor.TuThang.Replace("/", "") + "_0" + periodInfor.DenThang.Replace("/", "") + "_" + tempVersion + ".xml";
                                }
                            }
                            else
                            {
                                // The later-submission fallback folds the MaHSDuAnDT choice into
                                // one inline conditional, with the counter prefix.
                                if (File.Exists(sDataFileNameTheoTinhQuy) && isLoadSavedFile)
                                    sDataFileNameLoad = sDataFileNameTheoTinhQuy;
                                else
                                    sDataFileNameLoad = sFolder + "bs" + solanbanxuchu + "_" + sDataFile + (!periodInfor.MaHSDuAnDT.Equals("") ? "_" + periodInfor.MaHSDuAnDT : "") + "_Q0" + periodInfor.TuThang.Replace("/", "") + "_0" + periodInfor.DenThang.Replace("/", "") + "_" + tempVersion + ".xml";
                            }
                        }
                        else
                        {
                            // Menu "35" on its first submission is tested before the general SoLan
                            // == "1" case below. Its order matters, because moving it after that
                            // case would make it unreachable.
                            if (periodInfor.SoLan == "1" && periodInfor.menuID == "35")
                            {
                                // Unlike the other branches, this candidate is probed without
                                // consulting isLoadSavedFile. An existing "bs1_" file is returned
                                // even when isLoadSavedFile is false.
                                sDataFileNameLoad = sFolder + "bs" + periodInfor.SoLan + "_" + sDataFile + "_Q0" + periodInfor.Quy + periodInfor.Nam + "_" + periodInfor.TuThang.Replace("/", "") + "_" + periodInfor.DenThang.Replace("/", "") + "_" + tempVersion + ".xml";
                                // Only when the "bs1_" file is missing does the name fall back to
                                // the unprefixed quarter and month-range layout.
                                if (!File.Exists(sDataFileNameLoad))
                                    sDataFileNameLoad = sFolder + sDataFile + "_Q0" + periodInfor.Quy + periodInfor.Nam + "_" + periodInfor.TuThang.Replace("/", "") + "_" + periodInfor.DenThang.Replace("/", "") + "_" + tempVersion + ".xml";
                            }
                            else if (periodInfor.SoLan == "1")
                            {
                                // Other menus with a month range add the optional CQT segment to
                                // both the candidate and the fallback.
                                string sDataFileNameTheoTinhQuy = sFolder + "bs" + periodInfor.SoLan + "_" + sDataFile + (!String.IsNullOrEmpty(GetNameNopTheoTinhCQT()) ? "_" + GetNameNopTheoTinhCQT() : "") + "_Q0" + periodInfor.Quy + periodInfor.Nam + "_" + periodInfor.TuThang.Replace("/", "") + "_" + periodInfor.DenThang.Replace("/", "") + "_" + tempVersion + ".xml";
                                if (File.Exists(sDataFileNameTheoTinhQuy) && isLoadSavedFile)
                                    sDataFileNameLoad = sDataFileNameTheoTinhQuy;
                                else
                                    sDataFileNameLoad = sFolder + sDataFile + (!String.IsNullOrEmpty(GetNameNopTheoTinhCQT()) ? "_" + GetNameNopTheoTinhCQT() : "") + "_Q0" + periodInfor.Quy + periodInfor.Nam + "_" + periodInfor.TuThang.Replace("/", "") + "_" + periodInfor.DenThang.Replace("/", "") + "_" + tempVersion + ".xml";
                            }
                            else
                            {
                                // Later submissions: the candidate uses SoLan, and the fallback
                                // below uses the adjusted counter.
                                string sDataFileNameTheoTinhQuy = sFolder + "bs" + periodInfor.SoLan + "_" + sDataFile + (!String.IsNullOrEmpty(GetNameNopTheoTinhCQT()) ? "_" + GetNameNopTheoTinhCQT() : "") + "_Q0" + periodInfor.Quy + periodInfor.Nam + "_" + periodInfor.TuThang.Replace("/", "") + "_" + periodInfor.DenThang.Replace("/", "") + "_" + tempVersion + ".xml";
                                if (File.Exists(sDataFileNameTheoTinhQuy) && isLoadSavedFile)
                                    sDataFileNameLoad = sDataFileNameTheoTinhQuy;
                                else
                                    sDataFileNameLoad = sFolder + "bs" + solanbanxuchu + "_" + sDataFile + (!String.IsNullOrEmpty(GetNameNopTheoTinhCQT()) ? "_" + GetNameNopTheoTinhCQT() : "") + "_Q0" + periodInfor.Quy + periodInfor.Nam + "_" + periodInfor.TuThang.Replace("/", "") + "_" + periodInfor.DenThang.Replace("/", "") + "_" + tempVersion + ".xml";
                            }
                        }
                    }
                    else if (tax_Code_Item_97_TT80.IndexOf("~" + periodInfor.menuID + "~") > 0)
                    {
                        // Listed menus without a month range use the mapped code with quarter and
                        // year only. Example: "bs2_X_DT_Q032023_210.xml" for SoLan "2", quarter 3
                        // of 2023.
                        sDataFileNameTheoTinh = sFolder + "bs" + periodInfor.SoLan + "_" + sDataFile + "_" + sTieuMucHachToan + "_Q0" + periodInfor.Quy + periodInfor.Nam + "_" + tempVersion + ".xml";
                        // Shares the candidate above and differs only in the fallback prefix.
                        if (periodInfor.SoLan == "1")
                        {
                            if (File.Exists(sDataFileNameTheoTinh) && isLoadSavedFile) sDataFileNameLoad = sDataFileNameTheoTinh;
                            else
                                sDataFileNameLoad = sFolder + sDataFile + "_" + sTieuMucHachToan + "_Q0" + periodInfor.Quy + periodInfor.Nam + "_" + tempVersion + ".xml";
                        }
                        else
                        {
                            if (File.Exists(sDataFileNameTheoTinh) && isLoadSavedFile) sDataFileNameLoad = sDataFileNameTheoTinh;
                            else
                                sDataFileNameLoad = sFolder + "bs" + solanbanxuchu + "_" + sDataFile + "_" + sTieuMucHachToan + "_Q0" + periodInfor.Quy + periodInfor.Nam + "_" + tempVersion + ".xml";
                        }
                    }
                    else if (periodInfor.menuID == "30")
                    {
                        // Quarterly menu "30" names its files by TuNgay and DenNgay instead of the
                        // quarter. Slashes are stripped, so "01/07/2023" becomes "01072023".
                        sDataFileNameTheoTinh = sFolder + "bs" + periodInfor.SoLan + "_" + sDataFile + "_" + periodInfor.TuNgay.Replace("/", "") + "_" + periodInfor.DenNgay.Replace("/", "") + "_" + tempVersion + ".xml";
                        // First submission: the candidate if saved and present, otherwise the
                        // unprefixed date-range name.
                        if (periodInfor.SoLan == "1")
                        {
                            if (File.Exists(sDataFileNameTheoTinh) && isLoadSavedFile) sDataFileNameLoad = sDataFileNameTheoTinh;
                            else
                                sDataFileNameLoad = sFolder + sDataFile + "_" + periodInfor.TuNgay.Replace("/", "") + "_" + periodInfor.DenNgay.Replace("/", "") + "_" + tempVersion + ".xml";
                        }
                        else
                        {
                            // Later submission: the candidate if saved and present, otherwise the
                            // date-range name with the counter prefix.
                            if (File.Exists(sDataFileNameTheoTinh) && isLoadSavedFile) sDataFileNameLoad = sDataFileNameTheoTinh;
                            else
                                sDataFileNameLoad = sFolder + "bs" + solanbanxuchu + "_" + sDataFile + "_" + periodInfor.TuNgay.Replace("/", "") + "_" + periodInfor.DenNgay.Replace("/", "") + "_" + tempVersion + ".xml";
                        }
                    }
                    else if (periodInfor.menuID == "01" || periodInfor.menuID == "I5")
                    {
                        // For quarterly "01"/"I5" from 2021, the raw TieuMucHachToanVal goes
                        // before the quarter. The candidate has no CQT segment.
                        string sDataFileNameTheoTinhOQuy = "";
                        if (ConvertHelpers.ConvertToInt(periodInfor.Nam, 0) >= 2021)
                            sDataFileNameTheoTinhOQuy = sFolder + "bs" + periodInfor.SoLan + "_" + sDataFile + "_" + periodInfor.TieuMucHachToanVal + "_Q0" + periodInfor.Quy + periodInfor.Nam + "_" + tempVersion + ".xml";
                        else
                            sDataFileNameTheoTinhOQuy = sFolder + "bs" + periodInfor.SoLan + "_" + sDataFile + "_Q0" + periodInfor.Quy + periodInfor.Nam + "_" + tempVersion + ".xml";

                        // The fallbacks below depend on the same year test as the candidate.
                        if (periodInfor.SoLan == "1")
                        {
                            // A saved, existing candidate is returned as is.
                            if (File.Exists(sDataFileNameTheoTinhOQuy) && isLoadSavedFile) sDataFileNameLoad = sDataFileNameTheoTinhOQuy;
                            else
                            {
                                // This first-submission fallback adds the optional CQT segment,
                                // which neither the candidate nor the later-submission fallback
                                // contains.
                                if (ConvertHelpers.ConvertToInt(periodInfor.Nam, 0) >= 2021)
                                    sDataFileNameLoad = sFolder + sDataFile + (!String.IsNullOrEmpty(GetNameNopTheoTinhCQT()) ? "_" + GetNameNopTheoTinhCQT() : "") + "_" + periodInfor.TieuMucHachToanVal + "_Q0" + periodInfor.Quy + periodInfor.Nam + "_" + tempVersion + ".xml";
                                else
                                    sDataFileNameLoad = sFolder + sDataFile + (!String.IsNullOrEmpty(GetNameNopTheoTinhCQT()) ? "_" + GetNameNopTheoTinhCQT() : "") + "_Q0" + periodInfor.Quy + periodInfor.Nam + "_" + tempVersion + ".xml";
                            }
                        }
                        else
                        {
                            if (File.Exists(sDataFileNameTheoTinhOQuy) && isLoadSavedFile) sDataFileNameLoad = sDataFileNameTheoTinhOQuy;
                            else
                            {
                                // Later-submission fallback for "01"/"I5": counter prefix, with no
                                // CQT segment, and the raw TieuMucHachToanVal from 2021 on.
                                if (ConvertHelpers.ConvertToInt(periodInfor.Nam, 0) >= 2021)
                                    sDataFileNameLoad = sFolder + "bs" + solanbanxuchu + "_" + sDataFile + "_" + periodInfor.TieuMucHachToanVal + "_Q0" + periodInfor.Quy + periodInfor.Nam + "_" + tempVersion + ".xml";
                                else
                                    sDataFileNameLoad = sFolder + "bs" + solanbanxuchu + "_" + sDataFile + "_Q0" + periodInfor.Quy + periodInfor.Nam + "_" + tempVersion + ".xml";
                            }
                        }
                    }
                    else if (periodInfor.menuID == "D1")
                    {
                        // Quarterly "D1" always includes the optional CQT segment and the raw
                        // TieuMucHachToanVal, with no year switch.
                        sDataFileNameTheoTinh = sFolder + "bs" + periodInfor.SoLan + "_" + sDataFile + (!String.IsNullOrEmpty(GetNameNopTheoTinhCQT()) ? "_" + GetNameNopTheoTinhCQT() : "") + "_" + periodInfor.TieuMucHachToanVal + "_Q0" + periodInfor.Quy + periodInfor.Nam + "_" + tempVersion + ".xml";
                        // Both arms reuse the candidate above.
                        if (periodInfor.SoLan == "1")
                        {
                            // Saved candidate first, then the unprefixed quarter name.
                            if (File.Exists(sDataFileNameTheoTinh) && isLoadSavedFile)
                                sDataFileNameLoad = sDataFileNameTheoTinh;
                            else
                                sDataFileNameLoad = sFolder + sDataFile + (!String.IsNullOrEmpty(GetNameNopTheoTinhCQT()) ? "_" + GetNameNopTheoTinhCQT() : "") + "_" + periodInfor.TieuMucHachToanVal + "_Q0" + periodInfor.Quy + periodInfor.Nam + "_" + tempVersion + ".xml";
                        }
                        else
                        {
                            // Saved candidate first, then the counter-prefixed quarter name.
                            if (File.Exists(sDataFileNameTheoTinh) && isLoadSavedFile)
                                sDataFileNameLoad = sDataFileNameTheoTinh;
                            else
                                sDataFileNameLoad = sFolder + "bs" + solanbanxuchu + "_" + sDataFile + (!String.IsNullOrEmpty(GetNameNopTheoTinhCQT()) ? "_" + GetNameNopTheoTinhCQT() : "") + "_" + periodInfor.TieuMucHachToanVal + "_Q0" + periodInfor.Quy + periodInfor.Nam + "_" + tempVersion + ".xml";
                        }
                    }
                    else if (periodInfor.menuID == "02" || periodInfor.menuID == "D2")
                    {
                        // Quarterly "02"/"D2": from 2021, the CQT segment and MaHSDuAnDT come
                        // before the quarter. Earlier years use only the base name, quarter, year
                        // and version.
                        string sDataFileNameTheoTinhOQuy = "";
                        if (ConvertHelpers.ConvertToInt(periodInfor.Nam, 0) >= 2021)
                            sDataFileNameTheoTinhOQuy = sFolder + "bs" + periodInfor.SoLan + "_" + sDataFile + (!String.IsNullOrEmpty(GetNameNopTheoTinhCQT()) ? "_" + GetNameNopTheoTinhCQT() : "") + "_" + periodInfor.MaHSDuAnDT + "_Q0" + periodInfor.Quy + periodInfor.Nam + "_" + tempVersion + ".xml";
                        else
                            sDataFileNameTheoTinhOQuy = sFolder + "bs" + periodInfor.SoLan + "_" + sDataFile + "_Q0" + periodInfor.Quy + periodInfor.Nam + "_" + tempVersion + ".xml";

                        // The fallbacks keep the same year switch.
                        if (periodInfor.SoLan == "1")
                        {
                            // A saved, existing candidate is returned.
                            if (File.Exists(sDataFileNameTheoTinhOQuy) && isLoadSavedFile) sDataFileNameLoad = sDataFileNameTheoTinhOQuy;
                            else
                            {
                                // The unprefixed fallback differs from the candidate in the
                                // pre-2021 case, where it still includes the optional CQT segment.
                                if (ConvertHelpers.ConvertToInt(periodInfor.Nam, 0) >= 2021)
                                    sDataFileNameLoad = sFolder + sDataFile + (!String.IsNullOrEmpty(GetNameNopTheoTinhCQT()) ? "_" + GetNameNopTheoTinhCQT() : "") + "_" + periodInfor.MaHSDuAnDT + "_Q0" + periodInfor.Quy + periodInfor.Nam + "_" + tempVersion + ".xml";
                                else
                                    sDataFileNameLoad = sFolder + sDataFile + (!String.IsNullOrEmpty(GetNameNopTheoTinhCQT()) ? "_" + GetNameNopTheoTinhCQT() : "") + "_Q0" + periodInfor.Quy + periodInfor.Nam + "_" + tempVersion + ".xml";
                            }
                        }
                        else
                        {
                            // Later submission: the saved candidate, or else the counter-prefixed
                            // layout below.
                            if (File.Exists(sDataFileNameTheoTinhOQuy) && isLoadSavedFile) sDataFileNameLoad = sDataFileNameTheoTinhOQuy;
                            else
                            {
                                // The counter-prefixed fallback drops the CQT segment for years
                                // before 2021, matching the pre-2021 candidate.
                                if (ConvertHelpers.ConvertToInt(periodInfor.Nam, 0) >= 2021)
                                    sDataFileNameLoad = sFolder + "bs" + solanbanxuchu + "_" + sDataFile + (!String.IsNullOrEmpty(GetNameNopTheoTinhCQT()) ? "_" + GetNameNopTheoTinhCQT() : "") + "_" + periodInfor.MaHSDuAnDT + "_Q0" + periodInfor.Quy + periodInfor.Nam + "_" + tempVersion + ".xml";
                                else
                                    sDataFileNameLoad = sFolder + "bs" + solanbanxuchu + "_" + sDataFile + "_Q0" + periodInfor.Quy + periodInfor.Nam + "_" + tempVersion + ".xml";
                            }
                        }
                    }
                    else if (periodInfor.menuID == "71" || periodInfor.menuID == "D4")
                    {
                        // Quarterly "71"/"D4": ThuHo appears only from 2021 and when it is
                        // non-empty, and the optional CQT segment is always present.
                        string sDataFileNameTheoTinhOQuy = "";
                        if (ConvertHelpers.ConvertToInt(periodInfor.Nam, 0) >= 2021 && !periodInfor.ThuHo.Equals(""))
                            sDataFileNameTheoTinhOQuy = sFolder + "bs" + periodInfor.SoLan + "_" + sDataFile + (!String.IsNullOrEmpty(GetNameNopTheoTinhCQT()) ? "_" + GetNameNopTheoTinhCQT() : "") + "_" + periodInfor.ThuHo + "_Q0" + periodInfor.Quy + periodInfor.Nam + "_" + tempVersion + ".xml";
                        else
                            sDataFileNameTheoTinhOQuy = sFolder + "bs" + periodInfor.SoLan + "_" + sDataFile + (!String.IsNullOrEmpty(GetNameNopTheoTinhCQT()) ? "_" + GetNameNopTheoTinhCQT() : "") + "_Q0" + periodInfor.Quy + periodInfor.Nam + "_" + tempVersion + ".xml";

                        // The same ThuHo condition is applied again in each fallback.
                        if (periodInfor.SoLan == "1")
                        {
                            // A saved, existing candidate is returned.
                            if (File.Exists(sDataFileNameTheoTinhOQuy) && isLoadSavedFile) sDataFileNameLoad = sDataFileNameTheoTinhOQuy;
                            else
                            {
                                // Unprefixed fallback with the same ThuHo rule.
                                if (ConvertHelpers.ConvertToInt(periodInfor.Nam, 0) >= 2021 && !periodInfor.ThuHo.Equals(""))
                                    sDataFileNameLoad = sFolder + sDataFile + (!String.IsNullOrEmpty(GetNameNopTheoTinhCQT()) ? "_" + GetNameNopTheoTinhCQT() : "") + "_" + periodInfor.ThuHo + "_Q0" + periodInfor.Quy + periodInfor.Nam + "_" + tempVersion + ".xml";
                                else
                                    sDataFileNameLoad = sFolder + sDataFile + (!String.IsNullOrEmpty(GetNameNopTheoTinhCQT()) ? "_" + GetNameNopTheoTinhCQT() : "") + "_Q0" + periodInfor.Quy + periodInfor.Nam + "_" + tempVersion + ".xml";
                            }
                        }
                        else
                        {
                            // Later submission: the saved candidate, or else the counter-prefixed
                            // layout.
                            if (File.Exists(sDataFileNameTheoTinhOQuy) && isLoadSavedFile) sDataFileNameLoad = sDataFileNameTheoTinhOQuy;
                            else
                            {
                                // Counter-prefixed fallback with the same ThuHo rule.
                                if (ConvertHelpers.ConvertToInt(periodInfor.Nam, 0) >= 2021 && !periodInfor.ThuHo.Equals(""))
                                    sDataFileNameLoad = sFolder + "bs" + solanbanxuchu + "_" + sDataFile + (!String.IsNullOrEmpty(GetNameNopTheoTinhCQT()) ? "_" + GetNameNopTheoTinhCQT() : "") + "_" + periodInfor.ThuHo + "_Q0" + periodInfor.Quy + periodInfor.Nam + "_" + tempVersion + ".xml";
                                else
                                    sDataFileNameLoad = sFolder + "bs" + solanbanxuchu + "_" + sDataFile + (!String.IsNullOrEmpty(GetNameNopTheoTinhCQT()) ? "_" + GetNameNopTheoTinhCQT() : "") + "_Q0" + periodInfor.Quy + periodInfor.Nam + "_" + tempVersion + ".xml";
                            }
                        }
                    }
                    else
                    {
                        // Default quarterly layout for every other menu: the base name, optional
                        // CQT segment, "_Q0" + Quy + Nam, then the version.
                        string sDataFileNameTheoTinhOQuy = sFolder + "bs" + periodInfor.SoLan + "_" + sDataFile + (!String.IsNullOrEmpty(GetNameNopTheoTinhCQT()) ? "_" + GetNameNopTheoTinhCQT() : "") + "_Q0" + periodInfor.Quy + periodInfor.Nam + "_" + tempVersion + ".xml";
                        // First submission falls back to the unprefixed name, later ones to the
                        // counter prefix.
                        if (periodInfor.SoLan == "1")
                        {
                            // The candidate is returned only when saved loading is on and the file
                            // is present.
                            if (File.Exists(sDataFileNameTheoTinhOQuy) && isLoadSavedFile) sDataFileNameLoad = sDataFileNameTheoTinhOQuy;
                            else sDataFileNameLoad = sFolder + sDataFile + (!String.IsNullOrEmpty(GetNameNopTheoTinhCQT()) ? "_" + GetNameNopTheoTinhCQT() : "") + "_Q0" + periodInfor.Quy + periodInfor.Nam + "_" + tempVersion + ".xml";
                        }
                        else
                        {
                            // Same rule for later submissions, falling back to the
                            // counter-prefixed name.
                            if (File.Exists(sDataFileNameTheoTinhOQuy) && isLoadSavedFile) sDataFileNameLoad = sDataFileNameTheoTinhOQuy;
                            else sDataFileNameLoad = sFolder + "bs" + solanbanxuchu + "_" + sDataFile + (!String.IsNullOrEmpty(GetNameNopTheoTinhCQT()) ? "_" + GetNameNopTheoTinhCQT() : "") + "_Q0" + periodInfor.Quy + periodInfor.Nam + "_" + tempVersion + ".xml";
                        }
                    }
                }
                else if (periodInfor.KieuKy == "Y")
                {
                    // Yearly periods. This first test reads the shared WinSettings.KieuKy, not the
                    // period's own kind. When it is "12" or "35", the name carries year plus month
                    // range regardless of menuID.
                    if (WinSettings.KieuKy.Equals("12") || WinSettings.KieuKy.Equals("35"))
                    {
                        // Example: Nam "2023", TuThang "01/2023", DenThang "12/2023" give
                        // "bs1_X_2023_012023_122023_210.xml" when the CQT segment is empty.
                        sDataFileNameTheoTinh = sFolder + "bs" + periodInfor.SoLan + "_" + sDataFile + (!String.IsNullOrEmpty(GetNameNopTheoTinhCQT()) ? "_" + GetNameNopTheoTinhCQT() : "") + "_" + periodInfor.Nam + "_" + periodInfor.TuThang.Replace("/", "") + "_" + periodInfor.DenThang.Replace("/", "") + "_" + tempVersion + ".xml";
                        // The candidate above is shared, and the arms differ only in their
                        // fallback.
                        if (periodInfor.SoLan == "1")
                        {
                            // Unprefixed fallback with the same year and month-range segments.
                            if (File.Exists(sDataFileNameTheoTinh) && isLoadSavedFile) sDataFileNameLoad = sDataFileNameTheoTinh;
                            else
                                sDataFileNameLoad = sFolder + sDataFile + (!String.IsNullOrEmpty(GetNameNopTheoTinhCQT()) ? "_" + GetNameNopTheoTinhCQT() : "") + "_" + periodInfor.Nam + "_" + periodInfor.TuThang.Replace("/", "") + "_" + periodInfor.DenThang.Replace("/", "") + "_" + tempVersion + ".xml";
                        }
                        else
                        {
                            // Counter-prefixed fallback with the same segments.
                            if (File.Exists(sDataFileNameTheoTinh) && isLoadSavedFile) sDataFileNameLoad = sDataFileNameTheoTinh;
                            else
                                sDataFileNameLoad = sFolder + "bs" + solanbanxuchu + "_" + sDataFile + (!String.IsNullOrEmpty(GetNameNopTheoTinhCQT()) ? "_" + GetNameNopTheoTinhCQT() : "") + "_" + periodInfor.Nam + "_" + periodInfor.TuThang.Replace("/", "") + "_" + periodInfor.DenThang.Replace("/", "") + "_" + tempVersion + ".xml";

                        }
                    }
                    else if (periodInfor.menuID.Equals("93") || periodInfor.menuID.Equals("89") || periodInfor.menuID.Equals("44") || periodInfor.menuID.Equals("42") || (tax_Code_Item_97_TT80.IndexOf("~" + periodInfor.menuID + "~") > 0))
                    {
                        // This menu group inserts the optional DonViTinhMa and the mapped
                        // sTieuMucHachToan. The candidate here has no CQT segment, but both
                        // fallbacks add it after DonViTinhMa.
                        if (periodInfor.SoLan == "1")
                        {
                            // The candidate is built inside each SoLan arm rather than once, but
                            // the same expression is used in both arms.
                            sDataFileNameTheoTinh = sFolder + "bs" + periodInfor.SoLan + "_" + sDataFile + (!String.IsNullOrEmpty(periodInfor.DonViTinhMa) ? "_" + periodInfor.DonViTinhMa : "") + "_" + sTieuMucHachToan + "_" + periodInfor.Nam + "_" + periodInfor.TuThang.Replace("/", "") + "_" + periodInfor.DenThang.Replace("/", "") + "_" + tempVersion + ".xml";
                            // If the candidate is missing or saved loading is off, the multi-line
                            // name below is used.
                            if (File.Exists(sDataFileNameTheoTinh) && isLoadSavedFile) sDataFileNameLoad = sDataFileNameTheoTinh;
                            else
                                sDataFileNameLoad = sFolder
                                    + sDataFile
                                    + (!String.IsNullOrEmpty(periodInfor.DonViTinhMa) ? "_" + periodInfor.DonViTinhMa : "")
                                    + (!String.IsNullOrEmpty(GetNameNopTheoTinhCQT()) ? "_" + GetNameNopTheoTinhCQT() : "")
                                    + "_" + sTieuMucHachToan + "_" + periodInfor.Nam + "_" + periodInfor.TuThang.Replace("/", "") + "_" + periodInfor.DenThang.Replace("/", "") + "_" + tempVersion + ".xml";
                        }
                        else
                        {
                            // Identical candidate layout for later submissions.
                            sDataFileNameTheoTinh = sFolder + "bs" + periodInfor.SoLan + "_" + sDataFile + (!String.IsNullOrEmpty(periodInfor.DonViTinhMa) ? "_" + periodInfor.DonViTinhMa : "") + "_" + sTieuMucHachToan + "_" + periodInfor.Nam + "_" + periodInfor.TuThang.Replace("/", "") + "_" + periodInfor.DenThang.Replace("/", "") + "_" + tempVersion + ".xml";
                            // The fallback adds the counter prefix plus both optional segments.
                            if (File.Exists(sDataFileNameTheoTinh) && isLoadSavedFile) sDataFileNameLoad = sDataFileNameTheoTinh;
                            else
                                sDataFileNameLoad = sFolder + "bs" + solanbanxuchu + "_" + sDataFile + (!String.IsNullOrEmpty(periodInfor.DonViTinhMa) ? "_" + periodInfor.DonViTinhMa : "") + (!String.IsNullOrEmpty(GetNameNopTheoTinhCQT()) ? "_" + GetNameNopTheoTinhCQT() : "") + "_" + sTieuMucHachToan + "_" + periodInfor.Nam + "_" + periodInfor.TuThang.Replace("/", "") + "_" + periodInfor.DenThang.Replace("/", "") + "_" + tempVersion + ".xml";
                        }
                    }
                    else if (periodInfor.menuID.Equals("63"))
                    {
                        // Menu "63" builds its path in pieces: the "bs" + SoLan prefix and year
                        // first, then an optional "_CSM_" date part, then the version.
                        sDataFileNameLoad = sFolder + "bs" + periodInfor.SoLan + "_" + sDataFile + "_" + periodInfor.Nam;
                        // Defaults used when dicVar is empty, which leave the "_CSM_" part out.
                        bool CoSoMoiThanhLap = false;
                        string NgayThanhLap = "";
                        // dicVar is read only when it has entries. In that case both the
                        // "CoSoMoiThanhLap" and "NgayThanhLap" keys are expected to be present.
                        if (periodInfor.dicVar.Count > 0)
                        {
                            // The stored value is converted with Convert.ToBoolean, so it may be
                            // held as a bool or as a string such as "True".
                            CoSoMoiThanhLap = Convert.ToBoolean(periodInfor.dicVar["CoSoMoiThanhLap"]);
                            NgayThanhLap = (string)periodInfor.dicVar["NgayThanhLap"];
                            // Example: NgayThanhLap "15/03/2023" appends "_CSM_15032023". The date
                            // is cast to string and dereferenced only when the flag is true.
                            if (CoSoMoiThanhLap)
                                sDataFileNameLoad += "_CSM_" + NgayThanhLap.Replace("/", "");
                        }
                        // The version and extension are appended last, so the "_CSM_" part sits
                        // between the year and the version.
                        sDataFileNameLoad += "_" + tempVersion + ".xml";
                        // The prefix swap below works by string replacement on the finished path
                        // instead of rebuilding the name.
                        if (periodInfor.SoLan == "1")
                        {
                            // When the candidate is missing or saved loading is off, every
                            // occurrence of "bs" + SoLan + "_" is removed, giving the unprefixed
                            // first-submission name.
                            if (!File.Exists(sDataFileNameLoad) || !isLoadSavedFile) sDataFileNameLoad = sDataFileNameLoad.Replace("bs" + periodInfor.SoLan + "_", "");
                        }
                        else
                        {
                            // For later submissions, the same replacement swaps the SoLan prefix
                            // for the counter prefix. Example: "bs3_" becomes "bs2_".
                            if (!File.Exists(sDataFileNameLoad) || !isLoadSavedFile) sDataFileNameLoad = sDataFileNameLoad.Replace("bs" + periodInfor.SoLan + "_", "bs" + solanbanxuchu + "_");
                        }
                    }
                    else if (periodInfor.menuID.Equals("L1"))
                    {
                        // Menu "L1" repeats the "63" logic, adding the optional CQT segment before
                        // the year.
                        sDataFileNameLoad = sFolder + "bs" + periodInfor.SoLan + "_" + sDataFile + (!String.IsNullOrEmpty(GetNameNopTheoTinhCQT()) ? "_" + GetNameNopTheoTinhCQT() : "") + "_" + periodInfor.Nam;
                        // Same defaults as "63". An empty dicVar omits the "_CSM_" part.
                        bool CoSoMoiThanhLap = false;
                        string NgayThanhLap = "";
                        // Both keys are read once dicVar has any entry.
                        if (periodInfor.dicVar.Count > 0)
                        {
                            // Flag conversion is the same as for "63".
                            CoSoMoiThanhLap = Convert.ToBoolean(periodInfor.dicVar["CoSoMoiThanhLap"]);
                            NgayThanhLap = (string)periodInfor.dicVar["NgayThanhLap"];
                            // A true flag appends "_CSM_" and the date with its slashes removed.
                            if (CoSoMoiThanhLap)
                                sDataFileNameLoad += "_CSM_" + NgayThanhLap.Replace("/", "");
                        }
                        // Finishes the candidate with the version and ".xml".
                        sDataFileNameLoad += "_" + tempVersion + ".xml";
                        // The fallback again comes from prefix replacement on the completed path.
                        if (periodInfor.SoLan == "1")
                        {
                            // The first submission removes the "bs" + SoLan + "_" prefix.
                            if (!File.Exists(sDataFileNameLoad) || !isLoadSavedFile) sDataFileNameLoad = sDataFileNameLoad.Replace("bs" + periodInfor.SoLan + "_", "");
                        }
                        else
                        {
                            // Later submissions replace the prefix with the adjusted counter
                            // prefix.
                            if (!File.Exists(sDataFileNameLoad) || !isLoadSavedFile) sDataFileNameLoad = sDataFileNameLoad.Replace("bs" + periodInfor.SoLan + "_", "bs" + solanbanxuchu + "_");
                        }
                    }
                    else if (periodInfor.menuID.Equals("95"))
                    {

                    }
                    else
                    {
                        // Cleared before the menu-specific candidate is chosen below. Every
                        // following sub-branch assigns it.
                        sDataFileNameTheoTinh = "";
                        // "K8", "03", "83", "N8" and the khbs_k8 entries name yearly files by year
                        // plus TuNgay/DenNgay, with no CQT segment.
                        if (periodInfor.menuID.Equals("K8") || periodInfor.menuID.Equals("03") || periodInfor.menuID.Equals("83") || periodInfor.menuID.Equals("N8") || khbs_k8.IndexOf("~" + periodInfor.menuID + "~") >= 0)
                        {
                            // Example: Nam "2023", TuNgay "01/01/2023", DenNgay "31/12/2023" give
                            // "bs1_X_2023_01012023_31122023_210.xml".
                            sDataFileNameTheoTinh = sFolder + "bs" + periodInfor.SoLan + "_" + sDataFile + "_" + periodInfor.Nam + "_" + periodInfor.TuNgay.Replace("/", "") + "_" + periodInfor.DenNgay.Replace("/", "") + "_" + tempVersion + ".xml";
                        }
                        else if (periodInfor.menuID.Equals("E8"))
                        {
                            // "E8" adds the raw TieuMucHachToanVal before the year and date range.
                            sDataFileNameTheoTinh = sFolder + "bs" + periodInfor.SoLan + "_" + sDataFile + "_" + periodInfor.TieuMucHachToanVal + "_" + periodInfor.Nam + "_" + periodInfor.TuNgay.Replace("/", "") + "_" + periodInfor.DenNgay.Replace("/", "") + "_" + tempVersion + ".xml";
                        }
                        else if (periodInfor.menuID.Equals("I1") || periodInfor.menuID.Equals("L9") || periodInfor.menuID.Equals("I2"))
                        {
                            // "I1", "L9" and "I2" insert "_L" + LanXuatBan, then the optional CQT
                            // segment and the year, with no date range.
                            sDataFileNameTheoTinh = sFolder + "bs" + periodInfor.SoLan + "_" + sDataFile + "_L" + periodInfor.LanXuatBan + (!String.IsNullOrEmpty(GetNameNopTheoTinhCQT()) ? "_" + GetNameNopTheoTinhCQT() : "") + "_" + periodInfor.Nam + "_" + tempVersion + ".xml";
                        }
                        else
                        {
                            // Default yearly candidate: the optional CQT segment and the year.
                            sDataFileNameTheoTinh = sFolder + "bs" + periodInfor.SoLan + "_" + sDataFile + (!String.IsNullOrEmpty(GetNameNopTheoTinhCQT()) ? "_" + GetNameNopTheoTinhCQT() : "") + "_" + periodInfor.Nam + "_" + tempVersion + ".xml";
                        }
                        // The fallback layout is chosen again below, based on both menuID and the
                        // shared WinSettings.MenuID.
                        if (periodInfor.SoLan == "1")
                        {
                            // A saved, existing candidate is returned unchanged.
                            if (File.Exists(sDataFileNameTheoTinh) && isLoadSavedFile)
                            {
                                sDataFileNameLoad = sDataFileNameTheoTinh;
                            }
                            else
                            {
                                // This tests the shared WinSettings.MenuID by substring
                                // containment in a comma-separated list, not periodInfor.menuID.
                                // IDs outside that list rebuild the candidate's layout without the
                                // prefix.
                                if (!"30,I5,K9,K1,M7,K6,K8,73,55,71,31".Contains(WinSettings.MenuID))
                                {
                                    // The same menu grouping as the candidate, so each unprefixed
                                    // fallback matches its candidate layout.
                                    if (periodInfor.menuID.Equals("K8") || periodInfor.menuID.Equals("03") || periodInfor.menuID.Equals("83") || periodInfor.menuID.Equals("N8") || khbs_k8.IndexOf("~" + periodInfor.menuID + "~") >= 0)
                                    {
                                        sDataFileNameLoad = sFolder + sDataFile + "_" + periodInfor.Nam + "_" + periodInfor.TuNgay.Replace("/", "") + "_" + periodInfor.DenNgay.Replace("/", "") + "_" + tempVersion + ".xml";
                                    }
                                    else if (periodInfor.menuID.Equals("E8"))
                                    {
                                        // "E8" fallback keeps the raw TieuMucHachToanVal and the
                                        // date range.
                                        sDataFileNameLoad = sFolder + sDataFile + "_" + periodInfor.TieuMucHachToanVal + "_" + periodInfor.Nam + "_" + periodInfor.TuNgay.Replace("/", "") + "_" + periodInfor.DenNgay.Replace("/", "") + "_" + tempVersion + ".xml";
                                    }
                                    else if (periodInfor.menuID.Equals("I1") || periodInfor.menuID.Equals("L9") || periodInfor.menuID.Equals("I2"))
                                    {
                                        // "I1"/"L9"/"I2" fallback keeps the "_L" + LanXuatBan
                                        // segment.
                                        sDataFileNameLoad = sFolder + sDataFile + "_L" + periodInfor.LanXuatBan + (!String.IsNullOrEmpty(GetNameNopTheoTinhCQT()) ? "_" + GetNameNopTheoTinhCQT() : "") + "_" + periodInfor.Nam + "_" + tempVersion + ".xml";
                                    }
                                    else
                                    {
                                        // Default unprefixed yearly name: the optional CQT segment
                                        // and the year.
                                        sDataFileNameLoad = sFolder + sDataFile + (!String.IsNullOrEmpty(GetNameNopTheoTinhCQT()) ? "_" + GetNameNopTheoTinhCQT() : "") + "_" + periodInfor.Nam + "_" + tempVersion + ".xml";
                                    }
                                }
                                else
                                {
                                    // When WinSettings.MenuID is in the list, menu "55" falls back
                                    // to year only, with no CQT segment and no date range.
                                    if (periodInfor.menuID.Equals("55"))
                                    {
                                        sDataFileNameLoad = sFolder
                                            + sDataFile
                                            + "_" + periodInfor.Nam + "_" + tempVersion + ".xml"
                                            ;
                                    }
                                    else
                                    {
                                        // Every other menu under a listed WinSettings.MenuID falls
                                        // back to the optional CQT segment, year and
                                        // TuNgay/DenNgay range. This can differ from its candidate
                                        // layout.
                                        sDataFileNameLoad = sFolder
                                            + sDataFile
                                            + (!String.IsNullOrEmpty(GetNameNopTheoTinhCQT()) ? "_" + GetNameNopTheoTinhCQT() : "")
                                            + "_" + periodInfor.Nam + "_" + periodInfor.TuNgay.Replace("/", "") + "_" + periodInfor.DenNgay.Replace("/", "") + "_" + tempVersion + ".xml";
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Later submissions probe the same candidate before falling back to
                            // the counter prefix.
                            if (File.Exists(sDataFileNameTheoTinh) && isLoadSavedFile)
                            {
                                sDataFileNameLoad = sDataFileNameTheoTinh;
                            }
                            else
                            {
                                // The same WinSettings.MenuID list test as the first-submission
                                // path.
                                if (!"30,I5,K9,K1,M7,K6,K8,73,55,71,31".Contains(WinSettings.MenuID))
                                {
                                    // "83" is tested before the group that also contains it. Both
                                    // branches produce the same counter-prefixed date-range name.
                                    if (periodInfor.menuID.Equals("83"))
                                    {
                                        sDataFileNameLoad = sFolder + "bs" + solanbanxuchu + "_" + sDataFile + "_" + periodInfor.Nam + "_" + periodInfor.TuNgay.Replace("/", "") + "_" + periodInfor.DenNgay.Replace("/", "") + "_" + tempVersion + ".xml";
                                    }
                                    else if (periodInfor.menuID.Equals("E8"))
                                    {
                                        // "E8" counter-prefixed fallback with the raw
                                        // TieuMucHachToanVal.
                                        sDataFileNameLoad = sFolder + "bs" + solanbanxuchu + "_" + sDataFile + "_" + periodInfor.TieuMucHachToanVal + "_" + periodInfor.Nam + "_" + periodInfor.TuNgay.Replace("/", "") + "_" + periodInfor.DenNgay.Replace("/", "") + "_" + tempVersion + ".xml";
                                    }
                                    else if (periodInfor.menuID.Equals("K8") || periodInfor.menuID.Equals("03") || periodInfor.menuID.Equals("83") || periodInfor.menuID.Equals("N8") || khbs_k8.IndexOf("~" + periodInfor.menuID + "~") >= 0)
                                    {
                                        // Counter-prefixed date-range fallback for the "K8" group.
                                        sDataFileNameLoad = sFolder + "bs" + solanbanxuchu + "_" + sDataFile + "_" + periodInfor.Nam + "_" + periodInfor.TuNgay.Replace("/", "") + "_" + periodInfor.DenNgay.Replace("/", "") + "_" + tempVersion + ".xml";
                                    }
                                    else if (periodInfor.menuID.Equals("I1") || periodInfor.menuID.Equals("L9") || periodInfor.menuID.Equals("I2"))
                                    {
                                        // Counter-prefixed "_L" + LanXuatBan fallback.
                                        sDataFileNameLoad = sFolder + "bs" + solanbanxuchu + "_" + sDataFile + "_L" + periodInfor.LanXuatBan + (!String.IsNullOrEmpty(GetNameNopTheoTinhCQT()) ? "_" + GetNameNopTheoTinhCQT() : "") + "_" + periodInfor.Nam + "_" + tempVersion + ".xml";
                                    }
                                    else
                                    {
                                        // Default counter-prefixed yearly name.
                                        sDataFileNameLoad = sFolder + "bs" + solanbanxuchu + "_" + sDataFile + (!String.IsNullOrEmpty(GetNameNopTheoTinhCQT()) ? "_" + GetNameNopTheoTinhCQT() : "") + "_" + periodInfor.Nam + "_" + tempVersion + ".xml";
                                    }
                                }
                                else
                                {
                                    // Menu "55" under a listed WinSettings.MenuID: counter prefix,
                                    // year and version only.
                                    if (periodInfor.menuID.Equals("55"))
                                    {
                                        sDataFileNameLoad = sFolder + "bs" + solanbanxuchu + "_" + sDataFile + "_" + periodInfor.Nam + "_" + tempVersion + ".xml";
                                    }
                                    else
                                    {
                                        // Other menus under a listed WinSettings.MenuID get the
                                        // counter prefix, the optional CQT segment and the date
                                        // range.
                                        sDataFileNameLoad = sFolder
                                            + "bs" + solanbanxuchu + "_"
                                            + sDataFile
                                            + (!String.IsNullOrEmpty(GetNameNopTheoTinhCQT()) ? "_" + GetNameNopTheoTinhCQT() : "")
                                            + "_" + periodInfor.Nam + "_" + periodInfor.TuNgay.Replace("/", "") + "_" + periodInfor.DenNgay.Replace("/", "") + "_" + tempVersion + ".xml";
                                    }
                                }
                            }
                        }
                    }
                }
                else if (periodInfor.KieuKy == "D")
                {
                    // Daily periods of "G4", "N5", "H5" and "O7" look for existing files on disk
                    // instead of building a fallback name.
                    if (periodInfor.menuID.Equals("G4") || periodInfor.menuID.Equals("N5") || periodInfor.menuID.Equals("H5") || periodInfor.menuID.Equals("O7"))
                    {
                        // This candidate uses the fixed prefix "bs_" with no count. The date is
                        // Ngay + Thang + Nam, for example "15" + "03" + "2023" gives "15032023".
                        sDataFileNameTheoTinh = sFolder + "bs_" + sDataFile + "_" + periodInfor.Ngay + periodInfor.Thang + periodInfor.Nam + "_" + tempVersion + ".xml";
                        // If the dated "bs_" file exists and saved loading is on, it is used.
                        // Otherwise the directory scan below picks a file.
                        if (File.Exists(sDataFileNameTheoTinh) && isLoadSavedFile) sDataFileNameLoad = sDataFileNameTheoTinh;
                        else
                        {
                            // Starts true, meaning no "bs_" file has been found yet. The loop
                            // below clears it on the first match.
                            bool exitsFileName = true;
                            // The scan uses HTKKConfig.DATAFILES plus
                            // WinSettings.HTKKHeaderInfo.mst, not sFolder, so it can look in a
                            // different folder from the candidate above.
                            DirectoryInfo folderDataFile = new DirectoryInfo(HTKKConfig.DATAFILES + "\\" + WinSettings.HTKKHeaderInfo.mst);
                            // Lists every "bs_" + sDataFile + "*.xml" file for this base name,
                            // regardless of date.
                            FileInfo[] bs_datafiles = folderDataFile.GetFiles("bs_" + sDataFile + "*.xml");
                            // The loop only tests whether the array is non-empty. It breaks on the
                            // first element without using it.
                            foreach (FileInfo Files in bs_datafiles)
                            {
                                exitsFileName = false;
                                break;
                            }
                            if (exitsFileName)
                            {
                                // With no "bs_" files present, the last file matching sDataFile +
                                // "*.xml" is returned. GetFiles does not guarantee ordering, so
                                // with several matches the choice depends on enumeration order.
                                // With none, the path stays empty.
                                FileInfo[] temp_datafiles = folderDataFile.GetFiles(sDataFile + "*.xml");
                                foreach (FileInfo Files in temp_datafiles)
                                {
                                    sDataFileNameLoad = Files.FullName;
                                }
                            }
                            else
                            {
                                // Builds the period date as year, month, day, for example "2023" +
                                // "04" + "01" gives "20230401", so a numeric comparison follows
                                // calendar order.
                                string time = periodInfor.Nam + periodInfor.Thang + periodInfor.Ngay;
                                // Lists the "bs_" files again for the date comparison.
                                bs_datafiles = folderDataFile.GetFiles("bs_" + sDataFile + "*.xml");
                                // Holds the latest qualifying date seen so far. Starting at 0
                                // means any earlier file with a converted date above 0 can be
                                // picked.
                                double doubleDate = 0;
                                // Each file is considered in turn, and the one with the largest
                                // date earlier than the period wins.
                                foreach (FileInfo Files in bs_datafiles)
                                {
                                    var factFile = Files.Name;
                                    string datePeriod = "";
                                    // Splits the file name on "_" to find its date token.
                                    string[] fileNamePeriod = factFile.Split('_');
                                    // Only names with exactly six parts whose fifth part has eight
                                    // characters yield a date. Other files leave datePeriod empty.
                                    if (fileNamePeriod.Length == 6 && fileNamePeriod[4].Length == 8)
                                    {
                                        // Reorders a day-month-year token into year-month-day.
                                        // Example: "15032023" becomes "2023" + "03" + "15", which
                                        // is "20230315".
                                        datePeriod = fileNamePeriod[4].Substring(4, 4) + fileNamePeriod[4].Substring(2, 2) + fileNamePeriod[4].Substring(0, 2);
                                    }
                                    // The file date must be strictly earlier than the period date.
                                    // A file dated the same day is skipped.
                                    if (ConvertHelpers.ConvertToDouble(time) > ConvertHelpers.ConvertToDouble(datePeriod))
                                    {
                                        // Keeps the file with the largest qualifying date, so the
                                        // result is the most recent earlier file. If none
                                        // qualifies, the path stays empty.
                                        if (doubleDate < ConvertHelpers.ConvertToDouble(datePeriod) )
                                        {
                                            doubleDate = ConvertHelpers.ConvertToDouble(datePeriod);
                                            sDataFileNameLoad = Files.FullName;
                                        }
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        // Other daily menus: the richest layout needs LanXuatBan, the raw
                        // TieuMucHachToanVal and a mapped sTieuMucHachToan to all be present. The
                        // mapping only happens for listed menus.
                        if (!HTKKFormater.isNullString(periodInfor.LanXuatBan) && !HTKKFormater.isNullString(periodInfor.TieuMucHachToanVal) && !HTKKFormater.isNullString(sTieuMucHachToan))
                        {
                            // Example: code "DT", LanXuatBan "2", date "15032023", with empty
                            // optional parts, gives "bs1_X_DT_L2_15032023_210.xml".
                            sDataFileNameTheoTinh = sFolder + "bs" + periodInfor.SoLan + "_" + sDataFile + (!String.IsNullOrEmpty(periodInfor.DonViTinhMa) ? "_" + periodInfor.DonViTinhMa : "") + (!String.IsNullOrEmpty(GetNameNopTheoTinhCQT()) ? "_" + GetNameNopTheoTinhCQT() : "") + "_" + sTieuMucHachToan + "_L" + periodInfor.LanXuatBan + "_" + periodInfor.Ngay + periodInfor.Thang + periodInfor.Nam + "_" + tempVersion + ".xml";
                            // First and later submissions share the candidate and differ only in
                            // the fallback.
                            if (periodInfor.SoLan == "1")
                            {
                                if (File.Exists(sDataFileNameTheoTinh) && isLoadSavedFile)
                                {
                                    // A saved, existing candidate is returned.
                                    sDataFileNameLoad = sDataFileNameTheoTinh;
                                }
                                else
                                {
                                    // Unprefixed fallback keeping DonViTinhMa, CQT, the code and
                                    // the "_L" segment.
                                    sDataFileNameLoad = sFolder + sDataFile + (!String.IsNullOrEmpty(periodInfor.DonViTinhMa) ? "_" + periodInfor.DonViTinhMa : "") + (!String.IsNullOrEmpty(GetNameNopTheoTinhCQT()) ? "_" + GetNameNopTheoTinhCQT() : "") + "_" + sTieuMucHachToan + "_L" + periodInfor.LanXuatBan + "_" + periodInfor.Ngay + periodInfor.Thang + periodInfor.Nam + "_" + tempVersion + ".xml";
                                }
                            }
                            else
                            {
                                // Later submission: the saved candidate if present.
                                if (File.Exists(sDataFileNameTheoTinh) && isLoadSavedFile)
                                {
                                    sDataFileNameLoad = sDataFileNameTheoTinh;
                                }
                                else
                                {
                                    // Counter-prefixed fallback with the same segments.
                                    sDataFileNameLoad = sFolder + "bs" + solanbanxuchu + "_" + sDataFile + (!String.IsNullOrEmpty(periodInfor.DonViTinhMa) ? "_" + periodInfor.DonViTinhMa : "") + (!String.IsNullOrEmpty(GetNameNopTheoTinhCQT()) ? "_" + GetNameNopTheoTinhCQT() : "") + "_" + sTieuMucHachToan + "_L" + periodInfor.LanXuatBan + "_" + periodInfor.Ngay + periodInfor.Thang + periodInfor.Nam + "_" + tempVersion + ".xml";
                                }
                            }
                        }
                        else if (HTKKFormater.isNullString(periodInfor.LanXuatBan) && !HTKKFormater.isNullString(periodInfor.TieuMucHachToanVal) && !HTKKFormater.isNullString(sTieuMucHachToan))
                        {
                            // Without LanXuatBan but with both TieuMucHachToan values set, the
                            // "_L" segment is simply left out.
                            sDataFileNameTheoTinh = sFolder + "bs" + periodInfor.SoLan + "_" + sDataFile + (!String.IsNullOrEmpty(periodInfor.DonViTinhMa) ? "_" + periodInfor.DonViTinhMa : "") + (!String.IsNullOrEmpty(GetNameNopTheoTinhCQT()) ? "_" + GetNameNopTheoTinhCQT() : "") + "_" + sTieuMucHachToan + "_" + periodInfor.Ngay + periodInfor.Thang + periodInfor.Nam + "_" + tempVersion + ".xml";
                            // Both arms reuse the candidate above.
                            if (periodInfor.SoLan == "1")
                            {
                                if (File.Exists(sDataFileNameTheoTinh) && isLoadSavedFile)
                                {
                                    // A saved, existing candidate is returned.
                                    sDataFileNameLoad = sDataFileNameTheoTinh;
                                }
                                else
                                {
                                    // Unprefixed fallback without the "_L" segment.
                                    sDataFileNameLoad = sFolder + sDataFile + (!String.IsNullOrEmpty(periodInfor.DonViTinhMa) ? "_" + periodInfor.DonViTinhMa : "") + (!String.IsNullOrEmpty(GetNameNopTheoTinhCQT()) ? "_" + GetNameNopTheoTinhCQT() : "") + "_" + sTieuMucHachToan + "_" + periodInfor.Ngay + periodInfor.Thang + periodInfor.Nam + "_" + tempVersion + ".xml";
                                }
                            }
                            else
                            {
                                // Later submission: the saved candidate if present.
                                if (File.Exists(sDataFileNameTheoTinh) && isLoadSavedFile)
                                {
                                    sDataFileNameLoad = sDataFileNameTheoTinh;
                                }
                                else
                                {
                                    // Counter-prefixed fallback without the "_L" segment.
                                    sDataFileNameLoad = sFolder + "bs" + solanbanxuchu + "_" + sDataFile + (!String.IsNullOrEmpty(periodInfor.DonViTinhMa) ? "_" + periodInfor.DonViTinhMa : "") + (!String.IsNullOrEmpty(GetNameNopTheoTinhCQT()) ? "_" + GetNameNopTheoTinhCQT() : "") + "_" + sTieuMucHachToan + "_" + periodInfor.Ngay + periodInfor.Thang + periodInfor.Nam + "_" + tempVersion + ".xml";
                                }
                            }
                        }
                        else
                        {
                            // The general daily candidate uses only the optional CQT segment and
                            // the date. It is replaced below for "47"/"K7".
                            sDataFileNameTheoTinh = sFolder + "bs" + periodInfor.SoLan + "_" + sDataFile + (!String.IsNullOrEmpty(GetNameNopTheoTinhCQT()) ? "_" + GetNameNopTheoTinhCQT() : "") + "_" + periodInfor.Ngay + periodInfor.Thang + periodInfor.Nam + "_" + tempVersion + ".xml";
                            // For "47" and "K7", the candidate drops the CQT segment and adds
                            // "CTDC" or "LNDC" after the date, chosen by the CTDC flag.
                            if (periodInfor.menuID.Equals("47") || periodInfor.menuID.Equals("K7"))
                            {
                                // Example: with CTDC true, the name is
                                // "bs1_X_15032023_CTDC_210.xml".
                                sDataFileNameTheoTinh = sFolder + "bs" + periodInfor.SoLan + "_" + sDataFile + "_" + periodInfor.Ngay + periodInfor.Thang + periodInfor.Nam + "_" + (periodInfor.CTDC ? "CTDC" : "LNDC") + "_" + tempVersion + ".xml";
                            }
                            // The fallbacks below repeat the menu-specific layouts.
                            if (periodInfor.SoLan == "1")
                            {
                                // A saved, existing candidate is returned.
                                if (File.Exists(sDataFileNameTheoTinh) && isLoadSavedFile)
                                {
                                    sDataFileNameLoad = sDataFileNameTheoTinh;
                                }
                                else
                                {
                                    if (periodInfor.menuID.Equals("47") || periodInfor.menuID.Equals("K7"))
                                    {
                                        // Unprefixed "47"/"K7" fallback with the CTDC/LNDC suffix.
                                        sDataFileNameLoad = sFolder + sDataFile + "_" + periodInfor.Ngay + periodInfor.Thang + periodInfor.Nam + "_" + (periodInfor.CTDC ? "CTDC" : "LNDC") + "_" + tempVersion + ".xml";
                                    }
                                    else if (periodInfor.menuID.Equals("71") || periodInfor.menuID.Equals("D4"))
                                    {
                                        // The "71"/"D4" fallback adds ThuHo only from 2021 and
                                        // when ThuHo is non-empty. Their candidate above does not
                                        // include ThuHo.
                                        if (ConvertHelpers.ConvertToInt(periodInfor.Nam, 0) >= 2021 && !periodInfor.ThuHo.Equals(""))
                                            sDataFileNameLoad = sFolder + sDataFile + (!String.IsNullOrEmpty(GetNameNopTheoTinhCQT()) ? "_" + GetNameNopTheoTinhCQT() : "") + "_" + periodInfor.ThuHo + "_" + periodInfor.Ngay + periodInfor.Thang + periodInfor.Nam + "_" + tempVersion + ".xml";
                                        else
                                            sDataFileNameLoad = sFolder + sDataFile + (!String.IsNullOrEmpty(GetNameNopTheoTinhCQT()) ? "_" + GetNameNopTheoTinhCQT() : "") + "_" + periodInfor.Ngay + periodInfor.Thang + periodInfor.Nam + "_" + tempVersion + ".xml";
                                    }
                                    else if (periodInfor.menuID.Equals("T6"))
                                    {
                                        // The "T6" fallback adds "_CN" + the raw
                                        // TieuMucHachToanVal. Its candidate above does not include
                                        // this segment.
                                        sDataFileNameLoad = sFolder + sDataFile + (!String.IsNullOrEmpty(GetNameNopTheoTinhCQT()) ? "_" + GetNameNopTheoTinhCQT() : "") + "_CN" + periodInfor.TieuMucHachToanVal + "_" + periodInfor.Ngay + periodInfor.Thang + periodInfor.Nam + "_" + tempVersion + ".xml";
                                    }
                                    else
                                    {
                                        // Default unprefixed daily name: the optional CQT segment
                                        // and the date.
                                        sDataFileNameLoad = sFolder + sDataFile + (!String.IsNullOrEmpty(GetNameNopTheoTinhCQT()) ? "_" + GetNameNopTheoTinhCQT() : "") + "_" + periodInfor.Ngay + periodInfor.Thang + periodInfor.Nam + "_" + tempVersion + ".xml";
                                    }
                                }
                            }
                            else
                            {
                                // Later submission: the saved candidate if present.
                                if (File.Exists(sDataFileNameTheoTinh) && isLoadSavedFile)
                                {
                                    sDataFileNameLoad = sDataFileNameTheoTinh;
                                }
                                else
                                {
                                    if (periodInfor.menuID.Equals("47") || periodInfor.menuID.Equals("K7"))
                                    {
                                        // Counter-prefixed "47"/"K7" fallback with the CTDC/LNDC
                                        // suffix.
                                        sDataFileNameLoad = sFolder + "bs" + solanbanxuchu + "_" + sDataFile + "_" + periodInfor.Ngay + periodInfor.Thang + periodInfor.Nam + "_" + (periodInfor.CTDC ? "CTDC" : "LNDC") + "_" + tempVersion + ".xml";
                                    }
                                    else if (periodInfor.menuID.Equals("71") || periodInfor.menuID.Equals("D4"))
                                    {
                                        // Counter-prefixed "71"/"D4" fallback with the same ThuHo
                                        // rule.
                                        if (ConvertHelpers.ConvertToInt(periodInfor.Nam, 0) >= 2021 && !periodInfor.ThuHo.Equals(""))
                                            sDataFileNameLoad = sFolder + "bs" + solanbanxuchu + "_" + sDataFile + (!String.IsNullOrEmpty(GetNameNopTheoTinhCQT()) ? "_" + GetNameNopTheoTinhCQT() : "") + "_" + periodInfor.ThuHo + "_" + periodInfor.Ngay + periodInfor.Thang + periodInfor.Nam + "_" + tempVersion + ".xml";
                                        else
                                            sDataFileNameLoad = sFolder + "bs" + solanbanxuchu + "_" + sDataFile + (!String.IsNullOrEmpty(GetNameNopTheoTinhCQT()) ? "_" + GetNameNopTheoTinhCQT() : "") + "_" + periodInfor.Ngay + periodInfor.Thang + periodInfor.Nam + "_" + tempVersion + ".xml";
                                    }
                                    else if (periodInfor.menuID.Equals("T6"))
                                    {
                                        // Counter-prefixed "T6" fallback with the "_CN" segment.
                                        sDataFileNameLoad = sFolder + "bs" + solanbanxuchu + "_" + sDataFile + (!String.IsNullOrEmpty(GetNameNopTheoTinhCQT()) ? "_" + GetNameNopTheoTinhCQT() : "") + "_CN" + periodInfor.TieuMucHachToanVal + "_" + periodInfor.Ngay + periodInfor.Thang + periodInfor.Nam + "_" + tempVersion + ".xml";
                                    }
                                    else
                                    {
                                        // Default counter-prefixed daily name.
                                        sDataFileNameLoad = sFolder + "bs" + solanbanxuchu + "_" + sDataFile + (!String.IsNullOrEmpty(GetNameNopTheoTinhCQT()) ? "_" + GetNameNopTheoTinhCQT() : "") + "_" + periodInfor.Ngay + periodInfor.Thang + periodInfor.Nam + "_" + tempVersion + ".xml";
                                    }
                                }
                            }
                        }
                    }
                }
                else if (periodInfor.KieuKy == "D_D")
                {
                    // Date-range periods ("D_D") name files by the optional CQT segment and
                    // TuNgay/DenNgay, with slashes removed.
                    sDataFileNameTheoTinh = sFolder + "bs" + periodInfor.SoLan + "_" + sDataFile + (!String.IsNullOrEmpty(GetNameNopTheoTinhCQT()) ? "_" + GetNameNopTheoTinhCQT() : "") + "_" + periodInfor.TuNgay.Replace("/", "") + "_" + periodInfor.DenNgay.Replace("/", "") + "_" + tempVersion + ".xml";
                    {
                        // The extra braces only group these statements. The candidate above is
                        // shared by both arms.
                        if (periodInfor.SoLan == "1")
                        {
                            // A saved, existing candidate is returned.
                            if (File.Exists(sDataFileNameTheoTinh) && isLoadSavedFile)
                            {
                                sDataFileNameLoad = sDataFileNameTheoTinh;
                            }
                            else
                            {
                                // Unprefixed date-range fallback.
                                sDataFileNameLoad = sFolder + sDataFile + (!String.IsNullOrEmpty(GetNameNopTheoTinhCQT()) ? "_" + GetNameNopTheoTinhCQT() : "") + "_" + periodInfor.TuNgay.Replace("/", "") + "_" + periodInfor.DenNgay.Replace("/", "") + "_" + tempVersion + ".xml";
                            }
                        }
                        else
                        {
                            // Later submission: the saved candidate if present.
                            if (File.Exists(sDataFileNameTheoTinh) && isLoadSavedFile)
                            {
                                sDataFileNameLoad = sDataFileNameTheoTinh;
                            }
                            else
                            {
                                // Counter-prefixed date-range fallback.
                                sDataFileNameLoad = sFolder + "bs" + solanbanxuchu + "_" + sDataFile + (!String.IsNullOrEmpty(GetNameNopTheoTinhCQT()) ? "_" + GetNameNopTheoTinhCQT() : "") + "_" + periodInfor.TuNgay.Replace("/", "") + "_" + periodInfor.DenNgay.Replace("/", "") + "_" + tempVersion + ".xml";

                            }
                        }
                    }


                }
                else
                {
                    // Any other KieuKy value returns the counter prefix plus the base name, with
                    // no version and no ".xml". For example, SoLan "3" gives sFolder + "bs2_X".
                    sDataFileNameLoad = sFolder + "bs" + solanbanxuchu + "_" + sDataFile;
                }
                // Whatever the branch, this is the only normal exit, and the path may point to a
                // file that does not exist.
                return sDataFileNameLoad;
            }
            catch (Exception ex)
            {
                // Logs the exception under this method's name via reflection before passing it on.
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
                // Rethrows after logging, so callers still see the failure and no partial path is
                // returned.
                throw ex;
            }
        }
    }
}
