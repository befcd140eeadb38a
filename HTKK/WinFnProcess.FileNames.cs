/*
 * Keeps three shared WinSettings objects in step and builds the file names and template paths used
 * to save and open a declaration. BindToKhaiInfoToTTinChung copies form, period and taxpayer
 * header data into WinSettings.TTinChung, and BindTTChungToToKhaiInfo copies a subset of those
 * fields back the other way. GetFileNameToSave and the first GetDataFileNameExtend turn period
 * fields into name fragments, and the second GetDataFileNameExtend places such a fragment in the
 * data folder for the current tax code. The template getters map a form's folder name and XML
 * version to Excel or Xml template locations. Except for GetQuyByThang, each method catches
 * exceptions and logs them through HTKKFile.Log; only BindToKhaiInfoToTTinChung rethrows, and the
 * string builders return an empty string instead.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Linq;
using System.Windows.Forms;
using System.Xml.XPath;
using System.Xml;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Model;
using TAX.HTKK.Business;
using TAX.HTKK.Utilities.Core;
using TAX.HTKK.Utilities.Entity;

namespace HTKK
{
    public partial class WinFnProcess
    {   
        //Cot cac thong tin cua To khai trong TTinChung
        public static void BindToKhaiInfoToTTinChung()
        {
            // Every assignment reads from the shared WinSettings objects, so ToKhaiInfo,
            // TTPeriodInfo and HTKKHeaderInfo must already be filled before this runs, or
            // TTinChung receives their null or default values.
            try
            {
                //Bind data to ttChungInfo
                WinSettings.TTinChung.maDVu = HTKKConfig.MA_DICH_VU;
                // Service name, version and provider come from HTKKConfig and not from the
                // declaration, so they always describe the running program rather than the file
                // that was loaded.
                WinSettings.TTinChung.tenDVu = HTKKConfig.TEN_DICH_VU;
                WinSettings.TTinChung.pbanDVu = HTKKConfig.VERSION;
                WinSettings.TTinChung.ttinNhaCCapDVu = HTKKConfig.THONG_TIN_NHA_CUNG_CAP;
                WinSettings.TTinChung.maTKhai = WinSettings.ToKhaiInfo.MaToKhai;
                WinSettings.TTinChung.tenTKhai = WinSettings.ToKhaiInfo.TenToKhai;
                WinSettings.TTinChung.moTaBMau = WinSettings.ToKhaiInfo.MoTaBieuMau;

                // The XML version chosen depends on the declaration type: type "B" takes
                // VersionKBSXML and every other type, including null, takes VersionXML.
                if (WinSettings.TTPeriodInfo.LoaiToKhai == "B")
                {
                    WinSettings.TTinChung.pbanTKhaiXML = WinSettings.ToKhaiInfo.VersionKBSXML;
                }
                else
                {
                    WinSettings.TTinChung.pbanTKhaiXML = WinSettings.ToKhaiInfo.VersionXML;
                }

                // Period fields are copied one to one; kyKKhai here comes from
                // TTPeriodInfo.kyKKhai, while the reverse method writes it back into
                // TTPeriodInfo.Nam.
                WinSettings.TTinChung.loaiTKhai = WinSettings.TTPeriodInfo.LoaiToKhai;
                WinSettings.TTinChung.soLan = WinSettings.TTPeriodInfo.SoLan;
                WinSettings.TTinChung.kieuKy = WinSettings.TTPeriodInfo.KieuKy;
                WinSettings.TTinChung.kyKKhai = WinSettings.TTPeriodInfo.kyKKhai;
                WinSettings.TTinChung.kyKKhaiTuNgay = WinSettings.TTPeriodInfo.TuNgay;
                WinSettings.TTinChung.kyKKhaiDenNgay = WinSettings.TTPeriodInfo.DenNgay;
                WinSettings.TTinChung.kyKKhaiTuThang = WinSettings.TTPeriodInfo.TuThang;
                WinSettings.TTinChung.kyKKhaiDenThang = WinSettings.TTPeriodInfo.DenThang;

                WinSettings.TTinChung.maCQTNoiNop = WinSettings.HTKKHeaderInfo.maCQTNoiNop;
                WinSettings.TTinChung.tenCQTNoiNop = WinSettings.HTKKHeaderInfo.tenCQTNoiNop;
                WinSettings.TTinChung.maCQTCapCuc = WinSettings.HTKKHeaderInfo.maCQTCapCuc;
                WinSettings.TTinChung.tenCQTCapCuc = WinSettings.HTKKHeaderInfo.tenCQTCapCuc;

                WinSettings.TTinChung.maDonViTinh = WinSettings.TTPeriodInfo.DonViTinhMa;
                WinSettings.TTinChung.tenDonViTinh = WinSettings.TTPeriodInfo.DonViTinhTen;
                WinSettings.TTinChung.ngay = WinSettings.TTPeriodInfo.Ngay;
                // The preparation date and the ward are always blanked here instead of being taken
                // from any source object.
                WinSettings.TTinChung.ngayLapTKhai = "";
                WinSettings.TTinChung.nguoiKy = WinSettings.HTKKHeaderInfo.nguoiKy;
                // The signing date is always today's local date; in a .NET custom format the "/"
                // is the current culture's date separator, so the text matches dd/MM/yyyy only on
                // cultures that use a slash.
                WinSettings.TTinChung.ngayKy = DateTime.Now.ToString("dd/MM/yyyy");
                WinSettings.TTinChung.nganhNgheKD = WinSettings.HTKKHeaderInfo.nganhNgheKD;
                
                WinSettings.TTinChung.mst = WinSettings.HTKKHeaderInfo.mst;
                WinSettings.TTinChung.tenNNT = WinSettings.HTKKHeaderInfo.tenNNT;
                WinSettings.TTinChung.dchiNNT = WinSettings.HTKKHeaderInfo.dchiNNT;
                WinSettings.TTinChung.phuongXa = "";
                WinSettings.TTinChung.maHuyenNNT = WinSettings.HTKKHeaderInfo.maHuyenNNT;
                WinSettings.TTinChung.tenHuyenNNT = WinSettings.HTKKHeaderInfo.tenHuyenNNT;
                WinSettings.TTinChung.maTinhNNT = WinSettings.HTKKHeaderInfo.maTinhNNT;
                WinSettings.TTinChung.tenTinhNNT = WinSettings.HTKKHeaderInfo.tenTinhNNT;
                WinSettings.TTinChung.dthoaiNNT = WinSettings.HTKKHeaderInfo.dthoaiNNT;
                WinSettings.TTinChung.faxNNT = WinSettings.HTKKHeaderInfo.faxNNT;
                WinSettings.TTinChung.emailNNT = WinSettings.HTKKHeaderInfo.emailNNT;

                WinSettings.TTinChung.mstDLyThue = WinSettings.HTKKHeaderInfo.mstDLyThue;
                WinSettings.TTinChung.tenDLyThue = WinSettings.HTKKHeaderInfo.tenDLyThue;
                WinSettings.TTinChung.dchiDLyThue = WinSettings.HTKKHeaderInfo.dchiDLyThue;
                WinSettings.TTinChung.maHuyenDLyThue = WinSettings.HTKKHeaderInfo.maHuyenDLyThue;
                WinSettings.TTinChung.tenHuyenDLyThue = WinSettings.HTKKHeaderInfo.tenHuyenDLyThue;

                List<string> lstMenuID = new List<string> { "73", "56" };
                if (lstMenuID.Contains(WinSettings.MenuID))
                {
                    WinSettings.TTinChung.maHuyenDLyThue = WinSettings.HTKKHeaderInfo.maHuyenDLyThue;
                    WinSettings.TTinChung.maTinhDLyThue = WinSettings.HTKKHeaderInfo.tenTinhDLyThue;
                }
                // These agent fields are copied for every menu, whatever happened in the branch
                // above.
                WinSettings.TTinChung.tenTinhDLyThue = WinSettings.HTKKHeaderInfo.tenTinhDLyThue;
                WinSettings.TTinChung.maTinhDLyThue = WinSettings.HTKKHeaderInfo.maTinhDLyThue;
                WinSettings.TTinChung.dthoaiDLyThue = WinSettings.HTKKHeaderInfo.dthoaiDLyThue;
                WinSettings.TTinChung.faxDLyThue = WinSettings.HTKKHeaderInfo.faxDLyThue;
                WinSettings.TTinChung.emailDLyThue = WinSettings.HTKKHeaderInfo.emailDLyThue;
                WinSettings.TTinChung.soHDongDLyThue = WinSettings.HTKKHeaderInfo.soHDongDLyThue;
                WinSettings.TTinChung.ngayKyHDDLyThue = WinSettings.HTKKHeaderInfo.ngayKyHDDLyThue;
                WinSettings.TTinChung.tenNVienDLyThue = WinSettings.HTKKHeaderInfo.tenNVienDLyThue;
                WinSettings.TTinChung.cchiHNghe = WinSettings.HTKKHeaderInfo.cchiHNghe;

                WinSettings.TTinChung.thang = WinSettings.TTPeriodInfo.Thang;
                WinSettings.TTinChung.quy = WinSettings.TTPeriodInfo.Quy;
                WinSettings.TTinChung.nam = WinSettings.TTPeriodInfo.Nam;
                // Month, quarter and year are copied as strings with no check that they agree with
                // the period type.
                WinSettings.TTinChung.SoTKNganHang = WinSettings.HTKKHeaderInfo.SoTKNganHang;

                WinSettings.TTinChung.TenDonViChuQuan = WinSettings.HTKKHeaderInfo.TenDonViChuQuan;
                WinSettings.TTinChung.MaSoThueDonViChuQuan = WinSettings.HTKKHeaderInfo.MaSoThueDonViChuQuan;
            }
            catch (Exception ex)
            {
                // The failure is logged under this method's name and then rethrown, so callers see
                // the exception and TTinChung may be left with only the fields copied before it.
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
                throw;
            }
        }

        //Cot cac thong tin cua To khai trong HTKKHeaderInfo
        public static void BindTTChungToToKhaiInfo()
        {
            // The reverse copy is not a mirror of BindToKhaiInfoToTTinChung: service fields, unit,
            // month and quarter are not copied back, some TTinChung fields are only reset, and the
            // agent district and province codes are assigned to themselves.
            try
            {
                WinSettings.ToKhaiInfo.MaToKhai = WinSettings.TTinChung.maTKhai;
                WinSettings.ToKhaiInfo.TenToKhai = WinSettings.TTinChung.tenTKhai;
                WinSettings.ToKhaiInfo.MoTaBieuMau = WinSettings.TTinChung.moTaBMau;

                // The version read from TTinChung goes into VersionXMLOld, so the version stored
                // with the data is kept apart from the form's current VersionXML.
                WinSettings.ToKhaiInfo.VersionXMLOld = WinSettings.TTinChung.pbanTKhaiXML;
                WinSettings.TTPeriodInfo.LoaiToKhai = WinSettings.TTinChung.loaiTKhai;
                WinSettings.TTPeriodInfo.SoLan = WinSettings.TTinChung.soLan;
                WinSettings.TTPeriodInfo.KieuKy = WinSettings.TTinChung.kieuKy;
                // The period text kyKKhai is stored in TTPeriodInfo.Nam here.
                WinSettings.TTPeriodInfo.Nam = WinSettings.TTinChung.kyKKhai;
                WinSettings.TTPeriodInfo.TuNgay = WinSettings.TTinChung.kyKKhaiTuNgay;
                WinSettings.TTPeriodInfo.DenNgay = WinSettings.TTinChung.kyKKhaiDenNgay;
                WinSettings.TTPeriodInfo.TuThang = WinSettings.TTinChung.kyKKhaiTuThang;
                WinSettings.TTPeriodInfo.DenThang = WinSettings.TTinChung.kyKKhaiDenThang;

                WinSettings.HTKKHeaderInfo.maCQTNoiNop = WinSettings.TTinChung.maCQTNoiNop;
                WinSettings.HTKKHeaderInfo.tenCQTNoiNop = WinSettings.TTinChung.tenCQTNoiNop;
                WinSettings.HTKKHeaderInfo.maCQTCapCuc = WinSettings.TTinChung.maCQTCapCuc;
                WinSettings.HTKKHeaderInfo.tenCQTCapCuc = WinSettings.TTinChung.tenCQTCapCuc;

                // Preparation date and signer are cleared and the signing date reset to today, so
                // these values are not restored from the loaded data.
                WinSettings.TTinChung.ngayLapTKhai = "";
                WinSettings.HTKKHeaderInfo.SoTKNganHang = WinSettings.TTinChung.SoTKNganHang;

                WinSettings.HTKKHeaderInfo.TenDonViChuQuan = WinSettings.TTinChung.TenDonViChuQuan;
                WinSettings.HTKKHeaderInfo.MaSoThueDonViChuQuan = WinSettings.TTinChung.MaSoThueDonViChuQuan;

                WinSettings.TTinChung.nguoiKy = "";
                WinSettings.TTinChung.ngayKy = DateTime.Now.ToString("dd/MM/yyyy");

                WinSettings.HTKKHeaderInfo.nganhNgheKD = WinSettings.TTinChung.nganhNgheKD;

                WinSettings.HTKKHeaderInfo.mst = WinSettings.TTinChung.mst;

                WinSettings.HTKKHeaderInfo.tenNNT = WinSettings.TTinChung.tenNNT;

                WinSettings.HTKKHeaderInfo.dchiNNT = WinSettings.TTinChung.dchiNNT;


                WinSettings.TTinChung.phuongXa = "";
                WinSettings.TTinChung.maHuyenNNT = WinSettings.TTinChung.maHuyenNNT;
                WinSettings.HTKKHeaderInfo.tenHuyenNNT = WinSettings.TTinChung.tenHuyenNNT;
                WinSettings.TTinChung.maTinhNNT = WinSettings.TTinChung.maTinhNNT;
                WinSettings.HTKKHeaderInfo.tenTinhNNT = WinSettings.TTinChung.tenTinhNNT;
                WinSettings.HTKKHeaderInfo.dthoaiNNT = WinSettings.TTinChung.dthoaiNNT;
                WinSettings.HTKKHeaderInfo.faxNNT = WinSettings.TTinChung.faxNNT;
                WinSettings.HTKKHeaderInfo.emailNNT = WinSettings.TTinChung.emailNNT;

                WinSettings.HTKKHeaderInfo.mstDLyThue = WinSettings.TTinChung.mstDLyThue;
                WinSettings.HTKKHeaderInfo.tenDLyThue = WinSettings.TTinChung.tenDLyThue;
                WinSettings.HTKKHeaderInfo.dchiDLyThue = WinSettings.TTinChung.dchiDLyThue;

                WinSettings.TTinChung.maHuyenDLyThue = WinSettings.TTinChung.maHuyenDLyThue;
                WinSettings.HTKKHeaderInfo.tenHuyenDLyThue = WinSettings.TTinChung.tenHuyenDLyThue;

                WinSettings.TTinChung.maTinhDLyThue = WinSettings.TTinChung.maTinhDLyThue;
                WinSettings.HTKKHeaderInfo.tenTinhDLyThue = WinSettings.TTinChung.tenTinhDLyThue;

                WinSettings.HTKKHeaderInfo.dthoaiDLyThue = WinSettings.TTinChung.dthoaiDLyThue;
                WinSettings.HTKKHeaderInfo.faxDLyThue = WinSettings.TTinChung.faxDLyThue;
                WinSettings.HTKKHeaderInfo.emailDLyThue = WinSettings.TTinChung.emailDLyThue;
                WinSettings.HTKKHeaderInfo.soHDongDLyThue = WinSettings.TTinChung.soHDongDLyThue;
                WinSettings.HTKKHeaderInfo.ngayKyHDDLyThue = WinSettings.TTinChung.ngayKyHDDLyThue;
                WinSettings.HTKKHeaderInfo.tenNVienDLyThue = WinSettings.TTinChung.tenNVienDLyThue;
                WinSettings.HTKKHeaderInfo.cchiHNghe = WinSettings.TTinChung.cchiHNghe;
            }
            catch (Exception ex)
            {
                // Unlike the forward copy, this logs and does not rethrow, so a failure leaves the
                // three objects partly copied with no signal to the caller.
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }


        //Lay ten file khi luu du lieu to khai
        public static string GetFileNameToSave(HTKKCMCToKhaiInfo ToKhaiInfo, HTKKPeriodInfo periodInfo, HTKKHeaderInfo HeaderInfo)
        {
            // Starts empty so that any exception below still ends in an empty string being
            // returned.
            string fileName = string.Empty;

            try
            {
                string strNameMaCQThue, strLan;

                // Only the first three characters of the parent tax office name are used; a null
                // name or one shorter than three characters makes Substring throw, and the method
                // then returns an empty string.
                string strTenCQTCapCuc = HeaderInfo.tenCQTCapCuc;
                // The tax code comes from the shared WinSettings header, not from the HeaderInfo
                // argument; it is padded with zeros to 13 characters before dashes are removed, so
                // a 10-digit code gains "000" while a 14-character code with one dash becomes 13
                // digits.
                strNameMaCQThue = WinSettings.HTKKHeaderInfo.mst.PadRight(13, '0').Replace("-", "");

                // SoLan is left-padded to two digits, so "3" becomes "L03"; a null SoLan throws
                // here and the result is empty.
                strLan = "L" + periodInfo.SoLan.PadLeft(2, '0');

                // Example: a name starting "ABC", padded code 0101234567000 and MaFile "XYZ" give
                // "ABC-0101234567000-XYZ" before the period parts are added.
                fileName = strTenCQTCapCuc.Substring(0, 3) + "-" + strNameMaCQThue + "-" + ToKhaiInfo.MaFile;
                // Only KieuKy "11" adds a year segment, prefixed "-Y".
                if (periodInfo.KieuKy == "11")
                {
                    fileName = fileName + "-Y" + periodInfo.Nam;
                }

                // The single & evaluates both comparisons, which are both null-safe, so a null or
                // empty TuThang just skips this segment.
                if (periodInfo.TuThang != null & periodInfo.TuThang != "")
                {
                    // TuThang is the only period part that gets a leading dash; DenThang, TuNgay
                    // and DenNgay below are appended straight after it with their slashes removed.
                    fileName = fileName + "-" + periodInfo.TuThang.Replace("/", "");
                }
                if (periodInfo.DenThang != null & periodInfo.DenThang != "")
                {
                    fileName += periodInfo.DenThang.Replace("/", "");
                }
                if (periodInfo.TuNgay != null & periodInfo.TuNgay != "")
                {
                    fileName += periodInfo.TuNgay.Replace("/", "");
                }
                if (periodInfo.DenNgay != null & periodInfo.DenNgay != "")
                {
                    fileName += periodInfo.DenNgay.Replace("/", "");
                }
                // The retry segment always ends the name, e.g. "...-L03".
                fileName = fileName + "-" + strLan;

            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
                fileName = string.Empty;
            }

            return fileName;
        }

        //Lay ten file luu to khai
        public static string GetDataFileNameExtend(HTKKPeriodInfo periodInfo)
        {
            // The result is only the period and version tail of a data file name; the second
            // overload adds folder, program version and data file name around it.
            string strFileName = "";

            try
            {
                string sDVTMarker = "";
                string sVersionXML = periodInfo.VersionXML;
                string sThang = periodInfo.Thang;
                string sNgay = periodInfo.Ngay;
                string sQuy = periodInfo.Quy;
                string sNam = periodInfo.Nam;
                string sMenuID = periodInfo.menuID;

                // Dots are stripped from the XML version, so "2.0.1" becomes "201"; a null or
                // empty version becomes an empty string.
                sVersionXML = !string.IsNullOrEmpty(sVersionXML) ? sVersionXML.Replace(".", "") : string.Empty;

                // Menu IDs are wrapped in tildes so that a lookup for "~" + menuID + "~" matches a
                // whole entry and not part of a longer ID.
                string strTMhtoan = "~98~92~08~40~42~44~M8~M9~K2~K3~J9~J8~J7~E2~E3~E4~E5~E6~E7~E9~D7~D8~D9~";
                string strMenuID2CT = "~J3~";

                if (strTMhtoan.IndexOf("~" + periodInfo.menuID + "~", 0) > 0)
                {
                    // The marker is set only for values "1", "2" and "3"; any other value leaves
                    // it empty, and a null TieuMucHachToanVal for a listed menu throws and the
                    // method returns an empty string.
                    if (periodInfo.TieuMucHachToanVal.Equals("1"))
                        sDVTMarker = "DT";
                    else if (periodInfo.TieuMucHachToanVal.Equals("2"))
                        sDVTMarker = "KTN";
                    else if (periodInfo.TieuMucHachToanVal.Equals("3"))
                        sDVTMarker = "CD";
                }
                //Bo sung cho co truong hop xuat 2 file QDINH voi 2 IDFile khac nhau
                if (periodInfo.KieuKy == "M")
                {
                    if (strTMhtoan.IndexOf("~" + periodInfo.menuID + "~", 0) > 0)
                    {
                        // For a listed menu the name starts with "_" plus the unit code when one
                        // is set, then the marker, then month and year and the version, e.g. unit
                        // "X", marker "DT", version "201" give "_XDT_" + Thang + Nam + "_201".
                        strFileName = (!string.IsNullOrEmpty(periodInfo.DonViTinhMa) ? "_" + periodInfo.DonViTinhMa : "") + sDVTMarker + "_" + periodInfo.Thang + periodInfo.Nam + "_" + sVersionXML;
                    }
                    else
                        strFileName = periodInfo.Thang + periodInfo.Nam + "_" + sVersionXML;
                }
                else if (periodInfo.KieuKy == "Q")
                {
                    // Quarter names carry the month range only when HTKKFormater.isNullString
                    // reports neither TuThang nor DenThang as null.
                    if (!HTKKFormater.isNullString(periodInfo.TuThang) && !HTKKFormater.isNullString(periodInfo.DenThang))
                    {
                        if (periodInfo.menuID.Equals("42") || (strTMhtoan.IndexOf("~" + periodInfo.menuID + "~", 0) > 0))
                        {
                            // Menu 42 and the listed menus put the marker first; the quarter is
                            // written after a literal "Q0", so Quy "3" becomes "Q03".
                            strFileName = sDVTMarker + "Q0" + periodInfo.Quy + periodInfo.Nam + "_" + periodInfo.TuThang.Replace("/", "") + "_" + periodInfo.DenThang.Replace("/", "") + "_" + sVersionXML;
                        }
                        else
                        {
                            strFileName = "Q0" + periodInfo.Quy + periodInfo.Nam + "_" + periodInfo.TuThang.Replace("/", "") + "_" + periodInfo.DenThang.Replace("/", "") + "_" + sVersionXML;
                        }
                    }
                    else if (periodInfo.menuID.Equals("A1"))
                    {
                        // Menu A1 without a month range uses year, day range, unit code and
                        // version; TuNgay or DenNgay null throws and the result is empty.
                        strFileName = periodInfo.Nam + "_" + periodInfo.TuNgay.Replace("/", "") + "_" + periodInfo.DenNgay.Replace("/", "") + "_" + periodInfo.DonViTinhMa + "_" + sVersionXML;
                    }
                    else if (periodInfo.menuID.Equals("A1") || periodInfo.menuID.Equals("A3"))
                    {
                        strFileName = "Q0" + periodInfo.Quy + periodInfo.Nam + "_" + sVersionXML;
                    }
                    else if (periodInfo.menuID.Equals("10") || periodInfo.menuID.Equals("67"))
                    {
                        // Menus 10 and 67 drop the "Q" letter and keep only "0" plus quarter and
                        // year.
                        strFileName = "0" + periodInfo.Quy + periodInfo.Nam + "_" + sVersionXML;
                    }
                    else
                    {
                        // Any other quarterly menu gets "Q0", quarter, year and version with no
                        // month range.
                        strFileName = "Q0" + periodInfo.Quy + periodInfo.Nam + "_" + sVersionXML;
                    }
                }
                else if (periodInfo.KieuKy == "Y")
                {
                    // Menus 93, 89, 44, 42 and the listed menus always include the month range; a
                    // null TuThang or DenThang throws here and the result is empty.
                    if (periodInfo.menuID.Equals("93") || periodInfo.menuID.Equals("89") || periodInfo.menuID.Equals("44") || periodInfo.menuID.Equals("42") || (strTMhtoan.IndexOf("~" + periodInfo.menuID + "~", 0) > 0))
                    {
                        strFileName = (!string.IsNullOrEmpty(periodInfo.DonViTinhMa) ? "_" + periodInfo.DonViTinhMa : "") + sDVTMarker + "_" + periodInfo.Nam + "_" + periodInfo.TuThang.Replace("/", "") + "_" + periodInfo.DenThang.Replace("/", "") + "_" + sVersionXML;
                    }
                    else if (periodInfo.menuID.Equals("95"))
                    {
                        // Menu 95 uses the retry count unpadded, so SoLan "3" gives "L3", unlike
                        // the two-digit form in GetFileNameToSave.
                        strFileName = "L" + periodInfo.SoLan + "_" + periodInfo.Nam + "_" + sVersionXML;
                    }
                    else if (!HTKKFormater.isNullString(periodInfo.TuThang) && !HTKKFormater.isNullString(periodInfo.DenThang))
                    {
                        // Other yearly menus include the month range only when both ends are
                        // present.
                        strFileName = periodInfo.Nam + "_" + periodInfo.TuThang.Replace("/", "") + "_" + periodInfo.DenThang.Replace("/", "") + "_" + sVersionXML;
                    }
                    else
                    {
                        // Without a month range, menus 78, 53, 83, E8, K8, 03, N8 and J3 use the
                        // day range instead, each with its own extra parts; all other yearly menus
                        // end up as year and version alone.
                        if (periodInfo.menuID.Equals("78"))
                        {
                            strFileName = periodInfo.Nam + "_" + periodInfo.TuNgay.Replace("/", "") + "_" + periodInfo.DenNgay.Replace("/", "") + "_" + periodInfo.DonViTinhMa + "_" + sVersionXML;
                        }
                        else if (periodInfo.menuID.Equals("53") || periodInfo.menuID.Equals("83"))
                        {
                            strFileName = periodInfo.Nam + "_" + periodInfo.TuNgay.Replace("/", "") + "_" + periodInfo.DenNgay.Replace("/", "") + "_" + sVersionXML;
                        }
                        else if (periodInfo.menuID.Equals("E8"))
                        {
                            // Menu E8 puts the raw TieuMucHachToanVal value in front instead of
                            // the marker letters.
                            strFileName = periodInfo.TieuMucHachToanVal + "_" + periodInfo.Nam + "_" + periodInfo.TuNgay.Replace("/", "") + "_" + periodInfo.DenNgay.Replace("/", "") + "_" + sVersionXML;
                        }
                        else if (periodInfo.menuID.Equals("K8") || periodInfo.menuID.Equals("03") || periodInfo.menuID.Equals("N8") || (strMenuID2CT.IndexOf("~" + periodInfo.menuID + "~") >= 0))
                        {
                            strFileName = periodInfo.Nam + "_" + periodInfo.TuNgay.Replace("/", "") + "_" + periodInfo.DenNgay.Replace("/", "") + "_" + sVersionXML;
                        }
                        else
                            strFileName = periodInfo.Nam + "_" + sVersionXML;
                    }
                }
                else if (periodInfo.KieuKy == "D")
                {
                    // For daily periods, a release number together with a TieuMucHachToanVal value
                    // produces the marker, "_L", the release number, day, month, year and version.
                    if (!HTKKFormater.isNullString(periodInfo.LanXuatBan) && !HTKKFormater.isNullString(periodInfo.TieuMucHachToanVal))
                    {
                        strFileName = sDVTMarker + "_L" + periodInfo.LanXuatBan + "_" + periodInfo.Ngay + periodInfo.Thang + periodInfo.Nam + "_" + sVersionXML;
                    }
                    else if (HTKKFormater.isNullString(periodInfo.LanXuatBan) && !HTKKFormater.isNullString(periodInfo.TieuMucHachToanVal))
                    {
                        // With TieuMucHachToanVal set but no release number, the unit code and
                        // marker lead instead, as in the monthly form.
                        strFileName = (!string.IsNullOrEmpty(periodInfo.DonViTinhMa) ? "_" + periodInfo.DonViTinhMa : "") + sDVTMarker + "_" + periodInfo.Ngay + periodInfo.Thang + periodInfo.Nam + "_" + sVersionXML;
                    }
                    else if (sMenuID == "47" || sMenuID == "K7")
                    {
                        // Menus 47 and K7 add "CTDC" or "LNDC" depending on the CTDC flag; the
                        // fallback below joins the date and version with no underscore between
                        // them.
                        strFileName = periodInfo.Ngay + periodInfo.Thang + periodInfo.Nam + "_" + (periodInfo.CTDC ? "CTDC" : "LNDC") + "_" + sVersionXML;
                    }
                    else
                        strFileName = periodInfo.Ngay + periodInfo.Thang + periodInfo.Nam + sVersionXML;
                }

                else if (periodInfo.KieuKy == "D_D")
                {
                    // KieuKy "D_D" uses only the day range; any unrecognised period type falls to
                    // "_" plus the version.
                    strFileName = periodInfo.TuNgay.Replace("/", "") + "_" + periodInfo.DenNgay.Replace("/", "") + "_" + sVersionXML;
                }

                else strFileName = "_" + sVersionXML;
            }
            catch (Exception ex)
            {
                // Any exception, including a null menuID or period part, is logged and turns the
                // whole result into an empty string.
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
                strFileName = string.Empty;
            }

            return strFileName;
        }

        //Lay ten file luu to khai
        public static string GetDataFileNameExtend(string strDataFileNameSaveExtend, string strVersionXML, string strDataFile)
        {
            string strFileName = string.Empty;

            try
            {
                // The header file is stored once per tax code as DATAFILES\mst\HEADER.xml and
                // ignores the version and extension arguments.
                if (strDataFile == "HEADER")
                    strFileName = string.Format("{0}\\{1}\\{2}.xml", HTKKConfig.DATAFILES, WinSettings.HTKKHeaderInfo.mst, strDataFile);
                else
                    strFileName = HTKKConfig.DATAFILES + "\\" + WinSettings.HTKKHeaderInfo.mst + "\\" + HTKKConfig.VERSION + "_" + strVersionXML + "_" + strDataFile + "_" + strDataFileNameSaveExtend + ".xml";
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
                strFileName = string.Empty;
            }

            return strFileName;
        }

        //Lay ky quy theo thang
        public static List<string> GetQuyByThang(string strThang, string strNam)
        {
            List<string> lstQ = new List<string>();

            // Months T_0001 to T_0012 map three at a time to quarters Q_0001 to Q_0004, with the
            // year appended with no separator; for example T_0005 with strNam gives "Q_0002" +
            // strNam.
            switch (strThang)
            {
                case "T_0001":
                    lstQ.Add("Q_0001" + strNam);
                    break;

                case "T_0002":
                    lstQ.Add("Q_0001" + strNam);
                    break;

                case "T_0003":
                    lstQ.Add("Q_0001" + strNam);
                    break;

                case "T_0004":
                    lstQ.Add("Q_0002" + strNam);
                    break;

                case "T_0005":
                    lstQ.Add("Q_0002" + strNam);
                    break;

                case "T_0006":
                    lstQ.Add("Q_0002" + strNam);
                    break;

                case "T_0007":
                    lstQ.Add("Q_0003" + strNam);
                    break;

                case "T_0008":
                    lstQ.Add("Q_0003" + strNam);
                    break;

                case "T_0009":
                    lstQ.Add("Q_0003" + strNam);
                    break;

                case "T_0010":
                    lstQ.Add("Q_0004" + strNam);
                    break;

                case "T_0011":
                    lstQ.Add("Q_0004" + strNam);
                    break;

                case "T_0012":
                    lstQ.Add("Q_0004" + strNam);
                    break;

                // An unrecognised or null month returns an empty list, never null.
                default:
                    return lstQ;
            }

            return lstQ;
        }

        //Tra ve frm can nhap du lieu
        //dua tren maFlie va versionXML, folderName
        public static string GetInterfaceTemplateExcel(HTKKCMCToKhaiInfo ToKhaiInfo)
        {
            string strPath = string.Empty;

            try
            {
                // The HEADER form has one unversioned template; every other form's Excel template
                // name carries the XML version with its dots removed, e.g. folder "F" and version
                // "2.0.1" give F_201.xls under INTERFACE_TEMPLATES\Excel.
                if (ToKhaiInfo.FolderName == "HEADER")
                    strPath = HTKKConfig.INTERFACE_TEMPLATES + "\\Excel\\" + ToKhaiInfo.FolderName + ".xls";
                else
                    strPath = HTKKConfig.INTERFACE_TEMPLATES + "\\Excel\\" + ToKhaiInfo.FolderName + "_" + ToKhaiInfo.VersionXML.Replace(".", "") + ".xls";
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
                strPath = string.Empty;
            }

            return strPath;
        }
        /// <summary>
        /// Returns the Xml template folder only; the ToKhaiInfo argument is not used.
        /// </summary>
        public static string GetInterfaceTemplateKBSXml(HTKKCMCToKhaiInfo ToKhaiInfo)
        {
            string strPath = string.Empty;

            try
            {
                strPath = HTKKConfig.INTERFACE_TEMPLATES + "\\Xml\\";
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
                strPath = string.Empty;
            }

            return strPath;
        }

        //Duong dan de chay file excel cho in an
        public static string GetReportTemplatesExcel(HTKKCMCToKhaiInfo ToKhaiInfo)
        {
            string strPath = string.Empty;

            try
            {
                // Same naming rule as the input template, but under REPORT_TEMPLATES, so print and
                // input templates must exist separately for each version.
                if (ToKhaiInfo.FolderName == "HEADER")
                    strPath = HTKKConfig.REPORT_TEMPLATES + "\\Excel\\" + ToKhaiInfo.FolderName + ".xls";
                else
                    strPath = HTKKConfig.REPORT_TEMPLATES + "\\Excel\\" + ToKhaiInfo.FolderName + "_" + ToKhaiInfo.VersionXML.Replace(".", "") + ".xls";
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
                strPath = string.Empty;
            }

            return strPath;
        }

        /// <summary>
        /// Builds exactly the same path as GetInterfaceTemplateExcel, so validation reads the input
        /// Excel template.
        /// </summary>
        public static string GetInterfaceTemplateValidate(HTKKCMCToKhaiInfo ToKhaiInfo)
        {
            string strPath = string.Empty;

            try
            {
                if (ToKhaiInfo.FolderName == "HEADER")
                    strPath = HTKKConfig.INTERFACE_TEMPLATES + "\\Excel\\" + ToKhaiInfo.FolderName + ".xls";
                else
                    strPath = HTKKConfig.INTERFACE_TEMPLATES + "\\Excel\\" + ToKhaiInfo.FolderName + "_" + ToKhaiInfo.VersionXML.Replace(".", "") + ".xls";
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
                strPath = string.Empty;
            }

            return strPath;
        }

        /// <summary>
        /// Both branches return the same Xml folder, so the result never depends on the folder
        /// name.
        /// </summary>
        public static string GetInterfaceTemplateXml(HTKKCMCToKhaiInfo ToKhaiInfo)
        {
            string strPath = string.Empty;

            try
            {
                if (ToKhaiInfo.FolderName == "HEADER")
                    strPath = HTKKConfig.INTERFACE_TEMPLATES + "\\Xml\\";
                else
                    strPath = HTKKConfig.INTERFACE_TEMPLATES + "\\Xml\\";
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
                strPath = string.Empty;
            }

            return strPath;
        }
    }



}
