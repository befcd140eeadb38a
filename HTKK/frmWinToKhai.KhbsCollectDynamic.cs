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
		private int CollectionDynamic01_1_KHBS(XmlNode mapCt, int ToTableindex, int nextRow, HTKKCMCSheetInfo KHBS_LanTruoc)
		{
			string c = "";
			string text2 = "";
			try
			{
				if (mapCt == null)
				{
					return nextRow;
				}
				int num = ((mapCt.Attributes["SheetIndex"] != null) ? Convert.ToInt32(mapCt.Attributes["SheetIndex"].Value) : (-1));
				c = ((mapCt.Attributes["SheetName"] == null) ? "" : mapCt.Attributes["SheetName"].Value.ToString().Trim());
				string tableTemplateFilePath = ((mapCt.Attributes["TablePath"] != null) ? mapCt.Attributes["TablePath"].Value.ToString().Trim() : "");
				text2 = ((mapCt.Attributes["MCT"] != null) ? mapCt.Attributes["MCT"].Value.ToString().Trim() : "");
				string mCTPath = ((mapCt.Attributes["MCTPath"] != null) ? mapCt.Attributes["MCTPath"].Value.ToString().Trim() : "");
				string text3 = ((mapCt.Attributes["TCTPath"] != null) ? mapCt.Attributes["TCTPath"].Value.ToString().Trim() : "");
				string maTCTPath = ((mapCt.Attributes["MaTCTPath"] != null) ? mapCt.Attributes["MaTCTPath"].Value.ToString().Trim() : "");
				string text4 = ((mapCt.Attributes["LoaiThue"] != null) ? mapCt.Attributes["LoaiThue"].Value.Trim() : "");
				string text5 = ((mapCt.Attributes["Caption"] != null) ? mapCt.Attributes["Caption"].Value.ToString().Trim() : "");
				string dVTPath = ((mapCt.Attributes["DVTPath"] != null) ? mapCt.Attributes["DVTPath"].Value.ToString().Trim() : "");
				string maDVTPath = ((mapCt.Attributes["MaDVTPath"] != null) ? mapCt.Attributes["MaDVTPath"].Value.ToString().Trim() : "");
				string text6 = ((mapCt.Attributes["LoaiChiTieu"] != null) ? mapCt.Attributes["LoaiChiTieu"].Value.ToString().Trim() : "");
				string value = ((mapCt.Attributes["Manual"] != null) ? mapCt.Attributes["Manual"].Value.ToString().Trim() : "");
				string prefixPath = ((mapCt.Attributes["PrefixPath"] != null) ? mapCt.Attributes["PrefixPath"].Value.ToString().Trim() : "");
				string text7 = ((mapCt.Attributes["Prefix"] != null) ? mapCt.Attributes["Prefix"].Value.ToString().Trim() : "");
				int num2 = ((mapCt.Attributes["NopThua"] != null) ? Convert.ToInt32(mapCt.Attributes["NopThua"].Value.ToString().Trim()) : 0);
				int num3 = HTKKFile.ColumnLettersToIndex("B");
				int num4 = HTKKFile.ColumnLettersToIndex("H");
				int num5 = HTKKFile.ColumnLettersToIndex("BY");
				int num6 = HTKKFile.ColumnLettersToIndex("P");
				int num7 = HTKKFile.ColumnLettersToIndex("R");
				int num8 = HTKKFile.ColumnLettersToIndex("V");
				int num9 = HTKKFile.ColumnLettersToIndex("Z");
				int num10 = HTKKFile.ColumnLettersToIndex("AD");
				int num11 = HTKKFile.ColumnLettersToIndex("AH");
				int num12 = HTKKFile.ColumnLettersToIndex("CA");
				int num13 = HTKKFile.ColumnLettersToIndex("BR");
				int num14 = HTKKFile.ColumnLettersToIndex("BS");
				int num15 = HTKKFile.ColumnLettersToIndex("BT");
				int num16 = HTKKFile.ColumnLettersToIndex("G");
				int num17 = HTKKFile.ColumnLettersToIndex("BV");
				int num18 = HTKKFile.ColumnLettersToIndex("BX");
				int num19 = HTKKFile.ColumnLettersToIndex("BW");
				int num20 = HTKKFile.ColumnLettersToIndex("BD");
				int num21 = HTKKFile.ColumnLettersToIndex("BN");
				int num22 = HTKKFile.ColumnLettersToIndex("BO");
				int num23 = HTKKFile.ColumnLettersToIndex("BM");
				int num24 = HTKKFile.ColumnLettersToIndex("BQ");
				int num25 = HTKKFile.ColumnLettersToIndex("BL");
				int num26 = HTKKFile.ColumnLettersToIndex("CE");
				HTKKCMCSheetInfo hTKKCMCSheetInfo = WinSettings.ToKhaiInfo.SheetInfos[num];
				List<HTKKCMCTableInfo> list = ((KHBS_LanTruoc != null) ? KHBS_LanTruoc.Tables.Where((HTKKCMCTableInfo o) => o.TablePath == tableTemplateFilePath).ToList() : null);
				SheetView sheetView = ((hTKKCMCSheetInfo != null) ? winFpSpread.Sheets[num] : null);
				List<HTKKCMCTableInfo> list2 = ((hTKKCMCSheetInfo == null) ? new List<HTKKCMCTableInfo>() : hTKKCMCSheetInfo.Tables.Where((HTKKCMCTableInfo o) => o.TablePath == tableTemplateFilePath).ToList());
				int num27 = WinSettings.ToKhaiInfo.SheetInfos.Count - 1;
				SheetView sheetView2 = winFpSpread.Sheets[num27];
				HTKKCMCTableInfo hTKKCMCTableInfo = WinSettings.ToKhaiInfo.SheetInfos[num27].Tables[ToTableindex];
				int dataLocationTemplateRowStart = hTKKCMCTableInfo.Location.DataLocationTemplateRowStart;
				FarPoint.Win.Spread.CellType.ICellType cellType = sheetView2.Cells[0, 0].CellType;
				for (int i = 0; i < list2.Count; i++)
				{
					HTKKCMCTableInfo hTKKCMCTableInfo2 = list2[i];
					int dataLocationTemplateRowStart2 = hTKKCMCTableInfo2.Location.DataLocationTemplateRowStart;
					List<HTKKCMCTableCellInfo> list3 = new List<HTKKCMCTableCellInfo>();
					List<int> list4 = new List<int>();
					List<string> list5 = TAX.HTKK.Business.GeneralFunctions.SplitString(text3, "###");
					foreach (string path in list5)
					{
						HTKKCMCTableCellInfo hTKKCMCTableCellInfo = hTKKCMCTableInfo2.RowsInfo.Cells.FirstOrDefault((HTKKCMCTableCellInfo n) => n.Path == path);
						int item = hTKKCMCTableInfo2.RowsInfo.Cells.FindIndex((HTKKCMCTableCellInfo n) => n.Path == path);
						list3.Add(hTKKCMCTableCellInfo);
						list4.Add(item);
						if (hTKKCMCTableCellInfo == null && hTKKCMCTableInfo2.Header.StaticCells.Count == 0)
						{
							HTKKFile.Log("xem lai path TCT: " + path);
						}
					}
					if (list3.Count == 0 || (list3.Count > 0 && list3[0] == null))
					{
						continue;
					}
					HTKKCMCTableCellInfo hTKKCMCTableCellInfo2 = hTKKCMCTableInfo2.RowsInfo.Cells.FirstOrDefault((HTKKCMCTableCellInfo n) => n.Path == maTCTPath);
					int num29 = hTKKCMCTableInfo2.RowsInfo.Cells.FindIndex((HTKKCMCTableCellInfo n) => n.Path == maTCTPath);
					HTKKCMCTableCellInfo hTKKCMCTableCellInfo3 = hTKKCMCTableInfo2.RowsInfo.Cells.FirstOrDefault((HTKKCMCTableCellInfo n) => n.Path == mCTPath);
					int num30 = hTKKCMCTableInfo2.RowsInfo.Cells.FindIndex((HTKKCMCTableCellInfo n) => n.Path == mCTPath);
					HTKKCMCTableCellInfo hTKKCMCTableCellInfo4 = hTKKCMCTableInfo2.RowsInfo.Cells.FirstOrDefault((HTKKCMCTableCellInfo n) => n.Path == dVTPath);
					int num31 = hTKKCMCTableInfo2.RowsInfo.Cells.FindIndex((HTKKCMCTableCellInfo n) => n.Path == dVTPath);
					HTKKCMCTableCellInfo hTKKCMCTableCellInfo5 = hTKKCMCTableInfo2.RowsInfo.Cells.FirstOrDefault((HTKKCMCTableCellInfo n) => n.Path == maDVTPath);
					int num32 = hTKKCMCTableInfo2.RowsInfo.Cells.FindIndex((HTKKCMCTableCellInfo n) => n.Path == maDVTPath);
					HTKKCMCTableCellInfo hTKKCMCTableCellInfo6 = hTKKCMCTableInfo2.RowsInfo.Cells.FirstOrDefault((HTKKCMCTableCellInfo n) => n.Path == prefixPath);
					if (hTKKCMCTableCellInfo3 == null)
					{
						HTKKFile.Log("xem lai path MCT: " + mCTPath);
					}
					TextCellType textCellType = new TextCellType();
					for (int j = 0; j < hTKKCMCTableInfo2.RowsValues.Count; j++)
					{
						if (sheetView == null || CheckTruongHopDacBietPhanBo_01_KHBSS_InView(sheetView, num, dataLocationTemplateRowStart2 + j))
						{
							continue;
						}
						List<string> list6 = new List<string>();
						string empty = string.Empty;
						foreach (HTKKCMCTableCellInfo hTKKCMCTableCellInfo7 in list3)
						{
							empty = "";
							if (hTKKCMCTableCellInfo7 != null)
							{
								object value2 = sheetView.Cells[dataLocationTemplateRowStart2 + j - 1, hTKKCMCTableCellInfo7.CellTemplate.ColIndex - 1].Value;
								empty = FormatValueDieuChinh(hTKKCMCTableCellInfo7, value2);
							}
							list6.Add(empty.Trim());
						}
						string s = ((hTKKCMCTableCellInfo2 != null) ? Convert.ToString(sheetView.Cells[dataLocationTemplateRowStart2 + j - 1, hTKKCMCTableCellInfo2.CellTemplate.ColIndex - 1].Value).Trim() : "");
						s = s.Trim();
						if (TAX.HTKK.Business.GeneralFunctions.CheckInListEmpty(list6))
						{
							continue;
						}
						object obj = null;
						if (!string.IsNullOrEmpty(prefixPath) && prefixPath != null && hTKKCMCTableCellInfo6 != null)
						{
							obj = sheetView.Cells[dataLocationTemplateRowStart2 + j - 1, hTKKCMCTableCellInfo6.CellTemplate.ColIndex - 1].Value;
							if (obj != null)
							{
								if (!list5.Contains(prefixPath))
								{
									list5.Add(prefixPath);
								}
								list6.Add(obj.ToString().Trim());
							}
						}
						string text8 = "";
						List<HTKKCMCTableInfo> list7 = ((KHBS_LanTruoc != null) ? TAX.HTKK.Business.GeneralFunctions.GetTableByKeyBody(KHBS_LanTruoc.Tables, list5, list6, hTKKCMCTableInfo2.TablePath) : null);
						HTKKCMCTableInfo hTKKCMCTableInfo3 = ((list7 != null && list7.Count > 0) ? list7[0] : null);
						int index = ((hTKKCMCTableInfo3 != null) ? hTKKCMCTableInfo3.RowsInfo.Cells.FindIndex((HTKKCMCTableCellInfo n) => n.Path == mCTPath) : (-1));
						if (hTKKCMCTableInfo3 != null)
						{
							List<HTKKCMCRowValue> rowValueInTable = TAX.HTKK.Business.GeneralFunctions.GetRowValueInTable(hTKKCMCTableInfo3, list5, list6);
							text8 = ((rowValueInTable != null && index >= 0) ? rowValueInTable[0].RowValue[index] : "");
							if (hTKKCMCTableInfo3 != null && index >= 0)
							{
								text8 = FormatValueLanTruoc(hTKKCMCTableInfo3.RowsInfo.Cells[index], text8);
							}
							else if (hTKKCMCTableCellInfo3 != null)
							{
								text8 = FormatValueLanTruoc(hTKKCMCTableCellInfo3, text8);
							}
						}
						else
						{
							text8 = FormatValueLanTruoc(hTKKCMCTableCellInfo3, text8);
						}
						object obj2 = null;
						string empty2 = string.Empty;
						if (hTKKCMCTableCellInfo3 != null)
						{
							obj2 = ((hTKKCMCTableCellInfo3.Controltype == "16")
								? sheetView.Cells[dataLocationTemplateRowStart2 + j - 1, hTKKCMCTableCellInfo3.CellTemplate.ColIndex - 1].Value
								: sheetView.Cells[dataLocationTemplateRowStart2 + j - 1, hTKKCMCTableCellInfo3.CellTemplate.ColIndex - 1].Text.Trim());
						}
						empty2 = FormatValueDieuChinh(hTKKCMCTableCellInfo3, obj2);
						empty2 = empty2.Trim();
						text8 = text8.Trim();
						if (!((!string.IsNullOrEmpty(text8) || !string.IsNullOrEmpty(empty2)) && (text8 == null || text8.ToLower().Trim() != empty2.ToLower().Trim()) && (text8 == null || empty2 == null || !TAX.HTKK.Business.GeneralFunctions.IsNumeric(text8) || !TAX.HTKK.Business.GeneralFunctions.IsNumeric(empty2) || Convert.ToDouble(text8) != Convert.ToDouble(empty2))))
						{
							continue;
						}
						if (nextRow > 0)
						{
							TAX.HTKK.Business.GeneralFunctions.InsertTableRow(sheetView2, dataLocationTemplateRowStart + nextRow - 1, -1, dataLocationTemplateRowStart + nextRow - 1, -1, -1, WinSettings.ToKhaiInfo.SheetInfos[num27], ToTableindex);
						}
						ThongTinThemChoKHBSMoi(sheetView2, dataLocationTemplateRowStart + nextRow, num14, num, num15, c, num17, text4);
						string value3 = TAX.HTKK.Business.GeneralFunctions.ListToString(list6, " - ");
						if (!string.IsNullOrEmpty(prefixPath) && prefixPath != null && hTKKCMCTableCellInfo6 != null && obj != null && !string.IsNullOrEmpty(obj.ToString()))
						{
							value3 = value3.Replace(" - " + obj, "");
						}
						sheetView2.Cells[dataLocationTemplateRowStart + nextRow - 1, num4 - 1].Value = value3;
						sheetView2.Cells[dataLocationTemplateRowStart + nextRow - 1, num5 - 1].Value = s;
						sheetView2.Cells[dataLocationTemplateRowStart + nextRow - 1, num6 - 1].Value = text5;
						sheetView2.Cells[dataLocationTemplateRowStart + nextRow - 1, num18 - 1].Value = text2;
						TAX.HTKK.Business.GeneralFunctions.UpsertCellType(num27, dataLocationTemplateRowStart + nextRow, num8, sheetView, dataLocationTemplateRowStart2 + j, hTKKCMCTableCellInfo3.CellTemplate.ColIndex);
						FormatCol4567(num27, dataLocationTemplateRowStart + nextRow, num8, sheetView2, num7, num8, num9, num10);
						if (hTKKCMCTableCellInfo3.Controltype == "16")
						{
							sheetView2.Cells[dataLocationTemplateRowStart + nextRow - 1, num7 - 1].Value = ((text8 != null && TAX.HTKK.Business.GeneralFunctions.IsNumeric(text8)) ? Convert.ToDouble(text8) : 0.0);
						}
						else
						{
							sheetView2.Cells[dataLocationTemplateRowStart + nextRow - 1, num7 - 1].Value = text8;
						}
						if (hTKKCMCTableCellInfo3.Controltype == "16")
						{
							sheetView2.Cells[dataLocationTemplateRowStart + nextRow - 1, num8 - 1].Value = ((obj2 != null && TAX.HTKK.Business.GeneralFunctions.IsNumeric(obj2.ToString())) ? obj2 : 0);
						}
						else
						{
							sheetView2.Cells[dataLocationTemplateRowStart + nextRow - 1, num8 - 1].Value = obj2;
						}
						string text9 = "";
						XmlNode xmlNode = null;
						int index2 = FindIndexTieuMuc(hTKKCMCTableInfo2, num, tableTemplateFilePath, mCTPath, ref xmlNode, ref text9);
						if (string.IsNullOrEmpty(text9))
						{
							text9 = TimTieuMucDynamicInTable(xmlNode, sheetView, hTKKCMCTableInfo2, dataLocationTemplateRowStart2 + j);
							sheetView2.Cells[dataLocationTemplateRowStart + nextRow - 1, num13 - 1].Value = text9;
						}
						else
						{
							sheetView2.Cells[dataLocationTemplateRowStart + nextRow - 1, num13 - 1].Value = text9;
						}
						sheetView2.Cells[dataLocationTemplateRowStart + nextRow - 1, num26 - 1].Value = num2;
						if (("I7,I4,C7,I8,C8").Contains(WinSettings.MenuID))
						{
							sheetView2.Cells[dataLocationTemplateRowStart + nextRow - 1, num11 - 1].Value = sheetView.Cells[dataLocationTemplateRowStart2 + j - 1, hTKKCMCTableCellInfo4.CellTemplate.ColIndex - 1].Value;
							sheetView2.Cells[dataLocationTemplateRowStart + nextRow - 1, num12 - 1].Value = sheetView.Cells[dataLocationTemplateRowStart2 + j - 1, hTKKCMCTableCellInfo5.CellTemplate.ColIndex - 1].Value;
						}
						sheetView2.Cells[dataLocationTemplateRowStart + nextRow - 1, num19 - 1].Value = hTKKCMCTableCellInfo3.Controltype;
						sheetView2.Cells[dataLocationTemplateRowStart + nextRow - 1, num20 - 1].Value = text6;
						sheetView2.Cells[dataLocationTemplateRowStart + nextRow - 1, num21 - 1].Value = (string.IsNullOrEmpty(value) ? "0" : value);
						sheetView2.Cells[dataLocationTemplateRowStart + nextRow - 1, num9 - 1].Value = sheetView2.Cells[dataLocationTemplateRowStart + nextRow - 1, num23 - 1].Value;
						sheetView2.Cells[dataLocationTemplateRowStart + nextRow - 1, num25 - 1].Value = "";
						string text15 = ((!string.IsNullOrEmpty(text7)) ? text7 : ((hTKKCMCTableCellInfo6 != null) ? Convert.ToString(sheetView.Cells[dataLocationTemplateRowStart2 + j - 1, hTKKCMCTableCellInfo6.CellTemplate.ColIndex - 1].Value) : ""));
						if (!string.IsNullOrEmpty(text15))
						{
							sheetView2.Cells[dataLocationTemplateRowStart + nextRow - 1, num25 - 1].Value = text15;
						}
						if (!string.IsNullOrEmpty(text15) && !("2").Equals(text6))
						{
							string text10 = sheetView2.Cells[dataLocationTemplateRowStart + nextRow - 1, num4 - 1].Text.Trim();
							if (!text10.StartsWith(text15))
							{
								sheetView2.Cells[dataLocationTemplateRowStart + nextRow - 1, num4 - 1].Value = TAX.HTKK.Business.GeneralFunctions.FormatKey2(text15, text10, " - ");
							}
						}
						UpdateCtForDoiTac(text6, dataLocationTemplateRowStart + nextRow);
						sheetView2.Cells[dataLocationTemplateRowStart + nextRow - 1, num24 - 1].Value = Functions.FomartKey(tableTemplateFilePath, mCTPath);
						if (!string.IsNullOrEmpty(text4))
						{
							ChangeCellTypeHoachToan(dataLocationTemplateRowStart + nextRow, num8);
							SetLoaiTienStatic(sheetView, WinSettings.ToKhaiInfo.SheetInfos[num], mapCt, "");
						}
						
						TAX.HTKK.Business.GeneralFunctions.SetRowHeight(sheetView2, dataLocationTemplateRowStart + nextRow);
						nextRow++;
					}
				}
				if (list != null && list.Count > 0)
				{
					for (int k = 0; k < list.Count; k++)
					{
						HTKKCMCTableInfo hTKKCMCTableInfo4 = list[k];
						try
						{
							if (hTKKCMCTableInfo4 == null || hTKKCMCTableInfo4.RowsValues.Count <= 0)
							{
								continue;
							}
							List<HTKKCMCTableCellInfo> list8 = new List<HTKKCMCTableCellInfo>();
							List<int> list9 = new List<int>();
							List<string> list10 = TAX.HTKK.Business.GeneralFunctions.SplitString(text3, "###");
							foreach (string path2 in list10)
							{
								HTKKCMCTableCellInfo hTKKCMCTableCellInfo8 = hTKKCMCTableInfo4.RowsInfo.Cells.FirstOrDefault((HTKKCMCTableCellInfo n) => n.Path == path2);
								int item2 = hTKKCMCTableInfo4.RowsInfo.Cells.FindIndex((HTKKCMCTableCellInfo n) => n.Path == path2);
								list8.Add(hTKKCMCTableCellInfo8);
								list9.Add(item2);
								if (hTKKCMCTableCellInfo8 == null && hTKKCMCTableInfo4.Header.StaticCells.Count == 0)
								{
									HTKKFile.Log("xem lai path TCT: " + path2);
								}
							}
							if (list8.Count == 0 || (list8.Count > 0 && (object)list8[0] == null))
							{
								continue;
							}
							HTKKCMCTableCellInfo hTKKCMCTableCellInfo9 = hTKKCMCTableInfo4.RowsInfo.Cells.FirstOrDefault((HTKKCMCTableCellInfo n) => n.Path == maTCTPath);
							int num34 = hTKKCMCTableInfo4.RowsInfo.Cells.FindIndex((HTKKCMCTableCellInfo n) => n.Path == maTCTPath);
							HTKKCMCTableCellInfo hTKKCMCTableCellInfo10 = hTKKCMCTableInfo4.RowsInfo.Cells.FirstOrDefault((HTKKCMCTableCellInfo n) => n.Path == mCTPath);
							int num35 = hTKKCMCTableInfo4.RowsInfo.Cells.FindIndex((HTKKCMCTableCellInfo n) => n.Path == mCTPath);
							HTKKCMCTableCellInfo hTKKCMCTableCellInfo11 = hTKKCMCTableInfo4.RowsInfo.Cells.FirstOrDefault((HTKKCMCTableCellInfo n) => n.Path == dVTPath);
							int num36 = hTKKCMCTableInfo4.RowsInfo.Cells.FindIndex((HTKKCMCTableCellInfo n) => n.Path == dVTPath);
							HTKKCMCTableCellInfo hTKKCMCTableCellInfo12 = hTKKCMCTableInfo4.RowsInfo.Cells.FirstOrDefault((HTKKCMCTableCellInfo n) => n.Path == maDVTPath);
							int num37 = hTKKCMCTableInfo4.RowsInfo.Cells.FindIndex((HTKKCMCTableCellInfo n) => n.Path == maDVTPath);
							HTKKCMCTableCellInfo hTKKCMCTableCellInfo13 = hTKKCMCTableInfo4.RowsInfo.Cells.FirstOrDefault((HTKKCMCTableCellInfo n) => n.Path == prefixPath);
							int num38 = hTKKCMCTableInfo4.RowsInfo.Cells.FindIndex((HTKKCMCTableCellInfo n) => n.Path == prefixPath);
							foreach (HTKKCMCRowValue rowsValue in hTKKCMCTableInfo4.RowsValues)
							{
								if (CheckTruongHopDacBietPhanBo_01_KHBSS_InTable(num, hTKKCMCTableInfo4, rowsValue))
								{
									continue;
								}
								List<string> list11 = new List<string>();
								foreach (int item3 in list9)
								{
									int num40 = item3;
									string text11 = ((num40 < 0) ? "" : rowsValue.RowValue[num40]);
									text11 = text11.Trim();
									if (hTKKCMCTableInfo4 != null && item3 >= 0)
									{
										text11 = FormatValueLanTruoc(hTKKCMCTableInfo4.RowsInfo.Cells[item3], text11);
									}
									list11.Add(text11);
								}
								if (TAX.HTKK.Business.GeneralFunctions.CheckInListEmpty(list11))
								{
									continue;
								}
								string text12 = TAX.HTKK.Business.GeneralFunctions.ListToString(list11, " - ");
								text12 = text12.Trim();
								string text13 = ((num34 >= 0 && rowsValue != null && rowsValue.RowValue.Count > num34) ? rowsValue.RowValue[num34] : "");
								text13 = text13.Trim();
								if (string.IsNullOrEmpty(text12))
								{
									continue;
								}
								int num41 = -1;
								if (!string.IsNullOrEmpty(prefixPath) && prefixPath != null && num38 >= 0)
								{
									string text14 = ((num38 < 0) ? "" : rowsValue.RowValue[num38]);
									text14 = text14.Trim();
									if (text14 != null)
									{
										if (!list10.Contains(prefixPath))
										{
											list10.Add(prefixPath);
										}
										list11.Add(text14);
									}
								}
								List<HTKKCMCTableInfo> list12 = ((hTKKCMCSheetInfo != null) ? DetectTableByKeyBodyBySview(sheetView, list2, list10, list11, hTKKCMCTableInfo4.TablePath) : null);
								HTKKCMCTableInfo hTKKCMCTableInfo2 = ((list12 != null && list12.Count > 0) ? list12[0] : null);
								if (!string.IsNullOrEmpty(text13) && hTKKCMCTableInfo2 != null && sheetView != null)
								{
									List<int> list13 = TAX.HTKK.Business.GeneralFunctions.GetRowIndexInSViewByCompare(sheetView, hTKKCMCTableInfo2, hTKKCMCTableCellInfo9.CellTemplate.ColIndex, text13);
									if (list13.Count == 1)
									{
										num41 = list13[0];
									}
								}
								if (string.IsNullOrEmpty(text13) && hTKKCMCTableInfo2 != null && sheetView != null)
								{
									List<int> list14 = new List<int>();
									foreach (HTKKCMCTableCellInfo item4 in list8)
									{
										if (item4 != null)
										{
											list14.Add(item4.CellTemplate.ColIndex);
										}
									}
									List<string> list15 = new List<string>();
									foreach (int item5 in list9)
									{
										int num42 = item5;
										if (rowsValue != null && rowsValue.RowValue.Count > num42)
										{
											list15.Add(rowsValue.RowValue[num42]);
										}
									}
									List<int> list16 = TAX.HTKK.Business.GeneralFunctions.GetRowIndexInSViewByCompares(sheetView, hTKKCMCTableInfo2, list14, list11);
									if (list16.Count == 1)
									{
										num41 = list16[0];
									}
								}
								string text15 = "";
								if (!string.IsNullOrEmpty(text7))
								{
									text15 = text7;
									text12 = text12.Replace(" - " + text15, "");
								}
								else
								{
									text15 = ((rowsValue != null && rowsValue.RowValue != null && rowsValue.RowValue.Count > 0 && num38 >= 0) ? rowsValue.RowValue[num38] : "");
								}
								text15 = text15.Trim();
								if (!string.IsNullOrEmpty(text15) && !text12.StartsWith(text15))
								{
									text12 = TAX.HTKK.Business.GeneralFunctions.FormatKey2(text15, text12, " - ");
								}
								text12 = text12.Trim();
								if ((string.IsNullOrEmpty(text13) && checkExitsTrongsView(sheetView2, hTKKCMCTableInfo, num4, text12, num6, text5)) || (!string.IsNullOrEmpty(text13) && checkExitsTrongsView(sheetView2, hTKKCMCTableInfo, num5, text13, num6, text5)))
								{
									continue;
								}
								object obj3 = null;
								string empty3 = string.Empty;
								if (sheetView != null && hTKKCMCTableCellInfo10 != null)
								{
									obj3 = ((hTKKCMCTableCellInfo10.Controltype == "16")
										? ((num41 >= 0) ? sheetView.Cells[num41 - 1, hTKKCMCTableCellInfo10.CellTemplate.ColIndex - 1].Value : "0")
										: ((num41 >= 0) ? sheetView.Cells[num41 - 1, hTKKCMCTableCellInfo10.CellTemplate.ColIndex - 1].Text.Trim() : ""));
								}
								empty3 = FormatValueDieuChinh(hTKKCMCTableCellInfo10, obj3);
								string text16 = (((rowsValue != null && rowsValue.RowValue != null && rowsValue.RowValue.Count > 0 && num35 >= 0) ? rowsValue.RowValue[num35] : ""));
								if (hTKKCMCTableInfo4 != null && num35 >= 0 && hTKKCMCTableInfo4.RowsInfo.Cells.Count > num35)
								{
									text16 = FormatValueLanTruoc(hTKKCMCTableInfo4.RowsInfo.Cells[num35], text16);
								}
								empty3 = empty3.Trim();
								text16 = text16.Trim();
								if (!((!string.IsNullOrEmpty(text16) || !string.IsNullOrEmpty(empty3)) && text16.ToLower().Trim() != empty3.ToLower().Trim() && (!TAX.HTKK.Business.GeneralFunctions.IsNumeric(text16) || !TAX.HTKK.Business.GeneralFunctions.IsNumeric(empty3) || Convert.ToDouble(text16) != Convert.ToDouble(empty3))))
								{
									continue;
								}
								if (nextRow > 0)
								{
									TAX.HTKK.Business.GeneralFunctions.InsertTableRow(sheetView2, dataLocationTemplateRowStart + nextRow - 1, -1, dataLocationTemplateRowStart + nextRow - 1, -1, -1, WinSettings.ToKhaiInfo.SheetInfos[num27], ToTableindex);
								}
								ThongTinThemChoKHBSMoi(sheetView2, dataLocationTemplateRowStart + nextRow, num14, num, num15, c, num17, text4);
								if (!string.IsNullOrEmpty(text7))
								{
									text15 = text7;
									text12 = text12.Replace(" - " + text15, "");
								}
								else if (!string.IsNullOrEmpty(prefixPath) && prefixPath != null && hTKKCMCTableCellInfo13 != null)
								{
									if (!string.IsNullOrEmpty(text15))
									{
										text12 = text12.Replace(" - " + text15, "");
									}
								}
								sheetView2.Cells[dataLocationTemplateRowStart + nextRow - 1, num4 - 1].Value = text12;
								sheetView2.Cells[dataLocationTemplateRowStart + nextRow - 1, num5 - 1].Value = text13;
								sheetView2.Cells[dataLocationTemplateRowStart + nextRow - 1, num6 - 1].Value = text5;
								sheetView2.Cells[dataLocationTemplateRowStart + nextRow - 1, num18 - 1].Value = text2;
								if (sheetView != null && hTKKCMCTableInfo2 != null && num41 > 0)
								{
									TAX.HTKK.Business.GeneralFunctions.UpsertCellType(num27, dataLocationTemplateRowStart + nextRow, num8, sheetView, (num41 > 0) ? num41 : hTKKCMCTableInfo4.Location.DataLocationTemplateRowStart, hTKKCMCTableCellInfo10.CellTemplate.ColIndex);
									FormatCol4567(num27, dataLocationTemplateRowStart + nextRow, num8, sheetView2, num7, num8, num9, num10);
								}
								else
								{
									TAX.HTKK.Business.GeneralFunctions.FormatCol4567KHBSBySinfo(hTKKCMCTableCellInfo10, sheetView2, dataLocationTemplateRowStart + nextRow, num7, num8, num9, num10);
								}
								sheetView2.Cells[dataLocationTemplateRowStart + nextRow - 1, num19 - 1].Value = hTKKCMCTableCellInfo10.Controltype;
								if (hTKKCMCTableCellInfo10.Controltype == "16")
								{
									sheetView2.Cells[dataLocationTemplateRowStart + nextRow - 1, num7 - 1].Value = ((text16 != null && TAX.HTKK.Business.GeneralFunctions.IsNumeric(text16)) ? Convert.ToDouble(text16) : 0.0);
								}
								else
								{
									sheetView2.Cells[dataLocationTemplateRowStart + nextRow - 1, num7 - 1].Value = text16;
								}
								if (hTKKCMCTableCellInfo10.Controltype == "16")
								{
									sheetView2.Cells[dataLocationTemplateRowStart + nextRow - 1, num8 - 1].Value = ((obj3 != null && TAX.HTKK.Business.GeneralFunctions.IsNumeric(obj3.ToString())) ? obj3 : 0);
								}
								else
								{
									sheetView2.Cells[dataLocationTemplateRowStart + nextRow - 1, num8 - 1].Value = obj3;
								}
								string text9 = "";
								XmlNode xmlNode2 = null;
								int num43 = FindIndexTieuMuc(hTKKCMCTableInfo4, num, tableTemplateFilePath, mCTPath, ref xmlNode2, ref text9);
								if (string.IsNullOrEmpty(text9) && num43 >= 0)
								{
									if (num43 >= 0)
									{
										sheetView2.Cells[dataLocationTemplateRowStart + nextRow - 1, num13 - 1].Value = rowsValue.RowValue[num43];
									}
								}
								else
								{
									sheetView2.Cells[dataLocationTemplateRowStart + nextRow - 1, num13 - 1].Value = text9;
								}
								sheetView2.Cells[dataLocationTemplateRowStart + nextRow - 1, num26 - 1].Value = num2;
								if (("I7,I4,C7,I8,C8").Contains(WinSettings.MenuID))
								{
									sheetView2.Cells[dataLocationTemplateRowStart + nextRow - 1, num11 - 1].Value = rowsValue.RowValue[num36];
									sheetView2.Cells[dataLocationTemplateRowStart + nextRow - 1, num12 - 1].Value = rowsValue.RowValue[num37];
								}
								sheetView2.Cells[dataLocationTemplateRowStart + nextRow - 1, num20 - 1].Value = text6;
								sheetView2.Cells[dataLocationTemplateRowStart + nextRow - 1, num21 - 1].Value = (string.IsNullOrEmpty(value) ? "0" : value);
								sheetView2.Cells[dataLocationTemplateRowStart + nextRow - 1, num9 - 1].Value = sheetView2.Cells[dataLocationTemplateRowStart + nextRow - 1, num23 - 1].Value;
								if (!string.IsNullOrEmpty(text4))
								{
									ChangeCellTypeHoachToan(dataLocationTemplateRowStart + nextRow, num8);
									if (sheetView != null)
									{
										SetLoaiTienStatic(sheetView, WinSettings.ToKhaiInfo.SheetInfos[num], mapCt, "");
									}
								}
								sheetView2.Cells[dataLocationTemplateRowStart + nextRow - 1, num25 - 1].Value = "";
								if (!string.IsNullOrEmpty(text15))
								{
									sheetView2.Cells[dataLocationTemplateRowStart + nextRow - 1, num25 - 1].Value = text15;
								}
								if (!string.IsNullOrEmpty(text15) && !("2").Equals(text6))
								{
									string text17 = sheetView2.Cells[dataLocationTemplateRowStart + nextRow - 1, num4 - 1].Text.Trim();
									if (!text17.StartsWith(text15))
									{
										sheetView2.Cells[dataLocationTemplateRowStart + nextRow - 1, num4 - 1].Value = TAX.HTKK.Business.GeneralFunctions.FormatKey2(text15, text17, " - ");
									}
								}
								UpdateCtForDoiTac(text6, dataLocationTemplateRowStart + nextRow);
								sheetView2.Cells[dataLocationTemplateRowStart + nextRow - 1, num24 - 1].Value = Functions.FomartKey(tableTemplateFilePath, mCTPath);
								TAX.HTKK.Business.GeneralFunctions.SetRowHeight(sheetView2, dataLocationTemplateRowStart + nextRow);
								nextRow++;
							}
						}
						catch (Exception ex)
						{
							HTKKFile.Log(MethodBase.GetCurrentMethod().Name + " lỗi ở sheet " + c + " MCT " + text2, ex);
						}
					}
				}
			}
			catch (Exception ex2)
			{
				HTKKFile.Log(MethodBase.GetCurrentMethod().Name + " lỗi ở sheet " + c + " MCT " + text2, ex2);
			}
			return nextRow;
		}
	}
}
