/*
 * Compares the current values of one mapped indicator with the values stored in a previous sheet
 * info (KHBS_LanTruoc), and writes one row into a table on the last sheet of the spread for each
 * value that differs. The first pass walks the live rows of every table on the source sheet whose
 * TablePath matches the mapping, and looks up each row's previous value by its key columns. The
 * second pass walks the stored rows of the matching previous tables and adds rows that the first
 * pass did not write, such as rows that no longer have a current match. Both passes share the
 * nextRow counter, which is returned so the caller can keep appending after the last written row.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Xml;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;
using TAX.HTKK.Business;
using TAX.HTKK.Utilities.Core;
using TAX.HTKK.Utilities.Entity;

namespace HTKK
{
	public partial class frmWinToKhai
	{
		/// <summary>
		/// Returns nextRow advanced by the number of rows written. nextRow 0 writes into the
		/// table's existing template row, and each larger value inserts a new row first. Any
		/// exception is logged, and the count reached so far is still returned.
		/// </summary>
		private int CollectionDynamic01_1_KHBS(XmlNode mapCt, int ToTableindex, int nextRow, HTKKCMCSheetInfo KHBS_LanTruoc)
		{
			string sheetName = "";
			string maChiTieu = "";
			try
			{
				if (mapCt == null)
				{
					// With no mapping node nothing is written, and the caller's position is kept.
					return nextRow;
				}
				// A missing SheetIndex becomes -1, and a missing NopThua becomes 0. A NopThua that
				// is not an integer throws in Convert.ToInt32, and the outer catch then logs it.
				int sheetIndex = ((mapCt.Attributes["SheetIndex"] != null) ? Convert.ToInt32(mapCt.Attributes["SheetIndex"].Value) : (-1));
				sheetName = ((mapCt.Attributes["SheetName"] == null) ? "" : mapCt.Attributes["SheetName"].Value.ToString().Trim());
				// TablePath selects which tables on both the source sheet and the previous data
				// take part. Every other string attribute falls back to "" when it is absent.
				string tableTemplateFilePath = ((mapCt.Attributes["TablePath"] != null) ? mapCt.Attributes["TablePath"].Value.ToString().Trim() : "");
				maChiTieu = ((mapCt.Attributes["MCT"] != null) ? mapCt.Attributes["MCT"].Value.ToString().Trim() : "");
				string mCTPath = ((mapCt.Attributes["MCTPath"] != null) ? mapCt.Attributes["MCTPath"].Value.ToString().Trim() : "");
				string tctPath = ((mapCt.Attributes["TCTPath"] != null) ? mapCt.Attributes["TCTPath"].Value.ToString().Trim() : "");
				string maTCTPath = ((mapCt.Attributes["MaTCTPath"] != null) ? mapCt.Attributes["MaTCTPath"].Value.ToString().Trim() : "");
				string loaiThue = ((mapCt.Attributes["LoaiThue"] != null) ? mapCt.Attributes["LoaiThue"].Value.Trim() : "");
				string caption = ((mapCt.Attributes["Caption"] != null) ? mapCt.Attributes["Caption"].Value.ToString().Trim() : "");
				string dVTPath = ((mapCt.Attributes["DVTPath"] != null) ? mapCt.Attributes["DVTPath"].Value.ToString().Trim() : "");
				string maDVTPath = ((mapCt.Attributes["MaDVTPath"] != null) ? mapCt.Attributes["MaDVTPath"].Value.ToString().Trim() : "");
				string loaiChiTieu = ((mapCt.Attributes["LoaiChiTieu"] != null) ? mapCt.Attributes["LoaiChiTieu"].Value.ToString().Trim() : "");
				string manual = ((mapCt.Attributes["Manual"] != null) ? mapCt.Attributes["Manual"].Value.ToString().Trim() : "");
				string prefixPath = ((mapCt.Attributes["PrefixPath"] != null) ? mapCt.Attributes["PrefixPath"].Value.ToString().Trim() : "");
				string prefix = ((mapCt.Attributes["Prefix"] != null) ? mapCt.Attributes["Prefix"].Value.ToString().Trim() : "");
				int nopThua = ((mapCt.Attributes["NopThua"] != null) ? Convert.ToInt32(mapCt.Attributes["NopThua"].Value.ToString().Trim()) : 0);
				int num3 = HTKKFile.ColumnLettersToIndex("B");
				// Column letters are turned into 1-based indexes, which is why every cell access
				// below subtracts 1. Z (col6) later receives a copy of the BM column (num23) of
				// the same row.
				int colMoTa = HTKKFile.ColumnLettersToIndex("H");
				int colMaTCT = HTKKFile.ColumnLettersToIndex("BY");
				int colCaption = HTKKFile.ColumnLettersToIndex("P");
				int colGiaTriLanTruoc = HTKKFile.ColumnLettersToIndex("R");
				int colGiaTriDieuChinh = HTKKFile.ColumnLettersToIndex("V");
				int col6 = HTKKFile.ColumnLettersToIndex("Z");
				int col7 = HTKKFile.ColumnLettersToIndex("AD");
				int colDVT = HTKKFile.ColumnLettersToIndex("AH");
				int colMaDVT = HTKKFile.ColumnLettersToIndex("CA");
				int colMaTieuMuc = HTKKFile.ColumnLettersToIndex("BR");
				int colSheetIndex = HTKKFile.ColumnLettersToIndex("BS");
				int colSheetName = HTKKFile.ColumnLettersToIndex("BT");
				int num16 = HTKKFile.ColumnLettersToIndex("G");
				int colLoaiThue = HTKKFile.ColumnLettersToIndex("BV");
				int colMaChiTieu = HTKKFile.ColumnLettersToIndex("BX");
				int colControlType = HTKKFile.ColumnLettersToIndex("BW");
				int colLoaiChiTieu = HTKKFile.ColumnLettersToIndex("BD");
				int colManual = HTKKFile.ColumnLettersToIndex("BN");
				int num22 = HTKKFile.ColumnLettersToIndex("BO");
				int num23 = HTKKFile.ColumnLettersToIndex("BM");
				int colMctKey = HTKKFile.ColumnLettersToIndex("BQ");
				int colPrefix = HTKKFile.ColumnLettersToIndex("BL");
				int colNopThua = HTKKFile.ColumnLettersToIndex("CE");
				HTKKCMCSheetInfo sheetInfo = WinSettings.ToKhaiInfo.SheetInfos[sheetIndex];
				// When there is no previous sheet info this stays null, and the second pass is
				// skipped entirely.
				List<HTKKCMCTableInfo> tablesLanTruoc = ((KHBS_LanTruoc != null) ? KHBS_LanTruoc.Tables.Where((HTKKCMCTableInfo o) => o.TablePath == tableTemplateFilePath).ToList() : null);
				// sheetView stays null when the sheet has no info. The first pass then skips every
				// row, and the second pass cannot locate a current row.
				SheetView sheetView = ((sheetInfo != null) ? winFpSpread.Sheets[sheetIndex] : null);
				List<HTKKCMCTableInfo> tablesToKhai = ((sheetInfo == null) ? new List<HTKKCMCTableInfo>() : sheetInfo.Tables.Where((HTKKCMCTableInfo o) => o.TablePath == tableTemplateFilePath).ToList());
				// The target table is always taken from the last sheet in SheetInfos, at table
				// position ToTableindex. Its template start row anchors every written row.
				int sheetIndexKhbs = WinSettings.ToKhaiInfo.SheetInfos.Count - 1;
				SheetView sheetViewKhbs = winFpSpread.Sheets[sheetIndexKhbs];
				HTKKCMCTableInfo tableKhbs = WinSettings.ToKhaiInfo.SheetInfos[sheetIndexKhbs].Tables[ToTableindex];
				// Written rows land at 0-based row khbsRowStart + nextRow - 1. For example, start
				// 12 with nextRow 0 gives row 11, and nextRow 3 gives row 14.
				int khbsRowStart = tableKhbs.Location.DataLocationTemplateRowStart;
				FarPoint.Win.Spread.CellType.ICellType cellType = sheetViewKhbs.Cells[0, 0].CellType;
				for (int i = 0; i < tablesToKhai.Count; i++)
				{
					HTKKCMCTableInfo tableToKhai = tablesToKhai[i];
					int tableRowStart = tableToKhai.Location.DataLocationTemplateRowStart;
					List<HTKKCMCTableCellInfo> tctCells = new List<HTKKCMCTableCellInfo>();
					List<int> tctIndexes = new List<int>();
					// TCT paths come as a single string split on "###". tctCells and tctIndexes
					// stay parallel to tctPaths, holding null and -1 for a path that the table
					// lacks.
					List<string> tctPaths = TAX.HTKK.Business.GeneralFunctions.SplitString(tctPath, "###");
					foreach (string path in tctPaths)
					{
						HTKKCMCTableCellInfo tctCell = tableToKhai.RowsInfo.Cells.FirstOrDefault((HTKKCMCTableCellInfo n) => n.Path == path);
						int tctIndex = tableToKhai.RowsInfo.Cells.FindIndex((HTKKCMCTableCellInfo n) => n.Path == path);
						tctCells.Add(tctCell);
						tctIndexes.Add(tctIndex);
						if (tctCell == null && tableToKhai.Header.StaticCells.Count == 0)
						{
							HTKKFile.Log("xem lai path TCT: " + path);
						}
					}
					// Only the first key path must resolve. Later key paths that are missing just
					// contribute empty strings to the key values.
					if (tctCells.Count == 0 || (tctCells.Count > 0 && tctCells[0] == null))
					{
						continue;
					}
					HTKKCMCTableCellInfo maTCTCell = tableToKhai.RowsInfo.Cells.FirstOrDefault((HTKKCMCTableCellInfo n) => n.Path == maTCTPath);
					int maTCTIndex = tableToKhai.RowsInfo.Cells.FindIndex((HTKKCMCTableCellInfo n) => n.Path == maTCTPath);
					HTKKCMCTableCellInfo mctCell = tableToKhai.RowsInfo.Cells.FirstOrDefault((HTKKCMCTableCellInfo n) => n.Path == mCTPath);
					int mctIndex = tableToKhai.RowsInfo.Cells.FindIndex((HTKKCMCTableCellInfo n) => n.Path == mCTPath);
					HTKKCMCTableCellInfo dvtCell = tableToKhai.RowsInfo.Cells.FirstOrDefault((HTKKCMCTableCellInfo n) => n.Path == dVTPath);
					int dvtIndex = tableToKhai.RowsInfo.Cells.FindIndex((HTKKCMCTableCellInfo n) => n.Path == dVTPath);
					HTKKCMCTableCellInfo maDVTCell = tableToKhai.RowsInfo.Cells.FirstOrDefault((HTKKCMCTableCellInfo n) => n.Path == maDVTPath);
					int maDVTIndex = tableToKhai.RowsInfo.Cells.FindIndex((HTKKCMCTableCellInfo n) => n.Path == maDVTPath);
					HTKKCMCTableCellInfo prefixCell = tableToKhai.RowsInfo.Cells.FirstOrDefault((HTKKCMCTableCellInfo n) => n.Path == prefixPath);
					if (mctCell == null)
					{
						HTKKFile.Log("xem lai path MCT: " + mCTPath);
					}
					TextCellType textCellType = new TextCellType();
					// j runs over the stored row count of the table. The live row is tableRowStart
					// + j (1-based), read at 0-based index tableRowStart + j - 1.
					for (int j = 0; j < tableToKhai.RowsValues.Count; j++)
					{
						// Rows are skipped when there is no source view or when the special-case
						// check reports this row.
						if (sheetView == null || CheckTruongHopDacBietPhanBo_01_KHBSS_InView(sheetView, sheetIndex, tableRowStart + j))
						{
							continue;
						}
						List<string> tctValues = new List<string>();
						string tctValue = string.Empty;
						foreach (HTKKCMCTableCellInfo tctCell in tctCells)
						{
							tctValue = "";
							if (tctCell != null)
							{
								object cellValue = sheetView.Cells[tableRowStart + j - 1, tctCell.CellTemplate.ColIndex - 1].Value;
								// Key values are formatted the same way as adjusted values, so
								// that they can be compared with stored previous rows.
								tctValue = FormatValueDieuChinh(tctCell, cellValue);
							}
							tctValues.Add(tctValue.Trim());
						}
						string maTCT = ((maTCTCell != null) ? Convert.ToString(sheetView.Cells[tableRowStart + j - 1, maTCTCell.CellTemplate.ColIndex - 1].Value).Trim() : "");
						maTCT = maTCT.Trim();
						// Rows whose key values CheckInListEmpty reports as empty produce nothing.
						if (TAX.HTKK.Business.GeneralFunctions.CheckInListEmpty(tctValues))
						{
							continue;
						}
						object prefixRowValue = null;
						// The prefix column value joins the key. Its path is added to tctPaths
						// only once, because tctPaths is shared by all rows of this table.
						if (!string.IsNullOrEmpty(prefixPath) && prefixPath != null && prefixCell != null)
						{
							prefixRowValue = sheetView.Cells[tableRowStart + j - 1, prefixCell.CellTemplate.ColIndex - 1].Value;
							if (prefixRowValue != null)
							{
								if (!tctPaths.Contains(prefixPath))
								{
									tctPaths.Add(prefixPath);
								}
								tctValues.Add(prefixRowValue.ToString().Trim());
							}
						}
						string giaTriLanTruoc = "";
						// The previous table is chosen by matching the key paths and values
						// against the previous tables, and only the first match is used. With no
						// match, the previous value stays "" but is still formatted against the
						// current indicator cell.
						List<HTKKCMCTableInfo> tablesLanTruocMatch = ((KHBS_LanTruoc != null) ? TAX.HTKK.Business.GeneralFunctions.GetTableByKeyBody(KHBS_LanTruoc.Tables, tctPaths, tctValues, tableToKhai.TablePath) : null);
						HTKKCMCTableInfo tableLanTruoc = ((tablesLanTruocMatch != null && tablesLanTruocMatch.Count > 0) ? tablesLanTruocMatch[0] : null);
						int mctIndexLanTruoc = ((tableLanTruoc != null) ? tableLanTruoc.RowsInfo.Cells.FindIndex((HTKKCMCTableCellInfo n) => n.Path == mCTPath) : (-1));
						if (tableLanTruoc != null)
						{
							List<HTKKCMCRowValue> rowValueInTable = TAX.HTKK.Business.GeneralFunctions.GetRowValueInTable(tableLanTruoc, tctPaths, tctValues);
							giaTriLanTruoc = ((rowValueInTable != null && mctIndexLanTruoc >= 0) ? rowValueInTable[0].RowValue[mctIndexLanTruoc] : "");
							if (tableLanTruoc != null && mctIndexLanTruoc >= 0)
							{
								// The previous table's own cell info is used for formatting when
								// its MCT column exists. Otherwise the current table's cell info
								// is used.
								giaTriLanTruoc = FormatValueLanTruoc(tableLanTruoc.RowsInfo.Cells[mctIndexLanTruoc], giaTriLanTruoc);
							}
							else if (mctCell != null)
							{
								giaTriLanTruoc = FormatValueLanTruoc(mctCell, giaTriLanTruoc);
							}
						}
						else
						{
							giaTriLanTruoc = FormatValueLanTruoc(mctCell, giaTriLanTruoc);
						}
						object valueDieuChinh = null;
						string giaTriDieuChinh = string.Empty;
						if (mctCell != null)
						{
							// Control type "16" reads the raw cell Value. Every other type reads
							// the displayed Text, trimmed.
							valueDieuChinh = ((mctCell.Controltype == "16")
								? sheetView.Cells[tableRowStart + j - 1, mctCell.CellTemplate.ColIndex - 1].Value
								: sheetView.Cells[tableRowStart + j - 1, mctCell.CellTemplate.ColIndex - 1].Text.Trim());
						}
						giaTriDieuChinh = FormatValueDieuChinh(mctCell, valueDieuChinh);
						giaTriDieuChinh = giaTriDieuChinh.Trim();
						giaTriLanTruoc = giaTriLanTruoc.Trim();
						// A row is kept only when at least one side is non-empty, the two differ
						// ignoring case, and they are not both numeric and equal as doubles. For
						// example, "1000" against "1000.00" is skipped, "abc" against "ABC" is
						// skipped, and "" against "5" is written.
						if (!((!string.IsNullOrEmpty(giaTriLanTruoc) || !string.IsNullOrEmpty(giaTriDieuChinh)) && (giaTriLanTruoc == null || giaTriLanTruoc.ToLower().Trim() != giaTriDieuChinh.ToLower().Trim()) && (giaTriLanTruoc == null || giaTriDieuChinh == null || !TAX.HTKK.Business.GeneralFunctions.IsNumeric(giaTriLanTruoc) || !TAX.HTKK.Business.GeneralFunctions.IsNumeric(giaTriDieuChinh) || Convert.ToDouble(giaTriLanTruoc) != Convert.ToDouble(giaTriDieuChinh))))
						{
							continue;
						}
						// The first row reuses the table's template row. Each later row inserts a
						// fresh table row at its target position before any cell is written.
						if (nextRow > 0)
						{
							TAX.HTKK.Business.GeneralFunctions.InsertTableRow(sheetViewKhbs, khbsRowStart + nextRow - 1, -1, khbsRowStart + nextRow - 1, -1, -1, WinSettings.ToKhaiInfo.SheetInfos[sheetIndexKhbs], ToTableindex);
						}
						ThongTinThemChoKHBSMoi(sheetViewKhbs, khbsRowStart + nextRow, colSheetIndex, sheetIndex, colSheetName, sheetName, colLoaiThue, loaiThue);
						// The description joins the key values with " - ". An appended prefix
						// value is then cut out again. For example, keys ["A","B"] plus prefix "P"
						// give "A - B - P", and the cut leaves "A - B".
						string moTa = TAX.HTKK.Business.GeneralFunctions.ListToString(tctValues, " - ");
						if (!string.IsNullOrEmpty(prefixPath) && prefixPath != null && prefixCell != null && prefixRowValue != null && !string.IsNullOrEmpty(prefixRowValue.ToString()))
						{
							moTa = moTa.Replace(" - " + prefixRowValue, "");
						}
						sheetViewKhbs.Cells[khbsRowStart + nextRow - 1, colMoTa - 1].Value = moTa;
						sheetViewKhbs.Cells[khbsRowStart + nextRow - 1, colMaTCT - 1].Value = maTCT;
						sheetViewKhbs.Cells[khbsRowStart + nextRow - 1, colCaption - 1].Value = caption;
						sheetViewKhbs.Cells[khbsRowStart + nextRow - 1, colMaChiTieu - 1].Value = maChiTieu;
						// Takes the cell type for the adjusted-value column from the source
						// indicator cell. Both row arguments are 1-based here.
						TAX.HTKK.Business.GeneralFunctions.UpsertCellType(sheetIndexKhbs, khbsRowStart + nextRow, colGiaTriDieuChinh, sheetView, tableRowStart + j, mctCell.CellTemplate.ColIndex);
						FormatCol4567(sheetIndexKhbs, khbsRowStart + nextRow, colGiaTriDieuChinh, sheetViewKhbs, colGiaTriLanTruoc, colGiaTriDieuChinh, col6, col7);
						// For control type "16", the previous and adjusted columns hold numbers,
						// and non-numeric text becomes 0. For other types they hold the strings as
						// read.
						if (mctCell.Controltype == "16")
						{
							sheetViewKhbs.Cells[khbsRowStart + nextRow - 1, colGiaTriLanTruoc - 1].Value = ((giaTriLanTruoc != null && TAX.HTKK.Business.GeneralFunctions.IsNumeric(giaTriLanTruoc)) ? Convert.ToDouble(giaTriLanTruoc) : 0.0);
						}
						else
						{
							sheetViewKhbs.Cells[khbsRowStart + nextRow - 1, colGiaTriLanTruoc - 1].Value = giaTriLanTruoc;
						}
						if (mctCell.Controltype == "16")
						{
							sheetViewKhbs.Cells[khbsRowStart + nextRow - 1, colGiaTriDieuChinh - 1].Value = ((valueDieuChinh != null && TAX.HTKK.Business.GeneralFunctions.IsNumeric(valueDieuChinh.ToString())) ? valueDieuChinh : 0);
						}
						else
						{
							sheetViewKhbs.Cells[khbsRowStart + nextRow - 1, colGiaTriDieuChinh - 1].Value = valueDieuChinh;
						}
						string maTieuMuc = "";
						XmlNode mapTieuMuc = null;
						// FindIndexTieuMuc may fill maTieuMuc directly. When it leaves the value
						// empty, the value is looked up from the current row through the mapping
						// node it returned.
						int indexTieuMuc = FindIndexTieuMuc(tableToKhai, sheetIndex, tableTemplateFilePath, mCTPath, ref mapTieuMuc, ref maTieuMuc);
						if (string.IsNullOrEmpty(maTieuMuc))
						{
							maTieuMuc = TimTieuMucDynamicInTable(mapTieuMuc, sheetView, tableToKhai, tableRowStart + j);
							sheetViewKhbs.Cells[khbsRowStart + nextRow - 1, colMaTieuMuc - 1].Value = maTieuMuc;
						}
						else
						{
							sheetViewKhbs.Cells[khbsRowStart + nextRow - 1, colMaTieuMuc - 1].Value = maTieuMuc;
						}
						sheetViewKhbs.Cells[khbsRowStart + nextRow - 1, colNopThua - 1].Value = nopThua;
						// This is a substring test against the literal list. Matching menus copy
						// the unit columns from the same source row.
						if (("I7,I4,C7,I8,C8").Contains(WinSettings.MenuID))
						{
							sheetViewKhbs.Cells[khbsRowStart + nextRow - 1, colDVT - 1].Value = sheetView.Cells[tableRowStart + j - 1, dvtCell.CellTemplate.ColIndex - 1].Value;
							sheetViewKhbs.Cells[khbsRowStart + nextRow - 1, colMaDVT - 1].Value = sheetView.Cells[tableRowStart + j - 1, maDVTCell.CellTemplate.ColIndex - 1].Value;
						}
						sheetViewKhbs.Cells[khbsRowStart + nextRow - 1, colControlType - 1].Value = mctCell.Controltype;
						sheetViewKhbs.Cells[khbsRowStart + nextRow - 1, colLoaiChiTieu - 1].Value = loaiChiTieu;
						sheetViewKhbs.Cells[khbsRowStart + nextRow - 1, colManual - 1].Value = (string.IsNullOrEmpty(manual) ? "0" : manual);
						// Copies the BM cell of the new row into the Z column of that row, so this
						// must follow any step that fills BM.
						sheetViewKhbs.Cells[khbsRowStart + nextRow - 1, col6 - 1].Value = sheetViewKhbs.Cells[khbsRowStart + nextRow - 1, num23 - 1].Value;
						sheetViewKhbs.Cells[khbsRowStart + nextRow - 1, colPrefix - 1].Value = "";
						// A fixed Prefix attribute takes priority over the per-row prefix column.
						string prefixValue = ((!string.IsNullOrEmpty(prefix)) ? prefix : ((prefixCell != null) ? Convert.ToString(sheetView.Cells[tableRowStart + j - 1, prefixCell.CellTemplate.ColIndex - 1].Value) : ""));
						if (!string.IsNullOrEmpty(prefixValue))
						{
							sheetViewKhbs.Cells[khbsRowStart + nextRow - 1, colPrefix - 1].Value = prefixValue;
						}
						// Unless LoaiChiTieu is "2", the prefix is put in front of the description
						// when it is not already there. It is joined with " - " through
						// FormatKey2.
						if (!string.IsNullOrEmpty(prefixValue) && !("2").Equals(loaiChiTieu))
						{
							string moTaHienTai = sheetViewKhbs.Cells[khbsRowStart + nextRow - 1, colMoTa - 1].Text.Trim();
							if (!moTaHienTai.StartsWith(prefixValue))
							{
								sheetViewKhbs.Cells[khbsRowStart + nextRow - 1, colMoTa - 1].Value = TAX.HTKK.Business.GeneralFunctions.FormatKey2(prefixValue, moTaHienTai, " - ");
							}
						}
						UpdateCtForDoiTac(loaiChiTieu, khbsRowStart + nextRow);
						// This key column records which table template and MCT path produced the
						// row.
						sheetViewKhbs.Cells[khbsRowStart + nextRow - 1, colMctKey - 1].Value = Functions.FomartKey(tableTemplateFilePath, mCTPath);
						// When LoaiThue is set, the adjusted-value cell type is changed and
						// SetLoaiTienStatic is applied to the source sheet.
						if (!string.IsNullOrEmpty(loaiThue))
						{
							ChangeCellTypeHoachToan(khbsRowStart + nextRow, colGiaTriDieuChinh);
							SetLoaiTienStatic(sheetView, WinSettings.ToKhaiInfo.SheetInfos[sheetIndex], mapCt, "");
						}
						
						TAX.HTKK.Business.GeneralFunctions.SetRowHeight(sheetViewKhbs, khbsRowStart + nextRow);
						// Advancing here is the only way the next written row moves down. Skipped
						// rows leave it unchanged.
						nextRow++;
					}
				}
				// The second pass covers previous rows. It reads stored string values by column
				// index instead of reading the live sheet.
				if (tablesLanTruoc != null && tablesLanTruoc.Count > 0)
				{
					for (int k = 0; k < tablesLanTruoc.Count; k++)
					{
						HTKKCMCTableInfo tableLanTruoc = tablesLanTruoc[k];
						// Each previous table has its own try block, so a failure in one is logged
						// and the remaining tables are still processed. Rows already written keep
						// their nextRow increments.
						try
						{
							if (tableLanTruoc == null || tableLanTruoc.RowsValues.Count <= 0)
							{
								continue;
							}
							List<HTKKCMCTableCellInfo> tctCells = new List<HTKKCMCTableCellInfo>();
							List<int> tctIndexes = new List<int>();
							List<string> tctPaths = TAX.HTKK.Business.GeneralFunctions.SplitString(tctPath, "###");
							foreach (string path in tctPaths)
							{
								HTKKCMCTableCellInfo tctCell = tableLanTruoc.RowsInfo.Cells.FirstOrDefault((HTKKCMCTableCellInfo n) => n.Path == path);
								int tctIndex = tableLanTruoc.RowsInfo.Cells.FindIndex((HTKKCMCTableCellInfo n) => n.Path == path);
								tctCells.Add(tctCell);
								tctIndexes.Add(tctIndex);
								if (tctCell == null && tableLanTruoc.Header.StaticCells.Count == 0)
								{
									HTKKFile.Log("xem lai path TCT: " + path);
								}
							}
							if (tctCells.Count == 0 || (tctCells.Count > 0 && tctCells[0] == null))
							{
								continue;
							}
							HTKKCMCTableCellInfo maTCTCell = tableLanTruoc.RowsInfo.Cells.FirstOrDefault((HTKKCMCTableCellInfo n) => n.Path == maTCTPath);
							int maTCTIndex = tableLanTruoc.RowsInfo.Cells.FindIndex((HTKKCMCTableCellInfo n) => n.Path == maTCTPath);
							HTKKCMCTableCellInfo mctCell = tableLanTruoc.RowsInfo.Cells.FirstOrDefault((HTKKCMCTableCellInfo n) => n.Path == mCTPath);
							int mctIndex = tableLanTruoc.RowsInfo.Cells.FindIndex((HTKKCMCTableCellInfo n) => n.Path == mCTPath);
							HTKKCMCTableCellInfo dvtCell = tableLanTruoc.RowsInfo.Cells.FirstOrDefault((HTKKCMCTableCellInfo n) => n.Path == dVTPath);
							int dvtIndex = tableLanTruoc.RowsInfo.Cells.FindIndex((HTKKCMCTableCellInfo n) => n.Path == dVTPath);
							HTKKCMCTableCellInfo maDVTCell = tableLanTruoc.RowsInfo.Cells.FirstOrDefault((HTKKCMCTableCellInfo n) => n.Path == maDVTPath);
							int maDVTIndex = tableLanTruoc.RowsInfo.Cells.FindIndex((HTKKCMCTableCellInfo n) => n.Path == maDVTPath);
							HTKKCMCTableCellInfo prefixCell = tableLanTruoc.RowsInfo.Cells.FirstOrDefault((HTKKCMCTableCellInfo n) => n.Path == prefixPath);
							int prefixIndex = tableLanTruoc.RowsInfo.Cells.FindIndex((HTKKCMCTableCellInfo n) => n.Path == prefixPath);
							foreach (HTKKCMCRowValue rowsValue in tableLanTruoc.RowsValues)
							{
								// The special-case check works on the stored row here, matching
								// the view-based check in the first pass.
								if (CheckTruongHopDacBietPhanBo_01_KHBSS_InTable(sheetIndex, tableLanTruoc, rowsValue))
								{
									continue;
								}
								List<string> tctValues = new List<string>();
								foreach (int tctIndex in tctIndexes)
								{
									// A key path missing from this table yields "". Present values
									// are trimmed and then formatted with the previous table's
									// cell info.
									string tctValue = ((tctIndex < 0) ? "" : rowsValue.RowValue[tctIndex]);
									tctValue = tctValue.Trim();
									if (tableLanTruoc != null && tctIndex >= 0)
									{
										tctValue = FormatValueLanTruoc(tableLanTruoc.RowsInfo.Cells[tctIndex], tctValue);
									}
									tctValues.Add(tctValue);
								}
								if (TAX.HTKK.Business.GeneralFunctions.CheckInListEmpty(tctValues))
								{
									continue;
								}
								string moTa = TAX.HTKK.Business.GeneralFunctions.ListToString(tctValues, " - ");
								moTa = moTa.Trim();
								// maTCT is read only when its column exists and the row is long
								// enough, and "" otherwise.
								string maTCT = ((maTCTIndex >= 0 && rowsValue != null && rowsValue.RowValue.Count > maTCTIndex) ? rowsValue.RowValue[maTCTIndex] : "");
								maTCT = maTCT.Trim();
								if (string.IsNullOrEmpty(moTa))
								{
									continue;
								}
								// rowToKhai stays -1 unless exactly one live row matches. When it
								// is set, it is a 1-based row of the source sheet.
								int rowToKhai = -1;
								if (!string.IsNullOrEmpty(prefixPath) && prefixPath != null && prefixIndex >= 0)
								{
									string prefixRowValue = ((prefixIndex < 0) ? "" : rowsValue.RowValue[prefixIndex]);
									prefixRowValue = prefixRowValue.Trim();
									if (prefixRowValue != null)
									{
										if (!tctPaths.Contains(prefixPath))
										{
											tctPaths.Add(prefixPath);
										}
										tctValues.Add(prefixRowValue);
									}
								}
								// Finds the current table that holds this key among the tables
								// selected for TablePath, reading values from the sheet view.
								List<HTKKCMCTableInfo> tablesToKhaiMatch = ((sheetInfo != null) ? DetectTableByKeyBodyBySview(sheetView, tablesToKhai, tctPaths, tctValues, tableLanTruoc.TablePath) : null);
								HTKKCMCTableInfo tableToKhai = ((tablesToKhaiMatch != null && tablesToKhaiMatch.Count > 0) ? tablesToKhaiMatch[0] : null);
								if (!string.IsNullOrEmpty(maTCT) && tableToKhai != null && sheetView != null)
								{
									// When a maTCT is present, the live row is located by that
									// code alone. Zero or several hits leave rowToKhai at -1.
									List<int> rowIndexesByMaTCT = TAX.HTKK.Business.GeneralFunctions.GetRowIndexInSViewByCompare(sheetView, tableToKhai, maTCTCell.CellTemplate.ColIndex, maTCT);
									if (rowIndexesByMaTCT.Count == 1)
									{
										rowToKhai = rowIndexesByMaTCT[0];
									}
								}
								if (string.IsNullOrEmpty(maTCT) && tableToKhai != null && sheetView != null)
								{
									List<int> tctColIndexes = new List<int>();
									foreach (HTKKCMCTableCellInfo tctCell in tctCells)
									{
										if (tctCell != null)
										{
											tctColIndexes.Add(tctCell.CellTemplate.ColIndex);
										}
									}
									List<string> tctRawValues = new List<string>();
									foreach (int tctIndex in tctIndexes)
									{
										if (rowsValue != null && rowsValue.RowValue.Count > tctIndex)
										{
											tctRawValues.Add(rowsValue.RowValue[tctIndex]);
										}
									}
									// Without a maTCT, the row is located by comparing all
									// resolved key columns against the key values, and again it
									// must match exactly one row.
									List<int> rowIndexesByTCT = TAX.HTKK.Business.GeneralFunctions.GetRowIndexInSViewByCompares(sheetView, tableToKhai, tctColIndexes, tctValues);
									if (rowIndexesByTCT.Count == 1)
									{
										rowToKhai = rowIndexesByTCT[0];
									}
								}
								string prefixValue = "";
								if (!string.IsNullOrEmpty(prefix))
								{
									prefixValue = prefix;
									// A fixed prefix is removed from the joined description.
									// Otherwise the row's own prefix column value is used.
									moTa = moTa.Replace(" - " + prefixValue, "");
								}
								else
								{
									prefixValue = ((rowsValue != null && rowsValue.RowValue != null && rowsValue.RowValue.Count > 0 && prefixIndex >= 0) ? rowsValue.RowValue[prefixIndex] : "");
								}
								prefixValue = prefixValue.Trim();
								// The prefix is put in front of the description unless it is
								// already there, so that the description matches the form the
								// first pass produces.
								if (!string.IsNullOrEmpty(prefixValue) && !moTa.StartsWith(prefixValue))
								{
									moTa = TAX.HTKK.Business.GeneralFunctions.FormatKey2(prefixValue, moTa, " - ");
								}
								moTa = moTa.Trim();
								// The row is skipped when the target table already holds the same
								// caption with the same description (when there is no maTCT) or
								// the same maTCT. This prevents writing again a row that the first
								// pass already added.
								if ((string.IsNullOrEmpty(maTCT) && checkExitsTrongsView(sheetViewKhbs, tableKhbs, colMoTa, moTa, colCaption, caption)) || (!string.IsNullOrEmpty(maTCT) && checkExitsTrongsView(sheetViewKhbs, tableKhbs, colMaTCT, maTCT, colCaption, caption)))
								{
									continue;
								}
								object valueDieuChinh = null;
								string giaTriDieuChinh = string.Empty;
								if (sheetView != null && mctCell != null)
								{
									// With no matching live row, the adjusted value becomes "0"
									// for control type "16" and "" otherwise. A previous value
									// that is no longer present therefore still shows up as
									// changed.
									valueDieuChinh = ((mctCell.Controltype == "16")
										? ((rowToKhai >= 0) ? sheetView.Cells[rowToKhai - 1, mctCell.CellTemplate.ColIndex - 1].Value : "0")
										: ((rowToKhai >= 0) ? sheetView.Cells[rowToKhai - 1, mctCell.CellTemplate.ColIndex - 1].Text.Trim() : ""));
								}
								giaTriDieuChinh = FormatValueDieuChinh(mctCell, valueDieuChinh);
								string giaTriLanTruoc = (((rowsValue != null && rowsValue.RowValue != null && rowsValue.RowValue.Count > 0 && mctIndex >= 0) ? rowsValue.RowValue[mctIndex] : ""));
								if (tableLanTruoc != null && mctIndex >= 0 && tableLanTruoc.RowsInfo.Cells.Count > mctIndex)
								{
									giaTriLanTruoc = FormatValueLanTruoc(tableLanTruoc.RowsInfo.Cells[mctIndex], giaTriLanTruoc);
								}
								giaTriDieuChinh = giaTriDieuChinh.Trim();
								giaTriLanTruoc = giaTriLanTruoc.Trim();
								// Applies the same difference test as the first pass. For example,
								// previous "500" against an adjusted "0" is written, while
								// previous "" against adjusted "" is skipped.
								if (!((!string.IsNullOrEmpty(giaTriLanTruoc) || !string.IsNullOrEmpty(giaTriDieuChinh)) && giaTriLanTruoc.ToLower().Trim() != giaTriDieuChinh.ToLower().Trim() && (!TAX.HTKK.Business.GeneralFunctions.IsNumeric(giaTriLanTruoc) || !TAX.HTKK.Business.GeneralFunctions.IsNumeric(giaTriDieuChinh) || Convert.ToDouble(giaTriLanTruoc) != Convert.ToDouble(giaTriDieuChinh))))
								{
									continue;
								}
								// Same insert-before-write rule as the first pass, so rows from
								// both passes follow on without gaps.
								if (nextRow > 0)
								{
									TAX.HTKK.Business.GeneralFunctions.InsertTableRow(sheetViewKhbs, khbsRowStart + nextRow - 1, -1, khbsRowStart + nextRow - 1, -1, -1, WinSettings.ToKhaiInfo.SheetInfos[sheetIndexKhbs], ToTableindex);
								}
								ThongTinThemChoKHBSMoi(sheetViewKhbs, khbsRowStart + nextRow, colSheetIndex, sheetIndex, colSheetName, sheetName, colLoaiThue, loaiThue);
								// The prefix is cut from the description again before it is
								// written. The later prefix step may then add it back at the
								// front.
								if (!string.IsNullOrEmpty(prefix))
								{
									prefixValue = prefix;
									moTa = moTa.Replace(" - " + prefixValue, "");
								}
								else if (!string.IsNullOrEmpty(prefixPath) && prefixPath != null && prefixCell != null)
								{
									if (!string.IsNullOrEmpty(prefixValue))
									{
										moTa = moTa.Replace(" - " + prefixValue, "");
									}
								}
								sheetViewKhbs.Cells[khbsRowStart + nextRow - 1, colMoTa - 1].Value = moTa;
								sheetViewKhbs.Cells[khbsRowStart + nextRow - 1, colMaTCT - 1].Value = maTCT;
								sheetViewKhbs.Cells[khbsRowStart + nextRow - 1, colCaption - 1].Value = caption;
								sheetViewKhbs.Cells[khbsRowStart + nextRow - 1, colMaChiTieu - 1].Value = maChiTieu;
								// When a live row was found, its cell type is used. Otherwise the
								// target columns are formatted from the stored cell info alone.
								if (sheetView != null && tableToKhai != null && rowToKhai > 0)
								{
									TAX.HTKK.Business.GeneralFunctions.UpsertCellType(sheetIndexKhbs, khbsRowStart + nextRow, colGiaTriDieuChinh, sheetView, (rowToKhai > 0) ? rowToKhai : tableLanTruoc.Location.DataLocationTemplateRowStart, mctCell.CellTemplate.ColIndex);
									FormatCol4567(sheetIndexKhbs, khbsRowStart + nextRow, colGiaTriDieuChinh, sheetViewKhbs, colGiaTriLanTruoc, colGiaTriDieuChinh, col6, col7);
								}
								else
								{
									TAX.HTKK.Business.GeneralFunctions.FormatCol4567KHBSBySinfo(mctCell, sheetViewKhbs, khbsRowStart + nextRow, colGiaTriLanTruoc, colGiaTriDieuChinh, col6, col7);
								}
								sheetViewKhbs.Cells[khbsRowStart + nextRow - 1, colControlType - 1].Value = mctCell.Controltype;
								if (mctCell.Controltype == "16")
								{
									sheetViewKhbs.Cells[khbsRowStart + nextRow - 1, colGiaTriLanTruoc - 1].Value = ((giaTriLanTruoc != null && TAX.HTKK.Business.GeneralFunctions.IsNumeric(giaTriLanTruoc)) ? Convert.ToDouble(giaTriLanTruoc) : 0.0);
								}
								else
								{
									sheetViewKhbs.Cells[khbsRowStart + nextRow - 1, colGiaTriLanTruoc - 1].Value = giaTriLanTruoc;
								}
								if (mctCell.Controltype == "16")
								{
									sheetViewKhbs.Cells[khbsRowStart + nextRow - 1, colGiaTriDieuChinh - 1].Value = ((valueDieuChinh != null && TAX.HTKK.Business.GeneralFunctions.IsNumeric(valueDieuChinh.ToString())) ? valueDieuChinh : 0);
								}
								else
								{
									sheetViewKhbs.Cells[khbsRowStart + nextRow - 1, colGiaTriDieuChinh - 1].Value = valueDieuChinh;
								}
								string maTieuMuc = "";
								XmlNode mapTieuMuc = null;
								int indexTieuMuc = FindIndexTieuMuc(tableLanTruoc, sheetIndex, tableTemplateFilePath, mCTPath, ref mapTieuMuc, ref maTieuMuc);
								// When FindIndexTieuMuc gives no code but a column index, the code
								// is read from that column of the stored row.
								if (string.IsNullOrEmpty(maTieuMuc) && indexTieuMuc >= 0)
								{
									if (indexTieuMuc >= 0)
									{
										sheetViewKhbs.Cells[khbsRowStart + nextRow - 1, colMaTieuMuc - 1].Value = rowsValue.RowValue[indexTieuMuc];
									}
								}
								else
								{
									sheetViewKhbs.Cells[khbsRowStart + nextRow - 1, colMaTieuMuc - 1].Value = maTieuMuc;
								}
								sheetViewKhbs.Cells[khbsRowStart + nextRow - 1, colNopThua - 1].Value = nopThua;
								// The unit columns come from the stored row by index here, instead
								// of from the live sheet.
								if (("I7,I4,C7,I8,C8").Contains(WinSettings.MenuID))
								{
									sheetViewKhbs.Cells[khbsRowStart + nextRow - 1, colDVT - 1].Value = rowsValue.RowValue[dvtIndex];
									sheetViewKhbs.Cells[khbsRowStart + nextRow - 1, colMaDVT - 1].Value = rowsValue.RowValue[maDVTIndex];
								}
								sheetViewKhbs.Cells[khbsRowStart + nextRow - 1, colLoaiChiTieu - 1].Value = loaiChiTieu;
								sheetViewKhbs.Cells[khbsRowStart + nextRow - 1, colManual - 1].Value = (string.IsNullOrEmpty(manual) ? "0" : manual);
								sheetViewKhbs.Cells[khbsRowStart + nextRow - 1, col6 - 1].Value = sheetViewKhbs.Cells[khbsRowStart + nextRow - 1, num23 - 1].Value;
								if (!string.IsNullOrEmpty(loaiThue))
								{
									ChangeCellTypeHoachToan(khbsRowStart + nextRow, colGiaTriDieuChinh);
									if (sheetView != null)
									{
										SetLoaiTienStatic(sheetView, WinSettings.ToKhaiInfo.SheetInfos[sheetIndex], mapCt, "");
									}
								}
								// The prefix column is cleared first, so a row without a prefix
								// does not keep a value left in that cell.
								sheetViewKhbs.Cells[khbsRowStart + nextRow - 1, colPrefix - 1].Value = "";
								if (!string.IsNullOrEmpty(prefixValue))
								{
									sheetViewKhbs.Cells[khbsRowStart + nextRow - 1, colPrefix - 1].Value = prefixValue;
								}
								if (!string.IsNullOrEmpty(prefixValue) && !("2").Equals(loaiChiTieu))
								{
									string moTaHienTai = sheetViewKhbs.Cells[khbsRowStart + nextRow - 1, colMoTa - 1].Text.Trim();
									if (!moTaHienTai.StartsWith(prefixValue))
									{
										sheetViewKhbs.Cells[khbsRowStart + nextRow - 1, colMoTa - 1].Value = TAX.HTKK.Business.GeneralFunctions.FormatKey2(prefixValue, moTaHienTai, " - ");
									}
								}
								UpdateCtForDoiTac(loaiChiTieu, khbsRowStart + nextRow);
								sheetViewKhbs.Cells[khbsRowStart + nextRow - 1, colMctKey - 1].Value = Functions.FomartKey(tableTemplateFilePath, mCTPath);
								TAX.HTKK.Business.GeneralFunctions.SetRowHeight(sheetViewKhbs, khbsRowStart + nextRow);
								// Advances past the row just written, as in the first pass.
								nextRow++;
							}
						}
						catch (Exception ex)
						{
							HTKKFile.Log(MethodBase.GetCurrentMethod().Name + " lỗi ở sheet " + sheetName + " MCT " + maChiTieu, ex);
						}
					}
				}
			}
			catch (Exception ex2)
			{
				// Errors outside the per-table handler also end here. The method then returns
				// nextRow as far as it had advanced.
				HTKKFile.Log(MethodBase.GetCurrentMethod().Name + " lỗi ở sheet " + sheetName + " MCT " + maChiTieu, ex2);
			}
			return nextRow;
		}
	}
}
