/*
 * Copies looked-up codes and names into the cells of a declaration grid, chosen by a control-type
 * string, and converts stored values to and from their display form. GetValueFromSelectedCell
 * reads a key from one slot of a row and writes the matching catalogue entry into another slot;
 * the catalogues come from WinSpreadProcess or HTKKWinDictionaryDiaDanh. The ChildCell methods
 * work the other way: they derive a parent code from the first three characters of a child code,
 * then derive the parent's name from that code. The backup and restore methods zip and unzip the
 * HTKKConfig.DATAFILES folder, and ChangeValue and ReChangeValue convert checkbox and date text
 * between their stored and displayed forms. The methods share WinSettings.ToKhaiInfo.FolderName,
 * whose value "header" (in any case) changes how tax-office names are returned.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TAX.HTKK.Utilities.Core;
using TAX.HTKK.Utilities.Entity;
using System.Xml;
using Ionic.Zip;
using System.IO;
using System.Windows.Forms;
using System.Xml.Linq;
using System.Reflection;

namespace HTKK
{
    public partial class WinDoWorkEvent
    {
        /// <summary>
        /// Reads the key in RowValue[idxSelectedValue], looks it up in the catalogue picked by
        /// strControltype, and writes the match into RowValue[idxValue]. When the key is not found,
        /// the target slot keeps its old content. Control types with no branch here, and types 29
        /// and 11, leave the row untouched. Any exception is logged under this method's name and
        /// thrown again to the caller.
        /// </summary>
        public static void GetValueFromSelectedCell(HTKKCMCRowValue tableCellRowValue, string strControltype, int idxValue, int idxSelectedValue)
        {
            try
            {
                string code;

                // The second argument is true only when the current folder name is "header" in any
                // case. The target is written only when the lookup returns non-empty text, so a
                // failed lookup never blanks the cell.
                if (strControltype == "8")
                {
                    code = HTKKWinDictionaryDiaDanh.GetTenCoQuanThueCapCuc(tableCellRowValue.RowValue[idxSelectedValue], WinSettings.ToKhaiInfo.FolderName.ToLower() == "header");
                    if (!ConvertHelpers.IsNulOrEmpty(code)) tableCellRowValue.RowValue[idxValue] = code;
                    return;
                }
                else if (strControltype == "9")
                {
                    // Same guard as type 8, but the lookup takes no header flag.
                    code = HTKKWinDictionaryDiaDanh.GetTenCoQuanThueQuanLy(tableCellRowValue.RowValue[idxSelectedValue]);
                    if (!ConvertHelpers.IsNulOrEmpty(code)) tableCellRowValue.RowValue[idxValue] = code;
                    return;
                }
                else if (strControltype == "29")
                {
                    return;
                }
                else if (strControltype == "35")
                {
                    // The ContainsKey test comes first, so the loop runs only when a match exists,
                    // and it writes the value stored for that key. A null selected value makes
                    // ContainsKey throw, and that exception reaches the outer catch and is
                    // rethrown.
                    Dictionary<string, string> dic = WinSpreadProcess.GetDanhMuc("GetDMThueBVMT");

                    if (dic.ContainsKey(tableCellRowValue.RowValue[idxSelectedValue]))
                    {
                        foreach (KeyValuePair<string, string> kp in dic)
                        {
                            if (kp.Key.Equals(tableCellRowValue.RowValue[idxSelectedValue]))
                            {
                                tableCellRowValue.RowValue[idxValue] = kp.Value;
                                break;
                            }
                        }
                    }
                    return;
                }
                else if (strControltype == "11")
                {
                    return;
                }
                else if (strControltype == "28")
                {
                    // Each of the catalogue branches 28, 73, 80, 72, 81 and 82 follows the same
                    // guard chain before indexing. It checks for a null catalogue, an empty
                    // catalogue, an empty selected key and a missing key. Any of these leaves the
                    // target slot unchanged instead of throwing.
                    Dictionary<string, string> dicGhiChuTemRuou = WinSpreadProcess.DMGhiChuTemRuou();
                    if (dicGhiChuTemRuou != null && dicGhiChuTemRuou.Keys.Count > 0)
                    {
                        string key = tableCellRowValue.RowValue[idxSelectedValue];
                        if (!string.IsNullOrEmpty(key))
                        {
                            if (dicGhiChuTemRuou.ContainsKey(key))
                            {
                                tableCellRowValue.RowValue[idxValue] = dicGhiChuTemRuou[key];
                            }
                        }
                    }
                    return;
                }
                else if (strControltype == "73")
                {
                    Dictionary<string, string> dicLoaiTienTe = WinSpreadProcess.DMLoaiTienTe();
                    if (dicLoaiTienTe != null && dicLoaiTienTe.Keys.Count > 0)
                    {
                        string key = tableCellRowValue.RowValue[idxSelectedValue];
                        if (!string.IsNullOrEmpty(key))
                        {
                            if (dicLoaiTienTe.ContainsKey(key))
                            {
                                tableCellRowValue.RowValue[idxValue] = dicLoaiTienTe[key];
                            }
                        }
                    }
                    return;
                }
                else if (strControltype == "80")
                {
                    Dictionary<string, string> dicThueSuat = WinSpreadProcess.DMThueSuat();
                    if (dicThueSuat != null && dicThueSuat.Keys.Count > 0)
                    {
                        string key = tableCellRowValue.RowValue[idxSelectedValue];
                        if (!string.IsNullOrEmpty(key))
                        {
                            if (dicThueSuat.ContainsKey(key))
                            {
                                tableCellRowValue.RowValue[idxValue] = dicThueSuat[key];
                            }
                        }
                    }
                    return;
                }
                else if (strControltype == "72")
                {
                    Dictionary<string, string> dicMo = WinSpreadProcess.DMMo();
                    if (dicMo != null && dicMo.Keys.Count > 0)
                    {
                        string key = tableCellRowValue.RowValue[idxSelectedValue];
                        if (!string.IsNullOrEmpty(key))
                        {
                            if (dicMo.ContainsKey(key))
                            {
                                tableCellRowValue.RowValue[idxValue] = dicMo[key];
                            }
                        }
                    }
                    return;
                }
                else if (strControltype == "81")
                {
                    Dictionary<string, string> dicLoaiDat = WinSpreadProcess.DMLoaiDat();
                    if (dicLoaiDat != null && dicLoaiDat.Keys.Count > 0)
                    {
                        string key = tableCellRowValue.RowValue[idxSelectedValue];
                        if (!string.IsNullOrEmpty(key))
                        {
                            if (dicLoaiDat.ContainsKey(key))
                            {
                                tableCellRowValue.RowValue[idxValue] = dicLoaiDat[key];
                            }
                        }
                    }
                    return;
                }
                else if (strControltype == "82")
                {
                    Dictionary<string, string> dicHangDat = WinSpreadProcess.DMHangDat();
                    if (dicHangDat != null && dicHangDat.Keys.Count > 0)
                    {
                        string key = tableCellRowValue.RowValue[idxSelectedValue];
                        if (!string.IsNullOrEmpty(key))
                        {
                            if (dicHangDat.ContainsKey(key))
                            {
                                tableCellRowValue.RowValue[idxValue] = dicHangDat[key];
                            }
                        }
                    }
                    return;
                }
                else if (strControltype == "71")
                {
                    // This branch has no return statement, but it is followed only by the end of
                    // the try block, so the effect is the same as in the branches that return.
                    Dictionary<string, string> dic = WinSpreadProcess.GetDanhMuc("GetDMXangDau");

                    if (dic.ContainsKey(tableCellRowValue.RowValue[idxSelectedValue]))
                    {
                        foreach (KeyValuePair<string, string> kp in dic)
                        {
                            if (kp.Key.Equals(tableCellRowValue.RowValue[idxSelectedValue]))
                            {
                                tableCellRowValue.RowValue[idxValue] = kp.Value;
                                break;
                            }
                        }
                    }
                }
                else if (strControltype == "22")
                {
                    // Branches 22, 88, 43, 58, 20, 62, 53, 90, 91, 92, 93, 98, 51, 39 and 42 scan
                    // their catalogue in order and compare each Key with ==. The first entry that
                    // matches is written, and the scan stops there. If nothing matches, the target
                    // is left as it was.
                    foreach (var kp in WinSpreadProcess.DMPhiLephi())
                    {
                        if (kp.Key == tableCellRowValue.RowValue[idxSelectedValue])
                        {
                            tableCellRowValue.RowValue[idxValue] = kp.Value;
                            break;
                        }
                    }
                    return;
                }
                else if (strControltype == "88")
                {
                    foreach (var kp in WinSpreadProcess.DMPhiLephiTt63())
                    {
                        if (kp.Key == tableCellRowValue.RowValue[idxSelectedValue])
                        {
                            tableCellRowValue.RowValue[idxValue] = kp.Value;
                            break;
                        }
                    }
                    return;
                }
                else if (strControltype == "43")
                {
                    foreach (var kp in WinSpreadProcess.GetDanhMuc("GetDMLoaiThongTinThayDoi"))
                    {
                        if (kp.Key == tableCellRowValue.RowValue[idxSelectedValue])
                        {
                            tableCellRowValue.RowValue[idxValue] = kp.Value;
                            break;
                        }
                    }
                    return;
                }
                else if (strControltype == "58")
                {
                    foreach (var kp in WinSpreadProcess.GetDanhMuc("GetDMLoaiThongTinThayDoiBLP"))
                    {
                        if (kp.Key == tableCellRowValue.RowValue[idxSelectedValue])
                        {
                            tableCellRowValue.RowValue[idxValue] = kp.Value;
                            break;
                        }
                    }
                    return;
                }
                else if (strControltype == "20")
                {
                    foreach (var kp in WinSpreadProcess.GetDanhMuc("GetDMKhoangSan"))
                    {
                        if (kp.Key == tableCellRowValue.RowValue[idxSelectedValue])
                        {
                            tableCellRowValue.RowValue[idxValue] = kp.Value;
                            break;
                        }
                    }
                    return;
                }
                else if (strControltype == "62")
                {
                    foreach (var kp in WinSpreadProcess.GetDanhMuc("GetDMKSBVMT"))
                    {
                        if (kp.Key == tableCellRowValue.RowValue[idxSelectedValue])
                        {
                            tableCellRowValue.RowValue[idxValue] = kp.Value;
                            break;
                        }
                    }
                    return;
                }
                else if (strControltype == "53")
                {
                    foreach (var kp in WinSpreadProcess.GetDMYKienKiemToan())
                    {
                        if (kp.Key == tableCellRowValue.RowValue[idxSelectedValue])
                        {
                            tableCellRowValue.RowValue[idxValue] = kp.Value;
                            break;
                        }
                    }
                    return;
                }
                else if (strControltype == "90")
                {
                    foreach (var kp in WinSpreadProcess.GetMaTieuMuc())
                    {
                        if (kp.Key == tableCellRowValue.RowValue[idxSelectedValue])
                        {
                            tableCellRowValue.RowValue[idxValue] = kp.Value;
                            break;
                        }
                    }
                    return;
                }
                else if (strControltype == "91")
                {
                    foreach (var kp in WinSpreadProcess.GetDMNganhCoThuNhapCap())
                    {
                        if (kp.Key == tableCellRowValue.RowValue[idxSelectedValue])
                        {
                            tableCellRowValue.RowValue[idxValue] = kp.Value;
                            break;
                        }
                    }
                    return;
                }
                else if (strControltype == "92")
                {
                    foreach (var kp in WinSpreadProcess.GetDMChuong())
                    {
                        if (kp.Key == tableCellRowValue.RowValue[idxSelectedValue])
                        {
                            tableCellRowValue.RowValue[idxValue] = kp.Value;
                            break;
                        }
                    }
                    return;
                }
                else if (strControltype == "93")
                {
                    foreach (var kp in WinSpreadProcess.GetDMNganHang())
                    {
                        if (kp.Key == tableCellRowValue.RowValue[idxSelectedValue])
                        {
                            tableCellRowValue.RowValue[idxValue] = kp.Value;
                            break;
                        }
                    }
                    return;
                }
                else if (strControltype == "98")
                {
                    foreach (var kp in WinSpreadProcess.GetDMNganHangKBNN())
                    {
                        if (kp.Key == tableCellRowValue.RowValue[idxSelectedValue])
                        {
                            tableCellRowValue.RowValue[idxValue] = kp.Value;
                            break;
                        }
                    }
                    return;
                }
                else if (strControltype == "51")
                {
                    // Unlike its neighbours, this catalogue is read from
                    // HTKKWinDictionaryDiaDanh.KyPhatSinhHoanThue instead of from
                    // WinSpreadProcess.
                    foreach (var kp in HTKKWinDictionaryDiaDanh.KyPhatSinhHoanThue)
                    {
                        if (kp.Key == tableCellRowValue.RowValue[idxSelectedValue])
                        {
                            tableCellRowValue.RowValue[idxValue] = kp.Value;
                            break;
                        }
                    }
                    return;
                }
                else if (strControltype == "39")
                {
                    foreach (var kp in WinSpreadProcess.GetDanhMuc("GetDMThueTieuThuDB"))
                    {
                        if (kp.Key == tableCellRowValue.RowValue[idxSelectedValue])
                        {
                            tableCellRowValue.RowValue[idxValue] = kp.Value;
                            break;
                        }
                    }
                    return;
                }
                else if (strControltype == "42")
                {
                    foreach (var kp in WinSpreadProcess.GetDanhMuc("GetDichVuThueTieuThuDB"))
                    {
                        if (kp.Key == tableCellRowValue.RowValue[idxSelectedValue])
                        {
                            tableCellRowValue.RowValue[idxValue] = kp.Value;
                            break;
                        }
                    }
                    return;
                }
                else if (strControltype == "36")
                {
                    // Like branch 35, a null selected value makes ContainsKey throw, and the
                    // exception is rethrown by the outer catch.
                    Dictionary<string, string> dic = WinSpreadProcess.GetDanhMuc("GetDMThan");

                    if (dic.ContainsKey(tableCellRowValue.RowValue[idxSelectedValue]))
                    {
                        foreach (KeyValuePair<string, string> kp in dic)
                        {
                            if (kp.Key.Equals(tableCellRowValue.RowValue[idxSelectedValue]))
                            {
                                tableCellRowValue.RowValue[idxValue] = kp.Value;
                                break;
                            }
                        }
                    }
                    return;
                }
                else if (strControltype == "3")
                {
                    // Types 3, 4 and 5 are reverse lookups: the selected cell holds a dictionary
                    // value, and the key is written to the target. ContainsValue and the loop both
                    // scan every entry, so if two keys share the same value, the first one in
                    // enumeration order is used.
                    Dictionary<string, string> dicQuanHe = HTKKWinDictionaryDiaDanh.QuanHe;

                    if (dicQuanHe.ContainsValue(tableCellRowValue.RowValue[idxSelectedValue]))
                    {
                        foreach (KeyValuePair<string, string> kp in dicQuanHe)
                        {
                            if (kp.Value.Equals(tableCellRowValue.RowValue[idxSelectedValue]))
                            {
                                tableCellRowValue.RowValue[idxValue] = kp.Key;
                                break;
                            }
                        }
                    }
                    return;
                }
                else if (strControltype == "4")
                {
                    Dictionary<string, string> dicQuocTich = HTKKWinDictionaryDiaDanh.QuocTich;

                    if (dicQuocTich.ContainsValue(tableCellRowValue.RowValue[idxSelectedValue]))
                    {
                        foreach (KeyValuePair<string, string> kp in dicQuocTich)
                        {
                            if (kp.Value.Equals(tableCellRowValue.RowValue[idxSelectedValue]))
                            {
                                tableCellRowValue.RowValue[idxValue] = kp.Key;
                                break;
                            }
                        }
                    }
                    return;
                }
                else if (strControltype == "5")
                {
                    Dictionary<string, string> dicTinh = HTKKWinDictionaryDiaDanh.dicTinhTP;

                    if (dicTinh.ContainsValue(tableCellRowValue.RowValue[idxSelectedValue]))
                    {
                        foreach (KeyValuePair<string, string> kp in dicTinh)
                        {
                            if (kp.Value.Equals(tableCellRowValue.RowValue[idxSelectedValue]))
                            {
                                tableCellRowValue.RowValue[idxValue] = kp.Key;
                                break;
                            }
                        }
                    }
                    return;
                }
                else if (strControltype == "6")
                {
                    // Types 6 and 7 go back to forward lookups: the selected cell holds the key in
                    // dicQuanHuyen or dicPhuongXa, and the value stored under it is written.
                    Dictionary<string, string> dicHuyen = HTKKWinDictionaryDiaDanh.dicQuanHuyen;

                    if (dicHuyen.ContainsKey(tableCellRowValue.RowValue[idxSelectedValue]))
                    {
                        foreach (KeyValuePair<string, string> kp in dicHuyen)
                        {
                            if (kp.Key.Equals(tableCellRowValue.RowValue[idxSelectedValue]))
                            {
                                tableCellRowValue.RowValue[idxValue] = kp.Value;
                                break;
                            }
                        }
                    }
                    return;
                }
                else if (strControltype == "7")
                {
                    Dictionary<string, string> dicXa = HTKKWinDictionaryDiaDanh.dicPhuongXa;

                    if (dicXa.ContainsKey(tableCellRowValue.RowValue[idxSelectedValue]))
                    {
                        foreach (KeyValuePair<string, string> kp in dicXa)
                        {
                            if (kp.Key.Equals(tableCellRowValue.RowValue[idxSelectedValue]))
                            {
                                tableCellRowValue.RowValue[idxValue] = kp.Value;
                                break;
                            }
                        }
                    }
                    return;
                }
                else if (strControltype != null && strControltype.Length > 3 && 
                         strControltype.Substring(0, 3) == "DC_")
                {
                    #region Selected value here

                    // The whole control-type string, prefix included, selects the shared
                    // catalogue. A string of exactly "DC_" fails the Length > 3 test and does
                    // nothing.
                    Dictionary<string, string> dic = WinSpreadProcess.GetDMDungChung(strControltype);

                    if (dic.ContainsKey(tableCellRowValue.RowValue[idxSelectedValue]))
                    {
                        foreach (KeyValuePair<string, string> kp in dic)
                        {
                            if (kp.Key.Equals(tableCellRowValue.RowValue[idxSelectedValue]))
                            {
                                tableCellRowValue.RowValue[idxValue] = kp.Value;
                                break;
                            }
                        }
                    }
                    #endregion
                }
            }
            catch (Exception erExc)
            {
                // The error is logged under this method's name, then rethrown so the caller can
                // react.
                HTKKFile.Log(System.Reflection.MethodBase.GetCurrentMethod().Name, erExc);
                throw erExc;
            }
        }

        /// <summary>
        /// Fills RowValue[idxCell] from the value already in RowValue[idxChildCell]. Type 25 copies
        /// the text unchanged. Other types with no case here do nothing. Exceptions are logged and
        /// rethrown.
        /// </summary>
        public static void GetValueFromChildCell(HTKKCMCRowValue tableCellRowValue, string strControltype, int idxCell, int idxChildCell)
        {
            string code;
            try
            {
                switch (strControltype)
                {
                    case "25":
                        tableCellRowValue.RowValue[idxCell] = tableCellRowValue.RowValue[idxChildCell];
                        break;

                    case "8":
                        // An empty child cell skips the lookup, so the target keeps its old
                        // content.
                        if (!ConvertHelpers.IsNulOrEmpty(tableCellRowValue.RowValue[idxChildCell]))
                        {
                            // This reverse-looks-up the child text among the CoQuanThueQuanLy
                            // values. SingleOrDefault throws if two entries share that value, and
                            // that exception is rethrown. When no entry matches, the default
                            // pair's Key is null and nothing is written.
                            code = HTKKWinDictionaryDiaDanh.CoQuanThueQuanLy.SingleOrDefault(k => k.Value == tableCellRowValue.RowValue[idxChildCell]).Key;

                            // Keys of four characters or fewer are ignored. Otherwise the first
                            // three characters plus "00" form the parent code; for example,
                            // "12345" becomes "12300", and that code is passed to
                            // GetTenCoQuanThueCapCuc with the same header flag as
                            // GetValueFromSelectedCell uses.
                            if (code != null && code.Length > 3) tableCellRowValue.RowValue[idxCell] = HTKKWinDictionaryDiaDanh.GetTenCoQuanThueCapCuc(code.Substring(0, 3) + "00", WinSettings.ToKhaiInfo.FolderName.ToLower() == "header");
                        }
                        break;
                }
            }
            catch (Exception erExc)
            {
                HTKKFile.Log(System.Reflection.MethodBase.GetCurrentMethod().Name, erExc);
                throw erExc;
            }
        }

        /// <summary>
        /// Single-cell form of the type 8 lookup. It works from a child code string instead of a
        /// row and always assigns cellinfo.Value, even when nothing matches. A null childValue
        /// fails on Length, and the error is logged and rethrown.
        /// </summary>
        public static void GetValueFromChildCell(HTKKCMCCellInfo cellinfo, string strControltype, string childValue)
        {
            string code;
            try
            {
                switch (strControltype)
                {
                    case "8":
                        // The parent code is the first three characters plus "00", so "12345"
                        // becomes "12300". A child code shorter than three characters becomes an
                        // empty string, and no key is expected to match it.
                        childValue = childValue.Length >= 3 ? childValue.Substring(0, 3) + "00" : string.Empty;
                        // Selecting .Key from the matched pair gives back the key itself, so code
                        // is either the parent key or null. When it is null, the cell is cleared
                        // by the assignment below.
                        code = HTKKWinDictionaryDiaDanh.CoQuanThueCapCuc.FirstOrDefault(k => k.Key == childValue).Key;
                        // Outside the header folder, the key is cut down to the part after its
                        // first '-', trimmed of spaces. A key with no '-' makes the index [1]
                        // throw, and that error is logged and rethrown.
                        if (!string.IsNullOrEmpty(code) && WinSettings.ToKhaiInfo.FolderName.ToLower() != "header") code = code.Split('-')[1].Trim();
                        cellinfo.Value = code;
                        break;
                }
            }
            catch (Exception erExc)
            {
                HTKKFile.Log(System.Reflection.MethodBase.GetCurrentMethod().Name, erExc);
                throw erExc;
            }
        }

        /// <summary>
        /// Derives a parent code from a child code and stores it only when cellinfo.Value is still
        /// empty, so a parent code already chosen is never overwritten. Unlike the methods above,
        /// errors are logged and not rethrown.
        /// </summary>
        public static void GetParentCodeFromChildCell(HTKKCMCCellInfo cellinfo, string strControltype, string childValue)
        {
            try
            {
                switch (strControltype)
                {
                    case "9":
                        // Type 9 parent code: the first three characters plus "00", the same rule
                        // as the type 8 lookups.
                        childValue = childValue.Length >= 3 ? childValue.Substring(0, 3) + "00" : string.Empty;
                        if (string.IsNullOrEmpty(cellinfo.Value)) cellinfo.Value = childValue;
                        break;

                    case "6":
                        // Type 6 parent code: just the first three characters, with no "00"
                        // suffix, so "12345" becomes "123".
                        childValue = childValue.Length >= 3 ? childValue.Substring(0, 3) : string.Empty;
                        if (string.IsNullOrEmpty(cellinfo.Value)) cellinfo.Value = childValue;
                        break;

                }
            }
            catch (Exception erExc)
            {
                HTKKFile.Log(System.Reflection.MethodBase.GetCurrentMethod().Name, erExc);
            }
        }

        /// <summary>
        /// Fills an empty cell with the parent's name, given a code. For type 9 the code must
        /// already be the full parent key, such as the output of GetParentCodeFromChildCell,
        /// because it is compared unchanged. Errors are logged and not rethrown.
        /// </summary>
        public static void GetParentNameFromChildCell(HTKKCMCCellInfo cellinfo, string strControltype, string code)
        {
            try
            {
                string name = "";
                switch (strControltype)
                {
                    case "9":
                        name = HTKKWinDictionaryDiaDanh.CoQuanThueCapCuc.FirstOrDefault(k => k.Key == code).Key;
                        if (!string.IsNullOrEmpty(name))
                        {
                            // Keeps the text after the first '-' of the matched key, trimmed. A
                            // key with no '-' throws here, and the error ends up in the swallowing
                            // catch.
                            name = name.Split('-')[1].Trim();
                            if (string.IsNullOrEmpty(cellinfo.Value)) cellinfo.Value = name;
                        }
                        break;

                    case "6":
                        // The code is cut to its first three characters, the same type 6 rule as
                        // in GetParentCodeFromChildCell.
                        code = code.Length >= 3 ? code.Substring(0, 3) : string.Empty;
                        // This is a reverse lookup in dicTinhTP: the three-character code is
                        // matched against the values, and the key that holds it is the name. The
                        // first match in enumeration order wins.
                        name = HTKKWinDictionaryDiaDanh.dicTinhTP.FirstOrDefault(k => k.Value == code).Key;
                        if (!string.IsNullOrEmpty(name))
                        {
                            if (string.IsNullOrEmpty(cellinfo.Value)) cellinfo.Value = name;
                        }
                        break;
                }
            }
            catch (Exception erExc)
            {
                HTKKFile.Log(System.Reflection.MethodBase.GetCurrentMethod().Name, erExc);
            }
        }


        /// <summary>
        /// Row form of GetParentCodeFromChildCell. It uses the same three-character rules: "00" is
        /// appended for type 9 and not for type 6. The target slot is written only when the derived
        /// code is non-empty and the slot is still empty.
        /// </summary>
        public static void GetParentCodeFromChildCellInTable(HTKKCMCRowValue tableCellRowValue, string strControltype, int idxValue, string childenCode)
        {
            try
            {
                string code;

                if (strControltype == "9")
                {
                    code = childenCode.Length >= 3 ? childenCode.Substring(0, 3) + "00" : string.Empty;
                    if (!ConvertHelpers.IsNulOrEmpty(code) && string.IsNullOrEmpty(tableCellRowValue.RowValue[idxValue])) tableCellRowValue.RowValue[idxValue] = code;
                }

                if (strControltype == "6")
                {
                    code = childenCode.Length >= 3 ? childenCode.Substring(0, 3) : string.Empty;
                    if (!ConvertHelpers.IsNulOrEmpty(code) && string.IsNullOrEmpty(tableCellRowValue.RowValue[idxValue])) tableCellRowValue.RowValue[idxValue] = code;
                }

            }
            catch (Exception erExc)
            {
                HTKKFile.Log(System.Reflection.MethodBase.GetCurrentMethod().Name, erExc);
            }
        }

        /// <summary>
        /// Row form of GetParentNameFromChildCell, with the same lookups. Unlike the cell form, it
        /// overwrites RowValue[idxValue] whenever a name is found, even if the slot already holds
        /// text. Errors are logged and not rethrown.
        /// </summary>
        public static void GetParentNameFromChildCellInTable(HTKKCMCRowValue tableCellRowValue, string strControltype, int idxValue, string parentCode)
        {
            try
            {
                string name = "";

                if (strControltype == "9")
                {
                    name = HTKKWinDictionaryDiaDanh.CoQuanThueCapCuc.FirstOrDefault(k => k.Key == parentCode).Key;
                    if (!string.IsNullOrEmpty(name))
                    {
                        name = name.Split('-')[1].Trim();
                        tableCellRowValue.RowValue[idxValue] = name;
                    }
                }

                if (strControltype == "6")
                {
                    parentCode = parentCode.Length >= 3 ? parentCode.Substring(0, 3) : string.Empty;
                    name = HTKKWinDictionaryDiaDanh.dicTinhTP.FirstOrDefault(k => k.Value == parentCode).Key;
                    if (!string.IsNullOrEmpty(name))
                    {
                        tableCellRowValue.RowValue[idxValue] = name;
                    }
                }

            }
            catch (Exception erExc)
            {
                HTKKFile.Log(System.Reflection.MethodBase.GetCurrentMethod().Name, erExc);
            }
        }
        #region Backup - Restore XML File

        //Tạo file backup dữ liệu tờ khai
        public static void WinDoWorkBackup(string pathFile)
        {
            try
            {
                // Zips the whole DATAFILES directory into pathFile, with progress text written to
                // the console. Message "0007" is shown only after Save returns. Any failure is
                // logged and swallowed, so the caller gets no sign that the backup did not happen.
                using (ZipFile zip = new ZipFile())
                {
                    zip.StatusMessageTextWriter = System.Console.Out;
                    zip.AddDirectory(HTKKConfig.DATAFILES);
                    zip.Save(pathFile);
                    TAX.HTKK.Utilities.Control.frmMessage frmMes = new TAX.HTKK.Utilities.Control.frmMessage("0007", "3", "1", "Thông báo");
                    frmMes.ShowDialog();
                }
            }
            catch (Exception erExc)
            {
                HTKKFile.Log(System.Reflection.MethodBase.GetCurrentMethod().Name, erExc);
            }
        }

        //Khôi phục dữ liệu tờ khai từ file đã backup
        public static void WinDoWorkRestore(string pathFile)
        {
            try
            {
                // Extracts every entry into DATAFILES and replaces existing files without asking.
                // Files in DATAFILES that are not in the archive are left in place. Message "0008"
                // is shown only when extraction finishes.
                using (ZipFile zip = ZipFile.Read(pathFile))
                {
                    zip.ExtractAll(HTKKConfig.DATAFILES, Ionic.Zip.ExtractExistingFileAction.OverwriteSilently);

                    TAX.HTKK.Utilities.Control.frmMessage frmMes = new TAX.HTKK.Utilities.Control.frmMessage("0008", "3", "1", "Thông báo");
                    frmMes.ShowDialog();
                }
            }
            catch (Exception erExc)
            {
                HTKKFile.Log(System.Reflection.MethodBase.GetCurrentMethod().Name, erExc);
                throw; // tệp sao lưu hỏng: để ProgressForm/StartForm báo lỗi cho người dùng
            }
        }
        #endregion Backup - Restore XML File

        /// <summary>
        /// Change value True/False to 1/0
        /// </summary>
        /// <param name="value"></param>
        public static void ChangeValue(ref string value, string controlType)
        {

            // Only control type 2 is converted. Exactly "True" (case-sensitive) becomes "1", and
            // any other text, including "true" or null, becomes "0". Other control types leave
            // value unchanged.
            try
            {
                if (controlType == "2")
                    if (value == "True")
                        value = "1";
                    else
                        value = "0";

            }
            catch (Exception erExc)
            {
                HTKKFile.Log(System.Reflection.MethodBase.GetCurrentMethod().Name, erExc);
            }
        }

        public static void ReChangeValue(XmlNode xNode, string controlType)
        {
            try
            {
                // Inverse of ChangeValue for control type 2. "1", "true" in any case, or "x" in
                // any case becomes "True", and everything else becomes "False". So "True" goes to
                // "1" and back to "True", and "False" goes to "0" and back to "False".
                if (controlType == "2")
                {
                    if (xNode.InnerXml == "1" || xNode.InnerXml.ToUpper() == "TRUE" || xNode.InnerXml.ToUpper() == "X")
                        xNode.InnerXml = "True";
                    else
                        xNode.InnerXml = "False";
                }
                else if (controlType == "14")
                {
                    DateTime valTime; valTime = new DateTime();
                    // Control type 14 reformats text stored as yyyy-MM-dd into dd/MM/yyyy for
                    // display. Text that does not parse in the stored format is left unchanged.
                    if (DateTime.TryParseExact(xNode.InnerXml, "yyyy-MM-dd", System.Globalization.CultureInfo.CurrentCulture, System.Globalization.DateTimeStyles.None, out valTime))
                    {
                        xNode.InnerXml = valTime.ToString("dd/MM/yyyy");
                    }

                }
            }
            catch (Exception erExc)
            {
                // Errors here are logged and not rethrown, so the node may keep its original text.
                HTKKFile.Log(System.Reflection.MethodBase.GetCurrentMethod().Name, erExc);
            }
        }
    }
}
