/*
 * Upgrades saved XML form files under HTKKConfig.DATAFILES\<WinSettings.HTKKHeaderInfo.mst> from
 * an old template version to a new one, all inside one static method of the partial WinFnProcess
 * class. For each key in a '~'-separated list, it picks files whose names end in the old version
 * and backs each one up to a BK subfolder. It then stamps the root Version attribute with
 * WinSettings.VersionApp and writes the file out under a name carrying the new version. Convert
 * types "2" and "3" change only the name and Version attribute of the converted file. Type "5"
 * first merges the new template's sections and their Location, Header, RowInfo and Footer entries
 * into the loaded document, with help from class helpers such as TinhOffset, GetViTriThayDoi,
 * InsertRowsValue and FixRowStatic. Each document is read into memory before its original file is
 * moved, and any exception ends the whole run with only a log entry.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.IO;
using System.Linq;
using System.Management;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using System.Xml;
using System.Xml.Linq;
using TAX.HTKK.Business;
using TAX.HTKK.Utilities.Core;
using System.Data.Odbc;
namespace HTKK
{
    public partial class WinFnProcess
    {
        #region ConverData
        /// <summary>
        /// convertType picks the path: "2" or "3" only rename and restamp, while "5" also merges
        /// template content. Any other value leaves files untouched apart from the
        /// 03_01_ND132_TNDN_TT80 step. insertSection is a zero-based index into the template's
        /// Section list at which one missing section may be added. versionApp is compared with the
        /// form's dot-stripped Version, and a value of 0 or less turns that check off.
        /// noRemoveAfterBK keeps the original beside its backup. prefix marks names to leave alone
        /// and names a copy saved before conversion.
        /// </summary>
        public static void ConverDataVersionCommon(string dataFileName, string versionXmlOld, string versionXmlNew, string convertType, int insertSection, int restart, string versionXmlKHBSOld, string versionXmlKHBSNew, int versionApp, bool noRemoveAfterBK, string prefix)
        {
            // These are declared outside the try so the catch block can log strFullOld. It holds
            // the last file a conversion path reached, or stays empty if the failure comes before
            // any.
            string strFullOld = string.Empty;
            string strDataFileName = string.Empty;
            string strFile = string.Empty;
            string strFileNew = string.Empty;
            string strFileBK = string.Empty;
            string strLocationOld = string.Empty;
            string strLocationNew = string.Empty;

            try
            {
                #region Readfile

                // Each '~'-separated piece is a file key (df), used both to find data files and to
                // build the template path. A value without '~' yields a single key.
                string[] arrDataFileName = dataFileName.Split('~');

                // This is the root folder of the data files. The BK subfolder is created once up
                // front, so the later copies and moves into it do not fail for a missing
                // directory.
                DirectoryInfo d = new DirectoryInfo(HTKKConfig.DATAFILES + "\\" + WinSettings.HTKKHeaderInfo.mst);
                string folderBK = HTKKConfig.DATAFILES + "\\" + WinSettings.HTKKHeaderInfo.mst + "\\BK";
                if (!Directory.Exists(folderBK))
                {
                    Directory.CreateDirectory(folderBK);
                }
                foreach (var df in arrDataFileName)
                {
                    // This is the template for the new version; for example, key "A" with
                    // versionXmlNew "13" gives INTERFACE_TEMPLATES\xml\A_13.xml. Only the type "5"
                    // merge reads it, and that path abandons the pass if the file does not exist.
                    strLocationNew = HTKKConfig.INTERFACE_TEMPLATES + "\\xml\\" + df + "_" + versionXmlNew + ".xml";
                    // The pattern matches any .xml name containing df. GetFiles with only a
                    // pattern searches the top directory, so files already moved into BK are not
                    // picked up again.
                    FileInfo[] Files = d.GetFiles("*" + df + "*.xml");
                    foreach (FileInfo file in Files)
                    {
                        // A file qualifies if its name ends with versionXmlOld + ".xml". It also
                        // qualifies if it is a KHBS file ending with the KHBS old version, when
                        // that version is given. Every other file is skipped.
                        if (!file.Name.EndsWith(versionXmlOld + ".xml") && !(file.Name.Contains("KHBS") && !string.IsNullOrEmpty(versionXmlKHBSOld) && file.Name.EndsWith(versionXmlKHBSOld + ".xml")))
                        {
                            continue;
                        }

                        // Files of this form get DeleteCellSameSInfoStatic applied whatever
                        // convertType is, before either conversion path loads the file from disk.
                        if (file.Name.IndexOf("03_01_ND132_TNDN_TT80") >= 0)
                        {
                            DeleteCellSameSInfoStatic(file);
                        }

                        if (convertType == "2" || convertType == "3")// Convert tờ khai sau khi convert db
                        {
                            strFile = file.Name;
                            strFullOld = file.FullName;
                            strDataFileName = strFile.Replace(df + "_", "");
                            // Two passes let one loop serve both version pairs. Pass 0 handles
                            // ordinary files with versionXmlOld/New, and pass 1 handles KHBS files
                            // with the KHBS versions.
                            for (int i = 0; i < 2; i++)
                            {
                                string vOld = versionXmlOld;
                                string vNew = versionXmlNew;
                                // Pass 1 is skipped outright unless both KHBS versions are given.
                                if (i == 1 && (string.IsNullOrEmpty(versionXmlKHBSOld) || string.IsNullOrEmpty(versionXmlKHBSNew)))
                                {
                                    continue;
                                }

                                if (i == 1)
                                {
                                    vOld = versionXmlKHBSOld;
                                    vNew = versionXmlKHBSNew;
                                }

                                // KHBS files are left to pass 1 and non-KHBS files to pass 0, so
                                // each file is converted by at most one pass.
                                if (i == 0 && file.Name.Contains("KHBS"))
                                {
                                    continue;
                                }

                                if (i == 1 && !file.Name.Contains("KHBS"))
                                {
                                    continue;
                                }

                                // The new name swaps the version suffix: A_12.xml with vOld "12"
                                // and vNew "13" becomes A_13.xml. If the suffix is absent, the
                                // name is unchanged and the converted file is written back under
                                // the same name.
                                strFileNew = strFile.Replace("_" + vOld + ".xml", "_" + vNew + ".xml");
                                // The backup in BK keeps the old-version name. A name already
                                // ending in _vNew.xml is mapped back to _vOld.xml, and any other
                                // name is kept, so A_12.xml goes to BK\A_12.xml.
                                strFileBK = file.DirectoryName + "\\BK\\" + strFile.Replace("_" + vNew + ".xml", "_" + vOld + ".xml");

                                // Names that already contain prefix are never converted.
                                if (!string.IsNullOrEmpty(prefix) && strFileNew.IndexOf(prefix) >= 0)
                                {
                                    continue;
                                }

                                if (strFile.EndsWith(versionXmlNew + ".xml") && !string.IsNullOrEmpty(prefix) && strFileNew.IndexOf(prefix) >= 0)
                                {
                                    continue;
                                }

                                // Without a prefix, a file whose name already ends with
                                // versionXmlNew is left alone. With a prefix, such a file still
                                // goes on unless its new name contains the prefix.
                                if (strFile.EndsWith(versionXmlNew + ".xml") && string.IsNullOrEmpty(prefix))
                                {
                                    continue;
                                }

                                XmlDocument dtoOld = new XmlDocument();
                                // The whole document is read into memory before the backup step
                                // moves or copies the file, so the save at the end does not need
                                // the source to still be in place.
                                dtoOld.Load(strFullOld);

                                string strFullNew = HTKKConfig.DATAFILES + "\\" + WinSettings.HTKKHeaderInfo.mst + "\\" + strFileNew;
                                // The version check runs only when the root element is <Sections>.
                                // Its Version attribute is then required: a missing attribute or a
                                // non-numeric value throws, and the catch below ends the whole
                                // run.
                                XmlNodeList xNodes = dtoOld.SelectNodes("/Sections");
                                if (xNodes.Count > 0 && versionApp > 0)
                                {
                                    var vApTKhai = xNodes[0].Attributes["Version"].Value;
                                    // Dots are removed and the rest is read as an integer, so
                                    // "3.2.1" becomes 321. With versionApp 330 the file is
                                    // converted, while with versionApp 321 or lower it is skipped
                                    // without backup or rewrite.
                                    vApTKhai = vApTKhai.Replace(".", "");
                                    if (Convert.ToInt32(vApTKhai) >= versionApp)
                                    {
                                        continue;
                                    }
                                }

                                // With a prefix, names starting with "bs" (a case-sensitive test
                                // on the new name) first get an unmodified copy of the loaded
                                // document. The copy is saved at the source path with every
                                // occurrence of df followed by prefix.
                                if (!string.IsNullOrEmpty(prefix) && strFileNew.StartsWith("bs"))
                                {
                                    string strFullPrefix = strFullOld.Replace(df, df + prefix);
                                    // The using block flushes and closes the file before the
                                    // backup step runs. Every write in this method uses UTF-8 with
                                    // indented formatting.
                                    using (var writer = new XmlTextWriter(strFullPrefix, System.Text.Encoding.UTF8))
                                    {
                                        writer.Formatting = Formatting.Indented;
                                        dtoOld.Save(writer);
                                    }
                                }

                                // With noRemoveAfterBK, the original is copied into BK,
                                // overwriting an older backup, and stays in place. Otherwise it is
                                // moved, and an existing backup is deleted first because a move
                                // onto an existing path fails.
                                if (!File.Exists(strFileBK))
                                {
                                    if (noRemoveAfterBK)
                                        File.Copy(strFullOld, strFileBK, true);
                                    else
                                        Directory.Move(strFullOld, strFileBK);
                                }
                                else
                                {
                                    if (noRemoveAfterBK)
                                        File.Copy(strFullOld, strFileBK, true);
                                    else
                                    {
                                        File.Delete(strFileBK);
                                        Directory.Move(strFullOld, strFileBK);
                                    }
                                }

                                // Only the root Version attribute changes in this path; the rest
                                // of the document is saved exactly as loaded.
                                dtoOld.DocumentElement.SetAttribute("Version", WinSettings.VersionApp);

                                // The output goes to the data folder under the new-version name.
                                // When noRemoveAfterBK is set and the name changed, the
                                // old-version file remains beside it.
                                using (var writer = new XmlTextWriter(strFullNew, System.Text.Encoding.UTF8))
                                {
                                    writer.Formatting = Formatting.Indented;
                                    dtoOld.Save(writer);
                                }
                            }
                        }

                        // Type "5" repeats the pass logic above, minus the checks on names already
                        // ending with versionXmlNew. It then merges the new template into the
                        // document before the same backup and save.
                        if (convertType == "5")// Insert thêm msg - mẫu template
                        {
                            strFile = file.Name;
                            strFullOld = file.FullName;
                            strDataFileName = strFile.Replace(df + "_", "");
                            for (int i = 0; i < 2; i++)
                            {
                                string vOld = versionXmlOld;
                                string vNew = versionXmlNew;
                                if (i == 1 && (string.IsNullOrEmpty(versionXmlKHBSOld) || string.IsNullOrEmpty(versionXmlKHBSNew)))
                                {
                                    continue;
                                }

                                if (i == 1)
                                {
                                    vOld = versionXmlKHBSOld;
                                    vNew = versionXmlKHBSNew;
                                }

                                if (i == 0 && file.Name.Contains("KHBS"))
                                {
                                    continue;
                                }

                                if (i == 1 && !file.Name.Contains("KHBS"))
                                {
                                    continue;
                                }

                                strFileNew = strFile.Replace("_" + vOld + ".xml", "_" + vNew + ".xml");
                                strFileBK = file.DirectoryName + "\\BK\\" + strFile.Replace("_" + vNew + ".xml", "_" + vOld + ".xml");
                                string strFullNew = HTKKConfig.DATAFILES + "\\" + WinSettings.HTKKHeaderInfo.mst + "\\" + strFileNew;

                                if (!string.IsNullOrEmpty(prefix) && strFileNew.IndexOf(prefix) >= 0)
                                {
                                    continue;
                                }

                                XmlDocument dtoNew = new XmlDocument();
                                XmlDocument dtoOld = new XmlDocument();
                                dtoOld.Load(strFullOld);
                                XmlNodeList xNodes = dtoOld.SelectNodes("/Sections");
                                // This is the same version gate as in the type "2"/"3" path, so a
                                // form already at or above versionApp is neither backed up nor
                                // rewritten.
                                if (xNodes.Count > 0 && versionApp > 0)
                                {
                                    var vApTKhai = xNodes[0].Attributes["Version"].Value;
                                    vApTKhai = vApTKhai.Replace(".", "");
                                    if (Convert.ToInt32(vApTKhai) >= versionApp)
                                    {
                                        continue;
                                    }
                                }

                                // This copy holds the document as loaded, before any template
                                // merge below.
                                if (!string.IsNullOrEmpty(prefix) && strFileNew.StartsWith("bs"))
                                {
                                    string strFullPrefix = strFullOld.Replace(df, df + prefix);
                                    using (var writer = new XmlTextWriter(strFullPrefix, System.Text.Encoding.UTF8))
                                    {
                                        writer.Formatting = Formatting.Indented;
                                        dtoOld.Save(writer);
                                    }
                                }

                                #region Ghi cau hinh vao file convert (xml)

                                // The merge runs only on pass 0. A KHBS file on pass 1 is still
                                // backed up, restamped and renamed below, with no template
                                // changes.
                                if (!(i == 1 && file.Name.Contains("KHBS"))) //Khi convert them cau hinh cho tk KHBS ko convert
                                {
                                    XmlNodeList xnSentions = dtoOld.SelectNodes("/Sections/Section");
                                    // Offset counts every change made to this document. Once it is
                                    // above zero, each dynamic section handled afterwards also
                                    // goes through InsertRowsValue.
                                    int Offset = 0;

                                    XmlDocument dtoLocation = new XmlDocument();
                                    // Without the new template, the pass is abandoned before the
                                    // backup, so the file keeps its old name and content.
                                    if (!File.Exists(strLocationNew))
                                    {
                                        continue;
                                    }
                                    dtoLocation.Load(strLocationNew);
                                    XmlNodeList lstSentions = dtoLocation.SelectNodes("/Sections/Section");
                                    for (int dem = 0; dem < lstSentions.Count; dem++)
                                    {

                                        #region Chèn thêm section
                                        // Only the template index equal to insertSection can add a
                                        // section. A negative or too-large insertSection adds
                                        // nothing.
                                        if (dem == insertSection)
                                        {
                                            // Equal counts skip insertion, so a file with as many
                                            // sections as the template is not changed here.
                                            if (lstSentions.Count != xnSentions.Count)
                                            {

                                                // The template section is cloned and imported so it
                                                // belongs to dtoOld and can be inserted there.
                                                XmlNode newSection = dtoOld.ImportNode(lstSentions[dem].Clone(), true);

                                                int selectedRowIndex = 0;
                                                int totalRowAffected = 0;
                                                // For a dynamic section, the template's row starts
                                                // are pushed down by the extra rows that the file's
                                                // earlier dynamic sections hold beyond their first
                                                // RowData.
                                                if (newSection.Attributes["Dynamic"] != null && newSection.Attributes["Dynamic"].Value == "1")
                                                {
                                                    // The walk starts at the file's first section and
                                                    // stops after index insertSection - 1, or after
                                                    // index 0 when insertSection is 0. With
                                                    // insertSection 2 and dynamic sections holding 3 and
                                                    // 5 RowData, totalRowAffected is 2 + 4 = 6.
                                                    foreach (XmlNode currSection in xnSentions)
                                                    {
                                                        selectedRowIndex++;
                                                        if (currSection.Attributes["Dynamic"] != null &&
                                                            currSection.Attributes["Dynamic"].Value == "1")
                                                        {
                                                            XmlNodeList currRowData = currSection.SelectNodes("RowData");
                                                            totalRowAffected = totalRowAffected + currRowData.Count - 1;
                                                        }
                                                        if (selectedRowIndex >= insertSection)
                                                            break;
                                                    }
                                                    var newLoc = newSection.SelectSingleNode("Location");
                                                    var tableTemplateRowStart = newLoc.SelectSingleNode("TableTemplateRowStart").InnerText;
                                                    var tableReportRowStart = newLoc.SelectSingleNode("TableReportRowStart").InnerText;
                                                    var dataLocationTemplateRowStart = newLoc.SelectSingleNode("DataLocationTemplateRowStart").InnerText;
                                                    var dataLocationReportRowStart = newLoc.SelectSingleNode("DataLocationReportRowStart").InnerText;

                                                    // All four row-start values move by the same amount,
                                                    // so a template TableTemplateRowStart of 20 becomes
                                                    // 26 with the 6 rows above. Each of these Location
                                                    // children must exist and be numeric.
                                                    newLoc.SelectSingleNode("TableTemplateRowStart").InnerText = (Convert.ToInt32(tableTemplateRowStart) + totalRowAffected).ToString();
                                                    newLoc.SelectSingleNode("TableReportRowStart").InnerText = (Convert.ToInt32(tableReportRowStart) + totalRowAffected).ToString();
                                                    newLoc.SelectSingleNode("DataLocationTemplateRowStart").InnerText = (Convert.ToInt32(dataLocationTemplateRowStart) + totalRowAffected).ToString();
                                                    newLoc.SelectSingleNode("DataLocationReportRowStart").InnerText = (Convert.ToInt32(dataLocationReportRowStart) + totalRowAffected).ToString();
                                                }
                                                // The section goes in front of the root's child at
                                                // position insertSection; xnSentions[dem] is used
                                                // only to reach the root. The file must already have
                                                // at least insertSection + 1 sections for that
                                                // lookup to return a node.
                                                xnSentions[dem].ParentNode.InsertBefore(newSection,
                                                xnSentions[dem].ParentNode.ChildNodes[insertSection]);

                                                Offset++;
                                            }
                                        }
                                        #endregion
                                    }

                                    // The list is queried again so it includes the inserted
                                    // section, and its positions line up with the template's
                                    // sections for the positional pairing below.
                                    xnSentions = dtoOld.SelectNodes("/Sections/Section");// select lại node sau khỏ chèn thêm section
                                    // positionOfCurrentNode walks the file's sections in step with
                                    // the template. Each static section advances it once, and in
                                    // the dynamic branch each matching section advances it before
                                    // its children are handled.
                                    int positionOfCurrentNode = 0;
                                    for (int j = 0; j < lstSentions.Count; j++)
                                    {
                                        // Static sections (Dynamic "0") are matched to the file by
                                        // position. Template sections without a Dynamic attribute
                                        // fall to the else branch, where an empty TableName
                                        // matches nothing.
                                        if (lstSentions[j].Attributes["Dynamic"] != null && lstSentions[j].Attributes["Dynamic"].Value == "0")
                                        {
                                            #region 01_2_TBVMT_TT80
                                            // For 01_2_TBVMT_TT80 files, static sections are left
                                            // alone and positionOfCurrentNode is not advanced for
                                            // them.
                                            if (file.Name.IndexOf("01_2_TBVMT_TT80") >= 0)
                                            {
                                                continue;
                                            }
                                            #endregion
                                            XmlNode Section = xnSentions[positionOfCurrentNode];
                                            // Template children are paired with the file section's
                                            // children by index. Inside each child, entries are
                                            // matched by their Path attribute.
                                            for (int iChild = 0; iChild < lstSentions[j].ChildNodes.Count; iChild++)
                                            {
                                                // executedRow counts the template entries with a
                                                // non-empty Path seen so far in this child, and
                                                // decides where a missing entry is inserted.
                                                int executedRow = 0;
                                                foreach (XmlNode newATTR in (lstSentions[j].ChildNodes[iChild]).ChildNodes)
                                                {
                                                    XmlNode newLocationInfo = newATTR;

                                                    // Every entry here must carry a Path attribute;
                                                    // entries with an empty Path are skipped and not
                                                    // counted.
                                                    var pathNew = newLocationInfo.Attributes["Path"].Value;
                                                    if (string.IsNullOrEmpty(pathNew))
                                                    {
                                                        continue;
                                                    }

                                                    // Each attribute of the template entry is handled on
                                                    // its own. Empty values, names containing "Value"
                                                    // and values equal to the Path itself are skipped,
                                                    // so Path and any Value-named attribute are never
                                                    // copied.
                                                    foreach (XmlAttribute newAttr in newLocationInfo.Attributes)
                                                    {
                                                        var attrDefault = newLocationInfo.Attributes[newAttr.Name] == null ? "" : newLocationInfo.Attributes[newAttr.Name].Value;

                                                        if (string.IsNullOrEmpty(attrDefault))
                                                        {
                                                            continue;
                                                        }

                                                        if (newAttr.Name.IndexOf("Value") >= 0)
                                                        {
                                                            continue;
                                                        }

                                                        if (pathNew == attrDefault)
                                                        {
                                                            continue;
                                                        }

                                                        // The file's entries are read afresh for every
                                                        // attribute. An entry inserted for the first
                                                        // qualifying attribute is therefore found by Path
                                                        // for the next ones and is not added twice.
                                                        var findLocationSameWithNewPath = Section.ChildNodes[iChild].ChildNodes.Cast<XmlNode>().FirstOrDefault(x => x.Attributes["Path"] != null && x.Attributes["Path"].Value == pathNew);
                                                        // This lookup treats the template's attribute value
                                                        // as a Path. When the file already has such an entry
                                                        // carrying this attribute, the existing value is
                                                        // kept.
                                                        var findLocationSameWithOldPath = Section.ChildNodes[iChild].ChildNodes.Cast<XmlNode>().FirstOrDefault(x => (x.Attributes[newAttr.Name] != null) && (x.Attributes["Path"] != null) && x.Attributes["Path"].Value == attrDefault);

                                                        // Check if attribute not existed or location info have been modified (user or program)
                                                        if (findLocationSameWithNewPath == null)
                                                        {
                                                            // Copy new attribute
                                                            XmlNode newImport = dtoOld.ImportNode(newATTR.Clone(), true);
                                                            // The copy goes after the file's entry at
                                                            // executedRow - 1. For the first template entry that
                                                            // index is -1, the node list returns no node, and
                                                            // InsertAfter then places the copy at the start.
                                                            Section.ChildNodes[iChild].InsertAfter(newImport, Section.ChildNodes[iChild].ChildNodes[executedRow - 1]);
                                                            Offset++;
                                                        }
                                                        else
                                                        {
                                                            // An entry found by Path takes the template's value
                                                            // for this attribute only if it already has the
                                                            // attribute and no entry is keyed by the template
                                                            // value as a Path.
                                                            if (findLocationSameWithOldPath == null && findLocationSameWithNewPath.Attributes[newAttr.Name] != null)
                                                            {
                                                                findLocationSameWithNewPath.Attributes[newAttr.Name].Value = newLocationInfo.Attributes[newAttr.Name].Value;
                                                                Offset++;
                                                            }
                                                        }
                                                    }

                                                    executedRow++; //Chỉ số sự kiện
                                                }
                                            }

                                            positionOfCurrentNode++;
                                        }
                                        else
                                        {
                                            //Vị trí Node có cùng Dynamic với file mẫu
                                            var sectionNew =
                                                lstSentions[j].Attributes["Dynamic"] != null &&
                                                lstSentions[j].Attributes["Dynamic"].Value == "1" &&
                                                lstSentions[j].Attributes["TableName"] != null
                                                    ? lstSentions[j].Attributes["TableName"].Value
                                                    : "";

                                            // Tìm section có tableName như section cần thêm
                                            foreach (XmlNode Section in xnSentions)
                                            {
                                                // A file section qualifies only if it is dynamic
                                                // with the same TableName. Every file section with
                                                // that TableName is updated from the same template
                                                // section.
                                                var sectionCurr = Section.Attributes["Dynamic"] != null && Section.Attributes["Dynamic"].Value == "1" && Section.Attributes["TableName"] != null ?
                                                        Section.Attributes["TableName"].Value : "";

                                                // A template section without a dynamic TableName
                                                // leaves sectionNew empty, so no file section
                                                // matches it.
                                                if (string.IsNullOrEmpty(sectionNew) || sectionNew != sectionCurr)
                                                {
                                                    continue;
                                                }

                                                // The TBVMT_TT80 adjustments below index xnSentions
                                                // relative to this count (minus 1, 2 or 3), so it is
                                                // advanced before the children are handled.
                                                positionOfCurrentNode++; //Chỉ số của phần tử con

                                                #region Mảng ds giá trị thay đổi và ko thay đổi trong section của mẫu new
                                                // listRows stays empty unless a RowInfo child fills
                                                // it, and it is then passed to InsertRowsValue.
                                                var listRows = new List<int>();
                                                var listTableName = new List<string>();

                                                #endregion


                                                for (var iChild = 0; iChild < lstSentions[j].ChildNodes.Count; iChild++)
                                                {
                                                    XmlNode subBookSelectedSection = lstSentions[j].ChildNodes[iChild];// Dòng trong mẫu New
                                                    // Children are paired by index, so both sections
                                                    // must keep them in the same order. A missing file
                                                    // child gives null, which throws in any of the
                                                    // branches below.
                                                    XmlNode toKhaiSelectedSection = Section.ChildNodes[iChild];// Dòng trong file tờ khai


                                                    #region Location
                                                    if (subBookSelectedSection != null && subBookSelectedSection.Name == "Location")
                                                    {
                                                        for (var iLocation = 0; iLocation < subBookSelectedSection.ChildNodes.Count; iLocation++)
                                                        {
                                                            XmlNode newLocationInfo = subBookSelectedSection.ChildNodes[iLocation];
                                                            XmlNode sectionCurrLocationInfo = toKhaiSelectedSection.ChildNodes[iLocation];
                                                            // Location values come from the template only where
                                                            // the file holds "-1" or "0", so a "0" with template
                                                            // 25 becomes 25 while 30 stays 30.
                                                            if (sectionCurrLocationInfo != null && newLocationInfo != null && ((sectionCurrLocationInfo.InnerText == "-1" && newLocationInfo.InnerText != sectionCurrLocationInfo.InnerText) || (sectionCurrLocationInfo.InnerText == "0" && newLocationInfo.InnerText != sectionCurrLocationInfo.InnerText)))
                                                            {
                                                                sectionCurrLocationInfo.InnerText = newLocationInfo.InnerText;
                                                            }
                                                        }

                                                        // For 01_1_TBVMT_TT80, the location of table
                                                        // 01_1_TBVMT_4 is recomputed from section
                                                        // positionOfCurrentNode - 3. This happens only when
                                                        // the first entry of section positionOfCurrentNode -
                                                        // 2 has a CellID containing the current
                                                        // TableTemplateRowStart text.
                                                        if (file.Name.IndexOf("01_1_TBVMT_TT80") >= 0)
                                                        {
                                                            if (toKhaiSelectedSection.ParentNode.Attributes["TableName"] != null
                                                                &&
                                                                toKhaiSelectedSection.ParentNode.Attributes["TableName"].Value ==
                                                                "01_1_TBVMT_4")
                                                            {
                                                                // The check also needs child 0 named
                                                                // TableTemplateRowStart and child 2 named
                                                                // DataLocationTemplateRowStart. After the rewrite
                                                                // the CellID no longer contains the new row start
                                                                // (AL_19 does not contain 20), so the same values
                                                                // are not shifted again.
                                                                if (toKhaiSelectedSection.ChildNodes[0].Name ==
                                                                    "TableTemplateRowStart"
                                                                    &&
                                                                    toKhaiSelectedSection.ChildNodes[2].Name ==
                                                                    "DataLocationTemplateRowStart"
                                                                    &&
                                                                    xnSentions[positionOfCurrentNode - 2].ChildNodes[0].ChildNodes[0].Attributes["CellID"] !=
                                                                    null
                                                                    &&
                                                                    xnSentions[positionOfCurrentNode - 2].ChildNodes[0].ChildNodes[0].Attributes["CellID"].Value.IndexOf(
                                                                        toKhaiSelectedSection.ChildNodes[0].InnerText) >=
                                                                    0)
                                                                {
                                                                    // Both row starts are read from children 0 and 1 of
                                                                    // that earlier section's child at this Location's
                                                                    // index. prevRowCount is that section's child count
                                                                    // less four.
                                                                    int prevTemplateRowStart =
                                                                        Convert.ToInt32(
                                                                            xnSentions[positionOfCurrentNode - 3].ChildNodes[iChild]
                                                                                .ChildNodes[0].InnerText);
                                                                    int prevReportRowStart =
                                                                        Convert.ToInt32(
                                                                            xnSentions[positionOfCurrentNode - 3].ChildNodes[iChild]
                                                                                .ChildNodes[1].InnerText);
                                                                    int prevRowCount =
                                                                        Convert.ToInt32(xnSentions[positionOfCurrentNode - 3].ChildNodes.Count -
                                                                                        4);
                                                                    // With prevTemplateRowStart 10, prevReportRowStart
                                                                    // 12 and six children (prevRowCount 2), CellID
                                                                    // becomes AL_19, TableTemplateRowStart 20 and
                                                                    // DataLocationTemplateRowStart 22. CellID2 becomes
                                                                    // AL_22, child 1 becomes 23 and child 3 becomes 25.
                                                                    // The entry must already have a CellID2 attribute.
                                                                    xnSentions[positionOfCurrentNode - 2].ChildNodes[0].ChildNodes[0].Attributes["CellID"].Value =
                                                                        "AL_" + (prevTemplateRowStart + prevRowCount + 7);
                                                                    toKhaiSelectedSection.ChildNodes[0].InnerText =
                                                                        (prevTemplateRowStart + prevRowCount + 8).ToString();
                                                                    toKhaiSelectedSection.ChildNodes[2].InnerText =
                                                                        (prevTemplateRowStart + prevRowCount + 10).ToString();

                                                                    xnSentions[positionOfCurrentNode - 2].ChildNodes[0].ChildNodes[0].Attributes["CellID2"].Value =
                                                                        "AL_" + (prevReportRowStart + prevRowCount + 8);
                                                                    toKhaiSelectedSection.ChildNodes[1].InnerText =
                                                                        (prevReportRowStart + prevRowCount + 9).ToString();
                                                                    toKhaiSelectedSection.ChildNodes[3].InnerText =
                                                                        (prevReportRowStart + prevRowCount + 11).ToString();

                                                                    Offset++;
                                                                }
                                                            }
                                                        }

                                                        // For 01_2_TBVMT_TT80 and table 01_2_TBVMT_3, the
                                                        // same kind of rewrite uses one position closer. It
                                                        // checks section positionOfCurrentNode - 1, reads
                                                        // from positionOfCurrentNode - 2, and applies its
                                                        // own offsets.
                                                        if (file.Name.IndexOf("01_2_TBVMT_TT80") >= 0)
                                                        {
                                                            if (toKhaiSelectedSection.ParentNode.Attributes["TableName"] != null
                                                                &&
                                                                toKhaiSelectedSection.ParentNode.Attributes["TableName"].Value ==
                                                                "01_2_TBVMT_3")
                                                            {
                                                                // Besides the CellID test, this fires when
                                                                // DataLocationTemplateRowStart is exactly one above
                                                                // TableTemplateRowStart. The || stops before parsing
                                                                // if the CellID test already holds. After the
                                                                // rewrite the gap is two (18 and 20), so the second
                                                                // test no longer holds for those values.
                                                                if ((toKhaiSelectedSection.ChildNodes[0].Name ==
                                                                     "TableTemplateRowStart"
                                                                     &&
                                                                     toKhaiSelectedSection.ChildNodes[2].Name ==
                                                                     "DataLocationTemplateRowStart"
                                                                     &&
                                                                     xnSentions[positionOfCurrentNode - 1].ChildNodes[0].ChildNodes[0].Attributes["CellID"] !=
                                                                     null
                                                                     &&
                                                                     xnSentions[positionOfCurrentNode - 1].ChildNodes[0].ChildNodes[0].Attributes["CellID"].Value
                                                                         .IndexOf(
                                                                             toKhaiSelectedSection.ChildNodes[0]
                                                                                 .InnerText) >= 0)
                                                                    ||
                                                                    Convert.ToInt32(
                                                                        toKhaiSelectedSection.ChildNodes[0].InnerText) +
                                                                    1 ==
                                                                    Convert.ToInt32(
                                                                        toKhaiSelectedSection.ChildNodes[2].InnerText))
                                                                {
                                                                    int prevTemplateRowStart =
                                                                        Convert.ToInt32(
                                                                            xnSentions[positionOfCurrentNode - 2].ChildNodes[iChild]
                                                                                .ChildNodes[0].InnerText);
                                                                    int prevReportRowStart =
                                                                        Convert.ToInt32(
                                                                            xnSentions[positionOfCurrentNode - 2].ChildNodes[iChild]
                                                                                .ChildNodes[1].InnerText);
                                                                    int prevRowCount =
                                                                        Convert.ToInt32(xnSentions[positionOfCurrentNode - 2].ChildNodes.Count -
                                                                                        4);
                                                                    // With prevTemplateRowStart 10, prevReportRowStart
                                                                    // 12 and prevRowCount 2, CellID becomes AF_17,
                                                                    // TableTemplateRowStart 18 and
                                                                    // DataLocationTemplateRowStart 20. CellID2 becomes
                                                                    // AF_26, child 1 becomes 27 and child 3 becomes 29.
                                                                    xnSentions[positionOfCurrentNode - 1].ChildNodes[0].ChildNodes[0].Attributes["CellID"].Value =
                                                                        "AF_" + (prevTemplateRowStart + prevRowCount + 5);
                                                                    toKhaiSelectedSection.ChildNodes[0].InnerText =
                                                                        (prevTemplateRowStart + prevRowCount + 6).ToString();
                                                                    toKhaiSelectedSection.ChildNodes[2].InnerText =
                                                                        (prevTemplateRowStart + prevRowCount + 8).ToString();

                                                                    xnSentions[positionOfCurrentNode - 1].ChildNodes[0].ChildNodes[0].Attributes["CellID2"].Value =
                                                                        "AF_" + (prevReportRowStart + prevRowCount + 12);
                                                                    toKhaiSelectedSection.ChildNodes[1].InnerText =
                                                                        (prevReportRowStart + prevRowCount + 13).ToString();
                                                                    toKhaiSelectedSection.ChildNodes[3].InnerText =
                                                                        (prevReportRowStart + prevRowCount + 15).ToString();

                                                                    Offset++;
                                                                }
                                                            }
                                                        }
                                                    }
                                                    #endregion

                                                    #region Header
                                                    if (subBookSelectedSection != null && subBookSelectedSection.Name == "Header")
                                                    {
                                                        #region 01_2_TBVMT_TT80
                                                        // 01_2_TBVMT_TT80 files keep their Header entries
                                                        // untouched; continue moves on to the next template
                                                        // child.
                                                        if (file.Name.IndexOf("01_2_TBVMT_TT80") >= 0)
                                                        {
                                                            continue;
                                                        }
                                                        #endregion
                                                        // Header entries are matched by CellID first, then
                                                        // by Path, and both attributes are required on every
                                                        // template entry.
                                                        for (var iHeader = 0; iHeader < subBookSelectedSection.ChildNodes.Count; iHeader++)
                                                        {
                                                            XmlNode headerInfo = subBookSelectedSection.ChildNodes[iHeader];

                                                            var cellIdNew = headerInfo.Attributes["CellID"].Value;
                                                            var pathNew = headerInfo.Attributes["Path"].Value;

                                                            // Empty values, names containing "Value" and values
                                                            // equal to the CellID are skipped, so CellID and
                                                            // Value-named attributes are never copied. Path
                                                            // itself is still considered.
                                                            foreach (XmlAttribute newAttr in headerInfo.Attributes)
                                                            {
                                                                var attrDefault = headerInfo.Attributes[newAttr.Name] == null ? "" : headerInfo.Attributes[newAttr.Name].Value;

                                                                if (string.IsNullOrEmpty(attrDefault))
                                                                {
                                                                    continue;
                                                                }

                                                                if (newAttr.Name.IndexOf("Value") >= 0)
                                                                {
                                                                    continue;
                                                                }

                                                                if (attrDefault == cellIdNew)
                                                                {
                                                                    continue;
                                                                }

                                                                // The first lookup is by CellID. The second treats
                                                                // the template value as a Path, as in the static
                                                                // sections.
                                                                var findHeaderSameWithNewCellID = Section.ChildNodes[iChild].ChildNodes.Cast<XmlNode>().FirstOrDefault(x => x.Attributes["CellID"] != null && x.Attributes["CellID"].Value == cellIdNew);
                                                                var findHeaderSameWithOldPath = Section.ChildNodes[iChild].ChildNodes.Cast<XmlNode>().FirstOrDefault(x => (x.Attributes[newAttr.Name] != null) && (x.Attributes["Path"] != null) && x.Attributes["Path"].Value == attrDefault);

                                                                int offsetHeader = 0;


                                                                // If the CellID is not in the file, the file's entry
                                                                // with the same Path is used instead. TinhOffset
                                                                // then gets the template entry and that entry, and
                                                                // its result is offsetHeader.
                                                                if (findHeaderSameWithNewCellID == null)
                                                                {
                                                                    findHeaderSameWithNewCellID = Section.ChildNodes[iChild].ChildNodes.Cast<XmlNode>().FirstOrDefault(x => x.Attributes["Path"] != null && x.Attributes["Path"].Value == pathNew);

                                                                    if (findHeaderSameWithNewCellID != null && headerInfo != null)
                                                                    {
                                                                        offsetHeader = TinhOffset(headerInfo, findHeaderSameWithNewCellID);
                                                                    }
                                                                }

                                                                // With a nonzero offset, SetOffsetForCellIdOld
                                                                // derives a value from the template value, the
                                                                // attribute name and the offset. A file entry whose
                                                                // attribute equals that value keeps its own value
                                                                // below.
                                                                if (findHeaderSameWithOldPath == null && offsetHeader != 0)
                                                                {
                                                                    var attrNewOffset = SetOffsetForCellIdOld(attrDefault, newAttr.Name, offsetHeader);
                                                                    findHeaderSameWithOldPath = Section.ChildNodes[iChild].ChildNodes.Cast<XmlNode>().FirstOrDefault(x => x.Attributes[newAttr.Name] != null && x.Attributes[newAttr.Name].Value == attrNewOffset);
                                                                }

                                                                // Check if attribute not existed or location info have been modified (user or program)
                                                                if (findHeaderSameWithNewCellID == null)
                                                                {
                                                                    //Copy new attribute
                                                                    XmlNode newImportHeaderInfo = dtoOld.ImportNode(headerInfo.Clone(), true);
                                                                    // This is reached only when neither CellID nor Path
                                                                    // matched. The copy goes after the file's entry at
                                                                    // iHeader - 1, or at the start for the first
                                                                    // template entry.
                                                                    Section.ChildNodes[iChild].InsertAfter(newImportHeaderInfo, Section.ChildNodes[iChild].ChildNodes[iHeader - 1]);
                                                                    Offset++;
                                                                }
                                                                else
                                                                {
                                                                    // The same overwrite rule as for static entries
                                                                    // applies: only an existing attribute is updated,
                                                                    // and only when no entry is keyed by the template
                                                                    // value.
                                                                    if (findHeaderSameWithOldPath == null && findHeaderSameWithNewCellID.Attributes[newAttr.Name] != null)
                                                                    {
                                                                        findHeaderSameWithNewCellID.Attributes[newAttr.Name].Value = headerInfo.Attributes[newAttr.Name].Value;
                                                                        Offset++;
                                                                    }
                                                                }

                                                            }

                                                        }
                                                    }
                                                    #endregion

                                                    #region RowInfo
                                                    if (subBookSelectedSection != null && subBookSelectedSection.Name == "RowInfo")
                                                    {
                                                        // GetViTriThayDoi receives the template section and
                                                        // the file section while the file still holds its
                                                        // old RowInfo. The next line replaces that RowInfo
                                                        // wholesale with the template's.
                                                        listRows = GetViTriThayDoi(lstSentions[j], Section);
                                                        Section.ChildNodes[iChild].InnerXml = lstSentions[j].ChildNodes[iChild].InnerXml;
                                                        // Any RowInfo child counts as a change, so a section
                                                        // that has one always reaches InsertRowsValue.
                                                        Offset++;
                                                    }
                                                    #endregion

                                                    #region Footer
                                                    if (subBookSelectedSection != null && subBookSelectedSection.Name == "Footer")
                                                    {
                                                        #region 01_2_TBVMT_TT80
                                                        // 01_2_TBVMT_TT80 files keep their Footer entries
                                                        // untouched, as with Header.
                                                        if (file.Name.IndexOf("01_2_TBVMT_TT80") >= 0)
                                                        {
                                                            continue;
                                                        }
                                                        #endregion
                                                        // Footer entries use the same CellID, Path and
                                                        // offset matching as Header, with TinhOffset and
                                                        // SetOffsetForCellIdOld in the same roles.
                                                        for (var iFooter = 0; iFooter < subBookSelectedSection.ChildNodes.Count; iFooter++)
                                                        {
                                                            XmlNode footerInfo = subBookSelectedSection.ChildNodes[iFooter];

                                                            var cellIdNew = footerInfo.Attributes["CellID"].Value;
                                                            var pathNew = footerInfo.Attributes["Path"].Value;

                                                            foreach (XmlAttribute newAttr in footerInfo.Attributes)
                                                            {
                                                                var attrDefault = footerInfo.Attributes[newAttr.Name] == null ? "" : footerInfo.Attributes[newAttr.Name].Value;

                                                                if (string.IsNullOrEmpty(attrDefault))
                                                                {
                                                                    continue;
                                                                }

                                                                if (newAttr.Name.IndexOf("Value") >= 0)
                                                                {
                                                                    continue;
                                                                }

                                                                if (attrDefault == cellIdNew)
                                                                {
                                                                    continue;
                                                                }

                                                                var findFooterSameWithNewCellID = Section.ChildNodes[iChild].ChildNodes.Cast<XmlNode>().FirstOrDefault(x => x.Attributes["CellID"] != null && x.Attributes["CellID"].Value == cellIdNew);
                                                                var findFooterSameWithOldPath = Section.ChildNodes[iChild].ChildNodes.Cast<XmlNode>().FirstOrDefault(x => (x.Attributes[newAttr.Name] != null) && (x.Attributes["Path"] != null) && x.Attributes["Path"].Value == attrDefault);

                                                                int offsetFooter = 0;

                                                                if (findFooterSameWithNewCellID == null)
                                                                {
                                                                    findFooterSameWithNewCellID = Section.ChildNodes[iChild].ChildNodes.Cast<XmlNode>().FirstOrDefault(x => x.Attributes["Path"] != null && x.Attributes["Path"].Value == pathNew);

                                                                    if (findFooterSameWithNewCellID != null && footerInfo != null)
                                                                    {
                                                                        offsetFooter = TinhOffset(footerInfo, findFooterSameWithNewCellID);
                                                                    }
                                                                }

                                                                if (findFooterSameWithOldPath == null && offsetFooter != 0)
                                                                {
                                                                    var attrNewOffset = SetOffsetForCellIdOld(attrDefault, newAttr.Name, offsetFooter);
                                                                    findFooterSameWithOldPath = Section.ChildNodes[iChild].ChildNodes.Cast<XmlNode>().FirstOrDefault(x => x.Attributes[newAttr.Name] != null && x.Attributes[newAttr.Name].Value == attrNewOffset);
                                                                }
                                                                // Check if attribute not existed or location info have been modified (user or program)
                                                                if (findFooterSameWithNewCellID == null)
                                                                {
                                                                    //Copy new attribute
                                                                    XmlNode newImportFooterInfo = dtoOld.ImportNode(footerInfo.Clone(), true);
                                                                    // This follows the same insertion rule as headers:
                                                                    // the copy goes after the entry at iFooter - 1, or
                                                                    // first when iFooter is 0.
                                                                    Section.ChildNodes[iChild].InsertAfter(newImportFooterInfo, Section.ChildNodes[iChild].ChildNodes[iFooter - 1]);
                                                                    Offset++;
                                                                }
                                                                else
                                                                {
                                                                    if (findFooterSameWithOldPath == null && findFooterSameWithNewCellID.Attributes[newAttr.Name] != null)
                                                                    {
                                                                        findFooterSameWithNewCellID.Attributes[newAttr.Name].Value = footerInfo.Attributes[newAttr.Name].Value;
                                                                        Offset++;
                                                                    }
                                                                }

                                                            }
                                                        }
                                                    }
                                                    #endregion
                                                }

                                                // Offset covers the whole document so far, so a
                                                // change in an earlier section also sends this one
                                                // through InsertRowsValue. listRows is empty if the
                                                // section has no RowInfo child.
                                                if (Offset > 0)
                                                {
                                                    InsertRowsValue(lstSentions[j], Section, listRows);
                                                }
                                            }
                                        }
                                    }

                                    // FixRowStatic runs once after all sections, with the template
                                    // document and dtoOld by reference. Whatever document it
                                    // leaves in dtoOld is what gets saved below.
                                    FixRowStatic(dtoLocation, ref dtoOld);
                                }
                                #endregion

                                // The backup happens only after the merge finishes, so an
                                // exception during the merge leaves the original file in place.
                                // The copy and move rules match the type "2"/"3" path.
                                if (!File.Exists(strFileBK))
                                {
                                    if (noRemoveAfterBK)
                                        File.Copy(strFullOld, strFileBK, true);
                                    else
                                        Directory.Move(strFullOld, strFileBK);
                                }
                                else
                                {
                                    if (noRemoveAfterBK)
                                        File.Copy(strFullOld, strFileBK, true);
                                    else
                                    {
                                        File.Delete(strFileBK);
                                        Directory.Move(strFullOld, strFileBK);
                                    }
                                }

                                // The root Version becomes WinSettings.VersionApp, and the merged
                                // document is written under the new-version name.
                                dtoOld.DocumentElement.SetAttribute("Version", WinSettings.VersionApp);
                                strFullNew = HTKKConfig.DATAFILES + "\\" + WinSettings.HTKKHeaderInfo.mst + "\\" + strFileNew;
                                using (var writer = new XmlTextWriter(strFullNew, System.Text.Encoding.UTF8))
                                {
                                    writer.Formatting = Formatting.Indented;
                                    dtoOld.Save(writer);
                                }
                            }
                        }
                    }
                }
                #endregion
            }
            catch (Exception ex)
            {
                // Any failure ends the whole method: remaining files and keys are not processed,
                // and files already written stay converted.
                HTKKFile.Log(MethodInfo.GetCurrentMethod().Name, ex);
                // strFullOld names the last file a conversion path reached, which may be an
                // earlier file if the failure came before a new one was picked up.
                HTKKFile.LogRun(MethodInfo.GetCurrentMethod().Name, "Loi conver TK: " + strFullOld);
            }
        }
        #endregion
    }
}
