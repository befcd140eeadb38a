/*
 * Builds the full path of the XML data file for one declaration period by joining a folder, a base
 * name and suffixes taken from the period's fields. The single static method first checks the
 * global WinSettings.MenuID: some menus are handed to GetFileNameBySheetNew, and others get a
 * short name carrying only the version. The remaining cases branch on LoaiToKhai ("C" versus any
 * other value, the latter prefixed with "bs"), then on the period kind KieuKy, then on
 * periodInfor.menuID, and each leaf assembles one name. GetNameNopTheoTinhCQT and
 * GetNameTheoKieuKyHoanThue add optional segments only when they return non-empty text. Any
 * exception is logged with the method's name and thrown again.
 */
using System;
using System.Reflection;

using TAX.HTKK.Utilities.Core;
using TAX.HTKK.Utilities.Entity;

namespace HTKK
{
    public partial class WinDoWorkEvent
    {
        /// <summary>
        /// Returns sFolder joined directly to the computed name, with no separator inserted, so
        /// sFolder must already end with one if one is wanted. The versionXML argument is only a
        /// starting value: below it is either stripped of dots or, for a "B" declaration whose
        /// dataFile starts with "KHBS", replaced by the settings version. Every other segment comes
        /// from periodInfor. Its string fields are used as stored, so their padding and format
        /// decide the output.
        /// </summary>
        public static string GetFileNameBySheet(HTKKPeriodInfo periodInfor, string dataFile, string sFolder, string versionXML)
        {
            // The string calls below (Equals, Replace, PadLeft) run directly on period fields, so
            // a null field used there raises an exception. That exception reaches the catch block,
            // which logs it and passes it on to the caller.
            try
            {
                // The tilde-joined list is searched for the global WinSettings.MenuID, not for
                // periodInfor.menuID. When IndexOf finds it, GetFileNameBySheetNew does the whole
                // job and receives the argument versionXML unchanged, with its dots still in it.
                // None of the rules below apply in that case.
                if (!("N7~M1~M2~C6~C7~T5~H4~O1~O2~O3~O4~O5~O6".IndexOf(WinSettings.MenuID) < 0))
                {
                    return GetFileNameBySheetNew(periodInfor, dataFile, sFolder, versionXML);
                }

                // Every branch below assigns this variable, so the empty starting value is never
                // what the method returns.
                string fileName = "";
                // A short code placed into names for menus listed in idx_5014. It stays empty for
                // all other menus, and also when TieuMucHachToanVal is not one of "1" to "6".
                // Layouts that include it then show two adjacent underscores where it would stand.
                string stUU_TIEN = "";
                // Menu codes with a tilde on each side. The lookups below wrap the code they
                // search for in tildes, so it lines up with the list's separators, and they test
                // IndexOf > 0 for membership.
                string idx_5014 = "~98~92~08~40~42~44~M8~M9~K2~K3~J9~J8~J7~E2~E3~E4~E5~E6~E7~E9~D7~D8~D9~";
                // A one-code list in the same tilde form. It is tested with IndexOf >= 0, so a
                // match at position zero counts.
                string idx_884 = "~J3~";
                // For a "B" declaration whose dataFile starts with "KHBS", the version comes from
                // the global ToKhaiInfo.VersionKBSXML, and the passed argument is ignored.
                if (periodInfor.LoaiToKhai == "B" && dataFile.StartsWith("KHBS"))
                {
                    // The dots are removed so the version becomes one token: a version string
                    // "2.1.0" becomes "210".
                    versionXML = WinSettings.ToKhaiInfo.VersionKBSXML.ToString().Replace(".", "");
                }
                else
                {
                    // Every other case gets the same treatment, so "3.0.1" becomes "301". From
                    // this point on, versionXML contains no dots.
                    versionXML = versionXML.Replace(".", "");
                }

                // A second check against the global WinSettings.MenuID, this time in a
                // semicolon-joined list, made after the version has been normalised. Matching
                // menus get only folder, dataFile, version and extension. They carry no period
                // segment and no "bs" prefix, even when LoaiToKhai is not "C".
                if ("66;67;09;10;60;61;G2;".IndexOf(WinSettings.MenuID) > -1)
                {
                    // With sFolder "out\", dataFile "TK" and version "210", the result is
                    // "out\TK_210.xml".
                    fileName = sFolder + dataFile + "_" + versionXML + ".xml";
                    return fileName;
                }
                // For menus in idx_5014, TieuMucHachToanVal "1" to "6" is mapped to a short code.
                // It is computed once here so the M, Q, Y and D branches of both declaration types
                // can reuse it. A null TieuMucHachToanVal makes Equals throw before any name is
                // built.
                if (idx_5014.IndexOf("~" + periodInfor.menuID + "~") > 0)
                {
                    if (periodInfor.TieuMucHachToanVal.Equals("1"))
                        stUU_TIEN = "DT";
                    else if (periodInfor.TieuMucHachToanVal.Equals("2"))
                        stUU_TIEN = "KTN";
                    else if (periodInfor.TieuMucHachToanVal.Equals("3"))
                        stUU_TIEN = "CD";
                    else if (periodInfor.TieuMucHachToanVal.Equals("4"))
                        stUU_TIEN = "KDDT";
                    else if (periodInfor.TieuMucHachToanVal.Equals("5"))
                        stUU_TIEN = "KDKTN";
                    else if (periodInfor.TieuMucHachToanVal.Equals("6"))
                        stUU_TIEN = "KDCD";
                }

                // The top-level split. "C" builds names that start directly with dataFile. Every
                // other value, "B" included, builds names that start with "bs", then SoLan, then
                // an underscore.
                if (periodInfor.LoaiToKhai.Equals("C"))
                {
                    // For KieuKy "M", most layouts end with Thang followed directly by Nam, as
                    // stored. With "03" and "2023" this gives "032023".
                    if (periodInfor.KieuKy == "M")
                    {
                        // Menus in idx_5014 carry the optional DonViTinhMa and then stUU_TIEN.
                        // With DonViTinhMa empty, stUU_TIEN "DT" and version "210", the name ends
                        // in "_DT_032023_210.xml".
                        if (idx_5014.IndexOf("~" + periodInfor.menuID + "~") > 0)
                        {
                            fileName = sFolder + dataFile + (!string.IsNullOrEmpty(periodInfor.DonViTinhMa) ? "_" + periodInfor.DonViTinhMa : "") + "_" + stUU_TIEN + "_" + periodInfor.Thang + periodInfor.Nam + "_" + versionXML + ".xml";
                        }
                        else if (periodInfor.menuID == "A4")
                        {
                            // A4 writes a month range from TuThang and DenThang with slashes
                            // removed: "01/2023" and "03/2023" give "_012023_032023". The
                            // MaHSDuAnDT segment is added only when it is non-empty.
                            if (periodInfor.MaHSDuAnDT.Equals(""))
                            {
                                // GetNameNopTheoTinhCQT is called twice in this expression, once
                                // for the emptiness test and once for the value. It must return
                                // the same text both times for the segment to be consistent.
                                fileName = sFolder + dataFile + (!string.IsNullOrEmpty(GetNameNopTheoTinhCQT()) ? "_" + GetNameNopTheoTinhCQT() : "") + "_" + periodInfor.TuThang.Replace("/", "") + "_" + periodInfor.DenThang.Replace("/", "") + "_" + versionXML + ".xml";
                            }
                            else
                            {
                                fileName = sFolder + dataFile + (!string.IsNullOrEmpty(GetNameNopTheoTinhCQT()) ? "_" + GetNameNopTheoTinhCQT() : "") + "_" + periodInfor.MaHSDuAnDT + "_" + periodInfor.TuThang.Replace("/", "") + "_" + periodInfor.DenThang.Replace("/", "") + "_" + versionXML + ".xml";
                            }
                        }
                        else if (periodInfor.menuID == "99" || periodInfor.menuID == "H6")
                        {
                            // Menus 99 and H6 add two optional segments, from
                            // GetNameNopTheoTinhCQT and from GetNameTheoKieuKyHoanThue with
                            // KieuKyHoanThue. Each is inserted with a leading underscore only when
                            // it is non-empty.
                            if (periodInfor.MaHSDuAnDT.Equals(""))
                            {
                                // TuThang follows the optional segments with no separator and is
                                // left-padded to six characters. For example, "3/2023" becomes
                                // "32023" after Replace and "032023" after PadLeft.
                                fileName = sFolder + dataFile + (!string.IsNullOrEmpty(GetNameNopTheoTinhCQT()) ? "_" + GetNameNopTheoTinhCQT() : "") + (!string.IsNullOrEmpty(GetNameTheoKieuKyHoanThue(periodInfor.KieuKyHoanThue)) ? "_" + GetNameTheoKieuKyHoanThue(periodInfor.KieuKyHoanThue) : "") + periodInfor.TuThang.Replace("/", "").PadLeft(6, '0') + "_" + periodInfor.DenThang.Replace("/", "").PadLeft(6, '0') + "_" + versionXML + ".xml";
                            }
                            else
                            {
                                // When MaHSDuAnDT is present, it sits between the two optional
                                // segments. Here the month strings are only stripped of slashes
                                // and are not padded.
                                fileName = sFolder + dataFile + (!string.IsNullOrEmpty(GetNameNopTheoTinhCQT()) ? "_" + GetNameNopTheoTinhCQT() : "") + "_" + periodInfor.MaHSDuAnDT + (!string.IsNullOrEmpty(GetNameTheoKieuKyHoanThue(periodInfor.KieuKyHoanThue)) ? "_" + GetNameTheoKieuKyHoanThue(periodInfor.KieuKyHoanThue) : "") + periodInfor.TuThang.Replace("/", "") + "_" + periodInfor.DenThang.Replace("/", "") + "_" + versionXML + ".xml";
                            }
                        }
                        else if (periodInfor.menuID == "01" || periodInfor.menuID == "I5")
                        {
                            // Menus 01 and I5 add TieuMucHachToanVal as a segment only when Nam
                            // converts to 2021 or later. ConvertToInt receives 0 as its fallback
                            // argument, and any result below 2021 selects the shorter layout
                            // without that segment.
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
                            // D1 always writes TieuMucHachToanVal, whatever the year, after the
                            // optional GetNameNopTheoTinhCQT segment.
                            fileName = sFolder + dataFile + (!string.IsNullOrEmpty(GetNameNopTheoTinhCQT()) ? "_" + GetNameNopTheoTinhCQT() : "") + "_" + periodInfor.TieuMucHachToanVal + "_" + periodInfor.Thang + periodInfor.Nam + "_" + versionXML + ".xml";
                        }
                        else if (periodInfor.menuID == "02" || periodInfor.menuID == "D2")
                        {
                            // For 02 and D2 from 2021 onward, the MaHSDuAnDT segment is always
                            // written, so an empty value leaves two adjacent underscores. Earlier
                            // years drop both that segment and the optional one.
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
                            // Menus 71 and D4 add ThuHo only when the year is 2021 or later and
                            // ThuHo is non-empty. Otherwise the name has the optional segment
                            // followed by month and year. A null ThuHo makes Equals throw.
                            if (ConvertHelpers.ConvertToInt(periodInfor.Nam, 0) >= 2021 && !periodInfor.ThuHo.Equals(""))
                            {
                                fileName = sFolder + dataFile + (!string.IsNullOrEmpty(GetNameNopTheoTinhCQT()) ? "_" + GetNameNopTheoTinhCQT() : "") + "_" + periodInfor.ThuHo + "_" + periodInfor.Thang + periodInfor.Nam + "_" + versionXML + ".xml";
                            }
                            else
                            {
                                fileName = sFolder + dataFile + (!string.IsNullOrEmpty(GetNameNopTheoTinhCQT()) ? "_" + GetNameNopTheoTinhCQT() : "") + "_" + periodInfor.Thang + periodInfor.Nam + "_" + versionXML + ".xml";
                            }
                        }
                        else if (periodInfor.menuID == "M4" || periodInfor.menuID == "G3")
                        {
                            // M4 and G3 place "_L" plus LanXuatBan right after dataFile, ahead of
                            // the optional segment. LanXuatBan "2" gives "_L2".
                            fileName = sFolder + dataFile + "_L" + periodInfor.LanXuatBan + (!string.IsNullOrEmpty(GetNameNopTheoTinhCQT()) ? "_" + GetNameNopTheoTinhCQT() : "") + "_" + periodInfor.Thang + periodInfor.Nam + "_" + versionXML + ".xml";
                        }
                        else
                        {
                            // The default monthly layout: dataFile, the optional segment, then
                            // month and year.
                            fileName = sFolder + dataFile + (!string.IsNullOrEmpty(GetNameNopTheoTinhCQT()) ? "_" + GetNameNopTheoTinhCQT() : "") + "_" + periodInfor.Thang + periodInfor.Nam + "_" + versionXML + ".xml";
                        }
                    }
                    else if (periodInfor.KieuKy == "Q")
                    {
                        // For KieuKy "Q", Quy and Nam are joined as strings and left-padded to six
                        // characters. Quy "1" with Nam "2023" gives "12023", then "012023", so the
                        // tag reads "_Q012023". The range layouts below apply only when
                        // isNullString rejects neither TuThang nor DenThang; otherwise the menu
                        // chain further down is used.
                        if (!HTKKFormater.isNullString(periodInfor.TuThang) && !HTKKFormater.isNullString(periodInfor.DenThang))
                        {
                            // Menu 42 and idx_5014 members get stUU_TIEN, the padded quarter and
                            // the month range. They get neither DonViTinhMa nor the optional
                            // segment.
                            if (periodInfor.menuID.Equals("42") || idx_5014.IndexOf("~" + periodInfor.menuID + "~") > 0)
                            {
                                fileName = sFolder + dataFile + "_" + stUU_TIEN + "_Q" + (periodInfor.Quy + periodInfor.Nam).PadLeft(6, '0') + "_" + periodInfor.TuThang.Replace("/", "") + "_" + periodInfor.DenThang.Replace("/", "") + "_" + versionXML + ".xml";
                            }
                            else if (periodInfor.menuID.Equals("A4"))
                            {
                                // In place of the quarter number, A4 writes the literal "_Q0" and
                                // "_0" before the slash-stripped months. TuThang "01/2023" and
                                // DenThang "03/2023" give "_Q0012023_0032023". MaHSDuAnDT is
                                // inserted only when it is non-empty.
                                if (periodInfor.MaHSDuAnDT.Equals(""))
                                {
                                    fileName = sFolder + dataFile + (!string.IsNullOrEmpty(GetNameNopTheoTinhCQT()) ? "_" + GetNameNopTheoTinhCQT() : "") + "_Q0" + periodInfor.TuThang.Replace("/", "") + "_0" + periodInfor.DenThang.Replace("/", "") + "_" + versionXML + ".xml";
                                }
                                else
                                {
                                    fileName = sFolder + dataFile + (!string.IsNullOrEmpty(GetNameNopTheoTinhCQT()) ? "_" + GetNameNopTheoTinhCQT() : "") + "_" + periodInfor.MaHSDuAnDT + "_Q0" + periodInfor.TuThang.Replace("/", "") + "_0" + periodInfor.DenThang.Replace("/", "") + "_" + versionXML + ".xml";
                                }
                            }
                            else if (periodInfor.menuID.Equals("99") || periodInfor.menuID.Equals("H6"))
                            {
                                // Menus 99 and H6 repeat the monthly layout exactly, including the
                                // six-character padding of both month strings.
                                if (periodInfor.MaHSDuAnDT.Equals(""))
                                {
                                    fileName = sFolder + dataFile + (!string.IsNullOrEmpty(GetNameNopTheoTinhCQT()) ? "_" + GetNameNopTheoTinhCQT() : "") + (!string.IsNullOrEmpty(GetNameTheoKieuKyHoanThue(periodInfor.KieuKyHoanThue)) ? "_" + GetNameTheoKieuKyHoanThue(periodInfor.KieuKyHoanThue) : "") + periodInfor.TuThang.Replace("/", "").PadLeft(6, '0') + "_" + periodInfor.DenThang.Replace("/", "").PadLeft(6, '0') + "_" + versionXML + ".xml";
                                }
                                else
                                {
                                    fileName = sFolder + dataFile + (!string.IsNullOrEmpty(GetNameNopTheoTinhCQT()) ? "_" + GetNameNopTheoTinhCQT() : "") + "_" + periodInfor.MaHSDuAnDT + (!string.IsNullOrEmpty(GetNameTheoKieuKyHoanThue(periodInfor.KieuKyHoanThue)) ? "_" + GetNameTheoKieuKyHoanThue(periodInfor.KieuKyHoanThue) : "") + periodInfor.TuThang.Replace("/", "").PadLeft(6, '0') + "_" + periodInfor.DenThang.Replace("/", "").PadLeft(6, '0') + "_" + versionXML + ".xml";
                                }
                            }
                            else
                            {
                                // Other menus that have a month range get the optional segment,
                                // the padded quarter and the slash-stripped range.
                                fileName = sFolder + dataFile + (!string.IsNullOrEmpty(GetNameNopTheoTinhCQT()) ? "_" + GetNameNopTheoTinhCQT() : "") + "_Q" + (periodInfor.Quy + periodInfor.Nam).PadLeft(6, '0') + "_" + periodInfor.TuThang.Replace("/", "") + "_" + periodInfor.DenThang.Replace("/", "") + "_" + versionXML + ".xml";
                            }
                        }
                        else if (idx_5014.IndexOf("~" + periodInfor.menuID + "~") > 0)
                        {
                            // Without a month range, idx_5014 members fall back to stUU_TIEN and
                            // the padded quarter alone.
                            fileName = sFolder + dataFile + "_" + stUU_TIEN + "_Q" + (periodInfor.Quy + periodInfor.Nam).PadLeft(6, '0') + "_" + versionXML + ".xml";
                        }
                        else if ("A1,H1,A3,H3,A8,H8,A9,H9,B5".Contains(periodInfor.menuID))
                        {
                            // The test above uses String.Contains on comma-joined text, so it
                            // checks whether menuID occurs anywhere in that text rather than
                            // looking up separate items. These menus add the day dates TuNgay and
                            // DenNgay after the padded quarter.
                            fileName = sFolder + dataFile + "_Q" + (periodInfor.Quy + periodInfor.Nam).PadLeft(6, '0') + "_" + periodInfor.TuNgay.Replace("/", "") + "_" + periodInfor.DenNgay.Replace("/", "") + "_" + versionXML + ".xml";

                        }
                        else if (periodInfor.menuID.Equals("30"))
                        {
                            // Menu 30 has no quarter tag and uses only the slash-stripped day
                            // range: "01/01/2023" becomes "01012023".
                            fileName = sFolder + dataFile + "_" + periodInfor.TuNgay.Replace("/", "") + "_" + periodInfor.DenNgay.Replace("/", "") + "_" + versionXML + ".xml";
                        }
                        else if (periodInfor.menuID.Equals("01") || periodInfor.menuID.Equals("I5"))
                        {
                            // As in the monthly branch, 01 and I5 add TieuMucHachToanVal only for
                            // years from 2021 onward, here ahead of the padded quarter.
                            if (ConvertHelpers.ConvertToInt(periodInfor.Nam, 0) >= 2021)
                            {
                                fileName = sFolder + dataFile + "_" + periodInfor.TieuMucHachToanVal + "_Q" + (periodInfor.Quy + periodInfor.Nam).PadLeft(6, '0') + "_" + versionXML + ".xml";
                            }
                            else
                            {
                                fileName = sFolder + dataFile + "_Q" + (periodInfor.Quy + periodInfor.Nam).PadLeft(6, '0') + "_" + versionXML + ".xml";
                            }
                        }
                        else if (periodInfor.menuID.Equals("D1"))
                        {
                            // D1 always writes TieuMucHachToanVal between the optional segment and
                            // the quarter tag.
                            fileName = sFolder + dataFile + (!string.IsNullOrEmpty(GetNameNopTheoTinhCQT()) ? "_" + GetNameNopTheoTinhCQT() : "") + "_" + periodInfor.TieuMucHachToanVal + "_Q" + (periodInfor.Quy + periodInfor.Nam).PadLeft(6, '0') + "_" + versionXML + ".xml";
                        }
                        else if (periodInfor.menuID.Equals("02") || periodInfor.menuID.Equals("D2"))
                        {
                            // From 2021 onward, 02 and D2 always write MaHSDuAnDT, even when it is
                            // empty. Earlier years keep only the quarter tag.
                            if (ConvertHelpers.ConvertToInt(periodInfor.Nam, 0) >= 2021)
                            {
                                fileName = sFolder + dataFile + (!string.IsNullOrEmpty(GetNameNopTheoTinhCQT()) ? "_" + GetNameNopTheoTinhCQT() : "") + "_" + periodInfor.MaHSDuAnDT + "_Q" + (periodInfor.Quy + periodInfor.Nam).PadLeft(6, '0') + "_" + versionXML + ".xml";
                            }
                            else
                            {
                                fileName = sFolder + dataFile + "_Q" + (periodInfor.Quy + periodInfor.Nam).PadLeft(6, '0') + "_" + versionXML + ".xml";
                            }
                        }
                        else if (periodInfor.menuID.Equals("71") || periodInfor.menuID.Equals("D4"))
                        {
                            // The ThuHo segment appears only when the year is 2021 or later and
                            // ThuHo is non-empty; in every case the optional segment stays.
                            if (ConvertHelpers.ConvertToInt(periodInfor.Nam, 0) >= 2021 && !periodInfor.ThuHo.Equals(""))
                            {
                                fileName = sFolder + dataFile + (!string.IsNullOrEmpty(GetNameNopTheoTinhCQT()) ? "_" + GetNameNopTheoTinhCQT() : "") + "_" + periodInfor.ThuHo + "_Q" + (periodInfor.Quy + periodInfor.Nam).PadLeft(6, '0') + "_" + versionXML + ".xml";
                            }
                            else
                            {
                                fileName = sFolder + dataFile + (!string.IsNullOrEmpty(GetNameNopTheoTinhCQT()) ? "_" + GetNameNopTheoTinhCQT() : "") + "_Q" + (periodInfor.Quy + periodInfor.Nam).PadLeft(6, '0') + "_" + versionXML + ".xml";
                            }
                        }
                        else if (periodInfor.menuID.Equals("M4"))
                        {
                            // In this branch only M4 gets the "_L" plus LanXuatBan layout. G3
                            // reaches the default quarterly layout.
                            fileName = sFolder + dataFile + "_L" + periodInfor.LanXuatBan + (!string.IsNullOrEmpty(GetNameNopTheoTinhCQT()) ? "_" + GetNameNopTheoTinhCQT() : "") + "_Q" + (periodInfor.Quy + periodInfor.Nam).PadLeft(6, '0') + "_" + versionXML + ".xml";
                        }
                        else
                        {
                            // The default quarterly layout: the optional segment and the padded
                            // quarter.
                            fileName = sFolder + dataFile + (!string.IsNullOrEmpty(GetNameNopTheoTinhCQT()) ? "_" + GetNameNopTheoTinhCQT() : "") + "_Q" + (periodInfor.Quy + periodInfor.Nam).PadLeft(6, '0') + "_" + versionXML + ".xml";
                        }
                    }
                    else if (periodInfor.KieuKy == "Y")
                    {
                        // For KieuKy "Y", Nam is written as stored, without padding. The first
                        // rule covers any menu except 42, 44 and idx_5014 members: a non-empty
                        // month range gives the year plus the range. Since those menus are
                        // excluded here, they reach the next rule whether or not a range exists.
                        if (!HTKKFormater.isNullString(periodInfor.TuThang) && !HTKKFormater.isNullString(periodInfor.DenThang) && !periodInfor.menuID.Equals("42") && !periodInfor.menuID.Equals("44") && idx_5014.IndexOf("~" + periodInfor.menuID + "~") <= 0)
                        {
                            fileName = sFolder + dataFile + (!string.IsNullOrEmpty(GetNameNopTheoTinhCQT()) ? "_" + GetNameNopTheoTinhCQT() : "") + "_" + periodInfor.Nam + "_" + periodInfor.TuThang.Replace("/", "") + "_" + periodInfor.DenThang.Replace("/", "") + "_" + versionXML + ".xml";
                        }
                        else if (periodInfor.menuID.Equals("93") || periodInfor.menuID.Equals("89") || periodInfor.menuID.Equals("44") || periodInfor.menuID.Equals("42") || idx_5014.IndexOf("~" + periodInfor.menuID + "~") > 0)
                        {
                            // 93, 89, 44, 42 and idx_5014 members always write stUU_TIEN and the
                            // month range. This rule also runs when the previous range test
                            // failed, so a null TuThang or DenThang makes Replace throw into the
                            // catch.
                            fileName = sFolder + dataFile + (!string.IsNullOrEmpty(periodInfor.DonViTinhMa) ? "_" + periodInfor.DonViTinhMa : "") + "_" + stUU_TIEN + "_" + periodInfor.Nam + "_" + periodInfor.TuThang.Replace("/", "") + "_" + periodInfor.DenThang.Replace("/", "") + "_" + versionXML + ".xml";
                        }
                        else if (periodInfor.menuID.Equals("95"))
                        {
                            // Menu 95 writes "_L" plus SoLan, not LanXuatBan, before the year.
                            fileName = sFolder + dataFile + "_L" + periodInfor.SoLan + "_" + periodInfor.Nam + "_" + versionXML + ".xml";
                        }
                        else if ("78,58".Contains(periodInfor.menuID))
                        {
                            // This is a substring test on "78,58". These menus append DonViTinhMa
                            // after the day range without checking it, so an empty value still
                            // leaves its underscore before the version.
                            fileName = sFolder + dataFile + "_" + periodInfor.Nam + "_" + periodInfor.TuNgay.Replace("/", "") + "_" + periodInfor.DenNgay.Replace("/", "") + "_" + periodInfor.DonViTinhMa + "_" + versionXML + ".xml";
                        }
                        else if ("A2,A5,A6,A7,B3,B4".Contains(periodInfor.menuID))
                        {
                            // Each menu in this comma-joined list, matched by substring, gets the
                            // year followed by the slash-stripped day range.
                            fileName = sFolder + dataFile + "_" + periodInfor.Nam + "_" + periodInfor.TuNgay.Replace("/", "") + "_" + periodInfor.DenNgay.Replace("/", "") + "_" + versionXML + ".xml";
                        }
                        else if ("C1,C2,C3,C4,C5".Contains(periodInfor.menuID))
                        {
                            // Same layout as the previous group: year, TuNgay and DenNgay.
                            fileName = sFolder + dataFile + "_" + periodInfor.Nam + "_" + periodInfor.TuNgay.Replace("/", "") + "_" + periodInfor.DenNgay.Replace("/", "") + "_" + versionXML + ".xml";
                        }
                        else if (periodInfor.menuID.Equals("K8") || periodInfor.menuID.Equals("03") || periodInfor.menuID.Equals("83") || periodInfor.menuID.Equals("N8") || idx_884.IndexOf("~" + periodInfor.menuID + "~") >= 0)
                        {
                            // Listed menus and the idx_884 code share the year-plus-day-range
                            // layout. idx_884 is tested with >= 0, so its single code matches at
                            // position zero.
                            fileName = sFolder + dataFile + "_" + periodInfor.Nam + "_" + periodInfor.TuNgay.Replace("/", "") + "_" + periodInfor.DenNgay.Replace("/", "") + "_" + versionXML + ".xml";
                        }
                        else if (periodInfor.menuID.Equals("E8"))
                        {
                            // E8 puts TieuMucHachToanVal ahead of the year and the day range,
                            // whatever the year.
                            fileName = sFolder + dataFile + "_" + periodInfor.TieuMucHachToanVal + "_" + periodInfor.Nam + "_" + periodInfor.TuNgay.Replace("/", "") + "_" + periodInfor.DenNgay.Replace("/", "") + "_" + versionXML + ".xml";
                        }
                        else if ("53,54".Contains(periodInfor.menuID))
                        {
                            // A substring test on "53,54", with the same year-plus-day-range
                            // layout.
                            fileName = sFolder + dataFile + "_" + periodInfor.Nam + "_" + periodInfor.TuNgay.Replace("/", "") + "_" + periodInfor.DenNgay.Replace("/", "") + "_" + versionXML + ".xml";
                        }
                        else if (periodInfor.menuID.Equals("63"))
                        {
                            // Menu 63 builds the name in steps: the year first, then an optional
                            // "_CSM_" part, then the version and extension.
                            fileName = sFolder + dataFile + "_" + periodInfor.Nam;
                            bool CSMT = false;
                            string NgayTL = "";
                            // dicVar is read only when it holds at least one entry. In that case
                            // both "CoSoMoiThanhLap" and "NgayThanhLap" are looked up by key, and
                            // the second value is cast to string.
                            if (periodInfor.dicVar.Count > 0)
                            {
                                // Convert.ToBoolean accepts a bool or a "True"/"False" string. A
                                // value of another form makes it throw, which ends in the catch.
                                CSMT = Convert.ToBoolean(periodInfor.dicVar["CoSoMoiThanhLap"]);
                                NgayTL = (string)periodInfor.dicVar["NgayThanhLap"];
                                // With the flag true and NgayThanhLap "15/03/2023", the name gains
                                // "_CSM_15032023". With the flag false, nothing is added.
                                if (CSMT)
                                    fileName = fileName + "_CSM_" + NgayTL.Replace("/", "");
                            }
                            // The version goes last so that it follows the optional "_CSM_" part
                            // in both cases.
                            fileName = fileName + "_" + versionXML + ".xml";
                        }
                        else if (periodInfor.menuID.Equals("L1"))
                        {
                            // L1 follows the same steps as menu 63, but adds the optional
                            // GetNameNopTheoTinhCQT segment between dataFile and the year.
                            fileName = sFolder + dataFile + (!string.IsNullOrEmpty(GetNameNopTheoTinhCQT()) ? "_" + GetNameNopTheoTinhCQT() : "") + "_" + periodInfor.Nam;
                            bool CSMT = false;
                            string NgayTL = "";
                            if (periodInfor.dicVar.Count > 0)
                            {
                                // As for menu 63, a non-boolean flag or a non-string date makes
                                // the conversion or the cast throw.
                                CSMT = Convert.ToBoolean(periodInfor.dicVar["CoSoMoiThanhLap"]);
                                NgayTL = (string)periodInfor.dicVar["NgayThanhLap"];
                                if (CSMT)
                                    fileName = fileName + "_CSM_" + NgayTL.Replace("/", "");
                            }
                            // The version and ".xml" are appended after any "_CSM_" part.
                            fileName = fileName + "_" + versionXML + ".xml";
                        }
                        else if (periodInfor.menuID.Equals("I2") || periodInfor.menuID.Equals("L9") || periodInfor.menuID.Equals("I1"))
                        {
                            // I2, L9 and I1 put "_L" plus LanXuatBan right after dataFile, ahead
                            // of the optional segment and the year.
                            fileName = sFolder + dataFile + "_L" + periodInfor.LanXuatBan + (!string.IsNullOrEmpty(GetNameNopTheoTinhCQT()) ? "_" + GetNameNopTheoTinhCQT() : "") + "_" + periodInfor.Nam + "_" + versionXML + ".xml";
                        }
                        else
                        {
                            // The default yearly layout: the optional segment, then the year.
                            fileName = sFolder + dataFile + (!string.IsNullOrEmpty(GetNameNopTheoTinhCQT()) ? "_" + GetNameNopTheoTinhCQT() : "") + "_" + periodInfor.Nam + "_" + versionXML + ".xml";
                        }
                    }
                    else if (periodInfor.KieuKy == "D")
                    {
                        // For KieuKy "D", the date is Ngay, Thang and Nam joined with no
                        // separators: "05", "03", "2023" give "05032023". The name uses a
                        // three-way choice. With LanXuatBan, TieuMucHachToanVal and stUU_TIEN all
                        // present, it gets the full layout with "_L". With LanXuatBan missing and
                        // the other two present, it drops "_L" and the optional segment. Any other
                        // combination goes to the menu chain.
                        if (!HTKKFormater.isNullString(periodInfor.LanXuatBan) && !HTKKFormater.isNullString(periodInfor.TieuMucHachToanVal) && !HTKKFormater.isNullString(stUU_TIEN))
                            fileName = sFolder + dataFile + (!string.IsNullOrEmpty(periodInfor.DonViTinhMa) ? "_" + periodInfor.DonViTinhMa : "") + (!string.IsNullOrEmpty(GetNameNopTheoTinhCQT()) ? "_" + GetNameNopTheoTinhCQT() : "") + "_" + stUU_TIEN + "_L" + periodInfor.LanXuatBan + "_" + periodInfor.Ngay + periodInfor.Thang + periodInfor.Nam + "_" + versionXML + ".xml";
                        else
                        {
                            // This layout keeps DonViTinhMa and stUU_TIEN but leaves out the
                            // GetNameNopTheoTinhCQT segment.
                            if (HTKKFormater.isNullString(periodInfor.LanXuatBan) && !HTKKFormater.isNullString(periodInfor.TieuMucHachToanVal) && !HTKKFormater.isNullString(stUU_TIEN))
                                fileName = sFolder + dataFile + (!string.IsNullOrEmpty(periodInfor.DonViTinhMa) ? "_" + periodInfor.DonViTinhMa : "") + "_" + stUU_TIEN + "_" + periodInfor.Ngay + periodInfor.Thang + periodInfor.Nam + "_" + versionXML + ".xml";
                            else
                            {
                                // Menu 09 keeps only dataFile and the version, with no date. Menus
                                // 47 and K7 add "CTDC" after the date when the CTDC flag is true,
                                // and "LNDC" otherwise.
                                if (periodInfor.menuID.Equals("09"))
                                    fileName = sFolder + dataFile + "_" + versionXML + ".xml";
                                else if (periodInfor.menuID.Equals("47") || periodInfor.menuID.Equals("K7"))
                                    fileName = sFolder + dataFile + "_" + periodInfor.Ngay + periodInfor.Thang + periodInfor.Nam + "_" + (periodInfor.CTDC == true ? "CTDC" : "LNDC") + "_" + versionXML + ".xml";
                                else if (periodInfor.menuID.Equals("71") || periodInfor.menuID.Equals("D4"))
                                {
                                    // For 71 and D4, ThuHo appears only for years from 2021 onward
                                    // with a non-empty value. The remaining menus in this chain
                                    // use the optional segment and the date, with T6 adding "_CN"
                                    // plus TieuMucHachToanVal and G3 adding "_L" plus LanXuatBan.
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
                                    fileName = sFolder + dataFile + (!string.IsNullOrEmpty(GetNameNopTheoTinhCQT()) ? "_" + GetNameNopTheoTinhCQT() : "") + "_" + periodInfor.Ngay + periodInfor.Thang + periodInfor.Nam + "_" + versionXML + ".xml";
                                else if (periodInfor.menuID.Equals("T6"))
                                    fileName = sFolder + dataFile + (!string.IsNullOrEmpty(GetNameNopTheoTinhCQT()) ? "_" + GetNameNopTheoTinhCQT() : "") + "_CN" + periodInfor.TieuMucHachToanVal + "_" + periodInfor.Ngay + periodInfor.Thang + periodInfor.Nam + "_" + versionXML + ".xml";
                                else if (periodInfor.menuID.Equals("G3"))
                                    fileName = sFolder + dataFile + (!string.IsNullOrEmpty(GetNameNopTheoTinhCQT()) ? "_" + GetNameNopTheoTinhCQT() : "") + "_L" + periodInfor.LanXuatBan + "_" + periodInfor.Ngay + periodInfor.Thang + periodInfor.Nam + "_" + versionXML + ".xml";
                                else
                                    fileName = sFolder + dataFile + (!string.IsNullOrEmpty(GetNameNopTheoTinhCQT()) ? "_" + GetNameNopTheoTinhCQT() : "") + "_" + periodInfor.Ngay + periodInfor.Thang + periodInfor.Nam + "_" + versionXML + ".xml";

                            }
                        }
                    }
                    else if (periodInfor.KieuKy == "D_D")
                    {
                        // For KieuKy "D_D", every menu uses the slash-stripped TuNgay and DenNgay
                        // after the optional segment.
                        fileName = sFolder + dataFile + (!string.IsNullOrEmpty(GetNameNopTheoTinhCQT()) ? "_" + GetNameNopTheoTinhCQT() : "") + "_" + periodInfor.TuNgay.Replace("/", "") + "_" + periodInfor.DenNgay.Replace("/", "") + "_" + versionXML + ".xml";

                    }
                    else if (periodInfor.KieuKy == "K")
                    {
                        // KieuKy "K" uses the same six-character padding of Quy plus Nam as
                        // quarters, under the tag "_K". Quy "2" with Nam "2023" gives "_K022023".
                        fileName = sFolder + dataFile + (!string.IsNullOrEmpty(GetNameNopTheoTinhCQT()) ? "_" + GetNameNopTheoTinhCQT() : "") + "_K" + (periodInfor.Quy + periodInfor.Nam).PadLeft(6, '0') + "_" + versionXML + ".xml";
                    }
                    else
                    {
                        // For an unrecognised KieuKy, only folder plus dataFile is returned, with
                        // neither version nor ".xml".
                        fileName = sFolder + dataFile;
                    }
                }
                else
                {
                    // Declarations other than "C" start each name with "bs", SoLan and an
                    // underscore before dataFile. SoLan "2" with dataFile "TK" gives "bs2_TK". In
                    // the monthly layouts the remaining segments follow the "C" rules, menu for
                    // menu.
                    if (periodInfor.KieuKy == "M")
                    {
                        if (idx_5014.IndexOf("~" + periodInfor.menuID + "~") > 0)
                        {
                            // Menus in idx_5014 keep the optional DonViTinhMa and stUU_TIEN after
                            // the prefixed dataFile.
                            fileName = sFolder + "bs" + periodInfor.SoLan + "_" + dataFile + (!string.IsNullOrEmpty(periodInfor.DonViTinhMa) ? "_" + periodInfor.DonViTinhMa : "") + "_" + stUU_TIEN + "_" + periodInfor.Thang + periodInfor.Nam + "_" + versionXML + ".xml";
                        }
                        else if (periodInfor.menuID.Equals("01") || periodInfor.menuID.Equals("I5"))
                        {
                            // From 2021 onward, 01 and I5 add TieuMucHachToanVal; before that,
                            // only month and year follow dataFile.
                            if (ConvertHelpers.ConvertToInt(periodInfor.Nam, 0) >= 2021)
                            {
                                fileName = sFolder + "bs" + periodInfor.SoLan + "_" + dataFile + "_" + periodInfor.TieuMucHachToanVal + "_" + periodInfor.Thang + periodInfor.Nam + "_" + versionXML + ".xml";
                            }
                            else
                            {
                                fileName = sFolder + "bs" + periodInfor.SoLan + "_" + dataFile + "_" + periodInfor.Thang + periodInfor.Nam + "_" + versionXML + ".xml";
                            }
                        }
                        else if (periodInfor.menuID.Equals("D1"))
                        {
                            // D1 always writes TieuMucHachToanVal, as in the "C" branch.
                            fileName = sFolder + "bs" + periodInfor.SoLan + "_" + dataFile + (!string.IsNullOrEmpty(GetNameNopTheoTinhCQT()) ? "_" + GetNameNopTheoTinhCQT() : "") + "_" + periodInfor.TieuMucHachToanVal + "_" + periodInfor.Thang + periodInfor.Nam + "_" + versionXML + ".xml";

                        }
                        else if (periodInfor.menuID.Equals("02") || periodInfor.menuID.Equals("D2"))
                        {
                            // From 2021 onward, 02 and D2 write MaHSDuAnDT even when it is empty;
                            // earlier years drop it.
                            if (ConvertHelpers.ConvertToInt(periodInfor.Nam, 0) >= 2021)
                            {
                                fileName = sFolder + "bs" + periodInfor.SoLan + "_" + dataFile + (!string.IsNullOrEmpty(GetNameNopTheoTinhCQT()) ? "_" + GetNameNopTheoTinhCQT() : "") + "_" + periodInfor.MaHSDuAnDT + "_" + periodInfor.Thang + periodInfor.Nam + "_" + versionXML + ".xml";
                            }
                            else
                            {
                                fileName = sFolder + "bs" + periodInfor.SoLan + "_" + dataFile + "_" + periodInfor.Thang + periodInfor.Nam + "_" + versionXML + ".xml";
                            }

                        }
                        else if (periodInfor.menuID.Equals("71") || periodInfor.menuID.Equals("D4"))
                        {
                            // For 71 and D4, ThuHo appears only when the year is 2021 or later and
                            // ThuHo is non-empty.
                            if (ConvertHelpers.ConvertToInt(periodInfor.Nam, 0) >= 2021 && !periodInfor.ThuHo.Equals(""))
                            {
                                fileName = sFolder + "bs" + periodInfor.SoLan + "_" + dataFile + (!string.IsNullOrEmpty(GetNameNopTheoTinhCQT()) ? "_" + GetNameNopTheoTinhCQT() : "") + "_" + periodInfor.ThuHo + "_" + periodInfor.Thang + periodInfor.Nam + "_" + versionXML + ".xml";
                            }
                            else
                            {
                                fileName = sFolder + "bs" + periodInfor.SoLan + "_" + dataFile + (!string.IsNullOrEmpty(GetNameNopTheoTinhCQT()) ? "_" + GetNameNopTheoTinhCQT() : "") + "_" + periodInfor.Thang + periodInfor.Nam + "_" + versionXML + ".xml";
                            }
                        }
                        else
                        {
                            // The default monthly layout under the "bs" prefix.
                            fileName = sFolder + "bs" + periodInfor.SoLan + "_" + dataFile + (!string.IsNullOrEmpty(GetNameNopTheoTinhCQT()) ? "_" + GetNameNopTheoTinhCQT() : "") + "_" + periodInfor.Thang + periodInfor.Nam + "_" + versionXML + ".xml";
                        }
                    }
                    else if (periodInfor.KieuKy == "Q")
                    {
                        // In this branch the quarter is written as the literal "_Q0" followed by
                        // Quy and Nam, with no padding: Quy "3" with Nam "2023" gives "_Q032023".
                        // The range layouts need both TuThang and DenThang.
                        if (!HTKKFormater.isNullString(periodInfor.TuThang) && !HTKKFormater.isNullString(periodInfor.DenThang))
                        {
                            if (periodInfor.menuID.Equals("42") || idx_5014.IndexOf("~" + periodInfor.menuID + "~") > 0)
                            {
                                // Menu 42 and idx_5014 members add stUU_TIEN ahead of the quarter
                                // and the month range.
                                fileName = sFolder + "bs" + periodInfor.SoLan + "_" + dataFile + "_" + stUU_TIEN + "_Q0" + periodInfor.Quy + periodInfor.Nam + "_" + periodInfor.TuThang.Replace("/", "") + "_" + periodInfor.DenThang.Replace("/", "") + "_" + versionXML + ".xml";
                            }
                            else
                            {
                                // Other menus with a range get the optional segment, the quarter
                                // and the slash-stripped range.
                                fileName = sFolder + "bs" + periodInfor.SoLan + "_" + dataFile + (!string.IsNullOrEmpty(GetNameNopTheoTinhCQT()) ? "_" + GetNameNopTheoTinhCQT() : "") + "_Q0" + periodInfor.Quy + periodInfor.Nam + "_" + periodInfor.TuThang.Replace("/", "") + "_" + periodInfor.DenThang.Replace("/", "") + "_" + versionXML + ".xml";
                            }
                        }
                        else if (idx_5014.IndexOf("~" + periodInfor.menuID + "~") > 0)
                        {
                            // Without a range, idx_5014 members keep stUU_TIEN and the quarter.
                            fileName = sFolder + "bs" + periodInfor.SoLan + "_" + dataFile + "_" + stUU_TIEN + "_Q0" + periodInfor.Quy + periodInfor.Nam + "_" + versionXML + ".xml";
                        }
                        else if (periodInfor.menuID.Equals("A1") || periodInfor.menuID.Equals("A3"))
                        {
                            fileName = sFolder + "bs" + periodInfor.SoLan + "_" + dataFile + "_Q0" + periodInfor.Quy + periodInfor.Nam + versionXML + ".xml";
                        }
                        else if (periodInfor.menuID.Equals("30"))
                        {
                            // Menu 30 uses only the slash-stripped day range, with no quarter tag.
                            fileName = sFolder + "bs" + periodInfor.SoLan + "_" + dataFile + "_" + periodInfor.TuNgay.Replace("/", "") + "_" + periodInfor.DenNgay.Replace("/", "") + "_" + versionXML + ".xml";
                        }
                        else if (periodInfor.menuID.Equals("01") || periodInfor.menuID.Equals("I5"))
                        {
                            // 01 and I5 follow the same year rule as in the other branches, ahead
                            // of the "_Q0" tag.
                            if (ConvertHelpers.ConvertToInt(periodInfor.Nam, 0) >= 2021)
                            {
                                fileName = sFolder + "bs" + periodInfor.SoLan + "_" + dataFile + "_" + periodInfor.TieuMucHachToanVal + "_Q0" + periodInfor.Quy + periodInfor.Nam + "_" + versionXML + ".xml";
                            }
                            else
                            {
                                fileName = sFolder + "bs" + periodInfor.SoLan + "_" + dataFile + "_Q0" + periodInfor.Quy + periodInfor.Nam + "_" + versionXML + ".xml";
                            }

                        }
                        else if (periodInfor.menuID.Equals("D1"))
                        {
                            // D1 always writes TieuMucHachToanVal before the quarter.
                            fileName = sFolder + "bs" + periodInfor.SoLan + "_" + dataFile + (!string.IsNullOrEmpty(GetNameNopTheoTinhCQT()) ? "_" + GetNameNopTheoTinhCQT() : "") + "_" + periodInfor.TieuMucHachToanVal + "_Q0" + periodInfor.Quy + periodInfor.Nam + "_" + versionXML + ".xml";
                        }
                        else if (periodInfor.menuID.Equals("02") || periodInfor.menuID.Equals("D2"))
                        {
                            // From 2021 onward, 02 and D2 write MaHSDuAnDT whether or not it is
                            // empty.
                            if (ConvertHelpers.ConvertToInt(periodInfor.Nam, 0) >= 2021)
                            {
                                fileName = sFolder + "bs" + periodInfor.SoLan + "_" + dataFile + (!string.IsNullOrEmpty(GetNameNopTheoTinhCQT()) ? "_" + GetNameNopTheoTinhCQT() : "") + "_" + periodInfor.MaHSDuAnDT + "_Q0" + periodInfor.Quy + periodInfor.Nam + "_" + versionXML + ".xml";
                            }
                            else
                            {
                                fileName = sFolder + "bs" + periodInfor.SoLan + "_" + dataFile + "_Q0" + periodInfor.Quy + periodInfor.Nam + "_" + versionXML + ".xml";
                            }
                        }
                        else if (periodInfor.menuID.Equals("71") || periodInfor.menuID.Equals("D4"))
                        {
                            // For 71 and D4, the ThuHo segment again needs a year from 2021 onward
                            // and a non-empty value.
                            if (ConvertHelpers.ConvertToInt(periodInfor.Nam, 0) >= 2021 && !periodInfor.ThuHo.Equals(""))
                            {
                                fileName = sFolder + "bs" + periodInfor.SoLan + "_" + dataFile + (!string.IsNullOrEmpty(GetNameNopTheoTinhCQT()) ? "_" + GetNameNopTheoTinhCQT() : "") + "_" + periodInfor.ThuHo + "_Q0" + periodInfor.Quy + periodInfor.Nam + "_" + versionXML + ".xml";
                            }
                            else
                            {
                                fileName = sFolder + "bs" + periodInfor.SoLan + "_" + dataFile + (!string.IsNullOrEmpty(GetNameNopTheoTinhCQT()) ? "_" + GetNameNopTheoTinhCQT() : "") + "_Q0" + periodInfor.Quy + periodInfor.Nam + "_" + versionXML + ".xml";
                            }
                        }
                        else
                        {
                            // The default quarterly layout under the "bs" prefix.
                            fileName = sFolder + "bs" + periodInfor.SoLan + "_" + dataFile + (!string.IsNullOrEmpty(GetNameNopTheoTinhCQT()) ? "_" + GetNameNopTheoTinhCQT() : "") + "_Q0" + periodInfor.Quy + periodInfor.Nam + "_" + versionXML + ".xml";
                        }
                    }
                    else if (periodInfor.KieuKy == "Y")
                    {
                        // As in the "C" branch, a month range serves every menu except 42, 44 and
                        // idx_5014 members, which reach the next rule whether or not a range
                        // exists.
                        if (!HTKKFormater.isNullString(periodInfor.TuThang) && !HTKKFormater.isNullString(periodInfor.DenThang) && !periodInfor.menuID.Equals("42") && !periodInfor.menuID.Equals("44") && idx_5014.IndexOf("~" + periodInfor.menuID + "~") <= 0)
                        {
                            fileName = sFolder + "bs" + periodInfor.SoLan + "_" + dataFile + (!string.IsNullOrEmpty(GetNameNopTheoTinhCQT()) ? "_" + GetNameNopTheoTinhCQT() : "") + "_" + periodInfor.Nam + "_" + periodInfor.TuThang.Replace("/", "") + "_" + periodInfor.DenThang.Replace("/", "") + "_" + versionXML + ".xml";
                        }
                        else if (periodInfor.menuID.Equals("93") || periodInfor.menuID.Equals("89") || periodInfor.menuID.Equals("44") || periodInfor.menuID.Equals("42") || idx_5014.IndexOf("~" + periodInfor.menuID + "~") > 0)
                        {
                            // These menus always write stUU_TIEN and the month range, so a null
                            // TuThang or DenThang makes Replace throw into the catch.
                            fileName = sFolder + "bs" + periodInfor.SoLan + "_" + dataFile + (!string.IsNullOrEmpty(periodInfor.DonViTinhMa) ? "_" + periodInfor.DonViTinhMa : "") + "_" + stUU_TIEN + "_" + periodInfor.Nam + "_" + periodInfor.TuThang.Replace("/", "") + "_" + periodInfor.DenThang.Replace("/", "") + "_" + versionXML + ".xml";
                        }
                        else if (periodInfor.menuID.Equals("95"))
                        {
                            // Menu 95 carries SoLan twice, once in the prefix and once in the "_L"
                            // tag: "bs2_TK_L2_2023".
                            fileName = sFolder + "bs" + periodInfor.SoLan + "_" + dataFile + "_L" + periodInfor.SoLan + "_" + periodInfor.Nam + "_" + versionXML + ".xml";
                        }
                        else if (periodInfor.menuID.Equals("78"))
                        {
                            // Only 78 is matched here, by exact Equals. Its DonViTinhMa is
                            // appended after the day range without a check.
                            fileName = sFolder + "bs" + periodInfor.SoLan + "_" + dataFile + "_" + periodInfor.Nam + "_" + periodInfor.TuNgay.Replace("/", "") + "_" + periodInfor.DenNgay.Replace("/", "") + "_" + periodInfor.DonViTinhMa + "_" + versionXML + ".xml";
                        }
                        else if (periodInfor.menuID.Equals("K8") || periodInfor.menuID.Equals("03") || periodInfor.menuID.Equals("83") || periodInfor.menuID.Equals("N8") || idx_884.IndexOf("~" + periodInfor.menuID + "~") >= 0)
                        {
                            // The listed menus and the idx_884 code use the year plus the day
                            // range.
                            fileName = sFolder + "bs" + periodInfor.SoLan + "_" + dataFile + "_" + periodInfor.Nam + "_" + periodInfor.TuNgay.Replace("/", "") + "_" + periodInfor.DenNgay.Replace("/", "") + "_" + versionXML + ".xml";
                        }
                        else if (periodInfor.menuID.Equals("E8"))
                        {
                            // E8 puts TieuMucHachToanVal ahead of the year and the day range.
                            fileName = sFolder + "bs" + periodInfor.SoLan + "_" + dataFile + "_" + periodInfor.TieuMucHachToanVal + "_" + periodInfor.Nam + "_" + periodInfor.TuNgay.Replace("/", "") + "_" + periodInfor.DenNgay.Replace("/", "") + "_" + versionXML + ".xml";
                        }
                        else if (periodInfor.menuID.Equals("53"))
                        {
                            // Only 53 takes this exact-match rule in this branch.
                            fileName = sFolder + "bs" + periodInfor.SoLan + "_" + dataFile + "_" + periodInfor.Nam + "_" + periodInfor.TuNgay.Replace("/", "") + "_" + periodInfor.DenNgay.Replace("/", "") + "_" + versionXML + ".xml";
                        }
                        else if (periodInfor.menuID.Equals("63"))
                        {
                            // Menu 63 again builds the name in steps, with the "bs" prefix at the
                            // start.
                            fileName = sFolder + "bs" + periodInfor.SoLan + "_" + dataFile + "_" + periodInfor.Nam;
                            bool CSMT = false;
                            string NgayTL = "";
                            // Entries are read only when dicVar has any. The flag must convert
                            // with Convert.ToBoolean, and the date must be a string for the cast.
                            if (periodInfor.dicVar.Count > 0)
                            {
                                CSMT = Convert.ToBoolean(periodInfor.dicVar["CoSoMoiThanhLap"]);
                                NgayTL = (string)periodInfor.dicVar["NgayThanhLap"];
                                if (CSMT)
                                    fileName = fileName + "_CSM_" + NgayTL.Replace("/", "");
                            }
                            // The version is appended after the optional "_CSM_" part.
                            fileName = fileName + "_" + versionXML + ".xml";
                        }
                        else if (periodInfor.menuID.Equals("L1"))
                        {
                            // L1 adds the optional GetNameNopTheoTinhCQT segment before the year,
                            // then follows the same steps as menu 63.
                            fileName = sFolder + "bs" + periodInfor.SoLan + "_" + dataFile + (!string.IsNullOrEmpty(GetNameNopTheoTinhCQT()) ? "_" + GetNameNopTheoTinhCQT() : "") + "_" + periodInfor.Nam;
                            bool CSMT = false;
                            string NgayTL = "";
                            if (periodInfor.dicVar.Count > 0)
                            {
                                CSMT = Convert.ToBoolean(periodInfor.dicVar["CoSoMoiThanhLap"]);
                                NgayTL = (string)periodInfor.dicVar["NgayThanhLap"];
                                if (CSMT)
                                    fileName = fileName + "_CSM_" + NgayTL.Replace("/", "");
                            }
                            // The version closes the name after any "_CSM_" part.
                            fileName = fileName + "_" + versionXML + ".xml";
                        }
                        else if (periodInfor.menuID.Equals("I1") || periodInfor.menuID.Equals("L9") || periodInfor.menuID.Equals("I2"))
                        {
                            // I1, L9 and I2 put "_L" plus LanXuatBan before the optional segment
                            // and the year.
                            fileName = sFolder + "bs" + periodInfor.SoLan + "_" + dataFile + "_L" + periodInfor.LanXuatBan + (!string.IsNullOrEmpty(GetNameNopTheoTinhCQT()) ? "_" + GetNameNopTheoTinhCQT() : "") + "_" + periodInfor.Nam + "_" + versionXML + ".xml";
                        }
                        else
                        {
                            // The default yearly layout under the "bs" prefix.
                            fileName = sFolder + "bs" + periodInfor.SoLan + "_" + dataFile + (!string.IsNullOrEmpty(GetNameNopTheoTinhCQT()) ? "_" + GetNameNopTheoTinhCQT() : "") + "_" + periodInfor.Nam + "_" + versionXML + ".xml";
                        }
                    }
                    else if (periodInfor.KieuKy == "D")
                    {
                        // G4, N5, H5 and O7 use the fixed prefix "bs_", without SoLan, followed
                        // only by the date and the version; every other daily rule is skipped.
                        if (periodInfor.menuID.Equals("G4") || periodInfor.menuID.Equals("N5") || periodInfor.menuID.Equals("H5") || periodInfor.menuID.Equals("O7"))
                        {
                            fileName = sFolder + "bs_" + dataFile + "_" + periodInfor.Ngay + periodInfor.Thang + periodInfor.Nam + "_" + versionXML + ".xml";
                        }
                        else
                        {
                            // The same three-way choice on LanXuatBan, TieuMucHachToanVal and
                            // stUU_TIEN as in the "C" daily branch, under the "bs" prefix.
                            if (!HTKKFormater.isNullString(periodInfor.LanXuatBan) && !HTKKFormater.isNullString(periodInfor.TieuMucHachToanVal) && !HTKKFormater.isNullString(stUU_TIEN))
                                fileName = sFolder + "bs" + periodInfor.SoLan + "_" + dataFile + (!string.IsNullOrEmpty(periodInfor.DonViTinhMa) ? "_" + periodInfor.DonViTinhMa : "") + (!string.IsNullOrEmpty(GetNameNopTheoTinhCQT()) ? "_" + GetNameNopTheoTinhCQT() : "") + "_" + stUU_TIEN + "_L" + periodInfor.LanXuatBan + "_" + periodInfor.Ngay + periodInfor.Thang + periodInfor.Nam + "_" + versionXML + ".xml";
                            else if (HTKKFormater.isNullString(periodInfor.LanXuatBan) && !HTKKFormater.isNullString(periodInfor.TieuMucHachToanVal) && !HTKKFormater.isNullString(stUU_TIEN))
                                fileName = sFolder + "bs" + periodInfor.SoLan + "_" + dataFile + (!string.IsNullOrEmpty(periodInfor.DonViTinhMa) ? "_" + periodInfor.DonViTinhMa : "") + "_" + stUU_TIEN + "_" + periodInfor.Ngay + periodInfor.Thang + periodInfor.Nam + "_" + versionXML + ".xml";
                            else
                            {
                                // 47 and K7 add "CTDC" or "LNDC" from the CTDC flag after the
                                // date. T6 adds "_CN" plus TieuMucHachToanVal.
                                if (periodInfor.menuID.Equals("47") || periodInfor.menuID.Equals("K7"))
                                    fileName = sFolder + "bs" + periodInfor.SoLan + "_" + dataFile + "_" + periodInfor.Ngay + periodInfor.Thang + periodInfor.Nam + "_" + (periodInfor.CTDC == true ? "CTDC" : "LNDC") + "_" + versionXML + ".xml";
                                else if (periodInfor.menuID.Equals("T6"))
                                    fileName = sFolder + "bs" + periodInfor.SoLan + "_" + dataFile + (!string.IsNullOrEmpty(GetNameNopTheoTinhCQT()) ? "_" + GetNameNopTheoTinhCQT() : "") + "_CN" + periodInfor.TieuMucHachToanVal + "_" + periodInfor.Ngay + periodInfor.Thang + periodInfor.Nam + "_" + versionXML + ".xml";
                                else if (periodInfor.menuID.Equals("71") || periodInfor.menuID.Equals("D4"))
                                {
                                    // For 71 and D4, ThuHo appears only for years from 2021 onward
                                    // with a non-empty value.
                                    if (ConvertHelpers.ConvertToInt(periodInfor.Nam, 0) >= 2021 && !periodInfor.ThuHo.Equals(""))
                                    {
                                        fileName = sFolder + "bs" + periodInfor.SoLan + "_" + dataFile + (!string.IsNullOrEmpty(GetNameNopTheoTinhCQT()) ? "_" + GetNameNopTheoTinhCQT() : "") + "_" + periodInfor.ThuHo + "_" + periodInfor.Ngay + periodInfor.Thang + periodInfor.Nam + "_" + versionXML + ".xml";
                                    }
                                    else
                                    {
                                        // Without ThuHo, the name keeps the optional segment and
                                        // the date.
                                        fileName = sFolder + "bs" + periodInfor.SoLan + "_" + dataFile + (!string.IsNullOrEmpty(GetNameNopTheoTinhCQT()) ? "_" + GetNameNopTheoTinhCQT() : "") + "_" + periodInfor.Ngay + periodInfor.Thang + periodInfor.Nam + "_" + versionXML + ".xml";
                                    }
                                }
                                else
                                    fileName = sFolder + "bs" + periodInfor.SoLan + "_" + dataFile + (!string.IsNullOrEmpty(GetNameNopTheoTinhCQT()) ? "_" + GetNameNopTheoTinhCQT() : "") + "_" + periodInfor.Ngay + periodInfor.Thang + periodInfor.Nam + "_" + versionXML + ".xml";

                            }
                        }
                    }
                    else if (periodInfor.KieuKy == "D_D")
                    {
                        // For KieuKy "D_D", the slash-stripped TuNgay and DenNgay follow the
                        // prefixed dataFile and the optional segment.
                        fileName = sFolder + "bs" + periodInfor.SoLan + "_" + dataFile + (!string.IsNullOrEmpty(GetNameNopTheoTinhCQT()) ? "_" + GetNameNopTheoTinhCQT() : "") + "_" + periodInfor.TuNgay.Replace("/", "") + "_" + periodInfor.DenNgay.Replace("/", "") + "_" + versionXML + ".xml";

                    }
                    else if (periodInfor.KieuKy == "K")
                    {
                        // KieuKy "K" pads Quy plus Nam to six characters, as in the "C" branch.
                        fileName = sFolder + "bs" + periodInfor.SoLan + "_" + dataFile + (!string.IsNullOrEmpty(GetNameNopTheoTinhCQT()) ? "_" + GetNameNopTheoTinhCQT() : "") + "_K" + (periodInfor.Quy + periodInfor.Nam).PadLeft(6, '0') + "_" + versionXML + ".xml";
                    }
                    else
                    {
                        // For an unrecognised KieuKy, the prefixed dataFile is returned without
                        // version or ".xml".
                        fileName = sFolder + "bs" + periodInfor.SoLan + "_" + dataFile;
                    }
                }
                // The result is the assembled path. No file is created or checked here.
                return fileName;
            }
            catch (Exception ex)
            {
                // The method name, obtained by reflection, is logged together with the exception
                // before it is thrown on to the caller.
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
                throw ex;
            }
        }


    }
}
