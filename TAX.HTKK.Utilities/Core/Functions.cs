using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;
using TAX.HTKK.Utilities.Entity;

namespace TAX.HTKK.Utilities.Core
{
    /// <summary>
    /// Hàm dùng chung: khóa ghép "a___b", danh mục dạng Item Value="ma###ten", combobox trên bảng tính,
    /// bỏ dấu tiếng Việt, làm sạch thông tin kỳ/tờ khai.
    /// </summary>
    public static class Functions
    {
        public const string KEY_SEPARATOR = "___";

        /// <summary>Khóa ghép hai phần: first + "___" + second.</summary>
        public static string FomartKey(string first, string second)
        {
            return first + KEY_SEPARATOR + second;
        }

        /// <summary>Khóa ghép nhiều phần với dấu nối separator.</summary>
        public static string FormatKey(List<string> parts, string separator)
        {
            return parts == null ? "" : string.Join(separator, parts);
        }

        /// <summary>Tách khóa ghép "a___b" thành các phần.</summary>
        public static string[] DeserializeKey(string key)
        {
            if (key == null) return new string[0];
            return Regex.Split(key, KEY_SEPARATOR);
        }

        /// <summary>
        /// Danh mục trong thư mục HTKKConfig.INTERFACE_INI, các nút Item Value="ma###ten":
        /// khóa là tên (chữ hiển thị), giá trị là mã. Không có tệp: từ điển rỗng.
        /// </summary>
        public static Dictionary<string, string> getDictionary(string fileName)
        {
            Dictionary<string, string> dic = new Dictionary<string, string>();
            try
            {
                string path = Path.Combine(HTKKConfig.INTERFACE_INI, fileName);
                if (!File.Exists(path)) return dic;
                XmlDocument doc = new XmlDocument();
                doc.Load(path);
                foreach (XmlNode node in doc.GetElementsByTagName("Item"))
                {
                    if (node.Attributes["Value"] == null) continue;
                    string[] values = Regex.Split(node.Attributes["Value"].Value, "###");
                    if (values.Length > 1 && !dic.ContainsKey(values[1])) dic.Add(values[1], values[0]);
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
            return dic;
        }

        /// <summary>Bỏ dấu tiếng Việt ("Hà Nội" → "Ha Noi").</summary>
        public static string RemoveUnikey(string text)
        {
            if (string.IsNullOrEmpty(text)) return text;
            string decomposed = text.Normalize(NormalizationForm.FormD);
            StringBuilder sb = new StringBuilder(decomposed.Length);
            foreach (char ch in decomposed)
            {
                if (CharUnicodeInfo.GetUnicodeCategory(ch) != UnicodeCategory.NonSpacingMark) sb.Append(ch);
            }
            return sb.ToString().Normalize(NormalizationForm.FormC).Replace('đ', 'd').Replace('Đ', 'D');
        }

        /// <summary>
        /// Đặt ô (iRow, iCol tính từ 1) thành combobox: danh sách hiển thị là các giá trị của dic, ItemData là các khóa.
        /// Giữ nguyên chữ đang có trong ô.
        /// </summary>
        public static void InsertCombobox(SheetView sView, int iRow, int iCol, Dictionary<string, string> dic, bool editable)
        {
            try
            {
                if (sView == null || iRow < 1 || iCol < 1) return;
                ComboBoxCellType cb = new ComboBoxCellType();
                cb.Items = dic == null ? new string[0] : dic.Values.ToArray();
                cb.ItemData = dic == null ? new string[0] : dic.Keys.ToArray();
                cb.Editable = editable;
                cb.MaxDrop = 10;
                cb.ListWidth = 500;
                string text = sView.Cells[iRow - 1, iCol - 1].Text;
                sView.Cells[iRow - 1, iCol - 1].CellType = cb;
                sView.Cells[iRow - 1, iCol - 1].Text = text;
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>Tên sheet của màn hình thông tin người nộp thuế (Menu.xml, menu 100_1: Validity/Sheet@SheetName).</summary>
        public const string HEADER_SHEET_NAME = "Thông tin NNT";

        /// <summary>
        /// Làm sạch trước khi mở màn hình thông tin người nộp thuế (menu 100_1, màn hình không qua chọn kỳ/phụ lục):
        /// danh sách sheet được khai chỉ còn sheet thông tin NNT (WinFnProcess.IsWorking, WinDoWorkSave đọc danh sách này),
        /// các thuộc tính của kỳ kê khai và thông tin tờ khai về rỗng ("" với chuỗi, 0/false, danh sách và từ điển được xóa hết phần tử).
        /// </summary>
        public static void ResetInfo(Dictionary<string, int> dicSheet, HTKKPeriodInfo periodInfo, HTKKCMCToKhaiInfo toKhaiInfo)
        {
            try
            {
                if (dicSheet != null)
                {
                    dicSheet.Clear();
                    dicSheet.Add(HEADER_SHEET_NAME, 1);
                }
                ResetObject(periodInfo);
                ResetObject(toKhaiInfo);
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        private static void ResetObject(object obj)
        {
            if (obj == null) return;
            foreach (PropertyInfo p in obj.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                if (p.GetIndexParameters().Length > 0) continue;
                if (p.CanWrite && p.PropertyType == typeof(string)) p.SetValue(obj, "", null);
                else if (p.CanWrite && p.PropertyType.IsValueType) p.SetValue(obj, Activator.CreateInstance(p.PropertyType), null);
                else ClearCollection(p.CanRead ? p.GetValue(obj, null) : null);
            }
            foreach (FieldInfo f in obj.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                if (f.IsInitOnly) continue;
                if (f.FieldType == typeof(string)) f.SetValue(obj, "");
                else if (f.FieldType.IsValueType) f.SetValue(obj, Activator.CreateInstance(f.FieldType));
                else ClearCollection(f.GetValue(obj));
            }
        }

        private static void ClearCollection(object value)
        {
            if (value is IList && !((IList)value).IsFixedSize && !((IList)value).IsReadOnly) ((IList)value).Clear();
            else if (value is IDictionary && !((IDictionary)value).IsReadOnly) ((IDictionary)value).Clear();
        }
    }
}
