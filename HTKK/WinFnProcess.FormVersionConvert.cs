/*
 * Upgrades saved data XML files in the folder HTKKConfig.DATAFILES plus the header's mst to a new
 * form version, and runs the rule-driven fixes listed in ConvertDataCommon.xml. Each ConverData
 * method splits its name argument on '~', finds the matching files and loads each one as a
 * /Sections/Section document. Depending on the cell counts it finds, it either adds cells cloned
 * from the new-version interface template or copies the file's values into a fresh copy of that
 * template. The result gets WinSettings.VersionApp as its root Version attribute and is written as
 * indented UTF-8 under a name with versionXmlOld swapped for versionXml, then the source file is
 * moved into the BK subfolder. An exception in a ConverData method is logged and ends that
 * method's run; ConvertDataCommon instead logs and moves on to its next configured item.
 */
using System;
using System.IO;
using System.Reflection;
using System.Text;
using System.Xml;
using TAX.HTKK.Utilities.Core;
using TAX.HTKK.Utilities.Entity;

namespace HTKK
{
    public partial class WinFnProcess
    {
        /// <summary>
        /// ConverDataVersion01.GTGT
        /// </summary>
        /// <param name="dataFileName"></param>
        public static void ConverDataVersion01GTGT(string dataFileName, string versionXmlOld, string versionXml)
        {
            // Locals are declared outside the try so the catch can report the file that failed;
            // path stays empty if the failure happens before any file is reached.
            string path = string.Empty;
            string xmlFileName = string.Empty;
            string dataFilePath = string.Empty;
            string newXmlDataFileName = string.Empty;
            string dataFile_Backup = string.Empty;
            string interfaceTemplateFile = string.Empty;
            string interfaceTemplatePath = string.Empty;
            try
            {
                // A '~'-separated argument lets one call cover several file name fragments; with
                // no '~' the array holds just the whole argument.
                string[] listXmlNameConvert = dataFileName.Split(new char[] { '~' });
                DirectoryInfo dataFileSourceDirectory = new DirectoryInfo(HTKKConfig.DATAFILES + "\\" + WinSettings.HTKKHeaderInfo.mst);
                string dataFile_BackUp = HTKKConfig.DATAFILES + "\\" + WinSettings.HTKKHeaderInfo.mst + "\\BK";
                // BK has to exist before the loop, because every converted source file is moved
                // into it at the end.
                if (!Directory.Exists(dataFile_BackUp)) Directory.CreateDirectory(dataFile_BackUp);

                // Built once from the whole, unsplit argument, so with a '~' list every fragment
                // shares this one template file.
                interfaceTemplatePath = HTKKConfig.INTERFACE_TEMPLATES + "\\xml\\" + dataFileName + "_" + versionXml + ".xml";

                foreach (string xmlNameConvert in listXmlNameConvert)
                {
                    // The pattern '*fragment*.xml' matches any XML name that contains the fragment
                    // anywhere.
                    foreach (FileInfo dataFile in dataFileSourceDirectory.GetFiles("*" + xmlNameConvert + "*.xml"))
                    {
                        // Files whose name contains KHBS are never converted by this method.
                        if (dataFile.Name.Contains("KHBS")) continue;

                        #region Duong dan

                        xmlFileName = dataFile.Name;
                        path = dataFile.FullName; //duong dan file nguon

                        // The template path was already built from the original argument before
                        // the loop, so this reassignment doesn't change which template is used.
                        dataFileName = xmlFileName.Replace(xmlNameConvert + "_", "");
                        // Example: with versionXmlOld "1.0" and versionXml "2.0", "X_1.0.xml"
                        // becomes "X_2.0.xml"; a name not ending in "_1.0.xml" comes back
                        // unchanged.
                        newXmlDataFileName = xmlFileName.Replace("_" + versionXmlOld + ".xml", "_" + versionXml + ".xml");
                        dataFile_Backup = dataFile.DirectoryName + "\\BK\\" + xmlFileName;

                        // Skips files already converted. When the replace left the name unchanged,
                        // this check finds the source file itself, so such a file is skipped too.
                        if (File.Exists(dataFile.DirectoryName + "\\" + newXmlDataFileName)) continue;

                        #endregion

                        #region Load Template

                        //Load XML tu template file
                        XmlDocument interfaceTemplateXML = new XmlDocument();
                        // With no resolver, DTDs and other external resources referenced by the
                        // XML are not fetched while loading.
                        interfaceTemplateXML.XmlResolver = null;
                        //Load duong dan hoac noi dung file .xml khai bao
                        if (!File.Exists(interfaceTemplatePath)) return;
                        // The existence check just above returns from the whole method, not only
                        // this file. It is reached only once a file has passed the skips above.
                        interfaceTemplateXML.Load(interfaceTemplatePath);
                        // Sections are addressed by position from here on, so the template and the
                        // data file must list their sections in the same order.
                        XmlNodeList interfaceTemplateSections = interfaceTemplateXML.SelectNodes("/Sections/Section");

                        //Load XML tờ khai cần chuyển version khai (noi dung file)
                        XmlDocument dataFileXml = new XmlDocument();
                        dataFileXml.XmlResolver = null;
                        // A file that isn't well-formed XML throws here, and the catch then ends
                        // the run for all remaining files.
                        dataFileXml.Load(path);
                        XmlNodeList dataFileSections = dataFileXml.SelectNodes("/Sections/Section");

                        #endregion

                        #region Query du lieu

                        // The cell is read straight from the file on disk by its Path attribute,
                        // not from the dataFileXml document loaded above.
                        string mtmh_Check = HTKKFile.GetValueByAttributes(path, "/Sections/Section/Cells/Cell[@Path='HSoThueDTu/HSoKhaiThue/CTieuTKhaiChinh/tieuMucHachToan']");
                        // Both values stay empty when the code matches none of the three branches
                        // below, and the two added cells then carry empty Value attributes.
                        string flagValue_01 = "";
                        string flagText_01 = "";

                        // The relative path is resolved against the process's current working
                        // directory, not against the data folder.
                        XMLMessage xmlmsg = new XMLMessage("../Project/Message.xml");
                        //Sai tieu muc hach toan P1 -1701; P1/1.5 -1704; P2 -1705

                        if (mtmh_Check.Equals("1701"))
                        {
                            flagValue_01 = "07";
                            flagText_01 = xmlmsg.GetMessage("0519");
                        }
                        else if (mtmh_Check.Equals("1704"))
                        {
                            flagValue_01 = "08";
                            flagText_01 = xmlmsg.GetMessage("0520");
                        }
                        else if (mtmh_Check.Equals("1705"))
                        {
                            flagValue_01 = "09";
                            flagText_01 = xmlmsg.GetMessage("0521");
                        }

                        // Item(2) is the third Section; its first child holds the row of cells
                        // that is checked and extended.
                        XmlNode dataFileNodeTable_2 = dataFileSections.Item(2);
                        // Only a row with exactly 12 cells gets the two new cells, ending with 14.
                        // With any other count no cells are added, but the file is still saved
                        // under the new name and moved to BK.
                        if (dataFileNodeTable_2.ChildNodes[0].ChildNodes.Count == 12)
                        {
                            // The template's cells at indexes 12 and 13 are the sources for the
                            // two appended cells, in that order.
                            XmlNode interfaceTemplateSectionTable_2 = interfaceTemplateSections.Item(2).ChildNodes[0];
                            XmlNodeList interfaceTemplatelist_2 = interfaceTemplateSectionTable_2.ChildNodes;
                            XmlNode interfaceTemplateCell_2 = interfaceTemplatelist_2.Item(12);
                            XmlNode interfaceTemplate_tenPlPl = interfaceTemplateCell_2.Clone();
                            // A node owned by another XmlDocument can't be inserted directly, so
                            // the clone is imported deeply to get a copy owned by dataFileXml.
                            XmlNode dataFile_tenPlPl = dataFileXml.ImportNode(interfaceTemplate_tenPlPl, true);
                            // The template cell must carry a Value attribute; otherwise this
                            // throws and the catch stops the run.
                            dataFile_tenPlPl.Attributes["Value"].Value = flagText_01;
                            // Each cell is appended after the current last child, so the text cell
                            // lands at index 12 and the code cell at index 13.
                            dataFileNodeTable_2.ChildNodes[0].InsertAfter(dataFile_tenPlPl, dataFileNodeTable_2.ChildNodes[0].LastChild);

                            interfaceTemplateCell_2 = interfaceTemplatelist_2.Item(13);
                            interfaceTemplate_tenPlPl = interfaceTemplateCell_2.Clone();
                            dataFile_tenPlPl = dataFileXml.ImportNode(interfaceTemplate_tenPlPl, true);
                            // The second cell, cloned from template index 13, carries flagValue_01
                            // rather than the message text.
                            dataFile_tenPlPl.Attributes["Value"].Value = flagValue_01;
                            dataFileNodeTable_2.ChildNodes[0].InsertAfter(dataFile_tenPlPl, dataFileNodeTable_2.ChildNodes[0].LastChild);
                        }

                        #endregion

                        #region Save and Backup
                        // The root's Version attribute is set to the running application's
                        // version, whatever version the file had before.
                        dataFileXml.DocumentElement.SetAttribute("Version", WinSettings.VersionApp);
                        // The output goes to the same data folder, under the renamed file name
                        // from above.
                        interfaceTemplateFile = HTKKConfig.DATAFILES + "\\" + WinSettings.HTKKHeaderInfo.mst + "\\" + newXmlDataFileName;
                        // XmlTextWriter creates or overwrites the target; the using block closes
                        // the file before the source is moved.
                        using (XmlTextWriter writer = new XmlTextWriter(interfaceTemplateFile, System.Text.Encoding.UTF8))
                        {
                            writer.Formatting = System.Xml.Formatting.Indented;
                            dataFileXml.Save(writer);
                        }
                        // Directory.Move also moves a single file. The new file is written first,
                        // so if the move fails, for example because BK already holds that name,
                        // both files remain and later runs skip this source at the existence
                        // check.
                        Directory.Move(path, dataFile_Backup);
                        #endregion
                    }
                }
            }
            catch (Exception ex)
            {
                // Reaching here ends the whole loop; files not yet processed stay in their old
                // version, and path names the file that was in progress.
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
                HTKKFile.LogRun(MethodBase.GetCurrentMethod().Name, "Loi conver TK: " + path);
            }
        }

        /// <summary>
        /// ConverDataVersion05.1_QTT
        /// </summary>
        /// <param name="dataFileName"></param>
        public static void ConverDataVersion05_1_QTT(string dataFileName, string versionXmlOld, string versionXml)
        {
            // Follows the same find, skip, load, save and move steps as ConverDataVersion01GTGT;
            // only the cell change differs.
            string path = string.Empty;
            string xmlFileName = string.Empty;
            string dataFilePath = string.Empty;
            string newXmlDataFileName = string.Empty;
            string dataFile_Backup = string.Empty;
            string interfaceTemplateFile = string.Empty;
            string interfaceTemplatePath = string.Empty;
            try
            {
                string[] listXmlNameConvert = dataFileName.Split(new char[] { '~' });
                DirectoryInfo dataFileSourceDirectory = new DirectoryInfo(HTKKConfig.DATAFILES + "\\" + WinSettings.HTKKHeaderInfo.mst);
                string dataFile_BackUp = HTKKConfig.DATAFILES + "\\" + WinSettings.HTKKHeaderInfo.mst + "\\BK";
                if (!Directory.Exists(dataFile_BackUp)) Directory.CreateDirectory(dataFile_BackUp);

                // Built once from the whole, unsplit argument, before the argument is reassigned
                // inside the loop.
                interfaceTemplatePath = HTKKConfig.INTERFACE_TEMPLATES + "\\xml\\" + dataFileName + "_" + versionXml + ".xml";

                foreach (string xmlNameConvert in listXmlNameConvert)
                {
                    // Matches any XML name containing the fragment, as in ConverDataVersion01GTGT.
                    foreach (FileInfo dataFile in dataFileSourceDirectory.GetFiles("*" + xmlNameConvert + "*.xml"))
                    {
                        // Files whose name contains KHBS are never converted here.
                        if (dataFile.Name.Contains("KHBS")) continue;

                        #region Duong dan

                        xmlFileName = dataFile.Name;
                        path = dataFile.FullName; //duong dan file nguon

                        dataFileName = xmlFileName.Replace(xmlNameConvert + "_", "");
                        // Same renaming rule: only a trailing "_" + versionXmlOld + ".xml" is
                        // replaced.
                        newXmlDataFileName = xmlFileName.Replace("_" + versionXmlOld + ".xml", "_" + versionXml + ".xml");
                        dataFile_Backup = dataFile.DirectoryName + "\\BK\\" + xmlFileName;

                        // A name left unchanged by the replace finds itself here and is skipped as
                        // well.
                        if (File.Exists(dataFile.DirectoryName + "\\" + newXmlDataFileName)) continue;

                        #endregion

                        #region Load Template

                        //Load XML tu template file
                        XmlDocument interfaceTemplateXML = new XmlDocument();
                        interfaceTemplateXML.XmlResolver = null;
                        //Load duong dan hoac noi dung file .xml khai bao
                        if (!File.Exists(interfaceTemplatePath)) return;
                        // A missing template returns from the whole method at the first file that
                        // passes the skips.
                        interfaceTemplateXML.Load(interfaceTemplatePath);
                        XmlNodeList interfaceTemplateSections = interfaceTemplateXML.SelectNodes("/Sections/Section");

                        //Load XML tờ khai cần chuyển version khai (noi dung file)
                        XmlDocument dataFileXml = new XmlDocument();
                        dataFileXml.XmlResolver = null;
                        dataFileXml.Load(path);
                        XmlNodeList dataFileSections = dataFileXml.SelectNodes("/Sections/Section");

                        #endregion

                        #region Query du lieu

                        // The third Section is again the one inspected.
                        XmlNode dataFileNodeTable_2 = dataFileSections.Item(2);

                        // Only a row with exactly 14 cells is extended, to 15; other rows are
                        // saved and moved without change.
                        if (dataFileNodeTable_2.ChildNodes[0].ChildNodes.Count == 14)
                        {
                            XmlNode interfaceTemplateSectionTable_2 = interfaceTemplateSections.Item(2).ChildNodes[0];
                            // LastChild takes whichever cell comes last in the template row, not a
                            // fixed index.
                            XmlNode interfaceTemplatelastCell_2 = interfaceTemplateSectionTable_2.LastChild;
                            XmlNode interfaceTemplate_tenPLPL = interfaceTemplatelastCell_2.Clone();
                            // The imported copy keeps the template's own Value; no value is set
                            // from the data file.
                            XmlNode dataFile_tenPLPL = dataFileXml.ImportNode(interfaceTemplate_tenPLPL, true);

                            // Appended at the end of the row, after the file's current last cell.
                            dataFileNodeTable_2.ChildNodes[0].InsertAfter(dataFile_tenPLPL, dataFileNodeTable_2.ChildNodes[0].LastChild);

                        }
                        #endregion

                        #region Save and Backup
                        // The version stamp and save happen whether or not a cell was added.
                        dataFileXml.DocumentElement.SetAttribute("Version", WinSettings.VersionApp);
                        interfaceTemplateFile = HTKKConfig.DATAFILES + "\\" + WinSettings.HTKKHeaderInfo.mst + "\\" + newXmlDataFileName;
                        using (XmlTextWriter writer = new XmlTextWriter(interfaceTemplateFile, System.Text.Encoding.UTF8))
                        {
                            writer.Formatting = System.Xml.Formatting.Indented;
                            dataFileXml.Save(writer);
                        }
                        // Moves the source into BK after the new file has been written and closed.
                        Directory.Move(path, dataFile_Backup);
                        #endregion
                    }
                }
            }
            catch (Exception ex)
            {
                // The path logged is that of the file in progress when the exception was thrown.
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
                HTKKFile.LogRun(MethodBase.GetCurrentMethod().Name, "Loi conver TK: " + path);
            }
        }

        /// <summary>
        /// ConverDataVersion200.HN.CDKT
        /// </summary>
        /// <param name="dataFileName"></param>
        public static void ConverDataVersion200_HN_CDKT(string dataFileName, string versionXmlOld, string versionXml)
        {
            // Unlike the previous two methods, this one builds the output from the template
            // document and fills it with values taken from the data file.
            string path = string.Empty;
            string xmlFileName = string.Empty;
            string dataFilePath = string.Empty;
            string newXmlDataFileName = string.Empty;
            string dataFile_Backup = string.Empty;
            string interfaceTemplateFile = string.Empty;
            string interfaceTemplatePath = string.Empty;
            try
            {
                string[] listXmlNameConvert = dataFileName.Split(new char[] { '~' });
                DirectoryInfo dataFileSourceDirectory = new DirectoryInfo(HTKKConfig.DATAFILES + "\\" + WinSettings.HTKKHeaderInfo.mst);
                string dataFile_BackUp = HTKKConfig.DATAFILES + "\\" + WinSettings.HTKKHeaderInfo.mst + "\\BK";
                if (!Directory.Exists(dataFile_BackUp)) Directory.CreateDirectory(dataFile_BackUp);

                // The template is reloaded for every file below, so values copied into it for one
                // file never carry over to the next.
                interfaceTemplatePath = HTKKConfig.INTERFACE_TEMPLATES + "\\xml\\" + dataFileName + "_" + versionXml + ".xml";

                foreach (string xmlNameConvert in listXmlNameConvert)
                {
                    // The pattern 'fragment*.xml' matches only names that start with the fragment,
                    // and no KHBS names are excluded.
                    foreach (FileInfo dataFile in dataFileSourceDirectory.GetFiles(xmlNameConvert + "*.xml"))
                    {
                        #region Duong dan

                        xmlFileName = dataFile.Name;
                        path = dataFile.FullName; //duong dan file nguon

                        dataFileName = xmlFileName.Replace(xmlNameConvert + "_", "");
                        newXmlDataFileName = xmlFileName.Replace("_" + versionXmlOld + ".xml", "_" + versionXml + ".xml");
                        dataFile_Backup = dataFile.DirectoryName + "\\BK\\" + xmlFileName;

                        // Skips files whose converted name already exists, including names the
                        // replace left unchanged.
                        if (File.Exists(dataFile.DirectoryName + "\\" + newXmlDataFileName)) continue;

                        #endregion

                        #region Load Template

                        //Load XML tu template file
                        XmlDocument interfaceTemplateXML = new XmlDocument();
                        interfaceTemplateXML.XmlResolver = null;
                        //Load duong dan hoac noi dung file .xml khai bao
                        if (!File.Exists(interfaceTemplatePath)) return;
                        // Loaded afresh for each file because the loop below overwrites the
                        // template's Value attributes.
                        interfaceTemplateXML.Load(interfaceTemplatePath);
                        XmlNodeList interfaceTemplateSections = interfaceTemplateXML.SelectNodes("/Sections/Section");

                        //Load XML tờ khai cần chuyển version khai (noi dung file)
                        XmlDocument dataFileXml = new XmlDocument();
                        dataFileXml.XmlResolver = null;
                        dataFileXml.Load(path);
                        XmlNodeList dataFileSections = dataFileXml.SelectNodes("/Sections/Section");

                        #endregion

                        #region Query du lieu

                        XmlNode dataFileNodeTable_2 = null;

                        // Starts with the third Section; the same variable is reused for the
                        // fourth Section below.
                        dataFileNodeTable_2 = dataFileSections.Item(2);

                        // Conversion needs the third Section's row to hold exactly 346 cells.
                        if (dataFileNodeTable_2.ChildNodes[0].ChildNodes.Count == 346)
                        {
                            dataFileNodeTable_2 = dataFileSections.Item(3);

                            // It also needs the fourth Section's row to hold exactly 219 cells. If
                            // either count differs, nothing is written or moved and the file keeps
                            // its old version.
                            if (dataFileNodeTable_2.ChildNodes[0].ChildNodes.Count == 219)
                            {
                                // Walks the template's sections by index and pairs each with the
                                // data file's section at the same index, so the data file needs at
                                // least as many sections.
                                for (int i = 0; i < interfaceTemplateSections.Count; i++)
                                {
                                    XmlNode interfaceTemplateNodeTable = interfaceTemplateSections.Item(i);
                                    XmlNode dataFileNodeTable = dataFileSections.Item(i);
                                    // For every template cell a matching data cell is searched,
                                    // costing template cells times data cells comparisons per
                                    // section.
                                    for (int j = 0; j < interfaceTemplateNodeTable.ChildNodes[0].ChildNodes.Count; j++)
                                    {
                                        XmlNodeList interfaceTemplatelist = interfaceTemplateNodeTable.ChildNodes[0].ChildNodes;
                                        XmlNode interfaceTemplateCell = interfaceTemplatelist.Item(j);
                                        // Template cells with a Path attribute are matched by
                                        // Path; the others are matched by CellID.
                                        if (interfaceTemplateCell.Attributes["Path"] != null)
                                        {
                                            for (int k = 0; k < dataFileNodeTable.ChildNodes[0].ChildNodes.Count; k++)
                                            {
                                                XmlNodeList datafilelist = dataFileNodeTable.ChildNodes[0].ChildNodes;
                                                XmlNode dataFileCell = datafilelist.Item(k);

                                                // Data cells without a Path attribute are passed
                                                // over in the Path search.
                                                if (dataFileCell.Attributes["Path"] != null)
                                                {
                                                    if (interfaceTemplateCell.Attributes["Path"].Value == dataFileCell.Attributes["Path"].Value)
                                                    {
                                                        // The first data cell with an equal Path supplies
                                                        // the value; a template cell with no match keeps its
                                                        // template default.
                                                        interfaceTemplateCell.Attributes["Value"].Value = dataFileCell.Attributes["Value"].Value;
                                                        break;
                                                    }
                                                }
                                            }
                                        }
                                        else
                                        {
                                            // In the CellID search every data cell of the section
                                            // must carry a CellID attribute, or the comparison
                                            // throws and the catch ends the run.
                                            for (int k = 0; k < dataFileNodeTable.ChildNodes[0].ChildNodes.Count; k++)
                                            {
                                                XmlNodeList datafilelist = dataFileNodeTable.ChildNodes[0].ChildNodes;
                                                XmlNode dataFileCell = datafilelist.Item(k);

                                                // Takes the value of the first data cell whose
                                                // CellID equals the template cell's.
                                                if (interfaceTemplateCell.Attributes["CellID"].Value == dataFileCell.Attributes["CellID"].Value)
                                                {
                                                    interfaceTemplateCell.Attributes["Value"].Value = dataFileCell.Attributes["Value"].Value;
                                                    break;
                                                }
                                            }
                                        }
                                    }
                                }
                                #endregion

                                #region Save and Backup
                                // The filled template, not the original file, is stamped with the
                                // app version and saved.
                                interfaceTemplateXML.DocumentElement.SetAttribute("Version", WinSettings.VersionApp);
                                // Saved under the renamed name in the data folder; the template
                                // file on disk is untouched.
                                interfaceTemplateFile = HTKKConfig.DATAFILES + "\\" + WinSettings.HTKKHeaderInfo.mst + "\\" + newXmlDataFileName;
                                using (XmlTextWriter writer = new XmlTextWriter(interfaceTemplateFile, System.Text.Encoding.UTF8))
                                {
                                    writer.Formatting = System.Xml.Formatting.Indented;
                                    interfaceTemplateXML.Save(writer);
                                }
                                // The source is moved to BK only when both cell counts matched and
                                // the template copy was saved.
                                Directory.Move(path, dataFile_Backup);
                                #endregion
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Logs the method name and the file in progress; files not yet processed remain
                // unconverted.
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
                HTKKFile.LogRun(MethodBase.GetCurrentMethod().Name, "Loi conver TK: " + path);
            }
        }

        /// <summary>
        /// ConverDataVersion200.HN.HDSXKD
        /// </summary>
        /// <param name="dataFileName"></param>
        public static void ConverDataVersion200_HN_HDSXKD(string dataFileName, string versionXmlOld, string versionXml)
        {
            // Works like ConverDataVersion200_HN_CDKT, except that it checks a different section
            // and maps one path.
            string path = string.Empty;
            string xmlFileName = string.Empty;
            string dataFilePath = string.Empty;
            string newXmlDataFileName = string.Empty;
            string dataFile_Backup = string.Empty;
            string interfaceTemplateFile = string.Empty;
            string interfaceTemplatePath = string.Empty;
            try
            {
                string[] listXmlNameConvert = dataFileName.Split(new char[] { '~' });
                DirectoryInfo dataFileSourceDirectory = new DirectoryInfo(HTKKConfig.DATAFILES + "\\" + WinSettings.HTKKHeaderInfo.mst);
                string dataFile_BackUp = HTKKConfig.DATAFILES + "\\" + WinSettings.HTKKHeaderInfo.mst + "\\BK";
                if (!Directory.Exists(dataFile_BackUp)) Directory.CreateDirectory(dataFile_BackUp);

                // The template is loaded per file below, since its values are overwritten for each
                // conversion.
                interfaceTemplatePath = HTKKConfig.INTERFACE_TEMPLATES + "\\xml\\" + dataFileName + "_" + versionXml + ".xml";

                foreach (string xmlNameConvert in listXmlNameConvert)
                {
                    // Only names starting with the fragment are matched.
                    foreach (FileInfo dataFile in dataFileSourceDirectory.GetFiles(xmlNameConvert + "*.xml"))
                    {
                        #region Duong dan

                        xmlFileName = dataFile.Name;
                        path = dataFile.FullName; //duong dan file nguon

                        dataFileName = xmlFileName.Replace(xmlNameConvert + "_", "");
                        newXmlDataFileName = xmlFileName.Replace("_" + versionXmlOld + ".xml", "_" + versionXml + ".xml");
                        dataFile_Backup = dataFile.DirectoryName + "\\BK\\" + xmlFileName;

                        // Already-converted files and names without the old version suffix are
                        // skipped here.
                        if (File.Exists(dataFile.DirectoryName + "\\" + newXmlDataFileName)) continue;

                        #endregion

                        #region Load Template

                        //Load XML tu template file
                        XmlDocument interfaceTemplateXML = new XmlDocument();
                        interfaceTemplateXML.XmlResolver = null;
                        //Load duong dan hoac noi dung file .xml khai bao
                        if (!File.Exists(interfaceTemplatePath)) return;
                        // A fresh template document per file keeps values from one file out of the
                        // next.
                        interfaceTemplateXML.Load(interfaceTemplatePath);
                        XmlNodeList interfaceTemplateSections = interfaceTemplateXML.SelectNodes("/Sections/Section");

                        //Load XML tờ khai cần chuyển version khai (noi dung file)
                        XmlDocument dataFileXml = new XmlDocument();
                        dataFileXml.XmlResolver = null;
                        dataFileXml.Load(path);
                        XmlNodeList dataFileSections = dataFileXml.SelectNodes("/Sections/Section");

                        #endregion

                        #region Query du lieu

                        XmlNode dataFileNodeTable_1 = null;
                        // Here the first Section is the one whose size decides the conversion.
                        dataFileNodeTable_1 = dataFileSections.Item(0);

                        // Only a first-Section row of exactly 65 cells is converted; otherwise the
                        // file is left as it is and not moved.
                        if (dataFileNodeTable_1.ChildNodes[0].ChildNodes.Count == 65)
                        {
                            // Sections are paired by index, so the data file needs at least as
                            // many sections as the template.
                            for (int i = 0; i < interfaceTemplateSections.Count; i++)
                            {
                                XmlNode interfaceTemplateNodeTable = interfaceTemplateSections.Item(i);
                                XmlNode dataFileNodeTable = dataFileSections.Item(i);
                                for (int j = 0; j < interfaceTemplateNodeTable.ChildNodes[0].ChildNodes.Count; j++)
                                {
                                    XmlNodeList interfaceTemplatelist = interfaceTemplateNodeTable.ChildNodes[0].ChildNodes;
                                    XmlNode interfaceTemplateCell = interfaceTemplatelist.Item(j);
                                    if (interfaceTemplateCell.Attributes["Path"] != null)
                                    {
                                        for (int k = 0; k < dataFileNodeTable.ChildNodes[0].ChildNodes.Count; k++)
                                        {
                                            XmlNodeList datafilelist = dataFileNodeTable.ChildNodes[0].ChildNodes;
                                            XmlNode dataFileCell = datafilelist.Item(k);
                                            // Data cells lacking a Path attribute are never
                                            // matched in this branch.
                                            if (dataFileCell.Attributes["Path"] != null)
                                            {
                                                // The template path "C_17" is looked up as "B_17" in
                                                // the data file, and every other path is looked up
                                                // as itself. Example: a template cell with Path
                                                // "C_17" takes the Value of the data cell with Path
                                                // "B_17".
                                                if (dataFileCell.Attributes["Path"].Value == (interfaceTemplateCell.Attributes["Path"].Value == "C_17" ? "B_17" : interfaceTemplateCell.Attributes["Path"].Value))
                                                {
                                                    interfaceTemplateCell.Attributes["Value"].Value = dataFileCell.Attributes["Value"].Value;
                                                    break;
                                                }
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // Cells without Path are matched by CellID, which every
                                        // data cell in the section must carry.
                                        for (int k = 0; k < dataFileNodeTable.ChildNodes[0].ChildNodes.Count; k++)
                                        {
                                            XmlNodeList datafilelist = dataFileNodeTable.ChildNodes[0].ChildNodes;
                                            XmlNode dataFileCell = datafilelist.Item(k);

                                            if (interfaceTemplateCell.Attributes["CellID"].Value == dataFileCell.Attributes["CellID"].Value)
                                            {
                                                // The first CellID match wins; an unmatched template
                                                // cell keeps its template default.
                                                interfaceTemplateCell.Attributes["Value"].Value = dataFileCell.Attributes["Value"].Value;
                                                break;
                                            }
                                        }
                                    }
                                }
                            }
                            #endregion

                            #region Save and Backup
                            // The filled template becomes the saved output, stamped with the app
                            // version.
                            interfaceTemplateXML.DocumentElement.SetAttribute("Version", WinSettings.VersionApp);
                            interfaceTemplateFile = HTKKConfig.DATAFILES + "\\" + WinSettings.HTKKHeaderInfo.mst + "\\" + newXmlDataFileName;
                            using (XmlTextWriter writer = new XmlTextWriter(interfaceTemplateFile, System.Text.Encoding.UTF8))
                            {
                                writer.Formatting = System.Xml.Formatting.Indented;
                                interfaceTemplateXML.Save(writer);
                            }
                            // The source is moved to BK only after a successful save.
                            Directory.Move(path, dataFile_Backup);
                            #endregion

                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure ends the run for the remaining files and logs the file in progress.
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
                HTKKFile.LogRun(MethodBase.GetCurrentMethod().Name, "Loi conver TK: " + path);
            }
        }

        /// <summary>
        /// ConverDataVersionKHBS
        /// </summary>
        /// <param name="dataFileName"></param>
        public static void ConverDataVersionKHBS(string dataFileName, string versionXmlOld, string versionXml)
        {
            // No template is involved here: each matching file is only restamped with the app
            // version and saved under its new name.
            string path = string.Empty;
            string xmlFileName = string.Empty;
            string dataFilePath = string.Empty;
            string newXmlDataFileName = string.Empty;
            string dataFile_Backup = string.Empty;
            string interfaceTemplateFile = string.Empty;
            try
            {
                // The split fragments are used only in the search pattern and in the name handling
                // below.
                string[] listXmlNameConvert = dataFileName.Split(new char[] { '~' });
                DirectoryInfo dataFileSourceDirectory = new DirectoryInfo(HTKKConfig.DATAFILES + "\\" + WinSettings.HTKKHeaderInfo.mst);
                string dataFile_BackUp = HTKKConfig.DATAFILES + "\\" + WinSettings.HTKKHeaderInfo.mst + "\\BK";
                if (!Directory.Exists(dataFile_BackUp)) Directory.CreateDirectory(dataFile_BackUp);

                foreach (string xmlNameConvert in listXmlNameConvert)
                {
                    // The pattern '*_fragment*.xml' requires an underscore just before the
                    // fragment. Example: fragment "KHBS" matches "A_KHBS_1.0.xml" but not
                    // "KHBS_1.0.xml".
                    foreach (FileInfo dataFile in dataFileSourceDirectory.GetFiles("*_" + xmlNameConvert + "*.xml"))
                    {
                        #region Duong dan

                        xmlFileName = dataFile.Name;
                        path = dataFile.FullName; //duong dan file nguon

                        dataFileName = xmlFileName.Replace(xmlNameConvert + "_", "");
                        // The version suffix is replaced as in the other methods; an unchanged
                        // name is caught by the existence check that follows.
                        newXmlDataFileName = xmlFileName.Replace("_" + versionXmlOld + ".xml", "_" + versionXml + ".xml");
                        dataFile_Backup = dataFile.DirectoryName + "\\BK\\" + xmlFileName;

                        // Already-converted files, and files whose name lacks the old suffix, are
                        // skipped.
                        if (File.Exists(dataFile.DirectoryName + "\\" + newXmlDataFileName)) continue;

                        #endregion

                        #region Load Template

                        //Load XML tờ khai cần chuyển version khai (noi dung file)
                        XmlDocument dataFileXml = new XmlDocument();
                        dataFileXml.XmlResolver = null;
                        // The content is loaded only so it can be rewritten with the new Version
                        // attribute; no cells are changed.
                        dataFileXml.Load(path);
                        #endregion

                        #region Save and Backup
                        // The root's Version attribute now holds the running application's
                        // version.
                        dataFileXml.DocumentElement.SetAttribute("Version", WinSettings.VersionApp);
                        interfaceTemplateFile = HTKKConfig.DATAFILES + "\\" + WinSettings.HTKKHeaderInfo.mst + "\\" + newXmlDataFileName;
                        using (XmlTextWriter writer = new XmlTextWriter(interfaceTemplateFile, System.Text.Encoding.UTF8))
                        {
                            writer.Formatting = System.Xml.Formatting.Indented;
                            dataFileXml.Save(writer);
                        }
                        // Moves the original into BK after the restamped copy is written and
                        // closed.
                        Directory.Move(path, dataFile_Backup);
                        #endregion

                    }
                }
            }
            catch (Exception ex)
            {
                // Logs the method name and the path of the file in progress.
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
                HTKKFile.LogRun(MethodBase.GetCurrentMethod().Name, "Loi conver TK: " + path);
            }
        }

        /// <summary>
        /// 01/LPMB_TT80
        /// </summary>
        /// <param name="dataFileName"></param>
        public static void ConverData01LPMB_TT80(string dataFileName, string versionXmlOld, string versionXml)
        {
            // Loads the template once for all files, since the template is only read and cloned
            // here, never changed.
            string path = string.Empty;
            string xmlFileName = string.Empty;
            string dataFilePath = string.Empty;
            string newXmlDataFileName = string.Empty;
            string dataFile_Backup = string.Empty;
            string interfaceTemplateFile = string.Empty;
            string interfaceTemplatePath = string.Empty;
            try
            {
                string[] listXmlNameConvert = dataFileName.Split(new char[] { '~' });
                DirectoryInfo dataFileSourceDirectory = new DirectoryInfo(HTKKConfig.DATAFILES + "\\" + WinSettings.HTKKHeaderInfo.mst);
                string dataFile_BackUp = HTKKConfig.DATAFILES + "\\" + WinSettings.HTKKHeaderInfo.mst + "\\BK";
                if (!Directory.Exists(dataFile_BackUp)) Directory.CreateDirectory(dataFile_BackUp);

                // Built from the whole, unsplit argument before the loop reassigns it.
                interfaceTemplatePath = HTKKConfig.INTERFACE_TEMPLATES + "\\xml\\" + dataFileName + "_" + versionXml + ".xml";

                //Load XML tu template file
                XmlDocument interfaceTemplateXML = new XmlDocument();
                interfaceTemplateXML.XmlResolver = null;
                //Load duong dan hoac noi dung file .xml khai bao
                if (!File.Exists(interfaceTemplatePath)) return;
                // If the template is missing, the method returns before touching any file.
                interfaceTemplateXML.Load(interfaceTemplatePath);
                // Shared by every file in the loops below, which only read from it.
                XmlNodeList interfaceTemplateSections = interfaceTemplateXML.SelectNodes("/Sections/Section");

                foreach (string xmlNameConvert in listXmlNameConvert)
                {
                    // Matches any XML name containing the fragment; KHBS names are not excluded.
                    foreach (FileInfo dataFile in dataFileSourceDirectory.GetFiles("*" + xmlNameConvert + "*.xml"))
                    {

                        #region Duong dan

                        xmlFileName = dataFile.Name;
                        path = dataFile.FullName; //duong dan file nguon

                        dataFileName = xmlFileName.Replace(xmlNameConvert + "_", "");
                        // This method has no existence check on the new name, so the writer below
                        // replaces any file already there.
                        newXmlDataFileName = xmlFileName.Replace("_" + versionXmlOld + ".xml", "_" + versionXml + ".xml");
                        dataFile_Backup = dataFile.DirectoryName + "\\BK\\" + xmlFileName;


                        //Load XML tờ khai cần chuyển version khai (noi dung file)
                        XmlDocument dataFileXml = new XmlDocument();
                        dataFileXml.XmlResolver = null;
                        dataFileXml.Load(path);

                        XmlNodeList dataFileSections = dataFileXml.SelectNodes("/Sections/Section");

                        // A file without exactly five Sections is skipped and stays where it is,
                        // unconverted.
                        if (dataFileSections.Count != 5)
                            continue;
                        #endregion

                        #region Query du lieu

                        // Only a second-Section row of exactly 17 cells is converted; other files
                        // are neither saved nor moved.
                        if (dataFileSections.Item(1).ChildNodes[0].ChildNodes.Count == 17)
                        {
                            XmlNode interfaceTemplateSectionTable_1 = interfaceTemplateSections.Item(1);
                            XmlNode interfaceTemplateSectionTableData_1 = interfaceTemplateSectionTable_1.ChildNodes[0];
                            XmlNodeList interfaceTemplatelist_0 = interfaceTemplateSectionTableData_1.ChildNodes;
                            // The template's cell at index 1 supplies the new Path value.
                            XmlNode interfaceTemplateCell_0 = interfaceTemplatelist_0.Item(1);

                            XmlNode dataFileSectionTable_1 = dataFileSections.Item(1);
                            XmlNode dataFileSectionTable_Hangcuoi = dataFileSectionTable_1.ChildNodes[0];
                            XmlNodeList datafileHangcuoilist_0 = dataFileSectionTable_Hangcuoi.ChildNodes;
                            // The data file's cell at index 1 is the one whose Path is rewritten.
                            XmlNode datafileHangcuoiCell_ColumnA = datafileHangcuoilist_0.Item(1);

                            string datafile_Path = interfaceTemplateCell_0.Attributes["Path"].Value;
                            // Only the Path attribute changes; the cell keeps its existing Value.
                            datafileHangcuoiCell_ColumnA.Attributes["Path"].Value = datafile_Path;

                            // The template's cell at index 2 is the source of the inserted cell.
                            XmlNode interfaceTemplateCell_1 = interfaceTemplatelist_0.Item(2);
                            XmlNode dataFile_New = interfaceTemplateCell_1.Clone();
                            XmlNode dataFile_tenPLPL = dataFileXml.ImportNode(dataFile_New, true);

                            // Inserting after child 1 places the new cell at index 2 and shifts
                            // the later cells one place, so the row grows from 17 to 18 cells.
                            dataFileSectionTable_Hangcuoi.InsertAfter(dataFile_tenPLPL, dataFileSectionTable_Hangcuoi.ChildNodes[1]);

                            #endregion

                            #region Save and Backup
                            // Save and move happen only inside the 17-cell branch.
                            dataFileXml.DocumentElement.SetAttribute("Version", WinSettings.VersionApp);
                            interfaceTemplateFile = HTKKConfig.DATAFILES + "\\" + WinSettings.HTKKHeaderInfo.mst + "\\" + newXmlDataFileName;
                            using (XmlTextWriter writer = new XmlTextWriter(interfaceTemplateFile, System.Text.Encoding.UTF8))
                            {
                                writer.Formatting = System.Xml.Formatting.Indented;
                                dataFileXml.Save(writer);
                            }
                            // The original moves to BK after the new file is written.
                            Directory.Move(path, dataFile_Backup);
                            #endregion
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Logs the file in progress; files not yet reached are left unconverted.
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
                HTKKFile.LogRun(MethodBase.GetCurrentMethod().Name, "Loi conver TK: " + path);
            }
        }

        /// <summary>
        /// Runs the conversion rules listed in ConvertDataCommon.xml; each rule is tried on its
        /// own, so one bad rule doesn't stop the rest.
        /// </summary>
        public static void ConvertDataCommon()
        {
            try
            {
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.XmlResolver = null;
                // The relative name is resolved against the current working directory; a missing
                // or malformed file lands in the outer catch.
                xmlDoc.Load("ConvertDataCommon.xml");
                // Each Item element under any Section is one rule.
                var itemNodeListTags = xmlDoc.SelectNodes("/Sections/Section/Items/Item");
                // With no rules, returns without doing anything.
                if (itemNodeListTags == null || itemNodeListTags.Count == 0) return;

                foreach (XmlNode itemNode in itemNodeListTags)
                {
                    try
                    {
                        // A missing attribute gives -1, or "" for ID, but a non-numeric value
                        // makes Convert.ToInt32 throw, which the inner catch logs before moving on
                        // to the next rule.
                        int type = itemNode.Attributes["Type"] != null ? Convert.ToInt32(itemNode.Attributes["Type"].Value.Trim()) : -1;
                        int isDynamic = itemNode.Attributes["Dynamic"] != null ? Convert.ToInt32(itemNode.Attributes["Dynamic"].Value.Trim()) : -1;
                        int sheetIndex = itemNode.Attributes["SheetIndex"] != null ? Convert.ToInt32(itemNode.Attributes["SheetIndex"].Value.Trim()) : -1;
                        string controller = itemNode.Attributes["ID"] != null ? itemNode.Attributes["ID"].Value.Trim() : "";

                        // A rule with no Type attribute is skipped.
                        if (type == -1) //Xem xet loai convert
                        {
                            continue;
                        }

                        string menu = "", dataFileName_51 = "", dataFileName_50 = "";
                        // Fills menu and the two data file names by reference for this rule's ID
                        // and sheet index.
                        GetInfoInMenu(controller, sheetIndex, ref menu, ref dataFileName_50, ref dataFileName_51);

                        // A rule is skipped when either menu or dataFileName_51 comes back empty;
                        // dataFileName_50 may be empty.
                        if (string.IsNullOrEmpty(menu) || string.IsNullOrEmpty(dataFileName_51))
                        {
                            continue;
                        }

                        // Two passes per rule: pass 0 searches with menu, pass 1 with
                        // dataFileName_50, both paired with dataFileName_51.
                        for (int versionData = 0; versionData <= 1; versionData++)
                        {
                            var listNew = GetAllPathDatafile(dataFileName_51, versionData == 0 ? menu : dataFileName_50);
                            // A pass that finds no files moves straight on to the next one.
                            if (listNew == null || listNew.Count == 0)
                            {
                                continue;
                            }

                            // Every file found gets the converter picked by Type; the conditions
                            // exclude each other, so at most one runs per file.
                            foreach (FileInfo file in listNew)
                            {
                                // Type values 1 to 6 each have a converter; any other value
                                // matches none of them and the files are left unchanged.
                                if (type == 1) //copy tu header sang subline
                                {
                                    ConvertDataHeaderToSubline(controller, itemNode, type, sheetIndex, file);
                                }
                                if (type == 2) //lay CQT chi cuc tu CQT cap cuc
                                {
                                    ConvertDataCQTChiCucTuCQTCapCucCungDong(controller, itemNode, type, sheetIndex, file);
                                }
                                if (type == 3) //tinh huyen tu CQT cap cuc
                                {
                                    ConvertDataTinhHuyenTuCQTCungDong(controller, itemNode, type, sheetIndex, file);
                                }
                                if (type == 4) //lay tieu muc theo dang so hach toan
                                {
                                    ConvertDataLayTieuMucTheoHH(controller, itemNode, type, sheetIndex, file);
                                }
                                if (type == 5) //copy dataStatic
                                {
                                    ConvertDataSetDataStatic(controller, itemNode, type, sheetIndex, file);
                                }
                                if (type == 6) //set attribute dataStatic
                                {
                                    SetAttributeDataStatic(controller, itemNode, sheetIndex, file);
                                }
                            }
                        }
                    }
                    catch (Exception ex1)
                    {
                        // Logs the failure for this one rule; the loop goes on with the next Item.
                        HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex1);
                    }
                }
            }
            catch (Exception ex)
            {
                // Reached only when the rules file can't be loaded or queried; no rule runs in
                // that case.
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }
    }
}
