using System;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Xml;
using TAX.HTKK.Utilities.Core;

namespace TAX.HTKK.Utilities.Entity
{
    /// <summary>
    /// Tra cấu trúc phụ lục theo mã (Sheet@ID trong Menu.xml) có hiệu lực tại một ngày: sheet lấy từ file Sections mẫu
    /// INTERFACE_TEMPLATES\Xml\&lt;DataFile&gt;_&lt;VersionXML&gt;.xml.
    /// </summary>
    public class HTKKCoreGlobal
    {
        public const string MENU_FILE = "Menu.xml";
        private static readonly HTKKCoreGlobal instance = new HTKKCoreGlobal();

        public static HTKKCoreGlobal GetInstance()
        {
            return instance;
        }

        /// <summary>Cấu trúc sheet của phụ lục maPhuLuc có hiệu lực tại ngày date; sheet rỗng nếu không tìm thấy.</summary>
        public HTKKCMCSheetInfo GetSheetInformation(string maPhuLuc, DateTime date, int sheetIndex)
        {
            HTKKCMCSheetInfo sheetInfo = new HTKKCMCSheetInfo();
            try
            {
                XmlNode sheet = FindSheet(maPhuLuc, date);
                if (sheet == null) return sheetInfo;
                sheetInfo.SheetID = HTKKCMCXML.GetAttribute(sheet, "ID");
                sheetInfo.SheetName = HTKKCMCXML.GetAttribute(sheet, "SheetName");
                sheetInfo.Caption = HTKKCMCXML.GetAttribute(sheet, "Caption");
                sheetInfo.DataFile = HTKKCMCXML.GetAttribute(sheet, "DataFile");
                sheetInfo.Active = HTKKCMCXML.GetAttribute(sheet, "Active");
                sheetInfo.SheetIndex = (short)sheetIndex;

                XmlNode menu = sheet.ParentNode != null && sheet.ParentNode.Name == "Validity" ? sheet.ParentNode.ParentNode : sheet.ParentNode;
                string version = HTKKCMCXML.GetAttribute(menu, "VersionXML").Replace(".", "");
                sheetInfo.GetDetailSheetInfo(HTKKConfig.INTERFACE_TEMPLATES + "\\Xml\\" + sheetInfo.DataFile + "_" + version + ".xml");
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
            return sheetInfo;
        }

        /// <summary>Bảng tên tableName của phụ lục maPhuLuc; bảng rỗng mang tên đó nếu không có.</summary>
        public HTKKCMCTableInfo GetTableInfor(string maPhuLuc, string tableName, DateTime date, int sheetIndex)
        {
            HTKKCMCSheetInfo sheetInfo = GetSheetInformation(maPhuLuc, date, sheetIndex);
            HTKKCMCTableInfo table = sheetInfo.Tables.Find(t => t.TableName == tableName);
            return table ?? new HTKKCMCTableInfo { TableName = tableName, TableID = "1" };
        }

        // Sheet có ID = maPhuLuc thuộc Validity có StartDate <= date <= EndDate (EndDate trống = còn hiệu lực).
        private static XmlNode FindSheet(string maPhuLuc, DateTime date)
        {
            if (!File.Exists(MENU_FILE)) return null;
            XmlDocument menu = new XmlDocument();
            menu.LoadXml(HTKKFile.LoadFile(MENU_FILE));
            foreach (XmlNode sheet in menu.SelectNodes("//Sheet[@ID]"))
            {
                if (!string.Equals(sheet.Attributes["ID"].Value.Trim(), maPhuLuc.Trim(), StringComparison.OrdinalIgnoreCase)) continue;
                XmlNode validity = sheet.ParentNode;
                if (validity == null || validity.Name != "Validity") return sheet;
                DateTime start, end;
                bool hasStart = DateTime.TryParseExact(HTKKCMCXML.GetAttribute(validity, "StartDate"), "dd/MM/yyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out start);
                bool hasEnd = DateTime.TryParseExact(HTKKCMCXML.GetAttribute(validity, "EndDate"), "dd/MM/yyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out end);
                if ((!hasStart || start <= date) && (!hasEnd || end >= date))
                    return sheet;
            }
            return null;
        }
    }
}
