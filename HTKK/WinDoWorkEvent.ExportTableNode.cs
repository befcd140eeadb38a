/*
 * Writes spreadsheet data into an XML declaration export. InsertExportTableNode clones a table
 * template node and places the copy as a sibling of an existing table node, at a position chosen
 * by WinSettings.MenuID and the table path. It then fills the copy through
 * ExportDataTableToTableNode and stamps its id attribute. ExportDataStaticTableToXMLNode writes a
 * table's fixed cells into child nodes, reading each value from the sheet through
 * GeneralFunctions.GetValueExportXML. For some menus and the KHBS sheets, the control type and
 * default value for that read come from the live cell's type via GetControlTypeFromSView_01_1_KHBS
 * rather than from the cell info.
 */
using System;
using System.Collections.Generic;
using TAX.HTKK.Utilities.Entity;
using System.Xml;
using FarPoint.Win.Spread;
using System.IO;
using FarPoint.Win.Spread.CellType;
using System.Reflection;
using TAX.HTKK.Business;

namespace HTKK
{
    public partial class WinDoWorkEvent
    {
        /// <summary> 
        /// Hàm dùng để lấy ra ControlType và Giá Trị mặc định của Control CheckBox, TextBox đặc biệt, Ngày tháng , Số tiền, tỷ lệ 
        /// </summary>
        public static string GetControlTypeFromSView_01_1_KHBS(SheetView sView, int row, int col, ref string defaultValue)
        {
            try
            {
                // Số
                NumberCellType tempNumberCellType = new NumberCellType();
                // Số tiền
                CurrencyCellType tempCurrencyCellType = new CurrencyCellType();
                // Text
                TextCellType tempTextCellType = new TextCellType();
                // CheckBox
                CheckBoxCellType tempCheckboxCellType = new CheckBoxCellType();
                // Kiểu ngày tháng
                MaskCellType tempMaskCellType = new MaskCellType();

                // Callers pass 1-based row and column numbers, and the sheet is indexed from 0, so
                // both are reduced by one here.
                ICellType cellType = sView.Cells[row - 1, col - 1].CellType;
                object valueCell = sView.Cells[row - 1, col - 1].Value;
                // Each branch compares exact runtime types with GetType equality, so a subclass of
                // one of these cell types matches no branch and falls through to the empty result.
                if (cellType.GetType() == tempNumberCellType.GetType())// Số hoặc tỷ lệ
                {
                    // The default value is "0," followed by one zero per decimal place; for
                    // example, 2 decimal places give "0,00".
                    int dVlaue = ((NumberCellType)cellType).DecimalPlaces;
                    defaultValue = "0,";
                    for (int index = 0; index < dVlaue; index++)
                    {
                        defaultValue = defaultValue + "0";
                    }
                    // With zero decimal places the loop adds nothing and "0," is left with length
                    // 2, so the default becomes a plain "0".
                    if (defaultValue.Length == 2) defaultValue = "0";
                    return "16";
                }
                else if (cellType.GetType() == tempCurrencyCellType.GetType())// Số tiền
                {
                    // Currency cells build their default the same way as number cells and return
                    // the same control type code.
                    int dVlaue = ((CurrencyCellType)cellType).DecimalPlaces;
                    defaultValue = "0,";
                    for (int index = 0; index < dVlaue; index++)
                    {
                        defaultValue = defaultValue + "0";
                    }
                    if (defaultValue.Length == 2) defaultValue = "0";

                    return "16";
                }
                else if (cellType.GetType() == tempTextCellType.GetType()) // Text
                {
                    return "0";
                }
                else if (cellType.GetType() == tempMaskCellType.GetType())// Ngày Tháng
                {
                    return "14";
                }
                else if (cellType.GetType() == tempCheckboxCellType.GetType())// CheckBox
                {

                    return "2";
                }
                // An empty result tells ExportDataStaticTableToXMLNode to keep the control type
                // already configured for the cell.
                return "";
            }
            catch (Exception ex)
            {
                // A failure is logged and also returns empty, so the caller falls back to the
                // configured control type.
                TAX.HTKK.Utilities.Core.HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
                return "";
            }

        }

        /// <summary>
        /// Adds one filled copy of a table to the export document, next to xmlTableNode under the
        /// same parent; exceptions are logged and swallowed, so the caller carries on.
        /// </summary>
        public static void InsertExportTableNode(SheetView sView,XmlNode xmlTableNode, XmlNode xmlTableTemplateNode, HTKKCMCTableInfo tableInfo,HTKKCMCTableInfo rootTableInfo,int sheetIndex = -1)
        {
            try
            {
                // Clone copies the template with its children, so the template stays unchanged and
                // can be cloned again for the next table.
                XmlNode newTableNode = xmlTableTemplateNode.Clone();

                // The loop stops after removing the first minOccurs attribute, because removing
                // from the collection being enumerated would break the next iteration.
                foreach (XmlAttribute attribute in newTableNode.Attributes)
                {
                    if (attribute.Name == "minOccurs")
                    {
                        newTableNode.Attributes.Remove(attribute);
                        break;
                    }
                }
                // Under menu M4 the copy is attached only when the parent is NDTKhai, placed
                // before the second-to-last child; otherwise it stays detached but is still filled
                // and stamped below.
                if(WinSettings.MenuID == "M4")
                {
                    if (xmlTableNode.ParentNode != null && xmlTableNode.ParentNode.Name == "NDTKhai")
                        xmlTableNode.ParentNode.InsertBefore(newTableNode, xmlTableNode.ParentNode.ChildNodes[xmlTableNode.ParentNode.ChildNodes.Count - 2]);
                }
                else
                {
                    // Insertion indexes count back from the end of the parent's children, so the
                    // copy lands above a fixed number of trailing siblings; with 6 children, Count
                    // - 1 inserts before index 5, leaving one child after the new table.
                    if (tableInfo.TablePath == "PL01_1_KHBS/Muc_A/DSachHSo/BKeHSo" && xmlTableNode.ParentNode.Name == "DSachHSo")
                    {
                        xmlTableNode.ParentNode.InsertBefore(newTableNode, xmlTableNode.ParentNode.ChildNodes[xmlTableNode.ParentNode.ChildNodes.Count - 1]);
                    }
                    else if (tableInfo.TablePath == "PL01_KHBS/Muc_A/Muc_I/Muc_2/DSachPLuc/BKePLuc" && xmlTableNode.ParentNode.Name == "DSachPLuc")
                    {
                        xmlTableNode.ParentNode.InsertBefore(newTableNode, xmlTableNode.ParentNode.ChildNodes[xmlTableNode.ParentNode.ChildNodes.Count - 1]);
                    }
                    else if (WinSettings.MenuID == "H2" || WinSettings.MenuID == "H4")
                    {
                        if (tableInfo.TablePath == "HSoThueDTu/HSoKhaiThue/CTieuTKhaiChinh/BangChiTietTNguyen/TaiNguyenKhaiThac/KhoangSan/MoKhoangSan")
                        {
                            // For this table path under H2 or H4, the copy goes before the
                            // third-from-last child, leaving three trailing children after it.
                            xmlTableNode.ParentNode.InsertBefore(newTableNode, xmlTableNode.ParentNode.ChildNodes[xmlTableNode.ParentNode.ChildNodes.Count - 3]);
                        }
                        else if (tableInfo.TablePath == "PLuc_01_1_TAIN/TenNhaMay" && WinSettings.MenuID == "H2")
                        {
                            xmlTableNode.ParentNode.InsertBefore(newTableNode, xmlTableNode.ParentNode.ChildNodes[xmlTableNode.ParentNode.ChildNodes.Count - 2]);
                        }
                        else if (tableInfo.TablePath == "PLuc_01_1_TAIN/TenNhaMay" && WinSettings.MenuID == "H4")
                        {
                            xmlTableNode.ParentNode.InsertBefore(newTableNode, xmlTableNode.ParentNode.ChildNodes[xmlTableNode.ParentNode.ChildNodes.Count - 4]);
                        }
                        else if (xmlTableNode.ParentNode != null) xmlTableNode.ParentNode.AppendChild(newTableNode);
                    }
                    else if (WinSettings.MenuID == "G9")
                    {
                        if (tableInfo.TablePath == "PLuc_01_2_TBVMT/DN_DVPT/CTiet_DN_DVPT")
                        {
                            // Each G9 table path keeps its own count of trailing siblings, here
                            // ten, after the inserted table.
                            xmlTableNode.ParentNode.InsertBefore(newTableNode, xmlTableNode.ParentNode.ChildNodes[xmlTableNode.ParentNode.ChildNodes.Count - 10]);
                        }
                        else if (tableInfo.TablePath == "PLuc_01_2_TBVMT/TongTheoTinh/CTietTheoTinh")
                        {
                            xmlTableNode.ParentNode.InsertBefore(newTableNode, xmlTableNode.ParentNode.ChildNodes[xmlTableNode.ParentNode.ChildNodes.Count - 3]);
                        }
                        else if (tableInfo.TablePath == "PLuc_01_1_TBVMT/CoSoKhaiThac/CTietCoSoKhaiThac")
                        {
                            xmlTableNode.ParentNode.InsertBefore(newTableNode, xmlTableNode.ParentNode.ChildNodes[xmlTableNode.ParentNode.ChildNodes.Count - 9]);
                        }
                        else if (tableInfo.TablePath == "PLuc_01_1_TBVMT/TongTheoTinh/CTietTheoTinh")
                        {
                            xmlTableNode.ParentNode.InsertBefore(newTableNode, xmlTableNode.ParentNode.ChildNodes[xmlTableNode.ParentNode.ChildNodes.Count - 3]);
                        }
                        else if(xmlTableNode.ParentNode != null) xmlTableNode.ParentNode.AppendChild(newTableNode);
                    }
                    else if(WinSettings.MenuID == "D1")
                    {
                        if(tableInfo.TablePath == "PLuc_01_2_GTGT/TenNhaMay")
                        {
                            xmlTableNode.ParentNode.InsertBefore(newTableNode, xmlTableNode.ParentNode.ChildNodes[
                                xmlTableNode.ParentNode.ChildNodes.Count - 2]);
                        }
                        else if(xmlTableNode.ParentNode != null) xmlTableNode.ParentNode.AppendChild(newTableNode);
                    }
                    else
                    {
                        // Menus and paths not listed above simply append the copy as the parent's
                        // last child.
                        if (xmlTableNode.ParentNode != null) xmlTableNode.ParentNode.AppendChild(newTableNode);
                    }
                }
                // The copy is filled only after it has been placed, so the fill works on a node
                // that may already be part of the document tree.
                ExportDataTableToTableNode(sView, newTableNode, tableInfo, rootTableInfo, sheetIndex);

                // Both the lower-case and upper-case id spellings are checked, and whichever
                // exists is set to "ID_" plus the table ID after the fill.
                if (newTableNode.Attributes["id"] != null)
                    newTableNode.Attributes["id"].Value = "ID_" + tableInfo.TableID;
                if (newTableNode.Attributes["ID"] != null)
                    newTableNode.Attributes["ID"].Value = "ID_" + tableInfo.TableID;

            }
            catch (Exception ex)
            {
                TAX.HTKK.Utilities.Core.HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
                return;
            }
        }

        /// <summary>
        /// Nothing is caught here, so an exception from the sheet lookup or the value read passes
        /// to the caller.
        /// </summary>
        public static void ExportDataStaticTableToXMLNode(
            SheetView sView,
            XmlNode xmlExportTableNode,
            HTKKCMCStaticOfTable staticOfTable,
            int sheetIndex = -1)
        {
            // A null target node makes the whole call a no-op.
            if (xmlExportTableNode == null) return;
            foreach (HTKKCMCCellInfo cellInfo in staticOfTable.StaticCells)
            {
                // Cells with a null or empty Path are skipped; the rest are located by an XPath
                // relative to the table node.
                if (cellInfo.Path != null)
                    if (cellInfo.Path.Length > 0)
                    {
                        XmlNode nodeExport = xmlExportTableNode.SelectSingleNode(cellInfo.Path);
                        if (nodeExport != null)
                        {
                            string controlType = cellInfo.Controltype;
                            string defaultValue = cellInfo.DefaultValue;

                            // This is a substring test on the comma-joined list, so any listed
                            // menu code matches. The SheetInfos lookups index by sheetIndex
                            // directly.
                            if ("I7,I4,C7,I8,C8".Contains(WinSettings.MenuID)
                                || (WinSettings.ToKhaiInfo.SheetInfos[sheetIndex] != null
                                    && (WinSettings.ToKhaiInfo.SheetInfos[sheetIndex].SheetName == "01-KHBS"
                                        || WinSettings.ToKhaiInfo.SheetInfos[sheetIndex].SheetName == "01-1/KHBS")))
                            {
                                string controlTypeTemp = GetControlTypeFromSView_01_1_KHBS(sView,
                                    cellInfo.CellTemplate.RowIndex, cellInfo.CellTemplate.ColIndex,
                                    ref defaultValue);
                                // The live cell's type overrides the configured one only when
                                // GetControlTypeFromSView_01_1_KHBS recognises it; defaultValue is
                                // passed by ref and may be replaced even then.
                                if (!String.IsNullOrEmpty(controlTypeTemp)) controlType = controlTypeTemp;
                            }

                            string value = GeneralFunctions.GetValueExportXML(
                                sView,
                                controlType,
                                cellInfo.CellTemplate.RowIndex,
                                cellInfo.CellTemplate.ColIndex,
                                defaultValue,
                                WinSettings.ToKhaiInfo.SheetInfos[sheetIndex].SheetName).Trim();
                            // For control type 26, a trimmed value of exactly 13 characters is
                            // split after the tenth character; for example, "0123456789001"
                            // becomes "0123456789-001".
                            if (controlType == "26")
                            {
                                if (value.Trim().Length == 13)
                                {
                                    value = value.Substring(0, 10) + "-" + value.Substring(10, 3);
                                }
                            }
                            // An empty value leaves whatever text the template node already holds.
                            if (!String.IsNullOrEmpty(value)) nodeExport.InnerText = value;
                            // InnerXml is empty only when the node has neither text nor child
                            // elements after the write.
                            if (String.IsNullOrEmpty(nodeExport.InnerXml.Trim()))
                            {
                                if (controlType == "14"
                                    || controlType == "26"
                                    || controlType == "33")
                                {
                                    // For control types 14, 26 and 33, an empty node is marked
                                    // xsi:nil="true" in the XML Schema instance namespace;
                                    // SetNamedItem replaces any existing attribute with that name.
                                    XmlNode newAttribNode = nodeExport.OwnerDocument.CreateNode(XmlNodeType.Attribute, "xsi:nil", "http://www.w3.org/2001/XMLSchema-instance");
                                    newAttribNode.Value = "true";
                                    nodeExport.Attributes.SetNamedItem(newAttribNode);
                                }
                            }
                        }

                    }
            }
        }
    }
}
