/*
 * Implements the two services that HTKKFactory hands out. HTKKHeaderBUS reads a taxpayer's saved
 * Header.xml and copies its cell values, by reflection, into matching string properties of
 * HTKKHeaderInfo. HTKKTraCuuBUS supports lookup in three calls made in order.
 * GetDictDataByMapFileXml turns Map.xml into a dictionary of declaration types. GetListDataSelect
 * matches each saved file name against those types, reading prefix, extra parts, period and
 * version from the name. GetDataTable flattens the results for display. The reading methods catch
 * exceptions, log them through HTKKFile.Log and return whatever they had built so far.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Xml;
using TAX.HTKK.Utilities.Entity;

namespace TAX.HTKK.Utilities.Core
{
    /// <summary>Tạo các lớp nghiệp vụ dùng chung: thông tin NNT (IHTKKHeader) và tra cứu tờ khai (IHTKKTraCuu).</summary>
    public class HTKKFactory
    {
        /// <summary>
        /// Each call returns a new instance; no state is shared between callers.
        /// </summary>
        public static IHTKKHeader GetInstanceHTKKHeader()
        {
            return new HTKKHeaderBUS();
        }

        public static IHTKKTraCuu GetInstanceHTKKTraCuu()
        {
            return new HTKKTraCuuBUS();
        }
    }

    /// <summary>
    /// Thông tin NNT lưu bởi màn hình 100_1 (WinDoWorkSheetSave: DATAFILES\&lt;mst&gt;\&lt;Sheet@DataFile&gt;.xml, DataFile = "Header").
    /// Mỗi ô (Section/Cells/Cell, Header/Cell, Footer/Cell) gán Value vào thuộc tính của HTKKHeaderInfo cùng tên với
    /// đoạn cuối của Path (ví dụ "NNT/tenNNT" hoặc "tenNNT" → tenNNT).
    /// </summary>
    internal class HTKKHeaderBUS : IHTKKHeader
    {
        public const string HEADER_FILE = "Header.xml";

        /// <summary>
        /// headerInfo is always replaced by a new object, so values the caller had set are lost.
        /// When mst is null or empty, or the file does not exist, only mst is filled. The
        /// document's static cells come first, then each table's header and footer cells. A later
        /// cell that maps to the same property overwrites an earlier one.
        /// </summary>
        public void SetPropertyHeader(ref HTKKHeaderInfo headerInfo, string mst)
        {
            HTKKHeaderInfo header = new HTKKHeaderInfo();
            header.mst = mst ?? "";
            try
            {
                string file = HTKKConfig.DATAFILES + "\\" + header.mst + "\\" + HEADER_FILE;
                if (!string.IsNullOrEmpty(header.mst) && File.Exists(file))
                {
                    HTKKCMCXML xml = new HTKKCMCXML(file);
                    List<HTKKCMCCellInfo> cells = xml.GetStaticCells();
                    foreach (HTKKCMCTableInfo table in xml.GetTables())
                    {
                        cells.AddRange(table.Header.StaticCells);
                        cells.AddRange(table.Footer.StaticCells);
                    }
                    foreach (HTKKCMCCellInfo cell in cells)
                    {
                        if (string.IsNullOrEmpty(cell.Path)) continue;
                        // The property name is the part after the last '/'. For "NNT/tenNNT",
                        // LastIndexOf gives 3 and the name is "tenNNT". A path with no '/' gives
                        // -1 + 1 = 0, so the whole path is used.
                        string name = cell.Path.Substring(cell.Path.LastIndexOf('/') + 1).Trim();
                        // An exact-case match is tried first and a case-insensitive one second.
                        // Only writable string properties receive a value, so cells whose names
                        // match nothing, or match non-string properties, are ignored.
                        PropertyInfo prop = typeof(HTKKHeaderInfo).GetProperty(name)
                            ?? typeof(HTKKHeaderInfo).GetProperty(name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
                        if (prop != null && prop.PropertyType == typeof(string) && prop.CanWrite)
                            prop.SetValue(header, (cell.Value ?? "").Trim(), null);
                    }
                    // Restores the caller's mst in case a cell whose path ends in "mst" overwrote
                    // it during the loop.
                    header.mst = mst;
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
            // This assignment sits outside the try, so even after an exception the caller gets an
            // object, possibly only partly filled.
            headerInfo = header;
        }
    }

    /// <summary>
    /// Tra cứu tờ khai đã lưu trong DATAFILES\&lt;mst&gt;. Loại tờ khai đọc từ Map.xml:
    /// &lt;Root&gt;&lt;Map ID Caption LoaiTK DataFile Day Month Year ThueKhauTru ThuePhaiNop NopTheoTinhCQT/&gt;&lt;/Root&gt;
    /// (LoaiTK = kiểu kỳ M, Q, K, Y, D, D_D, D_Y ...; Day=Month=Year="0": tờ khai không theo kỳ; DataFile = file dữ liệu sheet tờ khai chính).
    /// Tên file tờ khai: [bs&lt;lần&gt;_|tt&lt;lần&gt;_]&lt;DataFile&gt;[_phần phụ]_&lt;kỳ&gt;_&lt;phiên bản XML&gt;.xml (WinDoWorkEvent.GetFileNameBySheet).
    /// </summary>
    internal class HTKKTraCuuBUS : IHTKKTraCuu
    {
        /// <summary>
        /// Order matters: ParseFileName stores the position + 1 as TieuMucHachToan, so "DT" gives
        /// "1" and "KDCD" gives "6". Reordering or inserting entries changes the stored codes.
        /// </summary>
        private static readonly string[] TieuMucCodes = { "DT", "KTN", "CD", "KDDT", "KDKTN", "KDCD" };

        /// <summary>
        /// For each node with a non-empty ID not seen before, this collects the IDs of nodes whose
        /// ParentID equals that ID and whose own ID has no '_'. The value stored is Caption + "$" +
        /// those IDs joined by "~". For example, a group with caption "X" and children "01", "02"
        /// and "01_A" gives "X$01~02". Groups with no such children are left out.
        /// </summary>
        public Dictionary<string, string> GetDicSacThue(XmlNodeList menuNodes)
        {
            Dictionary<string, string> dic = new Dictionary<string, string>();
            try
            {
                // A null list is treated as empty. The nodes are copied into a List so the inner
                // query can rescan all of them for each group.
                List<XmlNode> menus = menuNodes == null ? new List<XmlNode>() : menuNodes.Cast<XmlNode>().ToList();
                foreach (XmlNode group in menus)
                {
                    string id = HTKKCMCXML.GetAttribute(group, "ID");
                    if (id.Length == 0 || dic.ContainsKey(id)) continue;
                    List<string> toKhai = menus.Where(m => HTKKCMCXML.GetAttribute(m, "ParentID") == id
                                                        && HTKKCMCXML.GetAttribute(m, "ID").Length > 0
                                                        && HTKKCMCXML.GetAttribute(m, "ID").IndexOf('_') < 0)
                                               .Select(m => HTKKCMCXML.GetAttribute(m, "ID")).ToList();
                    if (toKhai.Count > 0)
                        dic.Add(id, HTKKCMCXML.GetAttribute(group, "Caption") + "$" + string.Join("~", toKhai.ToArray()));
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
            return dic;
        }

        /// <summary>
        /// A missing map file gives an empty dictionary. For an entry with the same ID as an
        /// earlier one, only the first is kept. "Y" is passed as the default for LoaiTK and "1" for
        /// Day, Month and Year, so an entry lacking those attributes counts as periodic and is read
        /// with the year branch of ParsePeriod.
        /// </summary>
        public Dictionary<string, HTKKTraCuuInfo> GetDictDataByMapFileXml(string mapFile)
        {
            Dictionary<string, HTKKTraCuuInfo> dic = new Dictionary<string, HTKKTraCuuInfo>();
            try
            {
                if (!File.Exists(mapFile)) return dic;
                XmlDocument doc = new XmlDocument();
                doc.LoadXml(HTKKFile.LoadFile(mapFile));
                foreach (XmlNode node in doc.SelectNodes("/Root/Map[@ID]"))
                {
                    HTKKTraCuuInfo info = new HTKKTraCuuInfo
                    {
                        ID = HTKKCMCXML.GetAttribute(node, "ID"),
                        Caption = HTKKCMCXML.GetAttribute(node, "Caption"),
                        LoaiTK = HTKKCMCXML.GetAttribute(node, "LoaiTK", "Y"),
                        DataFile = HTKKCMCXML.GetAttribute(node, "DataFile"),
                        Day = HTKKCMCXML.GetAttribute(node, "Day", "1"),
                        Month = HTKKCMCXML.GetAttribute(node, "Month", "1"),
                        Year = HTKKCMCXML.GetAttribute(node, "Year", "1"),
                        ThueKhauTru = HTKKCMCXML.GetAttribute(node, "ThueKhauTru"),
                        ThuePhaiNop = HTKKCMCXML.GetAttribute(node, "ThuePhaiNop"),
                        NopTheoTinhCQT = HTKKCMCXML.GetAttribute(node, "NopTheoTinhCQT")
                    };
                    // LoaiTK here holds the period kind. ParseFileName later overwrites LoaiTK
                    // with C, B or T, so the kind is also copied into KieuKy.
                    info.KieuKy = info.LoaiTK;
                    if (!dic.ContainsKey(info.ID)) dic.Add(info.ID, info);
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
            return dic;
        }

        /// <summary>
        /// The name comes from the "FileName" column, or from column 0 when that column is absent;
        /// non-.xml names are skipped. The first type that parses the name wins, so each file
        /// yields at most one result, and files that match no type are dropped. VersionAPP is read
        /// only when a "FullName" column exists.
        /// </summary>
        public List<HTKKTraCuuInfo> GetListDataSelect(DataTable files, Dictionary<string, HTKKTraCuuInfo> types)
        {
            List<HTKKTraCuuInfo> list = new List<HTKKTraCuuInfo>();
            try
            {
                if (files == null || types == null) return list;
                // DataFile dài trước: "01_GTGT_TT80" được thử trước "01_GTGT"
                List<HTKKTraCuuInfo> ordered = types.Values.Where(t => t.DataFile.Length > 0).OrderByDescending(t => t.DataFile.Length).ToList();
                int col = files.Columns.Contains("FileName") ? files.Columns.IndexOf("FileName") : 0;
                foreach (DataRow row in files.Rows)
                {
                    string fileName = Convert.ToString(row[col]);
                    if (!fileName.EndsWith(".xml", StringComparison.OrdinalIgnoreCase)) continue;
                    foreach (HTKKTraCuuInfo type in ordered)
                    {
                        HTKKTraCuuInfo info = ParseFileName(type, fileName);
                        if (info != null)
                        {
                            string fullName = files.Columns.Contains("FullName") ? Convert.ToString(row["FullName"]) : "";
                            info.VersionAPP = ReadVersionApp(fullName);
                            list.Add(info);
                            break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
            return list;
        }

        /// <summary>
        /// Every column is a string. A null list gives the empty table with its columns. Values are
        /// added by position, so the Rows.Add arguments must stay in the same order as the column
        /// list.
        /// </summary>
        public DataTable GetDataTable(List<HTKKTraCuuInfo> list)
        {
            DataTable table = new DataTable("TraCuu");
            foreach (string column in new string[] { "STT", "CheckValue", "ID", "FileName", "VersionAPP", "VersionXML", "Caption", "LoaiTK",
                                                     "KyTinhThueShow", "Lan", "ThueKhauTru", "ThuePhaiNop", "DataFile" })
                table.Columns.Add(column, typeof(string));
            if (list == null) return table;
            foreach (HTKKTraCuuInfo info in list)
            {
                table.Rows.Add(info.STT, info.CheckValue, info.ID, info.FileName, info.VersionAPP, info.VersionXML, info.Caption, info.LoaiTK,
                               info.KyTinhThueShow, info.LoaiTK == "C" ? "" : info.Lan, info.ThueKhauTru, info.ThuePhaiNop, info.DataFile);
            }
            return table;
        }

        /// <summary>Thông tin tờ khai đọc từ tên file theo loại tờ khai type; null nếu tên file không thuộc loại này.</summary>
        private static HTKKTraCuuInfo ParseFileName(HTKKTraCuuInfo type, string fileName)
        {
            // Drops the four characters of ".xml"; the caller has already checked for that suffix.
            string name = fileName.Substring(0, fileName.Length - 4);
            // Per-file fields are written to the result of type.Clone(), not to the type entry in
            // the dictionary. KieuKy takes the period kind from type.LoaiTK before LoaiTK is reset
            // to "C".
            HTKKTraCuuInfo info = type.Clone();
            info.FileName = fileName;
            info.KieuKy = type.LoaiTK;
            info.LoaiTK = "C";
            info.Lan = "0";

            // Example: "bs2_01_GTGT_Q12024_2" gives LoaiTK "B" and Lan "2", and the rest is
            // "01_GTGT_Q12024_2". The match ignores case. Because the digits are optional, "bs_"
            // gives an empty Lan.
            Match prefix = Regex.Match(name, @"^(bs|tt)(\d*)_", RegexOptions.IgnoreCase);
            if (prefix.Success)
            {
                info.LoaiTK = prefix.Groups[1].Value.ToLower() == "tt" ? "T" : "B";
                info.Lan = prefix.Groups[2].Value;
                name = name.Substring(prefix.Length);
            }
            if (!name.StartsWith(type.DataFile + "_", StringComparison.OrdinalIgnoreCase)) return null;

            // With DataFile "01_GTGT", "Q12024_2" splits into ["Q12024", "2"]. The last token must
            // be all digits and becomes VersionXML ("2"), leaving ["Q12024"]. A name ending right
            // after DataFile + "_" leaves [""], which fails the digit test and returns null.
            List<string> tokens = name.Substring(type.DataFile.Length + 1).Split('_').ToList();
            string version = tokens[tokens.Count - 1];
            if (!Regex.IsMatch(version, @"^\d+$")) return null;
            info.VersionXML = version;
            tokens.RemoveAt(tokens.Count - 1);

            int periodIndex = ParsePeriod(info, tokens);
            // Only a type whose Day, Month and Year are all "0" may lack a period. For such a type
            // any period label ParsePeriod found is cleared; a periodic type with no readable
            // period is rejected.
            bool coKy = !(type.Day == "0" && type.Month == "0" && type.Year == "0");
            if (periodIndex < 0 && coKy) return null;
            if (!coKy) info.KyTinhThueShow = "";

            // Các phần phụ trước kỳ: lần xuất bản, tỉnh/CQT quản lý, tiểu mục, mã hồ sơ dự án ...
            int extraEnd = periodIndex < 0 ? tokens.Count : periodIndex;
            string menu = type.ID.Length > 2 ? type.ID.Substring(0, 2) : type.ID;
            for (int i = 0; i < extraEnd; i++)
            {
                string token = tokens[i];
                // Tests run in a fixed order: "L" plus digits, "TINH", "CQTQL", a tiểu mục code,
                // CTDC or LNDC, then the menu lists, then DonViTinhMa. "TINH01" sets maTinh to
                // "01" and "L3" sets LanXuatBan to "3". Empty tokens, such as those from "__", are
                // skipped.
                int tm = Array.IndexOf(TieuMucCodes, token);
                if (token.Length == 0) continue;
                if (Regex.IsMatch(token, @"^L\d+$")) info.LanXuatBan = token.Substring(1);
                else if (token.StartsWith("TINH")) info.maTinh = token.Substring(4);
                else if (token.StartsWith("CQTQL")) info.maCQTQuanLy = token.Substring(5);
                else if (tm >= 0) info.TieuMucHachToan = (tm + 1).ToString();
                else if (token == "CTDC" || token == "LNDC") info.dicVar["A2_CTDC"] = token == "CTDC" ? "true" : "false";
                else if ("~01~I5~D1~".IndexOf("~" + menu + "~") >= 0) info.TieuMucHachToan = token;
                else if ("~71~D4~".IndexOf("~" + menu + "~") >= 0) info.ThuHo = token;
                else if ("~02~D2~A4~99~H6~O1~O2~O3~O4~O5~".IndexOf("~" + menu + "~") >= 0) info.MaHSDuAnDT = token;
                else info.DonViTinhMa = token;
            }
            return info;
        }

        /// <summary>Đọc kỳ kê khai theo kiểu kỳ info.KieuKy; trả về vị trí phần kỳ đầu tiên trong tokens, -1 nếu không đọc được.</summary>
        private static int ParsePeriod(HTKKTraCuuInfo info, List<string> tokens)
        {
            // Scans tokens from the left and stops at the first one that parses for the kind. Its
            // index marks where the extra parts end. Each success sets TuNgay, DenNgay and
            // ListDateNumber.
            string kieuKy = info.KieuKy;
            for (int i = 0; i < tokens.Count; i++)
            {
                string t = tokens[i];
                DateTime from, to;
                Match m;
                // The greedy \d{1,2} backtracks, so "Q12024" gives period 1 and year 2024. For
                // "Q32024", months = 3 and the range runs from 01/07/2024 to 30/09/2024. For K,
                // months = 6 and only periods 1 and 2 are valid. An out-of-range number makes the
                // scan move to the next token.
                if ((kieuKy == "Q" || kieuKy == "K") && (m = Regex.Match(t, @"^[QK](\d{1,2})(\d{4})$")).Success)
                {
                    int ky = int.Parse(m.Groups[1].Value), nam = int.Parse(m.Groups[2].Value);
                    int months = kieuKy == "K" ? 6 : 3;
                    if (ky < 1 || ky > 12 / months) continue;
                    from = new DateTime(nam, (ky - 1) * months + 1, 1);
                    to = from.AddMonths(months).AddDays(-1);
                    info.Quy = ky.ToString();
                    info.Year = nam.ToString();
                    info.KyKeKhai = ky + "/" + nam;
                    info.KyTinhThueShow = (kieuKy == "K" ? "Kỳ " : "Quý ") + ky + "/" + nam;
                    ParseSubPeriod(info, tokens, i + 1, ref from, ref to);
                }
                else if (kieuKy == "Q" && IsDate(t, out from) && i + 1 < tokens.Count && IsDate(tokens[i + 1], out to))
                {
                    // Kỳ quý ghi theo từ ngày - đến ngày (menu 30)
                    info.Quy = ((from.Month - 1) / 3 + 1).ToString();
                    info.Year = from.Year.ToString();
                    info.KyKeKhai = info.Quy + "/" + info.Year;
                    info.KyTinhThueShow = "Quý " + info.KyKeKhai;
                    SetNgay(info, from, to);
                }
                else if (kieuKy.StartsWith("M") || kieuKy.StartsWith("KTN"))
                {
                    if (!IsMonth(t, out from)) continue;
                    to = from.AddMonths(1).AddDays(-1);
                    info.Thang = from.ToString("MM");
                    info.Year = from.Year.ToString();
                    info.KyKeKhai = from.ToString("MM/yyyy");
                    info.KyTinhThueShow = info.KyKeKhai;
                    DateTime toMonth;
                    if (i + 1 < tokens.Count && IsMonth(tokens[i + 1], out toMonth))
                    {
                        info.TuThang = from.ToString("MM/yyyy");
                        info.DenThang = toMonth.ToString("MM/yyyy");
                        info.KyTinhThueShow = info.TuThang + " - " + info.DenThang;
                        to = toMonth.AddMonths(1).AddDays(-1);
                    }
                }
                else if (kieuKy == "D")
                {
                    if (!IsDate(t, out from)) continue;
                    to = from;
                    info.Ngay = from.ToString("dd");
                    info.Thang = from.ToString("MM");
                    info.Year = from.Year.ToString();
                    info.KyKeKhai = from.ToString("dd/MM/yyyy");
                    info.KyTinhThueShow = info.KyKeKhai;
                }
                else if (kieuKy.StartsWith("D_") || kieuKy == "CD" || kieuKy == "DT")
                {
                    // Needs two consecutive ddMMyyyy tokens. KyKeKhai takes the start date.
                    if (!IsDate(t, out from) || i + 1 >= tokens.Count || !IsDate(tokens[i + 1], out to)) continue;
                    SetNgay(info, from, to);
                    info.Year = from.Year.ToString();
                    info.KyKeKhai = info.TuNgay;
                }
                else
                {
                    // Kỳ năm: yyyy [_ từ ngày _ đến ngày]
                    int nam;
                    // Any kind not handled above ends up here and needs exactly four digits of at
                    // least 1900.
                    if (t.Length != 4 || !int.TryParse(t, out nam) || nam < 1900) continue;
                    from = new DateTime(nam, 1, 1);
                    to = new DateTime(nam, 12, 31);
                    info.Year = t;
                    info.KyKeKhai = t;
                    info.KyTinhThueShow = t;
                    ParseSubPeriod(info, tokens, i + 1, ref from, ref to);
                }
                // This fills the dates only when no branch has set them. SetNgay keeps a period
                // label already set.
                if (string.IsNullOrEmpty(info.TuNgay)) SetNgay(info, from, to);
                // Both ends are stored as yyyyMMdd integers, for example [20240701, 20240930].
                info.ListDateNumber = new List<int> { int.Parse(from.ToString("yyyyMMdd")), int.Parse(to.ToString("yyyyMMdd")) };
                return i;
            }
            return -1;
        }

        // Phần sau kỳ: _&lt;từ tháng&gt;_&lt;đến tháng&gt; (MMyyyy) hoặc _&lt;từ ngày&gt;_&lt;đến ngày&gt; (ddMMyyyy).
        private static void ParseSubPeriod(HTKKTraCuuInfo info, List<string> tokens, int i, ref DateTime from, ref DateTime to)
        {
            // Needs two tokens starting at i. A pair of dates is tried before a pair of months. A
            // month range moves the end to the last day of the second month but leaves the period
            // label unchanged.
            if (i + 1 >= tokens.Count) return;
            DateTime a, b;
            if (IsDate(tokens[i], out a) && IsDate(tokens[i + 1], out b))
            {
                SetNgay(info, a, b);
                from = a;
                to = b;
            }
            else if (IsMonth(tokens[i], out a) && IsMonth(tokens[i + 1], out b))
            {
                info.TuThang = a.ToString("MM/yyyy");
                info.DenThang = b.ToString("MM/yyyy");
                from = a;
                to = b.AddMonths(1).AddDays(-1);
            }
        }

        private static void SetNgay(HTKKTraCuuInfo info, DateTime from, DateTime to)
        {
            info.TuNgay = from.ToString("dd/MM/yyyy");
            info.DenNgay = to.ToString("dd/MM/yyyy");
            // The period label is filled only when empty, so a label such as "Quý 3/2024" set
            // earlier is kept.
            if (string.IsNullOrEmpty(info.KyTinhThueShow)) info.KyTinhThueShow = info.TuNgay + " - " + info.DenNgay;
        }

        private static bool IsDate(string token, out DateTime date)
        {
            // The parse is exact and uses the invariant culture, so "31022024" or a token of the
            // wrong length is not a date.
            return DateTime.TryParseExact(token, "ddMMyyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out date);
        }

        private static bool IsMonth(string token, out DateTime date)
        {
            return DateTime.TryParseExact(token, "MMyyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out date);
        }

        // Phiên bản ứng dụng đã lưu file (thuộc tính Version của phần tử gốc Sections).
        private static string ReadVersionApp(string fullName)
        {
            // XmlReader stops at the root element instead of loading the whole file. DTDs are
            // ignored and no resolver is set, so nothing outside the file is fetched. A missing
            // file or attribute, or any error (which is logged), gives "".
            try
            {
                if (string.IsNullOrEmpty(fullName) || !File.Exists(fullName)) return "";
                using (FileStream fs = new FileStream(fullName, FileMode.Open, FileAccess.Read))
                using (XmlReader reader = XmlReader.Create(fs, new XmlReaderSettings { DtdProcessing = DtdProcessing.Ignore, XmlResolver = null }))
                {
                    reader.MoveToContent();
                    return reader.GetAttribute("Version") ?? "";
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
                return "";
            }
        }
    }
}
