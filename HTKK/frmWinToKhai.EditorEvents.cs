using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using TAX.HTKK.Business;
using TAX.HTKK.Utilities.Control;
using TAX.HTKK.Utilities.Core;
using TAX.HTKK.Utilities.Entity;

namespace HTKK
{
    public partial class frmWinToKhai : Form
    {
        private void winFpSpread_editchange(object sender, EditorNotifyEventArgs e)
        {
            winFpSpread.ActiveSheet.Cells[e.Row, e.Column].Formula = "";
            string text = winFpSpread.ActiveSheet.Cells[e.Row, e.Column].Text;
            isDataChanged = true;
            HTKKCMCCellInfo staticCell = WinFnProcess.GetStaticCell(e.Row, e.Column, WinSettings.ToKhaiInfo.SheetInfos[winFpSpread.ActiveSheetIndex].StaticCells);
            if (winFpSpread.ActiveSheetIndex != winFpSpread.Sheets.Count - 2 && winFpSpread.ActiveSheetIndex != winFpSpread.Sheets.Count - 3)
            {
                isDataChangedCallTHKhbs = true;
            }
            if (staticCell != null)
            {
                if (staticCell.Controltype == "16")
                {
                    if (string.IsNullOrEmpty(ConvertHelpers.ConvertToString(winFpSpread.ActiveSheet.Cells[e.Row, e.Column].Value)))
                    {
                        winFpSpread.ActiveSheet.Cells[e.Row, e.Column].Text = ((!string.IsNullOrEmpty(staticCell.DefaultValue)) ? staticCell.DefaultValue : "0");
                    }
                }
                else if (staticCell.Controltype == "14")
                {
                    text = text.Replace("//", "");
                    string str = (text.Count((char f) => f == '/') == 2) ? (text.Split('/')[2] + text.Split('/')[1] + text.Split('/')[0]) : "";
                    string str2 = str;
                    str = str2;
                    str = str.Replace(".", "");
                    if (ConvertHelpers.ConvertToInt(str) == 0 && !str.Equals("0"))
                    {
                        winFpSpread.ActiveSheet.Cells[e.Row, e.Column].Value = "";
                    }
                }
            }
            else
            {
                int tableIndex = WinSettings.ToKhaiInfo.SheetInfos[winFpSpread.ActiveSheetIndex].GetTableIndex(winFpSpread.ActiveSheet.ActiveRow.Index + 1, winFpSpread.ActiveSheet.ActiveColumn.Index + 1);
                if (tableIndex >= 0)
                {
                    HTKKCMCTableInfo hTKKCMCTableInfo = WinSettings.ToKhaiInfo.SheetInfos[winFpSpread.ActiveSheetIndex].Tables[tableIndex];
                    staticCell = WinFnProcess.GetStaticCell(e.Row, e.Column, WinSettings.ToKhaiInfo.SheetInfos[winFpSpread.ActiveSheetIndex].Tables[tableIndex].Header.StaticCells);
                    if (staticCell != null)
                    {
                        if (staticCell.Controltype == "16")
                        {
                            if (string.IsNullOrEmpty(ConvertHelpers.ConvertToString(winFpSpread.ActiveSheet.Cells[e.Row, e.Column].Value)))
                            {
                                winFpSpread.ActiveSheet.Cells[e.Row, e.Column].Text = ((!string.IsNullOrEmpty(staticCell.DefaultValue)) ? staticCell.DefaultValue : "0");
                            }
                        }
                        else if (staticCell.Controltype == "14")
                        {
                            string str = (text.Count((char f) => f == '/') == 2) ? (text.Split('/')[2] + text.Split('/')[1] + text.Split('/')[0]) : "";
                            string str3 = str;
                            str = str3;
                            str = str.Replace(".", "");
                            if (ConvertHelpers.ConvertToInt(str) == 0 && !str.Equals("0"))
                            {
                                winFpSpread.ActiveSheet.Cells[e.Row, e.Column].Value = "";
                            }
                        }
                    }
                    else
                    {
                        staticCell = WinFnProcess.GetStaticCell(e.Row, e.Column, WinSettings.ToKhaiInfo.SheetInfos[winFpSpread.ActiveSheetIndex].Tables[tableIndex].Footer.StaticCells);
                        if (staticCell != null)
                        {
                            if (staticCell.Controltype == "16")
                            {
                                if (string.IsNullOrEmpty(ConvertHelpers.ConvertToString(winFpSpread.ActiveSheet.Cells[e.Row, e.Column].Value)))
                                {
                                    staticCell.Value = ((!string.IsNullOrEmpty(staticCell.DefaultValue)) ? staticCell.DefaultValue : "0");
                                }
                            }
                            else if (staticCell.Controltype == "14")
                            {
                                string str = (text.Count((char f) => f == '/') == 2) ? (text.Split('/')[2] + text.Split('/')[1] + text.Split('/')[0]) : "";
                                string str4 = str;
                                str = str4;
                                str = str.Replace(".", "");
                                if (ConvertHelpers.ConvertToInt(str) == 0 && !str.Equals("0"))
                                {
                                    winFpSpread.ActiveSheet.Cells[e.Row, e.Column].Value = "";
                                }
                            }
                        }
                        if (e.Row + 1 >= hTKKCMCTableInfo.Location.DataLocationTemplateRowStart && e.Row + 1 <= hTKKCMCTableInfo.Location.DataLocationTemplateRowStart + hTKKCMCTableInfo.RowsValues.Count)
                        {
                            for (int i = 0; i < hTKKCMCTableInfo.RowsInfo.Cells.Count; i++)
                            {
                                if (hTKKCMCTableInfo.RowsInfo.Cells[i].CellTemplate.ColIndex != e.Column + 1)
                                {
                                    continue;
                                }
                                if (hTKKCMCTableInfo.RowsInfo.Cells[i].Controltype == "16")
                                {
                                    if (string.IsNullOrEmpty(ConvertHelpers.ConvertToString(winFpSpread.ActiveSheet.Cells[e.Row, e.Column].Value)))
                                    {
                                        winFpSpread.ActiveSheet.Cells[e.Row, e.Column].Value = ((!string.IsNullOrEmpty(hTKKCMCTableInfo.RowsInfo.Cells[i].DefaultValue)) ? hTKKCMCTableInfo.RowsInfo.Cells[i].DefaultValue : "0");
                                    }
                                }
                                else if (hTKKCMCTableInfo.RowsInfo.Cells[i].Controltype == "14")
                                {
                                    string str = (text.Count((char f) => f == '/') == 2) ? (text.Split('/')[2] + text.Split('/')[1] + text.Split('/')[0]) : "";
                                    string str5 = str;
                                    str = str5;
                                    str = str.Replace(".", "");
                                    if (ConvertHelpers.ConvertToInt(str) == 0 && !str.Equals("0"))
                                    {
                                        winFpSpread.ActiveSheet.Cells[e.Row, e.Column].Value = "";
                                    }
                                }
                            }
                        }
                    }
                }
            }
            cellChange(e.Row, e.Column);
            WinDoWorkEvent.CellEditchange(winFpSpread, winFpSpread.ActiveSheetIndex, e.Row + 1, e.Column + 1);
        }

        private void winFpSpread_ComboCloseUp(object sender, EditorNotifyEventArgs e)
        {
            if (string.IsNullOrEmpty(winFpSpread.ActiveSheet.Cells[e.Row, e.Column].Text))
            {
                return;
            }
            try
            {
                cellChange(e.Row, e.Column);
                if (WinSettings.MenuID == "G9")
                {
                    winFpSpread.ActiveSheet.SetActiveCell(winFpSpread.ActiveSheet.ActiveRow.Index, 0);
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        private void winFpSpread_ComboSelChange(object sender, EditorNotifyEventArgs e)
        {
            if (string.IsNullOrEmpty(winFpSpread.ActiveSheet.Cells[e.Row, e.Column].Text))
            {
                return;
            }
            try
            {
                string value = "";
                selectValueOld.TryGetValue(e.Row + e.Column.ToString(), out value);
                if (value == winFpSpread.ActiveSheet.Cells[e.Row, e.Column].Text && WinSettings.TTPeriodInfo.menuID != "91" && WinSettings.TTPeriodInfo.menuID != "79")
                {
                    return;
                }
                HTKKFile.AddOrUpdateDicStr(selectValueOld, e.Row + e.Column.ToString(), winFpSpread.ActiveSheet.Cells[e.Row, e.Column].Text);
                if (WinFnProcess.GetStaticCell(e.Row, e.Column, WinSettings.ToKhaiInfo.SheetInfos[winFpSpread.ActiveSheetIndex].StaticCells) != null)
                {
                    return;
                }
                HTKKCMCTableCellInfo tableCellInfo = WinSettings.ToKhaiInfo.SheetInfos[winFpSpread.ActiveSheetIndex].GetTableCellInfo(e.Row + 1, e.Column + 1);
                if (tableCellInfo.Controltype == "39")
                {
                    SheetView sheetView = winFpSpread.Sheets[0];
                    string text = sheetView.Cells[e.Row, e.Column].Value.ToString();
                    string[] array = new string[4]
                    {
                        "01_TTDB_I",
                        "01_TTDB_III_A",
                        "01_TTDB_III_B",
                        "01_TTDB_III_C"
                    };
                    bool flag = Convert.ToBoolean(sheetView.Cells[33, HTKKFile.ColumnLettersToIndex("N") - 1].Value);
                    if (flag)
                    {
                        sheetView.Cells[e.Row, HTKKFile.ColumnLettersToIndex("AD") - 1].Text = "0";
                    }
                    for (int i = 0; i < array.Length; i++)
                    {
                        string tableName = array[i];
                        HTKKCMCToKhaiInfo toKhaiInfo = WinSettings.ToKhaiInfo;
                        HTKKCMCSheetInfo hTKKCMCSheetInfo = toKhaiInfo.SheetInfos[0];
                        List<HTKKCMCTableInfo> tables = hTKKCMCSheetInfo.Tables;
                        HTKKCMCTableInfo hTKKCMCTableInfo = tables.Find((HTKKCMCTableInfo f) => f.iTableName == tableName);
                        int dataLocationTemplateRowStart = hTKKCMCTableInfo.Location.DataLocationTemplateRowStart;
                        int num = dataLocationTemplateRowStart + hTKKCMCTableInfo.RowsValues.Count - 1;
                        string text2 = string.Empty;
                        for (int j = dataLocationTemplateRowStart; j <= num; j++)
                        {
                            text2 = sheetView.Cells[j - 1, e.Column].Text;
                            if (text2.Equals(text) && j - 1 != e.Row && e.Row + 1 >= dataLocationTemplateRowStart && e.Row + 1 <= num)
                            {
                                sheetView.Cells[e.Row, e.Column].Text = "";
                                sheetView.Cells[e.Row, HTKKFile.ColumnLettersToIndex(tableCellInfo.indexColumnSelectedValue) - 1].Text = "";
                                new frmMessage("0261", "3", "1", "Thông báo").ShowDialog();
                                break;
                            }
                        }
                    }
                }
                if (tableCellInfo.Controltype == "58")
                {
                    HTKKCMCToKhaiInfo toKhaiInfo = WinSettings.ToKhaiInfo;
                    SheetView sheetView = winFpSpread.Sheets[0];
                    string text = sheetView.Cells[e.Row, e.Column].Value.ToString();
                    HTKKCMCSheetInfo hTKKCMCSheetInfo = toKhaiInfo.SheetInfos[0];
                    HTKKCMCTableInfo hTKKCMCTableInfo = hTKKCMCSheetInfo.Tables[0];
                    int dataLocationTemplateRowStart = hTKKCMCTableInfo.Location.DataLocationTemplateRowStart;
                    int num = dataLocationTemplateRowStart + hTKKCMCTableInfo.RowsValues.Count - 1;
                    string b = string.Empty;
                    for (int k = dataLocationTemplateRowStart; k <= num; k++)
                    {
                        b = sheetView.Cells[k - 1, e.Column].Text;
                        if (b.Equals(text) && k - 1 != e.Row)
                        {
                            new frmMessage("0445", "3", "1", "Thông báo").ShowDialog();
                            sheetView.Cells[e.Row, e.Column].Text = "";
                            sheetView.Cells[e.Row, HTKKFile.ColumnLettersToIndex(tableCellInfo.indexColumnSelectedValue) - 1].Text = "";
                            sheetView.Cells[e.Row, HTKKFile.ColumnLettersToIndex("AA") - 1].Text = "";
                            break;
                        }
                    }
                }
                if (tableCellInfo.Controltype == "43")
                {
                    HTKKCMCToKhaiInfo toKhaiInfo = WinSettings.ToKhaiInfo;
                    SheetView sheetView = winFpSpread.Sheets[0];
                    string text = sheetView.Cells[e.Row, e.Column].Value.ToString();
                    HTKKCMCSheetInfo hTKKCMCSheetInfo = toKhaiInfo.SheetInfos[0];
                    HTKKCMCTableInfo hTKKCMCTableInfo = hTKKCMCSheetInfo.Tables[0];
                    int dataLocationTemplateRowStart = hTKKCMCTableInfo.Location.DataLocationTemplateRowStart;
                    int num = dataLocationTemplateRowStart + hTKKCMCTableInfo.RowsValues.Count - 1;
                    string b = string.Empty;
                    for (int l = dataLocationTemplateRowStart; l <= num; l++)
                    {
                        b = sheetView.Cells[l - 1, e.Column].Text;
                        if (b.Equals(text) && l - 1 != e.Row)
                        {
                            new frmMessage("0445", "3", "1", "Thông báo").ShowDialog();
                            sheetView.Cells[e.Row, e.Column].Text = "";
                            sheetView.Cells[e.Row, HTKKFile.ColumnLettersToIndex(tableCellInfo.indexColumnSelectedValue) - 1].Text = "";
                            sheetView.Cells[e.Row, HTKKFile.ColumnLettersToIndex("AA") - 1].Text = "";
                            break;
                        }
                    }
                }
                if (tableCellInfo.Controltype == "42")
                {
                    SheetView sheetView = winFpSpread.Sheets[0];
                    string text = sheetView.Cells[e.Row, e.Column].Value.ToString();
                    string[] array = new string[1]
                    {
                        "01_TTDB_II"
                    };
                    for (int i = 0; i < array.Length; i++)
                    {
                        string tableName = array[i];
                        HTKKCMCToKhaiInfo toKhaiInfo = WinSettings.ToKhaiInfo;
                        HTKKCMCSheetInfo hTKKCMCSheetInfo = toKhaiInfo.SheetInfos[0];
                        List<HTKKCMCTableInfo> tables = hTKKCMCSheetInfo.Tables;
                        HTKKCMCTableInfo hTKKCMCTableInfo = tables.Find((HTKKCMCTableInfo f) => f.iTableName == tableName);
                        int dataLocationTemplateRowStart = hTKKCMCTableInfo.Location.DataLocationTemplateRowStart;
                        int num = dataLocationTemplateRowStart + hTKKCMCTableInfo.RowsValues.Count - 1;
                        string text2 = string.Empty;
                        for (int j = dataLocationTemplateRowStart; j <= num; j++)
                        {
                            text2 = sheetView.Cells[j - 1, e.Column].Text;
                            if (text2.Equals(text) && j - 1 != e.Row && e.Row + 1 >= dataLocationTemplateRowStart && e.Row + 1 <= num)
                            {
                                new frmMessage("0261", "3", "1", "Thông báo").ShowDialog();
                                sheetView.Cells[e.Row, e.Column].Text = "";
                                sheetView.Cells[e.Row, HTKKFile.ColumnLettersToIndex(tableCellInfo.indexColumnSelectedValue) - 1].Text = "";
                                break;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        private void winFpSpread_ComboCloseDown(object sender, EditorNotifyEventArgs e)
        {
        }

        private void winFpSpread_ButtonClicked(object sender, EditorNotifyEventArgs e)
        {
            ButtonCellType buttonCellType = new ButtonCellType();
            CheckBoxCellType checkBoxCellType = new CheckBoxCellType();
            if (((object)winFpSpread.ActiveSheet.Cells[e.Row, e.Column].CellType).GetType() == ((object)buttonCellType).GetType() || ((object)winFpSpread.ActiveSheet.Cells[e.Row, e.Column].CellType).GetType() == ((object)checkBoxCellType).GetType())
            {
                WinDoWorkEvent.ButtonClick(winFpSpread, e.Row, e.Column);
            }
        }

        private void btnTimKiem_Click(object sender, EventArgs e)
        {
            if (WinSettings.MenuID.Equals("G2"))
            {
                string text = "";
                string text2 = "";
                string text3 = "";
                string text4 = "";
                int num = 0;
                int activeSheetIndex = winFpSpread.ActiveSheetIndex;
                num = WinSettings.ToKhaiInfo.SheetInfos[activeSheetIndex].Tables[0].RowsValues.Count;
                totalRow = startRowTimKiemDADT + num;
                text = cbbCQTCuc.SelectedValue.ToString();
                if (!text.Equals(""))
                {
                    text2 = cbbCQTChiCuc.SelectedValue.ToString();
                }
                text4 = txtTimKiem.Text.Trim();
                for (int i = 0; i < num; i++)
                {
                    winFpSpread.Sheets[activeSheetIndex].Rows[startRowTimKiemDADT + i].Visible = true;
                }
                if (!text.Equals("") && !text2.Equals(""))
                {
                    for (int j = 0; j < num; j++)
                    {
                        string text5 = "";
                        string text6 = "";
                        text5 = winFpSpread.Sheets[activeSheetIndex].Cells[startRowTimKiemDADT + j, HTKKFile.ColumnLettersToIndex("W") - 1].Text;
                        text6 = winFpSpread.Sheets[activeSheetIndex].Cells[startRowTimKiemDADT + j, HTKKFile.ColumnLettersToIndex("X") - 1].Text;
                        text3 = winFpSpread.Sheets[activeSheetIndex].Cells[startRowTimKiemDADT + j, dicTimKiemValue[cbbTimKiem.Text] - 1].Text;
                        if (!text.Equals(text5) || !text2.Equals(text6))
                        {
                            winFpSpread.Sheets[activeSheetIndex].Rows[startRowTimKiemDADT + j].Visible = false;
                        }
                        else if (!text4.Equals("") && !text3.Contains(text4))
                        {
                            winFpSpread.Sheets[activeSheetIndex].Rows[startRowTimKiemDADT + j].Visible = false;
                        }
                    }
                }
                else if (!text.Equals(""))
                {
                    for (int j = 0; j < num; j++)
                    {
                        string text5 = "";
                        string text6 = "";
                        text5 = winFpSpread.Sheets[activeSheetIndex].Cells[startRowTimKiemDADT + j, HTKKFile.ColumnLettersToIndex("W") - 1].Text;
                        text6 = winFpSpread.Sheets[activeSheetIndex].Cells[startRowTimKiemDADT + j, HTKKFile.ColumnLettersToIndex("X") - 1].Text;
                        text3 = winFpSpread.Sheets[activeSheetIndex].Cells[startRowTimKiemDADT + j, dicTimKiemValue[cbbTimKiem.Text] - 1].Text;
                        if (!text.Equals(text5))
                        {
                            winFpSpread.Sheets[activeSheetIndex].Rows[startRowTimKiemDADT + j].Visible = false;
                        }
                        else if (!text4.Equals("") && !text3.Contains(text4))
                        {
                            winFpSpread.Sheets[activeSheetIndex].Rows[startRowTimKiemDADT + j].Visible = false;
                        }
                    }
                }
                else if (!text2.Equals(""))
                {
                    for (int j = 0; j < num; j++)
                    {
                        string text5 = "";
                        string text6 = "";
                        text5 = winFpSpread.Sheets[activeSheetIndex].Cells[startRowTimKiemDADT + j, HTKKFile.ColumnLettersToIndex("W") - 1].Text;
                        text6 = winFpSpread.Sheets[activeSheetIndex].Cells[startRowTimKiemDADT + j, HTKKFile.ColumnLettersToIndex("X") - 1].Text;
                        text3 = winFpSpread.Sheets[activeSheetIndex].Cells[startRowTimKiemDADT + j, dicTimKiemValue[cbbTimKiem.Text] - 1].Text;
                        if (!text2.Equals(text6))
                        {
                            winFpSpread.Sheets[activeSheetIndex].Rows[startRowTimKiemDADT + j].Visible = false;
                        }
                        else if (!text4.Equals("") && !text3.Contains(text4))
                        {
                            winFpSpread.Sheets[activeSheetIndex].Rows[startRowTimKiemDADT + j].Visible = false;
                        }
                    }
                }
                else
                {
                    for (int j = 0; j < num; j++)
                    {
                        text3 = winFpSpread.Sheets[activeSheetIndex].Cells[startRowTimKiemDADT + j, dicTimKiemValue[cbbTimKiem.Text] - 1].Text;
                        if (!text4.Equals("") && !text3.Contains(text4))
                        {
                            winFpSpread.Sheets[activeSheetIndex].Rows[startRowTimKiemDADT + j].Visible = false;
                        }
                    }
                }
            }
            else if (HTKKFormater.isNullString(txtTimKiem.Text))
            {
                new frmMessage("0160", "3", "1", "Thông báo").ShowDialog();
            }
            else
            {
                int num = 0;
                int activeSheetIndex = winFpSpread.ActiveSheetIndex;
                num = WinSettings.ToKhaiInfo.SheetInfos[activeSheetIndex].Tables[0].RowsValues.Count;
                totalRow = startRowTimKiem + num;
                int row = 0;
                int column = 0;
                string result = "";
                winFpSpread.Sheets[activeSheetIndex].ClearSelection();
                result = winFpSpread.Search(activeSheetIndex, txtTimKiem.Text.Trim(), false, false, false, false, index, dicTimKiemValue[cbbTimKiem.Text] - 1, index + totalRow, dicTimKiemValue[cbbTimKiem.Text] - 1, ref row, ref column);
                if (row > -1)
                {
                    ar = winFpSpread.Sheets[activeSheetIndex].Rows[row];
                    index = row + 1;
                    winFpSpread.Sheets[activeSheetIndex].SetActiveCell(row, WinSettings.ToKhaiInfo.SheetInfos[activeSheetIndex].Tables[0].iColumnSTT - 1);
                    winFpSpread.Sheets[activeSheetIndex].AddSelection(row, WinSettings.ToKhaiInfo.SheetInfos[activeSheetIndex].Tables[0].iColumnSTT - 1, 1, WinSettings.ToKhaiInfo.SheetInfos[activeSheetIndex].Tables[0].RowsValues[0].RowValue.Count);
                    winFpSpread.SetViewportTopRow(0, row);
                }
                else if (index > 21)
                {
                    frmMessage frmMessage = new frmMessage("0459", "5", "2", "Thông báo");
                    frmMessage.ShowDialog();
                    if (frmMessage.Yes)
                    {
                        winFpSpread.Sheets[activeSheetIndex].ClearSelection();
                        index = 21;
                        btnTimKiem_Click(sender, e);
                    }
                }
                else
                {
                    new frmMessage("0160", "3", "", "Thông báo").ShowDialog();
                    index = 21;
                }
            }
        }

        private void LoadButton()
        {
            if (File.Exists("Button.XML"))
            {
                XmlDataDocument xmlDataDocument = new XmlDataDocument();
                xmlDataDocument.XmlResolver = null;
                FileStream inStream = new FileStream("Button.XML", FileMode.Open, FileAccess.Read);
                xmlDataDocument.Load(inStream);
                XmlNodeList elementsByTagName = xmlDataDocument.GetElementsByTagName("Button");
                for (int i = 0; i < elementsByTagName.Count; i++)
                {
                    if (elementsByTagName[i].Attributes["ID"].Value != WinSettings.ToKhaiInfo.MenuID)
                    {
                        continue;
                    }
                    string text = (elementsByTagName[i].Attributes["ThemPhuLuc"] != null) ? elementsByTagName[i].Attributes["ThemPhuLuc"].Value : "";
                    if (text == "1")
                    {
                        btnThemPhuLuc.Visible = true;
                    }
                    else
                    {
                        btnThemPhuLuc.Visible = false;
                    }
                    text = ((elementsByTagName[i].Attributes["Ghi"] != null) ? elementsByTagName[i].Attributes["Ghi"].Value : "");
                    if (text == "1")
                    {
                        cmdSave.Visible = true;
                    }
                    else
                    {
                        cmdSave.Visible = false;
                    }
                    text = ((elementsByTagName[i].Attributes["Xoa"] != null) ? elementsByTagName[i].Attributes["Xoa"].Value : "");
                    if (text == "1")
                    {
                        cmdDelete.Visible = true;
                    }
                    else
                    {
                        cmdDelete.Visible = false;
                    }
                    text = ((elementsByTagName[i].Attributes["TaiToKhai"] != null) ? elementsByTagName[i].Attributes["TaiToKhai"].Value : "");
                    if (text == "1")
                    {
                        cmdLoadToKhai.Visible = true;
                    }
                    else
                    {
                        cmdLoadToKhai.Visible = false;
                    }
                    text = ((elementsByTagName[i].Attributes["NhapLai"] != null) ? elementsByTagName[i].Attributes["NhapLai"].Value : "");
                    if (text == "1")
                    {
                        cmdClear.Visible = true;
                    }
                    else
                    {
                        cmdClear.Visible = false;
                    }
                    text = ((elementsByTagName[i].Attributes["In"] != null) ? elementsByTagName[i].Attributes["In"].Value : "");
                    if (text == "1")
                    {
                        cmdPrint.Visible = true;
                    }
                    else
                    {
                        cmdPrint.Visible = false;
                    }
                    text = ((elementsByTagName[i].Attributes["KiemTra"] != null) ? elementsByTagName[i].Attributes["KiemTra"].Value : "");
                    if (text == "1")
                    {
                        cmdKiemTra.Visible = true;
                    }
                    else
                    {
                        cmdKiemTra.Visible = false;
                    }
                    text = ((elementsByTagName[i].Attributes["KetXuat"] != null) ? elementsByTagName[i].Attributes["KetXuat"].Value : "");
                    if (text == "1")
                    {
                        cmdExport.Visible = true;
                    }
                    else
                    {
                        cmdExport.Visible = false;
                    }
                    text = ((elementsByTagName[i].Attributes["NhapTuXML"] != null) ? elementsByTagName[i].Attributes["NhapTuXML"].Value : "");
                    if (text == "1")
                    {
                        cmdImportXML.Visible = true;
                    }
                    else
                    {
                        cmdImportXML.Visible = false;
                    }
                    text = ((elementsByTagName[i].Attributes["Dong"] != null) ? elementsByTagName[i].Attributes["Dong"].Value : "");
                    if (text == "1")
                    {
                        cmdExit.Visible = true;
                    }
                    else
                    {
                        cmdExit.Visible = false;
                    }
                    text = ((elementsByTagName[i].Attributes["TaiBangKe"] != null) ? elementsByTagName[i].Attributes["TaiBangKe"].Value : "");
                    if (text == "1")
                    {
                        btnTaiBangKe.Visible = true;
                    }
                    else
                    {
                        btnTaiBangKe.Visible = false;
                    }
                    text = ((elementsByTagName[i].Attributes["TaiBangKe"] != null) ? elementsByTagName[i].Attributes["TaiBangKe"].Value : "");
                    if (text == "1")
                    {
                        btnTaiBangKe.Visible = true;
                    }
                    else
                    {
                        btnTaiBangKe.Visible = false;
                    }
                    if (WinSettings.TTPeriodInfo.LoaiToKhai == "B" && WinSettings.ToKhaiInfo.KieuKHBS != "" && "I5~K1~K6~K8~K9~M7~N1~N9~".IndexOf(WinSettings.MenuID) < 0)
                    {
                        btnTongHopKHBS.Visible = true;
                        if (!"30,I5,K9,K1,M7,K6,K8,73,55,71,31".Contains(WinSettings.MenuID))
                        {
                            btnThemPhuLuc.Visible = false;
                        }
                    }
                    else
                    {
                        btnTongHopKHBS.Visible = false;
                    }
                }
                if (WinSettings.ToKhaiInfo.MenuID == "N7" && WinSettings.TTPeriodInfo.LoaiToKhai == "B")
                {
                    btnThemPhuLuc.Visible = false;
                    cmdSave.Visible = false;
                    cmdDelete.Visible = false;
                    cmdLoadToKhai.Visible = false;
                    cmdClear.Visible = false;
                    cmdPrint.Visible = false;
                    cmdKiemTra.Visible = false;
                    cmdExport.Visible = false;
                    cmdImportXML.Visible = false;
                    btnTaiBangKe.Visible = false;
                }
            }
            if (WinSettings.MenuID == "30" && WinSettings.TTPeriodInfo.KieuKy == "Q")
            {
                btnCustom.Visible = true;
            }
            if (WinSettings.ToKhaiInfo.MenuID == "95")
            {
                btnTaiBangKe.Visible = true;
            }
            ArrangeHorizonPanel(pnButon);
        }
    }
}
