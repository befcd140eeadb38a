/*
 * Loads lookup catalogues as code-to-name dictionaries, mostly by reading XML files in the
 * HTKKConfig.INTERFACE_INI folder and splitting each Item's Value attribute on "###". A few
 * methods build their maps from the current declaration instead: they fetch map nodes through
 * WinFnProcess.GetMCT01 using WinSettings.ToKhaiInfo.MenuID, and can also read cell text from the
 * spread control. Each call rereads its source and keeps no state between calls. Every method
 * catches any exception, logs it with HTKKFile.Log under the method's name and returns null.
 * Callers must therefore tell a null result (no catalogue) apart from an empty dictionary (no
 * matching entries).
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Xml;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;
using System.Reflection;
using FarPoint.Win.Spread.Model;
using TAX.HTKK.Utilities.Core;
using TAX.HTKK.Utilities.Entity;
using System.Windows.Forms;
using System.Text.RegularExpressions;
using FarPoint.Win;

namespace HTKK
{
    public partial class WinSpreadProcess
    {     
        /// <summary>
        /// Maps each location-type code to its name from Catalogue_Loai_Dia_Diem.xml. Items are
        /// processed in document order. There is no duplicate guard here, so a code that appears
        /// twice makes Add throw, and the whole result becomes a logged null instead of a partial
        /// map.
        /// </summary>
        public static Dictionary<string, string> GetDMLoaiDiaDiem()
        { 
            try
            {
                string DMLoaiDiaDiemPath = HTKKConfig.INTERFACE_INI + @"\Catalogue_Loai_Dia_Diem.xml";
                Dictionary<string, string> dic = new Dictionary<string, string>();

                XmlDocument xdoc = new XmlDocument();
                // A missing file returns null straight away and nothing is logged. This is the
                // same null a parse failure produces, so callers cannot tell the two apart from
                // the return value.
                if (!File.Exists(DMLoaiDiaDiemPath)) return null;

                xdoc.Load(DMLoaiDiaDiemPath);
                // GetElementsByTagName finds Item elements at any depth, in document order. That
                // order decides which duplicate is kept in the methods that guard with
                // ContainsKey, and which duplicate throws in the methods that do not.
                XmlNodeList listNode = xdoc.GetElementsByTagName("Item");
                foreach (XmlNode node in listNode)
                {
                    // Every Item must carry a Value attribute. If one lacks it, the indexer yields
                    // null, the .Value access throws, and the catalogue read so far is discarded.
                    string value = node.Attributes["Value"].Value;
                    // "###" contains no regex metacharacters, so the split is a literal one. For
                    // example, "X###Y" gives ["X","Y"], and "X###Y###Z" gives three fields, of
                    // which only the first two are used here.
                    string[] strValue = Regex.Split(value, "###");
                    // A Value without the separator splits into a single field and is skipped
                    // silently rather than failing.
                    if (strValue.Length > 1)
                    {
                        string loai = strValue[0];
                        string ten = strValue[1];
                        dic.Add(loai, ten);
                    }
                }
                return dic;
            }
            catch (Exception ex)
            {
                // The log records the method name and the exception. The null return means a
                // single bad Item discards every entry gathered before it.
                HTKKFile.Log(MethodInfo.GetCurrentMethod().Name, ex);
                return null;
            }
        }

        /// <summary>
        /// Reads Catalogue_DM_MienPhiMonBai.xml in the same Item/Value format. Unlike
        /// GetDMLoaiDiaDiem, a repeated code keeps its first name and later ones are dropped, so
        /// duplicates in the file do not turn the result into null.
        /// </summary>
        public static Dictionary<string, string> GetDMMienPhiMonBai()
        {
            try
            {
                string DMLoaiDiaDiemPath = HTKKConfig.INTERFACE_INI + @"\Catalogue_DM_MienPhiMonBai.xml";
                Dictionary<string, string> dic = new Dictionary<string, string>();

                XmlDocument xdoc = new XmlDocument();
                if (!File.Exists(DMLoaiDiaDiemPath)) return null;

                xdoc.Load(DMLoaiDiaDiemPath);
                XmlNodeList listNode = xdoc.GetElementsByTagName("Item");
                foreach (XmlNode node in listNode)
                {
                    string value = node.Attributes["Value"].Value;
                    string[] strValue = Regex.Split(value, "###");
                    if (strValue.Length > 1)
                    {
                        string loai = strValue[0];
                        string ten = strValue[1];
                        // The first occurrence wins, and later items with the same code are
                        // ignored without any log entry.
                        if (!dic.ContainsKey(loai))
                            dic.Add(loai, ten);
                    }
                }
                return dic;
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodInfo.GetCurrentMethod().Name, ex);
                return null;
            }
        }

        /// <summary>
        /// Maps indicator codes to captions for the sheet that MapMCT.xml targets with ToSheetIndex
        /// "01-1". The map nodes come from WinFnProcess.GetMCT01 for the current MenuID. Static
        /// indicators are keyed by their MCT; indicators inside a repeating table are keyed by
        /// Functions.FomartKey of TablePath and MCT.
        /// </summary>
        public static Dictionary<string, string> GetDMMaChiTieuKHBS()
        {
            try
            {
                // The target sheets are counted from the end of SheetInfos. With 5 sheet infos,
                // the index for "01-1" is 4 (the last) and the index for every other ToSheetIndex
                // value is 3 (the second to last).
                int KHBS_Sheet_index = WinSettings.ToKhaiInfo.SheetInfos.Count - 1;
                int PLKHBS_Sheet_index = WinSettings.ToKhaiInfo.SheetInfos.Count - 2;

                Dictionary<string, string> dic = new Dictionary<string, string>();

                XmlNode nodeMapMct = WinFnProcess.GetMCT01("MapMCT.xml", WinSettings.ToKhaiInfo.MenuID);
                // When no map node exists for this MenuID, the result is an empty dictionary, not
                // null. Null is reserved for exceptions.
                if (nodeMapMct == null) return dic;
                foreach (XmlNode node in nodeMapMct.ChildNodes)
                {
                    // A missing Dynamic attribute becomes -1, which matches neither branch below,
                    // so the node is ignored. A non-numeric value makes Convert.ToInt32 throw, and
                    // the whole method returns null.
                    int Dynamic = node.Attributes["Dynamic"] == null ? -1 : Convert.ToInt32(node.Attributes["Dynamic"].Value);
                    // A trimmed value of "01-1" maps to the last sheet index, any other present
                    // value maps to the second to last, and a missing attribute gives -1. For
                    // example, with 5 sheets "01-1" gives 4 and the node is kept, while "01-2"
                    // gives 3 and is skipped.
                    int ToSheetIndex = node.Attributes["ToSheetIndex"] == null ? -1 : (node.Attributes["ToSheetIndex"].Value.Trim() == "01-1" ? KHBS_Sheet_index : PLKHBS_Sheet_index);

                    if (KHBS_Sheet_index == ToSheetIndex)
                    {
                        // Dynamic 0 marks a fixed indicator, so its MCT code alone is the key.
                        if (Dynamic == 0)
                        {
                            string Caption = node.Attributes["Caption"] == null ? "" : node.Attributes["Caption"].Value.ToString().Trim();
                            string maChiTieu = node.Attributes["MCT"] == null ? "" : node.Attributes["MCT"].Value.ToString().Trim();
                            // Both the code and the caption must be non-empty. When several nodes
                            // share a code, the first caption read is kept.
                            if (!dic.ContainsKey(maChiTieu) && !string.IsNullOrEmpty(maChiTieu) && !string.IsNullOrEmpty(Caption))
                                dic.Add(maChiTieu, Caption);
                        }
                        // Dynamic 1 marks an indicator inside a table. Its key is whatever
                        // Functions.FomartKey returns for TablePath and MCT, so lookups into this
                        // dictionary must build keys with the same call.
                        if (Dynamic == 1)
                        {
                            string Caption = node.Attributes["Caption"] == null ? "" : node.Attributes["Caption"].Value.ToString().Trim();
                            string tablePath = node.Attributes["TablePath"] == null ? "" : node.Attributes["TablePath"].Value.ToString().Trim();
                            string maChiTieu = node.Attributes["MCT"] == null ? "" : node.Attributes["MCT"].Value.ToString().Trim();
                            string keydictionary = Functions.FomartKey(tablePath, maChiTieu);

                            // The empty check applies to the combined key returned by FomartKey,
                            // not to the raw MCT.
                            if (!dic.ContainsKey(keydictionary) && !string.IsNullOrEmpty(keydictionary) && !string.IsNullOrEmpty(Caption))
                                dic.Add(keydictionary, Caption);
                        }
                         
                    }
                }
                return dic;
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodInfo.GetCurrentMethod().Name, ex);
                return null;
            }
        }

        /// <summary>
        /// Maps sub-item codes for the current declaration from MapMCT_TieuMuc.xml. A node with
        /// MaTieuMuc gives a fixed code and name. A node without it names a sheet, a table and a
        /// column, and the codes typed into that column of the spread become entries whose name
        /// equals the code. Entries from both kinds interleave in node order, and the first
        /// occurrence of any key wins.
        /// </summary>
        public static Dictionary<string, string> GetDMTieuMucKHBS(FpSpread winFpForm)
        {
            try
            {
                Dictionary<string, string> dic = new Dictionary<string, string>();

                XmlNode nodeMapMct = WinFnProcess.GetMCT01("MapMCT_TieuMuc.xml", WinSettings.ToKhaiInfo.MenuID);
                if (nodeMapMct == null) return dic;
                foreach (XmlNode node in nodeMapMct.ChildNodes)
                {
                    // A non-empty MaTieuMuc marks a fixed entry that maps to the TenTieuMuc
                    // attribute, which must also be non-empty.
                    string maTieuMuc = node.Attributes["MaTieuMuc"] == null ? "" : node.Attributes["MaTieuMuc"].Value.Trim();
                    if (!string.IsNullOrEmpty(maTieuMuc))
                    {
                        string tenTieuMuc = node.Attributes["TenTieuMuc"] == null ? "" : node.Attributes["TenTieuMuc"].Value.Trim();
                        string dickey = maTieuMuc;
                        if (!dic.ContainsKey(dickey) && !string.IsNullOrEmpty(dickey) && !string.IsNullOrEmpty(tenTieuMuc))
                            dic.Add(dickey, tenTieuMuc);
                    }
                    else
                    {
                        // Without a spread control, table-backed nodes are skipped, so only the
                        // fixed entries are returned.
                        if (winFpForm == null) continue;

                        string maTieuMucPath = node.Attributes["MaTieuMucPath"] == null ? "" : node.Attributes["MaTieuMucPath"].Value.Trim();
                        string tablePath = node.Attributes["TablePath"] == null ? "" : node.Attributes["TablePath"].Value.Trim();
                        // A missing SheetIndex gives -1, and a non-numeric one throws and makes
                        // the method return null.
                        int sheetIndex = node.Attributes["SheetIndex"] == null ? -1 : Convert.ToInt32(node.Attributes["SheetIndex"].Value);

                        SheetView winSheet = winFpForm.Sheets[sheetIndex];

                        int cmc_tableIndex = -1;
                        if (!string.IsNullOrEmpty(maTieuMucPath) && !string.IsNullOrEmpty(tablePath) && sheetIndex >= 0)
                        {
                            // The table is found by matching its Path among the sheet's table
                            // infos. MaTieuMucPath, TablePath and a non-negative SheetIndex are
                            // all required, otherwise the index stays -1.
                            cmc_tableIndex = WinSettings.ToKhaiInfo.SheetInfos[sheetIndex].Tables.FindIndex(t => t.Path == tablePath);
                        }
                        // A node whose table cannot be found contributes nothing.
                        if (cmc_tableIndex < 0) continue;

                        HTKKCMCTableInfo cmc_tableInfo = WinSettings.ToKhaiInfo.SheetInfos[sheetIndex].Tables[cmc_tableIndex];
                        // DataLocationTemplateRowStart is treated as a 1-based row number, hence
                        // the -1 applied when the cell is read.
                        int iXlIndex = cmc_tableInfo.Location.DataLocationTemplateRowStart;
                        // One pass per entry in RowsValues, so the number of rows read follows the
                        // table's current row count.
                        for (int j = 0; j < cmc_tableInfo.RowsValues.Count; j++)
                        {
                            // Finds the template cell whose Path equals MaTieuMucPath. If there is
                            // none, every row is skipped.
                            HTKKCMCTableCellInfo cmcCellMaTieuMuc = cmc_tableInfo.RowsInfo.Cells.FirstOrDefault(c => c.CellTemplate.Path == maTieuMucPath);
                            if (cmcCellMaTieuMuc == null) continue;

                            // Both row and column are shifted from 1-based positions to 0-based
                            // spread indexes. For example, with a row start of 10, ColIndex 3 and
                            // j = 2, the text comes from Cells[11, 2], trimmed.
                            string strMaTieuMuc = winSheet.Cells[iXlIndex + j - 1, cmcCellMaTieuMuc.CellTemplate.ColIndex - 1].Text.Trim();

                            // The sheet holds only the code, so the code doubles as the display
                            // name.
                            string TenTieuMuc = strMaTieuMuc;

                            string key = strMaTieuMuc;
                            // Blank cells are skipped, and a code already present, from a fixed
                            // node or an earlier row, keeps its first entry.
                            if (!dic.ContainsKey(key) && !string.IsNullOrEmpty(key) && !string.IsNullOrEmpty(TenTieuMuc))
                            {
                                dic.Add(key, TenTieuMuc);
                            }
                        }
                    }
                }
                return dic;
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodInfo.GetCurrentMethod().Name, ex);
                return null;
            }
        }

        /// <summary>
        /// Maps the sheet index, as a string, to the sheet name for every MapMCT.xml node aimed at
        /// the "01-1" sheet. It uses the same ToSheetIndex rule as GetDMMaChiTieuKHBS. If several
        /// nodes share a SheetIndex, the first non-empty name wins. A node without SheetIndex is
        /// keyed "-1".
        /// </summary>
        public static Dictionary<string, string> GetDMToKhaiPhuLucKHBS()
        {
            try
            {
                int KHBS_Sheet_index = WinSettings.ToKhaiInfo.SheetInfos.Count - 1;
                int PLKHBS_Sheet_index = WinSettings.ToKhaiInfo.SheetInfos.Count - 2;

                Dictionary<string, string> dic = new Dictionary<string, string>();

                XmlNode nodeMapMct = WinFnProcess.GetMCT01("MapMCT.xml", WinSettings.ToKhaiInfo.MenuID);
                if (nodeMapMct != null)
                {
                    foreach (XmlNode node in nodeMapMct.ChildNodes)
                    {
                        int SheetIndex = node.Attributes["SheetIndex"] == null ? -1 : Convert.ToInt32(node.Attributes["SheetIndex"].Value);
                        string SheetName = node.Attributes["SheetName"] == null ? "" : node.Attributes["SheetName"].Value;
                        // A trimmed "01-1" resolves to the last sheet index, any other value to
                        // the second to last, and a missing attribute to -1, which never equals a
                        // non-negative last index.
                        int ToSheetIndex = node.Attributes["ToSheetIndex"] == null ? -1 : (node.Attributes["ToSheetIndex"].Value.Trim() == "01-1" ? KHBS_Sheet_index : PLKHBS_Sheet_index);

                        // Only nodes that resolve to the last sheet and carry a non-empty
                        // SheetName are added.
                        if (KHBS_Sheet_index == ToSheetIndex && !dic.ContainsKey(SheetIndex.ToString()) && !string.IsNullOrEmpty(SheetName))
                        {
                            dic.Add(SheetIndex.ToString(), SheetName);
                        }
                    }
                }
                return dic;
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodInfo.GetCurrentMethod().Name, ex);
                return null;
            }
        }

        /// <summary>
        /// Danh muc quoc gia
        /// </summary>
        /// <returns></returns>
        public static Dictionary<string, string> GetDMQuocGia()
        {
            // Reads Catalogue_Quoc_Gia_full.xml. A repeated code keeps its first name, unlike
            // GetDMQuocGiaVietNamKhac, where a duplicate makes the whole result null.
            try
            {
                string DMThueSuatPath = HTKKConfig.INTERFACE_INI + @"\Catalogue_Quoc_Gia_full.xml";
                Dictionary<string, string> dic = new Dictionary<string, string>();

                XmlDocument xdoc = new XmlDocument();
                if (!File.Exists(DMThueSuatPath)) return null;

                xdoc.Load(DMThueSuatPath);
                XmlNodeList listNode = xdoc.GetElementsByTagName("Item");
                foreach (XmlNode node in listNode)
                {
                    string value = node.Attributes["Value"].Value;
                    string[] strValue = Regex.Split(value, "###");
                    if (strValue.Length > 1)
                    {
                        string maquocgia = strValue[0];
                        string tenquocgia = strValue[1];
                        if (!dic.ContainsKey(maquocgia))
                            dic.Add(maquocgia, tenquocgia);
                    }
                }
                return dic;
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodInfo.GetCurrentMethod().Name, ex);
                return null;
            }
        }

        /// <summary>
        /// Builds a dictionary by inverting HTKKWinDictionaryDiaDanh.NoiCap: an entry ("K","V")
        /// there becomes ("V","K") here. Two places sharing the same value would make Add throw,
        /// and the method would return a logged null.
        /// </summary>
        public static Dictionary<string, string> GetDMNoiCap()
        {
            try
            {
                Dictionary<string, string> dic = new Dictionary<string, string>();
                Dictionary<string, string> DmDiaBanTinh = HTKKWinDictionaryDiaDanh.NoiCap;
                // Remove acts on the dictionary object that NoiCap returns, not on a copy made
                // here. Removing a key that is absent just returns false.
                DmDiaBanTinh.Remove("Cả nước");
                foreach (KeyValuePair<string, string> keyvalue in DmDiaBanTinh)
                {
                    dic.Add(keyvalue.Value, keyvalue.Key);
                }
                return dic;
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodInfo.GetCurrentMethod().Name, ex);
                return null;
            }
        }

        /// <summary>
        /// Danh muc quoc gia, vietnam, lãnh thổ khác
        /// </summary>
        /// <returns></returns>
        public static Dictionary<string, string> GetDMQuocGiaVietNamKhac()
        {
            // Reads Catalogue_Quoc_Gia.xml with no duplicate guard, so any repeated code makes the
            // result null.
            try
            {
                string DMThueSuatPath = HTKKConfig.INTERFACE_INI + @"\Catalogue_Quoc_Gia.xml";
                Dictionary<string, string> dic = new Dictionary<string, string>();

                XmlDocument xdoc = new XmlDocument();
                if (!File.Exists(DMThueSuatPath)) return null;

                xdoc.Load(DMThueSuatPath);
                XmlNodeList listNode = xdoc.GetElementsByTagName("Item");
                foreach (XmlNode node in listNode)
                {
                    string value = node.Attributes["Value"].Value;
                    string[] strValue = Regex.Split(value, "###");
                    if (strValue.Length > 1)
                    {
                        string maquocgia = strValue[0];
                        string tenquocgia = strValue[1];
                        dic.Add(maquocgia, tenquocgia);
                    }
                }
                return dic;
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodInfo.GetCurrentMethod().Name, ex);
                return null;
            }
        }

        /// <summary>
        /// Danh muc cac nước lãnh thổ lân cận
        /// </summary>
        /// <returns></returns>
        public static Dictionary<string, string> GetDMCacNuocLangGieng()
        {
            // Reads Catalogue_Quoc_Gia_Lang_Gieng.xml. A null return can mean either a missing
            // file (not logged) or a parse or duplicate failure (logged).
            try
            {
                string DMCacNuocPath = HTKKConfig.INTERFACE_INI + @"\Catalogue_Quoc_Gia_Lang_Gieng.xml";
                Dictionary<string, string> dic = new Dictionary<string, string>();

                XmlDocument xdoc = new XmlDocument();
                if (!File.Exists(DMCacNuocPath)) return null;

                xdoc.Load(DMCacNuocPath);
                XmlNodeList listNode = xdoc.GetElementsByTagName("Item");
                foreach (XmlNode node in listNode)
                {
                    string value = node.Attributes["Value"].Value;
                    string[] strValue = Regex.Split(value, "###");
                    if (strValue.Length > 1)
                    {
                        string maquocgia = strValue[0];
                        string tenquocgia = strValue[1];
                        dic.Add(maquocgia, tenquocgia);
                    }
                }
                return dic;
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodInfo.GetCurrentMethod().Name, ex);
                return null;
            }
        }

        /// <summary>
        /// Danh muc quoc tich
        /// </summary>
        /// <returns></returns>
        public static Dictionary<string, string> GetDMQuocTichFull()
        {
            // Reads Catalogue_Quoc_Tich_full.xml. Unlike GetDMQuocGia, there is no duplicate
            // guard, so a repeated code yields null.
            try
            {
                string DMThueSuatPath = HTKKConfig.INTERFACE_INI + @"\Catalogue_Quoc_Tich_full.xml";
                Dictionary<string, string> dic = new Dictionary<string, string>();

                XmlDocument xdoc = new XmlDocument();
                if (!File.Exists(DMThueSuatPath)) return null;

                xdoc.Load(DMThueSuatPath);
                XmlNodeList listNode = xdoc.GetElementsByTagName("Item");
                foreach (XmlNode node in listNode)
                {
                    string value = node.Attributes["Value"].Value;
                    string[] strValue = Regex.Split(value, "###");
                    if (strValue.Length > 1)
                    {
                        string maquoctich = strValue[0];
                        string tenquoctich = strValue[1];
                        dic.Add(maquoctich, tenquoctich);
                    }
                }
                return dic;
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodInfo.GetCurrentMethod().Name, ex);
                return null;
            }
        }

        /// <summary>
        /// Danh muc PPLK
        /// </summary>
        /// <returns></returns>
        public static Dictionary<string, string> GetDMPPLK()
        {
            // Reads Catalogue_PPDG_TNDN_ND20.xml as code to name. GetDMPPLKND132 below differs
            // only in the file it opens.
            try
            {
                string DMThueSuatPath = HTKKConfig.INTERFACE_INI + @"\Catalogue_PPDG_TNDN_ND20.xml";
                Dictionary<string, string> dic = new Dictionary<string, string>();

                XmlDocument xdoc = new XmlDocument();
                if (!File.Exists(DMThueSuatPath)) return null;

                xdoc.Load(DMThueSuatPath);
                XmlNodeList listNode = xdoc.GetElementsByTagName("Item");
                foreach (XmlNode node in listNode)
                {
                    string value = node.Attributes["Value"].Value;
                    string[] strValue = Regex.Split(value, "###");
                    if (strValue.Length > 1)
                    {
                        string maPPLK = strValue[0];
                        string tenPPLK = strValue[1];
                        dic.Add(maPPLK, tenPPLK);
                    }
                }
                return dic;
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodInfo.GetCurrentMethod().Name, ex);
                return null;
            }
        }

        /// <summary>
        /// Danh muc PPLK
        /// </summary>
        /// <returns></returns>
        public static Dictionary<string, string> GetDMPPLKND132()
        {
            // Same parsing as GetDMPPLK but from Catalogue_PPDG_TNDN_ND132.xml, and duplicates
            // likewise throw and return null.
            try
            {
                string DMThueSuatPath = HTKKConfig.INTERFACE_INI + @"\Catalogue_PPDG_TNDN_ND132.xml";
                Dictionary<string, string> dic = new Dictionary<string, string>();

                XmlDocument xdoc = new XmlDocument();
                if (!File.Exists(DMThueSuatPath)) return null;

                xdoc.Load(DMThueSuatPath);
                XmlNodeList listNode = xdoc.GetElementsByTagName("Item");
                foreach (XmlNode node in listNode)
                {
                    string value = node.Attributes["Value"].Value;
                    string[] strValue = Regex.Split(value, "###");
                    if (strValue.Length > 1)
                    {
                        string maPPLK = strValue[0];
                        string tenPPLK = strValue[1];
                        dic.Add(maPPLK, tenPPLK);
                    }
                }
                return dic;
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodInfo.GetCurrentMethod().Name, ex);
                return null;
            }
        }
        /// <summary>
        /// Danh muc TM
        /// </summary>
        /// <returns></returns>
        public static Dictionary<string, string> GetDMTM()
        {
            // Reads Catalogue_DM_NNKD.xml but keeps only rows whose first field is "01_GTGT",
            // mapping the second field to the third.
            try
            {
                string DMThueSuatPath = HTKKConfig.INTERFACE_INI + @"\Catalogue_DM_NNKD.xml";
                Dictionary<string, string> dic = new Dictionary<string, string>();

                XmlDocument xdoc = new XmlDocument();
                if (!File.Exists(DMThueSuatPath)) return null;

                xdoc.Load(DMThueSuatPath);
                XmlNodeList listNode = xdoc.GetElementsByTagName("Item");
                foreach (XmlNode node in listNode)
                {
                    string value = node.Attributes["Value"].Value;
                    string[] strValue = Regex.Split(value, "###");
                    if (strValue.Length > 1)
                    {
                        // The comparison is exact and case-sensitive. For example,
                        // "01_GTGT###A###B" adds A→B. A matching item with only two fields passes
                        // the length check, then indexing field 2 throws, and the method returns
                        // null.
                        if (strValue[0].Equals("01_GTGT"))
                        {
                            string maTM = strValue[1];
                            string tenTM = strValue[2];
                            dic.Add(maTM, tenTM);
                        }
                    }
                }
                return dic;
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodInfo.GetCurrentMethod().Name, ex);
                return null;
            }
        }

        /// <summary>
        /// Reads the shared DM_DUNG_CHUNG.xml, where each Map element groups items under a
        /// Controltype. Only the Maps whose Controltype equals the argument contribute. An unknown
        /// controlType yields an empty dictionary, and several Maps with the same type are merged,
        /// so a code repeated across them throws and gives null.
        /// </summary>
        public static Dictionary<string, string> GetDMDungChung(string controlType)
        {
            try
            {
                string DMDungChung = HTKKConfig.INTERFACE_INI + @"\DM_DUNG_CHUNG.xml";

                Dictionary<string, string> dic = new Dictionary<string, string>();

                XmlDocument xdoc = new XmlDocument();
                if (!File.Exists(DMDungChung)) return null;

                xdoc.Load(DMDungChung);
                XmlNodeList listNodeMap = xdoc.GetElementsByTagName("Map");
                foreach (XmlNode nodeMap in listNodeMap)
                {
                    // Every Map must carry Controltype, including Maps that would not match;
                    // otherwise the read fails and the method returns null. The comparison is
                    // ordinal and case-sensitive.
                    string nodektype = nodeMap.Attributes["Controltype"].Value;
                    if (controlType == nodektype)
                    {
                        // Every child node of a matching Map is read, so each must have a Value
                        // attribute. There is no length check here, so a Value without "###" makes
                        // indexing field 1 throw and the method return null.
                        foreach (XmlNode node in nodeMap.ChildNodes)
                        {
                            string value = node.Attributes["Value"].Value;
                            string[] strValue = Regex.Split(value, "###");
                            string maquocgia = strValue[0];
                            string tenquocgia = strValue[1];
                            dic.Add(maquocgia, tenquocgia);
                        }
                    }
                }
                return dic;
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodInfo.GetCurrentMethod().Name, ex);
                return null;
            }
        }

        /// <summary>
        /// Reads DM_loai_HH_Dich_Vu.xml as code to name, with no duplicate guard.
        /// </summary>
        public static Dictionary<string, string> GetDMHangHoaGTGT()
        {
            try
            {
                string DMThueSuatPath = HTKKConfig.INTERFACE_INI + @"\DM_loai_HH_Dich_Vu.xml";
                Dictionary<string, string> dic = new Dictionary<string, string>();

                XmlDocument xdoc = new XmlDocument();
                if (!File.Exists(DMThueSuatPath)) return null;

                xdoc.Load(DMThueSuatPath);
                XmlNodeList listNode = xdoc.GetElementsByTagName("Item");
                foreach (XmlNode node in listNode)
                {
                    string value = node.Attributes["Value"].Value;
                    string[] strValue = Regex.Split(value, "###");
                    if (strValue.Length > 1)
                    {
                        string maDVHH = strValue[0];
                        string tenDVHH = strValue[1];
                        dic.Add(maDVHH, tenDVHH);
                    }
                }
                return dic;
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodInfo.GetCurrentMethod().Name, ex);
                return null;
            }
        }

        /// <summary>
        /// The ID selects which tax-rate file is read. A null ID throws inside the try and gives a
        /// logged null.
        /// </summary>
        public static Dictionary<string, string> GetDMThueSuatGTGT(string ID)
        {
            try
            {
                string DMThueSuatPath = "";
                // Only "01" and "71" set a path. Any other ID leaves it empty, File.Exists("") is
                // false, and the method returns null without logging.
                if (ID.Equals("01"))
                {
                    DMThueSuatPath = HTKKConfig.INTERFACE_INI + @"\DM_thue_suat_01_GTGT.xml";
                }
                else if (ID.Equals("71"))
                {
                    DMThueSuatPath = HTKKConfig.INTERFACE_INI + @"\DM_thue_suat_GTGT.xml";
                }
                Dictionary<string, string> dic = new Dictionary<string, string>();

                XmlDocument xdoc = new XmlDocument();
                if (!File.Exists(DMThueSuatPath)) return null;

                xdoc.Load(DMThueSuatPath);
                XmlNodeList listNode = xdoc.GetElementsByTagName("Item");
                foreach (XmlNode node in listNode)
                {
                    string value = node.Attributes["Value"].Value;
                    string[] strValue = Regex.Split(value, "###");
                    if (strValue.Length > 1)
                    {
                        string thuesuatID = strValue[0];
                        string thuesuatName = strValue[1];
                        dic.Add(thuesuatID, thuesuatName);
                    }
                }
                return dic;
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodInfo.GetCurrentMethod().Name, ex);
                return null;
            }
        }

        /// <summary>
        /// Danh mục loại tem rượu
        /// </summary>
        /// <returns></returns>
        public static Dictionary<string, string> DMLoaiTemRuou()
        {
            // There is no File.Exists check, so a missing Catalogue_loai_Tem_ruou.xml makes Load
            // throw, which is logged and returns null. The first field of each Value is ignored.
            try
            {
                Dictionary<string, string> dic = new Dictionary<string, string>();
                string xmlPath = HTKKConfig.INTERFACE_INI + @"\Catalogue_loai_Tem_ruou.xml";
                XmlDocument xdoc = new XmlDocument();
                xdoc.Load(xmlPath);
                XmlNodeList listNode = xdoc.GetElementsByTagName("Item");
                foreach (XmlNode node in listNode)
                {
                    string value = node.Attributes["Value"].Value;
                    string[] strValue = Regex.Split(value, "###");
                    // Fields 1 and 2 are used, so every Item needs at least three fields. For
                    // example, "P###M###N" adds M→N.
                    string Matem = strValue[1];
                    string Tentem = strValue[2];
                    dic.Add(Matem, Tentem);
                }
                return dic;
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodInfo.GetCurrentMethod().Name, ex);
                return null;
            }
        }

        /// <summary>
        /// Danh mục ghi chú trên tem rượu
        /// </summary>
        /// <returns></returns>
        public static Dictionary<string, string> DMGhiChuTemRuou()
        {
            // Loads Catalogue_ghi_chu_tem_ruou.xml without an existence check. Every Item must
            // contain the separator, or indexing field 1 throws and nothing is returned.
            try
            {
                Dictionary<string, string> dic = new Dictionary<string, string>();
                string xmlPath = HTKKConfig.INTERFACE_INI + @"\Catalogue_ghi_chu_tem_ruou.xml";
                XmlDocument xdoc = new XmlDocument();
                xdoc.Load(xmlPath);
                XmlNodeList listNode = xdoc.GetElementsByTagName("Item");
                foreach (XmlNode node in listNode)
                {
                    string value = node.Attributes["Value"].Value;
                    string[] strValue = Regex.Split(value, "###");
                    string Matem = strValue[0];
                    string Tentem = strValue[1];
                    dic.Add(Matem, Tentem);
                }
                return dic;
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodInfo.GetCurrentMethod().Name, ex);
                return null;
            }
        }

        /// <summary>
        /// Danh mục loại loại tiền tệ old
        /// </summary>
        /// <returns></returns>
        public static Dictionary<string, string> DMLoaiTienTe()
        {
            // Reads Catalogue_don_vi_tien.xml, the counterpart of DMLoaiTienTeNew, which uses
            // Catalogue_don_vi_tien_new.xml. Both split the same way, and a missing file or
            // duplicate code makes either return null after logging.
            try
            {
                Dictionary<string, string> dic = new Dictionary<string, string>();
                string xmlPath = HTKKConfig.INTERFACE_INI + @"\Catalogue_don_vi_tien.xml";
                XmlDocument xdoc = new XmlDocument();
                xdoc.Load(xmlPath);
                XmlNodeList listNode = xdoc.GetElementsByTagName("Item");
                foreach (XmlNode node in listNode)
                {
                    string value = node.Attributes["Value"].Value;
                    string[] strValue = Regex.Split(value, "###");
                    string maDVT = strValue[0];
                    string tenDVT = strValue[1];
                    dic.Add(maDVT, tenDVT);
                }
                return dic;
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodInfo.GetCurrentMethod().Name, ex);
                return null;
            }
        }


        /// <summary>
        /// Danh mục loại loại tiền tệ new
        /// </summary>
        /// <returns></returns>
        public static Dictionary<string, string> DMLoaiTienTeNew()
        {
            // Same parsing as DMLoaiTienTe, from Catalogue_don_vi_tien_new.xml.
            try
            {
                Dictionary<string, string> dic = new Dictionary<string, string>();
                string xmlPath = HTKKConfig.INTERFACE_INI + @"\Catalogue_don_vi_tien_new.xml";
                XmlDocument xdoc = new XmlDocument();
                xdoc.Load(xmlPath);
                XmlNodeList listNode = xdoc.GetElementsByTagName("Item");
                foreach (XmlNode node in listNode)
                {
                    string value = node.Attributes["Value"].Value;
                    string[] strValue = Regex.Split(value, "###");
                    string maDVT = strValue[0];
                    string tenDVT = strValue[1];
                    dic.Add(maDVT, tenDVT);
                }
                return dic;
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodInfo.GetCurrentMethod().Name, ex);
                return null;
            }
        }

        /// <summary>
        /// Loads Catalogue_thue_suat_HDDT.xml, skipping the first field and mapping field 1 to
        /// field 2. Each Item therefore needs three fields, and a repeated code throws and gives
        /// null.
        /// </summary>
        public static Dictionary<string, string> DMThueSuat()
        {
            try
            {
                Dictionary<string, string> dic = new Dictionary<string, string>();
                string xmlPath = HTKKConfig.INTERFACE_INI + @"\Catalogue_thue_suat_HDDT.xml";
                XmlDocument xdoc = new XmlDocument();
                xdoc.Load(xmlPath);
                XmlNodeList listNode = xdoc.GetElementsByTagName("Item");
                foreach (XmlNode node in listNode)
                {
                    string value = node.Attributes["Value"].Value;
                    string[] strValue = Regex.Split(value, "###");
                    string maThueSuat = strValue[1];
                    string tenThueSuat = strValue[2];
                    dic.Add(maThueSuat, tenThueSuat);
                }
                return dic;
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodInfo.GetCurrentMethod().Name, ex);
                return null;
            }
        }

        /// <summary>
        /// Danh muc mo khoang san
        /// </summary>
        /// <returns></returns>
        public static Dictionary<string, string> DMMo()
        {
            // Loads DM_MO_KHOANG_SAN.xml without an existence check. A missing file, an Item
            // without "###" or a repeated code all end in a logged null.
            try
            {
                Dictionary<string, string> dic = new Dictionary<string, string>();
                string DM_MO_KHOANG_SAN_Path = HTKKConfig.INTERFACE_INI + @"\DM_MO_KHOANG_SAN.xml";

                XmlDocument xdoc = new XmlDocument();
                xdoc.Load(DM_MO_KHOANG_SAN_Path);
                XmlNodeList listNode = xdoc.GetElementsByTagName("Item");
                foreach (XmlNode node in listNode)
                {
                    string value = node.Attributes["Value"].Value;
                    string[] strValue = Regex.Split(value, "###");
                    string maMo = strValue[0];
                    string maMoTen = strValue[1];
                    dic.Add(maMo, maMoTen);
                }
                return dic;
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodInfo.GetCurrentMethod().Name, ex);
                return null;
            }
        }

        /// <summary>
        /// Danh muc LoaiDat
        /// </summary>
        /// <returns></returns>
        public static Dictionary<string, string> DMLoaiDat()
        {
            // Same field-0-to-field-1 parsing from Catalogue_LoaiDat.xml, with every Item required
            // to contain the separator.
            try
            {
                Dictionary<string, string> dic = new Dictionary<string, string>();
                string DMLoaiDat_Path = HTKKConfig.INTERFACE_INI + @"\Catalogue_LoaiDat.xml";

                XmlDocument xdoc = new XmlDocument();
                xdoc.Load(DMLoaiDat_Path);
                XmlNodeList listNode = xdoc.GetElementsByTagName("Item");
                foreach (XmlNode node in listNode)
                {
                    string value = node.Attributes["Value"].Value;
                    string[] strValue = Regex.Split(value, "###");
                    string maLoaiDat = strValue[0];
                    string tenLoaiDat = strValue[1];
                    dic.Add(maLoaiDat, tenLoaiDat);
                }
                return dic;
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodInfo.GetCurrentMethod().Name, ex);
                return null;
            }
        }

        /// <summary>
        /// Danh muc HangDat
        /// </summary>
        /// <returns></returns>
        public static Dictionary<string, string> DMHangDat()
        {
            // Same parsing from Catalogue_HangDat.xml. A null return always comes with a log
            // entry, since Load itself reports a missing file.
            try
            {
                Dictionary<string, string> dic = new Dictionary<string, string>();
                string DMHangDat_Path = HTKKConfig.INTERFACE_INI + @"\Catalogue_HangDat.xml";

                XmlDocument xdoc = new XmlDocument();
                xdoc.Load(DMHangDat_Path);
                XmlNodeList listNode = xdoc.GetElementsByTagName("Item");
                foreach (XmlNode node in listNode)
                {
                    string value = node.Attributes["Value"].Value;
                    string[] strValue = Regex.Split(value, "###");
                    string maHangDat = strValue[0];
                    string tenHangDat = strValue[1];
                    dic.Add(maHangDat, tenHangDat);
                }
                return dic;
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodInfo.GetCurrentMethod().Name, ex);
                return null;
            }
        }

        /// <summary>
        /// Danh muc nganh nghe kinh doanh NTNN
        /// </summary>
        /// <returns></returns>
        public static Dictionary<string, string> DMNnkdNtnn()
        {
            // Same parsing from DM_NNKD_NTNN.xml, mapping the first field to the second, with no
            // duplicate guard and no length check.
            try
            {
                Dictionary<string, string> dic = new Dictionary<string, string>();
                string DM_NNKD_PATH = HTKKConfig.INTERFACE_INI + @"\DM_NNKD_NTNN.xml";

                XmlDocument xdoc = new XmlDocument();
                xdoc.Load(DM_NNKD_PATH);
                XmlNodeList listNode = xdoc.GetElementsByTagName("Item");
                foreach (XmlNode node in listNode)
                {
                    string value = node.Attributes["Value"].Value;
                    string[] strValue = Regex.Split(value, "###");
                    string maNNKD = strValue[0];
                    string tenNNKD = strValue[1];
                    dic.Add(maNNKD, tenNNKD);
                }
                return dic;
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodInfo.GetCurrentMethod().Name, ex);
                return null;
            }
        }

       
    }
}
