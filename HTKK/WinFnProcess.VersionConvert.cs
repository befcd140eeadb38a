/*
 * Migrates a taxpayer's saved XML data files from one version suffix to another. Both methods
 * split a '~'-separated list of prefixes and scan the taxpayer's data folder, named by
 * WinSettings.HTKKHeaderInfo.mst, for matching XML files. For each match they write a copy under
 * the new suffix, stamped with the application version, then move the original into a BK
 * subfolder. The second method also prepends ten template rows to a 15-row table. Exceptions are
 * logged, not rethrown, and end the run, leaving later files unconverted.
 */
using System;
using System.Xml;
using System.Text;
using System.IO;
using TAX.HTKK.Utilities.Core;
using System.Reflection;
using System.Data.OleDb;

namespace HTKK
{
    public partial class WinFnProcess
    {
        /// <summary>
        /// Doi version.
        /// </summary>
        public static void ConverDataVersion(string dataFileName, string versionXmlOld, string versionXml)
        {
            // Declared outside the try so the catch can log the path of the file that failed.
            string sourcePath = string.Empty;
            string fileName = string.Empty;
            string nameWithoutPrefix = string.Empty;
            string newFileName = string.Empty;
            string backupPath = string.Empty;
            try
            {
                // Each '~'-separated part is used as a file-name prefix.
                string[] files = dataFileName.Split(new char[1] { '~' });
                DirectoryInfo directoryInfo = new DirectoryInfo(HTKKConfig.DATAFILES + "\\" + WinSettings.HTKKHeaderInfo.mst);
                string path = HTKKConfig.DATAFILES + "\\" + WinSettings.HTKKHeaderInfo.mst + "\\BK";
                // BK must exist before Directory.Move puts originals there.
                if (!Directory.Exists(path))
                    Directory.CreateDirectory(path);
                foreach (string prefix in files)
                {
                    foreach (FileInfo file in directoryInfo.GetFiles(prefix + "*.xml"))
                    {
                        fileName = file.Name;
                        sourcePath = file.FullName;
                        nameWithoutPrefix = fileName.Replace(prefix + "_", "");
                        // Example: prefix "01", versionXmlOld "v1", versionXml "v2" turns
                        // "01_a_v1.xml" into "01_a_v2.xml".
                        newFileName = prefix + "_" + nameWithoutPrefix.Replace("_" + versionXmlOld + ".xml", "_" + versionXml + ".xml");
                        backupPath = file.DirectoryName + "\\BK\\" + fileName;
                        // Skips files already converted. A name without the old suffix is also
                        // skipped, because newFileName then equals the existing name.
                        if (File.Exists(file.DirectoryName + "\\" + newFileName))
                            continue;

                        XmlDocument xml = new XmlDocument();
                        xml.Load(sourcePath);
                        // The attribute gets the running application version, not the versionXml
                        // argument.
                        xml.DocumentElement.SetAttribute("Version", WinSettings.VersionApp);
                        string filename = HTKKConfig.DATAFILES + "\\" + WinSettings.HTKKHeaderInfo.mst + "\\" + newFileName;
                        using (XmlTextWriter xmlTextWriter = new XmlTextWriter(filename, Encoding.UTF8))
                        {
                            xmlTextWriter.Formatting = Formatting.Indented;
                            xml.Save((XmlWriter)xmlTextWriter);
                        }
                        // Moving the original into BK keeps later runs from matching it again.
                        // Directory.Move throws if the destination already exists.
                        Directory.Move(sourcePath, backupPath);
                    }
                }
            }
            catch (Exception ex)
            {
                // Logs the exception with the method name, then the source path of the file being
                // converted.
                HTKKFile.Log(MethodInfo.GetCurrentMethod().Name, ex);
                HTKKFile.LogRun(MethodInfo.GetCurrentMethod().Name, "Loi conver TK: " + sourcePath);
            }
        }

        public static void ConverDataVersion02GTGT(string dataFileName, string versionXmlOld, string versionXml)
        {
            string sourcePath = string.Empty;
            string fileName = string.Empty;
            string newFileName = string.Empty;
            string backupPath = string.Empty;
            string filename = string.Empty;

            try
            {
                string[] files = dataFileName.Split(new char[1] { '~' });
                DirectoryInfo directoryInfo = new DirectoryInfo(HTKKConfig.DATAFILES + "\\" + WinSettings.HTKKHeaderInfo.mst);
                string path = HTKKConfig.DATAFILES + "\\" + WinSettings.HTKKHeaderInfo.mst + "\\BK";
                if (!Directory.Exists(path))
                    Directory.CreateDirectory(path);
                XmlNodeList xmlNodeList = null;
                // The template name uses the whole dataFileName, not one prefix, plus the new
                // version.
                filename = HTKKConfig.INTERFACE_TEMPLATES + "\\xml\\" + dataFileName + "_" + versionXml + ".xml";
                foreach (string prefix in files)
                {
                    // Unlike the first method, the prefix may appear anywhere in the name.
                    foreach (FileInfo file in directoryInfo.GetFiles("*" + prefix + "*.xml"))
                    {
                        if (file.Name.Contains("KHBS"))
                            continue;

                        fileName = file.Name;
                        sourcePath = file.FullName;
                        // No prefix stripping here; the suffix swap is applied to the full name.
                        newFileName = fileName.Replace("_" + versionXmlOld + ".xml", "_" + versionXml + ".xml");
                        backupPath = file.DirectoryName + "\\BK\\" + fileName;

                        if (File.Exists(file.DirectoryName + "\\" + newFileName))
                            continue;
                        
                        XmlDocument xmlDoc = new XmlDocument();
                        // A missing template ends the method silently, with no log, leaving this
                        // and later files unconverted.
                        if (File.Exists(filename) == false)
                            return;
                        xmlDoc.Load(filename);
                        xmlNodeList = xmlDoc.SelectNodes("/Sections/Section");
                        XmlDocument xmlDoc1 = new XmlDocument();
                        xmlDoc1.Load(sourcePath);
                        XmlNodeList xmlNodeList2 = xmlDoc1.SelectNodes("/Sections/Section");
                        // Item(1) is the second Section. Its first child is the table whose row
                        // count decides the upgrade.
                        XmlNode xn = xmlNodeList2.Item(1);
                        // Only a table with exactly 15 rows gets the template rows. Any other file
                        // is saved with just the version change.
                        if (xn.ChildNodes[0].ChildNodes.Count == 15)
                        {
                            XmlNode xmlTableDesNew = xmlNodeList.Item(1).ChildNodes[0];
                            XmlNodeList xmlNodes = xmlTableDesNew.ChildNodes;

                            // Inserting template rows 9 down to 0, each at the front, keeps them
                            // in template order. The 15-row table becomes 25 rows, with template
                            // rows 0–9 first.
                            for (int i = 9; i >= 0; i--)
                            {
                                XmlNode xmlRowNew = xmlNodes.Item(i);
                                XmlNode cloneXmlRowNew = xmlRowNew.Clone();
                                // Import is needed because a node owned by the template document
                                // cannot be inserted into xmlDoc1 directly.
                                XmlNode importNode = xmlDoc1.ImportNode(cloneXmlRowNew, true);
                                xn.ChildNodes[0].InsertBefore(importNode, xn.ChildNodes[0].FirstChild);
                            }
                        }
                        xmlDoc1.DocumentElement.SetAttribute("Version", WinSettings.VersionApp);
                        string filename1 = HTKKConfig.DATAFILES + "\\" + WinSettings.HTKKHeaderInfo.mst + "\\" + newFileName;
                        using (XmlTextWriter xmlTextWriter = new XmlTextWriter(filename1, Encoding.UTF8))
                        {
                            xmlTextWriter.Formatting = Formatting.Indented;
                            xmlDoc1.Save((XmlWriter)xmlTextWriter);
                        }
                        // The original goes to BK only after the new file is fully written.
                        Directory.Move(sourcePath, backupPath);
                    }
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodInfo.GetCurrentMethod().Name, ex);
                HTKKFile.LogRun(MethodInfo.GetCurrentMethod().Name, "Loi conver TK: " + sourcePath);
            }
        }
    }
}
