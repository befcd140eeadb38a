/*
 * Rewrites saved data files in place, and finds which menu versions and data files to process.
 * Each ConvertData method reads path names from attributes of a config node and loads the file. It
 * then visits every /Sections/Section whose TableID equals TablePath, finds a column position by
 * matching a RowInfo child's Path attribute, and edits that column in every RowData, whose text
 * holds values joined by ###. A per-call isHaveUpdateData flag decides whether the document is
 * written back, so a file is rewritten only when some value actually changed. GetInfoInMenu reads
 * menu.xml for a menu's dot-free VersionXML and a sheet's DataFile name, which GetAllPathDatafile
 * uses to list matching files in the data folder.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.IO;
using FarPoint.Win.Spread.Model;
using TAX.HTKK.Business;
using System.Xml;
using System.Runtime.CompilerServices;
using System.Reflection;
using TAX.HTKK.Utilities.Core;

namespace HTKK
{
    public partial class WinFnProcess
    {
        /// <summary>
        /// Copies the Value of the Header child whose ID equals HeaderPath into the column whose
        /// RowInfo Path equals Subline, in every RowData of each matching table. The id, typeConfig
        /// and sheetIndexConfig arguments are not read here. Any exception, such as from a missing
        /// Header or RowInfo element, ends the call through the catch; since saving happens only at
        /// the end, nothing is written then.
        /// </summary>
        public static void ConvertDataHeaderToSubline(string id, XmlNode itemConfig, int typeConfig, int sheetIndexConfig, FileInfo file)
        {
            try
            {
                // Absent attributes become empty strings, so a missing TablePath matches only a
                // Section whose TableID is empty.
                var tablePathConfig = itemConfig.Attributes["TablePath"] != null ? itemConfig.Attributes["TablePath"].Value.Trim() : "";
                var headerPathConfig = itemConfig.Attributes["HeaderPath"] != null ? itemConfig.Attributes["HeaderPath"].Value.Trim() : "";
                var subline = itemConfig.Attributes["Subline"] != null ? itemConfig.Attributes["Subline"].Value.Trim() : "";

                //Đọc file và thực hiện as sau:
                //1. Tìm Table = tableid trong file
                //2. Tìm đến RowData có Key = Headerid
                //3. tìm vị trí trong RowInfo: Mấy chủ tài khoản để lấy rowData phù hợp, lấy giá trị ở Header, thưc hiện ghi vào dòng gán của rowData cho phù hợp
                var doc = new XmlDocument();
                // The whole file is parsed into memory; every later edit works on this DOM and
                // reaches disk only through the save at the end.
                doc.Load(file.FullName);
                var nodes = doc.SelectNodes("/Sections/Section");
                if (nodes == null) return;
                // Several Sections can share the TableID; each is processed in turn and all their
                // edits go into the same save.
                var nodeRightTables = nodes.Cast<XmlNode>().Where(x => x.Attributes["TableID"] != null && x.Attributes["TableID"].Value == tablePathConfig);
                // With no matching table the method returns before any write, leaving the file
                // untouched.
                if (nodeRightTables == null || nodeRightTables.Count() == 0) return;
                // Set only when a stored value differs from the new one, so rebuilding InnerText
                // with identical content never causes a save.
                var isHaveUpdateData = false;
                foreach (var nodeRightTable in nodeRightTables)
                {
                    // Enumerating the Section node walks its direct children, so RowData, Header
                    // and RowInfo are found only one level below it.
                    var rowDataNodes = nodeRightTable.Cast<XmlNode>().Where(x => x.Name == "RowData");
                    if (rowDataNodes == null || rowDataNodes.Count() == 0) continue;

                    var headerNode = nodeRightTable.Cast<XmlNode>().FirstOrDefault(x => x.Name == "Header");
                    var rightHeader = headerNode.Cast<XmlNode>().FirstOrDefault(x => x.Attributes["ID"] != null && x.Attributes["ID"].Value == headerPathConfig);
                    // A table without the configured header, or a header with no Value attribute,
                    // is left as it is.
                    if (rightHeader == null || rightHeader.Attributes["Value"] == null)
                    {
                        continue;
                    }

                    var rowInfoNode = nodeRightTable.Cast<XmlNode>().FirstOrDefault(x => x.Name == "RowInfo");
                    // The trimmed header value is what every row receives in the target column.
                    var valueHeaderRow = rightHeader.Attributes["Value"].Value.Trim();
                    //xac dinh index
                    for (var i = 0; i < rowInfoNode.ChildNodes.Count; i++)
                    {
                        // The RowInfo child's position i is taken as the column position in each
                        // row's ###-separated text; if several children carry the Subline path,
                        // each of those columns is overwritten.
                        if (rowInfoNode.ChildNodes[i] != null &&
                            rowInfoNode.ChildNodes[i].Attributes["Path"] != null &&
                            rowInfoNode.ChildNodes[i].Attributes["Path"].Value.Trim() == subline)
                        {
                            foreach (var rowDataNode in rowDataNodes)
                            {
                                //tiến hành update các dòng vào
                                //thuc hien update gia tri o dong data rowDataNode tai vi tri i thanh: valueHeaderRow
                                var lstValueAddPath = GeneralFunctions.SplitString2(rowDataNode.InnerText, "###");
                                // Rows with too few values for column i are left without the
                                // value, though their text is still rebuilt below. Example: if
                                // Subline is the third RowInfo child (i = 2) and a row reads
                                // a###b###c, then c becomes the header value.
                                if (lstValueAddPath.Count > i)
                                {
                                    if (lstValueAddPath[i] != valueHeaderRow)
                                    {
                                        lstValueAddPath[i] = valueHeaderRow;
                                        isHaveUpdateData = true;
                                    }
                                }
                                // The row text is rebuilt even when nothing changed; only the flag
                                // decides whether this reaches the file.
                                rowDataNode.InnerText = GeneralFunctions.ListToString(lstValueAddPath, "###");
                            }
                        }
                    }
                }
                //Thuc hien luu lai file data
                if (isHaveUpdateData)
                {
                    // XmlTextWriter on the same path replaces the file's contents, written as
                    // UTF-8 with indentation, so whitespace layout can differ from what was
                    // loaded.
                    using (XmlTextWriter xw = new XmlTextWriter(file.FullName, Encoding.UTF8))
                    {
                        xw.Formatting = Formatting.Indented;
                        doc.Save(xw);
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are logged under the method name and not rethrown, so callers cannot tell
                // a failed conversion from one with nothing to change.
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>
        /// For each row with a non-empty, non-zero value in the MaCQTCapCucPath column, sets the
        /// MaCQTCapChiCucPath column to the first three characters of that value followed by 00. It
        /// also fills the TenCQTCapChiCucPath column with the entry of
        /// HTKKWinDictionaryDiaDanh.CoQuanThueQuanLy under that derived code.
        /// </summary>
        public static void ConvertDataCQTChiCucTuCQTCapCucCungDong(string id, XmlNode itemConfig, int typeConfig, int sheetIndexConfig, FileInfo file)
        {
            try
            {
                var tablePathConfig = itemConfig.Attributes["TablePath"] != null ? itemConfig.Attributes["TablePath"].Value.Trim() : "";
                var maCQTCapCucPath = itemConfig.Attributes["MaCQTCapCucPath"] != null ? itemConfig.Attributes["MaCQTCapCucPath"].Value.Trim() : "";
                var maCQTCapChiCucPath = itemConfig.Attributes["MaCQTCapChiCucPath"] != null ? itemConfig.Attributes["MaCQTCapChiCucPath"].Value.Trim() : "";
                var tenCQTCapChiCucPath = itemConfig.Attributes["TenCQTCapChiCucPath"] != null ? itemConfig.Attributes["TenCQTCapChiCucPath"].Value.Trim() : "";
                //Đọc file và thực hiện as sau:
                //1. Tìm Table = tableid trong file
                //2. RowData bắt đầu
                //3. RowInfo theo index maCQTCapCucPath: giá trị theo rowdata -> maCQTCapCuc
                //4. RowInfo theo index maCQTCapChiCucPath: giá trị theo rowdata -> maCQTCapChiCuc
                //5. RowInfo theo index tenCQTCapChiCucPath: giá trị theo rowdata -> tenCQTCapChiCuc

                var doc = new XmlDocument();
                // As in ConvertDataHeaderToSubline, all edits stay in memory until the single save
                // at the end.
                doc.Load(file.FullName);
                var nodes = doc.SelectNodes("/Sections/Section");
                if (nodes == null) return;
                var nodeRightTables = nodes.Cast<XmlNode>().Where(x => x.Attributes["TableID"] != null && x.Attributes["TableID"].Value == tablePathConfig);
                if (nodeRightTables == null || nodeRightTables.Count() == 0) return;
                var isHaveUpdateData = false;
                foreach (var nodeRightTable in nodeRightTables)
                {
                    var rowDataNodes = nodeRightTable.Cast<XmlNode>().Where(x => x.Name == "RowData");
                    if (rowDataNodes == null || rowDataNodes.Count() == 0) continue;
                    var rowInfoNode = nodeRightTable.Cast<XmlNode>().FirstOrDefault(x => x.Name == "RowInfo");
                    // Tables without RowInfo are skipped, since column positions come only from
                    // its children.
                    if (rowInfoNode == null) 
                    { 
                        continue; 
                    }
                    //xac dinh index
                    var indexMaCQTCapCuc = rowInfoNode.ChildNodes.Cast<XmlNode>().ToList().FindIndex(x => x.Attributes.GetNamedItem("Path") != null && x.Attributes.GetNamedItem("Path").InnerText == maCQTCapCucPath);
                    var indexMaCQTCapChiCuc = rowInfoNode.ChildNodes.Cast<XmlNode>().ToList().FindIndex(x => x.Attributes.GetNamedItem("Path") != null && x.Attributes.GetNamedItem("Path").InnerText == maCQTCapChiCucPath);
                    var indexTenCQTCapChiCuc = rowInfoNode.ChildNodes.Cast<XmlNode>().ToList().FindIndex(x => x.Attributes.GetNamedItem("Path") != null && x.Attributes.GetNamedItem("Path").InnerText == tenCQTCapChiCucPath);

                    // Without the source column nothing in this table can be derived, so the whole
                    // table is skipped.
                    if (indexMaCQTCapCuc < 0)
                    {
                        continue;
                    }
                    foreach (var rowDataNode in rowDataNodes)
                    {
                        //tiến hành update các dòng vào
                        var lstValueAddPath = GeneralFunctions.SplitString2(rowDataNode.InnerText, "###");
                        // A row with fewer values than the source column index throws here, and
                        // the catch then drops every edit of the call, as nothing has been saved
                        // yet.
                        var maCQTCapCuc = lstValueAddPath[indexMaCQTCapCuc];//044
                        // Empty or 0 values mean there is no code to derive from; such rows keep
                        // all their columns as they are.
                        if (string.IsNullOrEmpty(maCQTCapCuc) || maCQTCapCuc == "0") continue;
                        // Worked example: a source value of 12345 gives 12300. A value shorter
                        // than three characters makes Substring throw, ending the call through the
                        // catch.
                        var maCQTCapChiCuc = maCQTCapCuc.Substring(0, 3) + "00"; //04400
                        // This is checked per row but depends only on the table, so a missing
                        // target column makes every row of the table skip without change.
                        if (indexMaCQTCapChiCuc < 0)
                        {
                            continue;
                        }
                        // The name column is written only when the code column changes, so a row
                        // whose code already matches keeps whatever name it holds.
                        if (lstValueAddPath[indexMaCQTCapChiCuc] != maCQTCapChiCuc)
                        {
                            lstValueAddPath[indexMaCQTCapChiCuc] = maCQTCapChiCuc;//04400
                            // The name is looked up with the indexer by the derived code, with no
                            // key check beforehand.
                            var tenCqtCc = HTKKWinDictionaryDiaDanh.CoQuanThueQuanLy[maCQTCapChiCuc];//Chi cục thuế Quân Hoàn Kiếm 
                            // When the name column is absent only the code is updated.
                            if (indexTenCQTCapChiCuc >= 0) lstValueAddPath[indexTenCQTCapChiCuc] = tenCqtCc;
                            isHaveUpdateData = true;
                        }
                        rowDataNode.InnerText = GeneralFunctions.ListToString(lstValueAddPath, "###");
                    }
                }
                //Thuc hien luu lai file data
                if (isHaveUpdateData)
                {
                    using (XmlTextWriter xw = new XmlTextWriter(file.FullName, Encoding.UTF8))
                    {
                        xw.Formatting = Formatting.Indented;
                        doc.Save(xw);
                    }
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>
        /// Fills province and district columns from the office code columns of each row. The
        /// province code is the first three characters of the dot-free MaCQTCapCucPath value and
        /// the province name comes from dicTinhTP; the district code and name come from
        /// dicQuanHuyen keyed by the dot-free MaCQTCapChiCucPath value. Each of the four target
        /// columns is optional and is written only when present and different.
        /// </summary>
        public static void ConvertDataTinhHuyenTuCQTCungDong(string id, XmlNode itemConfig, int typeConfig, int sheetIndexConfig, FileInfo file)
        {
            try
            {
                var tablePathConfig = itemConfig.Attributes["TablePath"] != null ? itemConfig.Attributes["TablePath"].Value.Trim() : "";
                var maCQTCapCucPath = itemConfig.Attributes["MaCQTCapCucPath"] != null ? itemConfig.Attributes["MaCQTCapCucPath"].Value.Trim() : "";
                var maCQTCapChiCucPath = itemConfig.Attributes["MaCQTCapChiCucPath"] != null ? itemConfig.Attributes["MaCQTCapChiCucPath"].Value.Trim() : "";
                var tenTinhPath = itemConfig.Attributes["TenTinhPath"] != null ? itemConfig.Attributes["TenTinhPath"].Value.Trim() : "";
                var maTinhPath = itemConfig.Attributes["MaTinhPath"] != null ? itemConfig.Attributes["MaTinhPath"].Value.Trim() : "";
                var tenHuyenPath = itemConfig.Attributes["TenHuyenPath"] != null ? itemConfig.Attributes["TenHuyenPath"].Value.Trim() : "";
                var maHuyenPath = itemConfig.Attributes["MaHuyenPath"] != null ? itemConfig.Attributes["MaHuyenPath"].Value.Trim() : "";
                //Đọc file và thực hiện as sau:
                //1. Tìm Table = tableid trong file
                //2. RowData bắt đầu
                //3. RowInfo theo index maCQTCapCucPath: giá trị theo rowdata -> maCQTCapCuc
                //4. RowInfo theo index maCQTCapChiCucPath: giá trị theo rowdata -> maCQTCapChiCuc
                //5. RowInfo theo index tenTinhPath: giá trị theo rowdata -> tenTinh
                //6. RowInfo theo index maTinhPath: giá trị theo rowdata -> maTinh
                //7. RowInfo theo index tenHuyenPath: giá trị theo rowdata -> tenHuyen
                //8. RowInfo theo index maHuyenPath: giá trị theo rowdata -> maHuyen

                var doc = new XmlDocument();
                doc.Load(file.FullName);
                var nodes = doc.SelectNodes("/Sections/Section");
                if (nodes == null) return;
                var nodeRightTables = nodes.Cast<XmlNode>().Where(x => x.Attributes["TableID"] != null && x.Attributes["TableID"].Value == tablePathConfig);
                if (nodeRightTables == null || nodeRightTables.Count() == 0) return;
                var isHaveUpdateData = false;
                foreach (var nodeRightTable in nodeRightTables)
                {
                    var rowDataNodes = nodeRightTable.Cast<XmlNode>().Where(x => x.Name == "RowData");
                    if (rowDataNodes == null || rowDataNodes.Count() == 0) continue;
                    var rowInfoNode = nodeRightTable.Cast<XmlNode>().FirstOrDefault(x => x.Name == "RowInfo");
                    if (rowInfoNode == null)
                    {
                        continue;
                    }
                    //xac dinh index
                    var indexMaCQTCapCuc = rowInfoNode.ChildNodes.Cast<XmlNode>().ToList().FindIndex(x => x.Attributes.GetNamedItem("Path") != null && x.Attributes.GetNamedItem("Path").InnerText == maCQTCapCucPath);
                    var indexMaCQTCapChiCuc = rowInfoNode.ChildNodes.Cast<XmlNode>().ToList().FindIndex(x => x.Attributes.GetNamedItem("Path") != null && x.Attributes.GetNamedItem("Path").InnerText == maCQTCapChiCucPath);
                    var indexTenTinh = rowInfoNode.ChildNodes.Cast<XmlNode>().ToList().FindIndex(x => x.Attributes.GetNamedItem("Path") != null && x.Attributes.GetNamedItem("Path").InnerText == tenTinhPath);
                    var indexMaTinh = rowInfoNode.ChildNodes.Cast<XmlNode>().ToList().FindIndex(x => x.Attributes.GetNamedItem("Path") != null && x.Attributes.GetNamedItem("Path").InnerText == maTinhPath);
                    var indexTenHuyen = rowInfoNode.ChildNodes.Cast<XmlNode>().ToList().FindIndex(x => x.Attributes.GetNamedItem("Path") != null && x.Attributes.GetNamedItem("Path").InnerText == tenHuyenPath);
                    var indexMaHuyen = rowInfoNode.ChildNodes.Cast<XmlNode>().ToList().FindIndex(x => x.Attributes.GetNamedItem("Path") != null && x.Attributes.GetNamedItem("Path").InnerText == maHuyenPath);

                    if (indexMaCQTCapCuc < 0)
                    {
                        continue;
                    }
                    foreach (var rowDataNode in rowDataNodes)
                    {
                        var lstValueAddPath = GeneralFunctions.SplitString2(rowDataNode.InnerText, "###");
                        // Read before the dots are stripped, so the empty and 0 tests apply to the
                        // raw text.
                        var maCQTCapCuc = lstValueAddPath[indexMaCQTCapCuc];//044
                        if (string.IsNullOrEmpty(maCQTCapCuc) || maCQTCapCuc == "0") continue;

                        // With no MaCQTCapChiCucPath column the district code is empty, which
                        // later sets the district code and name columns to empty.
                        var maCQTCapChiCuc = indexMaCQTCapChiCuc < 0 ? "" : lstValueAddPath[indexMaCQTCapChiCuc];//04400
                        // Dots are removed before any prefix is taken. Example: 1.2345 becomes
                        // 12345, so the province code is 123.
                        maCQTCapCuc = maCQTCapCuc.Replace(".", "");
                        // The three-character Substring below throws when the stripped code is
                        // shorter than that, ending the call through the catch without saving.
                        maCQTCapChiCuc = maCQTCapChiCuc.Replace(".", "");

                        //tiến hành update các dòng vào

                        var maTinh = maCQTCapCuc.Substring(0, 3);//Lay 3 so dau
                        //Lay ma Huyen theo ma chi cuc
                        var tenTinhSetter = "";
                        // The setters default to empty, so a code with no dictionary match clears
                        // the matching name or code column instead of keeping the old value.
                        var maHuyenSetter = "";
                        var tenHuyenSetter = "";
                        if (!string.IsNullOrEmpty(maTinh))
                        {
                            //tim ma tinh
                            var kvp = HTKKWinDictionaryDiaDanh.dicTinhTP.FirstOrDefault(x => GeneralFunctions.EndsWith2(maTinh,x.Value));
                            // FirstOrDefault on a dictionary yields a default pair with a null key
                            // when nothing matches, so this check leaves the name empty.
                            if (!string.IsNullOrEmpty(kvp.Key)) tenTinhSetter = kvp.Key;
                        }
                        if (!string.IsNullOrEmpty(maCQTCapChiCuc))
                        {
                            // The district code is kept only if the dot-free chi cuc code is
                            // itself a key of dicQuanHuyen, whose value is the district name.
                            maHuyenSetter = HTKKWinDictionaryDiaDanh.dicQuanHuyen.ContainsKey(maCQTCapChiCuc) ? maCQTCapChiCuc : "";
                            if (!string.IsNullOrEmpty(maHuyenSetter))
                                tenHuyenSetter = HTKKWinDictionaryDiaDanh.dicQuanHuyen[maHuyenSetter];
                        }
                        // Unlike ConvertDataCQTChiCucTuCQTCapCucCungDong, each column is compared
                        // on its own, so names are refreshed even when codes already match.
                        if (indexTenTinh >=0 && lstValueAddPath[indexTenTinh] != tenTinhSetter)
                        {
                            lstValueAddPath[indexTenTinh] = tenTinhSetter;
                            isHaveUpdateData = true;
                        }

                        // The province code is written even when no province name was found for
                        // it.
                        if (indexMaTinh >=0 && lstValueAddPath[indexMaTinh] != maTinh)
                        {
                            lstValueAddPath[indexMaTinh] = maTinh;
                            isHaveUpdateData = true;
                        }

                        if (indexTenHuyen >=0 && lstValueAddPath[indexTenHuyen] != tenHuyenSetter)
                        {
                            lstValueAddPath[indexTenHuyen] = tenHuyenSetter;
                            isHaveUpdateData = true;
                        }

                        if (indexMaHuyen >=0 && lstValueAddPath[indexMaHuyen] != maHuyenSetter)
                        {
                            lstValueAddPath[indexMaHuyen] = maHuyenSetter;//04400
                            isHaveUpdateData = true;
                        }
                        // The rebuilt text goes back into the DOM; only the flag decides whether
                        // it is saved.
                        rowDataNode.InnerText = GeneralFunctions.ListToString(lstValueAddPath, "###");
                    }
                }
                //Thuc hien luu lai file data
                if (isHaveUpdateData)
                {
                    using (XmlTextWriter xw = new XmlTextWriter(file.FullName, Encoding.UTF8))
                    {
                        xw.Formatting = Formatting.Indented;
                        doc.Save(xw);
                    }
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>
        /// Sets the MaTieuMucPath column of each row to the code
        /// GeneralFunctions.GetMaTieuMucByMaHH returns for the row's MaHangHoaPath value and the
        /// configured LoaiHangHoa.
        /// </summary>
        public static void ConvertDataLayTieuMucTheoHH(string id, XmlNode itemConfig, int typeConfig, int sheetIndexConfig, FileInfo file)
        {
            try
            {
                var tablePathConfig = itemConfig.Attributes["TablePath"] != null ? itemConfig.Attributes["TablePath"].Value.Trim() : "";
                var maHangHoaPath = itemConfig.Attributes["MaHangHoaPath"] != null ? itemConfig.Attributes["MaHangHoaPath"].Value.Trim() : "";
                var loaiHangHoa = itemConfig.Attributes["LoaiHangHoa"] != null ? itemConfig.Attributes["LoaiHangHoa"].Value.Trim() : "";
                var maTieuMucPath = itemConfig.Attributes["MaTieuMucPath"] != null ? itemConfig.Attributes["MaTieuMucPath"].Value.Trim() : "";
                //Đọc file và thực hiện as sau:
                //1. Tìm Table = tableid trong file
                //2. RowData bắt đầu
                if (string.IsNullOrEmpty(loaiHangHoa)) return;
                // A config without LoaiHangHoa has already returned above, before the file is
                // opened.
                var doc = new XmlDocument();
                doc.Load(file.FullName);
                var nodes = doc.SelectNodes("/Sections/Section");
                if (nodes == null) return;
                var nodeRightTables = nodes.Cast<XmlNode>().Where(x => x.Attributes["TableID"] != null && x.Attributes["TableID"].Value == tablePathConfig);
                if (nodeRightTables == null || nodeRightTables.Count() == 0) return;
                var isHaveUpdateData = false;
                foreach (var nodeRightTable in nodeRightTables)
                {
                    var rowDataNodes = nodeRightTable.Cast<XmlNode>().Where(x => x.Name == "RowData");
                    if (rowDataNodes == null || rowDataNodes.Count() == 0) continue;
                    var rowInfoNode = nodeRightTable.Cast<XmlNode>().FirstOrDefault(x => x.Name == "RowInfo");
                    if (rowInfoNode == null)
                    {
                        continue;
                    }
                    //xac dinh index
                    var indexMaHangHoa = rowInfoNode.ChildNodes.Cast<XmlNode>().ToList().FindIndex(x => x.Attributes.GetNamedItem("Path") != null && x.Attributes.GetNamedItem("Path").InnerText == maHangHoaPath);
                    var indexMaTieuMucPath = rowInfoNode.ChildNodes.Cast<XmlNode>().ToList().FindIndex(x => x.Attributes.GetNamedItem("Path") != null && x.Attributes.GetNamedItem("Path").InnerText == maTieuMucPath);
                    // A table without the goods code column is skipped. A missing MaTieuMucPath
                    // column is checked only per row, so rows are still read but never changed.
                    if (indexMaHangHoa < 0)
                    {
                        continue;
                    }

                    foreach (var rowDataNode in rowDataNodes)
                    {
                        //tiến hành update các dòng vào
                        var lstValueAddPath = GeneralFunctions.SplitString2(rowDataNode.InnerText, "###");
                        var valueHangHoa = lstValueAddPath[indexMaHangHoa];
                        // Rows with an empty goods code keep their current code column.
                        if (string.IsNullOrEmpty(valueHangHoa)) continue;

                        // Called for every non-empty row, even when the target column is absent.
                        var valueTieuMuc = GeneralFunctions.GetMaTieuMucByMaHH(valueHangHoa, loaiHangHoa);
                        if (indexMaTieuMucPath >= 0 && lstValueAddPath[indexMaTieuMucPath] != valueTieuMuc)
                        {
                            lstValueAddPath[indexMaTieuMucPath] = valueTieuMuc;
                            isHaveUpdateData = true;
                        }
                        rowDataNode.InnerText = GeneralFunctions.ListToString(lstValueAddPath, "###");
                    }
                }
                //Thuc hien luu lai file data
                if (isHaveUpdateData)
                {
                    using (XmlTextWriter xw = new XmlTextWriter(file.FullName, Encoding.UTF8))
                    {
                        xw.Formatting = Formatting.Indented;
                        doc.Save(xw);
                    }
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>
        /// Writes the configured ValueStatic into the column whose RowInfo Path equals MCTPath, in
        /// every RowData of each matching table. A missing ValueStatic attribute becomes an empty
        /// string, so that column is then cleared in every row.
        /// </summary>
        public static void ConvertDataSetDataStatic(string id, XmlNode itemConfig, int typeConfig, int sheetIndexConfig, FileInfo file)
        {
            try
            {
                var tablePathConfig = itemConfig.Attributes["TablePath"] != null ? itemConfig.Attributes["TablePath"].Value.Trim() : "";
                var mctPath = itemConfig.Attributes["MCTPath"] != null ? itemConfig.Attributes["MCTPath"].Value.Trim() : "";
                var valueStatic = itemConfig.Attributes["ValueStatic"] != null ? itemConfig.Attributes["ValueStatic"].Value.Trim() : "";
                //Đọc file và thực hiện as sau:
                //1. Tìm Table = tableid trong file
                //2. RowData bắt đầu
                if (string.IsNullOrEmpty(mctPath)) return;
                // An empty MCTPath has returned above, before the file is read.
                var doc = new XmlDocument();
                doc.Load(file.FullName);
                var nodes = doc.SelectNodes("/Sections/Section");
                if (nodes == null) return;
                var nodeRightTables = nodes.Cast<XmlNode>().Where(x => x.Attributes["TableID"] != null && x.Attributes["TableID"].Value == tablePathConfig);
                if (nodeRightTables == null || nodeRightTables.Count() == 0) return;
                var isHaveUpdateData = false;
                foreach (var nodeRightTable in nodeRightTables)
                {
                    var rowDataNodes = nodeRightTable.Cast<XmlNode>().Where(x => x.Name == "RowData");
                    if (rowDataNodes == null || rowDataNodes.Count() == 0) continue;
                    var rowInfoNode = nodeRightTable.Cast<XmlNode>().FirstOrDefault(x => x.Name == "RowInfo");
                    if (rowInfoNode == null)
                    {
                        continue;
                    }
                    //xac dinh index
                    var indexMaCQTCapCuc = rowInfoNode.ChildNodes.Cast<XmlNode>().ToList().FindIndex(x => x.Attributes.GetNamedItem("Path") != null && x.Attributes.GetNamedItem("Path").InnerText == mctPath);

                    // The index here holds the MCTPath column; when it is -1 every row is rebuilt
                    // unchanged and no save follows.
                    foreach (var rowDataNode in rowDataNodes)
                    {
                        var lstValueAddPath = GeneralFunctions.SplitString2(rowDataNode.InnerText, "###");

                        var value = indexMaCQTCapCuc >= 0 ? lstValueAddPath[indexMaCQTCapCuc] : "";
                        // Unlike the other converters, rows are not skipped for empty values;
                        // empty cells are also set to ValueStatic.
                        if (indexMaCQTCapCuc >= 0 && lstValueAddPath[indexMaCQTCapCuc] != valueStatic)
                        {
                            lstValueAddPath[indexMaCQTCapCuc] = valueStatic;
                            isHaveUpdateData = true;
                        }
                        rowDataNode.InnerText = GeneralFunctions.ListToString(lstValueAddPath, "###");
                    }
                }
                //Thuc hien luu lai file data
                if (isHaveUpdateData)
                {
                    using (XmlTextWriter xw = new XmlTextWriter(file.FullName, Encoding.UTF8))
                    {
                        xw.Formatting = Formatting.Indented;
                        doc.Save(xw);
                    }
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>
        /// Lists the XML files in the folder HTKKConfig.DATAFILES plus
        /// WinSettings.HTKKHeaderInfo.mst whose name contains dataFileMenu and ends with versionXML
        /// followed by .xml. It never returns null: on an error such as a missing folder, the error
        /// is logged and an empty list is returned.
        /// </summary>
        public static List<FileInfo> GetAllPathDatafile(string dataFileMenu, string versionXML)
        {
            var lst = new List<FileInfo>();
            try
            {
                var d = new DirectoryInfo(HTKKConfig.DATAFILES + "\\" + WinSettings.HTKKHeaderInfo.mst);
                // The wildcard only narrows by substring; the version is checked separately below.
                // Example: dataFileMenu AB and versionXML 201 keep x_AB_201.xml but drop
                // x_AB_200.xml.
                FileInfo[] Files = d.GetFiles("*" + dataFileMenu + "*.xml");
                foreach (var item in Files)
                {
                    // This expects the dot-free version that GetInfoInMenu produces. EndsWith here
                    // is case-sensitive, so a name whose extension is in capitals is dropped.
                    if (!item.Name.EndsWith(versionXML + ".xml")) continue;
                    lst.Add(item);
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
            // The caller gets its own new list, in the order GetFiles returned the files.
            return lst;
        }
        /// <summary>
        /// Lay cac thong tin tu menu
        /// </summary>
        /// <param name="id"></param>
        /// <param name="sheetIndexConfig"></param>
        /// <param name="versionXML"></param>
        /// <param name="versionKHBS"></param>
        public static void GetInfoInMenu(string id, int sheetIndexConfig, ref string versionXML, ref string versionKHBS, ref string dataFileMenu)
        {
            // Reads menu.xml from the current working directory. For the Menu whose ID equals id,
            // it sets versionXML and versionKHBS with dots removed, and sets dataFileMenu from the
            // DataFile attribute of the sheet at sheetIndexConfig. If the file or menu is missing,
            // all three ref values keep what the caller passed; if the sheet is missing, only
            // dataFileMenu does.
            try
            {
                var pathFile = "menu.xml";
                if (File.Exists(pathFile))
                {
                    var doc = new XmlDocument();
                    doc.LoadXml(HTKKFile.LoadFile(pathFile));
                    var nodes = doc.SelectNodes("/Root/Menu");
                    var nodeMenu = nodes.Cast<XmlNode>().FirstOrDefault(x => x.Attributes["ID"] != null && x.Attributes["ID"].Value == id);
                    if (nodeMenu == null) return;
                    // Dots are stripped, so a VersionXML of 2.0.1 becomes 201, the form
                    // GetAllPathDatafile compares with the end of each file name; a missing
                    // attribute gives an empty string.
                    versionXML = nodeMenu.Attributes["VersionXML"] != null ? nodeMenu.Attributes["VersionXML"].Value.Replace(".", "") : "";
                    versionKHBS = nodeMenu.Attributes["VersionKHBS"] != null ? nodeMenu.Attributes["VersionKHBS"].Value.Replace(".", "") : "";
                    // Every child of the menu is scanned, and this outer loop has no break, so
                    // when several children have a child at position sheetIndexConfig, the last
                    // one's DataFile wins.
                    foreach (XmlNode item in nodeMenu.ChildNodes)
                    {
                        // Positions count every child node; a negative or too large
                        // sheetIndexConfig never matches and leaves dataFileMenu unchanged.
                        for (var i = 0; i < item.ChildNodes.Count; i++)
                        {
                            if (i == sheetIndexConfig)
                            {
                                // A matching sheet without DataFile sets dataFileMenu to empty,
                                // and GetAllPathDatafile would then accept any .xml name with the
                                // version suffix.
                                dataFileMenu = item.ChildNodes[i].Attributes["DataFile"] != null ? item.ChildNodes[i].Attributes["DataFile"].Value.Trim() : "";
                                break;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are logged and swallowed, so ref values assigned before the failure keep
                // their new contents.
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }
    }
}
