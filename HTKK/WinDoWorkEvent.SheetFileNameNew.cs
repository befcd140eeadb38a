/*
 * Builds the full path of a declaration's XML data file by joining a folder, a base name, a series
 * of underscore-separated segments taken from an HTKKPeriodInfo record, then a version with its
 * dots removed and the ".xml" extension. The period kind (KieuKy: M, Q, Y, D, D_D or K) picks the
 * outer branch and the menu ID picks the inner one, so each form gets its own mix of month,
 * quarter, year, day, range, sub-item and issue-number segments. The helpers GetNameNopTheoTinhCQT
 * and GetNameTheoKieuKyHoanThue add optional segments, and each appears only when it returns
 * non-empty text. Except on the early return near the top, names for declaration types B and T are
 * then passed to GetFileNameLoadKhbsNew, whose return value becomes the result.
 */
using System;
using TAX.HTKK.Utilities.Entity;
using TAX.HTKK.Utilities.Core;
using System.Reflection;

namespace HTKK
{
    public partial class WinDoWorkEvent
    {
        /// <summary>
        /// Returns sFolder + dataFile + segments + "_" + version + ".xml", joined by plain
        /// concatenation, so no separator is inserted between sFolder and dataFile. Within each
        /// period kind the first matching condition wins, so moving a menu ID into an earlier test
        /// changes its name format. GetNameNopTheoTinhCQT is called once to test for empty text and
        /// again to take its value, and this pattern recurs in most branches.
        /// </summary>
        public static string GetFileNameBySheetNew(HTKKPeriodInfo periodInfor, string dataFile, string sFolder, string versionXML)
        {
            // Any exception raised while building the name is logged under this method's name and
            // then thrown again, so callers still receive it.
            try
            {
                // Stays empty until a branch assigns it. Every path through the period-kind
                // branches, including the final else, assigns it before it is returned.
                string fileName = "";
                // Short code for the sub-item selector. It is filled only for menus found in
                // tMucYC and stays empty otherwise, yet several formats still insert it between
                // underscores.
                string tieuMuc = "";
                // Menu IDs wrapped in "~" delimiters, so a lookup of "~" + id + "~" matches whole
                // two-character codes and not fragments of neighbouring codes.
                string tMucYC = "~98~92~08~40~42~44~M8~M9~K2~K3~J9~J8~J7~E2~E3~E4~E5~E6~E7~E9~D7~D8~D9~";
				// Uses the same "~"-delimited form. It is checked with ">= 0" in the yearly
				// branch.
				string strMenusPhanTichKB = "~J3~";
                // Supplementary declarations (type B) whose data file name starts with "KHBS" take
                // their version from WinSettings.ToKhaiInfo.VersionKBSXML instead of the argument.
                // In either case the dots are removed, so a version "2.1.0" becomes "210".
                if (periodInfor.LoaiToKhai == "B" && dataFile.StartsWith("KHBS"))
                {
                    versionXML = WinSettings.ToKhaiInfo.VersionKBSXML.ToString().Replace(".", "");
                }
                else
                {
                    versionXML = versionXML.Replace(".", "");
                }

                // This test reads the global WinSettings.MenuID, not periodInfor.menuID, and is a
                // plain substring search in the semicolon list. A match returns at once with only
                // sFolder + dataFile + "_" + version + ".xml", which also skips the type B/T
                // handling at the end.
                if ("66;67;09;10;60;61;G2;".IndexOf(WinSettings.MenuID) > -1)
                {
                    fileName = sFolder + dataFile + "_" + versionXML + ".xml";
                    return fileName;
                }

                // Maps TieuMucHachToanVal "1" through "6" onto the six codes below. Any other
                // value leaves tieuMuc empty, and so does any menu not found in tMucYC.
                if (tMucYC.IndexOf("~" + periodInfor.menuID + "~") > 0)
                {
                    if (periodInfor.TieuMucHachToanVal.Equals("1")) tieuMuc = "DT";
                    else if (periodInfor.TieuMucHachToanVal.Equals("2")) tieuMuc = "KTN";
                    else if (periodInfor.TieuMucHachToanVal.Equals("3")) tieuMuc = "CD";
                    else if (periodInfor.TieuMucHachToanVal.Equals("4")) tieuMuc = "KDDT";
                    else if (periodInfor.TieuMucHachToanVal.Equals("5")) tieuMuc = "KDKTN";
                    else if (periodInfor.TieuMucHachToanVal.Equals("6")) tieuMuc = "KDCD";
                }

                // Monthly period. Month and year are joined with no separator, so Thang "03" and
                // Nam "2022" give "032022". Unlike the quarterly branch, this branch applies no
                // padding to Thang.
                if (periodInfor.KieuKy == "M")
                {

                    if (tMucYC.IndexOf("~" + periodInfor.menuID + "~") > 0)
                    {
                        // Example: dataFile "X", empty DonViTinhMa, tieuMuc "DT", Thang "03", Nam
                        // "2022" and version "210" give sFolder + "X_DT_032022_210.xml". A
                        // non-empty DonViTinhMa adds its own segment right after "X".
                        fileName = sFolder + dataFile + (!string.IsNullOrEmpty(periodInfor.DonViTinhMa) ? "_" + periodInfor.DonViTinhMa : "") + "_" + tieuMuc + "_" + periodInfor.Thang + periodInfor.Nam + "_" + versionXML + ".xml";
                    }
                    else if (periodInfor.menuID == "A4")
                    {
                        // With no project code, the name carries the month range instead of a
                        // single month. TuThang "01/2022" and DenThang "03/2022" lose their
                        // slashes and become "012022" and "032022".
                        if (periodInfor.MaHSDuAnDT.Equals(""))
                        {
                            fileName = sFolder + dataFile + (!string.IsNullOrEmpty(GetNameNopTheoTinhCQT()) ? "_" + GetNameNopTheoTinhCQT() : "") + "_" + periodInfor.TuThang.Replace("/", "") + "_" + periodInfor.DenThang.Replace("/", "") + "_" + versionXML + ".xml";
                        }
                        else
                        {
                            // The project code MaHSDuAnDT sits between the optional CQT segment
                            // and the month range.
                            fileName = sFolder + dataFile + (!string.IsNullOrEmpty(GetNameNopTheoTinhCQT()) ? "_" + GetNameNopTheoTinhCQT() : "") + "_" + periodInfor.MaHSDuAnDT + "_" + periodInfor.TuThang.Replace("/", "") + "_" + periodInfor.DenThang.Replace("/", "") + "_" + versionXML + ".xml";
                        }
                    }
                    else if (periodInfor.menuID == "99" || periodInfor.menuID == "H6")
                    {
                        // Menus 99 and H6 add the GetNameTheoKieuKyHoanThue segment, and no
                        // underscore follows it, so the month range is joined to it directly. Here
                        // both range values are left-padded to six characters, so "1/2022" becomes
                        // "12022" and then "012022".
                        if (periodInfor.MaHSDuAnDT.Equals(""))
                        {
                            fileName = sFolder + dataFile + (!string.IsNullOrEmpty(GetNameNopTheoTinhCQT()) ? "_" + GetNameNopTheoTinhCQT() : "") + (!string.IsNullOrEmpty(GetNameTheoKieuKyHoanThue(periodInfor.KieuKyHoanThue)) ? "_" + GetNameTheoKieuKyHoanThue(periodInfor.KieuKyHoanThue) : "") + periodInfor.TuThang.Replace("/", "").PadLeft(6, '0') + "_" + periodInfor.DenThang.Replace("/", "").PadLeft(6, '0') + "_" + versionXML + ".xml";
                        }
                        else
                        {
                            // With a project code, the code comes before the KieuKyHoanThue
                            // segment, and in this form the month range is not padded.
                            fileName = sFolder + dataFile + (!string.IsNullOrEmpty(GetNameNopTheoTinhCQT()) ? "_" + GetNameNopTheoTinhCQT() : "") + "_" + periodInfor.MaHSDuAnDT + (!string.IsNullOrEmpty(GetNameTheoKieuKyHoanThue(periodInfor.KieuKyHoanThue)) ? "_" + GetNameTheoKieuKyHoanThue(periodInfor.KieuKyHoanThue) : "") + periodInfor.TuThang.Replace("/", "") + "_" + periodInfor.DenThang.Replace("/", "") + "_" + versionXML + ".xml";
                        }
                    }
                    else if (periodInfor.menuID == "01" || periodInfor.menuID == "I5")
                    {
                        // Nam is parsed by ConvertHelpers.ConvertToInt with 0 as the fallback
                        // argument, and any result below 2021 takes the older format. From 2021
                        // on, TieuMucHachToanVal is written raw, not mapped through tieuMuc.
                        if (ConvertHelpers.ConvertToInt(periodInfor.Nam, 0) >= 2021)
                        {
                            fileName = sFolder + dataFile + "_" + periodInfor.TieuMucHachToanVal + "_" + periodInfor.Thang + periodInfor.Nam + "_" + versionXML + ".xml";
                        }
                        else
                        {
                            fileName = sFolder + dataFile + "_" + periodInfor.Thang + periodInfor.Nam + "_" + versionXML + ".xml";
                        }
                    }
                    else if (periodInfor.menuID == "D1")
                    {
                        // D1 always carries the raw TieuMucHachToanVal after the optional CQT
                        // segment, with no year test.
                        fileName = sFolder + dataFile + (!string.IsNullOrEmpty(GetNameNopTheoTinhCQT()) ? "_" + GetNameNopTheoTinhCQT() : "") + "_" + periodInfor.TieuMucHachToanVal + "_" + periodInfor.Thang + periodInfor.Nam + "_" + versionXML + ".xml";
                    }
                    else if (periodInfor.menuID == "02" || periodInfor.menuID == "D2")
                    {

                        
                        // From 2021 on, the project code is always inserted with its leading
                        // underscore, so an empty MaHSDuAnDT leaves two adjacent underscores.
                        // Before 2021 the name has neither the CQT segment nor the project code.
                        if (ConvertHelpers.ConvertToInt(periodInfor.Nam, 0) >= 2021)
                        {
                            fileName = sFolder + dataFile + (!string.IsNullOrEmpty(GetNameNopTheoTinhCQT()) ? "_" + GetNameNopTheoTinhCQT() : "") + "_" + periodInfor.MaHSDuAnDT + "_" + periodInfor.Thang + periodInfor.Nam + "_" + versionXML + ".xml";
                        }
                        else
                        {
                            fileName = sFolder + dataFile + "_" + periodInfor.Thang + periodInfor.Nam + "_" + versionXML + ".xml";
                        }
                    }
                    else if (periodInfor.menuID == "71" || periodInfor.menuID == "D4")
                    {
                        // The ThuHo segment needs both a year of 2021 or later and a non-empty
                        // ThuHo. Otherwise the name falls back to the plain monthly form with the
                        // optional CQT segment.
                        if (ConvertHelpers.ConvertToInt(periodInfor.Nam, 0) >= 2021 && !periodInfor.ThuHo.Equals(""))
                        {
                            fileName = sFolder + dataFile + (!string.IsNullOrEmpty(GetNameNopTheoTinhCQT()) ? "_" + GetNameNopTheoTinhCQT() : "") + "_" + periodInfor.ThuHo + "_" + periodInfor.Thang + periodInfor.Nam + "_" + versionXML + ".xml";
                        }
                        else
                        {
                            fileName = sFolder + dataFile + (!string.IsNullOrEmpty(GetNameNopTheoTinhCQT()) ? "_" + GetNameNopTheoTinhCQT() : "") + "_" + periodInfor.Thang + periodInfor.Nam + "_" + versionXML + ".xml";
                        }
                    }
                    else if (periodInfor.menuID == "M4" || periodInfor.menuID== "G3")
                    {
                        // For M4 and G3 the issue number comes straight after the base name,
                        // before the CQT segment. For example, LanXuatBan "2" gives "X_L2".
                        fileName = sFolder + dataFile + "_L" + periodInfor.LanXuatBan + (!string.IsNullOrEmpty(GetNameNopTheoTinhCQT()) ? "_" + GetNameNopTheoTinhCQT() : "") + "_" + periodInfor.Thang + periodInfor.Nam + "_" + versionXML + ".xml";
                    }
                    else
                    {
                        // Default monthly form: base name, optional CQT segment, month and year,
                        // then version.
                        fileName = sFolder + dataFile + (!string.IsNullOrEmpty(GetNameNopTheoTinhCQT()) ? "_" + GetNameNopTheoTinhCQT() : "") + "_" + periodInfor.Thang + periodInfor.Nam + "_" + versionXML + ".xml";
                    }
                }
                else if (periodInfor.KieuKy == "Q")
                {

                    // Quarterly files that have both TuThang and DenThang, as judged by
                    // HTKKFormater.isNullString, carry the month range after the quarter. The else
                    // part below handles files without a range.
                    if (!HTKKFormater.isNullString(periodInfor.TuThang) && !HTKKFormater.isNullString(periodInfor.DenThang))
                    {
                        if (periodInfor.menuID.Equals("42") || tMucYC.IndexOf("~" + periodInfor.menuID + "~") > 0)
                        {
                            // Quarter and year are joined and then padded to six characters. Quy
                            // "1" and Nam "2022" make "12022", which is padded to "012022", giving
                            // "_Q012022" followed by the slash-free month range.
                            fileName = sFolder + dataFile + "_" + tieuMuc + "_Q" + string.Format("{0}{1}", periodInfor.Quy, periodInfor.Nam).PadLeft(6, '0') + "_" + periodInfor.TuThang.Replace("/", "") + "_" + periodInfor.DenThang.Replace("/", "") + "_" + versionXML + ".xml";
                        }
                        else if (periodInfor.menuID.Equals("A4"))
                        {
                            if (periodInfor.MaHSDuAnDT.Equals(""))
                            {
                                // A4 places a literal "0" before each slash-free month instead of
                                // padding it. TuThang "1/2022" therefore becomes "_Q012022" and
                                // DenThang "3/2022" becomes "_032022".
                                fileName = sFolder + dataFile + (!string.IsNullOrEmpty(GetNameNopTheoTinhCQT()) ? "_" + GetNameNopTheoTinhCQT() : "") + "_Q0" + periodInfor.TuThang.Replace("/", "") + "_0" + periodInfor.DenThang.Replace("/", "") + "_" + versionXML + ".xml";
                            }
                            else
                            {
                                fileName = sFolder + dataFile + (!string.IsNullOrEmpty(GetNameNopTheoTinhCQT()) ? "_" + GetNameNopTheoTinhCQT() : "") + "_" + periodInfor.MaHSDuAnDT + "_Q0" + periodInfor.TuThang.Replace("/", "") + "_0" + periodInfor.DenThang.Replace("/", "") + "_" + versionXML + ".xml";
                            }
                        }
                        else if (periodInfor.menuID.Equals("99") || periodInfor.menuID.Equals("H6"))
                        {
                            if (periodInfor.MaHSDuAnDT.Equals(""))
                            {
                                // Same shape as the monthly 99/H6 form. Here the range values are
                                // padded to six characters both with and without a project code.
                                fileName = sFolder + dataFile + (!string.IsNullOrEmpty(GetNameNopTheoTinhCQT()) ? "_" + GetNameNopTheoTinhCQT() : "") + (!string.IsNullOrEmpty(GetNameTheoKieuKyHoanThue(periodInfor.KieuKyHoanThue)) ? "_" + GetNameTheoKieuKyHoanThue(periodInfor.KieuKyHoanThue) : "") + periodInfor.TuThang.Replace("/", "").PadLeft(6, '0') + "_" + periodInfor.DenThang.Replace("/", "").PadLeft(6, '0') + "_" + versionXML + ".xml";
                            }
                            else
                            {
                                fileName = sFolder + dataFile + (!string.IsNullOrEmpty(GetNameNopTheoTinhCQT()) ? "_" + GetNameNopTheoTinhCQT() : "") + "_" + periodInfor.MaHSDuAnDT + (!string.IsNullOrEmpty(GetNameTheoKieuKyHoanThue(periodInfor.KieuKyHoanThue)) ? "_" + GetNameTheoKieuKyHoanThue(periodInfor.KieuKyHoanThue) : "") + periodInfor.TuThang.Replace("/", "").PadLeft(6, '0') + "_" + periodInfor.DenThang.Replace("/", "").PadLeft(6, '0') + "_" + versionXML + ".xml";
                            }
                        }
                        else
                        {
                            // Default quarterly form with a range: optional CQT segment, padded
                            // quarter and year, then the slash-free TuThang and DenThang.
                            fileName = sFolder + dataFile + (!string.IsNullOrEmpty(GetNameNopTheoTinhCQT()) ? "_" + GetNameNopTheoTinhCQT() : "") + "_Q" + string.Format("{0}{1}", periodInfor.Quy, periodInfor.Nam).PadLeft(6, '0') + "_" + periodInfor.TuThang.Replace("/", "") + "_" + periodInfor.DenThang.Replace("/", "") + "_" + versionXML + ".xml";
                        }

                    }
                    else
                    {
                        // With no month range, the name has only the quarter. The menu-specific
                        // rules below mirror the monthly branch, with "_Q" plus the padded quarter
                        // and year in place of the month.
                        if (tMucYC.IndexOf("~" + periodInfor.menuID + "~") > 0)
                        {
                            fileName = sFolder + dataFile + "_" + tieuMuc + "_Q" + string.Format("{0}{1}", periodInfor.Quy, periodInfor.Nam).PadLeft(6, '0') + "_" + versionXML + ".xml";
                        } else if ("A1,H1,A3,H3,A8,H8,A9,H9,B5".Contains(periodInfor.menuID))
                        {
                            fileName = sFolder + dataFile + "_Q" + string.Format("{0}{1}", periodInfor.Quy, periodInfor.Nam).PadLeft(6, '0') + "_" + periodInfor.TuNgay.Replace("/", "") + "_" + periodInfor.DenNgay.Replace("/", "") + "_" + versionXML + ".xml";
                        }
                        else if(periodInfor.menuID.Equals("30"))
                        {
                            // Menu 30 uses only the slash-free day range and has no quarter
                            // segment.
                            fileName = sFolder + dataFile + "_" + periodInfor.TuNgay.Replace("/", "") + "_" + periodInfor.DenNgay.Replace("/", "") + "_" + versionXML + ".xml";
                        }
                        else if (periodInfor.menuID.Equals("01") || periodInfor.menuID.Equals("I5"))
                        {
                            // As in the monthly branch, years from 2021 on insert the raw
                            // TieuMucHachToanVal before the quarter.
                            if (ConvertHelpers.ConvertToInt(periodInfor.Nam, 0) >= 2021)
                            {
                                fileName = sFolder + dataFile + "_" + periodInfor.TieuMucHachToanVal + "_Q" + string.Format("{0}{1}", periodInfor.Quy, periodInfor.Nam).PadLeft(6, '0') + "_" + versionXML + ".xml";
                            }
                            else
                            {
                                fileName = sFolder + dataFile + "_Q" + string.Format("{0}{1}", periodInfor.Quy, periodInfor.Nam).PadLeft(6, '0') + "_" + versionXML + ".xml";
                            }
                        }
                        else if (periodInfor.menuID.Equals("D1"))
                        {
                            // D1 always has the raw TieuMucHachToanVal here as well, after the
                            // optional CQT segment.
                            fileName = sFolder + dataFile + (!string.IsNullOrEmpty(GetNameNopTheoTinhCQT()) ? "_" + GetNameNopTheoTinhCQT() : "") + "_" + periodInfor.TieuMucHachToanVal + "_Q" + string.Format("{0}{1}", periodInfor.Quy, periodInfor.Nam).PadLeft(6, '0') + "_" + versionXML + ".xml";
                        }
                        else if (periodInfor.menuID.Equals("02") || periodInfor.menuID.Equals("D2"))
                        {
                            // From 2021 on, the project code is inserted with its underscore even
                            // when empty. Earlier years drop both the project code and the CQT
                            // segment.
                            if (ConvertHelpers.ConvertToInt(periodInfor.Nam, 0) >= 2021)
                            {
                                fileName = sFolder + dataFile + (!string.IsNullOrEmpty(GetNameNopTheoTinhCQT()) ? "_" + GetNameNopTheoTinhCQT() : "") + "_" + periodInfor.MaHSDuAnDT + "_Q" + string.Format("{0}{1}", periodInfor.Quy, periodInfor.Nam).PadLeft(6, '0') + "_" + versionXML + ".xml";
                            }
                            else
                            {
                                fileName = sFolder + dataFile + "_Q" + string.Format("{0}{1}", periodInfor.Quy, periodInfor.Nam).PadLeft(6, '0') + "_" + versionXML + ".xml";
                            }
                        }
                        else if (periodInfor.menuID.Equals("71") || periodInfor.menuID.Equals("D4"))
                        {
                            // ThuHo is added only from 2021 on and only when it is non-empty.
                            if (ConvertHelpers.ConvertToInt(periodInfor.Nam, 0) >= 2021 && !periodInfor.ThuHo.Equals(""))
                            {
                                fileName = sFolder + dataFile + (!string.IsNullOrEmpty(GetNameNopTheoTinhCQT()) ? "_" + GetNameNopTheoTinhCQT() : "") + "_" + periodInfor.ThuHo + "_Q" + string.Format("{0}{1}", periodInfor.Quy, periodInfor.Nam).PadLeft(6, '0') + "_" + versionXML + ".xml";
                            }
                            else
                            {
                                fileName = sFolder + dataFile + (!string.IsNullOrEmpty(GetNameNopTheoTinhCQT()) ? "_" + GetNameNopTheoTinhCQT() : "") + "_Q" + string.Format("{0}{1}", periodInfor.Quy, periodInfor.Nam).PadLeft(6, '0') + "_" + versionXML + ".xml";
                            }
                        }
                        else if (periodInfor.menuID.Equals("M4"))
                        {
                            // Only M4 takes the issue-number form in this branch. G3 falls through
                            // to the default quarterly form.
                            fileName = sFolder + dataFile + "_L" + periodInfor.LanXuatBan + (!string.IsNullOrEmpty(GetNameNopTheoTinhCQT()) ? "_" + GetNameNopTheoTinhCQT() : "") + "_Q" + string.Format("{0}{1}", periodInfor.Quy, periodInfor.Nam).PadLeft(6, '0') + "_" + versionXML + ".xml";
                        }
                        else
                        {
                            // Default quarterly form without a range: optional CQT segment and
                            // "_Q" plus the padded quarter and year.
                            fileName = sFolder + dataFile + (!string.IsNullOrEmpty(GetNameNopTheoTinhCQT()) ? "_" + GetNameNopTheoTinhCQT() : "") + "_Q" + string.Format("{0}{1}", periodInfor.Quy, periodInfor.Nam).PadLeft(6, '0') + "_" + versionXML + ".xml";
                        }
                    }
                }
                else if (periodInfor.KieuKy == "Y")
                {

                    // This first yearly test runs before every menu-specific test. Any menu with a
                    // month range, except 42, 44 and tMucYC menus, gets year plus month range
                    // here, so later branches such as 95 or 63 apply only when TuThang or DenThang
                    // counts as empty.
                    if (!HTKKFormater.isNullString(periodInfor.TuThang) && !HTKKFormater.isNullString(periodInfor.DenThang) && !periodInfor.menuID.Equals("42") && !periodInfor.menuID.Equals("44") && tMucYC.IndexOf("~" + periodInfor.menuID + "~") <= 0)
                    {
                        fileName = sFolder + dataFile + (!string.IsNullOrEmpty(GetNameNopTheoTinhCQT()) ? "_" + GetNameNopTheoTinhCQT() : "") + "_" + periodInfor.Nam + "_" + periodInfor.TuThang.Replace("/", "") + "_" + periodInfor.DenThang.Replace("/", "") + "_" + versionXML + ".xml";
                    }
                    else if (periodInfor.menuID.Equals("93") || periodInfor.menuID.Equals("89") || periodInfor.menuID.Equals("44") || periodInfor.menuID.Equals("42") || tMucYC.IndexOf("~" + periodInfor.menuID + "~") > 0)
                    {
                        // tieuMuc is filled only for tMucYC menus. For 93 and 89 it is therefore
                        // empty, and the name contains "__" before the year. DonViTinhMa stays
                        // optional, as in the monthly form.
                        fileName = sFolder + dataFile + (!string.IsNullOrEmpty(periodInfor.DonViTinhMa) ? "_" + periodInfor.DonViTinhMa : "") + "_" + tieuMuc + "_" + periodInfor.Nam + "_" + periodInfor.TuThang.Replace("/", "") + "_" + periodInfor.DenThang.Replace("/", "") + "_" + versionXML + ".xml";
                    }
                    else if (periodInfor.menuID.Equals("95"))
                    {
                        // Menu 95 uses SoLan rather than LanXuatBan as the "_L" number and has no
                        // CQT segment.
                        fileName = sFolder + dataFile + "_L" + periodInfor.SoLan + "_" + periodInfor.Nam + "_" + versionXML + ".xml";
                    }
                    else if("78,58".Contains(periodInfor.menuID))
                    {
                        // DonViTinhMa comes after the day range and is always added with its
                        // underscore, even when empty.
                        fileName = sFolder + dataFile + "_" + periodInfor.Nam + "_" + periodInfor.TuNgay.Replace("/", "") + "_" + periodInfor.DenNgay.Replace("/", "") + "_" + periodInfor.DonViTinhMa + "_" + versionXML + ".xml";
                    }
                    else if ("A2,A5,A6,A7,B3,B4".Contains(periodInfor.menuID))
                    {
                        // This group, like the two that follow, writes year, slash-free TuNgay and
                        // DenNgay with no CQT segment. The comma list is again a substring test.
                        fileName = sFolder + dataFile + "_" + periodInfor.Nam + "_" + periodInfor.TuNgay.Replace("/", "") + "_" + periodInfor.DenNgay.Replace("/", "") + "_" + versionXML + ".xml";
                    }
                    else if ("C1,C2,C3,C4,C5".Contains(periodInfor.menuID))
                    {
                        fileName = sFolder + dataFile + "_" + periodInfor.Nam + "_" + periodInfor.TuNgay.Replace("/", "") + "_" + periodInfor.DenNgay.Replace("/", "") + "_" + versionXML + ".xml";
                    }
                    else if (periodInfor.menuID.Equals("K8") || periodInfor.menuID.Equals("03") || periodInfor.menuID.Equals("83") || periodInfor.menuID.Equals("N8") || strMenusPhanTichKB.IndexOf("~" + periodInfor.menuID + "~") >= 0)
                    {
                        // The strMenusPhanTichKB lookup is "~"-delimited and accepts a match at
                        // position 0, so "~J3~" is found.
                        fileName = sFolder + dataFile + "_" + periodInfor.Nam + "_" + periodInfor.TuNgay.Replace("/", "") + "_" + periodInfor.DenNgay.Replace("/", "") + "_" + versionXML + ".xml";
                    }
                    else if (periodInfor.menuID.Equals("E8"))
                    {
                        // E8 places the raw TieuMucHachToanVal before the year and day range.
                        fileName = sFolder + dataFile + "_" + periodInfor.TieuMucHachToanVal + "_" + periodInfor.Nam + "_" + periodInfor.TuNgay.Replace("/", "") + "_" + periodInfor.DenNgay.Replace("/", "") + "_" + versionXML + ".xml";
                    }
                    else if("53,54".Contains(periodInfor.menuID))
                    {
                        fileName = sFolder + dataFile + "_" + periodInfor.Nam + "_" + periodInfor.TuNgay.Replace("/", "") + "_" + periodInfor.DenNgay.Replace("/", "") + "_" + versionXML + ".xml";
                    }
                    else if (periodInfor.menuID.Equals("63"))
                    {
                        // Menus 63 and L1 build the name in steps: base and year first, then an
                        // optional new-facility segment, then the version. Only L1 includes the
                        // CQT segment.
                        fileName = sFolder + dataFile + "_" + periodInfor.Nam;

                        bool coSoMoiThanhLap = false;
                        string ngayThanhLap = "";
                        // dicVar is consulted only when it has entries. Once it has any, both
                        // "CoSoMoiThanhLap" and "NgayThanhLap" are read before the flag is
                        // checked.
                        if (periodInfor.dicVar.Count > 0)
                        {
                            coSoMoiThanhLap = Convert.ToBoolean(periodInfor.dicVar["CoSoMoiThanhLap"]);
                            ngayThanhLap = (string)periodInfor.dicVar["NgayThanhLap"];
                            // Example: a flag of true with NgayThanhLap "15/03/2022" appends
                            // "_CSM_15032022". A false flag adds nothing, even if a date is set.
                            if (coSoMoiThanhLap) fileName += "_CSM_" + ngayThanhLap.Replace("/", "");
                        }
                        fileName += "_" + versionXML + ".xml";
                    }
                    else if (periodInfor.menuID.Equals("L1"))
                    {
                        fileName = sFolder + dataFile + (!string.IsNullOrEmpty(GetNameNopTheoTinhCQT()) ? "_" + GetNameNopTheoTinhCQT() : "") + "_" + periodInfor.Nam;

                        bool coSoMoiThanhLap = false;
                        string ngayThanhLap = "";
                        // Same new-facility handling as menu 63, applied after the CQT segment and
                        // year.
                        if (periodInfor.dicVar.Count > 0)
                        {
                            coSoMoiThanhLap = Convert.ToBoolean(periodInfor.dicVar["CoSoMoiThanhLap"]);
                            ngayThanhLap = (string)periodInfor.dicVar["NgayThanhLap"];
                            if (coSoMoiThanhLap) fileName += "_CSM_" + ngayThanhLap.Replace("/", "");
                        }
                        fileName += "_" + versionXML + ".xml";
                    }
                    else if (periodInfor.menuID.Equals("I2") || periodInfor.menuID.Equals("L9") || periodInfor.menuID.Equals("I1"))
                    {
                        // I2, L9 and I1 put the issue number before the optional CQT segment, then
                        // the year.
                        fileName = sFolder + dataFile + "_L" + periodInfor.LanXuatBan + (!string.IsNullOrEmpty(GetNameNopTheoTinhCQT()) ? "_" + GetNameNopTheoTinhCQT() : "") + "_" + periodInfor.Nam + "_" + versionXML + ".xml";
                    }
                    else if (!"C6~C7~T5~H4".IndexOf(periodInfor.menuID).Equals(-1))
                    {
                        fileName = sFolder + dataFile + (!string.IsNullOrEmpty(GetNameNopTheoTinhCQT()) ? "_" + GetNameNopTheoTinhCQT() : "") + "_" + periodInfor.Nam + "_" + periodInfor.TuNgay.Replace("/", "") + "_" + periodInfor.DenNgay.Replace("/", "") + "_" + versionXML + ".xml";
                    }
                    else
                    {
                        // Default yearly form: optional CQT segment and the year.
                        fileName = sFolder + dataFile + (!string.IsNullOrEmpty(GetNameNopTheoTinhCQT()) ? "_" + GetNameNopTheoTinhCQT() : "") + "_" + periodInfor.Nam + "_" + versionXML + ".xml";
                    }
                }
                else if (periodInfor.KieuKy == "D")
                {
                    // Single-day period: day, month and year are joined with no separator, so Ngay
                    // "15", Thang "03" and Nam "2022" give "15032022". The first two tests need a
                    // non-empty tieuMuc, which only tMucYC menus with TieuMucHachToanVal 1 to 6
                    // have, so other menus fall through to the checks by menu ID.
                    if (!HTKKFormater.isNullString(periodInfor.LanXuatBan) && !HTKKFormater.isNullString(periodInfor.TieuMucHachToanVal) && !HTKKFormater.isNullString(tieuMuc))
                    {
                        fileName = sFolder + dataFile + (!string.IsNullOrEmpty(periodInfor.DonViTinhMa) ? "_" + periodInfor.DonViTinhMa : "") + (!string.IsNullOrEmpty(GetNameNopTheoTinhCQT()) ? "_" + GetNameNopTheoTinhCQT() : "") + "_" + tieuMuc + "_L" + periodInfor.LanXuatBan + "_" + periodInfor.Ngay + periodInfor.Thang + periodInfor.Nam + "_" + versionXML + ".xml";
                    }
                    else if (HTKKFormater.isNullString(periodInfor.LanXuatBan) && !HTKKFormater.isNullString(periodInfor.TieuMucHachToanVal) && !HTKKFormater.isNullString(tieuMuc))
                    {
                        // Without an issue number, this form drops both the "_L" segment and the
                        // CQT segment that the previous form had.
                        fileName = sFolder + dataFile + (!string.IsNullOrEmpty(periodInfor.DonViTinhMa) ? "_" + periodInfor.DonViTinhMa : "") + "_" + tieuMuc + "_" + periodInfor.Ngay + periodInfor.Thang + periodInfor.Nam + "_" + versionXML + ".xml";
                    }
                    else if (periodInfor.menuID.Equals("09"))
                    {
                        // Menu 09 gets only the base name and the version, with no date.
                        fileName = sFolder + dataFile + "_" + versionXML + ".xml";
                    }
                    else if (periodInfor.menuID.Equals("47") || periodInfor.menuID.Equals("K7"))
                    {
                        // The CTDC flag chooses between "CTDC" and "LNDC", which follows the date.
                        fileName = sFolder + dataFile + "_" + periodInfor.Ngay + periodInfor.Thang + periodInfor.Nam + "_" + (periodInfor.CTDC ? "CTDC" : "LNDC") + "_" + versionXML + ".xml";
                    }
                    else if (periodInfor.menuID.Equals("71") || periodInfor.menuID.Equals("D4"))
                    {
                        // The ThuHo segment again requires a year of 2021 or later and a non-empty
                        // ThuHo.
                        if (ConvertHelpers.ConvertToInt(periodInfor.Nam, 0) >= 2021 && !periodInfor.ThuHo.Equals(""))
                        {
                            fileName = sFolder + dataFile + (!string.IsNullOrEmpty(GetNameNopTheoTinhCQT()) ? "_" + GetNameNopTheoTinhCQT() : "") + "_" + periodInfor.ThuHo + "_" + periodInfor.Ngay + periodInfor.Thang + periodInfor.Nam + "_" + versionXML + ".xml";
                        }
                        else
                        {
                            fileName = sFolder + dataFile + (!string.IsNullOrEmpty(GetNameNopTheoTinhCQT()) ? "_" + GetNameNopTheoTinhCQT() : "") + "_" + periodInfor.Ngay + periodInfor.Thang + periodInfor.Nam + "_" + versionXML + ".xml";
                        }
                    }
                    else if (periodInfor.menuID.Equals("M5"))
                    {
                        fileName = sFolder + dataFile + (!string.IsNullOrEmpty(GetNameNopTheoTinhCQT()) ? "_" + GetNameNopTheoTinhCQT() : "") + "_" + periodInfor.Ngay + periodInfor.Thang + periodInfor.Nam + "_" + versionXML + ".xml";
                    }
                    else if (periodInfor.menuID.Equals("T6"))
                    {
                        // T6 writes "_CN" followed by the raw TieuMucHachToanVal, so "1" gives
                        // "_CN1".
                        fileName = sFolder + dataFile + (!string.IsNullOrEmpty(GetNameNopTheoTinhCQT()) ? "_" + GetNameNopTheoTinhCQT() : "") + "_CN" + periodInfor.TieuMucHachToanVal + "_" + periodInfor.Ngay + periodInfor.Thang + periodInfor.Nam + "_" + versionXML + ".xml";
                    }
                    else if (periodInfor.menuID.Equals("G3"))
                    {
                        // In this branch G3 puts the issue number after the CQT segment, the
                        // reverse of the monthly order.
                        fileName = sFolder + dataFile + (!string.IsNullOrEmpty(GetNameNopTheoTinhCQT()) ? "_" + GetNameNopTheoTinhCQT() : "") + "_L" + periodInfor.LanXuatBan + "_" + periodInfor.Ngay + periodInfor.Thang + periodInfor.Nam + "_" + versionXML + ".xml";
                    }

                    else if (!"~O1~O2~O3~O4~O5~".IndexOf("~" + periodInfor.menuID + "~").Equals(-1))
                    {
                        // MaHSDuAnDT is trimmed for both the test and the value, so a code made
                        // only of spaces is left out.
                        fileName = sFolder + dataFile + (!string.IsNullOrEmpty(GetNameNopTheoTinhCQT()) ? "_" + GetNameNopTheoTinhCQT() : "") + (!string.IsNullOrEmpty(periodInfor.MaHSDuAnDT.Trim()) ? "_" + periodInfor.MaHSDuAnDT.Trim() : "") + "_" + periodInfor.Ngay + periodInfor.Thang + periodInfor.Nam + "_" + versionXML + ".xml";
                    }
                    else
                    {
                        // Default daily form: optional CQT segment and the joined date.
                        fileName = sFolder + dataFile + (!string.IsNullOrEmpty(GetNameNopTheoTinhCQT()) ? "_" + GetNameNopTheoTinhCQT() : "") + "_" + periodInfor.Ngay + periodInfor.Thang + periodInfor.Nam + "_" + versionXML + ".xml";
                    }
                }
                else if (periodInfor.KieuKy == "D_D")
                {
                    // Day-range period: optional CQT segment followed by the slash-free TuNgay and
                    // DenNgay.
                    fileName = sFolder + dataFile + (!string.IsNullOrEmpty(GetNameNopTheoTinhCQT()) ? "_" + GetNameNopTheoTinhCQT() : "") + "_" + periodInfor.TuNgay.Replace("/", "") + "_" + periodInfor.DenNgay.Replace("/", "") + "_" + versionXML + ".xml";
                }
                else if (periodInfor.KieuKy == "K")
                {
                    // Quarter and year are padded to six characters as in the quarterly branch,
                    // but with the prefix "_K" instead of "_Q".
                    fileName = sFolder + dataFile + (!string.IsNullOrEmpty(GetNameNopTheoTinhCQT()) ? "_" + GetNameNopTheoTinhCQT() : "") + "_K" + string.Format("{0}{1}", periodInfor.Quy, periodInfor.Nam).PadLeft(6, '0') + "_" + versionXML + ".xml";
                }
                else fileName = sFolder + dataFile;

                // For types B and T, the whole name, already holding the folder and version, is
                // passed to GetFileNameLoadKhbsNew together with sFolder and true. Its return
                // value replaces fileName.
                if (periodInfor.LoaiToKhai.Equals("B") || periodInfor.LoaiToKhai.Equals("T")) fileName = GetFileNameLoadKhbsNew(periodInfor, fileName, sFolder, true);

                return fileName;
            }
            catch (Exception exp)
            {
                // Logs the exception with the current method's name, and the next line throws it
                // again to the caller.
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, exp);
                throw exp;
            }
        }
    }
}
