namespace HTKK
{
    using FarPoint.Win.Spread;
    using FarPoint.Win.Spread.CellType;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reflection;
    using System.Windows.Forms;
    using System.Xml;
    using TAX.HTKK.Business;
    using TAX.HTKK.Utilities.Core;
    using TAX.HTKK.Utilities.Entity;

    public partial class frmWinToKhai : Form
    {
        private int CollectionDynamicHeader01_1_KHBS(XmlNode mapCt, int ToTableindex, int nextRow, HTKKCMCSheetInfo KHBS_LanTruoc)
        {
            string str2 = "";
            string str4 = "";
            try
            {
                if (mapCt == null)
                {
                    return nextRow;
                }
                int intsheetindex = (mapCt.Attributes["SheetIndex"] == null) ? -1 : Convert.ToInt32(mapCt.Attributes["SheetIndex"].Value);
                str2 = (mapCt.Attributes["SheetName"] == null) ? "" : mapCt.Attributes["SheetName"].Value.ToString().Trim();
                string tablePath = (mapCt.Attributes["TablePath"] == null) ? "" : mapCt.Attributes["TablePath"].Value.ToString().Trim();
                str4 = (mapCt.Attributes["MCT"] == null) ? "" : mapCt.Attributes["MCT"].Value.ToString().Trim();
                string mctPath = (mapCt.Attributes["MCTPath"] == null) ? "" : mapCt.Attributes["MCTPath"].Value.ToString().Trim();
                string tctPath = (mapCt.Attributes["TCTPath"] == null) ? "" : mapCt.Attributes["TCTPath"].Value.ToString().Trim();
                string maTCTPath = (mapCt.Attributes["MaTCTPath"] == null) ? "" : mapCt.Attributes["MaTCTPath"].Value.ToString().Trim();
                string str7 = (mapCt.Attributes["LoaiThue"] == null) ? "" : mapCt.Attributes["LoaiThue"].Value.Trim();
                string strCaption = (mapCt.Attributes["Caption"] == null) ? "" : mapCt.Attributes["Caption"].Value.ToString().Trim();
                string dvtPath = (mapCt.Attributes["DVTPath"] != null) ? mapCt.Attributes["DVTPath"].Value.ToString().Trim() : "";
                string maDVTPath = (mapCt.Attributes["MaDVTPath"] != null) ? mapCt.Attributes["MaDVTPath"].Value.ToString().Trim() : "";
                string str = (mapCt.Attributes["LoaiChiTieu"] != null) ? mapCt.Attributes["LoaiChiTieu"].Value.ToString().Trim() : "";
                string str3 = (mapCt.Attributes["Manual"] != null) ? mapCt.Attributes["Manual"].Value.ToString().Trim() : "";
                string prefixPath = (mapCt.Attributes["PrefixPath"] != null) ? mapCt.Attributes["PrefixPath"].Value.ToString().Trim() : "";
                string str5 = (mapCt.Attributes["Prefix"] != null) ? mapCt.Attributes["Prefix"].Value.ToString().Trim() : "";
                int intNopThua = (mapCt.Attributes["NopThua"] != null) ? Convert.ToInt32(mapCt.Attributes["NopThua"].Value.ToString().Trim()) : 0;
                int intCol2 = HTKKFile.ColumnLettersToIndex("B");
                int intCol8 = HTKKFile.ColumnLettersToIndex("H");
                int intCol24 = HTKKFile.ColumnLettersToIndex("BY");
                int intCol25 = HTKKFile.ColumnLettersToIndex("P");
                int intCol16 = HTKKFile.ColumnLettersToIndex("R");
                int intCol28 = HTKKFile.ColumnLettersToIndex("V");
                int intCol41 = HTKKFile.ColumnLettersToIndex("Z");
                int intCol52 = HTKKFile.ColumnLettersToIndex("AD");
                int intCol37 = HTKKFile.ColumnLettersToIndex("AH");
                int intCol50 = HTKKFile.ColumnLettersToIndex("CA");
                int intCol30 = HTKKFile.ColumnLettersToIndex("BR");
                int intCol26 = HTKKFile.ColumnLettersToIndex("BS");
                int intCol27 = HTKKFile.ColumnLettersToIndex("BT");
                int intCol7 = HTKKFile.ColumnLettersToIndex("G");
                int intCol40 = HTKKFile.ColumnLettersToIndex("BV");
                int intCol45 = HTKKFile.ColumnLettersToIndex("BX");
                int intCol32 = HTKKFile.ColumnLettersToIndex("BW");
                int intCol34 = HTKKFile.ColumnLettersToIndex("BD");
                int intCol35 = HTKKFile.ColumnLettersToIndex("BN");
                int intCol44 = HTKKFile.ColumnLettersToIndex("BO");
                int intCol15 = HTKKFile.ColumnLettersToIndex("BM");
                int intCol42 = HTKKFile.ColumnLettersToIndex("BQ");
                int intCol43 = HTKKFile.ColumnLettersToIndex("BL");
                int intCol55 = HTKKFile.ColumnLettersToIndex("CE");
                HTKKCMCSheetInfo os = WinSettings.ToKhaiInfo.SheetInfos[intsheetindex];
                List<HTKKCMCTableInfo> list = (KHBS_LanTruoc != null) ? KHBS_LanTruoc.Tables.Where<HTKKCMCTableInfo>((t => t.Location.DataLocationTemplateRowStart > 0)).ToList<HTKKCMCTableInfo>() : null;
                SheetView oldview = (os == null) ? null : winFpSpread.Sheets[intsheetindex];
                List<HTKKCMCTableInfo> tbParents = (os == null) ? null : os.Tables.Where<HTKKCMCTableInfo>((t => ((t.Location.DataLocationTemplateRowStart > 0) && (t.Location.DataLocationTemplateLength > 0)) && (t.Header != null))).ToList<HTKKCMCTableInfo>();
                if (tbParents != null)
                {
                    for (int intindextb = 0; intindextb < tbParents.Count<HTKKCMCTableInfo>(); intindextb++)
                    {
                        try
                        {
                            HTKKCMCTableInfo tbParent = tbParents[intindextb];
                            if ((tbParent == null) || (tbParent.Header == null) || (tbParent.Header.StaticCells == null) || (tbParent.Header.StaticCells.Count == 0))
                            {
                                continue;
                            }
                            List<HTKKCMCCellInfo> listDataCells = new List<HTKKCMCCellInfo>();
                            List<int> listDataCellIndexs = new List<int>();
                            List<string> arrpath = GeneralFunctions.SplitString(tctPath, "###");
                            foreach (string path in arrpath)
                            {
                                HTKKCMCCellInfo dataCell = tbParent.Header.StaticCells.FirstOrDefault<HTKKCMCCellInfo>((f => f.ControlName == path));
                                int datacellindex = tbParent.Header.StaticCells.FindIndex((cellIndex => cellIndex.ControlName == path));
                                listDataCells.Add(dataCell);
                                listDataCellIndexs.Add(datacellindex);
                            }
                            if ((listDataCells.Count == 0) || ((listDataCells.Count > 0) && (listDataCells[0] == null)))
                            {
                                continue;
                            }
                            List<string> listDKHValue = new List<string>();
                            if (oldview != null)
                            {
                                foreach (HTKKCMCCellInfo dCell in listDataCells)
                                {
                                    HTKKCMCCellInfo item = dCell;
                                    object obj2 = oldview.Cells[item.CellTemplate.RowIndex - 1, item.CellTemplate.ColIndex - 1].Value;
                                    string str9 = FormatValueDieuChinhStatic(item, obj2);
                                    listDKHValue.Add(str9);
                                }
                            }
                            object obj3 = null;
                            HTKKCMCCellInfo datacellwithprefixpath = tbParent.Header.StaticCells.FirstOrDefault<HTKKCMCCellInfo>((f => f.ControlName == prefixPath));
                            int prefixCellIndex = tbParent.Header.StaticCells.FindIndex((cellIndex => cellIndex.ControlName == prefixPath));
                            if (!string.IsNullOrEmpty(prefixPath) && (datacellwithprefixpath != null))
                            {
                                obj3 = (oldview == null) ? null : oldview.Cells[datacellwithprefixpath.CellTemplate.RowIndex - 1, datacellwithprefixpath.CellTemplate.ColIndex - 1].Value;
                                if (((obj3 != null) && !arrpath.Contains(prefixPath)))
                                {
                                    arrpath.Add(prefixPath);
                                }
                                if (obj3 != null)
                                {
                                    listDKHValue.Add(obj3.ToString());
                                }
                            }
                            HTKKCMCTableInfo tableParentInfo = GeneralFunctions.GetTableByHeader(list, arrpath, listDKHValue);
                            int prefixCellIndexH = (tableParentInfo == null) ? -1 : tableParentInfo.Header.StaticCells.FindIndex((f => f.ControlName == prefixPath));
                            HTKKCMCCellInfo cellMaCQT = tbParent.Header.StaticCells.FirstOrDefault<HTKKCMCCellInfo>((f => f.ControlName == maTCTPath));
                            int intIndexcellMaCQT = tbParent.Header.StaticCells.FindIndex((f => f.ControlName == maTCTPath));
                            HTKKCMCCellInfo cellMCTToKhaiDieuChinh = tbParent.Header.StaticCells.FirstOrDefault<HTKKCMCCellInfo>((f => f.ControlName == mctPath));
                            int intIndexcellMCTToKhaiDieuChinh = tbParent.Header.StaticCells.FindIndex((f => f.ControlName == mctPath));
                            HTKKCMCCellInfo cellLoaiToKhai = tbParent.Header.StaticCells.FirstOrDefault<HTKKCMCCellInfo>((f => f.ControlName == maDVTPath));
                            int intIndexcellLoaiToKhai = tbParent.Header.StaticCells.FindIndex((f => f.ControlName == maDVTPath));
                            HTKKCMCCellInfo cellGCNKhauTru = tbParent.Header.StaticCells.FirstOrDefault<HTKKCMCCellInfo>((f => f.ControlName == dvtPath));
                            int intIndexcellGCNKhauTru = tbParent.Header.StaticCells.FindIndex((f => f.ControlName == dvtPath));
                            string str10 = ((oldview != null) && (cellMaCQT != null)) ? Convert.ToString(oldview.Cells[cellMaCQT.CellTemplate.RowIndex - 1, cellMaCQT.CellTemplate.ColIndex - 1].Value) : "";
                            int intindexsheetCT = WinSettings.ToKhaiInfo.SheetInfos.Count - 1;
                            SheetView viewCT = winFpSpread.Sheets[intindexsheetCT];
                            HTKKCMCTableInfo tableCT = WinSettings.ToKhaiInfo.SheetInfos[intindexsheetCT].Tables[ToTableindex];
                            int intCTRowStart = tableCT.Location.DataLocationTemplateRowStart;
                            ICellType typeview = viewCT.Cells[0, 0].CellType;
                            TextCellType textCellType = new TextCellType();
                            string str11 = "";
                            if (tableParentInfo != null)
                            {
                                HTKKCMCCellInfo sConvert = tableParentInfo.Header.StaticCells.FirstOrDefault<HTKKCMCCellInfo>((f => f.ControlName == cellMCTToKhaiDieuChinh.ControlName));
                                if (sConvert != null)
                                {
                                    str11 = FormatValueLanTruocStatic(cellMCTToKhaiDieuChinh, sConvert.Value);
                                }
                            }
                            else
                            {
                                str11 = FormatValueLanTruocStatic(cellMCTToKhaiDieuChinh, str11);
                            }
                            object obj4 = null;
                            string str12 = "";
                            if (oldview != null)
                            {
                                if (cellMCTToKhaiDieuChinh.Controltype == "16")
                                {
                                    obj4 = oldview.Cells[cellMCTToKhaiDieuChinh.CellTemplate.RowIndex - 1, cellMCTToKhaiDieuChinh.CellTemplate.ColIndex - 1].Value;
                                }
                                else
                                {
                                    obj4 = oldview.Cells[cellMCTToKhaiDieuChinh.CellTemplate.RowIndex - 1, cellMCTToKhaiDieuChinh.CellTemplate.ColIndex - 1].Text.Trim();
                                }
                            }
                            str12 = FormatValueDieuChinhStatic(cellMCTToKhaiDieuChinh, obj4);
                            bool isChanged = false;
                            if ((!string.IsNullOrEmpty(str11) || !string.IsNullOrEmpty(str12)) && ((str11 == null) || (str11.ToLower().Trim() != str12.ToLower().Trim())))
                            {
                                isChanged = !((str11 != null) && (str12 != null) && GeneralFunctions.IsNumeric(str11) && GeneralFunctions.IsNumeric(str12)) || (Convert.ToDouble(str11) != Convert.ToDouble(str12));
                            }
                            if (!isChanged)
                            {
                                continue;
                            }
                            if (nextRow > 0)
                            {
                                GeneralFunctions.InsertTableRow(viewCT, (intCTRowStart + nextRow) - 1, -1, (intCTRowStart + nextRow) - 1, -1, -1, WinSettings.ToKhaiInfo.SheetInfos[intindexsheetCT], ToTableindex);
                            }
                            this.ThongTinThemChoKHBSMoi(viewCT, intCTRowStart + nextRow, intCol26, intsheetindex, intCol27, str2, intCol40, str7);
                            string strKey = GeneralFunctions.ListToString(listDKHValue, " - ");
                            if (!string.IsNullOrEmpty(prefixPath) && ((datacellwithprefixpath != null) && (obj3 != null) && !string.IsNullOrEmpty(obj3.ToString())))
                            {
                                strKey = strKey.Replace(" - " + obj3.ToString(), "");
                            }
                            viewCT.Cells[(intCTRowStart + nextRow) - 1, intCol8 - 1].Value = strKey;
                            viewCT.Cells[(intCTRowStart + nextRow) - 1, intCol24 - 1].Value = str10;
                            viewCT.Cells[(intCTRowStart + nextRow) - 1, intCol25 - 1].Value = strCaption;
                            viewCT.Cells[(intCTRowStart + nextRow) - 1, intCol45 - 1].Value = str4;
                            GeneralFunctions.UpsertCellType(intindexsheetCT, intCTRowStart + nextRow, intCol28, oldview, cellMCTToKhaiDieuChinh.CellTemplate.RowIndex, cellMCTToKhaiDieuChinh.CellTemplate.ColIndex);
                            FormatCol4567(intindexsheetCT, intCTRowStart + nextRow, intCol28, viewCT, intCol16, intCol28, intCol41, intCol52);
                            if (cellMCTToKhaiDieuChinh.Controltype == "16")
                            {
                                viewCT.Cells[(intCTRowStart + nextRow) - 1, intCol16 - 1].Value = GeneralFunctions.IsNumeric(str11) ? ((object)Convert.ToDouble(str11)) : ((object)0.0);
                            }
                            else
                            {
                                viewCT.Cells[(intCTRowStart + nextRow) - 1, intCol16 - 1].Value = str11;
                            }
                            if (cellMCTToKhaiDieuChinh.Controltype == "16")
                            {
                                viewCT.Cells[(intCTRowStart + nextRow) - 1, intCol28 - 1].Value = ((obj4 != null) && GeneralFunctions.IsNumeric(obj4.ToString())) ? obj4 : ((object)0);
                            }
                            else
                            {
                                viewCT.Cells[(intCTRowStart + nextRow) - 1, intCol28 - 1].Value = obj4;
                            }
                            XmlNode tableSource = null;
                            string intTieuMuc = this.FindTieuMucInTableHeader(tableParentInfo, intsheetindex, tablePath, mctPath, ref tableSource);
                            if (string.IsNullOrEmpty(intTieuMuc))
                            {
                                intTieuMuc = this.FindTieuMucInSview(oldview, tbParent, ref tableSource);
                            }
                            viewCT.Cells[(intCTRowStart + nextRow) - 1, intCol30 - 1].Value = intTieuMuc;
                            viewCT.Cells[(intCTRowStart + nextRow) - 1, intCol55 - 1].Value = intNopThua;
                            if ("I7,I4,C7,I8,C8".Contains(WinSettings.MenuID))
                            {
                                viewCT.Cells[(intCTRowStart + nextRow) - 1, intCol37 - 1].Value = oldview.Cells[cellGCNKhauTru.CellTemplate.RowIndex - 1, cellGCNKhauTru.CellTemplate.ColIndex - 1].Value;
                                viewCT.Cells[(intCTRowStart + nextRow) - 1, intCol50 - 1].Value = oldview.Cells[cellLoaiToKhai.CellTemplate.RowIndex - 1, cellLoaiToKhai.CellTemplate.ColIndex - 1].Value;
                            }
                            viewCT.Cells[(intCTRowStart + nextRow) - 1, intCol32 - 1].Value = cellMCTToKhaiDieuChinh.Controltype;
                            viewCT.Cells[(intCTRowStart + nextRow) - 1, intCol34 - 1].Value = str;
                            viewCT.Cells[(intCTRowStart + nextRow) - 1, intCol35 - 1].Value = string.IsNullOrEmpty(str3) ? "0" : str3;
                            viewCT.Cells[(intCTRowStart + nextRow) - 1, intCol41 - 1].Value = viewCT.Cells[(intCTRowStart + nextRow) - 1, intCol15 - 1].Value;
                            viewCT.Cells[(intCTRowStart + nextRow) - 1, intCol43 - 1].Value = "";
                            string str13 = !string.IsNullOrEmpty(str5) ? str5 : ((datacellwithprefixpath != null) ? Convert.ToString(oldview.Cells[datacellwithprefixpath.CellTemplate.RowIndex - 1, datacellwithprefixpath.CellTemplate.ColIndex - 1].Value) : "");
                            if (!string.IsNullOrEmpty(str13))
                            {
                                viewCT.Cells[(intCTRowStart + nextRow) - 1, intCol43 - 1].Value = str13;
                            }
                            if (!string.IsNullOrEmpty(str13) && (str != "2"))
                            {
                                string strLastKeyCT = viewCT.Cells[(intCTRowStart + nextRow) - 1, intCol8 - 1].Text.Trim();
                                if (!strLastKeyCT.StartsWith(str13))
                                {
                                    viewCT.Cells[(intCTRowStart + nextRow) - 1, intCol8 - 1].Value = GeneralFunctions.FormatKey2(str13, strLastKeyCT, " - ");
                                }
                            }
                            this.UpdateCtForDoiTac(str, intCTRowStart + nextRow);
                            viewCT.Cells[(intCTRowStart + nextRow) - 1, intCol42 - 1].Value = Functions.FomartKey(tablePath, mctPath);
                            if (!string.IsNullOrEmpty(str7))
                            {
                                this.ChangeCellTypeHoachToan(intCTRowStart + nextRow, intCol28);
                                if (oldview != null)
                                {
                                    this.SetLoaiTienStatic(oldview, WinSettings.ToKhaiInfo.SheetInfos[intsheetindex], mapCt, "");
                                }
                            }
                            GeneralFunctions.SetRowHeight(viewCT, intCTRowStart + nextRow);
                            nextRow++;
                        }
                        catch (Exception exception)
                        {
                            HTKKFile.Log(MethodBase.GetCurrentMethod().Name + "header lỗi ở sheet " + str2 + " MCT " + str4, exception);
                        }
                    }
                }
                if ((list != null) && (list.Count > 0))
                {
                    foreach (HTKKCMCTableInfo tableHeaderInfo in list)
                    {
                        HTKKCMCTableInfo tableHeaderKHBS = tableHeaderInfo;
                        try
                        {
                            if (((tableHeaderKHBS != null) && (tableHeaderKHBS.Header != null)) && ((tableHeaderKHBS.Header.StaticCells != null) && (tableHeaderKHBS.Header.StaticCells.Count > 0)))
                            {
                                List<HTKKCMCCellInfo> headderDataCells = new List<HTKKCMCCellInfo>();
                                List<int> headderDataCellIndexs = new List<int>();
                                List<string> pathKHBS = GeneralFunctions.SplitString(tctPath, "###");
                                foreach (string path in pathKHBS)
                                {
                                    HTKKCMCCellInfo headerDataCell = tableHeaderKHBS.Header.StaticCells.FirstOrDefault<HTKKCMCCellInfo>((f => f.ControlName == path));
                                    int headerdatacellindex = tableHeaderKHBS.Header.StaticCells.FindIndex((cellIndex => cellIndex.ControlName == path));
                                    headderDataCells.Add(headerDataCell);
                                    headderDataCellIndexs.Add(headerdatacellindex);
                                }
                                if ((headderDataCells.Count == 0) || ((headderDataCells.Count > 0) && (headderDataCells[0] == null)))
                                {
                                    continue;
                                }
                                List<string> listHeaderValueKHBS = new List<string>();
                                foreach (HTKKCMCCellInfo hCell in headderDataCells)
                                {
                                    string str17 = hCell.Value;
                                    listHeaderValueKHBS.Add(str17);
                                }
                                if (GeneralFunctions.CheckInListEmpty(listHeaderValueKHBS))
                                {
                                    continue;
                                }
                                string strKeyKHBS = GeneralFunctions.ListToString(listHeaderValueKHBS, " - ");
                                int prefixCellIndexKHBS = (tableHeaderKHBS == null) ? -1 : tableHeaderKHBS.Header.StaticCells.FindIndex((f => f.ControlName == prefixPath));
                                HTKKCMCCellInfo cellMCQuanLyThuKHBS = tableHeaderKHBS.Header.StaticCells.FirstOrDefault<HTKKCMCCellInfo>((f => f.ControlName == maTCTPath));
                                int intIndexcellMCQuanLyThuKHBS = tableHeaderKHBS.Header.StaticCells.FindIndex((f => f.ControlName == maTCTPath));
                                HTKKCMCCellInfo cellMCT_KHBS_LanTruoc = tableHeaderKHBS.Header.StaticCells.FirstOrDefault<HTKKCMCCellInfo>((f => f.ControlName == mctPath));
                                int intIndexcellMCT_KHBS_LanTruoc = tableHeaderKHBS.Header.StaticCells.FindIndex((f => f.ControlName == mctPath));
                                HTKKCMCCellInfo cellLoaiToKhaiKHBS = tableHeaderKHBS.Header.StaticCells.FirstOrDefault<HTKKCMCCellInfo>((f => f.ControlName == maDVTPath));
                                int intIndexCellLoaiToKhaiKHBS = tableHeaderKHBS.Header.StaticCells.FindIndex((f => f.ControlName == maDVTPath));
                                HTKKCMCCellInfo cellGCNKhauTruKHBS = tableHeaderKHBS.Header.StaticCells.FirstOrDefault<HTKKCMCCellInfo>((f => f.ControlName == dvtPath));
                                int intIndexcellGCNKhauTruKHBS = tableHeaderKHBS.Header.StaticCells.FindIndex((f => f.ControlName == dvtPath));
                                HTKKCMCCellInfo cellMaCQTKHBS = tableHeaderKHBS.Header.StaticCells.FirstOrDefault<HTKKCMCCellInfo>((f => f.ControlName == prefixPath));
                                int intIndexcellMaCQTKHBS = tableHeaderKHBS.Header.StaticCells.FindIndex((f => f.ControlName == prefixPath));
                                string str18 = (cellMCQuanLyThuKHBS != null) ? cellMCQuanLyThuKHBS.Value : "";
                                if ((cellMCT_KHBS_LanTruoc == null) && (tableHeaderKHBS.Header.StaticCells.Count > 0))
                                {
                                    continue;
                                }
                                int intindexsheetCTX = WinSettings.ToKhaiInfo.SheetInfos.Count - 1;
                                SheetView viewCTX = winFpSpread.Sheets[intindexsheetCTX];
                                HTKKCMCTableInfo tableCTX = WinSettings.ToKhaiInfo.SheetInfos[intindexsheetCTX].Tables[ToTableindex];
                                int intCTRowStartX = tableCTX.Location.DataLocationTemplateRowStart;
                                ICellType typeview = viewCTX.Cells[0, 0].CellType;
                                TextCellType textCellType = new TextCellType();
                                if ((!string.IsNullOrEmpty(str18) && !this.checkExitsTrongsView(viewCTX, tableCTX, intCol24, str18, intCol25, strCaption)) || (string.IsNullOrEmpty(str18) && !this.checkExitsTrongsView(viewCTX, tableCTX, intCol8, strKeyKHBS, intCol25, strCaption)))
                                {
                                    string str20 = "";
                                    if (cellMCT_KHBS_LanTruoc != null)
                                    {
                                        str20 = FormatValueLanTruocStatic(cellMCT_KHBS_LanTruoc, cellMCT_KHBS_LanTruoc.Value);
                                    }
                                    object obj7 = null;
                                    string str21 = "";
                                    string strMCTKHBS_LanTruoc = "";
                                    if (!string.IsNullOrEmpty(prefixPath) && (cellMaCQTKHBS != null))
                                    {
                                        strMCTKHBS_LanTruoc = cellMaCQTKHBS.Value;
                                        if (strMCTKHBS_LanTruoc != null)
                                        {
                                            if (!pathKHBS.Contains(prefixPath))
                                            {
                                                pathKHBS.Add(prefixPath);
                                            }
                                            listHeaderValueKHBS.Add(strMCTKHBS_LanTruoc);
                                        }
                                    }
                                    HTKKCMCTableInfo detectedHeader = (oldview == null) ? null : this.DetectIndexTableHeaderBySview(oldview, tbParents, pathKHBS, listHeaderValueKHBS, tableHeaderKHBS.TablePath);
                                    if (detectedHeader != null)
                                    {
                                        HTKKCMCCellInfo cellMCTKHBS_LanTruoc;
                                        if (detectedHeader != null)
                                        {
                                            cellMCTKHBS_LanTruoc = detectedHeader.Header.StaticCells.FirstOrDefault<HTKKCMCCellInfo>((f => f.ControlName == cellMCT_KHBS_LanTruoc.ControlName));
                                        }
                                        else
                                        {
                                            cellMCTKHBS_LanTruoc = null;
                                        }
                                        HTKKCMCCellInfo cellMCTKHBS = cellMCTKHBS_LanTruoc;
                                        if (oldview != null)
                                        {
                                            if (cellMCT_KHBS_LanTruoc.Controltype == "16")
                                            {
                                                obj7 = oldview.Cells[cellMCTKHBS.CellTemplate.RowIndex - 1, cellMCTKHBS.CellTemplate.ColIndex - 1].Value;
                                            }
                                            else
                                            {
                                                obj7 = oldview.Cells[cellMCTKHBS.CellTemplate.RowIndex - 1, cellMCTKHBS.CellTemplate.ColIndex - 1].Text.Trim();
                                            }
                                        }
                                    }
                                    str21 = FormatValueDieuChinhStatic(cellMCT_KHBS_LanTruoc, obj7);
                                    bool isChangedKHBS = false;
                                    if ((!string.IsNullOrEmpty(str20) || !string.IsNullOrEmpty(str21)) && ((str20 == null) || (str20.ToLower().Trim() != str21.ToLower().Trim())))
                                    {
                                        isChangedKHBS = !((str20 != null) && (str21 != null) && GeneralFunctions.IsNumeric(str20) && GeneralFunctions.IsNumeric(str21)) || (Convert.ToDouble(str20) != Convert.ToDouble(str21));
                                    }
                                    if (!isChangedKHBS)
                                    {
                                        continue;
                                    }
                                    if (nextRow > 0)
                                    {
                                        GeneralFunctions.InsertTableRow(viewCTX, (intCTRowStartX + nextRow) - 1, -1, (intCTRowStartX + nextRow) - 1, -1, -1, WinSettings.ToKhaiInfo.SheetInfos[intindexsheetCTX], ToTableindex);
                                    }
                                    this.ThongTinThemChoKHBSMoi(viewCTX, intCTRowStartX + nextRow, intCol26, intsheetindex, intCol27, str2, intCol40, str7);
                                    strKeyKHBS = GeneralFunctions.ListToString(listHeaderValueKHBS, " - ");
                                    if (!string.IsNullOrEmpty(prefixPath) && ((cellMaCQTKHBS != null) && !string.IsNullOrEmpty(strMCTKHBS_LanTruoc)))
                                    {
                                        strKeyKHBS = strKeyKHBS.Replace(" - " + strMCTKHBS_LanTruoc, "");
                                    }
                                    viewCTX.Cells[(intCTRowStartX + nextRow) - 1, intCol8 - 1].Value = strKeyKHBS;
                                    viewCTX.Cells[(intCTRowStartX + nextRow) - 1, intCol24 - 1].Value = str18;
                                    viewCTX.Cells[(intCTRowStartX + nextRow) - 1, intCol25 - 1].Value = strCaption;
                                    viewCTX.Cells[(intCTRowStartX + nextRow) - 1, intCol45 - 1].Value = str4;
                                    if ((oldview != null) && (detectedHeader != null))
                                    {
                                        bool flag = GeneralFunctions.UpsertCellType(intindexsheetCTX, intCTRowStartX + nextRow, intCol28, oldview, cellMCT_KHBS_LanTruoc.CellTemplate.RowIndex, cellMCT_KHBS_LanTruoc.CellTemplate.ColIndex);
                                        if (flag)
                                        {
                                            FormatCol4567(intindexsheetCTX, intCTRowStartX + nextRow, intCol28, viewCTX, intCol16, intCol28, intCol41, intCol52);
                                        }
                                        else
                                        {
                                            GeneralFunctions.FormatCol4567KHBSBySinfoStatic(cellMCT_KHBS_LanTruoc, viewCTX, intCTRowStartX + nextRow, intCol16, intCol28, intCol41, intCol52);
                                        }
                                    }
                                    else
                                    {
                                        GeneralFunctions.FormatCol4567KHBSBySinfoStatic(cellMCT_KHBS_LanTruoc, viewCTX, intCTRowStartX + nextRow, intCol16, intCol28, intCol41, intCol52);
                                    }
                                    if (cellMCT_KHBS_LanTruoc.Controltype == "16")
                                    {
                                        viewCTX.Cells[(intCTRowStartX + nextRow) - 1, intCol16 - 1].Value = GeneralFunctions.IsNumeric(str20) ? ((object)Convert.ToDouble(str20)) : ((object)0.0);
                                    }
                                    else
                                    {
                                        viewCTX.Cells[(intCTRowStartX + nextRow) - 1, intCol16 - 1].Value = str20;
                                    }
                                    if (cellMCT_KHBS_LanTruoc.Controltype == "16")
                                    {
                                        viewCTX.Cells[(intCTRowStartX + nextRow) - 1, intCol28 - 1].Value = 0;
                                    }
                                    else
                                    {
                                        viewCTX.Cells[(intCTRowStartX + nextRow) - 1, intCol28 - 1].Value = "";
                                    }
                                    XmlNode tableSourceKHBS = null;
                                    string intTieuMucKHBS = this.FindTieuMucInTableHeader(tableHeaderKHBS, intsheetindex, tablePath, mctPath, ref tableSourceKHBS);
                                    viewCTX.Cells[(intCTRowStartX + nextRow) - 1, intCol30 - 1].Value = intTieuMucKHBS;
                                    viewCTX.Cells[(intCTRowStartX + nextRow) - 1, intCol55 - 1].Value = intNopThua;
                                    viewCTX.Cells[(intCTRowStartX + nextRow) - 1, intCol32 - 1].Value = cellMCT_KHBS_LanTruoc.Controltype;
                                    viewCTX.Cells[(intCTRowStartX + nextRow) - 1, intCol34 - 1].Value = str;
                                    viewCTX.Cells[(intCTRowStartX + nextRow) - 1, intCol35 - 1].Value = string.IsNullOrEmpty(str3) ? "0" : str3;
                                    viewCTX.Cells[(intCTRowStartX + nextRow) - 1, intCol41 - 1].Value = viewCTX.Cells[(intCTRowStartX + nextRow) - 1, intCol15 - 1].Value;
                                    viewCTX.Cells[(intCTRowStartX + nextRow) - 1, intCol43 - 1].Value = "";
                                    this.UpdateCtForDoiTac(str, intCTRowStartX + nextRow);
                                    viewCTX.Cells[(intCTRowStartX + nextRow) - 1, intCol42 - 1].Value = Functions.FomartKey(tablePath, mctPath);
                                    if (!string.IsNullOrEmpty(str7))
                                    {
                                        this.ChangeCellTypeHoachToan(intCTRowStartX + nextRow, intCol28);
                                        if (oldview != null)
                                        {
                                            this.SetLoaiTienStatic(oldview, WinSettings.ToKhaiInfo.SheetInfos[intsheetindex], mapCt, "");
                                        }
                                    }
                                    GeneralFunctions.SetRowHeight(viewCTX, intCTRowStartX + nextRow);
                                    nextRow++;
                                }
                            }
                        }
                        catch (Exception exception2)
                        {
                            HTKKFile.Log(MethodBase.GetCurrentMethod().Name + "header lỗi ở sheet " + str2 + " MCT " + str4, exception2);
                        }
                    }
                }
            }
            catch (Exception exception3)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name + "header lỗi ở sheet " + str2 + " MCT " + str4, exception3);
            }
            return nextRow;
        }
    }
}
