/*
 * Builds the electronic tax-declaration XML from the sheets of a FarPoint spreadsheet, validates
 * it against an XSD and saves it. WinDoWorkExportXML makes one XML document per sheet, puts the
 * first sheet's document at the root and imports the later ones under a PLuc node. It also runs
 * xmlExportTTinChung to normalise the common header fields. WinDoWorkExportXML stores the soLanTT
 * value in a static field, and xmlExportTTinChung reads it later in the same call, so that order
 * matters. ValidateXmlAgainstXsd and ValidationCallBack exchange results only through a
 * log_valid.txt file in the taxpayer's data folder: any text written there during parsing counts
 * as a validation failure. StreamItem is a separate lazy reader that yields element subtrees from
 * a saved file.
 */
using Ionic.Zip;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Management;
using System.Reflection;
using System.Security;
using System.Security.Cryptography;
using System.Text;
using System.Web.Services.Description;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Schema;
using System.Xml.XPath;
using TAX.HTKK.Business;
using TAX.HTKK.ComputeHash;
using TAX.HTKK.Utilities.Core;
using TAX.HTKK.Utilities.Entity;
using FarPoint.Win.Spread;

namespace HTKK{
	public partial class WinDoWorkEvent
	{
		/// <summary>
		/// Saves every spreadsheet sheet whose SheetInfos entry is non-null and whose name is a key
		/// of WinSettings.DicSheet. Sheet i of the control is paired with SheetInfos[i], so the two
		/// lists must stay in the same order. Returns false as soon as any sheet save throws;
		/// sheets saved before the exception stay saved.
		/// </summary>
		public static bool WinDoWorkSave(FarPoint.Win.Spread.FpSpread winFpSpread)
		{
            try
            {
                for (int i = 0; i < WinSettings.ToKhaiInfo.SheetInfos.Count; i++)
                {
                    if (WinSettings.ToKhaiInfo.SheetInfos[i] != null)
                    {
                        if (WinSettings.DicSheet.ContainsKey(WinSettings.ToKhaiInfo.SheetInfos[i].SheetName))
                        {
                            WinDoWorkEvent.WinDoWorkSheetSave(winFpSpread.Sheets[i], WinSettings.ToKhaiInfo.SheetInfos[i]);
                        }
                    }
                }
            }
            catch(Exception ex)
            {
                // The exception is only logged, and false tells the caller that the save did not
                // finish.
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
                return false;
            }
			return true;
		}
        /// <summary>
        /// Returns an empty string on success, "0279" when the XML fails XSD validation and "0281"
        /// when any step throws. The export reuses static WinSettings state (menu ID, sheet infos,
        /// header info), so that state must describe the open declaration before this is called.
        /// </summary>
        public static string WinDoWorkExportXML(FarPoint.Win.Spread.FpSpread winFpSpread, string fileName)
		{
            string retVal = String.Empty;
            try
            {
                // Cleared at the start so that the large menu-33 splice further down only uses
                // data produced during this export.
                WinSettings.ExportingData = "";
                if(WinSettings.MenuID == "G4" || WinSettings.MenuID == "N5" || WinSettings.MenuID == "H5" || WinSettings.MenuID == "O7")
                {
                    // For these menus the value in row 1, column T of the first sheet is kept in
                    // soLanTT. xmlExportTTinChung, called below, copies it into soLan when the
                    // declaration type is "T".
                    soLanTT = winFpSpread.Sheets[0].Cells[1, HTKKFile.ColumnLettersToIndex("T") - 1].Text;
                }
                // The first sheet gives the document that all other sheets are merged into; its
                // root is TKhai for menu M4 and HSoThueDTu for every other menu.
                XmlDocument xmlExport = WinDoWorkGetExportSheetXML(winFpSpread.Sheets[0], WinSettings.ToKhaiInfo.SheetInfos[0]);
                
                XmlNode root ;
                XmlAttribute attr;
                // The namespace declarations are added as plain attributes on the root, so the
                // saved file carries them. ValidateXmlAgainstXsd registers its schema under the
                // same TKhaiThue namespace URI.
                if (WinSettings.MenuID=="M4"){
                    root = xmlExport.SelectSingleNode("TKhai");
                    attr = xmlExport.CreateAttribute("xmlns:xsi");
                    attr.Value = "http://www.w3.org/2001/XMLSchema-instance";
                    root.Attributes.SetNamedItem(attr);

                    attr = xmlExport.CreateAttribute("xmlns");
                    attr.Value = "http://kekhaithue.gdt.gov.vn/TKhaiThue";
                    root.Attributes.SetNamedItem(attr);

                    attr = xmlExport.CreateAttribute("xmlns:n2");
                    attr.Value = "http://www.altova.com/samplexml/other-namespace";
                    root.Attributes.SetNamedItem(attr);

                    attr = xmlExport.CreateAttribute("xmlns:ds");
                    attr.Value = "http://www.w3.org/2000/09/xmldsig#";
                    root.Attributes.SetNamedItem(attr);
                }else{
                    root = xmlExport.SelectSingleNode("HSoThueDTu");
                    attr = xmlExport.CreateAttribute("xmlns:xsi");
                    attr.Value = "http://www.w3.org/2001/XMLSchema-instance";
                    root.Attributes.SetNamedItem(attr);

                    attr = xmlExport.CreateAttribute("xmlns");
                    attr.Value = "http://kekhaithue.gdt.gov.vn/TKhaiThue";
                    root.Attributes.SetNamedItem(attr);
                }

                {
                    // Runs only when no tax-agent code was entered, and only for menus other than
                    // M4. Empty agent fields get xsi:nil="true", and the whole DLyThue block is
                    // then removed for every menu except M6 and B2.
                    if(HTKKFormater.isNullString(WinSettings.HTKKHeaderInfo.mstDLyThue))
                    {
                        if(WinSettings.MenuID != "M4"){
                        XmlNode target = xmlExport.SelectSingleNode("HSoThueDTu/HSoKhaiThue/TTinChung/TTinTKhaiThue/DLyThue").ParentNode;
                        XmlNode DLyThue = target.SelectSingleNode("DLyThue");
                        if(DLyThue != null)
                        {
                            XmlNode subNode = DLyThue.SelectSingleNode("mstDLyThue");
                            // An element left empty must carry xsi:nil="true" to pass schema
                            // validation; a filled element keeps its text and gets no attribute.
                            XmlNode attrNode = subNode.OwnerDocument.CreateNode(XmlNodeType.Attribute, "xsi:nil", "http://www.w3.org/2001/XMLSchema-instance");
                            attrNode.Value = "true";
                            if (subNode.InnerText == "")
                            {
                                subNode.Attributes.SetNamedItem(attrNode);
                            }

                            subNode = DLyThue.SelectSingleNode("ngayKyHDDLyThue");
                            attrNode = subNode.OwnerDocument.CreateNode(XmlNodeType.Attribute, "xsi:nil", "http://www.w3.org/2001/XMLSchema-instance");
                            attrNode.Value = "true";
                            if (subNode.InnerText == "")
                            {
                                subNode.Attributes.SetNamedItem(attrNode);
                            }
                        }
                        // For M6 and B2 the DLyThue block stays in the file with its nil-marked
                        // children.
                        if (DLyThue != null && WinSettings.MenuID != "M6" && WinSettings.MenuID != "B2") target.RemoveChild(DLyThue);
                        }
                    }
                }

                // The common-information fill runs before the header and body export of sheet 0,
                // and it uses a different routine for the M4 layout.
                XmlNode root1 = xmlExport.DocumentElement;
                if (WinSettings.MenuID=="M4"){
                    xmlExportTTinChungHDDT(xmlExport);
                }else{
                    xmlExportTTinChung(xmlExport);
                }
                ExportHeaderXML(xmlExport, 0);
                ExportXML(root1, 0);
				
                // PLuc is where the later sheets are attached; its path depends on the M4 root
                // layout chosen above.
                XmlNode acceptNode=null;
                if (WinSettings.MenuID=="M4"){
                    acceptNode = xmlExport.SelectSingleNode("TKhai/DLTKhai/PLuc");
                }else{
                    acceptNode = xmlExport.SelectSingleNode("HSoThueDTu/HSoKhaiThue/PLuc");
                }
                // Index 0 is skipped because the first sheet already forms the root document.
                for (int indexSheet = 1; indexSheet < WinSettings.ToKhaiInfo.SheetInfos.Count; indexSheet++)
				{
                    // A sheet is exported when it has data, when the menu node's ParentID is
                    // "101_6", or when the declaration type is "B"; in those last two cases even
                    // empty sheets are included.
                    if (WinSettings.ToKhaiInfo.SheetInfos[indexSheet] != null && ( WinSettings.ToKhaiInfo.SheetInfos[indexSheet].CoDuLieu ||
                        (WinSettings.xmlMenuNode.Attributes["ParentID"]==null? "": WinSettings.xmlMenuNode.Attributes["ParentID"].Value)=="101_6" ||
                        WinSettings.TTinChung.loaiTKhai=="B")  )
                    {
						if (WinSettings.DicSheet.ContainsKey(WinSettings.ToKhaiInfo.SheetInfos[indexSheet].SheetName))
						{
						    // The Header sheet is never attached as an appendix.
						    if (WinSettings.ToKhaiInfo.SheetInfos[indexSheet].SheetName != "Header")
                            {
                                XmlDocument xmlExport1 = WinDoWorkGetExportSheetXML(winFpSpread.Sheets[indexSheet], WinSettings.ToKhaiInfo.SheetInfos[indexSheet]);
                                // With KieuKHBS "3" on a type-B declaration, the last two sheets
                                // get their own common-information block, filled by
                                // xmlExportTTinChungKHBS.
                                if(WinSettings.ToKhaiInfo.KieuKHBS == "3" && WinSettings.TTPeriodInfo.LoaiToKhai =="B" && (indexSheet==WinSettings.ToKhaiInfo.SheetInfos.Count - 1 || indexSheet == WinSettings.ToKhaiInfo.SheetInfos.Count - 2))
                                {
                                    xmlExportTTinChungKHBS(xmlExport1);
                                }
                                HTKKFile.LogRun("ExportXML", "WinDoWorkGetExportSheetXML");
                                XmlNode root2 = xmlExport1.DocumentElement;
							
                                ExportXML(root2, indexSheet);
                                // For menu N8, sheet 8 also has an extra table written into its
                                // XML before it is imported.
                                if(WinSettings.MenuID.Equals("N8") && indexSheet == 8) { ExportTableF7XML(winFpSpread, root2, 8 ); }
                                // The string test matches when MenuID is one of the listed
                                // two-character codes. For those menus, on a type-B declaration,
                                // the KHBS sheet goes first under PLuc, and every other sheet is
                                // appended in sheet order.
                                if (WinSettings.TTPeriodInfo.LoaiToKhai == "B" && "30,I5,K9,K1,M7,K6,K8,73,55,71,31".Contains(WinSettings.MenuID) && WinSettings.ToKhaiInfo.SheetInfos[indexSheet].SheetName == "KHBS")
                                {
                                    acceptNode.InsertBefore(acceptNode.OwnerDocument.ImportNode(root2, true), acceptNode.FirstChild);
                                }
                                else
                                {
                                    // ImportNode is needed because root2 belongs to a different
                                    // XmlDocument, and a node can only be appended within its own
                                    // document.
                                    XmlNode nodeImport = xmlExport.ImportNode(root2, true);
                                    HTKKFile.LogRun("ExportXML", "ImportNode "+indexSheet.ToString());
                                    acceptNode.AppendChild(nodeImport);
                                    HTKKFile.LogRun("ExportXML", "AppendChild " + indexSheet.ToString());
                                }
                            }
						}
                    }
				}

                // An empty PLuc is removed so that the file contains no appendix element with no
                // children.
                if(acceptNode != null)
                {
                    if(!acceptNode.HasChildNodes)
                    {
                        acceptNode.ParentNode.RemoveChild(acceptNode);
                    }
                }

                // The document is first written to tmpExport.xml in the taxpayer's data folder
                // (DATAFILES\mst) so that it can be validated from disk before the final file is
                // written.
                string tempFileName = "tmpExport.xml";
                string path = HTKKConfig.DATAFILES + "\\" + WinSettings.HTKKHeaderInfo.mst;
                string toAddress = path + "\\" + tempFileName;

                // A log left by an earlier run is deleted first, because ValidateXmlAgainstXsd
                // treats any existing log file as a failure.
                string errorFile = path + "\\log_valid.txt";
                if (File.Exists(errorFile)) { HTKKFile.DeleteFile(errorFile); }

                xmlExport.Save(toAddress);
                HTKKFile.LogRun("ExportXML", "Save");
				// Exporting goes ahead when no XSD is configured or when validation passes.
				// Because of the ||, validation runs only when an XSD name is set.
				if (string.IsNullOrEmpty(WinSettings.ToKhaiInfo.XsdFileName) || 
                    (!string.IsNullOrEmpty(WinSettings.ToKhaiInfo.XsdFileName) & WinDoWorkEvent.ValidateXmlAgainstXsd(toAddress, WinSettings.ToKhaiInfo.XsdFileName)))
				{
                    HTKKFile.LogRun("ExportXML", "ValidateXmlAgainstXsd");
                    try
                    {
                        // For menu 33, when the first table of sheet 1 holds more than 200000
                        // rows, the hash step is skipped and the document is saved as it is.
                        if (WinSettings.MenuID == "33" && WinSettings.ToKhaiInfo.SheetInfos.Count > 1 && WinSettings.ToKhaiInfo.SheetInfos[1] != null && WinSettings.ToKhaiInfo.SheetInfos[1].Tables[0].RowsValues.Count > 200000)
                        {

                        }
                        else
                        {
                            XmlNode xmlRoot = xmlExport.SelectSingleNode("/HSoThueDTu/HSoKhaiThue");
                            if (xmlRoot != null)
                            {
                                // The hash is computed over a separate copy of HSoKhaiThue with
                                // TTinDVu removed. TTinDVu holds ttinNhaCCapDVu, which later
                                // receives the hash, so the hash never covers its own value.
                                XmlDocument xmlContent = new XmlDocument();
                                xmlContent.LoadXml(xmlRoot.OuterXml);
                                // remove truong ttin nha cung cap dich vu
                                XmlNode xmlTTinNccDvu = xmlContent.SelectSingleNode("/HSoKhaiThue/TTinChung/TTinDVu");
                                if (xmlTTinNccDvu != null)
                                {
                                    xmlTTinNccDvu.ParentNode.RemoveChild(xmlTTinNccDvu);
                                }

                                string encrypt = HashGenerator.GenerateKey(xmlContent.InnerXml, "HASH_KEY_PLACEHOLDER");
                                if (!string.IsNullOrEmpty(encrypt))
                                {
                                    // The hash is written only into the exported document, not
                                    // into the copy it was computed from. A null or empty result
                                    // leaves the field unchanged.
                                    xmlExport.SelectSingleNode("/HSoThueDTu/HSoKhaiThue/TTinChung/TTinDVu/ttinNhaCCapDVu").InnerText = encrypt;
                                }
                            }
                            HTKKFile.LogRun("ExportXML", "Process EnCrypt");
                        }

                    }
                    catch(Exception ex)
                    {
                        // A failure while hashing is only logged; the document is still saved to
                        // fileName below.
                        HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
                    }
                    xmlExport.Save(fileName);
                    HTKKFile.LogRun("ExportXML", "Save Encrypt");
                }
                else
                {
                    // Validation failed. Only the large menu-33 case gets a second chance: its
                    // rows are spliced into the saved text and the result is validated again.
                    // Every other case returns "0279".
                    if (WinSettings.MenuID == "33" && WinSettings.ToKhaiInfo.SheetInfos.Count > 1 && WinSettings.ToKhaiInfo.SheetInfos[1] != null && WinSettings.ToKhaiInfo.SheetInfos[1].Tables[0].RowsValues.Count > 200000)
                    {
                        
                        string strFirstPart;
                        string strLastPart;

                        string strXml = File.ReadAllText(toAddress);

                        // strFirstPart ends just after the first <PLuc_05_1_BK_QTT> start tag, and
                        // strLastPart begins just after the last one. Example:
                        // "<r><PLuc_05_1_BK_QTT><x/></PLuc_05_1_BK_QTT></r>" with ExportingData
                        // "<y/>" becomes "<r><PLuc_05_1_BK_QTT>", a newline, then
                        // "<y/><x/></PLuc_05_1_BK_QTT></r>".
                        strFirstPart = strXml.Substring(0, strXml.IndexOf("<PLuc_05_1_BK_QTT>") + "<PLuc_05_1_BK_QTT>".Length) + Environment.NewLine;
                        strLastPart = strXml.Substring((strXml.LastIndexOf("<PLuc_05_1_BK_QTT>") + "<PLuc_05_1_BK_QTT>".Length));

                        StringBuilder sb = new StringBuilder();
                        sb.Append(strFirstPart);
                        sb.Append(WinSettings.ExportingData);
                        sb.Append(strLastPart);

                        // The temp file is overwritten so that the second validation reads the
                        // spliced text.
                        File.WriteAllText(toAddress, sb.ToString(), Encoding.UTF8);
                        
                        
						if (string.IsNullOrEmpty(WinSettings.ToKhaiInfo.XsdFileName) || 
                            (!string.IsNullOrEmpty(WinSettings.ToKhaiInfo.XsdFileName) & WinDoWorkEvent.ValidateXmlAgainstXsd(toAddress, WinSettings.ToKhaiInfo.XsdFileName)))
                        {
                            // In this branch the final file is the spliced text, not xmlExport, so
                            // it gets no hash value.
                            File.WriteAllText(fileName, sb.ToString(), Encoding.UTF8);
                        }
                        else
                        {
                            retVal = "0279";
                        }
                    }
                    else
                    {
                        retVal = "0279";
                    }
                }
            }
            catch(Exception ex)
            {
                // Any exception in the export, including a missing node reached through
                // SelectSingleNode, ends up here. Files already written stay on disk.
                retVal = "0281";
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
            return retVal;
		}

        /// <summary>
        /// A lazy iterator: the file is opened when enumeration starts and closed when the
        /// enumeration ends or is disposed.
        /// </summary>
        public static IEnumerable<XElement> StreamItem(string uri)
        {
            using (XmlReader reader = XmlReader.Create(uri))
            {
                // MoveToContent lands on the document element and Read steps past its start tag,
                // so the search for HSoThueDTu starts with the next node.
                reader.MoveToContent();
                if (reader.Read())
                {
                    while (!reader.EOF)
                    {
                        // The first element named HSoThueDTu is loaded whole and yielded; the loop
                        // then stops.
                        if ("HSoThueDTu".Equals(reader.Name))
                        {
                            // When the subtree reader is disposed, the outer reader is left on the
                            // end of that subtree, and the next loop moves on from there.
                            using (var subReader = reader.ReadSubtree())
                            {
                                yield return XElement.Load(subReader);
                            }
                            break;
                        }
                        else
                        {
                            reader.Read();
                        }
                    }
                    // After that, the subtree at each position that is not an end element is
                    // yielded, and end elements are read past, until the end of the file.
                    while (!reader.EOF)
                    {
                        if (reader.NodeType != XmlNodeType.EndElement)
                        {
                            using (var subReader = reader.ReadSubtree())
                            {
                                yield return XElement.Load(subReader);
                            }
                        }
                        else
                        {
                            reader.Read();
                        }
                    }
                }

            }

        }
		/// <summary>
		/// Returns true only when parsing finishes without creating log_valid.txt. Any schema error
		/// or warning is written to that file by ValidationCallBack, so the file's existence after
		/// the parse is the verdict. The log folder is DATAFILES\mst.
		/// </summary>
		public static bool ValidateXmlAgainstXsd(string xmlPath, string xsdPath)
		{
            string logfile = "log_valid.txt";
            string logfilepath;
            try
            {
                logfilepath = HTKKConfig.DATAFILES + "\\" + WinSettings.HTKKHeaderInfo.mst;
                // A log left by an earlier run is deleted first so that it cannot be mistaken for
                // errors from this parse.
                if(File.Exists(HTKKConfig.DATAFILES + "\\" + WinSettings.HTKKHeaderInfo.mst + "\\log_valid.txt"))
                {
                    File.Delete(HTKKConfig.DATAFILES + "\\" + WinSettings.HTKKHeaderInfo.mst + "\\log_valid.txt");
                }
                    // A missing XSD is written to the log and reported as a failure.
                    if (!File.Exists(xsdPath))
                    {
                        HTKKFile.saveFile(logfilepath, logfile, "Chưa có file XSD");
                        return false;
                    }
                    XmlReaderSettings settings = new XmlReaderSettings();
                    // The schema is registered for the TKhaiThue namespace, which
                    // WinDoWorkExportXML declares on the root element.
                    settings.Schemas.Add("http://kekhaithue.gdt.gov.vn/TKhaiThue", xsdPath);
                    settings.ValidationType = ValidationType.Schema;
                    settings.ValidationFlags |= XmlSchemaValidationFlags.ProcessInlineSchema;
                    settings.ValidationFlags |= XmlSchemaValidationFlags.ReportValidationWarnings;
                    // Warnings are reported as well, so a document that only raises warnings also
                    // fails.
                    settings.ValidationEventHandler += new ValidationEventHandler(ValidationCallBack);

                    // Create the XmlReader object.
                    XmlReader reader = XmlReader.Create(xmlPath, settings);

                    // Parse the file. 
                    while (reader.Read()) ;

                    // The reader is closed before the log is checked, so the file is no longer
                    // held open.
                    reader.Close();
                    logfilepath = logfilepath + "\\" + logfile;

                    if (File.Exists(logfilepath))
                    {
                        return false;
                    }
                    else
                    {
                        return true;
                    }
               
            }
            catch (Exception ex)
            {
                // An exception such as a malformed XML file is written to the same log and also
                // counts as invalid.
                logfilepath = HTKKConfig.DATAFILES + "\\" + WinSettings.HTKKHeaderInfo.mst;
                HTKKFile.saveFile(logfilepath, logfile, ex.Message);
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);

                return false;
            }
		}
        // Write any validation errors to the log file.
        private static void ValidationCallBack(object sender, ValidationEventArgs args)
        {
            // Warnings and errors are written in the same way, so both create the log file that
            // ValidateXmlAgainstXsd checks.
            string logfile = "log_valid.txt";
            string logfilepath = HTKKConfig.DATAFILES + "\\" + WinSettings.HTKKHeaderInfo.mst;
            if (args.Severity == XmlSeverityType.Warning)
                HTKKFile.saveFile(logfilepath, logfile, args.Message);
            else
                HTKKFile.saveFile(logfilepath, logfile, args.Message);
        }


        /// <summary>
        /// Normalises the TTinChung block in place: dates are turned into yyyy-MM-dd, tax codes get
        /// a dash, and period fields are set per menu. Later steps can override earlier ones; for
        /// example, menus 10 and 67 set kieuKy after the KieuKy "22" rule. An exception stops the
        /// remaining steps and is only logged.
        /// </summary>
        public static void xmlExportTTinChung(XmlDocument xmlExportContent)
        {
            try
            {
                XmlNode ttchung = xmlExportContent.SelectSingleNode("HSoThueDTu/HSoKhaiThue/TTinChung");
                xmlExportTTinChungProcessNode(ttchung);

                // A day/month/year value of at least eight characters is rewritten as
                // year-month-day, with the day and month padded and a two-digit year given a "20"
                // prefix. Example: "5/3/24" is too short and stays as it is; "05/03/24" becomes
                // "2024-03-05"; "5/3/2024" becomes "2024-03-05".
                XmlNode TKngayKy = ttchung.SelectSingleNode("TTinTKhaiThue/TKhaiThue/ngayKy");
                if (TKngayKy != null)
                {
                    string d = TKngayKy.InnerText;

                    // For menu 07 the date comes from the period (kyKKhai) instead of the cell. If
                    // that value is shorter than eight characters, the node keeps its own text.
                    if (WinSettings.MenuID == "07") { d = WinSettings.TTPeriodInfo.kyKKhai; }
                    if (d.Length >= 8)
                    {
                        string[] dParts = d.Split('/');

                        if (dParts.Length == 3)
                        {
                            if (dParts[0].Length == 1) { dParts[0] = "0" + dParts[0]; }
                            if (dParts[1].Length == 1) { dParts[1] = "0" + dParts[1]; }

                            if (dParts[2].Length == 2) { dParts[2] = "20" + dParts[2]; }
                        }
                        TKngayKy.InnerText = dParts[2] + "-" + dParts[1] + "-" + dParts[0];
                    }
                    
                    // An empty signing date is filled with today's date, and the nil marker is
                    // dropped because the element now has a value.
                    if (HTKKFormater.isNullString(TKngayKy.InnerText))
                    {
                        TKngayKy.InnerText = DateTime.Now.ToString("yyyy-MM-dd");
                        TKngayKy.Attributes.Remove(TKngayKy.Attributes["xsi:nil"]);
                    }

                }

                // The same conversion is applied to a ngayKy element placed directly under
                // TTinTKhaiThue, which some layouts use.
                XmlNode ngayKy = ttchung.SelectSingleNode("TTinTKhaiThue/ngayKy");
                if (ngayKy != null)
                {
                    string d = ngayKy.InnerText;
                    if (WinSettings.MenuID == "07") { d = WinSettings.TTPeriodInfo.kyKKhai; }

                    if (d.Length >= 8)
                    {
                        string[] dParts = d.Split('/');

                        if (dParts.Length == 3)
                        {
                            if (dParts[0].Length == 1) { dParts[0] = "0" + dParts[0]; }
                            if (dParts[1].Length == 1) { dParts[1] = "0" + dParts[1]; }

                            if (dParts[2].Length == 2) { dParts[2] = "20" + dParts[2]; }
                        }
                        ngayKy.InnerText = dParts[2] + "-" + dParts[1] + "-" + dParts[0];
                    }

                    if (HTKKFormater.isNullString(ngayKy.InnerText))
                    {
                        ngayKy.InnerText = DateTime.Now.ToString("yyyy-MM-dd");
                        ngayKy.Attributes.Remove(ngayKy.Attributes["xsi:nil"]);
                    }
                }

                XmlNode TKngayLapTK = ttchung.SelectSingleNode("TTinTKhaiThue/TKhaiThue/ngayLapTKhai");

                if (TKngayLapTK != null)
                {
                    // The creation date is always today's date, built by hand with month and day
                    // padded to two digits, for example 2024-3-5 becomes "2024-03-05".
                    TKngayLapTK.InnerText = (DateTime.Now.Year) + "-" + DateTime.Now.Month.ToString().PadLeft(2, '0') + "-" + DateTime.Now.Day.ToString().PadLeft(2, '0');
                }

                XmlNode TKsoLan = ttchung.SelectSingleNode("TTinTKhaiThue/TKhaiThue/soLan");
                if (TKsoLan != null)
                {
                    // An empty amendment count becomes "0".
                    if (string.IsNullOrEmpty(TKsoLan.InnerText)) TKsoLan.InnerText = "0";
                }

                // The agent-contract date is padded but gets no year expansion: "5/3/2024" becomes
                // "2024-03-05". The nil test uses the original text, so only an element that was
                // empty from the start gets xsi:nil="true".
                XmlNode ngayKyHDDLyThue = ttchung.SelectSingleNode("TTinTKhaiThue/DLyThue/ngayKyHDDLyThue");
                if (ngayKyHDDLyThue != null)
                {
                    string dngayKyHDDLyThue = ngayKyHDDLyThue.InnerText;

                    if (dngayKyHDDLyThue.Length >= 8)
                    {
                        string[] dParts = dngayKyHDDLyThue.Split('/');
                        if (dParts.Length == 3)
                        {
                            ngayKyHDDLyThue.InnerText = dParts[2] + "-"
                                + dParts[1].PadLeft(2, '0') + "-" + dParts[0].PadLeft(2, '0');
                        }
                    }
                    if (string.IsNullOrEmpty(dngayKyHDDLyThue))
                    {
                        XmlNode attrNode = ngayKyHDDLyThue.OwnerDocument.CreateNode(XmlNodeType.Attribute, "xsi:nil", "http://www.w3.org/2001/XMLSchema-instance");
                        attrNode.Value = "true";

                        ngayKyHDDLyThue.Attributes.SetNamedItem(attrNode);

                        ngayKyHDDLyThue.Normalize();
                    }
                }

                // A 13-character tax code is split after ten characters, for example
                // "1234567890123" becomes "1234567890-123". Codes of any other length are left
                // unchanged.
                XmlNode nnt_mst = ttchung.SelectSingleNode("TTinTKhaiThue/NNT/mst");
                if (nnt_mst != null)
                {
                    if (nnt_mst.InnerXml.Trim().Length == 13)
                    {
                        nnt_mst.InnerXml = nnt_mst.InnerXml.Substring(0, 10) + "-" + nnt_mst.InnerXml.Substring(10, 3);
                    }
                }

                nnt_mst = ttchung.SelectSingleNode("TTinTKhaiThue/DLyThue/mstDLyThue");
                if (nnt_mst != null)
                {
                    if (nnt_mst.InnerXml.Trim().Length == 13)
                    {
                        nnt_mst.InnerXml = nnt_mst.InnerXml.Substring(0, 10) + "-" + nnt_mst.InnerXml.Substring(10, 3);
                    }
                }


                // B2 and M6 keep an extra tax code directly under TTinTKhaiThue. For these menus,
                // an empty receipt date or an empty postal-result flag is marked xsi:nil.
                if (WinSettings.MenuID == "B2" || WinSettings.MenuID == "M6")
                {
                    #region B2
                    nnt_mst = ttchung.SelectSingleNode("TTinTKhaiThue/mst");
                    if (nnt_mst != null)
                    {
                        if (nnt_mst.InnerXml.Trim().Length == 13)
                        {
                            nnt_mst.InnerXml = nnt_mst.InnerXml.Substring(0, 10) + "-" + nnt_mst.InnerXml.Substring(10, 3);
                        }
                    }

                    XmlNode ngayNopTK = ttchung.SelectSingleNode("TTinTKhaiThue/ngayNhanTKhai");
                    XmlNode attrNode = ngayNopTK.OwnerDocument.CreateNode(XmlNodeType.Attribute, "xsi:nil", "http://www.w3.org/2001/XMLSchema-instance");
                    attrNode.Value = "true";
                    if (ngayNopTK.InnerText == "")
                    {
                        ngayNopTK.Attributes.SetNamedItem(attrNode);
                    }

                    ngayNopTK = ttchung.SelectSingleNode("TTinTKhaiThue/nhanKQQuaBuuDien");
                    attrNode = ngayNopTK.OwnerDocument.CreateNode(XmlNodeType.Attribute, "xsi:nil", "http://www.w3.org/2001/XMLSchema-instance");
                    attrNode.Value = "true";
                    if (ngayNopTK.InnerText == "")
                    {
                        ngayNopTK.Attributes.SetNamedItem(attrNode);
                    }
                    #endregion
                }

                // A KieuKy of "22" makes the period type "Y"; the menu-specific rules below can
                // still change it.
                if(WinSettings.KieuKy.Equals("22")){
                    ttchung.SelectSingleNode("TTinTKhaiThue/TKhaiThue/KyKKhaiThue/kieuKy").InnerText = "Y";
                }

                if (WinSettings.MenuID == "G7" && WinSettings.TTPeriodInfo.KieuKy.Equals("D_D"))
                {
                    ttchung.SelectSingleNode("TTinTKhaiThue/TKhaiThue/KyKKhaiThue/kieuKy").InnerText = "D";
                }

                if (WinSettings.MenuID == "10" ||  WinSettings.MenuID == "67")
                { ttchung.SelectSingleNode("TTinTKhaiThue/TKhaiThue/KyKKhaiThue/kieuKy").InnerText = "D"; }

                // Relies on soLanTT having been set earlier in WinDoWorkExportXML from cell T2 of
                // the first sheet; a type-T declaration is exported as type B with that count.
                if ((WinSettings.MenuID == "G4" || WinSettings.MenuID == "N5" || WinSettings.MenuID == "H5" || WinSettings.MenuID =="O7") &&
                   WinSettings.TTPeriodInfo.LoaiToKhai=="T")
                {
                    ttchung.SelectSingleNode("TTinTKhaiThue/TKhaiThue/loaiTKhai").InnerText = "B";
                    ttchung.SelectSingleNode("TTinTKhaiThue/TKhaiThue/soLan").InnerText = soLanTT;
                    
                }

                if (WinSettings.MenuID == "G3")
                {
                    if(WinSettings.TTPeriodInfo.KieuKy.Equals("M"))
                    {
                        ttchung.SelectSingleNode("TTinTKhaiThue/TKhaiThue/KyKKhaiThue/kieuKy").InnerText = "DK";
                        // SecurityElement.Escape is needed because assigning InnerXml parses
                        // markup; escaping keeps any &, < or > in the period as literal text.
                        ttchung.SelectSingleNode("TTinTKhaiThue/TKhaiThue/KyKKhaiThue/kyKKhaiTuThang").InnerXml = SecurityElement.Escape(WinSettings.TTPeriodInfo.kyKKhai);
                        ttchung.SelectSingleNode("TTinTKhaiThue/TKhaiThue/KyKKhaiThue/kyKKhaiDenThang").InnerXml = SecurityElement.Escape(WinSettings.TTPeriodInfo.kyKKhai);
                    }else if(WinSettings.TTPeriodInfo.KieuKy.Equals("D"))
                    {
                        ttchung.SelectSingleNode("TTinTKhaiThue/TKhaiThue/KyKKhaiThue/kieuKy").InnerText = "LD";
                    }
                    ttchung.SelectSingleNode("TTinTKhaiThue/TKhaiThue/soLan").InnerText = WinSettings.TTPeriodInfo.LanXuatBan;
                }
                if (WinSettings.MenuID == "N2" || WinSettings.MenuID == "N6")
                {
                    ttchung.SelectSingleNode("TTinTKhaiThue/TKhaiThue/KyKKhaiThue/kieuKy").InnerText = "M";
                    // Substring(3) drops the first three characters of the period, so a value such
                    // as "15/03/2024" becomes "03/2024".
                    ttchung.SelectSingleNode("TTinTKhaiThue/TKhaiThue/KyKKhaiThue/kyKKhai").InnerText = WinSettings.TTPeriodInfo.kyKKhai.Substring(3);
                }

                // For these menus, if either period boundary is empty, both are recomputed and
                // written back to WinSettings.TTinChung, so later code sees the same dates as the
                // XML.
                if (WinSettings.MenuID == "G7" || WinSettings.MenuID == "G8" || WinSettings.MenuID == "G5" || WinSettings.MenuID == "G6" || WinSettings.MenuID == "L1")
                {
                    if (string.IsNullOrEmpty(ttchung.SelectSingleNode("TTinTKhaiThue/TKhaiThue/KyKKhaiThue/kyKKhaiTuNgay").InnerText)
                        || string.IsNullOrEmpty(ttchung.SelectSingleNode("TTinTKhaiThue/TKhaiThue/KyKKhaiThue/kyKKhaiDenNgay").InnerText))
                    {
                        // The start date is "01/" plus kyKKhaiTuThang when that month is set;
                        // otherwise it is the computed period start as dd/MM/yyyy.
                        DateTime ngayDauKy = GeneralFunctions.GetNgayDauKyKeKhai(WinSettings.TTinChung, WinSettings.TTPeriodInfo);
                        string _ngayDauKy = string.IsNullOrEmpty(WinSettings.TTinChung.kyKKhaiTuThang) ? SecurityElement.Escape(ngayDauKy.ToString("dd/MM/yyyy")) : "01/" + SecurityElement.Escape(WinSettings.TTinChung.kyKKhaiTuThang);
                        ttchung.SelectSingleNode("TTinTKhaiThue/TKhaiThue/KyKKhaiThue/kyKKhaiTuNgay").InnerXml = _ngayDauKy;

                        DateTime ngayCuoiKy = GeneralFunctions.GetNgayCuoiKyKeKhai(WinSettings.TTinChung, WinSettings.TTPeriodInfo);
                        // When kyKKhaiDenThang is set, the end date is the last day of that month:
                        // "02/2024" gives 01/02/2024, then plus one month 01/03/2024, then minus
                        // one day 29/02/2024. Parsing and "/" in the format follow the current
                        // culture.
                        DateTime fpCtung=string.IsNullOrEmpty(WinSettings.TTinChung.kyKKhaiDenThang)?DateTime.MinValue:DateTime.ParseExact("01/" + WinSettings.TTinChung.kyKKhaiDenThang, "dd/MM/yyyy", CultureInfo.CurrentCulture);
                        DateTime fpCdenngay=string.IsNullOrEmpty(WinSettings.TTinChung.kyKKhaiDenThang)?DateTime.MinValue:fpCtung.AddMonths(1).AddDays(-1);
                        string _ngayCuoiKy = (!string.IsNullOrEmpty(WinSettings.TTinChung.kyKKhaiDenThang)) ? fpCdenngay.ToString("dd/MM/yyyy") : SecurityElement.Escape(ngayCuoiKy.ToString("dd/MM/yyyy"));
                        ttchung.SelectSingleNode("TTinTKhaiThue/TKhaiThue/KyKKhaiThue/kyKKhaiDenNgay").InnerXml = _ngayCuoiKy;
                        WinSettings.TTinChung.kyKKhaiTuNgay = _ngayDauKy;
                        WinSettings.TTinChung.kyKKhaiDenNgay = _ngayCuoiKy;
                    }
                }

                // This step must come after the ngayKy conversion above, because it parses the
                // already rewritten yyyy-MM-dd text. Example: "2024-03-05" sets kyKKhai to
                // "03/2024".
                if ("H6".Equals(WinSettings.MenuID))
                {
                    XmlNode tkNgayKy = ttchung.SelectSingleNode("TTinTKhaiThue/TKhaiThue/ngayKy");
                    if (tkNgayKy != null && !string.IsNullOrEmpty(tkNgayKy.InnerText)){
                        XmlNode kyKKhai = ttchung.SelectSingleNode("TTinTKhaiThue/TKhaiThue/KyKKhaiThue/kyKKhai");

                        DateTime d =DateTime.ParseExact(tkNgayKy.InnerText.Trim(), "yyyy-MM-dd",CultureInfo.CurrentCulture);
                        kyKKhai.InnerXml = d.ToString("MM/yyyy");
                    }
                }

            }
            catch(Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }
    }
}
