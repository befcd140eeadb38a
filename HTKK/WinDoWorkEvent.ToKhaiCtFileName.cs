/*
 * Builds the full path of a declaration's XML file from a folder, a base name, the period held in
 * an HTKKPeriodInfo and a version string. KieuKy picks the date part: "M" gives month and year,
 * "Q" gives quarter and year or a month range, "Y" gives the year with optional ranges, "D" gives
 * day, month and year, and "D_D" gives a pair of dates. Within each period type, menuID picks the
 * extra segments to insert, such as a code taken from TieuMucHachToanVal, DonViTinhMa, MaHSDuAnDT,
 * ThuHo or the value of GetNameNopTheoTinhCQT. Every recognised KieuKy ends the name with an
 * underscore, the version with its dots removed, and ".xml". Any other KieuKy returns only folder
 * plus base name, and failures are logged and rethrown.
 */
using System;
using TAX.HTKK.Business;
using TAX.HTKK.Utilities.Core;
using System.Security.Cryptography;
using System.Windows.Forms;
using Ionic;
using Ionic.Zip;
using System.Security.Cryptography.X509Certificates;
using TAX.HTKK.Utilities.Entity;

namespace HTKK
{
    public partial class WinDoWorkEvent
    {
        /// <summary>
        /// sFolder is put in front of the name exactly as given, so it must already end with a path
        /// separator when a separate directory is meant. dataFile is the base name that every
        /// branch extends. The method reads periodInfor and WinSettings.KieuKy but changes neither;
        /// only its own copy of versionXML is altered.
        /// </summary>
        public static string GetFileNameToKhaiCt(HTKKPeriodInfo periodInfor, string dataFile, string sFolder, string versionXML)
        {
            // The try covers all of the building, so any exception raised by a null field, a
            // missing dicVar key or a failed conversion is logged before it leaves the method.
            try
            {
                string fileName = "";
                string sTieuMuc = "";
                // Codes are listed between tildes. Membership is tested by searching for "~" +
                // menuID + "~" and requiring a positive index, so a code matches only as a whole
                // entry that has a tilde on each side.
                string strMaToKhaiHangHoa = "~98~92~08~40~42~44~M8~M9~K2~K3~J9~J8~J7~E2~E3~E4~E5~E6~E7~E9~D7~D8~D9~";

                // Dots are removed so the version becomes one token in the name. For example,
                // "2.1.0" becomes "210".
                versionXML = versionXML.Replace(".", "");
                // sTieuMuc stays empty unless menuID is in the list and TieuMucHachToanVal is one
                // of "1" to "6". Later branches append it as it is, so an unmatched value leaves
                // nothing between the two underscores around it.
                if (strMaToKhaiHangHoa.IndexOf("~" + periodInfor.menuID + "~") > 0)
                {
                    // Equals is called on TieuMucHachToanVal itself, so the field must not be null
                    // once menuID is in the list.
                    if (periodInfor.TieuMucHachToanVal.Equals("1"))
                        sTieuMuc = "DT";
                    else if (periodInfor.TieuMucHachToanVal.Equals("2"))
                        sTieuMuc = "KTN";
                    else if (periodInfor.TieuMucHachToanVal.Equals("3"))
                        sTieuMuc = "CD";
                    else if (periodInfor.TieuMucHachToanVal.Equals("4"))
                        sTieuMuc = "KDDT";
                    else if (periodInfor.TieuMucHachToanVal.Equals("5"))
                        sTieuMuc = "KDKTN";
                    else if (periodInfor.TieuMucHachToanVal.Equals("6"))
                        sTieuMuc = "KDCD";
                }

                // In a monthly period, Thang and Nam are joined with no separator. For example,
                // Thang "03" and Nam "2023" give "032023".
                if (periodInfor.KieuKy == "M")
                {
                    if (strMaToKhaiHangHoa.IndexOf("~" + periodInfor.menuID + "~") > 0)
                    {
                        // DonViTinhMa gets its own underscore only when it is non-empty. The
                        // sTieuMuc code always follows, even when it is empty.
                        fileName = sFolder + dataFile + (!string.IsNullOrEmpty(periodInfor.DonViTinhMa) ? "_" + periodInfor.DonViTinhMa : "") + "_" + sTieuMuc + "_" + periodInfor.Thang + periodInfor.Nam + "_" + versionXML + ".xml";
                    }
                    else if (periodInfor.menuID.Equals("01") || periodInfor.menuID.Equals("I5"))
                    {
                        // The year decides the layout. Before 2021 no extra segment is added; from
                        // 2021 the raw TieuMucHachToanVal is inserted before the month.
                        if (ConvertHelpers.ConvertToInt(periodInfor.Nam, 0) < 2021)
                        {
                            fileName = sFolder + dataFile + "_" + periodInfor.Thang + periodInfor.Nam + "_" + versionXML + ".xml";
                        }
                        else
                        {
                            fileName = sFolder + dataFile + "_" + periodInfor.TieuMucHachToanVal + "_" + periodInfor.Thang + periodInfor.Nam + "_" + versionXML + ".xml";
                        }

                    }
                    else if (periodInfor.menuID.Equals("D1"))
                    {
                        // GetNameNopTheoTinhCQT is called once to test its value and once to
                        // append it, so both calls must return the same thing. An empty result
                        // adds nothing, not even the underscore.
                        fileName = sFolder + dataFile + (!string.IsNullOrEmpty(GetNameNopTheoTinhCQT()) ? "_" + GetNameNopTheoTinhCQT() : "")  + "_" + periodInfor.TieuMucHachToanVal + "_" + periodInfor.Thang + periodInfor.Nam + "_" + versionXML + ".xml";
                    }
                    else if (periodInfor.menuID.Equals("02") || periodInfor.menuID.Equals("D2"))
                    {
                        if (ConvertHelpers.ConvertToInt(periodInfor.Nam, 0) < 2021)
                        {
                            fileName = sFolder + dataFile + "_" + periodInfor.Thang + periodInfor.Nam + "_" + versionXML + ".xml";
                        }
                        else
                        {
                            // From 2021 on, MaHSDuAnDT follows the optional GetNameNopTheoTinhCQT
                            // segment. An empty MaHSDuAnDT still leaves its underscore in the
                            // name.
                            fileName = sFolder + dataFile + (!string.IsNullOrEmpty(GetNameNopTheoTinhCQT()) ? "_" + GetNameNopTheoTinhCQT() : "")  + "_" + periodInfor.MaHSDuAnDT + "_" + periodInfor.Thang + periodInfor.Nam + "_" + versionXML + ".xml";
                        }

                    }
                    else if (periodInfor.menuID.Equals("71") || periodInfor.menuID.Equals("D4"))
                    {
                        // ThuHo is inserted only when the year is 2021 or later and ThuHo is
                        // non-empty; otherwise the name uses the layout without it. Equals is
                        // called on ThuHo itself, so it must not be null.
                        if (ConvertHelpers.ConvertToInt(periodInfor.Nam, 0) >= 2021 && !periodInfor.ThuHo.Equals(""))
                        {
                            fileName = sFolder + dataFile + (!string.IsNullOrEmpty(GetNameNopTheoTinhCQT()) ? "_" + GetNameNopTheoTinhCQT() : "")  + "_" + periodInfor.ThuHo + "_" + periodInfor.Thang + periodInfor.Nam + "_" + versionXML + ".xml";
                        }
                        else
                        {
                            fileName = sFolder + dataFile + (!string.IsNullOrEmpty(GetNameNopTheoTinhCQT()) ? "_" + GetNameNopTheoTinhCQT() : "") + "_" + periodInfor.Thang + periodInfor.Nam + "_" + versionXML + ".xml";
                        }
                    }
                    else
                    {
                        // Default monthly layout: the optional GetNameNopTheoTinhCQT segment, then
                        // month and year.
                        fileName = sFolder + dataFile  + (!string.IsNullOrEmpty(GetNameNopTheoTinhCQT()) ? "_" + GetNameNopTheoTinhCQT() : "")  + "_" + periodInfor.Thang + periodInfor.Nam  + "_" + versionXML + ".xml";
                    }
                }
                else if (periodInfor.KieuKy == "Q")
                {
                    // When both TuThang and DenThang are set, the quarter name also carries the
                    // month range, with slashes removed from each bound.
                    if (!HTKKFormater.isNullString(periodInfor.TuThang) && !HTKKFormater.isNullString(periodInfor.DenThang))
                    {
                        if (periodInfor.menuID.Equals("42") || strMaToKhaiHangHoa.IndexOf("~" + periodInfor.menuID + "~") > 0)
                        {
                            // Quarter and year are joined, then padded on the left to six
                            // characters. For example, Quy "1" and Nam "2023" give "12023", padded
                            // to "012023", so the segment reads "_Q012023". sTieuMuc follows
                            // dataFile directly, with no DonViTinhMa.
                            fileName = sFolder + dataFile + "_" + sTieuMuc + "_Q" + string.Format("{0}{1}", periodInfor.Quy, periodInfor.Nam).PadLeft(6, '0') + "_" + periodInfor.TuThang.Replace("/", "") + "_" + periodInfor.DenThang.Replace("/", "") + "_" + versionXML + ".xml";
                        }
                        else if (periodInfor.menuID.Equals("A4"))
                        {
                            // A4 writes "_Q0" and "_0" in front of the two bounds instead of the
                            // padded quarter. It inserts MaHSDuAnDT only when MaHSDuAnDT is not
                            // the empty string.
                            if (periodInfor.MaHSDuAnDT.Equals(""))
                            {
                                fileName = sFolder + dataFile + (!string.IsNullOrEmpty(GetNameNopTheoTinhCQT()) ? "_" + GetNameNopTheoTinhCQT() : "") + "_Q0" + periodInfor.TuThang.Replace("/", "") + "_0" + periodInfor.DenThang.Replace("/", "") + "_" + versionXML + ".xml";
                            }
                            else
                            {
                                fileName = sFolder + dataFile + (!string.IsNullOrEmpty(GetNameNopTheoTinhCQT()) ? "_" + GetNameNopTheoTinhCQT() : "")  + "_" + periodInfor.MaHSDuAnDT + "_Q0" + periodInfor.TuThang.Replace("/", "") + "_0" + periodInfor.DenThang.Replace("/", "") + "_" + versionXML + ".xml";
                            }
                        }
                        else if (periodInfor.menuID.Equals("99") ||  periodInfor.menuID.Equals("H6"))
                        {
                            if (periodInfor.MaHSDuAnDT.Equals(""))
                            {
                                // Both bounds lose their slashes and are padded to six characters.
                                // The first bound is joined to the segment before it with no
                                // underscore, so when both optional names are empty it follows
                                // dataFile directly.
                                fileName = sFolder + dataFile + (!string.IsNullOrEmpty(GetNameNopTheoTinhCQT()) ? "_" + GetNameNopTheoTinhCQT() : "")  + (!string.IsNullOrEmpty(GetNameTheoKieuKyHoanThue(periodInfor.KieuKyHoanThue)) ? "_" + GetNameTheoKieuKyHoanThue(periodInfor.KieuKyHoanThue) : "") + periodInfor.TuThang.Replace("/", "").PadLeft(6, '0') + "_" + periodInfor.DenThang.Replace("/", "").PadLeft(6, '0') + "_" + versionXML + ".xml";
                            }
                            else
                            {
                                // Same as the branch above, with MaHSDuAnDT and its underscore
                                // placed after the GetNameNopTheoTinhCQT segment.
                                fileName = sFolder + dataFile  + (!string.IsNullOrEmpty(GetNameNopTheoTinhCQT()) ? "_" + GetNameNopTheoTinhCQT() : "")  + "_" + periodInfor.MaHSDuAnDT + (!string.IsNullOrEmpty(GetNameTheoKieuKyHoanThue(periodInfor.KieuKyHoanThue)) ? "_" + GetNameTheoKieuKyHoanThue(periodInfor.KieuKyHoanThue) : "") + periodInfor.TuThang.Replace("/", "").PadLeft(6, '0') + "_" + periodInfor.DenThang.Replace("/", "").PadLeft(6, '0') + "_" + versionXML + ".xml";
                            }
                        }
                        else
                        {
                            // Default quarter-with-range layout: the optional
                            // GetNameNopTheoTinhCQT segment, the padded quarter, then both
                            // slash-free bounds.
                            fileName = sFolder + dataFile + (!string.IsNullOrEmpty(GetNameNopTheoTinhCQT()) ? "_" + GetNameNopTheoTinhCQT() : "")  + "_Q" + string.Format("{0}{1}", periodInfor.Quy, periodInfor.Nam).PadLeft(6, '0') + "_" + periodInfor.TuThang.Replace("/", "") + "_" + periodInfor.DenThang.Replace("/", "") + "_" + versionXML + ".xml";
                        }
                    }
                    else
                    {
                        // Without a month range, only the padded quarter and year mark the period.
                        if (strMaToKhaiHangHoa.IndexOf("~" + periodInfor.menuID + "~") > 0)
                        {
                            fileName = sFolder + dataFile + "_" + sTieuMuc + "_Q" + string.Format("{0}{1}", periodInfor.Quy, periodInfor.Nam).PadLeft(6, '0') + "_" + versionXML + ".xml";
                        }
                        else if (periodInfor.menuID.Equals("A1") || periodInfor.menuID.Equals("A3"))
                        {
                            // A1 and A3 add only the optional GetNameNopTheoTinhCQT segment before
                            // the quarter, with no sTieuMuc code.
                            fileName = sFolder + dataFile + (!string.IsNullOrEmpty(GetNameNopTheoTinhCQT()) ? "_" + GetNameNopTheoTinhCQT() : "")  + "_Q" + string.Format("{0}{1}", periodInfor.Quy, periodInfor.Nam).PadLeft(6, '0') + "_" + versionXML + ".xml";
                        }
                        else if (periodInfor.menuID.Equals("01") || periodInfor.menuID.Equals("I5"))
                        {
                            // Same 2021 split as in the monthly case: later years carry
                            // TieuMucHachToanVal before the quarter.
                            if (ConvertHelpers.ConvertToInt(periodInfor.Nam, 0) < 2021)
                            {
                                fileName = sFolder + dataFile + "_Q" + string.Format("{0}{1}", periodInfor.Quy, periodInfor.Nam).PadLeft(6, '0') + "_" + versionXML + ".xml";
                            }
                            else
                            {
                                fileName = sFolder + dataFile + "_" + periodInfor.TieuMucHachToanVal + "_Q" + string.Format("{0}{1}", periodInfor.Quy, periodInfor.Nam).PadLeft(6, '0') + "_" + versionXML + ".xml";
                            }
                            
                        }
                        else if (periodInfor.menuID.Equals("D1"))
                        {
                            // D1 always carries TieuMucHachToanVal, whatever the year, after the
                            // optional GetNameNopTheoTinhCQT segment.
                            fileName = sFolder + dataFile + (!string.IsNullOrEmpty(GetNameNopTheoTinhCQT()) ? "_" + GetNameNopTheoTinhCQT() : "")  + "_" + periodInfor.TieuMucHachToanVal + "_Q" + string.Format("{0}{1}", periodInfor.Quy, periodInfor.Nam).PadLeft(6, '0') + "_" + versionXML + ".xml";
                        }
                        else if (periodInfor.menuID.Equals("02") || periodInfor.menuID.Equals("D2"))
                        {
                            // Before 2021 the name has only the quarter. From 2021 on, MaHSDuAnDT
                            // is inserted, keeping its underscore even when it is empty.
                            if (ConvertHelpers.ConvertToInt(periodInfor.Nam, 0) < 2021)
                            {
                                fileName = sFolder + dataFile + "_Q" + string.Format("{0}{1}", periodInfor.Quy, periodInfor.Nam).PadLeft(6, '0') + "_" + versionXML + ".xml";
                            }
                            else
                            {
                                fileName = sFolder + dataFile + (!string.IsNullOrEmpty(GetNameNopTheoTinhCQT()) ? "_" + GetNameNopTheoTinhCQT() : "")  + "_" + periodInfor.MaHSDuAnDT + "_Q" + string.Format("{0}{1}", periodInfor.Quy, periodInfor.Nam).PadLeft(6, '0') + "_" + versionXML + ".xml";
                            }

                        }
                        else if (periodInfor.menuID.Equals("71") || periodInfor.menuID.Equals("D4"))
                        {
                            // Same ThuHo rule as in the monthly case, applied to the quarter
                            // layout.
                            if (ConvertHelpers.ConvertToInt(periodInfor.Nam, 0) >= 2021 && !periodInfor.ThuHo.Equals(""))
                            {
                                fileName = sFolder + dataFile + (!string.IsNullOrEmpty(GetNameNopTheoTinhCQT()) ? "_" + GetNameNopTheoTinhCQT() : "")  + "_" + periodInfor.ThuHo + "_Q" + string.Format("{0}{1}", periodInfor.Quy, periodInfor.Nam).PadLeft(6, '0') + "_" + versionXML + ".xml";
                            }
                            else
                            {
                                fileName = sFolder + dataFile + (!string.IsNullOrEmpty(GetNameNopTheoTinhCQT()) ? "_" + GetNameNopTheoTinhCQT() : "")  + "_Q" + string.Format("{0}{1}", periodInfor.Quy, periodInfor.Nam).PadLeft(6, '0') + "_" + versionXML + ".xml";
                            }
                        }
                        else
                        {
                            // Default quarterly layout with no month range.
                            fileName = sFolder + dataFile + (!string.IsNullOrEmpty(GetNameNopTheoTinhCQT()) ? "_" + GetNameNopTheoTinhCQT() : "")  + "_Q" + string.Format("{0}{1}", periodInfor.Quy, periodInfor.Nam).PadLeft(6, '0') + "_" + versionXML + ".xml";
                        }
                    }
                }
                else if (periodInfor.KieuKy == "Y")
                {
                    // When WinSettings.KieuKy is "12", it overrides menuID for every yearly
                    // declaration. The name then takes the year plus slash-free TuThang and
                    // DenThang.
                    if (WinSettings.KieuKy.Equals("12"))
                    {
                        fileName = sFolder + dataFile + (!string.IsNullOrEmpty(GetNameNopTheoTinhCQT()) ? "_" + GetNameNopTheoTinhCQT() : "")  + "_" + periodInfor.Nam + "_" + periodInfor.TuThang.Replace("/", "") + "_" + periodInfor.DenThang.Replace("/", "") + "_" + versionXML + ".xml";
                    }
                    else if (periodInfor.menuID.Equals("93") || periodInfor.menuID.Equals("89")  || periodInfor.menuID.Equals("44") || periodInfor.menuID.Equals("42") || strMaToKhaiHangHoa.IndexOf("~" + periodInfor.menuID + "~") > 0)
                    {
                        // The listed codes and "93", "89", "44" and "42" take optional
                        // DonViTinhMa, then sTieuMuc, the year and the month range.
                        fileName = sFolder + dataFile + (!string.IsNullOrEmpty(periodInfor.DonViTinhMa) ? "_" + periodInfor.DonViTinhMa : "") + "_" + sTieuMuc + "_" + periodInfor.Nam + "_" + periodInfor.TuThang.Replace("/", "") + "_" + periodInfor.DenThang.Replace("/", "") + "_" + versionXML + ".xml";
                    }
                    else if (periodInfor.menuID.Equals("95"))
                    {
                        // SoLan follows "_L" and only the year marks the period. No
                        // GetNameNopTheoTinhCQT segment is added here.
                        fileName = sFolder + dataFile + "_L" + periodInfor.SoLan + "_" + periodInfor.Nam + "_" + versionXML + ".xml";
                    }
                    else if (periodInfor.menuID.Equals("G5"))
                    {
                        fileName = sFolder + dataFile + (!string.IsNullOrEmpty(GetNameNopTheoTinhCQT()) ? "_" + GetNameNopTheoTinhCQT() : "")  + "_" + periodInfor.Nam + "_" + periodInfor.TuThang.Replace("/", "") + "_" + periodInfor.DenThang.Replace("/", "") + "_" + versionXML + ".xml";
                    }
                    else if (periodInfor.menuID.Equals("63"))
                    {
                        // The name is built in steps: base and year now, an optional "_CSM_" date
                        // segment next, and the version suffix last.
                        fileName = sFolder + dataFile + "_" + periodInfor.Nam;
                        bool CoSoMoiThanhLap = false;
                        String NgayThanhLap = "";

                        // An empty dicVar skips the extra segment. A non-empty dicVar must hold
                        // both "CoSoMoiThanhLap" and "NgayThanhLap", since both are read directly
                        // by key.
                        if (periodInfor.dicVar.Count > 0)
                        {
                            // Convert.ToBoolean accepts a bool or a string such as "True" or
                            // "false". Any other string throws, and the catch below logs the
                            // exception and rethrows it.
                            CoSoMoiThanhLap = Convert.ToBoolean(periodInfor.dicVar["CoSoMoiThanhLap"]);
                            NgayThanhLap = (string)periodInfor.dicVar["NgayThanhLap"];
                            // NgayThanhLap is appended only when the flag is true, with its
                            // slashes removed. For example, "15/06/2023" gives "_CSM_15062023".
                            if (CoSoMoiThanhLap)
                                fileName += "_CSM_" + NgayThanhLap.Replace("/", "");
                        }
                        fileName += "_" + versionXML + ".xml";
                    }
                    else if (periodInfor.menuID.Equals("L1"))
                    {
                        // Same steps as the "63" branch, except that the optional
                        // GetNameNopTheoTinhCQT segment comes right after dataFile.
                        fileName = sFolder + dataFile + (!string.IsNullOrEmpty(GetNameNopTheoTinhCQT()) ? "_" + GetNameNopTheoTinhCQT() : "")  + "_" + periodInfor.Nam;
                        bool CoSoMoiThanhLap = false;
                        String NgayThanhLap = "";

                        if (periodInfor.dicVar.Count > 0)
                        {
                            CoSoMoiThanhLap = Convert.ToBoolean(periodInfor.dicVar["CoSoMoiThanhLap"]);
                            NgayThanhLap = (string)periodInfor.dicVar["NgayThanhLap"];
                            if (CoSoMoiThanhLap)
                                fileName += "_CSM_" + NgayThanhLap.Replace("/", "");
                        }
                        fileName += "_" + versionXML + ".xml";
                    }
                    else if (periodInfor.menuID.Equals("K8") || periodInfor.menuID.Equals("03") || periodInfor.menuID.Equals("N8") || periodInfor.menuID.Equals("J3"))
                    {
                        // These codes use TuNgay and DenNgay, slashes removed, instead of TuThang
                        // and DenThang. They add no GetNameNopTheoTinhCQT segment.
                        fileName = sFolder + dataFile + "_" + periodInfor.Nam + "_" + periodInfor.TuNgay.Replace("/", "") + "_" + periodInfor.DenNgay.Replace("/", "") + "_" + versionXML + ".xml";
                    }
                    else if ("C6~C7~T5~H4".IndexOf(periodInfor.menuID) >= 0)
                    {
                        fileName = sFolder + dataFile + (!string.IsNullOrEmpty(GetNameNopTheoTinhCQT()) ? "_" + GetNameNopTheoTinhCQT() : "")  + "_" + periodInfor.Nam + "_" + periodInfor.TuNgay.Replace("/", "") + "_" + periodInfor.DenNgay.Replace("/", "") + "_" + versionXML + ".xml";
                    }
                    else if (periodInfor.menuID.Equals("78"))
                    {
                        // DonViTinhMa comes after the date range here, and it is added with its
                        // underscore even when empty.
                        fileName = sFolder + dataFile  + "_" + periodInfor.Nam + "_" + periodInfor.TuNgay.Replace("/", "") + "_" + periodInfor.DenNgay.Replace("/", "") + "_" + periodInfor.DonViTinhMa + "_" + versionXML + ".xml";
                    }
                    else if (periodInfor.menuID.Equals("53"))
                    {
                        // Same layout as the "K8" group: the year and the slash-free TuNgay and
                        // DenNgay.
                        fileName = sFolder + dataFile + "_" + periodInfor.Nam + "_" + periodInfor.TuNgay.Replace("/", "") + "_" + periodInfor.DenNgay.Replace("/", "") + "_" + versionXML + ".xml";
                    }
                    else if (periodInfor.menuID.Equals("83"))
                    {
                        // Same layout as the "53" branch.
                        fileName = sFolder + dataFile + "_" + periodInfor.Nam + "_" + periodInfor.TuNgay.Replace("/", "") + "_" + periodInfor.DenNgay.Replace("/", "") + "_" + versionXML + ".xml";
                    }
                    else if (periodInfor.menuID.Equals("E8"))
                    {
                        // The raw TieuMucHachToanVal, not the sTieuMuc code, goes before the year.
                        fileName = sFolder + dataFile + "_" + periodInfor.TieuMucHachToanVal + "_" + periodInfor.Nam + "_" + periodInfor.TuNgay.Replace("/", "") + "_" + periodInfor.DenNgay.Replace("/", "") + "_" + versionXML + ".xml";
                    }
                    else if (periodInfor.menuID.Equals("I1") || periodInfor.menuID.Equals("L9") || periodInfor.menuID.Equals("I2"))
                    {
                        // LanXuatBan follows "_L" and comes before the optional
                        // GetNameNopTheoTinhCQT segment, so the order differs from the other
                        // yearly names.
                        fileName = sFolder + dataFile + "_L" + periodInfor.LanXuatBan + (!string.IsNullOrEmpty(GetNameNopTheoTinhCQT()) ? "_" + GetNameNopTheoTinhCQT() : "")  + "_" + periodInfor.Nam + "_" + versionXML + ".xml";
                    }
                    else
                    {
                        // Default yearly layout: the optional GetNameNopTheoTinhCQT segment, then
                        // the year.
                        fileName = sFolder + dataFile + (!string.IsNullOrEmpty(GetNameNopTheoTinhCQT()) ? "_" + GetNameNopTheoTinhCQT() : "")  + "_" + periodInfor.Nam + "_" + versionXML + ".xml";
                    }
                }
                else if (periodInfor.KieuKy == "D")
                {
                    // The first two branches need a non-empty sTieuMuc, which holds only for
                    // listed codes whose TieuMucHachToanVal is "1" to "6". They differ only in
                    // whether "_L" plus LanXuatBan is added.
                    if (!HTKKFormater.isNullString(periodInfor.LanXuatBan) && !HTKKFormater.isNullString(periodInfor.TieuMucHachToanVal) && !HTKKFormater.isNullString(sTieuMuc))
                    {
                        // The date is Ngay, Thang and Nam run together. For example, "05", "03"
                        // and "2023" give "05032023".
                        fileName = sFolder + dataFile + (!string.IsNullOrEmpty(periodInfor.DonViTinhMa) ? "_" + periodInfor.DonViTinhMa : "") + "_" + sTieuMuc + "_L" + periodInfor.LanXuatBan + "_" + periodInfor.Ngay + periodInfor.Thang + periodInfor.Nam + "_" + versionXML + ".xml";
                    }
                    else if (HTKKFormater.isNullString(periodInfor.LanXuatBan) && !HTKKFormater.isNullString(periodInfor.TieuMucHachToanVal) && !HTKKFormater.isNullString(sTieuMuc))
                    {
                        // Same as the branch above, without the "_L" segment, because LanXuatBan
                        // is empty here.
                        fileName = sFolder + dataFile + (!string.IsNullOrEmpty(periodInfor.DonViTinhMa) ? "_" + periodInfor.DonViTinhMa : "") + "_" + sTieuMuc + "_" + periodInfor.Ngay + periodInfor.Thang + periodInfor.Nam + "_" + versionXML + ".xml";
                    }
                    else if (periodInfor.menuID.Equals("47") || periodInfor.menuID.Equals("K7"))
                    {
                        // The CTDC flag adds "CTDC" when true and "LNDC" when false, placed after
                        // the date.
                        fileName = sFolder + dataFile + "_" + periodInfor.Ngay + periodInfor.Thang + periodInfor.Nam + "_" + (periodInfor.CTDC ? "CTDC" : "LNDC") + "_" + versionXML + ".xml";
                        
                    }
                    else if (periodInfor.menuID.Equals("71") || periodInfor.menuID.Equals("D4"))
                    {
                        // Same ThuHo rule as in the monthly and quarterly cases, applied to the
                        // single-day date.
                        if (ConvertHelpers.ConvertToInt(periodInfor.Nam, 0) >= 2021 && !periodInfor.ThuHo.Equals(""))
                        {
                            fileName = sFolder + dataFile + (!string.IsNullOrEmpty(GetNameNopTheoTinhCQT()) ? "_" + GetNameNopTheoTinhCQT() : "")  + "_" + periodInfor.ThuHo + "_" + periodInfor.Ngay + periodInfor.Thang + periodInfor.Nam + "_" + versionXML + ".xml";
                        }
                        else
                        {
                            fileName = sFolder + dataFile + (!string.IsNullOrEmpty(GetNameNopTheoTinhCQT()) ? "_" + GetNameNopTheoTinhCQT() : "")  + "_" + periodInfor.Ngay + periodInfor.Thang + periodInfor.Nam + "_" + versionXML + ".xml";
                        }
                    }
                    else if(periodInfor.menuID.Equals("T6"))
                    {
                        // TieuMucHachToanVal is appended right after "_CN", with no separator.
                        fileName = sFolder + dataFile + (!string.IsNullOrEmpty(GetNameNopTheoTinhCQT()) ? "_" + GetNameNopTheoTinhCQT() : "")  + "_CN"+ periodInfor.TieuMucHachToanVal + "_" + periodInfor.Ngay + periodInfor.Thang + periodInfor.Nam + "_" + versionXML + ".xml";
                    }
                    else if ("~O1~O2~O3~O4~O5~".IndexOf("~" + periodInfor.menuID + "~") >= 0)
                    {
                        // MaHSDuAnDT is trimmed and added only if text remains, so a value that is
                        // only spaces adds no segment.
                        fileName = sFolder + dataFile + (!string.IsNullOrEmpty(GetNameNopTheoTinhCQT()) ? "_" + GetNameNopTheoTinhCQT() : "")  + (!String.IsNullOrEmpty(periodInfor.MaHSDuAnDT.Trim()) ? "_" + periodInfor.MaHSDuAnDT.Trim() : "") + "_" + periodInfor.Ngay + periodInfor.Thang + periodInfor.Nam + "_" + versionXML + ".xml";                        
                    }
                    else
                    {
                        // Default daily layout: the optional GetNameNopTheoTinhCQT segment, then
                        // day, month and year.
                        fileName = sFolder + dataFile + (!string.IsNullOrEmpty(GetNameNopTheoTinhCQT()) ? "_" + GetNameNopTheoTinhCQT() : "")  + "_" + periodInfor.Ngay + periodInfor.Thang + periodInfor.Nam + "_" + versionXML + ".xml";
                    }
                }
                else if (periodInfor.KieuKy == "D_D")
                {
                    // D_D uses only TuNgay and DenNgay with slashes removed; no single-day date or
                    // year segment is added.
                    fileName = sFolder + dataFile + (!string.IsNullOrEmpty(GetNameNopTheoTinhCQT()) ? "_" + GetNameNopTheoTinhCQT() : "")  + "_" + periodInfor.TuNgay.Replace("/", "") + "_" + periodInfor.DenNgay.Replace("/", "") + "_" + versionXML + ".xml";
                    
                }
                else
                {
                    // For an unrecognised KieuKy the name has no date part, no version and no
                    // ".xml" extension.
                    fileName = sFolder + dataFile;
                }
                return fileName;
            }
            catch (Exception ex)
            {
                // The exception is logged under this method's name, then the same exception object
                // is thrown again, so the caller still sees the failure.
                HTKKFile.Log(System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
                throw ex;
            }
        }
    }
}
