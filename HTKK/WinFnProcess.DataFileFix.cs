/*
 * Rewrites saved declaration and catalogue XML files in place to bring older data into a newer
 * layout: it renames files to carry full day-month-year periods or a unit code, renames or drops
 * cells, refills catalogue cells and renumbers rows. Each public method asks GetAllPathDatafile
 * for the matching files, loads each with HTKKFile.LoadFile, changes the XmlDocument, and writes
 * it back as indented UTF-8. Before writing, most methods move the current file into a "BK"
 * subfolder beside it, or delete it if that backup already exists, so the earliest backup is the
 * one kept. Each method wraps its whole loop in one try block, so the first exception ends that
 * method's run and is only logged, and files already rewritten stay changed.
 */
using System;
using System.IO;
using System.Xml;
using TAX.HTKK.Business;
using TAX.HTKK.Utilities.Core;
using System.Linq;
using System.Collections.Generic;
using HTKK;

namespace HTKK
{
   public partial class WinFnProcess
    {
        /// <summary>
        /// Takes '~'-separated data file keys and, for each matching file whose path ends in two
        /// six-digit month-year parts, renames it to carry full start and end dates. For example
        /// ".._012023_032023_x.xml" becomes ".._01012023_31032023_x.xml". The XML content is saved
        /// unchanged under the new name.
        /// </summary>
        public static void FixFileNameThangToiNgay(string dataFiles, string versionXml)
        {
            try
            {
                string[] allDataFiles = dataFiles.Split('~');
                string tenFile = "";
                foreach (string dataFile in allDataFiles)
                {
                    List<FileInfo> listPath = GetAllPathDatafile(dataFile, versionXml);
                    foreach (FileInfo item in listPath)
                    {

                        // Files whose names contain these markers are left as they are.
                        if (item.Name.IndexOf("_CD_") >= 0 || item.Name.IndexOf("_DT_") >= 0 || item.Name.IndexOf("_KTN_") >= 0)
                        {
                            continue;
                        }
                        // The split runs on the full path, not just the name, so the last part
                        // holds the trailing suffix and extension, and the two period parts sit
                        // third- and second-from-last.
                        string[] fileResults = item.FullName.Split('_');
                        if (fileResults.Length < 3)
                        {
                            continue;
                        }
                        string tuThangTuNgay = fileResults[fileResults.Length - 3];
                        string denThangDenNgay = fileResults[fileResults.Length - 2];
                        // Only parts of exactly six characters (MMyyyy) are converted; a part that
                        // already has eight characters is skipped, so a second run does not change
                        // the file again.
                        if (tuThangTuNgay.Length != 6 || denThangDenNgay.Length != 6)
                        {
                            continue;
                        }
                        tuThangTuNgay = "01" + tuThangTuNgay;
                        denThangDenNgay = "01" + denThangDenNgay;
                        // ParseExact throws on non-digit text of the right length, which ends the
                        // whole run through the outer catch.
                        DateTime denNgay = DateTime.ParseExact(denThangDenNgay, "ddMMyyyy", System.Globalization.CultureInfo.CurrentCulture);
                        // Moving to the first day of the next month and back one day gives the
                        // month's last day: 01032023 becomes 01042023, then 31032023, and February
                        // 2024 gives 29022024.
                        denNgay = denNgay.AddMonths(1).AddDays(-1);
                        fileResults[fileResults.Length - 3] = tuThangTuNgay;
                        fileResults[fileResults.Length - 2] = denNgay.ToString("ddMMyyyy");
                        // The edited parts are joined back with "_" to form the new full path that
                        // the writer below creates.
                        tenFile = GeneralFunctions.ListToString(fileResults.ToList(), "_");
                        XmlDocument xml = new XmlDocument();
                        xml.LoadXml(HTKKFile.LoadFile(item.FullName));
                        string oldPath = item.DirectoryName + "\\BK\\" + item.Name;
                        // The original name is moved away or deleted before writing, so only the
                        // renamed file remains in the data folder.
                        if (!File.Exists(oldPath)) { Directory.Move(item.FullName, oldPath); } else { File.Delete(item.FullName); };
                        using (XmlTextWriter writer = new XmlTextWriter(tenFile, System.Text.Encoding.UTF8))
                        {
                            writer.Formatting = Formatting.Indented;
                            xml.Save(writer);
                        }
                    }
                }
            }
            catch (Exception ex)
            {

                HTKKFile.Log(System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
            }
        }
        /// <summary>
        /// Turns a single four-digit year part in the name into the year followed by a full-year
        /// date range, then saves the XML under the new name after backing up the original.
        /// </summary>
        public static void FixFileNameNamToiNgay(string dataFiles, string versionXml)
        {
            try
            {
                string[] allDataFiles = dataFiles.Split('~');
                string tenFile = "";
                foreach (string dataFile in allDataFiles)
                {
                    List<FileInfo> listPath = GetAllPathDatafile(dataFile, versionXml);
                    foreach (FileInfo item in listPath)
                    {
                        string[] fileResults = item.FullName.Split('_');
                        if (fileResults.Length < 3)
                        {
                            continue;
                        }
                        string nam = fileResults[fileResults.Length - 2];
                        // The length test trims the part, but the untrimmed value is what goes
                        // into the new name.
                        if (nam.Trim().Length != 4)
                        {
                            continue;
                        }
                        // For "2023" the part becomes "2023_01012023_31122023", so the name gains
                        // two extra "_" parts.
                        fileResults[fileResults.Length - 2] = nam + "_0101" + nam + "_3112" + nam;
                        tenFile = GeneralFunctions.ListToString(fileResults.ToList(), "_");
                        XmlDocument xml = new XmlDocument();
                        xml.LoadXml(HTKKFile.LoadFile(item.FullName));
                        string oldPath = item.DirectoryName + "\\BK\\" + item.Name;
                        if (!File.Exists(oldPath)) { Directory.Move(item.FullName, oldPath); } else { File.Delete(item.FullName); };
                        using (XmlTextWriter writer = new XmlTextWriter(tenFile, System.Text.Encoding.UTF8))
                        {
                            writer.Formatting = Formatting.Indented;
                            xml.Save(writer);
                        }

                    }
                }
            }
            catch (Exception ex)
            {

                HTKKFile.Log(System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
            }
        }
        /// <summary>
        /// For a fixed set of menu codes, renames each main declaration file to include the unit
        /// code read from its content, stamps it with the application version, and renames the
        /// companion files listed for that menu in the same way.
        /// </summary>
        public static void FixFileDauKhiLoaiTien()
        {
            try
            {
                // The leading and trailing '~' produce empty entries, which the check further down
                // skips.
                string allMenu = "~K2~K3~J7~E6~E7~D7~";
                string dauLoaiTien = "";
                string[] menuInfos = allMenu.Split('~');
                string versionXml, nameInfo, pathDauTien, maDonVi, tenFile = "";
                foreach (string menu in menuInfos)
                {
                    if (menu == "K2")
                    {
                        // Each list holds the name prefixes of the companion files that share the
                        // main file's naming and must be renamed together with it.
                        dauLoaiTien = "01_1_TAIN_TT80_DK~KHBS_01_01_TAIN_TT80_DK~KHBS_01_1_01_TAIN_TT80_DK";
                    }
                    else if (menu == "K3")
                    {
                        dauLoaiTien = "01_1_TNDN_TT80_DK~KHBS_01_01_TNDN_TT80_DK~KHBS_01_1_01_TNDN_TT80_DK";
                    }
                    else if (menu == "J7")
                    {
                        dauLoaiTien = "KHBS_01_01_LNCN_PSC_TT80_DK~KHBS_01_1_01_LNCN_PSC_TT80_DK";
                    }
                    else if (menu == "E6")
                    {
                        dauLoaiTien = "02_2_TAIN_TT80_DK~02_1_TAIN_TT80_DK~KHBS_01_02_TAIN_DK_TT80~KHBS_01_1_02_TAIN_DK_TT80";
                    }
                    else if (menu == "E7")
                    {
                        dauLoaiTien = "02_1_TNDN_TT80_DK~KHBS_01_02_TNDN_TT80_DK~KHBS_01_1_02_TNDN_TT80_DK";
                    }
                    else if (menu == "D7")
                    {
                        dauLoaiTien = "02_1_LNCN_PSC_TT80_DK~KHBS_01_02_LNCN_PSC_TT80_DK~KHBS_01_1_02_LNCN_PSC_TT80_DK";
                    }

                    if (menu != null && !menu.Equals(""))
                    {
                        versionXml = "";
                        nameInfo = "";
                        pathDauTien = "";
                        maDonVi = "";

                        // GetInfoInMenu fills the version and the main file prefix for this menu
                        // by reference; the prefix is then used both to find the files and to
                        // build the new names.
                        GetInfoInMenu(menu, 0, ref versionXml, ref nameInfo, ref pathDauTien);
                        List<FileInfo> listPath = GetAllPathDatafile(pathDauTien, versionXml);

                        foreach (FileInfo item in listPath)
                        {
                            // Names that already include a currency code, and KHBS files, are not
                            // treated as main files here.
                            if (item.Name.Contains("VND") || item.Name.Contains("USD"))
                            {
                                continue;
                            }


                            if (item.Name.Contains("KHBS"))
                            {
                                continue;
                            }

                            XmlDocument xml = new XmlDocument();
                            XmlDocument xmlLoaiTien = new XmlDocument();
                            xml.LoadXml(HTKKFile.LoadFile(item.FullName));
                            XmlNodeList select = xml.SelectNodes("/Sections");

                            // The version variable is reused here for the file's own Sections
                            // Version; dots are removed before comparing, so "5.1.3" becomes 513,
                            // and such files count as already converted and are skipped.
                            if (select.Count > 0)
                            {
                                versionXml = select[0].Attributes["Version"].Value;

                                versionXml = versionXml.Replace(".", "");
                                // Convert.ToInt32 throws on a version that is not made only of
                                // digits and dots, which stops the whole run.
                                if (Convert.ToInt32(versionXml) >= 513)
                                {
                                    continue;
                                }
                            }

                            maDonVi = HTKKFile.GetValueByAttributes(item.FullName, "/Sections/Section/Cells/Cell[@Path='HSoThueDTu/HSoKhaiThue/CTieuTKhaiChinh/ma_DonVi']");
                            // Inserts "_" plus the unit code after the prefix: with prefix "P" and
                            // unit "123", ".._P_2023.xml" becomes ".._P_123_2023.xml".
                            // String.Replace changes every occurrence of the prefix in the full
                            // path.
                            tenFile = item.FullName.Replace(pathDauTien, pathDauTien + "_" + maDonVi);
                            string oldPath = item.DirectoryName + "\\BK\\" + item.Name;
                            if (!File.Exists(oldPath)) { Directory.Move(item.FullName, oldPath); } else { File.Delete(item.FullName); };
                            // The new file records the current application version instead of the
                            // old one.
                            xml.DocumentElement.SetAttribute("Version", WinSettings.VersionApp);
                            using (XmlTextWriter writer = new XmlTextWriter(tenFile, System.Text.Encoding.UTF8))
                            {
                                writer.Formatting = Formatting.Indented;
                                xml.Save(writer);
                            }


                            // Companion names come from the main file's full path by swapping the
                            // main prefix for each companion prefix, and then adding the unit code
                            // after that prefix.
                            string[] dauKhiLoaiTienInfos = dauLoaiTien.Split('~');
                            foreach (string item2 in dauKhiLoaiTienInfos)
                            {
                                string pathOld = item.FullName.Replace(pathDauTien, item2);
                                string pathNew = pathOld.Replace(item2, item2 + "_" + maDonVi);
                                string tenFileOld = item.Name.Replace(pathDauTien, item2);
                                xmlLoaiTien = new XmlDocument();
                                // A missing companion file is simply passed over; an existing one
                                // is backed up under its own name in BK and rewritten with the new
                                // version.
                                if (System.IO.File.Exists(pathOld))
                                {
                                    xmlLoaiTien.LoadXml(HTKKFile.LoadFile(pathOld));
                                    string oldPathDauKhi = item.DirectoryName + "\\BK\\" + tenFileOld;
                                    if (!File.Exists(oldPathDauKhi)) { Directory.Move(pathOld, oldPathDauKhi); } else { File.Delete(pathOld); };
                                    xmlLoaiTien.DocumentElement.SetAttribute("Version", WinSettings.VersionApp);
                                    using (XmlTextWriter writer = new XmlTextWriter(pathNew, System.Text.Encoding.UTF8))
                                    {
                                        writer.Formatting = Formatting.Indented;
                                        xmlLoaiTien.Save(writer);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
            }
        }
        /// <summary>
        /// Changes the Path attribute of one cell from pathOld to pathNew in every matching data
        /// file, keeping a BK backup and writing the result to the original location.
        /// </summary>
        public static void FixPathStatic(string dataFiles, string versionXml, string pathOld, string pathNew)
        {
            try
            {
                string[] allDataFiles = dataFiles.Split('~');
                foreach (string dataFile in allDataFiles)
                {
                    List<FileInfo> listPath = GetAllPathDatafile(dataFile, versionXml);
                    foreach (FileInfo item in listPath)
                    {
                        XmlDocument xml = new XmlDocument();
                        xml.LoadXml(HTKKFile.LoadFile(item.FullName));
                        XmlNodeList nodes = xml.SelectNodes("Sections/Section/Cells/Cell");
                        // Only the first cell whose Path equals pathOld is changed; later
                        // duplicates keep the old path, and files with no match are not touched.
                        XmlNode xmlNode = nodes.Cast<XmlNode>().FirstOrDefault(x => x.Attributes["Path"] != null && x.Attributes["Path"].Value == pathOld);
                        if (xmlNode == null)
                        {
                            continue;
                        }
                        xmlNode.Attributes["Path"].Value = pathNew;
                        string oldPath = item.DirectoryName + "\\BK\\" + item.Name;
                        if (!File.Exists(oldPath)) { Directory.Move(item.FullName, oldPath); } else { File.Delete(item.FullName); };
                        using (XmlTextWriter writer = new XmlTextWriter(item.FullName, System.Text.Encoding.UTF8))
                        {
                            writer.Formatting = Formatting.Indented;
                            xml.Save(writer);
                        }
                    }
                }
            }
            catch (Exception ex)
            {

                HTKKFile.Log(System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
            }
        }
        /// <summary>
        /// Updates the catalogue configuration files under the "Catalogue_BVMT" key and "CF"
        /// version, copying in the cell definitions from the file of the same name in the interface
        /// settings folder.
        /// </summary>
        public static void ConvertCatalogue_BVMT_CF()
        {
            try
            {
                List<FileInfo> listPath_BVMT = GetAllPathDatafile("Catalogue_BVMT", "CF");

                foreach (FileInfo item in listPath_BVMT)
                {
                    XmlDocument xml = new XmlDocument();
                    xml.LoadXml(HTKKFile.LoadFile(item.FullName));

                    XmlNodeList nodes = xml.SelectNodes("/dmconfig/dmcfs/dmcf/cells/cell");

                    // Files with no cells, or that already have a "giatoithieu" field cell, are
                    // taken as up to date and skipped.
                    if (nodes == null || nodes.Count == 0)
                    {
                        continue;
                    }

                    XmlNode xmlNode = nodes.Cast<XmlNode>().FirstOrDefault(x => x.Attributes["field"] != null && x.Attributes["field"].Value == "giatoithieu");

                    if (xmlNode != null)
                    {
                        continue;
                    }
                    //lấy các data từ file cũ gắn vào file mới
                    XmlNode xmlNodeMoi = xml.SelectSingleNode("/dmconfig/dmcfs/dmcf/cells");

                    DirectoryInfo d = new DirectoryInfo(HTKKConfig.INTERFACE_INI);
                    // The file name is passed as the search pattern, so this normally finds just
                    // the file of the same name; the first one that has a cells node replaces the
                    // whole inner XML of the current cells node.
                    foreach (var file in d.GetFiles(item.Name))
                    {
                        XmlDocument xmlCu = new XmlDocument();

                        xmlCu.LoadXml(HTKKFile.LoadFile(file.FullName));

                        XmlNode xmlNodeCu = xmlCu.SelectSingleNode("/dmconfig/dmcfs/dmcf/cells");
                        if (xmlNodeCu == null)
                        {
                            continue;
                        }

                        xmlNodeMoi.InnerXml = xmlNodeCu.InnerXml;
                        break;
                    }
                    // A file is backed up and rewritten even if no source file was found, in which
                    // case only its formatting may change.
                    string oldPath = item.DirectoryName + "\\BK\\" + item.Name;
                    if (!File.Exists(oldPath)) { Directory.Move(item.FullName, oldPath); } else { File.Delete(item.FullName); };
                    using (XmlTextWriter writer = new XmlTextWriter(item.FullName, System.Text.Encoding.UTF8))
                    {
                        writer.Formatting = Formatting.Indented;
                        xml.Save(writer);
                    }

                }
            }
            catch (Exception ex)
            {

                HTKKFile.Log(System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
            }
        }
        /// <summary>
        /// Drops duplicate cells by CellID from data files, keeping a BK backup only for files that
        /// were actually changed.
        /// </summary>
        public static void RemoveCellById(string dataFiles, string versionXml, string cellIds)
        {
            try
            {
                string[] allDataFiles = dataFiles.Split('~');
                foreach (string dataFile in allDataFiles)
                {
                    List<FileInfo> listPath = GetAllPathDatafile(dataFile, versionXml);
                    foreach (FileInfo item in listPath)
                    {
                        // IDs are split on ',' and compared as given, with no trimming, so "A, B"
                        // searches for " B".
                        string[] cellIdInfos = cellIds.Split(',');
                        XmlDocument xml = new XmlDocument();
                        xml.LoadXml(HTKKFile.LoadFile(item.FullName));
                        XmlNodeList nodes = xml.SelectNodes("/Sections/Section/Cells/Cell");
                        if (nodes == null || nodes.Count == 0)
                        {
                            continue;
                        }
                        bool hasRemove = false;
                        foreach (string cellId in cellIdInfos)
                        {
                            List<XmlNode> list = nodes.Cast<XmlNode>().Where(x => x.Attributes["CellID"] != null && x.Attributes["CellID"].Value == cellId).ToList();
                            // When more than one cell has an ID, only the last one in document
                            // order is removed, so each call removes at most one copy per ID:
                            // three cells with ID "A" leave two.
                            if (list != null && list.Count > 1)
                            {
                                list[list.Count() - 1].ParentNode.RemoveChild(list[list.Count() - 1]);
                                hasRemove = true;
                            }
                        }
                        // Files without any removal are left untouched on disk, with no backup
                        // made.
                        if (hasRemove)
                        {
                            string oldPath = item.DirectoryName + "\\BK\\" + item.Name;
                            if (!File.Exists(oldPath)) { Directory.Move(item.FullName, oldPath); } else { File.Delete(item.FullName); };
                            using (XmlTextWriter writer = new XmlTextWriter(item.FullName, System.Text.Encoding.UTF8))
                            {
                                writer.Formatting = Formatting.Indented;
                                xml.Save(writer);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {

                HTKKFile.Log(System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>
        /// Renumbers the first field of each RowData row as 1, 2, 3 in document order and saves the
        /// file in place, with no BK backup.
        /// </summary>
        public static void FixStt(string dataFiles, string versionXml, string pathStt, int versionConvert = 0)
        {
            try
            {
                string[] allDataFiles = dataFiles.Split('~');
                foreach (string dataFile in allDataFiles)
                {
                    List<FileInfo> listPath = GetAllPathDatafile(dataFile, versionXml);
                    foreach (FileInfo item in listPath)
                    {
                        XmlDocument xml = new XmlDocument();
                        xml.LoadXml(HTKKFile.LoadFile(item.FullName));

                        XmlNodeList select = xml.SelectNodes("/Sections");

                        // A versionConvert of 0 turns off the version filter; otherwise files
                        // whose version, with dots removed, is above versionConvert are skipped.
                        if (select.Count > 0 && versionConvert > 0)
                        {
                            string versionFile = select[0].Attributes["Version"].Value;

                            versionFile = versionFile.Replace(".", "");
                            if (Convert.ToInt32(versionFile) > versionConvert)
                            {
                                continue;
                            }
                        }
                        XmlNodeList nodes = xml.SelectNodes("/Sections/Section/RowData");
                        // Files with fewer than two rows are skipped, since a single row has
                        // nothing to renumber against.
                        if (nodes == null || nodes.Count < 2)
                        {
                            continue;
                        }
                        for (int i = 0; i < nodes.Count; i++)
                        {
                            XmlNode xmlNode = nodes[i];
                            // Each row's text is a "###"-separated list; only its first item is
                            // replaced, and the other items are joined back unchanged.
                            List<string> listInfo = GeneralFunctions.SplitString2(xmlNode.InnerText, "###");
                            listInfo[0] = (i+1) + "";
                            xmlNode.InnerText = GeneralFunctions.ListToString(listInfo, "###");
                        }
                        using (XmlTextWriter writer = new XmlTextWriter(item.FullName, System.Text.Encoding.UTF8))
                        {
                            writer.Formatting = Formatting.Indented;
                            xml.Save(writer);
                        }
                    }
                }

            }
            catch (Exception ex)
            {

                HTKKFile.Log(System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
            }
        }
    }
}
