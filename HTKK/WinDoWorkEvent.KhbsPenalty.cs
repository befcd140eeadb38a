/*
 * Builds the text pieces of a declaration identifier and its first barcode, and writes the
 * late-payment day count and penalty formula into the second-to-last sheet of a spreadsheet
 * control. GetPrefix joins a type marker, a fixed digit string, the menu ID, the padded tax code,
 * a period code, strSession and two fixed marker groups. SetUpDataKhbs takes the late-day count
 * from GeneralFunctions and works out a target row from the first two tables of the sheet info. It
 * then stores the formula text returned by GetFormulaTienPNC in a cell. GetFormulaTienPNC splits
 * the late days across fixed date boundaries, gives each segment its own daily rate, and wraps the
 * sum in a rounding IF.
 */
using System;
using FarPoint.Win.Spread;
using TAX.HTKK.Business;
using System.Windows.Forms;
using TAX.HTKK.Utilities.Core;
using TAX.HTKK.Utilities.Entity;
using Ionic.Zip;
using System.Xml.Serialization;
using FarPoint.Win;

namespace HTKK
{
    public partial class WinDoWorkEvent
    {
        /// <summary>
        /// Lay URN id
        /// </summary>
        public static string GetPrefix(HTKKCMCToKhaiInfo ToKhaiInfo, HTKKPeriodInfo PeriodInfo, HTKKHeaderInfo HeaderInfo)
        {
            try
            {
                string Prefix;
                // LoaiToKhai "C" starts the prefix with "aa" and any other value with "bs"; a null
                // LoaiToKhai throws here and the method returns an empty string.
                if (PeriodInfo.LoaiToKhai.Equals("C"))
                {
                    // The Replace turns "5.2.5" into "525", so a "C" declaration with MenuID "01"
                    // begins "aa52501".
                    Prefix = "aa" + "5.2.5".Replace(".", "") + ToKhaiInfo.MenuID;
                }
                else
                {
                    Prefix = "bs" + "5.2.5".Replace(".", "") + ToKhaiInfo.MenuID;
                }
                string mst = HeaderInfo.mst;
                // PadRight fills the tax code with spaces up to 13 characters but never cuts a
                // longer one, so a 10-digit code gains three spaces and a longer code shifts every
                // later field.
                Prefix += mst.PadRight(13, ' ');
                // The period code is the month plus year for "M", "0" plus the quarter plus year
                // for "Q" or "K", and "00" plus year for "Y"; any other KieuKy uses the month, or
                // "00" when it is empty.
                if (PeriodInfo.KieuKy.Equals("M"))
                {
                    Prefix += PeriodInfo.Thang + PeriodInfo.Nam;
                }
                else if (PeriodInfo.KieuKy.Equals("Q") || PeriodInfo.KieuKy.Equals("K"))
                {
                    // This test reads the global WinSettings.TTPeriodInfo, not the PeriodInfo
                    // argument, so menu "30" gets "00" plus year even for quarterly periods.
                    if (WinSettings.TTPeriodInfo.menuID == "30")
                        Prefix += "00" + PeriodInfo.Nam;
                    else
                        Prefix += "0" + PeriodInfo.Quy + PeriodInfo.Nam;
                }
                else if (PeriodInfo.KieuKy.Equals("Y"))
                {
                    Prefix += "00" + PeriodInfo.Nam;
                }
                else
                {
                    // With an empty Thang and Nam "2015" this appends "002015".
                    string thang = string.IsNullOrEmpty(PeriodInfo.Thang) ? "00" : PeriodInfo.Thang;
                    Prefix += thang + PeriodInfo.Nam;
                }
                Prefix += strSession;
                Prefix += "###";
                Prefix += "$$$";
                return Prefix;
            }
            catch (Exception ex)
            {
                // Any exception, such as a null header or period field, is logged and the caller
                // gets an empty string instead of a partial prefix.
                HTKKFile.Log(System.Reflection.MethodInfo.GetCurrentMethod().Name, ex);
                return "";
            }
        }
        /// <summary>
        /// Returns the fiscal year start joined with the declaration start date, plus the period's
        /// from and to dates when UseDate is "1"; failures are logged and give an empty string.
        /// </summary>
        public static string GetPrefixFirstBarcode(HTKKCMCToKhaiInfo ToKhaiInfo, HTKKPeriodInfo PeriodInfo, HTKKHeaderInfo HeaderInfo)
        {
            try
            {                
                string bar = "";
                string useDate = ToKhaiInfo.UseDate;
                if (useDate.Equals("1"))
                {
                    bar = HeaderInfo.NgayBatDauNamTaiChinh + ToKhaiInfo.StartDate + PeriodInfo.TuNgay + PeriodInfo.DenNgay;
                }
                else       
                {
                    bar = HeaderInfo.NgayBatDauNamTaiChinh + ToKhaiInfo.StartDate;
                }
                return bar;
            }
            catch (Exception ex)
            {
                HTKKFile.Log(System.Reflection.MethodInfo.GetCurrentMethod().Name, ex);
                return "";
            }
        }
        //begin tinh han nop
        public static void SetUpDataKhbs(FpSpread winSpread, HTKKPeriodInfo PeriodInfo, bool isClickTongHopSNNC, HTKKHeaderInfo headerInfo = null)
        {
            try
            {
                // KieuKHBS "3" takes the short path that writes only the late-day count into the
                // cell named by "AA_36"; every other value writes the date, the count and the
                // penalty formula.
                if (WinSettings.ToKhaiInfo.KieuKHBS != "3")
                {
                    string sMenuID = PeriodInfo.menuID;
                    int iSoNgayNopCham = GeneralFunctions.SoNgayNopCham(PeriodInfo, headerInfo);
                    DateTime dtHanNop = GeneralFunctions.GetHanNopToKhai(PeriodInfo, headerInfo);
                    string strNgayLapKHBS = PeriodInfo.NgayLapKHBS;

                    // The target is the second-to-last sheet of the control, so a control with
                    // fewer than two sheets gives a negative index, which throws and is logged
                    // then rethrown.
                    int sheetIndex = winSpread.Sheets.Count - 2;
                    int iSoDongDuLieu = 17;
                    // The row starts at 15, and each of the first two tables adds its row count,
                    // or 1 when it has no rows. Example: 3 rows and an empty table give 15 + 3 + 1
                    // = 19, so the formula uses cell BH19.
                    int rowIndex = iSoDongDuLieu - 2;
                    if (WinSettings.ToKhaiInfo.SheetInfos[sheetIndex].Tables.Count > 0)
                    {
                        rowIndex += WinSettings.ToKhaiInfo.SheetInfos[sheetIndex].Tables[0].RowsValues == null || WinSettings.ToKhaiInfo.SheetInfos[sheetIndex].Tables[0].RowsValues.Count == 0 ? 1 : WinSettings.ToKhaiInfo.SheetInfos[sheetIndex].Tables[0].RowsValues.Count;
                        rowIndex += WinSettings.ToKhaiInfo.SheetInfos[sheetIndex].Tables[1].RowsValues == null || WinSettings.ToKhaiInfo.SheetInfos[sheetIndex].Tables[1].RowsValues.Count == 0 ? 1 : WinSettings.ToKhaiInfo.SheetInfos[sheetIndex].Tables[1].RowsValues.Count;
                    }
                    string strFormula = WinDoWorkEvent.GetFormulaTienPNC(0, 0, "BH" + rowIndex, iSoNgayNopCham, PeriodInfo);
                    if (isClickTongHopSNNC)
                    {
                        //TONGHOP LAI CAC TRUONG HOP KHAC DEU MAT
                        winSpread.Sheets[sheetIndex].Cells[19, HTKKFile.ColumnLettersToIndex("BE") - 1].Formula = "BD5";
                        // Whatever is written here is overwritten by the penalty formula further
                        // down unless the menu is "02" or "63".
                        winSpread.Sheets[sheetIndex].Cells[20, HTKKFile.ColumnLettersToIndex("BE") - 1].Formula = "BF5";
                    }
                    //renew: 26/052013
                    winSpread.Sheets[sheetIndex].Cells[4, HTKKFile.ColumnLettersToIndex("BG") - 1].Value = strNgayLapKHBS;
                    if (!sMenuID.Equals("63"))//30/08/2016 menuid =63 da bo bieu so dac biet tai dien
                    {
                        winSpread.Sheets[sheetIndex].Cells[4, HTKKFile.ColumnLettersToIndex("BD") - 1].Value = iSoNgayNopCham.ToString();// day la so ngay nop cham tinh den ngay lap KHBS
                    }

                    // Menus "02" and "63" leave the row 20 BE cell as it is, keeping the BF5 link
                    // when the summary was clicked. Every other menu gets the same formula.
                    if (sMenuID.Equals("02") || sMenuID.Equals("63"))
                    {
                    }
                    else if (sMenuID.Equals("72")) //03/03/2013 : bo tinh 2P2006
                    {
                        winSpread.Sheets[sheetIndex].Cells[20, HTKKFile.ColumnLettersToIndex("BE") - 1].Formula = strFormula;
                    }
                    else if (sMenuID.Equals("01") || sMenuID.Equals("I5"))
                    {
                        winSpread.Sheets[sheetIndex].Cells[20, HTKKFile.ColumnLettersToIndex("BE") - 1].Formula = strFormula;
                    }
                    else
                    {
                        winSpread.Sheets[sheetIndex].Cells[20, HTKKFile.ColumnLettersToIndex("BE") - 1].Formula = strFormula;
                    }


                }
                else
                {                    
                    // The array is used as column then row when the cell is written below.
                    int[] arrayCell = GeneralFunctions.ArrayCellId("AA_36");
                    string sMenuID = PeriodInfo.menuID;
                    int iSoNgayNopCham = GeneralFunctions.SoNgayNopCham(PeriodInfo, headerInfo);
                    // This path counts sheets from SheetInfos rather than from the spread control.
                    int sheetIndex = WinSettings.ToKhaiInfo.SheetInfos.Count - 2;
                    winSpread.Sheets[sheetIndex].Cells[arrayCell[1], arrayCell[0]].Value = iSoNgayNopCham;
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(System.Reflection.MethodInfo.GetCurrentMethod().Name, ex);
                // The exception is logged, then thrown again so the caller also sees the failure.
                throw ex;
            }
        }

        /// <summary>
        /// Builds the text of a spreadsheet formula that multiplies the amount in strColRow by
        /// daily rates over soNgayNC late days, split by where the filing deadline falls relative
        /// to four fixed dates.
        /// </summary>
        public static string GetFormulaTienPNC(int countRowDyn, double soTien, string strColRow, int soNgayNC, HTKKPeriodInfo periodInfor)
        {
            try
            {
                string tleTinhPNC = "";
                int soNgayNopCham = soNgayNC;
                DateTime dtHanNop;
                // The deadline comes from GeneralFunctions with no header info, and it selects
                // which rate band applies below.
                dtHanNop = GeneralFunctions.GetHanNopToKhai(periodInfor, null);
                if (!periodInfor.NgayLapKHBS.Equals(""))
                {
                    DateTime fDate = ConvertHelpers.ConvertToDateTime(periodInfor.NgayLapKHBS, "d/M/yyyy");
                }

                // The boundaries in time order are dtDate1, dtDate2, dtDate4, dtDate3. Each
                // segment has its own rate per day: 0.05% before dtDate2, 0.07% up to dtDate4,
                // 0.05% up to dtDate3 and 0.03% after it.
                DateTime dtDate1 = new DateTime(2013, 7, 1);
                DateTime dtDate2 = new DateTime(2013, 9, 28);
                DateTime dtDate4 = new DateTime(2014, 12, 31);
                DateTime dtDate3 = new DateTime(2016, 6, 30);
                if (DateTime.Compare(dtHanNop, dtDate1) < 0)
                {
                    // This band counts days with TimeSpan.Days, while the later bands use
                    // DateUtils.GetSoNgay.
                    int iNgay1 = (dtDate2 - dtHanNop).Days;
                    int iNgay2 = (dtDate4 - dtDate2).Days;
                    int iNgay3 = (dtDate3 - dtDate4).Days;
                    if (soNgayNopCham > DateUtils.GetSoNgay(dtHanNop, dtDate3))
                    {
                        tleTinhPNC = iNgay1 + "*" + strColRow + "*0.05/100 + " + iNgay2 + "*" + strColRow +
                                     "*0.07/100 + " + iNgay3 + "*" + strColRow + "*0.05/100 + " +
                                     (soNgayNopCham - iNgay1 - iNgay2 - iNgay3) + "*" + strColRow + "*0.03/100";
                    }
                    else if (soNgayNopCham <= DateUtils.GetSoNgay(dtHanNop, dtDate3) &&
                             soNgayNopCham > DateUtils.GetSoNgay(dtHanNop, dtDate4))
                    {
                        tleTinhPNC = iNgay1 + "*" + strColRow + "*0.05/100 + " + iNgay2 + "*" + strColRow +
                                     "*0.07/100 + " + (soNgayNopCham - iNgay1 - iNgay2) + "*" + strColRow + "*0.05/100";
                    }
                    else if (soNgayNopCham <= DateUtils.GetSoNgay(dtHanNop, dtDate4) &&
                             soNgayNopCham > DateUtils.GetSoNgay(dtHanNop, dtDate2))
                    {
                        tleTinhPNC = iNgay1 + "*" + strColRow + "*0.05/100 + " + (soNgayNopCham - iNgay1) + "*" +
                                     strColRow + "*0.07/100";
                    }
                    else
                    {
                        tleTinhPNC = soNgayNopCham + "*" + strColRow + "*0.05/100";
                    }
                }
                else if (DateTime.Compare(dtHanNop, dtDate1) >= 0 && DateTime.Compare(dtHanNop, dtDate4) <= 0)
                {
                    int iNgay1;
                    int iNgay2;
                    // A deadline after dtDate2 leaves no days in the first segment, so all days up
                    // to dtDate4 go into iNgay2.
                    if (DateTime.Compare(dtHanNop, dtDate2) > 0)
                    {
                        iNgay1 = 0;
                        iNgay2 = DateUtils.GetSoNgay(dtHanNop, dtDate4);
                    }
                    else
                    {
                        // One day is added to the GetSoNgay count for the first segment here.
                        iNgay1 = DateUtils.GetSoNgay(dtHanNop, dtDate2) + 1;
                        iNgay2 = DateUtils.GetSoNgay(dtDate2, dtDate4);
                    }

                    int iNgay3 = DateUtils.GetSoNgay(dtDate4, dtDate3);
                    if (soNgayNopCham > DateUtils.GetSoNgay(dtHanNop, dtDate3))
                    {
                        tleTinhPNC = iNgay1 + "*" + strColRow + "*0.07/100 + " + iNgay2 + "*" + strColRow +
                                     "*0.07/100 + " + iNgay3 + "*" + strColRow + "*0.05/100 + " +
                                     (soNgayNopCham - iNgay1 - iNgay2 - iNgay3) + "*" + strColRow + "*0.03/100";
                    }
                    else if (soNgayNopCham <= DateUtils.GetSoNgay(dtHanNop, dtDate3) &&
                             soNgayNopCham > DateUtils.GetSoNgay(dtHanNop, dtDate4))
                    {
                        tleTinhPNC = iNgay1 + "*" + strColRow + "*0.07/100 + " + iNgay2 + "*" + strColRow +
                                     "*0.07/100 + " + (soNgayNopCham - iNgay1 - iNgay2) + "*" + strColRow + "*0.05/100";
                    }
                    else if (soNgayNopCham <= DateUtils.GetSoNgay(dtHanNop, dtDate4) &&
                             soNgayNopCham > DateUtils.GetSoNgay(dtHanNop, dtDate2))
                    {
                        // When the delay is at most 90 days, both segments use 0.05% instead of
                        // 0.07%.
                        if (soNgayNopCham <= 90)// them dieu kien neu ngay nop cham nho hon 90 thi tinh lai phat 0.05
                        {
                            tleTinhPNC = iNgay1 + "*" + strColRow + "*0.05/100 + " + (soNgayNopCham - iNgay1) + "*" +
                                     strColRow + "*0.05/100";
                        }
                        else//neu qua 90 ngay thi tinh nhu binh thuong
                        {
                            tleTinhPNC = iNgay1 + "*" + strColRow + "*0.07/100 + " + (soNgayNopCham - iNgay1) + "*" +
                                     strColRow + "*0.07/100";
                        }
                    }
                    else
                    {
                        tleTinhPNC = soNgayNopCham + "*" + strColRow + "*0.05/100";
                    }
                }
                else if (DateTime.Compare(dtHanNop, dtDate4) > 0 && DateTime.Compare(dtHanNop, dtDate3) <= 0)
                {
                    // Days up to dtDate3 use 0.05% and the rest use 0.03%. Example: with iNgay3
                    // 100, 130 late days and BH19 this gives "100*BH19*0.05/100 +
                    // 30*BH19*0.03/100".
                    int iNgay3 = DateUtils.GetSoNgay(dtHanNop, dtDate3);
                    if (soNgayNopCham > DateUtils.GetSoNgay(dtHanNop, dtDate3))
                    {
                        tleTinhPNC = iNgay3 + "*" + strColRow + "*0.05/100 + " + (soNgayNopCham - iNgay3) + "*" +
                                     strColRow + "*0.03/100";

                    }
                    else
                    {
                        tleTinhPNC = soNgayNopCham + "*" + strColRow + "*0.05/100";
                    }

                }
                else
                {
                    // Deadlines after dtDate3 use 0.03% throughout. Example: 10 days and BH19 give
                    // "10*BH19*0.03/100".
                    tleTinhPNC = soNgayNopCham + "*" + strColRow + "*0.03/100";
                }
                // The tildes around each ID make the search match whole menu IDs only. Listed
                // menus round the penalty to 2 decimals and all others to whole units.
                string strFDate = "~08~44~21~40~42~98~99~93~92~89~";// danh sach nhung to khai can lam tron phat 
                if (strFDate.IndexOf("~" + periodInfor.menuID + "~") >= 0)
                {
                    // The sum appears twice, once in the test and once inside ROUND, and a result
                    // of zero or less becomes 0. Example:
                    // "IF(10*BH19*0.03/100>0,ROUND(10*BH19*0.03/100,0),0)".
                    tleTinhPNC = "IF(" + tleTinhPNC + ">0,ROUND(" + tleTinhPNC + ",2),0)";//round lai phat penal 
                }
                else
                {
                    tleTinhPNC = "IF(" + tleTinhPNC + ">0,ROUND(" + tleTinhPNC + ",0),0)";//round lai phat penal 
                }
                return tleTinhPNC;
            }
            catch (Exception ex)
            {
                HTKKFile.Log(System.Reflection.MethodInfo.GetCurrentMethod().Name, ex);
                throw ex;
            }
        }
    }
}
