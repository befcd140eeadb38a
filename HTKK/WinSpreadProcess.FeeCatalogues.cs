/*
 * Builds lookup dictionaries, mostly code to name, for the spreadsheet forms by reading catalogue
 * XML files. Several methods first pick which file to read from the current declaration period in
 * WinSettings.TTPeriodInfo. Some ask GeneralFunctions.GetCatalogueFileName for the name. Others
 * choose the latest effective-period code that starts on or before the period's last day, and some
 * of those prefer a per-taxpayer copy under DATAFILES\<mst> over the shared INTERFACE_INI folder.
 * Most catalogue rows are Cell or Item elements whose Value attribute holds fields separated by
 * "###". Every method except GetItemDMPHLPNGById catches any exception, logs it with the method
 * name through HTKKFile.Log and returns null, so callers must tell null (failure) apart from an
 * empty dictionary.
 */
#region

using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Xml;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;
using HTKKDanhmuc;
using HTKKSerializer;
using TAX.HTKK.Business;
using TAX.HTKK.Utilities.Core;

#endregion

namespace HTKK
{
    public partial class WinSpreadProcess
    {
        /// <summary>
        /// Returns mineral code to mineral name. A non-empty nameFunction hands the whole job to
        /// GetDanhMuc. Otherwise the catalogue file is found from the period and only rows whose
        /// last "###" field is "1" are kept. Any parse error, missing file, short row or duplicate
        /// code makes the method log and return null rather than a partial dictionary.
        /// </summary>
        public static Dictionary<string, string> DMKhoangSan(string nameFunction = "")
        {
            try
            {
                Dictionary<string, string> dmKhoangSan = new Dictionary<string, string>();
                if (!HTKKFormater.isNullString(nameFunction))
                {
                    dmKhoangSan = GetDanhMuc(nameFunction);
                }
                else
                {
                    var catalogePath = HTKKConfig.INTERFACE_INI + "\\Catalogue_042010_01.xml";
                    int thang = 0;

                    // Turns the period into a month so GetCatalogueFileName can pick the catalogue
                    // in force. A monthly period uses Thang. A quarterly one uses the quarter's
                    // first month, for example Quy "3" gives 3*3-2 = 7. A yearly one uses
                    // December. For any other KieuKy, thang stays 0 and the DateTime constructor
                    // below throws, which ends in the null return.
                    if (WinSettings.TTPeriodInfo.KieuKy == "M")
                    {
                        thang = int.Parse(WinSettings.TTPeriodInfo.Thang);
                    }
                    else if (WinSettings.TTPeriodInfo.KieuKy == "Q")
                    {
                        thang = int.Parse(WinSettings.TTPeriodInfo.Quy) * 3 - 2;
                    }
                    else if (WinSettings.TTPeriodInfo.KieuKy == "Y")
                    {
                        thang = 12;
                    }
                    var nam = int.Parse(WinSettings.TTPeriodInfo.Nam);
                    var ngayApDung = new DateTime(nam, thang, 1);

                    // For yearly periods of 2008, 2010, 2014 and 2016, the returned file name is
                    // rewritten to the matching QTTN catalogue by swapping its period-coded part.
                    // If the returned name does not contain that text, Replace leaves it
                    // unchanged.
                    if (WinSettings.TTPeriodInfo.KieuKy == "Y")
                    {
                        var nam1 = WinSettings.TTPeriodInfo.Nam;
                        if (nam1.Equals("2008"))
                        {
                            catalogePath = GeneralFunctions.GetCatalogueFileName(ngayApDung)[0].Replace("Catalogue_052008_01", "CatalogueQTTN_2008_01");
                        }
                        else if (nam1.Equals("2010"))
                        {
                            catalogePath = GeneralFunctions.GetCatalogueFileName(ngayApDung)[0].Replace("Catalogue_072010_01", "CatalogueQTTN_2010_01");
                        }
                        else if (nam1.Equals("2014"))
                        {
                            catalogePath = GeneralFunctions.GetCatalogueFileName(ngayApDung)[0].Replace("Catalogue_022014_01", "CatalogueQTTN_2014_01");
                        }
                        else if (nam1.Equals("2016"))
                        {
                            catalogePath = GeneralFunctions.GetCatalogueFileName(ngayApDung)[0].Replace("Catalogue_072016_01", "CatalogueQTTN_2016_01");
                        }
                        else
                        {
                            catalogePath = GeneralFunctions.GetCatalogueFileName(ngayApDung)[0];
                        }
                    }
                    else
                    {
                        catalogePath = GeneralFunctions.GetCatalogueFileName(ngayApDung)[0];
                    }

                    var xmlDoc = new XmlDocument();
                    // With no resolver, the document loads without fetching external DTDs or
                    // entities.
                    xmlDoc.XmlResolver = null;
                    xmlDoc.Load(catalogePath);
                    // GetElementsByTagName finds Cell elements at any depth, in document order.
                    XmlNodeList nodeList = xmlDoc.GetElementsByTagName("Cell");
                    foreach (XmlNode n in nodeList)
                    {
                        // A Cell without a Value attribute gives a null here and a
                        // NullReferenceException, so the whole method returns null.
                        var s = n.Attributes["Value"].Value;
                        // The pattern has no regex special characters, so this acts as a literal
                        // split. Example: "g###K01###Coal###t###1" gives [g, K01, Coal, t, 1],
                        // adding key K01 with name Coal because the last field is "1".
                        string[] parts = Regex.Split(s, "###");
                        var khoangSan = parts[1];
                        var tenKhoangSan = parts[2];
                        // Dictionary.Add throws on a repeated code among active rows, which
                        // discards the whole result through the catch.
                        if (parts[parts.Length - 1] == "1") dmKhoangSan.Add(khoangSan, tenKhoangSan);
                    }
                }

                return dmKhoangSan;
            }
            catch (System.Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
                return null;
            }
        }
        /// <summary>
        /// Returns code to name for the PHLPNG catalogue. A per-taxpayer file named with _CF wins
        /// when it exists; otherwise the shared catalogue is read directly. The document's root
        /// element decides how the loaded file is read: as a config that filters the shared
        /// catalogue, or as the catalogue itself.
        /// </summary>
        public static Dictionary<string, string> DMPHLPNG(string nameFunction = "")
        {
            try
            {
                Dictionary<string, string> item = new Dictionary<string, string>();

                string catalogePath = "";
                catalogePath = HTKKConfig.DATAFILES + "\\" + WinSettings.HTKKHeaderInfo.mst + "\\Catalogue_PHLPNG_012022_01_CF.xml";
                if (!File.Exists(catalogePath))
                {
                    catalogePath = HTKKConfig.INTERFACE_INI + "\\Catalogue_PHLPNG_012022_01.xml";
                }

                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.XmlResolver = null;
                xmlDoc.Load(catalogePath);
                Serializer s = new Serializer();

                // The check is case-sensitive. A root name without "danhmuc" means the loaded file
                // is a dmconfig override, and the shared catalogue is then read separately as the
                // item source.
                if (xmlDoc.DocumentElement.Name.IndexOf("danhmuc") < 0)
                {
                    dmconfig dmCF = s.Deserialize<dmconfig>(xmlDoc.InnerXml);

                    string _catalogePath = HTKKConfig.INTERFACE_INI + "\\Catalogue_PHLPNG_012022_01.xml";
                    XmlDocument dmXmlDoc = new XmlDocument();
                    dmXmlDoc.XmlResolver = null;
                    dmXmlDoc.Load(_catalogePath);
                    danhmuc danhmuc = s.Deserialize<danhmuc>(dmXmlDoc.InnerXml);
                    // If either file has no entries, the method returns the still-empty dictionary
                    // rather than null.
                    if (danhmuc != null && danhmuc.items.Count > 0 && dmCF != null && dmCF.dmcfs.Count > 0)
                    {
                        var lst = danhmuc.items;
                        dmcf dm = null;
                        // Only the first config entry whose type equals the catalogue's type is
                        // used; later matches are ignored.
                        foreach (dmcf dmcf in dmCF.dmcfs)
                        {
                            if (!HTKKFormater.isNullString(dmcf.type) && dmcf.type.Equals(danhmuc.type))
                            {
                                dm = dmcf;
                                break;
                            }
                        }
                        // A missing config entry, or one with no cells, returns null. Callers see
                        // that the same way as a failure.
                        if (dm == null || dm.cells == null || dm.cells.Count == 0)
                            return null;

                        for (int i = 0; i < lst.Count; i++)
                        {
                            var d = lst[i];
                            // With no active list, each item's own check field decides, parsed by
                            // Convert.ToBoolean. "True" or "false" in any case works; any other
                            // text throws FormatException and the method returns null.
                            if (HTKKFormater.isNullString(dm.active))
                            {
                                if (!HTKKFormater.isNullString(d.check) && Convert.ToBoolean(d.check))
                                {
                                    item.Add(d.id, d.ten);
                                }
                            }
                            else
                            {
                                // The active list is matched with its "~" delimiters, so "~01~05~"
                                // selects ids 01 and 05 but not id 1 or 0.
                                if (dm.active.IndexOf("~" + d.id + "~") > -1)
                                {
                                    item.Add(d.id, d.ten);
                                }
                            }
                        }
                    }
                }
                else
                {
                    // A plain catalogue is taken whole, with no active or check filtering. A
                    // repeated id throws and yields null.
                    danhmuc danhmuc = s.Deserialize<danhmuc>(xmlDoc.InnerXml);

                    if (danhmuc != null && danhmuc.items.Count > 0)
                    {
                        foreach (var d in danhmuc.items)
                        {
                            item.Add(d.id, d.ten);
                        }
                    }
                }
                return item;
            }
            catch (System.Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
                return null;
            }
        }

        /// <summary>
        /// Looks up one PHLPNG item by exact, case-sensitive id in the shared catalogue only,
        /// ignoring any per-taxpayer _CF file. It returns null when no id matches. Nothing is
        /// caught here, so a missing file or malformed XML reaches the caller as an exception, as
        /// does a null deserialization result at the items access.
        /// </summary>
        public static item GetItemDMPHLPNGById(string id)
        {
            Serializer s = new Serializer();
            string catalogePath = HTKKConfig.INTERFACE_INI + "\\Catalogue_PHLPNG_012022_01.xml";
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.XmlResolver = null;
            xmlDoc.Load(catalogePath);
            danhmuc danhmuc = s.Deserialize<danhmuc>(xmlDoc.InnerXml);
            return danhmuc.items.FirstOrDefault(c => c.id == id);
        }

        /// <summary>
        /// Returns mineral code to unit of measure, and adds to the caller's lstDonVi one entry per
        /// distinct unit, keyed by the first code found with that unit. lstDonVi must not be null:
        /// a null would throw inside the try and the method would return null, possibly after
        /// partial additions.
        /// </summary>
        public static Dictionary<string, string> DMKhoangSanDonVi(ref Dictionary<string, string> lstDonVi, string nameFunction = "")
        {
            try
            {
                Dictionary<string, string> khoangSanDonVi = new Dictionary<string, string>();
                if (!HTKKFormater.isNullString(nameFunction))
                {
                    // The second argument is passed through as true; its effect belongs to
                    // GetDanhMucItem.
                    List<item> items = GetDanhMucItem(nameFunction, true);
                    if(items != null && items.Count > 0)
                    {
                        foreach (item item in items)
                        {
                            // In this branch repeated ids are skipped, so the first unit for an id
                            // wins.
                            if (!khoangSanDonVi.ContainsKey(item.id))
                            {
                                khoangSanDonVi.Add(item.id, item.dvt);
                            }
                            // ContainsValue is a linear scan. Add still throws if lstDonVi already
                            // holds this id with a different unit, and that throw ends in the null
                            // return.
                            if (!lstDonVi.ContainsValue(item.dvt)) lstDonVi.Add(item.id, item.dvt);
                        }
                    }
                }
                else
                {
                    var catalogePath = HTKKConfig.INTERFACE_INI + "\\Catalogue_042010_01.xml";
                    int thang = 0;

                    // Uses the same period-to-month and yearly QTTN file selection as DMKhoangSan,
                    // so a change to one should be mirrored in the other.
                    if (WinSettings.TTPeriodInfo.KieuKy == "M")
                    {
                        thang = int.Parse(WinSettings.TTPeriodInfo.Thang);
                    }
                    else if (WinSettings.TTPeriodInfo.KieuKy == "Q")
                    {
                        thang = int.Parse(WinSettings.TTPeriodInfo.Quy) * 3 - 2;
                    }
                    else if (WinSettings.TTPeriodInfo.KieuKy == "Y")
                    {
                        thang = 12;
                    }
                    var nam = int.Parse(WinSettings.TTPeriodInfo.Nam);
                    var ngayApDung = new DateTime(nam, thang, 1);

                    if (WinSettings.TTPeriodInfo.KieuKy == "Y")
                    {
                        var nam1 = WinSettings.TTPeriodInfo.Nam;
                        if (nam1.Equals("2008"))
                        {
                            catalogePath = GeneralFunctions.GetCatalogueFileName(ngayApDung)[0].Replace("Catalogue_052008_01", "CatalogueQTTN_2008_01");
                        }
                        else if (nam1.Equals("2010"))
                        {
                            catalogePath = GeneralFunctions.GetCatalogueFileName(ngayApDung)[0].Replace("Catalogue_072010_01", "CatalogueQTTN_2010_01");
                        }
                        else if (nam1.Equals("2014"))
                        {
                            catalogePath = GeneralFunctions.GetCatalogueFileName(ngayApDung)[0].Replace("Catalogue_022014_01", "CatalogueQTTN_2014_01");
                        }
                        else if (nam1.Equals("2016"))
                        {
                            catalogePath = GeneralFunctions.GetCatalogueFileName(ngayApDung)[0].Replace("Catalogue_072016_01", "CatalogueQTTN_2016_01");
                        }
                        else
                        {
                            catalogePath = GeneralFunctions.GetCatalogueFileName(ngayApDung)[0];
                        }
                    }
                    else
                    {
                        catalogePath = GeneralFunctions.GetCatalogueFileName(ngayApDung)[0];
                    }

                    var xmlDoc = new XmlDocument();
                    xmlDoc.XmlResolver = null;
                    xmlDoc.Load(catalogePath);
                    XmlNodeList nodeList = xmlDoc.GetElementsByTagName("Cell");
                    foreach (XmlNode n in nodeList)
                    {
                        var s = n.Attributes["Value"].Value;
                        string[] parts = Regex.Split(s, "###");
                        var khoangSan = parts[1];
                        // The unit is the fourth "###" field, so a row needs at least four fields.
                        var donVi = parts[3];
                        // Unlike the unit list, every row goes into this map whether or not it is
                        // active. A repeated code throws here, which discards the result through
                        // the catch.
                        khoangSanDonVi.Add(khoangSan, donVi);
                        // Only active rows feed lstDonVi. Example: active K1 "t", active K2 "t"
                        // and inactive K3 "m3" give lstDonVi just K1→"t", while the returned map
                        // holds all three codes.
                        if (!lstDonVi.ContainsValue(donVi) && parts[parts.Length - 1] == "1") lstDonVi.Add(khoangSan, donVi);
                    }
                }

                return khoangSanDonVi;
            }
            catch (System.Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
                return null;
            }
        }

        /// <summary>
        /// Returns fee code to name from the PHLP catalogue version in force for the current
        /// period. That version is the latest code in kyTinhThue whose first day is on or before
        /// the period's last day. Rows are then filtered by the active flag, period type and menu.
        /// </summary>
        public static Dictionary<string, string> DMPhiLephi()
        {
            try
            {
                string s = "";
                // Codes are MMYYYY: Substring(0,2) is the month and Substring(2) the year. For
                // example, "102024" is October 2024.
                string kyTinhThue = "012026#012025#102024#012024#072023#012021#012020#012018#012017#022015#012014#102013#012012#112011#012011#012009";
                string[] kyTinhThues = kyTinhThue.Split('#');
                DateTime dtDungDen, dtKyTinhThue;
                DateTime dtMax = new DateTime(1900, 1, 1);
                int namThongTinChung = ConvertHelpers.ConvertToInt(WinSettings.TTPeriodInfo.Nam, 0);
                int thangThongTinChung = ConvertHelpers.ConvertToInt(WinSettings.TTPeriodInfo.Thang, 0);
                // Yearly periods use December, except menu C7, which takes the month of DenNgay.
                // DenNgay must be exactly dd/MM/yyyy or ParseExact throws and the method returns
                // null.
                if (WinSettings.TTPeriodInfo.KieuKy == "Y")
                {
                    if (WinSettings.MenuID != "C7")
                        thangThongTinChung = 12;
                    else
                    {
                        DateTime dtTTC = DateTime.ParseExact(WinSettings.TTPeriodInfo.DenNgay, "dd/MM/yyyy", CultureInfo.InvariantCulture);
                        thangThongTinChung = dtTTC.Month;
                    }
                }

                // Adding a month to the first and stepping back a day gives the month's last day.
                // For example, February 2024 becomes 29/02/2024 and September 2024 becomes
                // 30/09/2024.
                dtDungDen = new DateTime(namThongTinChung, thangThongTinChung, 1);
                dtDungDen = dtDungDen.AddMonths(1);
                dtDungDen = dtDungDen.AddDays(-1);

                // The list order does not matter because the maximum is tracked. Example: a
                // monthly period in September 2024 gives 30/09/2024, so 102024 is skipped and
                // 012024 is the latest eligible code. If no code qualifies, as for a period before
                // January 2009, s stays empty and the file name has no period part.
                for (int i = 0; i < kyTinhThues.Length; i++)
                {
                    dtKyTinhThue = new DateTime(ConvertHelpers.ConvertToInt(kyTinhThues[i].Substring(2), 0), ConvertHelpers.ConvertToInt(kyTinhThues[i].Substring(0, 2), 0), 1);

                    if (DateTime.Compare(dtDungDen, dtKyTinhThue) >= 0)
                    {
                        if (DateTime.Compare(dtKyTinhThue, dtMax) >= 0)
                        {
                            dtMax = dtKyTinhThue;
                            s = kyTinhThues[i];
                        }
                    }
                }

                Dictionary<string, string> dmPhiLephi = new Dictionary<string, string>();
                // A taxpayer-specific copy of the catalogue, keyed by mst, takes precedence over
                // the shared one.
                var catalogePath = HTKKConfig.DATAFILES + "\\" + WinSettings.HTKKHeaderInfo.mst + "\\Catalogue_PHLP_" + s + "_01.xml";
                if (!File.Exists(catalogePath))
                {
                    catalogePath = HTKKConfig.INTERFACE_INI + "\\Catalogue_PHLP_" + s + "_01.xml";
                }

                var xmlDoc = new XmlDocument();
                xmlDoc.XmlResolver = null;
                xmlDoc.Load(catalogePath);
                XmlNodeList nodeList = xmlDoc.GetElementsByTagName("Cell");
                string err = string.Empty;
                foreach (XmlNode n in nodeList)
                {
                    var nodeValue = n.Attributes["Value"].Value;
                    // The active flag is the raw value's last character. Only an empty Value makes
                    // Substring throw here.
                    var active = nodeValue.Substring(nodeValue.Length - 1, 1);
                    if (active == "1")
                    {
                        if (WinSettings.TTPeriodInfo.KieuKy == "Y")
                        {
                            string[] parts = Regex.Split(nodeValue, "###");
                            var id = parts[1];
                            var ten = parts[2];
                            // From 2021, yearly periods drop every row whose numeric id is
                            // 27502751 or higher, except 49004949. An id that does not convert
                            // takes the fallback 0 and stays in.
                            if (namThongTinChung >= 2021)
                            {
                                if ((ConvertHelpers.ConvertToInt(parts[1], 0) >= 27502751 && !parts[1].Equals("49004949")))
                                {
                                }
                                else
                                {
                                    // Rows whose second-to-last field is "0000" are left out. A
                                    // repeated id keeps its first name. Both kinds of rejected id
                                    // are appended to err with a "-" separator.
                                    if (!parts[parts.Length - 2].Equals("0000") && !dmPhiLephi.ContainsKey(id)) dmPhiLephi.Add(id, ten);
                                    else
                                    {
                                        err = err + id + "-";
                                    }
                                }
                            }
                            else
                            {
                                if (!parts[parts.Length - 2].Equals("0000") && !dmPhiLephi.ContainsKey(id)) dmPhiLephi.Add(id, ten);
                                else
                                {
                                    err = err + id + "-";
                                }
                            }
                        }
                        else
                        {
                            string[] parts = Regex.Split(nodeValue, "###");
                            var id = parts[1];
                            var ten = parts[2];
                            var ids = "";
                            // For non-yearly periods, menus I7 and I4 keep only rows whose first
                            // field, trimmed, is in their "~"-delimited group list. The delimiters
                            // stop "5" from matching "57". Other menus keep every active row,
                            // subject to the same "0000" and duplicate rules.
                            if (WinSettings.MenuID == "I7")
                            {
                                ids = "~51~52~53~54~56~57~60~";

                                if (ids.IndexOf("~" + parts[0].Trim() + "~") > -1)
                                {
                                    if (!parts[parts.Length - 2].Equals("0000") && !dmPhiLephi.ContainsKey(id)) dmPhiLephi.Add(id, ten);
                                    else
                                    {
                                        err = err + id + "-";
                                    }
                                }
                            }
                            else if (WinSettings.MenuID == "I4")
                            {
                                ids = "~1~2~3~4~5~6~7~8~9~10~11~12~57~61~";
                                if (ids.IndexOf("~" + parts[0].Trim() + "~") > -1)
                                {
                                    if (!parts[parts.Length - 2].Equals("0000") && !dmPhiLephi.ContainsKey(id)) dmPhiLephi.Add(id, ten);
                                    else
                                    {
                                        err = err + id + "-";
                                    }
                                }
                            }
                            else
                            {
                                if (!parts[parts.Length - 2].Equals("0000") && !dmPhiLephi.ContainsKey(id)) dmPhiLephi.Add(id, ten);
                                else
                                {
                                    err = err + id + "-";
                                }
                            }
                        }
                    }
                }

                return dmPhiLephi;
            }
            catch (System.Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
                return null;
            }
        }

        /// <summary>
        /// Finds the TT63 fee catalogue version in force the same way DMPhiLephi does, including
        /// the C7 rule for yearly periods, but from a shorter list of codes. Example: June 2024
        /// gives 30/06/2024, so 072024 is skipped and 012024 is chosen.
        /// </summary>
        public static Dictionary<string, string> DMPhiLephiTt63()
        {
            try
            {
                string s = "";
                string kyTinhThue = "012025#072024#012024#122023#012009";
                string[] kyTinhThues = kyTinhThue.Split('#');
                DateTime dtDungDen, dtKyTinhThue;
                DateTime dtMax = new DateTime(1900, 1, 1);
                int namThongTinChung = ConvertHelpers.ConvertToInt(WinSettings.TTPeriodInfo.Nam, 0);
                int thangThongTinChung = ConvertHelpers.ConvertToInt(WinSettings.TTPeriodInfo.Thang, 0);
                if (WinSettings.TTPeriodInfo.KieuKy == "Y")
                {
                    if (WinSettings.MenuID != "C7")
                        thangThongTinChung = 12;
                    else
                    {
                        DateTime dtTTC = DateTime.ParseExact(WinSettings.TTPeriodInfo.DenNgay, "dd/MM/yyyy", CultureInfo.InvariantCulture);
                        thangThongTinChung = dtTTC.Month;
                    }
                }

                dtDungDen = new DateTime(namThongTinChung, thangThongTinChung, 1);
                dtDungDen = dtDungDen.AddMonths(1);
                dtDungDen = dtDungDen.AddDays(-1);

                for (int i = 0; i < kyTinhThues.Length; i++)
                {
                    dtKyTinhThue = new DateTime(ConvertHelpers.ConvertToInt(kyTinhThues[i].Substring(2), 0), ConvertHelpers.ConvertToInt(kyTinhThues[i].Substring(0, 2), 0), 1);

                    if (DateTime.Compare(dtDungDen, dtKyTinhThue) >= 0)
                    {
                        if (DateTime.Compare(dtKyTinhThue, dtMax) >= 0)
                        {
                            dtMax = dtKyTinhThue;
                            s = kyTinhThues[i];
                        }
                    }
                }

                Dictionary<string, string> dmPhiLephi = new Dictionary<string, string>();
                // Prefers the taxpayer-specific TT63 copy, then falls back to the shared folder.
                var catalogePath = HTKKConfig.DATAFILES + "\\" + WinSettings.HTKKHeaderInfo.mst + "\\Catalogue_PHLP_TT63_" + s + "_01.xml";
                if (!File.Exists(catalogePath))
                {
                    catalogePath = HTKKConfig.INTERFACE_INI + "\\Catalogue_PHLP_TT63_" + s + "_01.xml";
                }

                var xmlDoc = new XmlDocument();
                xmlDoc.XmlResolver = null;
                xmlDoc.Load(catalogePath);
                XmlNodeList nodeList = xmlDoc.GetElementsByTagName("Cell");
                string err = string.Empty;
                foreach (XmlNode n in nodeList)
                {
                    var nodeValue = n.Attributes["Value"].Value;
                    var active = nodeValue.Substring(nodeValue.Length - 1, 1);
                    if (active == "1")
                    {
                        // Unlike DMPhiLephi, there is no "0000" check. Yearly periods keep only
                        // group 1 rows and add them without a duplicate check, so a repeated id
                        // throws and the method returns null.
                        if (WinSettings.TTPeriodInfo.KieuKy == "Y")
                        {
                            string[] parts = Regex.Split(nodeValue, "###");
                            var id = parts[1];
                            var ten = parts[2];
                            var ids = "~1~";
                            if (ids.IndexOf("~" + parts[0].Trim() + "~") > -1)
                            {
                                dmPhiLephi.Add(id, ten);
                            }
                        }
                        else
                        {
                            string[] parts = Regex.Split(nodeValue, "###");
                            var id = parts[1];
                            var ten = parts[2];
                            var ids = "";
                            // Menu I7 keeps group 2 and menu I4 keeps group 1, again with a plain
                            // Add that fails on a repeated id. Other menus skip repeats and record
                            // them in err.
                            if (WinSettings.MenuID == "I7")
                            {
                                ids = "~2~";

                                if (ids.IndexOf("~" + parts[0].Trim() + "~") > -1)
                                {
                                    dmPhiLephi.Add(id, ten);
                                }
                            }
                            else if (WinSettings.MenuID == "I4")
                            {
                                ids = "~1~";
                                if (ids.IndexOf("~" + parts[0].Trim() + "~") > -1)
                                {
                                    dmPhiLephi.Add(id, ten);
                                }
                            }
                            else
                            {
                                if (!dmPhiLephi.ContainsKey(id)) dmPhiLephi.Add(id, ten);
                                else
                                {
                                    err = err + id + "-";
                                }
                            }
                        }
                    }
                }

                return dmPhiLephi;
            }
            catch (System.Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
                return null;
            }
        }

        /// <summary>
        /// Maps fee code to the fifth "###" field (parts[4]), not to the name, for the PHLP
        /// catalogue version in force. The version choice matches DMPhiLephi, except that yearly
        /// periods always use December with no C7 exception. Only the shared INTERFACE_INI file is
        /// read, and rows are not filtered by the active flag.
        /// </summary>
        public static Dictionary<string, string> DMPhiLephi_TieuMuc()
        {
            try
            {
                string s = "";
                string kyTinhThue = "012026#012025#102024#012024#072023#012021#012020#012018#012017#022015#012014#102013#012012#112011#012011#012009";
                string[] kyTinhThues = kyTinhThue.Split('#');
                DateTime dtDungDen, dtKyTinhThue;
                DateTime dtMax = new DateTime(1900, 1, 1);
                int namThongTinChung = ConvertHelpers.ConvertToInt(WinSettings.TTPeriodInfo.Nam, 0);
                int thangThongTinChung = ConvertHelpers.ConvertToInt(WinSettings.TTPeriodInfo.Thang, 0);
                if (WinSettings.TTPeriodInfo.KieuKy == "Y")
                {
                    thangThongTinChung = 12;
                }

                dtDungDen = new DateTime(namThongTinChung, thangThongTinChung, 1);
                dtDungDen = dtDungDen.AddMonths(1);
                dtDungDen = dtDungDen.AddDays(-1);

                for (int i = 0; i < kyTinhThues.Length; i++)
                {
                    dtKyTinhThue = new DateTime(ConvertHelpers.ConvertToInt(kyTinhThues[i].Substring(2), 0), ConvertHelpers.ConvertToInt(kyTinhThues[i].Substring(0, 2), 0), 1);

                    if (DateTime.Compare(dtDungDen, dtKyTinhThue) >= 0)
                    {
                        if (DateTime.Compare(dtKyTinhThue, dtMax) >= 0)
                        {
                            dtMax = dtKyTinhThue;
                            s = kyTinhThues[i];
                        }
                    }
                }

                Dictionary<string, string> dmPhiLephi = new Dictionary<string, string>();
                var catalogePath = HTKKConfig.INTERFACE_INI + "\\Catalogue_PHLP_" + s + "_01.xml";

                var xmlDoc = new XmlDocument();
                xmlDoc.XmlResolver = null;
                xmlDoc.Load(catalogePath);
                XmlNodeList nodeList = xmlDoc.GetElementsByTagName("Cell");
                foreach (XmlNode n in nodeList)
                {
                    var nodeValue = n.Attributes["Value"].Value;
                    string[] parts = Regex.Split(nodeValue, "###");
                    var id = parts[1];
                    var ten = parts[4];
                    // Rows whose second-to-last field is "0000" are skipped. Any other repeated id
                    // throws, and the method returns null.
                    if (!parts[parts.Length - 2].Equals("0000")) dmPhiLephi.Add(id, ten);
                }

                return dmPhiLephi;
            }
            catch (System.Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
                return null;
            }
        }
        /// <summary>
        /// The TT63 counterpart of DMPhiLephi_TieuMuc. It uses the same shorter code list as
        /// DMPhiLephiTt63, reads only the shared folder, uses December for yearly periods and maps
        /// code to the fifth field.
        /// </summary>
        public static Dictionary<string, string> DMPhiLephiTt63_TieuMuc()
        {
            try
            {
                string s = "";
                string kyTinhThue = "012025#072024#012024#122023#012009";
                string[] kyTinhThues = kyTinhThue.Split('#');
                DateTime dtDungDen, dtKyTinhThue;
                DateTime dtMax = new DateTime(1900, 1, 1);
                int namThongTinChung = ConvertHelpers.ConvertToInt(WinSettings.TTPeriodInfo.Nam, 0);
                int thangThongTinChung = ConvertHelpers.ConvertToInt(WinSettings.TTPeriodInfo.Thang, 0);
                if (WinSettings.TTPeriodInfo.KieuKy == "Y")
                {
                    thangThongTinChung = 12;
                }

                dtDungDen = new DateTime(namThongTinChung, thangThongTinChung, 1);
                dtDungDen = dtDungDen.AddMonths(1);
                dtDungDen = dtDungDen.AddDays(-1);

                for (int i = 0; i < kyTinhThues.Length; i++)
                {
                    dtKyTinhThue = new DateTime(ConvertHelpers.ConvertToInt(kyTinhThues[i].Substring(2), 0), ConvertHelpers.ConvertToInt(kyTinhThues[i].Substring(0, 2), 0), 1);

                    if (DateTime.Compare(dtDungDen, dtKyTinhThue) >= 0)
                    {
                        if (DateTime.Compare(dtKyTinhThue, dtMax) >= 0)
                        {
                            dtMax = dtKyTinhThue;
                            s = kyTinhThues[i];
                        }
                    }
                }

                Dictionary<string, string> dmPhiLephi = new Dictionary<string, string>();
                var catalogePath = HTKKConfig.INTERFACE_INI + "\\Catalogue_PHLP_TT63_" + s + "_01.xml";

                var xmlDoc = new XmlDocument();
                xmlDoc.XmlResolver = null;
                xmlDoc.Load(catalogePath);
                XmlNodeList nodeList = xmlDoc.GetElementsByTagName("Cell");
                foreach (XmlNode n in nodeList)
                {
                    var nodeValue = n.Attributes["Value"].Value;
                    string[] parts = Regex.Split(nodeValue, "###");
                    var id = parts[1];
                    var ten = parts[4];
                    // This check compares the last "###" field with "0000". A repeated id among
                    // rows that pass throws, and the method returns null.
                    if (!parts[parts.Length - 1].Equals("0000")) dmPhiLephi.Add(id, ten);
                }

                return dmPhiLephi;
            }
            catch (System.Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
                return null;
            }
        }
        /// <summary>
        /// Returns code to text for the audit-opinion list. A missing file gives null, while a
        /// present file with no usable Item rows gives an empty dictionary.
        /// </summary>
        public static Dictionary<string, string> GetDMYKienKiemToan()
        {
            try
            {
                var catalogePath = HTKKConfig.INTERFACE_INI + "\\DM_Y_KIEN_KIEM_TOAN.xml";
                Dictionary<string, string> dsKienKiemToan = new Dictionary<string, string>();

                var xmlDoc = new XmlDocument();
                xmlDoc.XmlResolver = null;
                if (!File.Exists(catalogePath)) return null;

                xmlDoc.Load(catalogePath);
                XmlNodeList nodeList = xmlDoc.GetElementsByTagName("Item");
                foreach (XmlNode n in nodeList)
                {
                    var nodeValue = n.Attributes["Value"].Value;
                    string[] parts = Regex.Split(nodeValue, "###");
                    // Here the first field is the key, unlike the Cell catalogues where field 0 is
                    // a group code. Rows with fewer than two fields are skipped silently.
                    if (parts.Length > 1)
                    {
                        var id = parts[0];
                        var ten = parts[1];
                        // A repeated key throws, and the catch turns it into a null result.
                        dsKienKiemToan.Add(id, ten);
                    }
                }
                return dsKienKiemToan;
            }
            catch (System.Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
                return null;
            }
        }

        /// <summary>
        /// Reads sub-item code and name from the MaTM and TenTM attributes of each Item. A missing
        /// file returns null. A missing attribute or a repeated code throws, and the catch also
        /// turns that into null.
        /// </summary>
        public static Dictionary<string, string> GetMaTieuMuc()
        {
            try
            {
                var catalogePath = HTKKConfig.INTERFACE_INI + "\\DM_MaTM.xml";
                Dictionary<string, string> dsMaTieuMuc = new Dictionary<string, string>();

                var xmlDoc = new XmlDocument();
                xmlDoc.XmlResolver = null;
                if (!File.Exists(catalogePath)) return null;

                xmlDoc.Load(catalogePath);
                XmlNodeList nodeList = xmlDoc.GetElementsByTagName("Item");
                foreach (XmlNode n in nodeList)
                {
                    string id = n.Attributes["MaTM"].Value;
                    string ten = n.Attributes["TenTM"].Value;
                    dsMaTieuMuc.Add(id, ten);
                }
                return dsMaTieuMuc;
            }
            catch (System.Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
                return null;
            }
        }

        /// <summary>
        /// Same pattern as GetMaTieuMuc, with Ma and Ten attributes, over the high-revenue sector
        /// list.
        /// </summary>
        public static Dictionary<string, string> GetDMNganhCoThuNhapCap()
        {
            try
            {
                var catalogePath = HTKKConfig.INTERFACE_INI + "\\DM_NganhCoDoanhThuCao.xml";
                Dictionary<string, string> dsNganhCoThuNhapCap = new Dictionary<string, string>();

                var xmlDoc = new XmlDocument();
                xmlDoc.XmlResolver = null;
                if (!File.Exists(catalogePath)) return null;

                xmlDoc.Load(catalogePath);
                XmlNodeList nodeList = xmlDoc.GetElementsByTagName("Item");
                foreach (XmlNode n in nodeList)
                {
                    string id = n.Attributes["Ma"].Value;
                    string ten = n.Attributes["Ten"].Value;
                    dsNganhCoThuNhapCap.Add(id, ten);
                }
                return dsNganhCoThuNhapCap;
            }
            catch (System.Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
                return null;
            }
        }

        /// <summary>
        /// Same pattern with Ma and Ten attributes, over the chapter list.
        /// </summary>
        public static Dictionary<string, string> GetDMChuong()
        {
            try
            {
                var catalogePath = HTKKConfig.INTERFACE_INI + "\\DM_Chuong.xml";
                Dictionary<string, string> dsChuong = new Dictionary<string, string>();

                var xmlDoc = new XmlDocument();
                xmlDoc.XmlResolver = null;
                if (!File.Exists(catalogePath)) return null;

                xmlDoc.Load(catalogePath);
                XmlNodeList nodeList = xmlDoc.GetElementsByTagName("Item");
                foreach (XmlNode n in nodeList)
                {
                    string id = n.Attributes["Ma"].Value;
                    string ten = n.Attributes["Ten"].Value;
                    dsChuong.Add(id, ten);
                }
                return dsChuong;
            }
            catch (System.Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
                return null;
            }
        }

        /// <summary>
        /// Same pattern with Ma and Ten attributes, over the bank list.
        /// </summary>
        public static Dictionary<string, string> GetDMNganHang()
        {
            try
            {
                var catalogePath = HTKKConfig.INTERFACE_INI + "\\DM_NganHang.xml";
                Dictionary<string, string> dsNganHang = new Dictionary<string, string>();

                var xmlDoc = new XmlDocument();
                xmlDoc.XmlResolver = null;
                if (!File.Exists(catalogePath)) return null;

                xmlDoc.Load(catalogePath);
                XmlNodeList nodeList = xmlDoc.GetElementsByTagName("Item");
                foreach (XmlNode n in nodeList)
                {
                    string id = n.Attributes["Ma"].Value;
                    string ten = n.Attributes["Ten"].Value;
                    dsNganHang.Add(id, ten);
                }
                return dsNganHang;
            }
            catch (System.Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
                return null;
            }
        }

        /// <summary>
        /// Same pattern over the province-bank file, but keyed by MaNH with TenNH as the name. A
        /// bank code that appears twice in the file throws, and the method returns null.
        /// </summary>
        public static Dictionary<string, string> GetDMNganHangKBNN()
        {
            try
            {
                var catalogePath = HTKKConfig.INTERFACE_INI + "\\DM_Tinh_NganHang.xml";
                Dictionary<string, string> dsNganHang = new Dictionary<string, string>();

                var xmlDoc = new XmlDocument();
                xmlDoc.XmlResolver = null;
                if (!File.Exists(catalogePath)) return null;

                xmlDoc.Load(catalogePath);
                XmlNodeList nodeList = xmlDoc.GetElementsByTagName("Item");
                foreach (XmlNode n in nodeList)
                {
                    string id = n.Attributes["MaNH"].Value;
                    string ten = n.Attributes["TenNH"].Value;
                    dsNganHang.Add(id, ten);
                }
                return dsNganHang;
            }
            catch (System.Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
                return null;
            }
        }
    }
}
