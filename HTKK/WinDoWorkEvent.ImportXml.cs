/*
 * Imports a tax-declaration XML file into the sheet model held in WinSettings, and lets per-form
 * hooks found by reflection run around the import. WinDoWorkImportFormXml loads the file text and
 * strips namespace declarations so that plain XPath paths resolve. It then checks the file's tax
 * id, form code, period and declaration type against WinSettings, and stops with a message dialog
 * and false at the first mismatch. On success it runs StartImportXML(…, 0), fills sheet 0 from the
 * root, and runs ProcessSelectedCell then ProcessParentCell. It then drops every other sheet and
 * rebuilds one for each appendix element whose name matches a template file's root element.
 * StartImportXML, FinishImportXML and FinishImportExcel bind their reflected arguments by
 * parameter name from WinSettings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FarPoint.Win.Spread;
using System.Xml;
using TAX.HTKK.Utilities.Core;
using TAX.HTKK.Utilities.Entity;
using TAX.HTKK.Utilities.Control;

namespace HTKK
{
    public partial class WinDoWorkEvent
    {
        #region Import
        #region ImportXML

        /// <summary>
        /// Returns true only when every check passes and all data is written. It returns false
        /// after showing a message, or after logging an exception. winFpSpread is used only to
        /// resume its layout before an early return with a dialog; everything else is read from and
        /// written to the static WinSettings state.
        /// </summary>
        public static bool WinDoWorkImportFormXml(FpSpread winFpSpread, string fileName)
        {
            try
            {
                // An empty or null fileName leaves strfile as "", so LoadXml below throws on the
                // missing root element and the catch returns false.
                string strfile = (string.IsNullOrEmpty(fileName) ? "" : HTKKFile.LoadFile(fileName));
                // Removing the default and xsi namespace declarations puts the elements in no
                // namespace, so unprefixed paths such as "HSoThueDTu/HSoKhaiThue/..." match in
                // SelectSingleNode. Replace removes every occurrence; the IndexOf test only skips
                // building a new string when nothing matches.
                if (strfile.IndexOf("xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\"") != -1) { strfile = strfile.Replace("xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\"", ""); }
                if (strfile.IndexOf("xmlns=\"http://kekhaithue.gdt.gov.vn/TKhaiThue\"") != -1) { strfile = strfile.Replace("xmlns=\"http://kekhaithue.gdt.gov.vn/TKhaiThue\"", ""); }
                // Once the xsi prefix declaration is gone, any remaining xsi:nil attribute would
                // use an undeclared prefix and make LoadXml throw, so these attributes are removed
                // as well.
                if (strfile.IndexOf("xsi:nil=\"true\"") != -1) { strfile = strfile.Replace("xsi:nil=\"true\"", ""); }
                // Files for menu M4 carry two more namespace declarations, which are removed the
                // same way before parsing.
                if (WinSettings.MenuID == "M4")
                {
                    if (strfile.IndexOf("xmlns:n2=\"http://www.altova.com/samplexml/other-namespace\"") != -1) { strfile = strfile.Replace("xmlns:n2=\"http://www.altova.com/samplexml/other-namespace\"", ""); }
                    if (strfile.IndexOf("xmlns:ds=\"http://www.w3.org/2000/09/xmldsig#\"") != -1) { strfile = strfile.Replace("xmlns:ds=\"http://www.w3.org/2000/09/xmldsig#\"", ""); }
                }

                XmlDocument xmlDoc = new XmlDocument();
                // With no resolver, external resources such as DTDs referenced by the file are not
                // fetched while loading.
                xmlDoc.XmlResolver = null;
                xmlDoc.LoadXml(strfile);

                #region SO SÁNH TỜ KHAI

                // For menu 78 the file's hoatDongLienTuc flag is turned into "LT" (true) or "KL"
                // (false) and must equal the period setting. For example, a file flag of true
                // against a stored "KL" shows the message and returns false.
                if (WinSettings.MenuID == "78")
                {
                    bool tempDoanhNghiepHoatDongLienTuc = ConvertHelpers.ConvertToBool(xmlDoc.SelectSingleNode("HSoThueDTu/HSoKhaiThue/CTieuTKhaiChinh/hoatDongLienTuc").InnerText.Trim());
                    string tempSDoanhNghiepHoatDongLienTuc = "";

                    if (tempDoanhNghiepHoatDongLienTuc) tempSDoanhNghiepHoatDongLienTuc = "LT"; else tempSDoanhNghiepHoatDongLienTuc = "KL";

                    if (!WinSettings.TTPeriodInfo.DoanhNghiepHoatDongLienTuc.Equals(tempSDoanhNghiepHoatDongLienTuc))
                    {
                        // The method returns right after this message, so the grid's layout is
                        // resumed here rather than at a later point.
                        winFpSpread.ResumeLayout();

                        frmMessage frmMsg23 = new frmMessage("0278", "3", "3", "Thông báo");
                        frmMsg23.ShowDialog();
                        return false;
                    }
                }

                #endregion
                #region VALIDATE IMPORT

                // The tax id is looked up first at the NNT path. Menus B2 and M6 fall back to a
                // path one level higher, and M4 falls back to the TKhai/DLTKhai/TTChung layout,
                // which has a different root element.
                XmlNode nodeMST = xmlDoc.SelectSingleNode("HSoThueDTu/HSoKhaiThue/TTinChung/TTinTKhaiThue/NNT/mst");
                if (nodeMST == null && (WinSettings.MenuID == "B2" || WinSettings.MenuID == "M6"))
                {
                    nodeMST = xmlDoc.SelectSingleNode("HSoThueDTu/HSoKhaiThue/TTinChung/TTinTKhaiThue/mst");
                }
                //VERSION SERVER 3.3.0 NODE HÓA ĐƠN TRONG XML KHÔNG PHẢI LÀ HDon NHƯ TRƯỚC ĐÂY MÀ LÀ TKhai/DLTKhai/TTChung/MST
                //VÀ THẾ THƯ MSO LÀ TKhai/DLTKhai/TTChung/MSo  .

                if (nodeMST == null && WinSettings.MenuID == "M4")
                {
                    nodeMST = xmlDoc.SelectSingleNode("TKhai/DLTKhai/TTChung/MST");
                }

                // Hyphens are dropped before the comparison, so a file value "0101234567-001" is
                // compared as "0101234567001" against WinSettings.TTinChung.mst.
                if (nodeMST.InnerText.Trim().Replace("-", "") != WinSettings.TTinChung.mst)
                {
                    winFpSpread.ResumeLayout();
                    frmMessage frmMsg = new frmMessage("0437", "3", "3", "Thông báo");
                    frmMsg.ShowDialog();
                    return false;
                }

                // The form code uses the same fallback order as the tax id: the TKhaiThue path,
                // then the shorter path for B2 and M6, then MSo under TTChung for M4.
                XmlNode nodeMa = xmlDoc.SelectSingleNode("HSoThueDTu/HSoKhaiThue/TTinChung/TTinTKhaiThue/TKhaiThue/maTKhai");
                if (nodeMa == null && (WinSettings.MenuID == "B2" || WinSettings.MenuID == "M6"))
                    nodeMa = xmlDoc.SelectSingleNode("HSoThueDTu/HSoKhaiThue/TTinChung/TTinTKhaiThue/maTKhai");

                if (nodeMa == null && WinSettings.MenuID == "M4")
                {
                    nodeMa = xmlDoc.SelectSingleNode("TKhai/DLTKhai/TTChung/MSo");
                }

                // The expected form code depends on the menu. Menu 68 with a quarterly period
                // ("Q") requires "102", M4 requires one fixed code, and every other menu must
                // match WinSettings.TTinChung.maTKhai.
                if (WinSettings.MenuID == "68" && WinSettings.TTPeriodInfo.KieuKy == "Q")
                {
                    if (nodeMa.InnerText.Trim() != "102")
                    {
                        winFpSpread.ResumeLayout();
                        frmMessage frmMsg1 = new frmMessage("0350", "3", "3", "Thông báo");
                        frmMsg1.ShowDialog();
                        return false;
                    }
                }
                else if (WinSettings.MenuID == "M4")
                {
                    if (nodeMa.InnerText.Trim() != "03/DL-HĐĐT")
                    {
                        winFpSpread.ResumeLayout();
                        frmMessage frmMsg1 = new frmMessage("0539", "3", "3", "Thông báo");
                        frmMsg1.ShowDialog();
                        return false;
                    }
                }
                else
                {
                    if (nodeMa.InnerText.Trim() != WinSettings.TTinChung.maTKhai)
                    {
                        winFpSpread.ResumeLayout();
                        frmMessage frmMsg1 = new frmMessage("0350", "3", "3", "Thông báo");
                        frmMsg1.ShowDialog();
                        return false;
                    }
                }
                // Period and declaration-type checks are skipped when MenuID is found anywhere in
                // this semicolon-joined string. The next line also skips them for B2, M4 and M6.
                if ("66;67;09;10;60;61;G2;".IndexOf(WinSettings.MenuID) == -1)
                {
                    if (WinSettings.MenuID != "B2" && WinSettings.MenuID != "M4" && WinSettings.MenuID != "M6")
                    {
                        // These period fields are read unconditionally, so each of the seven nodes
                        // must exist in the file for the remaining menus.
                        string strkieuKy = xmlDoc.SelectSingleNode("HSoThueDTu/HSoKhaiThue/TTinChung/TTinTKhaiThue/TKhaiThue/KyKKhaiThue/kieuKy").InnerText.Trim();
                        string strKyTinh = xmlDoc.SelectSingleNode("HSoThueDTu/HSoKhaiThue/TTinChung/TTinTKhaiThue/TKhaiThue/KyKKhaiThue/kyKKhai").InnerText.Trim();

                        string strNgayBatDau = xmlDoc.SelectSingleNode("HSoThueDTu/HSoKhaiThue/TTinChung/TTinTKhaiThue/TKhaiThue/KyKKhaiThue/kyKKhaiTuNgay").InnerText.Trim();
                        string strNgayKetThuc = xmlDoc.SelectSingleNode("HSoThueDTu/HSoKhaiThue/TTinChung/TTinTKhaiThue/TKhaiThue/KyKKhaiThue/kyKKhaiDenNgay").InnerText.Trim();

                        string strThangBatDau = xmlDoc.SelectSingleNode("HSoThueDTu/HSoKhaiThue/TTinChung/TTinTKhaiThue/TKhaiThue/KyKKhaiThue/kyKKhaiTuThang").InnerText.Trim();
                        string strThangKetThuc = xmlDoc.SelectSingleNode("HSoThueDTu/HSoKhaiThue/TTinChung/TTinTKhaiThue/TKhaiThue/KyKKhaiThue/kyKKhaiDenThang").InnerText.Trim();

                        string strLoaiToKhai = xmlDoc.SelectSingleNode("HSoThueDTu/HSoKhaiThue/TTinChung/TTinTKhaiThue/TKhaiThue/loaiTKhai").InnerText.Trim();
                        // For menus G4, N5, H5 and O7, a file declaration type "B" is treated as
                        // "T" before the type comparison further down.
                        if ((WinSettings.MenuID == "G4" || WinSettings.MenuID == "N5" || WinSettings.MenuID == "H5" || WinSettings.MenuID == "O7") && strLoaiToKhai == "B")
                        {
                            strLoaiToKhai = "T";
                        }
                        // Rewriting "D" to "D_D" for G7 makes the condition below take its empty
                        // branch, so such a file skips all period comparisons.
                        if (WinSettings.MenuID == "G7" && strkieuKy == "D")
                        {
                            strkieuKy = "D_D";
                        }
                        // Menu G3 maps the file's DK period kind to M and LD to D.
                        if (WinSettings.MenuID == "G3")
                        {
                            if (strkieuKy == "DK") strkieuKy = "M";
                            if (strkieuKy == "LD") strkieuKy = "D";
                        }
                        // Menus N2 and N6 map M to D and copy the current kyKKhai into strKyTinh,
                        // so the kyKKhai comparison further down cannot reject their files.
                        if (WinSettings.MenuID == "N2" || WinSettings.MenuID == "N6")
                        {
                            if (strkieuKy == "M") strkieuKy = "D";
                            strKyTinh = WinSettings.TTinChung.kyKKhai;
                        }
                        // && binds tighter than ||, so only the G7 test depends on strkieuKy. A G7
                        // file whose kind became "D_D" passes this branch with no checks.
                        if (WinSettings.MenuID == "66" || WinSettings.MenuID == "67" || WinSettings.MenuID == "09" || WinSettings.MenuID == "10" || WinSettings.MenuID == "60" || WinSettings.MenuID == "61" || WinSettings.MenuID == "G2" || WinSettings.MenuID == "G7" && strkieuKy == "D_D")
                        { }
                        else
                        {
                            // The file is rejected in two cases. The first: the menu is not 29,
                            // 10, G3 or 35, and any of period kind, start/end date or start/end
                            // month differs, with a current kind of "D_D" compared as "Y". The
                            // second: the menu is absent from the list and the declaration type
                            // differs from TTPeriodInfo.LoaiToKhai, unless the menu is 95. For
                            // example, a current kind "Q" against a file kind "M" fails the first
                            // test.
                            if ((WinSettings.MenuID != "29" && WinSettings.MenuID != "10" && WinSettings.MenuID != "G3" && WinSettings.MenuID != "35" &&
                                !(strkieuKy == (WinSettings.TTinChung.kieuKy.Equals("D_D") ? "Y" : WinSettings.TTinChung.kieuKy) &&
                                strNgayBatDau == WinSettings.TTinChung.kyKKhaiTuNgay &&
                                strNgayKetThuc == WinSettings.TTinChung.kyKKhaiDenNgay &&
                                strThangBatDau == WinSettings.TTinChung.kyKKhaiTuThang &&
                                strThangKetThuc == WinSettings.TTinChung.kyKKhaiDenThang)) ||
                                ("78;A1;A3;53;19,22;64;65;66;67;68;18;27;91;07;13;09;10;14;60;61;62;17;G2;".IndexOf(WinSettings.MenuID) == -1 && strLoaiToKhai != WinSettings.TTPeriodInfo.LoaiToKhai && !WinSettings.MenuID.Equals("95")))
                            {
                                // The period mismatch uses the same message code as the tax-id
                                // mismatch.
                                winFpSpread.ResumeLayout();
                                frmMessage frmMsg2 = new frmMessage("0437", "3", "3", "Thông báo");
                                frmMsg2.ShowDialog();
                                return false;
                            }
                            else if (WinSettings.MenuID == "30" && WinSettings.TTinChung.kieuKy == "Q")
                            {

                            }
                            else
                            {
                                // Menus A4, 99 and H6 also skip the kyKKhai comparison; all others
                                // must match it exactly.
                                if (WinSettings.MenuID == "A4" || WinSettings.MenuID == "99" || WinSettings.MenuID == "H6")
                                {

                                }
                                else if (strKyTinh != WinSettings.TTinChung.kyKKhai)
                                {
                                    winFpSpread.ResumeLayout();
                                    frmMessage frmMsg2 = new frmMessage("0437", "3", "3", "Thông báo");
                                    frmMsg2.ShowDialog();
                                    return false;
                                }
                            }
                        }
                    }
                }

                #endregion

                // StartImportXML with index 0 runs the form's StartImportXML_0 hook, if there is
                // one, with the whole document element, before any values are written into sheet
                // 0.
                XmlNode xmlNode = xmlDoc.DocumentElement;
                StartImportXML(xmlNode, 0);
                // The main sheet is filled from the TKhai root for M4 and from HSoThueDTu
                // otherwise. flagKHBS is always false for sheet 0.
                if (WinSettings.MenuID == "M4")
                {
                    ProcessXMLNode(WinSettings.ToKhaiInfo.SheetInfos[0], xmlDoc.SelectSingleNode("TKhai"), false);
                }
                else
                {
                    ProcessXMLNode(WinSettings.ToKhaiInfo.SheetInfos[0], xmlDoc.SelectSingleNode("HSoThueDTu"), false);
                }


                // The cell passes run only after ProcessXMLNode has written the raw values.
                // Selected-value cells are resolved first, then parent cells.
                ProcessSelectedCell(WinSettings.ToKhaiInfo.SheetInfos[0]);
                ProcessParentCell(WinSettings.ToKhaiInfo.SheetInfos[0]);

                WinSettings.ToKhaiInfo.SheetInfos[0].IsReadDataFile = true;

                // Each child element of PLuc is one appendix. It is matched below against the
                // menu's sheet templates by element name.
                XmlNode xmlNodePLuc = xmlDoc.SelectSingleNode("HSoThueDTu/HSoKhaiThue/PLuc");
                XmlNodeList xmlNodeListPLuc = null;
                if (xmlNodePLuc != null && xmlNodePLuc.HasChildNodes) xmlNodeListPLuc = xmlNodePLuc.ChildNodes;


                // Every sheet after index 0 is cleared and its name removed from DicSheet. This
                // runs even when the file has no appendices, so old appendix sheets never survive
                // an import. Without the removal, the DicSheet.Add calls below would throw on
                // names left from an earlier load.
                int h = 1;
                for (; h < WinSettings.ToKhaiInfo.SheetInfos.Count; h++)
                {
                    if (WinSettings.ToKhaiInfo.SheetInfos[h] != null) if (WinSettings.DicSheet.ContainsKey(WinSettings.ToKhaiInfo.SheetInfos[h].SheetName)) WinSettings.DicSheet.Remove(WinSettings.ToKhaiInfo.SheetInfos[h].SheetName);
                    WinSettings.ToKhaiInfo.SheetInfos[h] = null;
                }

                // With no PLuc children, only sheet 0 holds data after the import.
                if (xmlNodeListPLuc != null && xmlNodeListPLuc.Count > 0)
                {
                    XmlNodeList xmlNodeListPLucTemplate = null;
                    XmlDocument xmlDocPLucTemplate = new XmlDocument();
                    // The sheet list comes from a parsed copy of the current menu node. Its
                    // "Sheet" elements are passed both to getAllSheetInMenu and, by stt index, to
                    // GetHTKKSheetInfo and the DicSheet name lookup.
                    xmlDocPLucTemplate.LoadXml(WinSettings.xmlMenuNode.OuterXml);
                    xmlNodeListPLucTemplate = xmlDocPLucTemplate.GetElementsByTagName("Sheet");
                    List<HTKKSheetInMenu> ListhtkkSheetInMenus = getAllSheetInMenu(xmlNodeListPLucTemplate);
                    if (xmlNodeListPLuc.Count > 0)
                    {
                        // Every appendix element is tried against every menu entry from index 1
                        // upward. Entry 0 is never matched. For each pair, a template path is
                        // chosen from the period type, menu and KieuKHBS. The template's root
                        // element name decides whether the pair matches.
                        for (int i = 0; i < xmlNodeListPLuc.Count; i++)
                        {
                            XmlNode xmlNodeData = xmlNodeListPLuc[i];
                            string rootName = xmlNodeData.Name;

                            // A template file is loaded for each pair tried, so the work grows
                            // with appendices times entries.
                            for (int j = 1; j < ListhtkkSheetInMenus.Count; j++)
                            {
                                string fileDataTemplePath = "";
                                string rootNameTemple = "";
                                bool flagKHBS = false;
                                // Declaration type "B" picks a template path in one of three ways:
                                // a group of menus whose entries are offset by one, menu N7, and
                                // every other menu governed by KieuKHBS.
                                if (WinSettings.TTPeriodInfo.LoaiToKhai == "B")
                                {
                                    // For these menus, entry j uses the data file of entry j-1,
                                    // and entry 1 uses the file from GetFileNameKHBSTheoThongTu.
                                    // Entry 1 thus stands for the supplementary sheet, and the
                                    // remaining entries are shifted by one.
                                    if ("30,I5,K9,K1,M7,K6,K8,73,55,71,31".Contains(WinSettings.MenuID))   // Phụ lục Báo cáo TTTB
                                    {
                                        if (j > 1)
                                        {
                                            fileDataTemplePath = String.Format("{0}{1}_xml_{2}.xml", WinSettings.ToKhaiInfo.InterfaceTemplateXml,
                                                 ListhtkkSheetInMenus[j - 1].dataFile, WinSettings.ToKhaiInfo.VersionXML.Replace(".", ""));
                                        }
                                        else
                                        {
                                            fileDataTemplePath = GetFileNameKHBSTheoThongTu(WinSettings.ToKhaiInfo.InterfaceTemplateXml);
                                        }
                                        // flagKHBS is passed to ProcessXMLNode for appendix sheets
                                        // and is true only when KieuKHBS is "2".
                                        flagKHBS = WinSettings.ToKhaiInfo.KieuKHBS == "2";
                                    }
                                    else if (WinSettings.MenuID == "N7") //Report BCTTTB
                                    {
                                        // For N7 the last menu entry is never matched. Every other
                                        // entry uses its own data file and version.
                                        if (j == ListhtkkSheetInMenus.Count - 1)
                                        {
                                            continue;
                                        }
                                        else
                                        {
                                            fileDataTemplePath = String.Format("{0}{1}_xml_{2}.xml", WinSettings.ToKhaiInfo.InterfaceTemplateXml,
                                                    ListhtkkSheetInMenus[j].dataFile, WinSettings.ToKhaiInfo.VersionXML.Replace(".", ""));
                                        }
                                    }
                                    else
                                    {
                                        // When KieuKHBS is not "3" and not empty, only the last
                                        // entry is tried. For example, with four entries, j = 3 is
                                        // the only one not skipped. An empty KieuKHBS lets every
                                        // entry through with the same path from
                                        // GetFileNameKHBSTheoThongTu.
                                        if (WinSettings.ToKhaiInfo.KieuKHBS == "3")
                                        {

                                        }
                                        else
                                        {
                                            if (WinSettings.ToKhaiInfo.KieuKHBS != "" && j != ListhtkkSheetInMenus.Count - 1)
                                            {
                                                continue;
                                            }
                                        }
                                        // With KieuKHBS "3", the two sheets named 01-1/KHBS and
                                        // 01-KHBS get fixed template file names, with a DVT
                                        // variant for menus I7, I4, C7, I8 and C8. Other entries
                                        // use "{folder}{dataFile}_xml_{version without dots}.xml";
                                        // for example, dataFile "PL01" with VersionXML "2.1" gives
                                        // "PL01_xml_21.xml".
                                        if (WinSettings.ToKhaiInfo.KieuKHBS == "3")
                                        {
                                            if (ListhtkkSheetInMenus[j].sheetName == "01-1/KHBS")
                                            {
                                                if ("I7,I4,C7,I8,C8".Contains(WinSettings.MenuID))
                                                    fileDataTemplePath = String.Format("{0}{1}.xml", WinSettings.ToKhaiInfo.InterfaceTemplateXml, "KHBS_01_1_TT80_DVT_xml");
                                                else
                                                    fileDataTemplePath = String.Format("{0}{1}.xml", WinSettings.ToKhaiInfo.InterfaceTemplateXml, "KHBS_01_1_TT80_xml");
                                            }
                                            else if (ListhtkkSheetInMenus[j].sheetName == "01-KHBS")
                                            {
                                                if ("I7,I4,C7,I8,C8".Contains(WinSettings.MenuID))
                                                    fileDataTemplePath = String.Format("{0}{1}.xml", WinSettings.ToKhaiInfo.InterfaceTemplateXml, "KHBS_01_TT80_DVT_xml");
                                                else
                                                    fileDataTemplePath = String.Format("{0}{1}.xml", WinSettings.ToKhaiInfo.InterfaceTemplateXml, "KHBS_01_TT80_xml");
                                            }
                                            else
                                            {
                                                fileDataTemplePath = String.Format("{0}{1}_xml_{2}.xml", WinSettings.ToKhaiInfo.InterfaceTemplateXml,
                                                ListhtkkSheetInMenus[j].dataFile, WinSettings.ToKhaiInfo.VersionXML.Replace(".", ""));
                                            }
                                        }
                                        else
                                        {
                                            fileDataTemplePath = GetFileNameKHBSTheoThongTu(WinSettings.ToKhaiInfo.InterfaceTemplateXml);
                                        }

                                        flagKHBS = WinSettings.ToKhaiInfo.KieuKHBS == "2";
                                    }
                                }
                                // This test runs after the "B" branch and overwrites any path it
                                // chose. Type "C", the listed menus, and type "T" with N7 all use
                                // the entry's own data file. They skip the last entry, or the last
                                // two when KieuKHBS is "3".
                                if (WinSettings.TTPeriodInfo.LoaiToKhai == "C" || "31;30;39;33;28;M2".IndexOf(WinSettings.MenuID) > -1
                                    || (WinSettings.TTPeriodInfo.LoaiToKhai == "T" && WinSettings.MenuID == "N7"))
                                {
                                    if (WinSettings.ToKhaiInfo.KieuKHBS == "3")
                                    {
                                        if (j == ListhtkkSheetInMenus.Count - 1 || j == ListhtkkSheetInMenus.Count - 2)
                                        {
                                            continue;
                                        }
                                    }
                                    else
                                    {
                                        if (j == ListhtkkSheetInMenus.Count - 1)
                                        {
                                            continue;
                                        }
                                    }
                                    fileDataTemplePath = String.Format("{0}{1}_xml_{2}.xml", WinSettings.ToKhaiInfo.InterfaceTemplateXml,
                                                 ListhtkkSheetInMenus[j].dataFile, WinSettings.ToKhaiInfo.VersionXML.Replace(".", ""));

                                }
                                // If no branch above set a path, fileDataTemplePath is still "". A
                                // failing Load ends the whole import through the outer catch with
                                // false.
                                XmlDocument xmlDef = new XmlDocument();

                                xmlDef.Load(fileDataTemplePath);
                                // The root name is taken from ChildNodes[0] in every case except
                                // the last. That case reads ChildNodes[1]. XmlDocument lists a
                                // leading XML declaration as a child node, so index 1 reaches the
                                // root element only in template files that begin with one.
                                if (WinSettings.TTPeriodInfo.LoaiToKhai == "C" || "31;30;39;33;28;M2".IndexOf(WinSettings.MenuID) > -1
                                    || (WinSettings.TTPeriodInfo.LoaiToKhai == "T" && WinSettings.MenuID == "N7"))
                                {
                                    rootNameTemple = xmlDef.ChildNodes[0].Name;
                                }
                                else if (WinSettings.TTPeriodInfo.LoaiToKhai == "B" && WinSettings.MenuID == "N7")
                                {
                                    rootNameTemple = xmlDef.ChildNodes[0].Name;
                                }
                                else
                                {
                                    if ("30,I5,K9,K1,M7,K6,K8,73,55,71,31".Contains(WinSettings.MenuID) && j > 1)
                                    {
                                        rootNameTemple = xmlDef.ChildNodes[0].Name;
                                    }
                                    else
                                    {
                                        if (WinSettings.ToKhaiInfo.KieuKHBS == "3")
                                        {
                                            rootNameTemple = xmlDef.ChildNodes[0].Name;
                                        }
                                        else
                                        {
                                            rootNameTemple = xmlDef.ChildNodes[1].Name;
                                        }
                                    }
                                }
                                // A match builds the sheet at the template's stt position in
                                // SheetInfos and registers its name in DicSheet with value 2. It
                                // then fills the sheet with the same three passes as sheet 0, plus
                                // flagKHBS.
                                if (rootName == rootNameTemple)
                                {
                                    HTKKCMCSheetInfo info;
                                    // This test reads TTinChung.loaiTKhai, while the path choice
                                    // above read TTPeriodInfo.LoaiToKhai. For the offset menus,
                                    // entry j > 1 builds sheet j-1, matching the path taken from
                                    // entry j-1. Entry 1 builds the last menu entry's sheet.
                                    if ("30,I5,K9,K1,M7,K6,K8,73,55,71,31".Contains(WinSettings.MenuID) && WinSettings.TTinChung.loaiTKhai == "B")
                                    {
                                        if (j > 1)
                                        {
                                            info = WinFnProcess.GetHTKKSheetInfo(WinSettings.ToKhaiInfo, xmlNodeListPLucTemplate, ListhtkkSheetInMenus[j - 1].stt, true, WinSettings.TTPeriodInfo);
                                            WinSettings.ToKhaiInfo.SheetInfos[ListhtkkSheetInMenus[j - 1].stt] = info;
                                            // Dictionary.Add throws when the name is already
                                            // present, for example if two appendix elements match
                                            // the same entry. That exception ends the import
                                            // through the catch below.
                                            WinSettings.DicSheet.Add(xmlNodeListPLucTemplate[ListhtkkSheetInMenus[j - 1].stt].Attributes["SheetName"].Value, 2);
                                            WinSettings.ToKhaiInfo.SheetInfos[ListhtkkSheetInMenus[j - 1].stt].IsReadDataFile = true;


                                            ProcessXMLNode(WinSettings.ToKhaiInfo.SheetInfos[ListhtkkSheetInMenus[j - 1].stt], xmlNodeListPLuc[i], flagKHBS);
                                            ProcessSelectedCell(WinSettings.ToKhaiInfo.SheetInfos[ListhtkkSheetInMenus[j - 1].stt]);
                                            ProcessParentCell(WinSettings.ToKhaiInfo.SheetInfos[ListhtkkSheetInMenus[j - 1].stt]);
                                        }
                                        else
                                        {

                                            info = WinFnProcess.GetHTKKSheetInfo(WinSettings.ToKhaiInfo, xmlNodeListPLucTemplate, ListhtkkSheetInMenus[ListhtkkSheetInMenus.Count - 1].stt, true, WinSettings.TTPeriodInfo);
                                            WinSettings.ToKhaiInfo.SheetInfos[ListhtkkSheetInMenus[ListhtkkSheetInMenus.Count - 1].stt] = info;
                                            WinSettings.DicSheet.Add(xmlNodeListPLucTemplate[ListhtkkSheetInMenus[ListhtkkSheetInMenus.Count - 1].stt].Attributes["SheetName"].Value,2);
                                            WinSettings.ToKhaiInfo.SheetInfos[ListhtkkSheetInMenus[ListhtkkSheetInMenus.Count - 1].stt].IsReadDataFile = true;

                                            ProcessXMLNode(WinSettings.ToKhaiInfo.SheetInfos[ListhtkkSheetInMenus[ListhtkkSheetInMenus.Count - 1].stt], xmlNodeListPLuc[i], flagKHBS);
                                            ProcessSelectedCell(WinSettings.ToKhaiInfo.SheetInfos[ListhtkkSheetInMenus[ListhtkkSheetInMenus.Count - 1].stt]);
                                            ProcessParentCell(WinSettings.ToKhaiInfo.SheetInfos[ListhtkkSheetInMenus[ListhtkkSheetInMenus.Count - 1].stt]);

                                        }
                                    }
                                    else if (WinSettings.ToKhaiInfo.KieuKHBS == "3" && WinSettings.TTinChung.loaiTKhai == "B")
                                    {
                                        info = WinFnProcess.GetHTKKSheetInfo(WinSettings.ToKhaiInfo, xmlNodeListPLucTemplate, ListhtkkSheetInMenus[j].stt, true, WinSettings.TTPeriodInfo);
                                        WinSettings.ToKhaiInfo.SheetInfos[ListhtkkSheetInMenus[j].stt] = info;
                                        WinSettings.DicSheet.Add(xmlNodeListPLucTemplate[ListhtkkSheetInMenus[j].stt].Attributes["SheetName"].Value,2);
                                        WinSettings.ToKhaiInfo.SheetInfos[ListhtkkSheetInMenus[j].stt].IsReadDataFile = true;

                                        ProcessXMLNode(WinSettings.ToKhaiInfo.SheetInfos[ListhtkkSheetInMenus[j].stt], xmlNodeListPLuc[i], flagKHBS);
                                        ProcessSelectedCell(WinSettings.ToKhaiInfo.SheetInfos[ListhtkkSheetInMenus[j].stt]);
                                        ProcessParentCell(WinSettings.ToKhaiInfo.SheetInfos[ListhtkkSheetInMenus[j].stt]);
                                    }
                                    else
                                    {
                                        info = WinFnProcess.GetHTKKSheetInfo(WinSettings.ToKhaiInfo, xmlNodeListPLucTemplate, ListhtkkSheetInMenus[j].stt, true, WinSettings.TTPeriodInfo);
                                        WinSettings.ToKhaiInfo.SheetInfos[ListhtkkSheetInMenus[j].stt] = info;
                                        WinSettings.DicSheet.Add(xmlNodeListPLucTemplate[ListhtkkSheetInMenus[j].stt].Attributes["SheetName"].Value,2);
                                        WinSettings.ToKhaiInfo.SheetInfos[ListhtkkSheetInMenus[j].stt].IsReadDataFile = true;

                                        ProcessXMLNode(WinSettings.ToKhaiInfo.SheetInfos[ListhtkkSheetInMenus[j].stt], xmlNodeListPLuc[i], flagKHBS);
                                        ProcessSelectedCell(WinSettings.ToKhaiInfo.SheetInfos[ListhtkkSheetInMenus[j].stt]);
                                        ProcessParentCell(WinSettings.ToKhaiInfo.SheetInfos[ListhtkkSheetInMenus[j].stt]);
                                    }
                                }
                            }

                        }
                    }
                }
                // Reached only after every check passed and each matched appendix was loaded.
                return true;
            }
            catch (Exception ex)
            {

                // Any exception from parsing, node lookups, template loading or sheet building is
                // logged under this method's name and reported as false, with no dialog.
                HTKKFile.Log(System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
                return false;
            }
        }

        /// <summary>
        /// Invokes the first method from GetMethods whose name contains "FinishImportXML", then
        /// returns. Nothing happens if none matches. Arguments are bound by parameter name:
        /// winFpSpread, ToKhaiInfo, TTinChung, PeriodInfo and HeaderInfo. Any other parameter name
        /// gets null. The ToKhaiInfo argument is not used; WinSettings.ToKhaiInfo is passed
        /// instead. The call is made on WinSettings.InstanceClass, and exceptions from Invoke
        /// propagate to the caller.
        /// </summary>
        public static void FinishImportXML(FpSpread winFpSpread,HTKKCMCToKhaiInfo ToKhaiInfo)
        {
            System.Reflection.MethodInfo[] mInfos = GetMethods();

            for (int i = 0; i < mInfos.Length; i++)
            {
                if (mInfos[i].Name.IndexOf("FinishImportXML") != -1)
                {
                    System.Reflection.ParameterInfo[] pInfos = mInfos[i].GetParameters();
                    Object[] param = new Object[pInfos.Length];

                    for (int j = 0; j < pInfos.Length; j++)
                    {
                        switch (pInfos[j].Name)
                        {
                            case "winFpSpread":
                                param[j] = winFpSpread;
                                break;
                            case "ToKhaiInfo":
                                param[j] = WinSettings.ToKhaiInfo;
                                break;
                            case "TTinChung":
                                param[j] = WinSettings.TTinChung;
                                break;
                            case "PeriodInfo":
                                param[j] = WinSettings.TTPeriodInfo;
                                break;
                            case "HeaderInfo":
                                param[j] = WinSettings.HTKKHeaderInfo;
                                break;
                        }

                    }
                    mInfos[i].Invoke(WinSettings.InstanceClass, param);
                    return;
                }
            }
        }
        /// <summary>
        /// Looks up a method named exactly "StartImportXML_" plus index, so index 0 looks for
        /// "StartImportXML_0", and returns quietly when it is absent. Arguments are bound by
        /// parameter name as in FinishImportXML, with xmlNode available instead of the grid and
        /// header. Exceptions are logged and swallowed, so a failing hook does not stop the import.
        /// </summary>
        public static void StartImportXML(XmlNode xmlNode,int index)
        {
            try
            {
                System.Reflection.MethodInfo mInfo = GetMethod("StartImportXML_" + index);
                if (mInfo == null) return;
                System.Reflection.ParameterInfo[] pInfos = mInfo.GetParameters();
                Object[] param = new Object[pInfos.Length];

                for (int j = 0; j < pInfos.Length; j++)
                {
                    switch (pInfos[j].Name)
                    {
                        case "ToKhaiInfo":
                            param[j] = WinSettings.ToKhaiInfo;
                            break;
                        case "TTinChung":
                            param[j] = WinSettings.TTinChung;
                            break;
                        case "PeriodInfo":
                            param[j] = WinSettings.TTPeriodInfo;
                            break;
                        case "xmlNode":
                            param[j] = xmlNode;
                            break;
                    }

                }

                mInfo.Invoke(WinSettings.InstanceClass, param);
            }
            catch (Exception ex)
            {
                HTKKFile.Log(System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        #endregion

        /// <summary>
        /// Same dispatch as FinishImportXML, but for the first method whose name contains
        /// "FinishImportExcel".
        /// </summary>
        public static void FinishImportExcel(FpSpread winFpSpread, HTKKCMCToKhaiInfo ToKhaiInfo)
        {
            System.Reflection.MethodInfo[] mInfos = GetMethods();

            for (int i = 0; i < mInfos.Length; i++)
            {
                if (mInfos[i].Name.IndexOf("FinishImportExcel") != -1)
                {
                    System.Reflection.ParameterInfo[] pInfos = mInfos[i].GetParameters();
                    Object[] param = new Object[pInfos.Length];

                    for (int j = 0; j < pInfos.Length; j++)
                    {
                        switch (pInfos[j].Name)
                        {
                            case "winFpSpread":
                                param[j] = winFpSpread;
                                break;
                            case "ToKhaiInfo":
                                param[j] = WinSettings.ToKhaiInfo;
                                break;
                            case "TTinChung":
                                param[j] = WinSettings.TTinChung;
                                break;
                            case "PeriodInfo":
                                param[j] = WinSettings.TTPeriodInfo;
                                break;
                            case "HeaderInfo":
                                param[j] = WinSettings.HTKKHeaderInfo;
                                break;
                        }

                    }
                    mInfos[i].Invoke(WinSettings.InstanceClass, param);
                    return;
                }
            }
        }

        #endregion

        /// <summary>
        /// Resolves cells whose value comes from another cell. It covers static cells, then, for
        /// each table, header cells, row cells and footer cells. Lookups go by indexString for
        /// static cells and by template column for row cells. An exception is logged and ends the
        /// pass early, leaving later tables untouched.
        /// </summary>
        public static void ProcessSelectedCell(HTKKCMCSheetInfo sInfo)
        {
            try
            {
                // Only static cells carrying a CellSelectedValue take part in the static pass.
                List<HTKKCMCCellInfo> lstCbxCell = sInfo.StaticCells.FindAll(delegate(HTKKCMCCellInfo cell)
                {
                    return cell.CellSelectedValue != null;


                });

                for (int i = 0; i < lstCbxCell.Count; i++)
                {
                    // The source is the static cell whose indexString equals the selected value.
                    // When none exists, the value copy is skipped, and so is the parent update
                    // below.
                    HTKKCMCCellInfo cbxCell = sInfo.StaticCells.Find(delegate(HTKKCMCCellInfo cell)
                    {
                        return cell.indexString == lstCbxCell[i].CellSelectedValue.SelectedValue;


                    });

                    if (cbxCell != null)
                        GetValueFromSelectedCell(lstCbxCell[i], cbxCell);

                    // When the cell has a parent, GetValueFromChildCell gets the parent's
                    // Controltype and the source cell's value. This runs only when both the parent
                    // and the source were found.
                    if (lstCbxCell[i].ParentCell != null)
                    {
                        HTKKCMCCellInfo cell = sInfo.StaticCells.Find(delegate(HTKKCMCCellInfo c)
                        {
                            return c.indexString ==
                                lstCbxCell[i].ParentCell.indexString;

                        });
                        if (cell != null && cbxCell != null)
                            GetValueFromChildCell(cell, cell.Controltype, cbxCell.Value);
                    }
                }

                for (int x = 0; x < sInfo.Tables.Count; x++)
                {
                    HTKKCMCTableInfo tableInfo = sInfo.Tables[x];
                    for (int i = 0; i < tableInfo.Header.StaticCells.Count; i++)
                    {
                        if (tableInfo.Header.StaticCells[i].CellSelectedValue != null)
                        {
                            GetValueFromSelectedCell(tableInfo.Header.StaticCells[i], tableInfo.Header.StaticCells[i].CellSelectedValue);
                        }
                    }

                    // dctIndex maps a row-cell position k to {control type number, position of its
                    // selected-value column, position of its child column}. A column that is
                    // absent or not found is -1.
                    Dictionary<int, int[]> dctIndex = new Dictionary<int, int[]>();
                    int[] arrIndex = new int[3];
                    for (int k = 0; k < tableInfo.RowsInfo.Cells.Count; k++)
                    {
                        HTKKCMCTableCellInfo cell = tableInfo.RowsInfo.Cells[k];
                        if (!string.IsNullOrEmpty(cell.indexColumnSelectedValue) || !string.IsNullOrEmpty(cell.ChildValue))
                        {
                            arrIndex = new int[3];
                            arrIndex[1] = arrIndex[2] = -1;
                            // A Controltype such as "DC_5" yields 5; any other value is parsed
                            // whole. A non-numeric value throws FormatException, and the method
                            // stops at the catch.
                            if (cell.Controltype != null && cell.Controltype.Length >= 3 && cell.Controltype.Substring(0, 3) == "DC_")
                            {
                                arrIndex[0] = Convert.ToInt32(cell.Controltype.Replace("DC_", ""));
                            }
                            else
                            {
                                arrIndex[0] = Convert.ToInt32(cell.Controltype);
                            }
                            bool flag1 = false, flag2 = false;
                            // Scans the row cells for the ones whose template ColIndex equals the
                            // converted column letters. Each flag freezes its result once found.
                            // The scan stops early only when both columns are wanted and found.
                            for (int j = 0; j < tableInfo.RowsInfo.Cells.Count; j++)
                            {
                                if (!flag1 && !string.IsNullOrEmpty(cell.indexColumnSelectedValue))
                                    if (tableInfo.RowsInfo.Cells[j].CellTemplate.ColIndex ==
                                        HTKKFile.ColumnLettersToIndex(cell.indexColumnSelectedValue))
                                    {
                                        arrIndex[1] = j;
                                        flag1 = true;
                                    }
                                    else
                                        arrIndex[1] = -1;
                                if (!flag2 && !string.IsNullOrEmpty(cell.ChildValue))
                                    if (tableInfo.RowsInfo.Cells[j].CellTemplate.ColIndex ==
                                        HTKKFile.ColumnLettersToIndex(cell.ChildValue))
                                    {
                                        arrIndex[2] = j;
                                        flag2 = true;
                                    }
                                    else
                                        arrIndex[2] = -1;
                                if (flag1 && flag2)
                                {
                                    break;
                                }
                            }
                            dctIndex.Add(k, arrIndex);

                        }
                    }

                    // Applied to every data row, in row order, for each row cell that has an entry
                    // in dctIndex.
                    for (int l = 0; l < tableInfo.RowsValues.Count; l++)
                    {
                        for (int k = 0; k < tableInfo.RowsInfo.Cells.Count; k++)
                        {
                            if (dctIndex.ContainsKey(k))
                            {
                                HTKKCMCTableCellInfo c = tableInfo.RowsInfo.Cells[k];
                                int[] ar = dctIndex[k];
                                // DC_ cells pass their full Controltype string, and other cells
                                // pass the parsed number. The child column is used as a fallback
                                // only when the selected column's value in that row is null or
                                // empty.
                                if (ar[1] != -1)
                                {
                                    if (c != null && c.Controltype.IndexOf("DC_") >= 0)
                                    {
                                        GetValueFromSelectedCell(tableInfo.RowsValues[l], c.Controltype,
                                            k, ar[1]);
                                    }
                                    else
                                    {
                                        GetValueFromSelectedCell(tableInfo.RowsValues[l], ar[0].ToString(),
                                            k, ar[1]);
                                    }
                                    if (ConvertHelpers.IsNulOrEmpty(tableInfo.RowsValues[l].RowValue[ar[1]])
                                        && ar[2] != -1)
                                    {
                                        GetValueFromChildCell(tableInfo.RowsValues[l], ar[0].ToString(),
                                            k, ar[2]);
                                    }
                                }
                                else if (ar[2] != -1)
                                    GetValueFromChildCell(tableInfo.RowsValues[l], ar[0].ToString(),
                                        k, ar[2]);
                            }
                        }
                    }

                    // Footer cells are resolved last, after all rows, using the same
                    // selected-value rule as the header cells.
                    for (int i = 0; i < tableInfo.Footer.StaticCells.Count; i++)
                    {
                        if (tableInfo.Footer.StaticCells[i].CellSelectedValue != null)
                        {
                            GetValueFromSelectedCell(tableInfo.Footer.StaticCells[i], tableInfo.Footer.StaticCells[i].CellSelectedValue);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The error is logged under this method's name and not rethrown, so the import
                // caller carries on.
                HTKKFile.Log(System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
            }
        }
    }
}
