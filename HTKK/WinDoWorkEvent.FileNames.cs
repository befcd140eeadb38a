/*
 * Fills FarPoint export spreads from declaration sheet data, builds export file names for
 * declarations and converts packed data files, handing several steps to per-declaration methods
 * that GetMethod looks up by name and that run on WinSettings.InstanceClass.
 * SetFPSpreadExpExcelAfterExport writes values into an export spread and then calls an optional
 * SetFPSpreadExp hook; CreateButton and event_Leave likewise call a hook only when one is found.
 * getFileName and GetFileNameExcel compose names from the tax office prefix, the tax code, a form
 * code, a period part and a revision part, and getFileName takes its period text from GetKyKeKhai.
 * WinDoWorkConvert unpacks a zip into a scratch folder, converts the XML files for the current tax
 * code and shows the outcome in a message dialog. Most methods catch every exception, log it under
 * the method name and return a neutral value.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml;
using System.Reflection;
using System.Diagnostics;
using TAX.HTKK.Utilities.Core;
using TAX.HTKK.Business;
using TAX.HTKK.Utilities.Entity;
using TAX.HTKK.Utilities.Control;
using FarPoint.Win.Spread;
using System.Linq;
using Ionic.Zip;

namespace HTKK
{
    public partial class WinDoWorkEvent
    {
        #region Bind bang trung17 nguoi phu thuoc
        /// <summary>
        /// Sheet infos and export sheets are paired by index, so winFpExp needs at least as many
        /// sheets as sheetInfos has entries. For each sheet the static header cells are written
        /// first, then for each table its header cells, data rows and footer cells in that order,
        /// so a later write wins where cells overlap. An exception stops all remaining filling,
        /// skips the hook and is only logged.
        /// </summary>
        public static void SetFPSpreadExpExcelAfterExport(FarPoint.Win.Spread.FpSpread winFpForm, FarPoint.Win.Spread.FpSpread winFpExp, List<HTKKCMCSheetInfo> sheetInfos)
        {
            try
            {
                //set gia tri tren cac sheet
                for (int i = 0; i < sheetInfos.Count; i++)
                {
                    // A null entry leaves its sheet untouched, but later entries still map to
                    // their own sheet index.
                    if (sheetInfos[i] == null)
                    {
                        continue;
                    }

                    SheetView sheetView = winFpExp.Sheets[i];
                    // Protect is set on every sheet that has a non-null entry, whether or not it
                    // has any cells to fill.
                    sheetView.Protect = true;
                    //1.fill header
                    var cells = sheetInfos[i].StaticCells;
                    for (int j = 0; j < cells.Count; j++)
                    {
                        // Static cells carry their own row and column in CellTemplate; Value and
                        // DefaultValue both go to SetCellAfterExportExcel.
                        SetCellAfterExportExcel(sheetView, cells[j].CellTemplate.RowIndex, cells[j].CellTemplate.ColIndex, cells[j].Controltype, cells[j].Value, cells[j].DefaultValue);
                    }
                    //2.fill cac bang
                        var tables = sheetInfos[i].Tables;
                        for (int k = 0; k < tables.Count; k++)
                        {
                            //fill cac cell static
                            for (int j = 0; j < tables[k].Header.StaticCells.Count; j++)
                            {
                                SetCellAfterExportExcel(sheetView,
                                    tables[k].Header.StaticCells[j].CellTemplate.RowIndex, tables[k].Header.StaticCells[j].CellTemplate.ColIndex,
                                    tables[k].Header.StaticCells[j].Controltype, tables[k].Header.StaticCells[j].Value,
                                    tables[k].Header.StaticCells[j].DefaultValue);
                            }

                            //fill data of table
                            HTKKCMCSheetInfo sinf = sheetInfos[i];
                            // The list is rebuilt for each table; an entry matches when the sheet
                            // name followed directly by the menu ID equals it, e.g. sheet name
                            // 02TH with menu ID 95 gives 02TH95.
                            string[] arrChecked = ("05-1BK-QTT-TNCN33;" +
                                                  "05-2BK-QTT-TNCN33;" +
                                                  "05-3BK-QTT-TNCN33;" +
                                                  "05-DS-TNCN39;" +
                                                  "BC26/AC68;" +
                                                  "02TH95;" +
                                                  "01-1/BK-XSBHĐC31").Split(';');
                            // Only a listed sheet whose table has more than 500 rows takes the
                            // bulk path; a table of exactly 500 rows is still written cell by
                            // cell.
                            if (arrChecked.Contains(sinf.SheetName + WinSettings.ToKhaiInfo.MenuID)
                                && (sheetInfos[i].Tables[k].RowsValues.Count > 500))
                            {
                                // Layout is suspended and automatic calculation switched off while
                                // BindDataLargeAfterExport writes the rows, then both are
                                // restored; an exception in between jumps to the catch without
                                // restoring them.
                                winFpExp.SuspendLayout();
                                sheetView.AutoCalculation = false;
                                WinSpreadProcess.BindDataLargeAfterExport(sheetView, sinf, k, null);
                                sheetView.AutoCalculation = true;
                                winFpExp.ResumeLayout();
                            }
                            else
                            {
                                // Row m of the table lands on DataLocationTemplateRowStart + m, so
                                // with a start row of 10 the third value row (m = 2) goes to row
                                // 12. Each value takes its column from the RowsInfo cell at the
                                // same position, so every RowValue must hold at least as many
                                // entries as RowsInfo.Cells.
                                for (int m = 0; m < tables[k].RowsValues.Count; m++)
                                {
                                    for (int c = 0; c < tables[k].RowsInfo.Cells.Count; c++)
                                    {
                                        SetCellAfterExportExcel(sheetView,
                                            tables[k].Location.DataLocationTemplateRowStart + m, tables[k].RowsInfo.Cells[c].CellTemplate.ColIndex,
                                            tables[k].RowsInfo.Cells[c].Controltype, tables[k].RowsValues[m].RowValue[c],
                                            tables[k].RowsInfo.Cells[c].DefaultValue);
                                    }
                                }
                            }

                            //fill footer 
                            for (int j = 0; j < tables[k].Footer.StaticCells.Count; j++)
                            {
                                //Fill
                                SetCellAfterExportExcel(sheetView,
                                    tables[k].Footer.StaticCells[j].CellTemplate.RowIndex, tables[k].Footer.StaticCells[j].CellTemplate.ColIndex,
                                    tables[k].Footer.StaticCells[j].Controltype, tables[k].Footer.StaticCells[j].Value,
                                    tables[k].Footer.StaticCells[j].DefaultValue);
                            }

                        }
                }

                //custom method in event win for button
                MethodInfo methodInfo = GetMethod("SetFPSpreadExp");
                // The hook is optional; when found it runs after all standard filling and receives
                // the export spread, the sheet infos and the shared WinSettings period,
                // declaration, common and header objects, in that positional order.
                if (methodInfo != null)
                {
                    methodInfo.Invoke(WinSettings.InstanceClass, new object[] { winFpExp, sheetInfos, WinSettings.TTPeriodInfo, WinSettings.ToKhaiInfo, WinSettings.TTinChung, WinSettings.HTKKHeaderInfo });
                }
            }
            catch (Exception ex)
            {
                // Errors are logged and not rethrown, so a caller cannot tell a partly filled
                // spread from a full one.
                HTKKFile.Log(MethodInfo.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>
        /// Turns each sheet node into an HTKKSheetInMenu numbered from 0 in node order; a missing
        /// attribute becomes an empty string, and an empty node list gives an empty list.
        /// </summary>
        public static List<HTKKSheetInMenu> getAllSheetInMenu(XmlNodeList nodeSheet)
        {
            List<HTKKSheetInMenu> listSheetInMenu = new List<HTKKSheetInMenu>();
            for (int i = 0; i < nodeSheet.Count; i++)
            {
                HTKKSheetInMenu item = new HTKKSheetInMenu();
                item.stt = i;
                item.dataFile = nodeSheet[i].Attributes["ID"] == null ? "" : nodeSheet[i].Attributes["ID"].Value;
                item.sheetName = nodeSheet[i].Attributes["SheetName"] == null ? "" : nodeSheet[i].Attributes["SheetName"].Value;
                item.Active = nodeSheet[i].Attributes["Active"] == null ? "" : nodeSheet[i].Attributes["Active"].Value;
                item.dataFile = nodeSheet[i].Attributes["DataFile"] == null ? "" : nodeSheet[i].Attributes["DataFile"].Value;
                // Each node reads VersionXML from its own parent, so the parent must exist, and
                // sheets under different parents can carry different versions.
                item.version = nodeSheet[i].ParentNode.Attributes["VersionXML"] == null ? "" : nodeSheet[i].ParentNode.Attributes["VersionXML"].Value;
                listSheetInMenu.Add(item);
            }
            return listSheetInMenu;
        }

        /// <summary>
        /// Looks up a per-sheet hook named CreateButton_ followed by the sheet index, e.g.
        /// CreateButton_2 for sheet 2, and returns quietly when none exists.
        /// </summary>
        public static void CreateButton(FpSpread winFpSpread, int sheetIndex)
        {
            try
            {
                MethodInfo methodInfo = GetMethod("CreateButton_" + sheetIndex);
                if (methodInfo == null)
                {
                    return;
                }
                // Arguments are matched to the hook's parameters by name, not position, so a hook
                // may declare any subset of the names below in any order.
                ParameterInfo[] paramInfos = methodInfo.GetParameters();
                object[] param = new object[paramInfos.Length];
                for (int i = 0; i < paramInfos.Length; i++)
                {
                    // A parameter whose name is not listed here stays null in the argument array.
                    switch (paramInfos[i].Name)
                    {
                        case "winFpSpread":
                            param[i] = winFpSpread;
                            break;
                        case "sView":
                            // sView is the sheet at sheetIndex of the same spread, so sheetIndex
                            // must be a valid sheet index.
                            param[i] = winFpSpread.Sheets[sheetIndex];
                            break;
                        case "ToKhaiInfo":
                            param[i] = WinSettings.ToKhaiInfo;
                            break;
                        case "TTinChung":
                            param[i] = WinSettings.TTinChung;
                            break;
                        case "PeriodInfo":
                            param[i] = WinSettings.TTPeriodInfo;
                            break;
                        case "HeaderInfo":
                            param[i] = WinSettings.HTKKHeaderInfo;
                            break;
                    }
                }
                // An exception thrown inside the hook reaches the catch below wrapped in a
                // TargetInvocationException and is only logged.
                methodInfo.Invoke(WinSettings.InstanceClass, param);
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodInfo.GetCurrentMethod().Name, ex);
            }
        }
        #endregion

        #region HTKK tung dong

        /// <summary>
        /// Runs the hook named by strFunction with the spread and the four control lists and
        /// returns its bool result. A missing hook counts as success and returns true, while any
        /// exception, including a hook that returns null or a non-bool value, gives false.
        /// </summary>
        public static bool event_Leave(FarPoint.Win.Spread.FpSpread axfpsPhuLuc, List<CheckBox> listCheckBox, List<MaskedTextBox> listMaskedTextBox, List<ComboBox> listCombobox, List<RadioButton> listRadioButton, string strFunction)
        {
            bool result = false;
            try
            {
                MethodInfo methodInfo = GetMethod(strFunction);
                if (methodInfo != null)
                {
                    // Arguments are passed by position, so the hook must take exactly these five
                    // parameters in this order; a different count makes Invoke throw and the
                    // result false.
                    object[] paramArr = new object[5];
                    paramArr[0] = axfpsPhuLuc;
                    paramArr[1] = listCheckBox;
                    paramArr[2] = listMaskedTextBox;
                    paramArr[3] = listCombobox;
                    paramArr[4] = listRadioButton;
                    result = (bool)methodInfo.Invoke(WinSettings.InstanceClass, paramArr);
                }
                else
                {
                    return true;
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodInfo.GetCurrentMethod().Name, ex);
                result = false;
            }
            return result;
        }
        /// <summary>
        /// Loads VersionToKhai.XML by a relative path, so it is resolved against the current
        /// working directory, and returns every Menu element directly under Root whose ID attribute
        /// equals strMenuID; no match gives an empty node list.
        /// </summary>
        public static XmlNodeList getMenuNode(string strMenuID)
        {
            string xmlPath = "VersionToKhai.XML";

            XmlDataDocument doc = new XmlDataDocument();
            System.IO.FileStream fs = new System.IO.FileStream(xmlPath, System.IO.FileMode.Open, System.IO.FileAccess.Read);
            doc.Load(fs);

            // strMenuID is placed inside single quotes in the query, e.g. 95 gives
            // /Root/Menu[@ID='95'].
            XmlNodeList nodes = doc.SelectNodes("/Root/Menu[@ID='" + strMenuID + "']");

            return nodes;
        }

        #endregion

        #region HTKK
        /// <summary>
        /// Clears and recreates the Old folder under DATAFILES, extracts the whole zip there with
        /// existing files overwritten, and then converts only the XML files lying directly inside
        /// the top-level folder whose name equals the current tax code in HTKKHeaderInfo.mst. The
        /// scratch folder is deleted once the loop ends, whether or not every file converted.
        /// </summary>
        public static void WinDoWorkConvert(string pathFile)
        {
            try
            {
                using (ZipFile zip = ZipFile.Read(pathFile))
                {
                    HTKKFile.Delete_Folder(HTKKConfig.DATAFILES + "Old");
                    HTKKFile.Create_Folder(HTKKConfig.DATAFILES + "Old");
                    zip.ExtractAll(HTKKConfig.DATAFILES + "Old", ExtractExistingFileAction.OverwriteSilently);
                    System.IO.DirectoryInfo odataRoot = new System.IO.DirectoryInfo(HTKKConfig.DATAFILES + "Old");
                    System.IO.DirectoryInfo[] allListFile = odataRoot.GetDirectories();

                    bool checkConvert = true;
                    string strWriteErr = "";
                    // The log sits in the tax code's own data folder, and any earlier log is
                    // deleted first, so the File.Exists check below only sees messages from this
                    // run.
                    string strFilePathErr = HTKKConfig.DATAFILES + "\\" + WinSettings.HTKKHeaderInfo.mst + "\\log_convert.txt";
                    HTKKFile.DeleteFile(strFilePathErr);
                    foreach(System.IO.DirectoryInfo fileName in allListFile)
                    {
                        // Top-level folders for other tax codes in the archive are skipped.
                        if (fileName.Name != WinSettings.HTKKHeaderInfo.mst)
                        {
                            continue;
                        }
                        foreach (System.IO.FileInfo fileToken in fileName.GetFiles("*.xml"))
                        {
                            string filePath = fileToken.FullName;
                            try
                            {
                                string strWriteFile = "";
                                // ConverDataVb6 reports per-file messages through strWriteFile;
                                // each non-empty one is collected on its own line for the log.
                                WinFnProcess.ConverDataVb6(filePath, out strWriteFile);
                                if (!HTKKFormater.isNullString(strWriteFile)) strWriteErr += strWriteFile + "\r\n";
                            }
                            catch(Exception ex)
                            {
                                // The first file that throws marks the run as failed and stops the
                                // remaining files of that folder; messages already collected are
                                // still written.
                                checkConvert = false;
                                break;
                            }
                        }                                                
                    }
                    
                    // The log file is written only when at least one message was collected, and
                    // the File.Exists check below depends on that.
                    if(!HTKKFormater.isNullString(strWriteErr))
                        HTKKFile.saveFile(HTKKConfig.DATAFILES + "\\" + WinSettings.HTKKHeaderInfo.mst, "log_convert.txt", strWriteErr);
                    HTKKFile.Delete_Folder(HTKKConfig.DATAFILES + "Old");

                    // Three outcomes: a failed file shows message 0439; success with logged
                    // messages shows message 0457 and offers to open the log; success with no
                    // messages shows message 0440.
                    if (!checkConvert)
                    {
                        frmMessage frm = new frmMessage("0439", "3", "1", "Thông báo");
                        frm.ShowDialog();
                    }
                    else
                    {
                        if (System.IO.File.Exists(strFilePathErr))
                        {
                            frmMessage frm = new frmMessage("0457", "2", "2", "Thông báo");
                            frm.ShowDialog();
                            if (frm.Yes)
                            {
                                // The directory separator decides how the log is opened.
                                if (System.IO.Path.DirectorySeparatorChar == '\\') Process.Start("notepad.exe", strFilePathErr);
                                else HTKKFile.OpenFile(strFilePathErr); // không có notepad: giao tệp cho trình mở của hệ thống (xdg-open)
                            }
                        }
                        else
                        {
                            frmMessage frm = new frmMessage("0440", "3", "1", "Thông báo");
                            frm.ShowDialog();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodInfo.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>
        /// Joins the first three characters of the tax office name, the normalised tax code, the
        /// form code, a period part and a revision part maloai, with the period layout chosen by
        /// menu ID. For example, the default branch with an office name starting ABC, tax code
        /// 0101234567, form code F01, KieuKy M, Thang 05 and SoLan 2 gives
        /// ABC-0101234567000-F01-M05yyyy-L02, with yyyy the year. Any exception, such as an office
        /// name shorter than three characters, is logged and gives an empty string.
        /// </summary>
        public static string getFileName(HTKKCMCToKhaiInfo ToKhaiInfo, HTKKPeriodInfo PeriodInfo, HTKKHeaderInfo HeaderInfo)
        {
            try
            {
                string strResult = "";
                string strTemp;
                string maFile;
                string mst;
                string maloai;
                string strCQT = HeaderInfo.tenCQTCapCuc;

                string soLan = PeriodInfo.SoLan;
                string kieuKy = GetKyKeKhai(PeriodInfo);
                kieuKy = kieuKy.Replace("/", "");
                mst = HeaderInfo.mst;
                mst = mst.Trim();
                // A 10-digit tax code gets 000 appended to reach 13 characters; a 14-character one
                // has its dashes removed, e.g. 0101234567-001 becomes 0101234567001. Codes of any
                // other length pass through trimmed.
                if (mst.Length == 10)
                {
                    mst = mst + "000";
                }
                else if (mst.Length == 14)
                {
                    mst = mst.Replace("-", "");
                }
                maFile = ToKhaiInfo.MaFile;
                // SoLan as a number 1 to 9 gives L0 plus the SoLan text, 10 and above gives L plus
                // the text, and zero, negative or non-numeric values give L00.
                if (ConvertHelpers.ConvertToInt(PeriodInfo.SoLan, 0) > 0)
                {
                    if (ConvertHelpers.ConvertToInt(PeriodInfo.SoLan, 0) < 10)
                    {
                        maloai = "L0" + soLan;
                    }
                    else
                    {
                        maloai = "L" + soLan;
                    }
                }
                else
                {
                    maloai = "L00";
                }

                // For these four menu IDs with LoaiToKhai T, the revision comes instead from the
                // second static cell of the first sheet, e.g. a value of 3 gives L03, replacing
                // the value computed above.
                if ((ToKhaiInfo.MenuID.Equals("G4") || ToKhaiInfo.MenuID.Equals("N5") || ToKhaiInfo.MenuID.Equals("H5")
                        || ToKhaiInfo.MenuID.Equals("O7")

                    ) && PeriodInfo.LoaiToKhai.Equals("T"))
                {
                    strTemp = ToKhaiInfo.SheetInfos[0].StaticCells[1].Value;
                    if (ConvertHelpers.ConvertToInt(strTemp, 0) < 10)
                    {
                        maloai = "L0" + strTemp;
                    }
                    else
                    {
                        maloai = "L" + strTemp;
                    }
                }
                #region

                // Menu 95 uses a fixed form code and pads the revision by the length of the SoLan
                // text, e.g. 1 gives L001 and 12 gives L012; the period part is Y followed by the
                // year.
                if (ToKhaiInfo.MenuID.Equals("95"))
                {
                    maFile = "02TH";
                    if (PeriodInfo.SoLan.Length == 1)
                    {
                        maloai = "L00" + PeriodInfo.SoLan;
                    }
                    else if (PeriodInfo.SoLan.Length == 2)
                    {
                        maloai = "L0" + PeriodInfo.SoLan;
                    }
                    else
                    {
                        maloai = "L" + PeriodInfo.SoLan;
                    }
                    strResult = strCQT.Substring(0, 3) + "-" + mst + "-" + maFile + "-Y" + PeriodInfo.Nam + "-" + maloai;
                }
                else if (ToKhaiInfo.MenuID.Equals("29"))
                {
                    // Same layout as the default branch at the end.
                    strResult = strCQT.Substring(0, 3) + "-" + mst + "-" + maFile + "-" + PeriodInfo.KieuKy + kieuKy + "-" + maloai;
                }
                else if (ToKhaiInfo.MenuID.Equals("39"))
                {
                    // The from and to months are joined with their slashes removed and no revision
                    // is added, e.g. 01/yyyy and 12/yyyy give 01yyyy12yyyy.
                    strResult = strCQT.Substring(0, 3) + "-" + mst + "-" + maFile + "-" + PeriodInfo.TuThang.Replace("/", "") + PeriodInfo.DenThang.Replace("/", "");
                }
                else if (ToKhaiInfo.MenuID.Equals("33"))
                {
                    // Same month range as menu 39, followed by the revision part.
                    strResult = strCQT.Substring(0, 3) + "-" + mst + "-" + maFile + "-" + PeriodInfo.TuThang.Replace("/", "") + PeriodInfo.DenThang.Replace("/", "") + "-" + maloai;
                }
                else if (ToKhaiInfo.MenuID.Equals("37"))
                {
                    strResult = strCQT.Substring(0, 3) + "-" + mst + "-" + maFile + "-" + PeriodInfo.TuThang.Replace("/", "") + PeriodInfo.DenThang.Replace("/", "") + "-" + maloai;
                }
                #endregion

                else if ("57,52".Contains(ToKhaiInfo.MenuID))
                {
                    // The menu test here is a substring search in the text 57,52; the period is
                    // the from and to days with slashes removed, placed back to back.
                    strResult = strCQT.Substring(0, 3) + "-" + mst + "-" + maFile + "-" + PeriodInfo.TuNgay.Replace("/", "") + PeriodInfo.DenNgay.Replace("/", "") + "-" + maloai;
                }

                #region
                else if (ToKhaiInfo.MenuID.Equals("66") || ToKhaiInfo.MenuID.Equals("61") ||
                    ToKhaiInfo.MenuID.Equals("67") || ToKhaiInfo.MenuID.Equals("G2"))
                {
                    // These menus use only the start date, prefixed by D.
                    strResult = strCQT.Substring(0, 3) + "-" + mst + "-" + maFile + "-D" + PeriodInfo.TuNgay.Replace("/", "") + "-" + maloai;
                }
                else if (ToKhaiInfo.MenuID.Equals("78"))
                {
                    // Menu 78 uses the fixed part 200_BCTC in place of the form code, then both
                    // dates joined by an underscore and the unit code DonViTinhMa.
                    strResult = strCQT.Substring(0, 3) + "-" + mst + "-200_BCTC-" + PeriodInfo.TuNgay.Replace("/", "") + "_" + PeriodInfo.DenNgay.Replace("/", "") + "_" + PeriodInfo.DonViTinhMa + "-" + maloai;
                }
                else if (ToKhaiInfo.MenuID.Equals("A1") || ToKhaiInfo.MenuID.Equals("A3"))
                {
                    // Q0 is written before Quy, so a one-digit quarter gives Q01 to Q04 followed
                    // by the year.
                    strResult = strCQT.Substring(0, 3) + "-" + mst + "-" + maFile + "-Q0" + PeriodInfo.Quy + PeriodInfo.Nam + "-" + maloai;
                }
                else if (ToKhaiInfo.MenuID.Equals("53"))
                {
                    strResult = strCQT.Substring(0, 3) + "-" + mst + "-49_BCTC-" + PeriodInfo.TuNgay.Replace("/", "") + "_" + PeriodInfo.DenNgay.Replace("/", "") + "-" + maloai;
                }
                else if (ToKhaiInfo.MenuID.Equals("10"))
                {
                    strTemp = "";
                    // The date comes from the shared dicVar entry NgayTB03BLP when it is present
                    // and not empty, otherwise from today's date in ddMMyyyy; slashes are removed
                    // in both cases.
                    GeneralFunctions.dicVar.TryGetValue("NgayTB03BLP", out strTemp);
                    if (HTKKFormater.isNullString(strTemp)) strTemp = DateTime.Now.ToString("ddMMyyyy");
                    strResult = strCQT.Substring(0, 3) + "-" + mst + "-03_TBAC_BLP-D" + strTemp.Replace("/", "") + "-" + maloai;
                }
                else if (ToKhaiInfo.MenuID.Equals("30") && PeriodInfo.KieuKy.Equals("Q"))
                {
                    // Menu 30 with quarterly periods uses K followed by both dates joined by an
                    // underscore; menu 30 with any other period type falls through to the default
                    // branch.
                    strResult = strCQT.Substring(0, 3) + "-" + mst + "-" + maFile + "-K" + PeriodInfo.TuNgay.Replace("/", "") + "_" + PeriodInfo.DenNgay.Replace("/", "") + "-" + maloai;
                }

                #endregion
                else
                {
                    // The period type letter is followed by GetKyKeKhai's text with slashes
                    // removed, e.g. Q with 2/yyyy gives Q2yyyy.
                    strResult = strCQT.Substring(0, 3) + "-" + mst + "-" + maFile + "-" + PeriodInfo.KieuKy + kieuKy + "-" + maloai;
                }

                return strResult;
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodInfo.GetCurrentMethod().Name, ex);
                return "";
            }
        }
        /// <summary>
        /// Returns the period as slash-separated text: day/month/year for D, month/year for M,
        /// quarter/year for Q and the year alone for Y. Menu 30 derives its quarter from the month
        /// field of TuNgay, and the last branch also turns D_D into TuNgay_DenNgay and falls back
        /// to the year for any other type. Errors, such as a null menu ID or a TuNgay with fewer
        /// than two slashes, are logged and give an empty string.
        /// </summary>
        public static string GetKyKeKhai(HTKKPeriodInfo PeriodInfo)
        {
            try
            {
                string kieuKy = "";
                String menuID = PeriodInfo.menuID;
                if (PeriodInfo.KieuKy.Equals("D"))
                {
                    kieuKy = (PeriodInfo.Ngay + "/" + PeriodInfo.Thang + "/" + PeriodInfo.Nam);
                }
                #region
                else
                {
                    // For the menus listed here, a period type other than M, Q or Y leaves the
                    // result empty, unlike the last branch, which falls back to the year.
                    if (menuID.Equals("01") || menuID.Equals("02") || menuID.Equals("04") || menuID.Equals("71")
                        || menuID.Equals("36") || menuID.Equals("25") || menuID.Equals("68") || menuID.Equals("14") || menuID.Equals("96")
                        || menuID.Equals("94") || menuID.Equals("18") || menuID.Equals("38") || menuID.Equals("32") || menuID.Equals("34") || menuID.Equals("28") ||
                        menuID.Equals("31") || menuID.Equals("62") || menuID.Equals("D3") || menuID.Equals("D2") || menuID.Equals(("I5")) || menuID.Equals("K9"))
                    {
                        if (PeriodInfo.KieuKy.Equals("M"))
                        {
                            kieuKy = (PeriodInfo.Thang + "/" + PeriodInfo.Nam);
                        }

                        else if (PeriodInfo.KieuKy.Equals("Q"))
                        {
                            kieuKy = (PeriodInfo.Quy + "/" + PeriodInfo.Nam);
                        }

                        else if (PeriodInfo.KieuKy.Equals("Y"))
                        {
                            kieuKy = (PeriodInfo.Nam);
                        }

                        else if (PeriodInfo.KieuKy.Equals("D"))
                        {
                            kieuKy = PeriodInfo.Ngay + "/" + PeriodInfo.Thang + "/" + PeriodInfo.Nam;
                        }
                    }
                    else if (menuID.Equals("30"))
                    {
                        if (PeriodInfo.KieuKy.Equals("Y"))
                        {
                            kieuKy = (PeriodInfo.Nam);
                        }
                        else
                        {
                            // The month part of TuNgay is searched in a fixed text, e.g.
                            // 15/05/yyyy has month 05, found in the second list, giving 2/yyyy; a
                            // month found in none of the first three lists, such as 10 to 12,
                            // gives quarter 4.
                            if ("01,02,03".IndexOf(PeriodInfo.TuNgay.Split('/')[1]) >= 0)
                            {
                                kieuKy = "1/" + PeriodInfo.TuNgay.Split('/')[2];
                            }
                            else if ("04,05,06".IndexOf(PeriodInfo.TuNgay.Split('/')[1]) >= 0)
                            {
                                kieuKy = "2/" + PeriodInfo.TuNgay.Split('/')[2];
                            }
                            else if ("07,08,09".IndexOf(PeriodInfo.TuNgay.Split('/')[1]) >= 0)
                            {
                                kieuKy = "3/" + PeriodInfo.TuNgay.Split('/')[2];
                            }
                            else
                            {
                                kieuKy = "4/" + PeriodInfo.TuNgay.Split('/')[2];
                            }
                        }
                    }
                    else
                    {
                        if (PeriodInfo.KieuKy.Equals("M"))
                        {
                            kieuKy = (PeriodInfo.Thang + "/" + PeriodInfo.Nam);
                        }

                        else if (PeriodInfo.KieuKy.Equals("Q"))
                        {
                            kieuKy = (PeriodInfo.Quy + "/" + PeriodInfo.Nam);
                        }

                        else if (PeriodInfo.KieuKy.Equals("D"))
                        {
                            kieuKy = PeriodInfo.Ngay + "/" + PeriodInfo.Thang + "/" + PeriodInfo.Nam;
                        }
                        else if (PeriodInfo.KieuKy.Equals("D_D"))
                        {
                            // D_D keeps the slashes inside both dates; getFileName removes them
                            // later.
                            kieuKy = PeriodInfo.TuNgay + "_" + PeriodInfo.DenNgay;
                        }
                        else
                        {
                            kieuKy = (PeriodInfo.Nam);
                        }
                    }
                }
                #endregion
                return kieuKy;
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodInfo.GetCurrentMethod().Name, ex);
                return "";
            }
        }
        /// <summary>
        /// Builds the Excel export name from the menu ID and the trimmed, upper-cased folder name.
        /// Menus in the first group get office prefix, tax code, a short code mapped from the
        /// folder, a period and a revision; 68 and 65 get tax code, report code and quarter; 14
        /// gets a fixed name plus quarter; any other menu gets the folder name and year. Errors are
        /// logged and give an empty string.
        /// </summary>
        public static string GetFileNameExcel(HTKKCMCToKhaiInfo ToKhaiInfo, HTKKPeriodInfo PeriodInfo, HTKKHeaderInfo HeaderInfo)
        {
            try
            {
                string mst;
                string cqt;
                string loaiTT;
                string kieuKy;
                string strResult;
                string typeToKhai = PeriodInfo.menuID;
                string folderName = ToKhaiInfo.FolderName;
                folderName = folderName.Trim().ToUpper();
                loaiTT = "";

                // Group membership is a substring search of the menu ID in the comma-separated
                // text.
                if ("52,57,95,39,33,37".Contains(PeriodInfo.menuID))
                {
                    mst = HeaderInfo.mst;
                    if (mst.Trim().Length == 10)
                    {
                        mst = mst.Trim() + "000";
                    }
                    else if (mst.Trim().Length == 14)
                    {
                        mst = mst.Trim().Replace("-", "");
                    }
                    // A folder name with no mapping leaves loaiTT empty, which puts two dashes
                    // side by side in the name.
                    switch (folderName)
                    {
                        case ("05_TNCN"):
                            loaiTT = "05TL";
                            break;
                        case ("05QTT_TNCN"):
                            loaiTT = "05QT";
                            break;
                        case ("05_DS_TNCN"):
                            loaiTT = "05DS";
                            break;
                        case ("02_TNCN_BH"):
                            loaiTT = "02BH";
                            break;
                        case ("02_TNCN_BHDC"):
                            loaiTT = "02BH";
                            break;
                        case ("02_TNCN_XS"):
                            loaiTT = "02XS";
                            break;
                        case ("06_TNCN10"):
                            loaiTT = "06KK";
                            break;
                        case ("09_TNCN"):
                            loaiTT = "09CN";
                            break;
                        case ("02_QTT_TNCN"):
                            loaiTT = "02QT";
                            break;
                        case ("08B_TNCN"):
                            loaiTT = "08BN";
                            break;
                        case ("16_TH_DKNPT"):
                            loaiTT = "02TH";
                            break;
                        default:
                            loaiTT = "";
                            break;
                    }
                    cqt = HeaderInfo.tenCQTCapCuc;
                    cqt = cqt.Substring(0, 3);
                    // Declarations of type C get L00, except when the global WinSettings.MenuID is
                    // 95; the global ID is checked here, not PeriodInfo.menuID.
                    if (PeriodInfo.LoaiToKhai.Equals("C") && !WinSettings.MenuID.Equals("95"))
                    {
                        kieuKy = "L00";
                    }
                    else
                    {
                        string soLan = PeriodInfo.SoLan;
                        // Padding follows the length of the SoLan text: for 16_TH_DKNPT 5 gives
                        // L005 and 12 gives L012, otherwise 5 gives L05; longer values are used as
                        // they are, e.g. 123 gives L123.
                        if (folderName.Equals("16_TH_DKNPT"))
                        {
                            if (soLan.Length == 1)
                            {
                                kieuKy = "L00" + soLan;
                            }
                            else if (soLan.Length == 2)
                            {
                                kieuKy = "L0" + soLan;
                            }
                            else
                            {
                                kieuKy = "L" + soLan;
                            }
                        }
                        else
                        {
                            if (soLan.Length == 1)
                            {
                                kieuKy = "L0" + soLan;
                            }
                            else
                            {
                                kieuKy = "L" + soLan;
                            }
                        }
                    }
                    // The period part depends on the folder: the year for 16_TH_DKNPT, the month
                    // range without revision for 05_DS_TNCN, the month range plus revision for the
                    // two QTT folders and the day range plus revision for all others.
                    if (folderName.Equals("16_TH_DKNPT"))
                    {
                        strResult = cqt + "-" + mst + "-" + loaiTT + "-Y" + PeriodInfo.Nam + "-" + kieuKy;
                    }
                    else if (folderName.Equals("05_DS_TNCN"))
                    {
                        strResult = cqt + "-" + mst + "-" + loaiTT + "-" + PeriodInfo.TuThang.Replace("/", "") + PeriodInfo.DenThang.Replace("/", "");
                    }
                    else if (folderName.Equals("05QTT_TNCN") || folderName.Equals("02_QTT_TNCN"))
                    {
                        strResult = cqt + "-" + mst + "-" + loaiTT + "-" + PeriodInfo.TuThang.Replace("/", "") + PeriodInfo.DenThang.Replace("/", "") + "-" + kieuKy;
                    }
                    else
                    {
                        strResult = cqt + "-" + mst + "-" + loaiTT + "-" + PeriodInfo.TuNgay.Replace("/", "") + PeriodInfo.DenNgay.Replace("/", "") + "-" + kieuKy;
                    }
                }
                else if (typeToKhai.Equals("68") || typeToKhai.Equals("65"))
                {
                    mst = HeaderInfo.mst;
                    if (mst.Trim().Length == 10)
                    {
                        mst = mst.Trim() + "000";
                    }
                    else if (mst.Trim().Length == 14)
                    {
                        mst = mst.Trim().Replace("-", "");
                    }
                    // Only BC26_AC and 01_AC set a report code; e.g. folder 01_AC, tax code
                    // 0101234567 and Quy 3 give 0101234567000-BC01AC-03 followed by the year.
                    if (folderName.Equals("BC26_AC"))
                    {
                        loaiTT = "BC26AC";
                    }
                    else if (folderName.Equals("01_AC"))
                    {
                        loaiTT = "BC01AC";
                    }
                    strResult = mst + "-" + loaiTT + "-0" + PeriodInfo.Quy + PeriodInfo.Nam;
                }
                else if (typeToKhai.Equals("14"))
                {
                    // Only the quarter and year vary here; the tax code and office are not part of
                    // the name.
                    strResult = "BC7_AC_0" + PeriodInfo.Quy + PeriodInfo.Nam;
                }
                else
                {
                    // Any other menu gets the folder name and the year, e.g. FOLDER_yyyy.
                    strResult = folderName + "_" + PeriodInfo.Nam;
                }
                return strResult;
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodInfo.GetCurrentMethod().Name, ex);
                return "";
            }
        }


        #endregion
    }
}
