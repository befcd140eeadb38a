/*
 * Registers which catalogue items are ticked in a FarPoint spreadsheet opened from an Excel
 * template, one sheet per catalogue. The constructor reads validity periods (parent nodes with
 * StartDate, InterfaceTemplate and DataFile, each holding Sheet children) from the menu node or,
 * for menu 100_14, from HieuLucBangGia.xml; SetDataFile fills catalog and the validity combo, then
 * ReLoadForm opens the template and LoadData fills it. Validities on or after a fixed cutover date
 * (except menu 100_10) use the newer format: item files plus a config whose active list stores
 * ticked ids as "~id~". Older ones keep each tick as the last character of a Cell Value in
 * per-sheet XML files. winFpSpread_ButtonClicked keeps header and parent/child ticks in step and
 * sets isDataChanged, btnGhi_Click writes back in the same format, and FormClosing checks the
 * flag.
 */
#region Using Directives

using System;
using System.IO;
using System.Text;
using System.Data;
using System.Drawing;
using System.Diagnostics;
using System.Windows.Forms;
using FarPoint.Win.Spread;
using System.ComponentModel;
using System.Collections.Generic;
using TAX.HTKK.Business;
using System.Xml;
using HTKKSerializer;
using HTKKDanhmuc;
using TAX.HTKK.Utilities.Core;
using TAX.HTKK.Utilities.Control;
using FarPoint.Excel;
using System.Globalization;
using System.Linq;
using System.Reflection;
using FarPoint.Win.Spread.CellType;
using TAX.HTKK.Utilities.Entity;
#endregion

namespace HTKK
{
    public partial class frmRegistrationCatalogues : Form
    {
        #region Declare variables
        /// <summary>
        /// Static, so every instance sees the node of the most recently constructed form;
        /// CheckBoxType reads its ID attribute.
        /// </summary>
        private static XmlNode _xmlNode = null;
        private int totalRow = 0;
        /// <summary>
        /// Row where the next keyword search starts: 3 after a reload or sheet tab click, 0 when
        /// the keyword changes, one past the row of each hit.
        /// </summary>
        private int index = 0;
        private int[] rowCheck = null;
        private bool irowCheck = false;
        /// <summary>
        /// Upper row bound for the old-format child scan in winFpSpread_ButtonClicked; it stays 180
        /// until a click on the header checkbox replaces it with the sheet's NonEmptyRowCount.
        /// </summary>
        private int rowCount = 180;
        /// <summary>
        /// Keyword of the previous search; typing a different one restarts the search from the top.
        /// </summary>
        private string strOldKeyWord = "";
        private int LoaiDM = 0;
        /// <summary>
        /// Row a wrapped-around search restarts from, and the base totalRow is computed from.
        /// </summary>
        private int startRowTimKiem = 3;
        /// <summary>
        /// Remembered across ReLoadForm because OpenExcel replaces all sheets.
        /// </summary>
        private int activeSheet = 0;
        /// <summary>
        /// Set by any spreadsheet button click; cleared only after a save that reaches its end or
        /// when the user discards changes on closing.
        /// </summary>
        private bool isDataChanged = false;
        /// <summary>
        /// Default template; SetDataFile and the combo handler replace it with the chosen
        /// validity's InterfaceTemplate.
        /// </summary>
        private string excelPath = "../InterfaceTemplates/excel/Catalogue_072016.xls";
        /// <summary>
        /// One slot per editable sheet, indexed by the Sheet ID attribute minus one, so IDs must be
        /// 1 or 2; filePath holds the template XML and filePathSave the per-taxpayer copy under
        /// ../DataFiles/{mst}.
        /// </summary>
        private string[] filePath = { "", "" };
        private string[] filePathSave = { "", "" };
        /// <summary>
        /// True when the selected validity uses the newer format; LoadData,
        /// winFpSpread_ButtonClicked and btnGhi_Click all branch on it.
        /// </summary>
        private bool isDmNew = false;
        /// <summary>
        /// Config template path and its per-taxpayer saved copy; LoadData prefers the saved copy
        /// when it exists, and btnGhi_Click writes only the saved copy.
        /// </summary>
        private string filePathCf = "";
        private string filePathSaveCf = "";
        /// <summary>
        /// Catalogues loaded by LoadData; btnGhi_Click uses a catalogue's position in this list as
        /// its sheet index. filePathData holds the item file path per sheet, in sheet order.
        /// </summary>
        List<HTKKDanhmuc.danhmuc> danhmucs = new List<danhmuc>();
        List<string> filePathData = new List<string>();
        /// <summary>
        /// Row of the last search hit.
        /// </summary>
        FarPoint.Win.Spread.Row ar;
        /// <summary>
        /// Validities keyed by the start-date string from FormatStringToDateNumberBegin; that same
        /// string is the combo item's Key. Static and rebuilt on each SetDataFile.
        /// </summary>
        public static Dictionary<object, object> catalog = new Dictionary<object, object>();
        BackgroundWorker bw = new BackgroundWorker();
        /// <summary>
        /// Per catalogue type: start row, checkbox column, cell mappings and the active id list;
        /// read in LoadData, saved in btnGhi_Click.
        /// </summary>
        HTKKDanhmuc.dmconfig dmconfig;
        /// <summary>
        /// All Sheet elements of the menu node or the chosen price-table Map.
        /// </summary>
        private XmlNodeList elemList;
        /// <summary>
        /// Counts clicks on the validity combo; cbbHieuLuc_SelectedIndexChanged reloads the sheets
        /// only once this is above zero, so selections made during construction don't trigger a
        /// second reload.
        /// </summary>
        int countCbbHL = 0;

        #endregion

        #region Contructor
        /// <summary>
        /// SetDataFile must run before ReLoadForm: it sets the file paths, excelPath and isDmNew
        /// that ReLoadForm and LoadData read.
        /// </summary>
        public frmRegistrationCatalogues(XmlNode xmlMenuNode)
        {
            InitializeComponent();
            _xmlNode = xmlMenuNode;
            if (WinSettings.MenuID == "100_9")
            {
                LoaiDM = 1;
            }
            else if (WinSettings.MenuID == "100_10")
            {
                LoaiDM = 2;
            }
            else if (WinSettings.MenuID == "100_13")
            {
                this.Text = "Đăng ký danh mục phí BVMT";
                LoaiDM = 1;
                cbbHieuLuc.Visible = true;
            }
            else if (WinSettings.MenuID == "100_14")
            {
                this.Text = "Bảng giá tính thuế của địa phương";
                LoaiDM = 1;
                // For 100_14 the save button is hidden, so the price table is shown for reading.
                btnGhi.Visible = false;
            }
            else
            {
                LoaiDM = 1;
                cbbHieuLuc.Visible = true;
            }
            SetDataFile();

            ReLoadForm();
        }
        #endregion

        /// <summary>
        /// Rebuilds the sheets from excelPath and reloads their data; called by the constructor and
        /// after the user picks another validity.
        /// </summary>
        private void ReLoadForm()
        {
            winFpSpread.SuspendLayout();
            // Read before OpenExcel replaces the sheets, so the user's tab can be restored
            // afterwards.
            activeSheet = winFpSpread.ActiveSheetIndex;
            WinFnProcess.ConvertCatalogue_BVMT_CF();

            for (int i = 0; i < winFpSpread.Sheets.Count; i++)
            {
                winFpSpread.Sheets[i].AutoCalculation = false;
            }

            // OpenExcel swaps in every sheet of the template; everything below works on the new
            // sheets.
            winFpSpread.OpenExcel(excelPath);
            winFpSpread.ActiveSheetIndex = 0;

            // One pass per slot of filePathSave; each pass also hides the last two workbook
            // sheets, so the template's two trailing sheets are never shown.
            for (int i = 0; i < filePathSave.Length; i++)
            {
                WinSpreadProcess.WinSetupSpreadSheet(winFpSpread.Sheets[i]);
                WinSpreadProcess.WinSetupSpread(winFpSpread);
                WinSpreadProcess.setSpread_WH(winFpSpread.Sheets[i], new HTKKCMCSheetInfo());
                winFpSpread.Sheets[winFpSpread.Sheets.Count - 1].Visible = false;
                winFpSpread.Sheets[winFpSpread.Sheets.Count - 2].Visible = false;
            }
            winFpSpread.TabStripInsertTab = false;

            // Cell types have to exist before LoadData, which in the old format finds the header
            // as the first row whose column B is a checkbox.
            CheckBoxType(winFpSpread);
            LoadData();
            // The earlier tab comes back only when the workbook has more than three sheets and a
            // tab other than the first was active; otherwise the first sheet stays active.
            if (winFpSpread.Sheets.Count > 3 && activeSheet > 0)
                winFpSpread.ActiveSheetIndex = activeSheet;
            else activeSheet = 0;

            winFpSpread.ResumeLayout();
            winFpSpread.ActiveSheet.ClearSelection();
            // A search after a reload starts at row 3.
            index = 3;
        }
        /// <summary>
        /// Any exception is logged and skips the rest of the method, including building the combo.
        /// </summary>
        private void SetDataFile()
        {
            try
            {
                XmlDocument doc = new XmlDocument();
                // 100_14 takes the Map whose ID equals the first three characters of maCQTCapCuc;
                // with no match doc stays empty and no Sheet elements are found.
                if (WinSettings.MenuID == "100_14")
                {
                    XmlDocument doc2 = new XmlDocument();
                    doc2.Load("HieuLucBangGia.xml");
                    XmlNodeList itemsCatalog = doc2.SelectNodes("/Root/Map");
                    foreach (XmlNode item in itemsCatalog)
                    {
                        if (item.Attributes["ID"].Value == WinSettings.HTKKHeaderInfo.maCQTCapCuc.Substring(0, 3))
                        {
                            doc.LoadXml(item.OuterXml);
                            break;
                        }
                    }
                }
                else
                {
                    doc.LoadXml(_xmlNode.OuterXml);
                }

                // Each Sheet's ParentNode is the validity carrying StartDate, InterfaceTemplate
                // and DataFile.
                elemList = doc.GetElementsByTagName("Sheet");

                string strDateTime = "";
                // catalog and filePathData are reset here, but filePath and filePathSave keep
                // earlier values in any slot no Sheet overwrites.
                catalog = new Dictionary<object, object>();
                isDmNew = false;
                filePathData.Clear();

                for (int i = 0; i < elemList.Count; i++)
                {
                    // StartDate must be dd/MM/yyyy for the ParseExact calls below; an empty or
                    // different format throws, and the catch ends the whole method.
                    string strDate = elemList[i].ParentNode.Attributes["StartDate"] != null ? elemList[i].ParentNode.Attributes["StartDate"].Value : "";

                    // For 100_13, validities that start before the cutover date are left out of
                    // catalog, so they never reach the combo.
                    if (WinSettings.MenuID == "100_13" && DateTime.ParseExact(strDate, "dd/MM/yyyy", CultureInfo.CurrentCulture) <
                                                        DateTime.ParseExact("01/10/2019", "dd/MM/yyyy", CultureInfo.CurrentCulture))
                    {
                        continue;
                    }

                    // This string becomes the catalog key and combo Key; the selection handler
                    // compares it as an integer with the yyyyMMdd number of the cutover date.
                    strDate = HTKKFormater.FormatStringToDateNumberBegin(strDate).ToString();

                    HTKKCatalogues htkkCatalog = getHTKKCatalogues(elemList[i].ParentNode);
                    // Called once per Sheet, so a validity with two sheets is passed twice under
                    // the same key.
                    HTKKFile.AddOrUpdate(catalog, strDate, htkkCatalog);

                    // Check neu ngày duyệt lớn hơn ngày hiệu lực
                    if (DateTime.Now >= DateTime.ParseExact(elemList[i].ParentNode.Attributes["StartDate"].Value, "dd/MM/yyyy", CultureInfo.CurrentCulture))
                    {

                        // ID minus one picks the slot; a missing or non-numeric ID converts to 0
                        // and gives index -1, which throws.
                        filePath[ConvertHelpers.ConvertToInt(elemList[i].Attributes["ID"].Value, 0) - 1] = elemList[i].Attributes["InterfaceIni"] != null ? elemList[i].Attributes["InterfaceIni"].Value : "";
                        filePathSave[ConvertHelpers.ConvertToInt(elemList[i].Attributes["ID"].Value, 0) - 1]
                                = @"../DataFiles/" + WinSettings.HTKKHeaderInfo.mst + "/" + (elemList[i].Attributes["DataFile"] != null ? elemList[i].Attributes["DataFile"].Value : "") + ".xml";
                        excelPath = elemList[i].ParentNode.Attributes["InterfaceTemplate"] != null ? elemList[i].ParentNode.Attributes["InterfaceTemplate"].Value : "";

                        strDateTime = elemList[i].ParentNode.Attributes["StartDate"] != null ? elemList[i].ParentNode.Attributes["StartDate"].Value : "";
                        strDateTime = HTKKFormater.FormatStringToDateNumberBegin(strDateTime).ToString();


                        if (WinSettings.MenuID == "100_10")
                        {
                        }
                        else
                        {
                            // The newer format needs both today and the validity's own StartDate
                            // to be on or after the cutover date.
                            if (DateTime.Now >= DateTime.ParseExact("01/10/2019", "dd/MM/yyyy", CultureInfo.CurrentCulture) &&
                                DateTime.ParseExact(elemList[i].ParentNode.Attributes["StartDate"].Value, "dd/MM/yyyy", CultureInfo.CurrentCulture) >= DateTime.ParseExact("01/10/2019", "dd/MM/yyyy", CultureInfo.CurrentCulture))
                            {

                                // The config paths take DataFile from the validity node, not from
                                // the Sheet node.
                                filePathSaveCf = @"../DataFiles/" + WinSettings.HTKKHeaderInfo.mst + "/" + (elemList[i].ParentNode.Attributes["DataFile"] != null ? elemList[i].ParentNode.Attributes["DataFile"].Value : "");
                                filePathCf = @"../InterfaceIni/" + (elemList[i].ParentNode.Attributes["DataFile"] != null ? elemList[i].ParentNode.Attributes["DataFile"].Value : "");
                                string strIni2 = elemList[i].Attributes["InterfaceIni"] != null ? elemList[i].Attributes["InterfaceIni"].Value : "";

                                if (WinSettings.MenuID == "100_14")
                                {
                                    // Price tables use per-office, per-date item files:
                                    // InterfaceIni "gia.xml" with office prefix "101" becomes
                                    // "gia_101_ddMMyyyy.xml", the date being StartDate without
                                    // slashes. Replace changes every ".xml" in the string.
                                    strIni2 = strIni2.Replace(".xml", "_" + WinSettings.HTKKHeaderInfo.maCQTCapCuc.Substring(0, 3) + "_" + elemList[i].ParentNode.Attributes["StartDate"].Value.Replace("/", "") + ".xml");
                                    filePathCf = @"../InterfaceIni/" + (elemList[i].ParentNode.Attributes["DataFile"] != null ? "GIA_TINH/" + elemList[i].ParentNode.Attributes["DataFile"].Value : "");
                                }

                                // filePathData isn't cleared between validities, so each
                                // qualifying validity appends its own entries.
                                filePathData.Add(strIni2);
                                isDmNew = true;
                            }

                        }
                    }
                }

                // Builds the combo only on the first call; later calls return immediately.
                LoadDropHieuLuc();

                int indexHL = 0;
                // Picks the item whose Key equals strDateTime; with no match the first item is
                // kept.
                for (int i = 0; i < cbbHieuLuc.Items.Count; i++)
                {
                    string name = ((KeyValuePair<string, string>)cbbHieuLuc.Items[i]).Key.ToString();
                    if (name.Equals(strDateTime))
                    {
                        indexHL = i;
                    }
                }

                // A different index raises SelectedIndexChanged, whose handler replaces the paths
                // set above with those of the chosen validity; countCbbHL is still zero here, so
                // it doesn't reload.
                if (cbbHieuLuc.SelectedIndex != indexHL)
                    cbbHieuLuc.SelectedIndex = indexHL;

            }
            catch (System.Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>
        /// Load data
        /// </summary>
        public void LoadData()
        {
            // Fills the sheets ReLoadForm just opened: the newer format writes every item row from
            // the item files, the old format only sets the checkboxes listed in the XML data. An
            // exception is logged and leaves the sheets partly filled.
            winFpSpread.ActiveSheet.AutoCalculation = false;
            winFpSpread.SuspendLayout();
            try
            {
                XmlDocument doc = new XmlDocument();
                // Starts true and the newer-format branch never changes it, so items without a
                // saved active list all start ticked.
                bool isChecked = true;
                int irow = 0;

                Font newFont = new Font("Tahoma", 8, FontStyle.Bold);
                TextCellType t = new TextCellType();

                if (isDmNew)
                {
                    danhmucs.Clear();
                    // i indexes both filePathData and the workbook sheets, so the file list must
                    // follow the sheet order.
                    for (int i = 0; i < filePathData.Count(); i++)
                    {
                        Serializer ser = new Serializer();
                        // The config is read again for every catalogue, with the per-taxpayer copy
                        // preferred over the template; this local filePath hides the field of the
                        // same name.
                        string filePath = filePathSaveCf;
                        if (!File.Exists(filePath))
                        {
                            filePath = filePathCf;
                        }

                        string json = File.ReadAllText(filePath);
                        dmconfig = ser.Deserialize<dmconfig>(json);

                        string strpath = filePathData[i];
                        json = File.ReadAllText(filePathData[i]);
                        danhmuc danhmuc = ser.Deserialize<danhmuc>(json);
                        // An empty catalogue or a missing config skips this sheet before anything
                        // is added to danhmucs.
                        if (danhmuc == null || danhmuc.items.Count() <= 0)
                        {
                            continue;
                        }

                        if (dmconfig == null || dmconfig.dmcfs.Count() <= 0)
                        {
                            continue;
                        }
                        danhmucs.Add(danhmuc);
                        List<item> items = danhmuc.items;
                        dmcf dmcf = null;
                        // The first config entry whose type equals the catalogue's type drives the
                        // layout; with none, the sheet keeps the template's content.
                        foreach (dmcf dmc in dmconfig.dmcfs)
                        {
                            if (!HTKKFormater.isNullString(dmc.type) && dmc.type.Equals(danhmuc.type))
                            {
                                dmcf = dmc;
                                break;
                            }
                        }

                        if (dmcf == null || dmcf.cells == null || dmcf.cells.Count() == 0)
                        {
                            continue;
                        }

                        // dmcf.start is 1-based, so item j lands on zero-based row startRow + j -
                        // 1.
                        int startRow = ConvertHelpers.ConvertToInt(dmcf.start, 0);

                        // The first item row's cell in the configured checkbox column becomes an
                        // editable checkbox.
                        if (!HTKKFormater.isNullString(dmcf.checkbox))
                        {
                            winFpSpread.Sheets[i].Cells[startRow - 1, ColumnLettersToIndex(dmcf.checkbox) - 1].CellType = new CheckBoxCellType();
                            winFpSpread.Sheets[i].Cells[startRow - 1, ColumnLettersToIndex(dmcf.checkbox) - 1].Locked = false;

                        }

                        // Rows are inserted before any value is written, with a count of
                        // items.Count - 1, so 5 items insert 4 rows.
                        WinSpreadProcess.InsertTableRows(winFpSpread.Sheets[i], startRow, -1, startRow, -1, danhmuc.items.Count() - 1, -1);
                        // With no saved active list, the select-all cell (1-based row 2,
                        // zero-based row 1, the header winFpSpread_ButtonClicked uses) starts
                        // ticked, matching the items below.
                        if (HTKKFormater.isNullString(dmcf.active))
                        {
                            SetValue(winFpSpread.Sheets[i], 2, ColumnLettersToIndex(dmcf.checkbox), true);
                        }

                        // set value
                        for (int j = 0; j < items.Count(); j++)
                        {
                            item item = items[j];

                            bool isCheck = false;
                            bool isBold = false;

                            if (!HTKKFormater.isNullString(item.bold) && Convert.ToBoolean(item.bold))
                                isBold = true;

                            if (!HTKKFormater.isNullString(item.check) && Convert.ToBoolean(item.check))
                                isCheck = true;

                            // Items not flagged check become locked blank text cells, except in
                            // menu 100_7 where every item keeps a checkbox; the header toggle
                            // skips locked cells.
                            if (!HTKKFormater.isNullString(dmcf.checkbox))
                            {
                                if (!isCheck && WinSettings.MenuID != "100_7")
                                {
                                    winFpSpread.Sheets[i].Cells[startRow + j - 1, ColumnLettersToIndex(dmcf.checkbox) - 1].CellType = t;
                                    winFpSpread.Sheets[i].Cells[startRow + j - 1, ColumnLettersToIndex(dmcf.checkbox) - 1].Locked = true;
                                    winFpSpread.Sheets[i].Cells[startRow + j - 1, ColumnLettersToIndex(dmcf.checkbox) - 1].Text = "";
                                }
                                else
                                {
                                    if (!HTKKFormater.isNullString(dmcf.active))
                                    {
                                        // Ids are stored as "~id1~id2~", so wrapping the id in "~"
                                        // matches whole ids only: "~12~" is not found in "~112~".
                                        if (dmcf.active.IndexOf("~" + item.id + "~") > -1)
                                            SetValue(winFpSpread.Sheets[i], startRow + j, ColumnLettersToIndex(dmcf.checkbox), true);
                                    }
                                    else
                                    {
                                        SetValue(winFpSpread.Sheets[i], startRow + j, ColumnLettersToIndex(dmcf.checkbox), isChecked);
                                    }
                                }
                            }

                            String lengthCell = "";
                            // Set value cell
                            foreach (cell cell in dmcf.cells)
                            {
                                String tmp = "";
                                foreach (PropertyInfo prop in typeof(item).GetProperties())
                                {
                                    if (cell.field.Equals(prop.Name))
                                    {
                                        tmp = prop.GetValue(item, null).ToString();
                                        break;
                                    }
                                }

                                // Keeps the longest value in the row to decide below whether the
                                // row needs more height.
                                if (!HTKKFormater.isNullString(tmp) && tmp.Length > lengthCell.Length)
                                {
                                    lengthCell = tmp;
                                }

                                //price is numbertype enum 16
                                if (!HTKKFormater.isNullString(cell.ctltype) && cell.ctltype.Equals("16"))
                                {
                                    // A "16" cell is a whole number with "." between thousands and
                                    // "," as decimal separator, negatives in parentheses, so
                                    // 1234567 shows as 1.234.567.
                                    NumberCellType cellNumber = new NumberCellType();
                                    cellNumber.ShowSeparator = true;
                                    cellNumber.NegativeFormat = NegativeFormat.Parentheses;
                                    cellNumber.DecimalPlaces = 0;
                                    cellNumber.DecimalSeparator = ",";
                                    cellNumber.Separator = ".";
                                    winFpSpread.Sheets[i].Cells[startRow + j - 1, ColumnLettersToIndex(cell.col) - 1].CellType = cellNumber;
                                    winFpSpread.Sheets[i].Cells[startRow + j - 1, ColumnLettersToIndex(cell.col) - 1].Value = @tmp;
                                }
                                else
                                    winFpSpread.Sheets[i].Cells[startRow + j - 1, ColumnLettersToIndex(cell.col) - 1].Value = @tmp;
                                if (isBold)
                                {
                                    winFpSpread.Sheets[i].Cells[startRow + j - 1, ColumnLettersToIndex(cell.col) - 1].Font = newFont;
                                }
                            }

                            // Rows whose longest value exceeds 30 characters grow to preferred
                            // height plus five times preferred/current: preferred 40 and current
                            // 20 give ratio 2 and height 40 + 10 = 50.
                            if (lengthCell.Length > 30)
                            {
                                FarPoint.Win.Spread.Row r = winFpSpread.Sheets[i].Rows[startRow + j - 1];
                                float w1 = r.GetPreferredHeight();
                                float ratio1 = w1 / r.Height;
                                w1 = w1 + ratio1 * 5;
                                r.Height = w1;
                            }

                        }

                    }
                }
                else
                {
                    // Loop findrow checkbox
                    for (int i = 0; i < winFpSpread.ActiveSheet.NonEmptyRowCount; i++)
                    {
                        // The header is the first row whose column B is a checkbox; row 0 when
                        // none is found.
                        if (winFpSpread.ActiveSheet.Cells[i, 1].CellType.ToString() == "CheckBoxCellType")
                        {
                            irow = i;
                            break;
                        }
                    }

                    // Each slot that has a template loads the saved file if present, otherwise the
                    // template.
                    for (int i = 0; i < filePath.Length; i++)
                    {
                        if (!string.IsNullOrEmpty(filePath[i]))
                        {
                            if (File.Exists(filePathSave[i]))
                            {
                                if (WinSettings.MenuID == "100_10")
                                {
                                    // No action
                                }
                                else
                                {
                                    // Saved files are migrated against the template before
                                    // loading, except for 100_10.
                                    convertByTashk2427(filePathSave[i], filePath[i]);
                                }
                                doc.Load(@filePathSave[i]);
                            }
                            else
                                doc.Load(@filePath[i]);

                            // The header starts ticked and is cleared as soon as any cell loads
                            // unticked.
                            winFpSpread.Sheets[i].Cells[irow, ColumnLettersToIndex("B") - 1].Value = true;

                            XmlNodeList elemList2 = doc.GetElementsByTagName("Cell");
                            for (int j = 0; j < elemList2.Count; j++)
                            {

                                string value = elemList2[j].Attributes["Value"].Value;
                                string cellID = elemList2[j].Attributes["CellID"].Value.ToString();

                                // Only the last character of Value is the state: "2" leaves the
                                // template cell alone, "1" ticks, "0" unticks; any other character
                                // reuses the previous cell's state. An empty Value throws.
                                value = value.Substring(value.Length - 1, 1);
                                if (value == "2")
                                {
                                    continue;
                                }
                                else if (value == "1")
                                    isChecked = true;
                                else if (value == "0")
                                {
                                    isChecked = false;
                                    winFpSpread.Sheets[i].Cells[irow, ColumnLettersToIndex("B") - 1].Value = false;
                                }

                                SetValue(winFpSpread.Sheets[i], cellID, isChecked);
                            }

                        }
                    }
                }

            }
            catch (System.Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
            winFpSpread.ResumeLayout();
        }

        /// <summary>
        /// When the saved file's Sections Version is missing or below 418, the template becomes the
        /// new layout: saved values are copied into it by cell ID and the template document is
        /// written over the saved file. Version 418 or above leaves the file untouched.
        /// </summary>
        private void convertByTashk2427(string pathData, string pathTmp)
        {
            try
            {
                XmlDocument doc = new XmlDocument();
                doc.Load(pathData);

                XmlNodeList elemList = doc.GetElementsByTagName("Sections");
                if (null != elemList)
                {
                    XmlNode xmlNodeSection = elemList[0];
                    string version = xmlNodeSection.Attributes["Version"].Value;

                    if (HTKKFormater.isNullString(version) || ConvertHelpers.ToNumber(version, ".") < 418)
                    {
                        xmlNodeSection.Attributes["Version"].Value = HTKKConfig.VERSION.Replace(".", "");

                        XmlDocument docTmp = new XmlDocument();
                        docTmp.Load(pathTmp);
                        XmlNodeList elemList2 = docTmp.GetElementsByTagName("Cell");
                        for (int i = 0; i < elemList2.Count; i++)
                        {
                            XmlNode xmlNode = elemList2[i];
                            string cellID = xmlNode.Attributes["CellID"].Value;

                            // IDs without "_" keep the template value.
                            if (cellID.IndexOf("_") == -1)
                                continue;

                            string[] arr = cellID.Split('_');
                            XmlNodeList nodesNew = null;
                            // The number after "_" is a row: rows 33 and up take the saved value
                            // from two rows earlier (template X_35 reads saved X_33), rows up to
                            // 29 read the same ID, 30 and 31 are reset to unticked by turning
                            // "###0###1" into "###0###0", and row 32 keeps the template value.
                            if (ConvertHelpers.ToNumber(arr[1], ".") >= 33) // HH.07 - Doanh thu phat sinh trong ky
                            {
                                nodesNew = doc.SelectNodes("/Sections/Section/Cells/Cell[@CellID='" + arr[0] + "_" + (ConvertHelpers.ToNumber(arr[1], ".") - 2) + "']");
                            }
                            else if (ConvertHelpers.ToNumber(arr[1], ".") <= 29) // HH.07 - Doanh thu phat sinh trong ky
                            {
                                nodesNew = doc.SelectNodes("/Sections/Section/Cells/Cell[@CellID='" + cellID + "']");
                            }
                            else if (ConvertHelpers.ToNumber(arr[1], ".") == 30 || ConvertHelpers.ToNumber(arr[1], ".") == 31 ) // HH.07 - Doanh thu phat sinh trong ky
                            {
                                xmlNode.Attributes["Value"].Value = xmlNode.Attributes["Value"].Value.Replace("###0###1", "###0###0");
                            }
                            // A saved value replaces the template's only when that cell exists and
                            // its Value is non-empty.
                            if (null != nodesNew)
                            {
                                {
                                    XmlNode n = nodesNew[0];
                                    if (n != null)
                                    {
                                        string value = n.Attributes["Value"].Value;

                                        if (!HTKKFormater.isNullString(value))
                                        {
                                            xmlNode.Attributes["Value"].Value = value;
                                        }
                                    }
                                }
                            }
                        }

                        // The template, now carrying the saved values, overwrites the saved data
                        // file as indented UTF-8.
                        XmlTextWriter writer = new XmlTextWriter(pathData, System.Text.Encoding.UTF8);
                        using (writer)
                        {
                            writer.Formatting = System.Xml.Formatting.Indented;
                            docTmp.Save(writer);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>
        /// Convert column letters to column index
        /// </summary>
        /// <param name="column"></param>
        /// <returns></returns>
        public static Int32 ColumnLettersToIndex(String column)
        {
            // Reads the letters as a base-26 number with A = 1, so "B" gives 2 and "AA" gives 1*26
            // + 1 = 27; callers subtract 1 for zero-based columns. Only upper-case letters give
            // meaningful values, and an empty string returns 0.
            Int32 sum = 0;

            for (int i = 0, j = column.Length; i < j; i++)
                sum += (column[j - i - 1] - 'A' + 1) * (int)Math.Pow(26, i);

            return sum;
        }

        public bool NotCheckType(int[] rowNotCheck, int irow)
        {
            // Linear search; true when irow occurs in rowNotCheck.
            for (int i = 0; i < rowNotCheck.Length; i++)
            {
                if (irow == rowNotCheck[i])
                    return true;
            }
            return false;
        }

        public void CheckBoxType(FpSpread winFpSpread)
        {
            try
            {
                // One CheckBoxCellType instance is shared by every cell converted here.
                FarPoint.Win.Spread.CellType.CheckBoxCellType type = new FarPoint.Win.Spread.CellType.CheckBoxCellType();
                // Sheets.Count - 2 skips the two hidden trailing sheets; rows start at zero-based
                // 1, and a column B cell whose template text is "chk" marks a checkbox row.
                for (int s = 0; s < winFpSpread.Sheets.Count - 2; s++)
                {
                    for (int i = 2; i < winFpSpread.Sheets[s].NonEmptyRowCount; i++)
                    {
                        if (winFpSpread.Sheets[s].Cells[i - 1, ColumnLettersToIndex("B") - 1].Text == "chk")
                            winFpSpread.Sheets[s].Cells[i - 1, ColumnLettersToIndex("B") - 1].CellType = type;
                        // Uses the menu node's own ID, not WinSettings.MenuID; from zero-based row
                        // 3 on, column H becomes a number cell with "," as decimal separator.
                        if (_xmlNode.Attributes["ID"].Value == "100_7" && i > 3) // Bang gia dien, nước, xi măng, clinker
                        {
                            winFpSpread.Sheets[s].Cells[i - 1, ColumnLettersToIndex("H") - 1].CellType = new FarPoint.Win.Spread.CellType.NumberCellType()
                            {
                                DecimalSeparator = ","
                            };
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        private void Form1_Load(object sender, EventArgs e)
        {

        }


        /// <summary>
        /// Check parent item
        /// </summary>
        /// <param name="indexRow">Vị trí row</param>
        private void checkedParent(int indexRow)
        {
            // A row's parent is the row above it whose code in column D equals this row's group
            // code in column E. The parent is unticked, then ticked again if any row whose code is
            // the parent's code plus a positive number is ticked: parent "I1" counts "I12"
            // (remainder "2") but not "I1A".
            try
            {

                string maNhom = winFpSpread.Sheets[winFpSpread.ActiveSheetIndex].Cells[indexRow, ColumnLettersToIndex("E") - 1].Text;  // Mã nhóm
                if (HTKKFormater.isNullString(maNhom) || danhmucs == null || danhmucs.Count() == 0 || dmconfig == null || dmconfig.dmcfs == null || dmconfig.dmcfs.Count() == 0)
                    return;



                int irow = 2;
                for (int i = irow; i < indexRow; i++)
                {

                    string ma = winFpSpread.Sheets[winFpSpread.ActiveSheetIndex].Cells[i, ColumnLettersToIndex("D") - 1].Text;  // Mã hàng hóa
                    if (ma == maNhom)
                    {
                        winFpSpread.Sheets[winFpSpread.ActiveSheetIndex].Cells[i, ColumnLettersToIndex("B") - 1].Value = false;

                        // Duyệt qua tất cả các row chọn
                        for (int j = irow; j < winFpSpread.ActiveSheet.NonEmptyRowCount; j++)
                        {
                            string tmp = winFpSpread.Sheets[winFpSpread.ActiveSheetIndex].Cells[j, ColumnLettersToIndex("D") - 1].Text;

                            // The length tests exclude the parent row itself and single-character
                            // codes.
                            if (!HTKKFormater.isNullString(tmp) && tmp.Length > 1 && tmp.Length > ma.Length && tmp.StartsWith(ma))
                            {
                                string strNum = tmp.Substring(ma.Length);
                                if (HTKKFormater.IsNumber(strNum))
                                {
                                    if (ConvertHelpers.ToNumber(strNum, ".") > 0)
                                        if (ConvertHelpers.ConvertToBool(winFpSpread.Sheets[winFpSpread.ActiveSheetIndex].Cells[j, ColumnLettersToIndex("B") - 1].Value))
                                        {
                                            winFpSpread.Sheets[winFpSpread.ActiveSheetIndex].Cells[i, ColumnLettersToIndex("B") - 1].Value = true;
                                            break; // Thoát ngay
                                        }
                                }
                            }
                        }

                        // Repeats on the parent so grandparents follow; each step moves to a row
                        // above, so it stops at a row with no group code or no parent above it.
                        checkedParent(i);
                        break;
                    }
                }
            }
            catch (System.Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }
        /// <summary>
        /// Any button click marks the data changed. In the newer format zero-based row 1 is a
        /// select-all header; in the old format the header is the first row whose column B is a
        /// checkbox.
        /// </summary>
        private void winFpSpread_ButtonClicked(object sender, EditorNotifyEventArgs e)
        {
            try
            {
                isDataChanged = true;
                int firstrow = 0;

                if (isDmNew)
                {
                    firstrow = 1;
                    // Clicking the header copies its value to every row below; outside 100_7 only
                    // unlocked cells change, so non-selectable items stay blank.
                    if (e.Column == ColumnLettersToIndex("B") - 1 && e.Row == 1)
                    {
                        bool t = ConvertHelpers.ConvertToBool(winFpSpread.Sheets[winFpSpread.ActiveSheetIndex].Cells[firstrow, ColumnLettersToIndex("B") - 1].Value);
                        for (int i = firstrow + 1; i < winFpSpread.ActiveSheet.NonEmptyRowCount; i++)
                        {
                            if (WinSettings.MenuID == "100_7")
                            {
                                winFpSpread.Sheets[winFpSpread.ActiveSheetIndex].Cells[i, ColumnLettersToIndex("B") - 1].Value = t;
                            }
                            else
                            {
                                if (!winFpSpread.Sheets[winFpSpread.ActiveSheetIndex].Cells[i, ColumnLettersToIndex("B") - 1].Locked)
                                {
                                    winFpSpread.Sheets[winFpSpread.ActiveSheetIndex].Cells[i, ColumnLettersToIndex("B") - 1].Value = t;
                                }
                            }
                        }
                        return;
                    }


                    // 100_7 cascades the clicked value to rows whose code in D starts with the
                    // clicked code followed by a positive number, or whose group in E equals it
                    // (the tail must still be numeric). The clicked row is skipped as its tail is
                    // empty, and code "II1" never cascades.
                    if (WinSettings.MenuID == "100_7")
                    {
                        bool b = ConvertHelpers.ConvertToBool(winFpSpread.Sheets[winFpSpread.ActiveSheetIndex].Cells[e.Row, ColumnLettersToIndex("B") - 1].Value);

                        string maHang = winFpSpread.Sheets[winFpSpread.ActiveSheetIndex].Cells[e.Row, ColumnLettersToIndex("D") - 1].Text;
                        if (!HTKKFormater.isNullString(maHang))
                        {

                            for (int i = firstrow + 1; i < winFpSpread.ActiveSheet.NonEmptyRowCount; i++)
                            {
                                string ma = winFpSpread.Sheets[winFpSpread.ActiveSheetIndex].Cells[i, ColumnLettersToIndex("D") - 1].Text;
                                string maNhom = winFpSpread.Sheets[winFpSpread.ActiveSheetIndex].Cells[i, ColumnLettersToIndex("E") - 1].Text; // Mã nhóm

                                if (!HTKKFormater.isNullString(ma) && ma.Length > 1 && ma.Length >= maHang.Length && !HTKKFormater.isNullString(maNhom) && !maHang.Equals("II1")
                                    && (maNhom.Equals(maHang) || ma.StartsWith(maHang)))
                                {
                                    string strNum = ma.Substring(maHang.Length);

                                    // Neu MaHang == MaNhom thi luon chay. Vi : mã hàng = "I", mã nhóm = "I"
                                    if (!HTKKFormater.isNullString(strNum) && HTKKFormater.IsNumber(strNum) && (ConvertHelpers.ToNumber(strNum, ".") > 0 || maNhom.Equals(maHang)))
                                    {

                                        winFpSpread.Sheets[winFpSpread.ActiveSheetIndex].Cells[i, ColumnLettersToIndex("B") - 1].Value = b;
                                    }
                                }

                            }
                        }

                        // Check parent
                        checkedParent(e.Row);
                    }
                    else
                    {
                        // Other menus: the header ends up ticked only when every checkbox below it
                        // is ticked, stopping at the first unticked one; this runs for a click in
                        // any column.
                        bool father = true;
                        for (int i = firstrow + 1; i < winFpSpread.ActiveSheet.NonEmptyRowCount; i++)
                        {

                            if (winFpSpread.ActiveSheet.Cells[i, 1].CellType != null && winFpSpread.ActiveSheet.Cells[i, 1].CellType + "" == "CheckBoxCellType")
                            {
                                bool valueCheck = Convert.ToBoolean(winFpSpread.ActiveSheet.Cells[i, 1].Value);

                                if (!valueCheck)
                                {
                                    father = false;
                                    break;
                                }
                            }
                        }
                        winFpSpread.Sheets[winFpSpread.ActiveSheetIndex].Cells[firstrow, ColumnLettersToIndex("B") - 1].Value = father;
                    }

                }
                else
                {
                    // Old format: the header is again the first checkbox row in column B.
                    for (int i = 0; i < winFpSpread.ActiveSheet.NonEmptyRowCount; i++)
                    {
                        if (winFpSpread.ActiveSheet.Cells[i, 1].CellType.ToString() == "CheckBoxCellType")
                        {
                            firstrow = i;
                            break;
                        }
                    }

                    // A click on a child in column B recomputes the header: false at the first
                    // unticked checkbox between firstrow + 1 and rowCount, true otherwise. Clicks
                    // in other columns change nothing.
                    if (e.Row != firstrow)
                    {

                        FarPoint.Win.Spread.SheetView sView = winFpSpread.Sheets[winFpSpread.ActiveSheetIndex];

                        // Cap nhat o chon cua firstrow theo cac dong con
                        if (e.Column == ColumnLettersToIndex("B") - 1)
                        {
                            for (int i = firstrow + 1; i < rowCount; i++)
                            {
                                if (winFpSpread.Sheets[winFpSpread.ActiveSheetIndex].Cells[i, ColumnLettersToIndex("B") - 1].CellType.ToString() == "CheckBoxCellType")
                                    if (!ConvertHelpers.ConvertToBool(winFpSpread.Sheets[winFpSpread.ActiveSheetIndex].Cells[i, ColumnLettersToIndex("B") - 1].Value))
                                    {
                                        winFpSpread.Sheets[winFpSpread.ActiveSheetIndex].Cells[firstrow, ColumnLettersToIndex("B") - 1].Value = false;
                                        return;
                                    }

                            }
                            winFpSpread.Sheets[winFpSpread.ActiveSheetIndex].Cells[firstrow, ColumnLettersToIndex("B") - 1].Value = true;
                        }
                        return;
                    }

                    // Header click: its new value goes to every checkbox row below, and rowCount
                    // is refreshed to NonEmptyRowCount for later child clicks.
                    irowCheck = ConvertHelpers.ConvertToBool(winFpSpread.Sheets[winFpSpread.ActiveSheetIndex].Cells[firstrow, ColumnLettersToIndex("B") - 1].Value);


                    rowCount = winFpSpread.ActiveSheet.NonEmptyRowCount;

                    if (e.Row == firstrow)
                    {
                        if (e.Column == ColumnLettersToIndex("B") - 1)
                        {
                            for (int i = firstrow + 1; i < rowCount; i++)
                            {
                                // Co nhieu hon 2 row checkbox nen phai kiem tra trc khi ghi
                                if (ConvertHelpers.ToStringOrDefault(winFpSpread.Sheets[winFpSpread.ActiveSheetIndex].Cells[i, ColumnLettersToIndex("B") - 1].CellType, "") == "CheckBoxCellType")
                                    winFpSpread.Sheets[winFpSpread.ActiveSheetIndex].Cells[i, ColumnLettersToIndex("B") - 1].Value = irowCheck;
                            }

                        }

                    }
                }

            }
            catch (System.Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>
        /// Element 1 of ArrayCellId is used as the zero-based row and element 0 minus one as the
        /// column; returns the cell text, or "" for an empty ID or on error.
        /// </summary>
        public static string GetValue(FarPoint.Win.Spread.SheetView sView, string index)
        {
            string val = string.Empty;
            try
            {
                if (index.Length > 0)
                {
                    int[] arrCell = GeneralFunctions.ArrayCellId(index);
                    val = sView.Cells[arrCell[1], arrCell[0] - 1].Text;
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }

            return val;
        }

        /// <summary>
        /// 1-based row and column; either below 1 returns "" without reading the sheet.
        /// </summary>
        public static string GetValue(FarPoint.Win.Spread.SheetView sView, int row, int coll)
        {
            string val = string.Empty;
            try
            {
                if (row > 0 && coll > 0)
                {
                    val = sView.Cells[row - 1, coll - 1].Text;
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }

            return val;
        }

        /// <summary>
        /// Replaces the cell type with a new checkbox before setting the value, so any cell named
        /// in a data file becomes a checkbox.
        /// </summary>
        public static void SetValue(FarPoint.Win.Spread.SheetView sView, string index, bool value)
        {
            try
            {
                if (index.Length > 0)
                {
                    int[] arrCell = GeneralFunctions.ArrayCellId(index);
                    sView.Cells[arrCell[1], arrCell[0] - 1].CellType = new CheckBoxCellType();
                    sView.Cells[arrCell[1], arrCell[0] - 1].Value = value;

                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>
        /// 1-based counterpart; a row or column below 1 is ignored.
        /// </summary>
        public static void SetValue(FarPoint.Win.Spread.SheetView sView, int row, int coll, bool value)
        {
            try
            {
                if (row > 0 && coll > 0)
                {
                    sView.Cells[row - 1, coll - 1].CellType = new CheckBoxCellType();
                    sView.Cells[row - 1, coll - 1].Value = value;
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>
        /// Saves in the format LoadData read. On success it clears isDataChanged and shows the
        /// confirmation; an exception is only logged, so isDataChanged stays set and FormClosing
        /// keeps the form open. This local index hides the search field.
        /// </summary>
        private void btnGhi_Click(object sender, EventArgs e)
        {
            int index = 0;
            try
            {
                if (isDmNew)
                {
                    // With nothing loaded it returns before isDataChanged is cleared.
                    if (danhmucs == null || danhmucs.Count() == 0 || dmconfig == null || dmconfig.dmcfs == null || dmconfig.dmcfs.Count() == 0)
                        return;
                    // For each config type, the matching catalogue's position in danhmucs is taken
                    // as its sheet index and each item row's checkbox text is read; "True" appends
                    // the item id, giving e.g. "~A1~B2~".
                    foreach (dmcf dmc in dmconfig.dmcfs)
                    {
                        string setVal = "~";
                        if (!HTKKFormater.isNullString(dmc.type))
                        {
                            for (int i = 0; i < danhmucs.Count(); i++)
                            {
                                danhmuc danhmuc = danhmucs[i];
                                if (danhmuc == null || HTKKFormater.isNullString(danhmuc.type) || danhmuc.items == null
                                    || danhmuc.items.Count() == 0 || HTKKFormater.isNullString(dmc.checkbox))
                                {
                                    continue;
                                }
                                else if (dmc.type.Equals(danhmuc.type))
                                {
                                    int startRow = ConvertHelpers.ConvertToInt(dmc.start, 0);

                                    for (int j = 0; j < danhmuc.items.Count(); j++)
                                    {
                                        string value = GetValue(winFpSpread.Sheets[i], startRow + j, ColumnLettersToIndex(dmc.checkbox));

                                        // Blank cells, such as the locked text cells of
                                        // non-selectable items, are skipped; any other text must
                                        // be "True" or "False" for Convert.ToBoolean.
                                        if (!string.IsNullOrEmpty(value) && danhmuc.items[j] != null &&
                                            !HTKKFormater.isNullString(danhmuc.items[j].id))
                                        {
                                            if (Convert.ToBoolean(value))
                                            {
                                                setVal = setVal + danhmuc.items[j].id + "~";
                                            }
                                        }
                                    }
                                    // Only the first catalogue of a given type is read.
                                    break;
                                }
                            }
                        }
                        // active is replaced only when at least one id was ticked; with none
                        // ticked the earlier list is kept.
                        if (!HTKKFormater.isNullString(setVal.Replace("~", "")))
                            dmc.active = setVal;
                    }

                    // The config is saved as XML without the xsi/xsd namespace declarations, and
                    // only to the per-taxpayer path, which LoadData prefers next time.
                    string pathXml = dmconfig.ToXML();
                    pathXml = pathXml.Replace("xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\"", "");
                    XmlDocument doc = new XmlDocument();
                    doc.LoadXml(pathXml);
                    XmlTextWriter writer = new XmlTextWriter(filePathSaveCf, System.Text.Encoding.UTF8);
                    writer.Formatting = System.Xml.Formatting.Indented;

                    doc.Save(writer);
                    writer.Close();
                }
                else
                {
                    // Old format: each template is reloaded, stamped with HTKKConfig.VERSION minus
                    // its dots, and the last character of each Cell's Value becomes "1" for ticked
                    // or "0" for unticked or "chk"; "X###0###1" with the cell now False becomes
                    // "X###0###0". Cells with blank text keep the template character.
                    int isChecked = 0;
                    for (int i = 0; i < filePathSave.Length; i++)
                    {
                        if (string.IsNullOrEmpty(filePath[i]))
                        {
                            continue;
                        }

                        XmlDocument doc = new XmlDocument();
                        doc.Load(filePath[i]);

                        XmlNodeList elemList1 = doc.GetElementsByTagName("Sections");
                        if (null != elemList1)
                        {
                            XmlNode xmlNodeSection = elemList1[0];
                            xmlNodeSection.Attributes["Version"].Value = HTKKConfig.VERSION.Replace(".", "");
                        }

                        XmlNodeList elemList = doc.GetElementsByTagName("Cell");
                        for (int j = 0; j < elemList.Count; j++)
                        {
                            index = j;
                            string cellID = elemList[j].Attributes["CellID"].Value.ToString();
                            string value = GetValue(winFpSpread.Sheets[i], cellID);
                            if (!string.IsNullOrEmpty(value))
                            {
                                if (value == "chk")
                                {
                                    isChecked = 0;
                                }
                                else
                                {
                                    if (Convert.ToBoolean(value))
                                    {
                                        isChecked = 1;
                                    }
                                    else
                                    {
                                        isChecked = 0;
                                    }
                                }

                                string value2 = elemList[j].Attributes["Value"].Value;
                                elemList[j].Attributes["Value"].Value = value2.Substring(0, value2.Length - 1) + isChecked;
                            }

                        }

                        // The written template replaces filePathSave[i] as a whole.
                        XmlTextWriter writer = new XmlTextWriter(filePathSave[i], System.Text.Encoding.UTF8);
                        writer.Formatting = System.Xml.Formatting.Indented;
                        doc.Save(writer);
                        writer.Close();

                    }
                }

                isDataChanged = false;


                frmMessage f = new frmMessage("0002", "3", "", "Thông báo");
                f.ShowDialog();
            }
            catch (System.Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        private void btnDong_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Copies the Sheet attributes, missing ones as "". A node without attributes throws
        /// inside, which is logged and returns null.
        /// </summary>
        private HTKKCataloguesSheet getCatalogSheet(XmlNode xmlNodeSheet)
        {
            try
            {
                HTKKCataloguesSheet catalogSheet = new HTKKCataloguesSheet();
                catalogSheet.ID = xmlNodeSheet.Attributes["ID"] != null ? xmlNodeSheet.Attributes["ID"].Value : "";
                catalogSheet.SheetName = xmlNodeSheet.Attributes["SheetName"] != null ? xmlNodeSheet.Attributes["SheetName"].Value : "";
                catalogSheet.Caption = xmlNodeSheet.Attributes["Caption"] != null ? xmlNodeSheet.Attributes["Caption"].Value : "";
                catalogSheet.Active = xmlNodeSheet.Attributes["Active"] != null ? xmlNodeSheet.Attributes["Active"].Value : "";
                catalogSheet.TemplateFolder = xmlNodeSheet.Attributes["TemplateFolder"] != null ? xmlNodeSheet.Attributes["TemplateFolder"].Value : "";
                catalogSheet.Folder = xmlNodeSheet.Attributes["Folder"] != null ? xmlNodeSheet.Attributes["Folder"].Value : "";
                catalogSheet.DataFile = xmlNodeSheet.Attributes["DataFile"] != null ? xmlNodeSheet.Attributes["DataFile"].Value : "";
                catalogSheet.InterfaceIni = xmlNodeSheet.Attributes["InterfaceIni"] != null ? xmlNodeSheet.Attributes["InterfaceIni"].Value : "";

                return catalogSheet;
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
                return null;
            }
        }


        /// <summary>
        /// Return catalogues of a validity node
        /// </summary>
        /// <param name="xmlMenuValidity"></param>
        /// <returns></returns>
        private HTKKCatalogues getHTKKCatalogues(XmlNode xmlMenuValidity)
        {
            // Null in, null out. Every child node becomes a sheet entry in document order, and the
            // combo handler uses that order as the slot index.
            if (xmlMenuValidity == null)
                return null;
            try
            {
                HTKKCatalogues htkkCatalogues = new HTKKCatalogues();
                string startDate = xmlMenuValidity.Attributes["StartDate"] != null ? xmlMenuValidity.Attributes["StartDate"].Value : "";
                bool isSuccess;
                // isSuccess is not checked, so a StartDate that fails to convert keeps whatever
                // ConvertToDateTime returned.
                htkkCatalogues.StartDate = HTKKFormater.ConvertToDateTime(startDate, out isSuccess);
                htkkCatalogues.InterfaceTemplate = xmlMenuValidity.Attributes["InterfaceTemplate"] != null ? xmlMenuValidity.Attributes["InterfaceTemplate"].Value : "";
                htkkCatalogues.DataFile = xmlMenuValidity.Attributes["DataFile"] != null ? xmlMenuValidity.Attributes["DataFile"].Value : "";

                // Gan cac node con cua catalog
                List<HTKKCataloguesSheet> catalogSheets = new List<HTKKCataloguesSheet>();
                if (xmlMenuValidity.HasChildNodes)
                {
                    foreach (XmlNode xmlNodeSheet in xmlMenuValidity.ChildNodes)
                    {
                        HTKKCataloguesSheet catalogSheet = getCatalogSheet(xmlNodeSheet);
                        catalogSheets.Add(catalogSheet);
                    }
                }

                htkkCatalogues.catalogSheets = catalogSheets;

                return htkkCatalogues;
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
                return null;
            }
        }

        /// <summary>
        ///  Load combobox hieu luc
        /// </summary>
        private void LoadDropHieuLuc()
        {
            try
            {
                if (cbbHieuLuc.DataSource != null)
                    return;
                Dictionary<string, string> dic = new Dictionary<string, string>();
                Dictionary<object, object> dicCatalogSheet = catalog;
                if (dicCatalogSheet.Count > 0)
                {
                    // Walks catalog from its last entry to its first. A single validity gets a
                    // blank caption; a start year below the fixed year in the code gets the
                    // "before" caption, others "from dd/MM/yyyy".
                    for (int i = dicCatalogSheet.Count - 1; i >= 0; i--)
                    {
                        KeyValuePair<object, object> keyPair = dicCatalogSheet.ElementAt(i);
                        if (dicCatalogSheet.Count == 1)
                            dic.Add(ConvertHelpers.ConvertToString(keyPair.Key), " ");
                        else if (ConvertHelpers.ConvertToInt(((HTKKCatalogues)keyPair.Value).StartDate.ToString("yyyy"), 0) < 2007)
                        {
                            dic.Add(ConvertHelpers.ConvertToString(keyPair.Key), "Danh mục có hiệu lực trước năm 2007");
                        }
                        else
                            dic.Add(ConvertHelpers.ConvertToString(keyPair.Key), "Danh mục có hiệu lực từ " + ((HTKKCatalogues)keyPair.Value).StartDate.ToString("dd/MM/yyyy"));
                    }

                    // Binding a Dictionary makes every item a KeyValuePair<string, string>, which
                    // the casts in SetDataFile and the selection handler rely on.
                    cbbHieuLuc.DataSource = new BindingSource(dic, null);
                    cbbHieuLuc.DisplayMember = "Value";
                    cbbHieuLuc.ValueMember = "Key";
                }

            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }



        /// <summary>
        /// Load Combobox Select
        /// </summary>
        private void cbbHieuLuc_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                string value = ((KeyValuePair<string, string>)cbbHieuLuc.SelectedItem).Key.ToString();

                // Keys are compared as integers with the cutover date's yyyyMMdd number; keys on
                // or after it switch to the newer format (except 100_10) and clear filePathData
                // before it is rebuilt below.
                if (ConvertHelpers.ConvertToInt(value, 0) >= ConvertHelpers.ConvertToInt(ConvertHelpers.ConvertDateTimeToStr(ConvertHelpers.ConvertToDateTime("01/10/2019", "dd/MM/yyyy"), "yyyyMMdd"), 0))
                {
                    filePathData.Clear();

                    if (WinSettings.MenuID == "100_10")
                    {
                        isDmNew = false;
                    }
                    else isDmNew = true;

                }
                else isDmNew = false;

                object objCatalog;
                // A key missing from catalog leaves htkkCatalog null and nothing more happens.
                catalog.TryGetValue(value, out objCatalog);
                HTKKCatalogues htkkCatalog = (HTKKCatalogues)(objCatalog);

                if (htkkCatalog != null)
                {
                    filePathSaveCf = @"../DataFiles/" + WinSettings.HTKKHeaderInfo.mst + "/" + htkkCatalog.DataFile;
                    
                    if (WinSettings.MenuID == "100_14")
                    {
                        filePathCf = @"../InterfaceIni/GIA_TINH/" + htkkCatalog.DataFile;
                    }
                    else
                    {
                        filePathCf = @"../InterfaceIni/" + htkkCatalog.DataFile;
                    }
                    
                    // Slot i takes the validity's i-th sheet; filePath has two slots, so a third
                    // sheet throws and is logged.
                    for (int i = 0; i < htkkCatalog.catalogSheets.Count; i++)
                    {
                        filePath[i] = htkkCatalog.catalogSheets[i].InterfaceIni;
                        filePathSave[i] = @"../DataFiles/" + WinSettings.HTKKHeaderInfo.mst + "/" + htkkCatalog.catalogSheets[i].DataFile + ".xml";
                        if (isDmNew)
                        {
                            string strIni2 = filePath[i];
                            if (WinSettings.MenuID == "100_14")
                            {
                                strIni2 = strIni2.Replace(".xml", "_" + WinSettings.HTKKHeaderInfo.maCQTCapCuc.Substring(0, 3) + "_" + ConvertHelpers.ConvertDateTimeToStr(htkkCatalog.StartDate, "ddMMyyyy") + ".xml");
                            }
                            filePathData.Add(strIni2);
                        }
                    }

                    excelPath = htkkCatalog.InterfaceTemplate;

                    // Sua loi khi thay doi hieu luc ngay dau tcon
                    if (countCbbHL > 0)
                    {
                        // Reloads only after the user has clicked the combo; a progress helper is
                        // started if its exe is in the working directory.
                        if (File.Exists("ProgressIndicatorTest.exe"))
                            Process.Start("ProgressIndicatorTest.exe");
                        ReLoadForm();
                    }

                    // Every process with that name is killed, whether or not a reload happened.
                    Process[] proccesses = Process.GetProcessesByName("ProgressIndicatorTest");
                    foreach (Process px in proccesses)
                    {
                        px.Kill();
                    }

                    this.ActiveControl = winFpSpread;

                    winFpSpread.Focus();
                }

            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }

        }

        private void frmRegistrationCatalogues_Resize(object sender, EventArgs e)
        {

            FormProcess.SetConfigForProgcessBar(this);
        }

        private void cbbHieuLuc_Click(object sender, EventArgs e)
        {
            // Counts mouse clicks only; cbbHieuLuc_SelectedIndexChanged reloads only once this is
            // above zero.
            countCbbHL = countCbbHL + 1;
        }

        #region Form events
        /// <summary>
        /// Resets the shared declaration and period settings, then reloads the systems form.
        /// </summary>
        private void frmRegistrationCatalogues_FormClosed(object sender, System.Windows.Forms.FormClosedEventArgs e)
        {
            try
            {
                WinSettings.ToKhaiInfo = new HTKKCMCToKhaiInfo();
                WinSettings.TTPeriodInfo = new HTKKPeriodInfo();
                FormProcess.ReLoadfrmSystems();
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }

        }

        private void winFpSpread_SheetTabClick(object sender, SheetTabClickEventArgs e)
        {
            // Searching a newly chosen sheet starts at row 3.
            index = 3;
        }

        #region frmRegistrationCatalogues_FormClosing
        /// <summary>
        /// Yes saves and cancels closing if the save left isDataChanged set; Cancel keeps the form
        /// open; any other answer discards the changes and lets the form close.
        /// </summary>
        private void frmRegistrationCatalogues_FormClosing(object sender, System.Windows.Forms.FormClosingEventArgs e)
        {
            if (isDataChanged)
            {
                frmMessage f = new frmMessage("0013", "6", "2", "Cảnh báo");
                f.ShowDialog();
                if (f.Yes)
                {
                    btnGhi_Click(sender, e);
                    e.Cancel = isDataChanged;
                }
                else
                {
                    if (f.Cancel)
                    {
                        e.Cancel = true;
                        f.Hide();
                    }
                    else
                    {
                        isDataChanged = false;
                    }
                }
            }
        }
        #endregion
        #endregion

        /// <summary>
        /// Enter runs the same search as the button; exceptions are logged and rethrown.
        /// </summary>
        private void txtKeyword_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.KeyCode == Keys.Return)
                {
                    btnSearch_Click(sender, e);
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
                throw ex;
            }
        }

        private void btnSearch_Click(object sender, EventArgs e)
        {
            // A new keyword starts at row 0, not 3.
            if (strOldKeyWord != txtKeyword.Text)
            {
                startRowTimKiem = 3;
                index = 0;
            }
            strOldKeyWord = txtKeyword.Text;

            if (HTKKFormater.isNullString(txtKeyword.Text))
            {
                frmMessage f = new frmMessage("0160", "3", "1", "Thông báo");
                f.ShowDialog();
                return;
            }
            else
            {
                int totalCountRow = 0;


                int sheetNumber = winFpSpread.ActiveSheetIndex;
                // totalRow becomes startRowTimKiem + NonEmptyRowCount - 3, so with 50 used rows it
                // is 50 and the search spans rows index to index + 50.
                totalCountRow = winFpSpread.ActiveSheet.NonEmptyRowCount - 3;
                totalRow = startRowTimKiem + totalCountRow;

                int rowi = 0, coli = 0;
                string code = "";
                winFpSpread.Sheets[sheetNumber].ClearSelection();
                // Only zero-based column 5 is searched; rowi comes back -1 when nothing matches.
                code = winFpSpread.Search(sheetNumber, txtKeyword.Text.Trim(), false, false,
                    false, false,
                    index, 5, index + totalRow, 5, ref rowi, ref coli);

                if (rowi > -1)
                {
                    ar = winFpSpread.Sheets[sheetNumber].Rows[rowi];
                    index = rowi + 1;
                    // Selects 7 columns of the hit row starting at column 1, scrolls it to the
                    // top, and moves the next search to the following row.
                    winFpSpread.Sheets[sheetNumber].AddSelection(rowi, 1, 1, 7);
                    winFpSpread.SetViewportTopRow(0, rowi);
                }
                else
                {
                    // A miss after a hit past row 3 asks whether to start over; Yes resets to row
                    // 3 and searches again. On that pass index is 3, so a second miss shows the
                    // not-found message instead of asking again.
                    if (index > 3)
                    {
                        frmMessage f1 = new frmMessage("0459", "5", "2", "Thông báo");
                        f1.ShowDialog();
                        if (f1.Yes)
                        {
                            winFpSpread.Sheets[sheetNumber].ClearSelection();
                            index = startRowTimKiem;
                            btnSearch_Click(sender, e);
                        }
                    }
                    else
                    {
                        frmMessage f1 = new frmMessage("0160", "3", "", "Thông báo");
                        f1.ShowDialog();
                        // The next search after a miss starts at row 3.
                        index = startRowTimKiem;
                    }
                }
            }

        }

    }
}
