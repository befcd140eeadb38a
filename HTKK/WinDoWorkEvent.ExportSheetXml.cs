/*
 * Builds the XML export for a declaration from two sources: the static common-info object in
 * WinSettings.TTinChung and the cell values of a FarPoint SheetView. WinDoWorkGetExportSheetXML
 * chooses and loads a template file, then writes each static cell into the node its XPath names.
 * For each table whose TableID is "1", it hands off to ExportDataTableToTableNode, which clones a
 * row template once per exported row and splices the clones into the document. The header helpers
 * fill fixed common-info nodes: one for the supplementary-declaration layout, one by property-name
 * reflection, one for the TKhai/DLTKhai/TTChung layout. All of them read the shared WinSettings
 * state, and their exceptions go to HTKKFile.Log instead of reaching the caller.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using System.IO;
using System.Reflection;
using System.Xml.Xsl;
using System.Xml.Linq;
using System.Xml.XPath;
using TAX.HTKK.ComputeHash;
using TAX.HTKK.Business;
using TAX.HTKK.Utilities.Core;
using TAX.HTKK.Utilities.Entity;
using FarPoint.Win.Spread;

namespace HTKK
{
    public partial class WinDoWorkEvent
    {
        #region "Export XML"
        /// <summary>
        /// Finds the Header under a PL01_1_KHBS root, falling back to a PL01_KHBS root, and fills
        /// it from WinSettings.TTinChung. It returns null when neither root exists. On any
        /// exception it logs and returns the header as far as it had been filled, so a caller
        /// cannot tell a partial result from a complete one.
        /// </summary>
        public static XmlNode xmlExportTTinChungKHBS(XmlDocument xmlExportContent)
        {
            XmlNode xChildNode = null;
            try
            {
                xChildNode = xmlExportContent.SelectSingleNode("PL01_1_KHBS/Header");
                if (xChildNode == null)
                    xChildNode = xmlExportContent.SelectSingleNode("PL01_KHBS/Header");
                if (xChildNode == null)
                    return xChildNode;
                // Each child lookup assumes the template contains that element; a missing one
                // throws NullReferenceException, which the catch logs, leaving every later field
                // unwritten. Escape turns &, < and > into entities so that assigning InnerXml does
                // not parse user text as markup.
                xChildNode.SelectSingleNode("maTKhai").InnerXml = System.Security.SecurityElement.Escape(WinSettings.TTinChung.maTKhai);
                xChildNode.SelectSingleNode("tenTKhai").InnerXml = System.Security.SecurityElement.Escape(WinSettings.TTinChung.tenTKhai);
                xChildNode.SelectSingleNode("KyKKhaiThue/kieuKy").InnerXml = System.Security.SecurityElement.Escape(WinSettings.TTinChung.kieuKy);
                xChildNode.SelectSingleNode("KyKKhaiThue/kyKKhai").InnerXml = System.Security.SecurityElement.Escape(WinSettings.TTinChung.kyKKhai);
                xChildNode.SelectSingleNode("KyKKhaiThue/kyKKhaiTuThang").InnerXml = System.Security.SecurityElement.Escape(WinSettings.TTinChung.kyKKhaiTuThang);
                xChildNode.SelectSingleNode("KyKKhaiThue/kyKKhaiDenThang").InnerXml = System.Security.SecurityElement.Escape(WinSettings.TTinChung.kyKKhaiDenThang);
                xChildNode.SelectSingleNode("soLan").InnerXml = System.Security.SecurityElement.Escape(WinSettings.TTinChung.soLan);
                DateTime kyKeKhaiTuNgay = GeneralFunctions.GetNgayDauKyKeKhai(WinSettings.TTinChung, WinSettings.TTPeriodInfo);
                // An explicit kyKKhaiTuNgay from the common info wins; only when it is null or
                // empty is the computed period start used, formatted day/month/four-digit year.
                string strKyKeKhaiTuNgay = !string.IsNullOrEmpty(WinSettings.TTinChung.kyKKhaiTuNgay) ? System.Security.SecurityElement.Escape(WinSettings.TTinChung.kyKKhaiTuNgay) : System.Security.SecurityElement.Escape(kyKeKhaiTuNgay.ToString("dd/MM/yyyy"));
                xChildNode.SelectSingleNode("KyKKhaiThue/kyKKhaiTuNgay").InnerXml = strKyKeKhaiTuNgay;
                //Ngay den ky
                DateTime kyKeKhaiDenNgay = GeneralFunctions.GetNgayCuoiKyKeKhai(WinSettings.TTinChung, WinSettings.TTPeriodInfo);
                string strKyKeKhaiDenNgay = !string.IsNullOrEmpty(WinSettings.TTinChung.kyKKhaiDenNgay) ? System.Security.SecurityElement.Escape(WinSettings.TTinChung.kyKKhaiDenNgay) : System.Security.SecurityElement.Escape(kyKeKhaiDenNgay.ToString("dd/MM/yyyy"));
                xChildNode.SelectSingleNode("KyKKhaiThue/kyKKhaiDenNgay").InnerXml = strKyKeKhaiDenNgay;
                // The length test runs on the trimmed tax code, and a 13-character code is split
                // as ten characters, a hyphen and the last three: "0101234567001" becomes
                // "0101234567-001". Codes of any other length are written unchanged.
                if (WinSettings.TTinChung.mst.Trim().Length == 13)
                {
                    xChildNode.SelectSingleNode("mst").InnerXml = System.Security.SecurityElement.Escape((WinSettings.TTinChung.mst.Substring(0, 10) + "-" + WinSettings.TTinChung.mst.Substring(10, 3)));
                }
                else
                {
                    xChildNode.SelectSingleNode("mst").InnerXml = System.Security.SecurityElement.Escape(WinSettings.TTinChung.mst);
                }
                xChildNode.SelectSingleNode("tenNNT").InnerXml = System.Security.SecurityElement.Escape(WinSettings.TTinChung.tenNNT);
                if (WinSettings.TTinChung.mstDLyThue.Trim().Length == 13)
                {
                    xChildNode.SelectSingleNode("mstDLyThue").InnerXml = System.Security.SecurityElement.Escape((WinSettings.TTinChung.mstDLyThue.Substring(0, 10) + "-" + WinSettings.TTinChung.mstDLyThue.Substring(10, 3)));
                }
                else
                {
                    xChildNode.SelectSingleNode("mstDLyThue").InnerXml = System.Security.SecurityElement.Escape(WinSettings.TTinChung.mstDLyThue);
                }
                xChildNode.SelectSingleNode("tenDLyThue").InnerXml = System.Security.SecurityElement.Escape(WinSettings.TTinChung.tenDLyThue);
                xChildNode.SelectSingleNode("soHDongDLyThue").InnerXml = System.Security.SecurityElement.Escape(WinSettings.TTinChung.soHDongDLyThue);
                // The contract-signing date is stored as dd/MM/yyyy and converted to the XML date
                // form yyyy-MM-dd, so day 5 of month 3 ends as "-03-05" after the year. Text in
                // any other format makes ParseExact throw, and the catch stops the remaining
                // steps.
                xChildNode.SelectSingleNode("ngayKyHDDLyThue").InnerXml = string.IsNullOrEmpty(WinSettings.TTinChung.ngayKyHDDLyThue) ? "" : DateTime.ParseExact(WinSettings.TTinChung.ngayKyHDDLyThue, "dd/MM/yyyy", System.Globalization.CultureInfo.CurrentCulture).ToString("yyyy-MM-dd"); //Convert so xml
                //DVT
                XmlNode nMapMCT01 = WinFnProcess.GetMCT01("MapMCT.xml", WinSettings.ToKhaiInfo.MenuID);
                // The mapping entry for the current MenuID may name, through LoaiTienPath, the
                // static cell that holds the currency. Without that attribute the currency nodes
                // next to Header are set to VND, but only when ma_DonViTien exists.
                string strLoaiTien = nMapMCT01.Attributes["LoaiTienPath"] != null ? nMapMCT01.Attributes["LoaiTienPath"].Value.Trim() : "";
                if (string.IsNullOrEmpty(strLoaiTien))
                {
                    if (xChildNode.ParentNode != null && xChildNode.ParentNode.SelectSingleNode("ma_DonViTien") != null)
                    {
                        xChildNode.ParentNode.SelectSingleNode("ma_DonViTien").InnerXml = "VND";
                        xChildNode.ParentNode.SelectSingleNode("ten_DonViTien").InnerXml = "Đồng Việt Nam";
                    }
                }
                else
                {
                    // Only the first sheet's static cells are searched, and the first cell whose
                    // Path equals LoaiTienPath decides the currency. "USD" gives USD, and any
                    // other value, empty included, gives VND. If no cell matches, the template's
                    // currency text stays as it was.
                    foreach (HTKKCMCCellInfo cell in WinSettings.ToKhaiInfo.SheetInfos[0].StaticCells)
                    {
                        if (cell != null && cell.Path == strLoaiTien)
                        {
                            xChildNode.ParentNode.SelectSingleNode("ma_DonViTien").InnerXml = cell.Value == "USD" ? "USD" : "VND";
                            xChildNode.ParentNode.SelectSingleNode("ten_DonViTien").InnerXml = cell.Value == "USD" ? "Đô la Mỹ" : "Đồng Việt Nam";
                            break;
                        }
                    }
                }
                // Xu ly them thuoc tinh null
                XmlNode node = xChildNode.SelectSingleNode("mstDLyThue");
                // An empty agent tax code is marked xsi:nil="true" so that an empty element still
                // validates as nil against the schema. The attribute node is created either way
                // but attached only when the text is empty.
                XmlNode att = node.OwnerDocument.CreateNode(XmlNodeType.Attribute, "xsi:nil", "http://www.w3.org/2001/XMLSchema-instance");
                att.Value = "true";
                if (node.InnerText == "")
                {
                    node.Attributes.SetNamedItem(att);
                }
                // The agent contract date gets the same nil treatment. An empty ngayKyHDDLyThue
                // was written as "" above, so it always reaches this branch.
                node = xChildNode.SelectSingleNode("ngayKyHDDLyThue");
                att = node.OwnerDocument.CreateNode(XmlNodeType.Attribute, "xsi:nil", "http://www.w3.org/2001/XMLSchema-instance");
                att.Value = "true";
                if (node.InnerText == "")
                {
                    node.Attributes.SetNamedItem(att);
                }
                // These overrides run last so that they replace the kieuKy written at the start:
                // for menu G7 the value "D_D" becomes "D", and for menus C9 and D6 it becomes "Y".
                if (WinSettings.MenuID == "G7" && WinSettings.TTinChung.kieuKy == "D_D")
                {
                    xChildNode.SelectSingleNode("KyKKhaiThue/kieuKy").InnerXml = "D";
                }
                if ((WinSettings.MenuID == "C9" || WinSettings.MenuID == "D6") && WinSettings.TTinChung.kieuKy == "D_D")
                {
                    xChildNode.SelectSingleNode("KyKKhaiThue/kieuKy").InnerXml = "Y";
                }
                return xChildNode;
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
                return xChildNode;
            }
        }

        /// <summary>
        /// Fills the common-info block of the TKhai/DLTKhai/TTChung layout and then reformats some
        /// of its values in place. If TTChung is absent, the helper logs its own failure and the
        /// first lookup below throws, which this catch logs too.
        /// </summary>
        public static void xmlExportTTinChungHDDT(XmlDocument xmlExportContent)
        {
            try
            {
                XmlNode xChildNode = xmlExportContent.SelectSingleNode("TKhai/DLTKhai/TTChung");
                xmlExportTTinChungProcessNodeHDDT(xChildNode);
                #region Convert ky den ngay
                // NLap arrives as year-month-day joined by '-' and is rewritten as day/month/year.
                // Parts ["y","M","d"] become "d/M/y". Values shorter than 8 characters, or not
                // splitting into exactly three parts, are left as they are.
                XmlNode node = xChildNode.SelectSingleNode("NLap");
                if (node != null)
                {
                    string value = node.InnerText;
                    if (value.Length >= 8)
                    {
                        string[] parts = value.Split('-');
                        if (parts.Length == 3)
                        {
                            node.InnerText = parts[2] + "/" + parts[1] + "/" + parts[0];
                        }
                    }
                }

                node = xChildNode.SelectSingleNode("MST");
                if (node != null)
                {
                    // The helper above wrote the raw tax code, so the 10+3 hyphen split is applied
                    // here on the node's current text rather than on the setting.
                    if (node.InnerXml.Trim().Length == 13)
                    {
                        node.InnerXml = node.InnerXml.Substring(0, 10) + "-" + node.InnerXml.Substring(10, 3);
                    }
                }

                node = xChildNode.SelectSingleNode("MSTDLThue");
                if (node != null)
                {
                    if (node.InnerXml.Trim().Length == 13)
                    {
                        node.InnerXml = node.InnerXml.Substring(0, 10) + "-" + node.InnerXml.Substring(10, 3);
                    }
                }
                #endregion
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>
        /// Walks the tree recursively. When an element's name equals a public property name of
        /// HTKKCMCTTinChungInfo, it writes that property's value from WinSettings.TTinChung and
        /// does not descend further. Elements that match no property have their children visited
        /// instead. Text nodes are named "#text", so they never match and have no children to
        /// visit.
        /// </summary>
        public static void xmlExportTTinChungProcessNode(XmlNode xChildNode)
        {
            try
            {
                Boolean found = false;
                string strPropertyValue = "";

                foreach (PropertyInfo property in typeof(HTKKCMCTTinChungInfo).GetProperties())
                {
                    if (xChildNode.Name == property.Name)
                    {
                        // For menu 39 the period date nodes leave the loop without setting found,
                        // so the template text stays and only the node's children are visited
                        // next.
                        if ((xChildNode.Name == "kyKKhaiTuNgay" || xChildNode.Name == "kyKKhaiDenNgay") && WinSettings.MenuID == "39")
                        {
                            break;
                        }
                        // For menus 91 and 10 these two nodes skip their matching property.
                        // Because property names are unique, no later property matches either, so
                        // found stays false and the node keeps its template content.
                        if ((xChildNode.Name == "tenNVienDLyThue" || xChildNode.Name == "cchiHNghe") && (WinSettings.MenuID == "91" || WinSettings.MenuID == "10"))
                        {
                            continue;
                        }
                        // The && binds tighter than ||. For menu 07 only nodes whose current
                        // content is empty per isNullString are overwritten; for every other menu
                        // the matched node is always overwritten.
                        if (HTKKFormater.isNullString(xChildNode.InnerXml) && WinSettings.MenuID == "07" || WinSettings.MenuID != "07")
                        {
                            strPropertyValue = property.GetValue(WinSettings.TTinChung, null).ToString();
                            if (!System.Security.SecurityElement.IsValidText(strPropertyValue))
                            {
                                strPropertyValue = System.Security.SecurityElement.Escape(strPropertyValue);
                            }
                            // The escaped text of the property's ToString is what gets written. A
                            // null property value throws here, and the catch ends processing of
                            // this node.
                            xChildNode.InnerXml = System.Security.SecurityElement.Escape(property.GetValue(WinSettings.TTinChung, null).ToString());
                        }
                        found = true;
                        break;
                    }
                }
                // Recursion into children happens only for unmatched nodes. A matched element is
                // therefore treated as a leaf even if the template gave it children.
                if (!found)
                {
                    foreach (XmlNode node in xChildNode.ChildNodes)
                        xmlExportTTinChungProcessNode(node);
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
                return;
            }
        }

        /// <summary>
        /// Looks only at the direct children of the given node and maps a fixed set of element
        /// names onto common-info values. Children with other names are untouched, and DVTTe is
        /// always set to "VND". A null node throws on ChildNodes, and the exception is logged.
        /// </summary>
        public static void xmlExportTTinChungProcessNodeHDDT(XmlNode xChildNode)
        {
            try
            {
                foreach (XmlNode node in xChildNode.ChildNodes)
                {
                    if (node.Name == "PBan")
                        node.InnerXml = System.Security.SecurityElement.Escape(WinSettings.TTinChung.pbanTKhaiXML);
                    if (node.Name == "MSo")
                        node.InnerXml = System.Security.SecurityElement.Escape(WinSettings.TTinChung.moTaBMau);
                    if (node.Name == "Ten")
                        node.InnerXml = System.Security.SecurityElement.Escape(WinSettings.TTinChung.tenTKhai);
                    if (node.Name == "LKTThue")
                        node.InnerXml = System.Security.SecurityElement.Escape(WinSettings.TTinChung.kieuKy);
                    if (node.Name == "KTThue")
                        node.InnerXml = System.Security.SecurityElement.Escape(WinSettings.TTinChung.kyKKhai);
                    if (node.Name == "TNNT")
                        node.InnerXml = System.Security.SecurityElement.Escape(WinSettings.TTinChung.tenNNT);
                    if (node.Name == "MST")
                        node.InnerXml = System.Security.SecurityElement.Escape(WinSettings.TTinChung.mst);
                    if (node.Name == "TDLThue")
                        node.InnerXml = System.Security.SecurityElement.Escape(WinSettings.TTinChung.tenDLyThue);
                    if (node.Name == "MSTDLThue")
                        node.InnerXml = System.Security.SecurityElement.Escape(WinSettings.TTinChung.mstDLyThue);
                    if (node.Name == "DVTTe")
                        node.InnerXml = System.Security.SecurityElement.Escape("VND");
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>
        /// Loads the template for one sheet and fills it from the view, returning the document. On
        /// any exception it logs and returns null, so callers must check for null rather than
        /// catch.
        /// </summary>
        public static XmlDocument WinDoWorkGetExportSheetXML(SheetView sView, HTKKCMCSheetInfo sInfo)
        {
            XmlDocument docSheetExport = new XmlDocument();
            try
            {
                string filePath = WinSettings.ToKhaiInfo.InterfaceTemplateXml;
                // Template selection goes in this order. A KHBS sheet with a non-empty KieuKHBS
                // picks its file by MaFile. The sheet IDs 01-KHBS and 01-1-KHBS pick the TT80
                // files. Every other sheet uses DataFile plus "_xml_" plus VersionXML with the
                // dots removed: DataFile "X" and version "2.0.1" give "X_xml_201.xml".
                // InterfaceTemplateXml is concatenated directly, so it must already end with a
                // path separator.
                if (sInfo.SheetName.Equals("KHBS") && !WinSettings.ToKhaiInfo.KieuKHBS.Equals(""))
                {
                    filePath = GetFileNameKHBSTheoThongTu(filePath);
                }
                else
                    if (sInfo.SheetID.Equals("01-KHBS"))
                    {
                        // The menu test is a substring search in the comma-joined list, so "I7"
                        // matches. Menus in the list get the DVT variant of the template.
                        if ("I7,I4,C7,I8,C8".Contains(WinSettings.MenuID))
                            filePath = WinSettings.ToKhaiInfo.InterfaceTemplateXml + "KHBS_01_TT80_DVT_xml.xml";
                        else
                            filePath = WinSettings.ToKhaiInfo.InterfaceTemplateXml + "KHBS_01_TT80_xml.xml";
                    }
                    else
                        if (sInfo.SheetID.Equals("01-1-KHBS"))
                        {
                            if ("I7,I4,C7,I8,C8".Contains(WinSettings.MenuID))
                                filePath = WinSettings.ToKhaiInfo.InterfaceTemplateXml + "KHBS_01_1_TT80_DVT_xml.xml";
                            else
                                filePath = WinSettings.ToKhaiInfo.InterfaceTemplateXml + "KHBS_01_1_TT80_xml.xml";
                        }
                        else
                        {
                            filePath = String.Format("{0}_xml_{1}.xml", WinSettings.ToKhaiInfo.InterfaceTemplateXml + sInfo.DataFile, WinSettings.ToKhaiInfo.VersionXML.Replace(".", ""));
                        }
                docSheetExport.Load(filePath);

                int i = 0;
                // A static cell is written only when it has a non-empty Path, has a CellTemplate,
                // and its XPath resolves in the loaded template. Any other cell is silently
                // skipped.
                for (; i < sInfo.StaticCells.Count; i++)
                {
                    if (sInfo.StaticCells[i].Path != null)
                    {
                        if (sInfo.StaticCells[i].Path.Length > 0)
                        {
                            if (sInfo.StaticCells[i].CellTemplate != null)
                            {
                                XmlNode xChildNode = docSheetExport.SelectSingleNode(sInfo.StaticCells[i].Path);
                                if (xChildNode != null)
                                {
                                    // For control type 16 in menus 78, A1 and A3, the default is
                                    // set to "0,00" on the shared cell info object itself, so the
                                    // change outlives this call.
                                    if (sInfo.StaticCells[i].Controltype == "16" && (WinSettings.MenuID == "78" || WinSettings.MenuID == "A1" || WinSettings.MenuID == "A3"))//Tien thue met quy = null
                                        sInfo.StaticCells[i].DefaultValue = "0,00";
                                    string ControlType = sInfo.StaticCells[i].Controltype;
                                    string strDefaultValue = sInfo.StaticCells[i].DefaultValue;
                                    // For the listed menus and the two KHBS sheet names, the
                                    // control type and default may be replaced from the view's own
                                    // cell. A non-empty returned type overrides the configured
                                    // one, and strDefaultValue is passed by ref and may change
                                    // too.
                                    if ("I7,I4,C7,I8,C8".Contains(WinSettings.MenuID) || sInfo.SheetName == "01-KHBS" || sInfo.SheetName == "01-1/KHBS")
                                    {
                                        string cellType = GetControlTypeFromSView_01_1_KHBS(sView, sInfo.StaticCells[i].CellTemplate.RowIndex, sInfo.StaticCells[i].CellTemplate.ColIndex, ref strDefaultValue);
                                        if (!string.IsNullOrEmpty(cellType))
                                            ControlType = cellType;
                                    }
                                    string value = GeneralFunctions.GetValueExportXML(sView, ControlType, sInfo.StaticCells[i].CellTemplate.RowIndex, sInfo.StaticCells[i].CellTemplate.ColIndex, strDefaultValue, sInfo.SheetName).ToString().Trim();
                                    // Control type 26 values of exactly 13 characters after
                                    // trimming get the same 10+3 hyphen split as the header tax
                                    // codes.
                                    if (ControlType == "26")
                                    {
                                        if (value.Trim().Length == 13)
                                        {
                                            value = value.Substring(0, 10) + "-" + value.Substring(10, 3);
                                        }
                                    }
                                    // An empty value leaves the template's own text in the node
                                    // rather than clearing it.
                                    if (!string.IsNullOrEmpty(value))
                                        xChildNode.InnerText = value;
                                    // Control type 2 is normalised to an XML boolean. Menus 63,
                                    // L1, A4 and H6 accept "1" or any casing of "true" as true.
                                    // Menu 78 accepts only "1", because bool.ToString gives "True"
                                    // and is then lowered.
                                    if (ControlType == "2")
                                    {
                                        if (WinSettings.MenuID == "63" || WinSettings.MenuID == "L1" || WinSettings.MenuID == "A4" || WinSettings.MenuID == "H6")//nang luc NNT
                                            xChildNode.InnerXml = (xChildNode.InnerXml == "1" || xChildNode.InnerXml.ToLower() == "true") ? "true" : "false";
                                        if (WinSettings.MenuID == "78")
                                            xChildNode.InnerXml = xChildNode.InnerXml.Equals("1").ToString().ToLower();
                                    }
                                    //Xu ly them thuoc tinh null
                                    if (string.IsNullOrEmpty(xChildNode.InnerXml))
                                    {
                                        if (ControlType == "14" || ControlType == "26" || ControlType == "33")
                                        {
                                            XmlNode att = xChildNode.OwnerDocument.CreateNode(XmlNodeType.Attribute, "xsi:nil", "http://www.w3.org/2001/XMLSchema-instance");
                                            att.Value = "true";
                                            xChildNode.Attributes.SetNamedItem(att);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                // Only tables with TableID "1" are processed as roots. Every other table that
                // shares the root's TableName but has a different ID is inserted after it through
                // InsertExportTableNode. Tables whose name matches no "1" table are not exported
                // here.
                if (sInfo.Tables != null && sInfo.Tables.Count > 0)
                {
                    for (i = 0; i < sInfo.Tables.Count; i++)
                    {
                        String tableID = sInfo.Tables[i].TableID;
                        String TableName = sInfo.Tables[i].TableName;
                        HTKKCMCTableInfo wTableInfo = sInfo.Tables[i];
                        //Han XL nhung to khai phat sinh
                        if (tableID == "1")
                        {
                            // The clone is taken before the row data is written, so each inserted
                            // sibling table starts from the blank template and not from the filled
                            // root. A TablePath that does not resolve makes Clone throw, and the
                            // whole export returns null.
                            XmlNode subTable = docSheetExport.SelectSingleNode(wTableInfo.TablePath);
                            // Fist clone subtable
                            XmlNode cloneSubTable = subTable.Clone();
                            //Count table data
                            ExportDataTableToTableNode(sView, subTable, wTableInfo, wTableInfo, sInfo.SheetIndex);
                            #region Add member
                            // The root table instance is tagged "ID_1" through whichever of the id
                            // and ID attributes the template carries.
                            if (subTable.Attributes["id"] != null)
                                subTable.Attributes["id"].Value = "ID_" + tableID;
                            if (subTable.Attributes["ID"] != null)
                                subTable.Attributes["ID"].Value = "ID_" + tableID;
                            for (int j = 0; j < sInfo.Tables.Count; j++)
                                if (TableName == sInfo.Tables[j].TableName & tableID != sInfo.Tables[j].TableID)
                                {
                                    // The path is resolved again for each sibling, and the root
                                    // table info is passed along so that the insert can refer back
                                    // to the first instance.
                                    InsertExportTableNode(sView, docSheetExport.SelectSingleNode(wTableInfo.TablePath), cloneSubTable, sInfo.Tables[j], wTableInfo, sInfo.SheetIndex);
                                }
                            #endregion
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
                docSheetExport = null;
            }
            return docSheetExport;
        }

        /// <summary>
        /// Appends a supplementary-declaration template file name to the given folder path, chosen
        /// by MaFile. 01_GTGT has its own file, the listed codes share the TT156 file, and any
        /// other code, unknown ones included, falls to the QT TT156 file.
        /// </summary>
        private static string GetFileNameKHBSTheoThongTu(string xmlFilePath)
        {
            switch (WinSettings.ToKhaiInfo.MaFile)
            {
                case "01_GTGT":
                    {
                        xmlFilePath += "KHBS_01_GTGT_xml.xml";
                        break;
                    }
                case "02_GTGT":
                case "03_GTGT":
                case "04_GTGT":
                case "05_GTGT":
                case "01A_TNDN":
                case "01B_TNDN":
                case "02_TNDN":
                case "01_NTNN":
                case "03_NTNN":
                case "01_TAIN":
                case "01_TTDB":
                case "01_TTDB_TT195":
                case "01_BVMT":
                case "01_TBVMT":
                case "01_TD_GTGT":
                case "01A_TNDN_DK":
                case "01B_TNDN_DK":
                case "01_TAIN_DK":
                case "02_TAIN_DK":
                case "03_TD_TAIN":
                case "01_BCTL_DK":
                case "01_PHLP":
                case "04_TNDN":
                case "01_MBAI":
                case "03_TNDN_DK":
                case "02_TNDN_DK":
                case "01_TNDN_DK":
                case "01_QT_LNCL":
                case "01_CTLNDC":
                case "01_AC":
                    xmlFilePath += "KHBS_TT156_xml.xml";
                    break;
                default:
                    xmlFilePath += "KHBS_QT_TT156_xml.xml";
                    break;
            }
            return xmlFilePath;
        }

        /// <summary>
        /// Fills one table node. First the header and footer static cells are written, then one
        /// clone of the row template is made per exported row, and finally the clones are spliced
        /// into the row container and the template row is removed. The early exit tests
        /// rootTableInfo's row count, while the loop below runs over tableInfo's rows.
        /// </summary>
        public static void ExportDataTableToTableNode(SheetView sView, XmlNode xmlTableNode, HTKKCMCTableInfo tableInfo, HTKKCMCTableInfo rootTableInfo, int sheetIndex = -1)
        {
            try
            {
                #region export header & footer data
                ExportDataStaticTableToXMLNode(sView, xmlTableNode, tableInfo.Header, sheetIndex);
                ExportDataStaticTableToXMLNode(sView, xmlTableNode, tableInfo.Footer, sheetIndex);
                #endregion
                #region export rowdata data
                if (rootTableInfo.RowsValues.Count <= 0)
                    return;
                List<XmlNode> lstForceExportNode = new List<XmlNode>();
                XmlNode detailParentNode = null;
                XmlNode cloneContentNodeTemplate = null;
                // Without a RowPath the whole table node is the row template and its parent holds
                // the rows. With one, the node at RowPath inside the table is the template and its
                // parent is the container. A RowPath that does not resolve throws on ParentNode.
                if (tableInfo.RowsInfo.RowPath == null || tableInfo.RowsInfo.RowPath.Length <= 0)
                {
                    detailParentNode = xmlTableNode.ParentNode;
                    cloneContentNodeTemplate = xmlTableNode.Clone();
                }
                else
                {
                    detailParentNode = xmlTableNode.SelectSingleNode(tableInfo.RowsInfo.RowPath).ParentNode;
                    cloneContentNodeTemplate = xmlTableNode.SelectSingleNode(tableInfo.RowsInfo.RowPath);
                }
                // Each row's text is compared with the default row text. A row equal to the
                // default is skipped unless it is row 0, so at least one row is always produced.
                // With five rows where only rows 2 and 4 differ, rows 0, 2 and 4 are exported.
                string defaulDataRowString = tableInfo.GetRowDataDefault();
                bool forceXmlDetail = false;
                //Create string builder
                StringBuilder strBuilder = new StringBuilder();
                //Clone content template
                XmlNode cloneContentNode = cloneContentNodeTemplate.Clone();
                for (int i = 0; i < tableInfo.RowsValues.Count; i++)
                {
                    if (defaulDataRowString != tableInfo.GetRowData(sView, i) || i == 0)
                    {
                        // For menu 33, when the second sheet's first table holds more than 200000
                        // rows, the same clone is reused and overwritten for every row and never
                        // added to the splice list. Such rows reach only the text kept in
                        // strBuilder.
                        if (WinSettings.MenuID == "33" && WinSettings.ToKhaiInfo.SheetInfos.Count > 1 && WinSettings.ToKhaiInfo.SheetInfos[1] != null && WinSettings.ToKhaiInfo.SheetInfos[1].Tables[0].RowsValues.Count > 200000)
                        {
                            forceXmlDetail = true;
                        }
                        else
                        {
                            cloneContentNode = cloneContentNodeTemplate.Clone();
                        }
                        // A template row with minOccurs="0" is optional. It is kept only when at
                        // least one cell holds something other than its default, which allNodeNull
                        // tracks.
                        string minOccursAttribute = cloneContentNode.Attributes["minOccurs"] == null ? "" : cloneContentNode.Attributes["minOccurs"].Value;
                        bool allNodeNull = true;
                        for (int j = 0; j < tableInfo.RowsInfo.Cells.Count; j++)
                        {
                            if (tableInfo.RowsInfo.Cells[j].Path != null)
                                if (tableInfo.RowsInfo.Cells[j].Path.Length > 0)
                                {
                                    XmlNode rowNode = cloneContentNode.SelectSingleNode(tableInfo.RowsInfo.Cells[j].Path);
                                    if (rowNode != null)
                                    {
                                        string nillable = rowNode.Attributes["nillable"] == null ? "" : rowNode.Attributes["nillable"].Value;
                                        string ControlType = tableInfo.RowsInfo.Cells[j].Controltype;
                                        string strDefaultValue = tableInfo.RowsInfo.Cells[j].DefaultValue;
                                        object cellValue = sView.Cells[tableInfo.Location.DataLocationTemplateRowStart + i - 1, tableInfo.RowsInfo.Cells[j].CellTemplate.ColIndex - 1].Value;
                                        if ("I7,I4,C7,I8,C8".Contains(WinSettings.MenuID) || (WinSettings.ToKhaiInfo.SheetInfos[sheetIndex] != null && WinSettings.ToKhaiInfo.SheetInfos[sheetIndex].SheetName == "01-KHBS") || (WinSettings.ToKhaiInfo.SheetInfos[sheetIndex] != null && WinSettings.ToKhaiInfo.SheetInfos[sheetIndex].SheetName == "01-1/KHBS"))
                                        {
                                            // KHBS sheets and the listed menus may take the
                                            // control type and default from the view cell at the
                                            // data start row plus i, as in the static-cell pass.
                                            string cellType = GetControlTypeFromSView_01_1_KHBS(sView, tableInfo.Location.DataLocationTemplateRowStart + i, tableInfo.RowsInfo.Cells[j].CellTemplate.ColIndex, ref strDefaultValue);
                                            if (!string.IsNullOrEmpty(cellType))
                                                ControlType = cellType;
                                        }
                                        string value = GeneralFunctions.GetValueExportXML(sView, ControlType, tableInfo.Location.DataLocationTemplateRowStart + i, tableInfo.RowsInfo.Cells[j].CellTemplate.ColIndex, strDefaultValue, WinSettings.ToKhaiInfo.SheetInfos[sheetIndex].SheetName).Trim();
                                        // Placeholder codes are turned into empty strings before
                                        // any further handling, so they go through the empty-value
                                        // path below.
                                        value = RemoveValueSpecial(tableInfo.RowsInfo.Cells[j], value);
                                        if (ControlType == "26")
                                        {
                                            if (value.Trim().Length == 13)
                                            {
                                                value = value.Substring(0, 10) + "-" + value.Substring(10, 3);
                                            }
                                        }
                                        //Xu ly them thuoc tinh null
                                        if (ConvertHelpers.ConvertToBool(nillable))
                                        {
                                            rowNode.Attributes.Remove(rowNode.Attributes["nillable"]);
                                        }

                                        // A row counts as non-empty only when some value is
                                        // non-empty and differs from that cell's default. A cell
                                        // whose value equals "0,00" when the default is "0,00"
                                        // leaves allNodeNull true.
                                        if (!string.IsNullOrEmpty(value))
                                        {
                                            if (!value.Equals(strDefaultValue))
                                                allNodeNull = false;
                                            if (strDefaultValue == "0,00" && !value.Contains("."))
                                                rowNode.InnerText = value;
                                            else
                                                rowNode.InnerText = value;
                                        }
                                        else
                                        {
                                            //Xu ly them thuoc tinh null
                                            if (ConvertHelpers.ConvertToBool(nillable))
                                            {
                                                XmlNode att = rowNode.OwnerDocument.CreateNode(XmlNodeType.Attribute, "xsi:nil", "http://www.w3.org/2001/XMLSchema-instance");
                                                att.Value = "true";
                                                rowNode.Attributes.SetNamedItem(att);
                                            }
                                            // For an empty value, control types 14, 26 and 33 keep
                                            // the template's content and are marked nil below only
                                            // if that content is empty. Every other type has its
                                            // content cleared.
                                            if (ControlType != "14" && ControlType != "26" && ControlType != "33")
                                            {
                                                rowNode.InnerXml = value;
                                            }
                                        }
                                        // For control type 2 in the listed menus, only "1" becomes
                                        // "true"; any other text, empty included, becomes "false".
                                        switch (ControlType)
                                        {
                                            case "2":
                                                if (WinSettings.MenuID == "33" || WinSettings.MenuID == "A4" || WinSettings.MenuID == "99" || WinSettings.MenuID == "H6" || WinSettings.MenuID == "B2" || WinSettings.MenuID == "M6")//nang luc NNT
                                                    rowNode.InnerXml = rowNode.InnerXml == "1" ? "true" : "false";
                                                break;
                                            default:
                                                break;
                                        }
                                        //Xu ly them thuoc tinh null
                                        if (string.IsNullOrEmpty(rowNode.InnerXml.Trim()))
                                        {
                                            if (ControlType == "14" || ControlType == "26" || ControlType == "33")
                                            {
                                                XmlNode att = rowNode.OwnerDocument.CreateNode(XmlNodeType.Attribute, "xsi:nil", "http://www.w3.org/2001/XMLSchema-instance");
                                                att.Value = "true";
                                                rowNode.Attributes.SetNamedItem(att);        }
                                        }
                                    }
                                }
                        }
                        // Row ids use the row's position among all table rows, skipped rows
                        // included, so ids can have gaps. Exporting rows 0 and 2 gives ID_1 and
                        // ID_3.
                        if (cloneContentNode.Attributes["id"] != null)
                            cloneContentNode.Attributes["id"].Value = "ID_" + (i + 1).ToString();
                        if (cloneContentNode.Attributes["ID"] != null)
                            cloneContentNode.Attributes["ID"].Value = "ID_" + (i + 1).ToString();
                        // Optional rows with data lose their minOccurs attribute and are kept;
                        // optional rows without data are dropped. Non-optional rows are always
                        // kept. Nothing is kept when forceXmlDetail is set.
                        if (!forceXmlDetail)
                            if (minOccursAttribute == "0")                                
                            {
                                if (!allNodeNull)
                                {
                                    cloneContentNode.Attributes.Remove(cloneContentNode.Attributes["minOccurs"]);
                                    lstForceExportNode.Add(cloneContentNode);
                                }
                            }
                            else
                            {
                                lstForceExportNode.Add(cloneContentNode);
                            }
                        // Every processed row, kept or not, is also recorded as text, with a line
                        // break between adjacent tags. The text is published in
                        // WinSettings.ExportingData, replacing whatever an earlier table left
                        // there.
                        strBuilder.Append(cloneContentNode.OuterXml.Replace("><", ">" + Environment.NewLine + "<") + Environment.NewLine);
                    }
                }
                WinSettings.ExportingData = strBuilder.ToString();
                int removeNodeIndex = 0;
                // removeNodeIndex ends as the index of the last container child whose name matches
                // the template. The listed menus match on RowPath, the others on the table node's
                // name. With no match it stays 0.
                if (detailParentNode != null)
                {
                    for (int xIndex = 0; xIndex < detailParentNode.ChildNodes.Count; xIndex++)
                    {
                        if (tableInfo.RowsInfo.RowPath != null && (WinSettings.MenuID == "H2" || WinSettings.MenuID == "T8" || WinSettings.MenuID == "T9" || WinSettings.MenuID == "G9" || WinSettings.MenuID == "D1" || WinSettings.MenuID == "H4" || WinSettings.MenuID == "N8"))
                        {
                            if (detailParentNode.ChildNodes[xIndex].Name == tableInfo.RowsInfo.RowPath)
                            {
                                removeNodeIndex = xIndex;
                            }
                        }
                        else
                        {
                            if (detailParentNode.ChildNodes[xIndex].Name == xmlTableNode.Name)
                            {
                                removeNodeIndex = xIndex;
                            }
                        }
                    }
                    int i = 0;
                    // Each row is inserted before whatever currently sits at removeNodeIndex, and
                    // the list is walked backwards, so the rows end up in their original order in
                    // front of the template. The template then sits at removeNodeIndex + i:
                    // template at 3 with two rows gives rows at 3 and 4 and the template at 5.
                    for (int iCloneNodeIndex = lstForceExportNode.Count - 1; iCloneNodeIndex >= 0; iCloneNodeIndex--)
                    {
                        i++;
                        detailParentNode.InsertBefore(lstForceExportNode[iCloneNodeIndex], detailParentNode.ChildNodes[removeNodeIndex]);
                    }
                    // Each branch removes one child by a computed index. For B2 it is the
                    // container's last child. For menu 03 with PL_TT03 it is the seventh child
                    // from the end. For the listed menus it is removeNodeIndex + i, the template's
                    // position after insertion. Otherwise it is child i, which is the template
                    // only when removeNodeIndex was 0.
                    if (WinSettings.MenuID == "B2")
                    {
                        detailParentNode.RemoveChild(detailParentNode.ChildNodes[detailParentNode.ChildNodes.Count - 1]);
                    }
                    else
                    {
                        if (WinSettings.MenuID == "03" && tableInfo.TableName == "PL_TT03")
                        {
                            detailParentNode.RemoveChild(detailParentNode.ChildNodes[detailParentNode.ChildNodes.Count - 7]);
                        }
                        else
                        {
                            if ((WinSettings.MenuID == "28" || WinSettings.MenuID == "38" || WinSettings.MenuID == "31" || WinSettings.MenuID == "30" || WinSettings.MenuID == "29") && tableInfo.TableName.Contains("PLuc_01_1_PL_CNKD"))
                            {
                                detailParentNode.RemoveChild(detailParentNode.ChildNodes[removeNodeIndex + i]);
                            }
                            else
                            {
                                if (WinSettings.MenuID == "M6" || WinSettings.MenuID == "H2" || WinSettings.MenuID == "T8" || WinSettings.MenuID == "T9" || WinSettings.MenuID == "I4" || WinSettings.MenuID == "I7" || WinSettings.MenuID == "D1" || WinSettings.MenuID == "G9" || WinSettings.MenuID == "N8" || WinSettings.MenuID == "B8" || WinSettings.MenuID == "H4" || WinSettings.MenuID == "C7" || WinSettings.MenuID == "C8" || WinSettings.MenuID == "E8" || WinSettings.MenuID == "I8" || "~N2~N3~N7~".IndexOf("~" + WinSettings.MenuID + "~") > -1)
                                {
                                    detailParentNode.RemoveChild(detailParentNode.ChildNodes[removeNodeIndex + i]);
                                }
                                else
                                    detailParentNode.RemoveChild(detailParentNode.ChildNodes[i]);
                            }
                        }
                    }
                }
                #endregion
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }
        /// <summary>
        /// For menus B2 and M6, certain cells holding an all-nines code of the length listed for
        /// that path are cleared to an empty string: "999" in DChokhau/ct19_ma becomes "". Every
        /// other combination returns the value unchanged.
        /// </summary>
        public static string RemoveValueSpecial(HTKKCMCTableCellInfo cell, string value)
        {
            if (WinSettings.MenuID == "B2")
            {
                if (cell.Path == "DChokhau/ct19_ma" && value == "999")
                    return "";
                if (cell.Path == "DChokhau/ct20_ma" && value == "99999")
                    return "";
                if (cell.Path == "DChokhau/ct21_ma" && value == "9999999")
                    return "";
            }
            if (WinSettings.MenuID == "M6")
            {
                if (cell.Path == "DCThuongTru/ct26_ma" && value == "999")
                    return "";
                if (cell.Path == "DCThuongTru/ct27_ma" && value == "99999")
                    return "";
                if (cell.Path == "DCThuongTru/ct28_ma" && value == "9999999")
                    return "";
                if (cell.Path == "DCHienTai/ct30_ma" && value == "999")
                    return "";
                if (cell.Path == "DCHienTai/ct31_ma" && value == "99999")
                    return "";
                if (cell.Path == "DCHienTai/ct32_ma" && value == "9999999")
                    return "";
                if (cell.Path == "ct18_ma" && value == "999")
                    return "";
                if (cell.Path == "ct19_ma" && value == "99999")
                    return "";
                if (cell.Path == "ct20_ma" && value == "9999999")
                    return "";
            }
            return value;
        }
        #endregion
    }
}
