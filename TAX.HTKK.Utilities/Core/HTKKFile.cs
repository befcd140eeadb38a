using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using FarPoint.Win.Spread;

namespace TAX.HTKK.Utilities.Core
{
    /// <summary>
    /// Các hàm dùng chung về tệp: nhật ký, đọc tệp, thông báo (Message.xml), tên cột Excel,
    /// đánh dấu ô lỗi trên bảng tính, thư mục dữ liệu.
    /// </summary>
    public static class HTKKFile
    {
        // Tệp thông báo nằm cạnh exe: <Message><Infor ID="0359" Msg="..."/></Message>
        public const string MESSAGE_FILE = "Message.xml";
        // Cấu hình cột cần xử lý lại định dạng/kiểm tra khi xóa dòng (getCellFormat), nằm cạnh exe
        public const string CELL_FORMAT_FILE = "CellFormat.xml";
        // Nhật ký lỗi kiểm tra dữ liệu lớn (ghi bởi bước Kiểm tra, đọc bởi readLogErrorBigData), trong HTKKConfig.LOG
        public const string LOG_ERROR_BIGDATA = "log_error_bigdata.txt";

        private static readonly object _lockLog = new object();
        private static XmlDocument _xmlMessage;
        private static readonly Random _random = new Random();
        // Màu nền của ô trước khi bị đánh dấu lỗi/cảnh báo, để trả lại khi bỏ đánh dấu
        private static readonly ConditionalWeakTable<SheetView, Dictionary<long, Color>> _backColors = new ConditionalWeakTable<SheetView, Dictionary<long, Color>>();

        #region Nhật ký
        public static void Log(string methodName, Exception ex)
        {
            if (ex == null)
            {
                Log(methodName);
                return;
            }
            WriteLog("log_", "[" + methodName + "] " + ex.Message + Environment.NewLine + ex.StackTrace);
        }

        public static void Log(string message)
        {
            WriteLog("log_", message);
        }

        public static void LogRun(string name, string message)
        {
            WriteLog("logrun_", "[" + name + "] " + message);
        }

        private static void WriteLog(string prefix, string text)
        {
            try
            {
                lock (_lockLog)
                {
                    if (!Directory.Exists(HTKKConfig.LOG)) Directory.CreateDirectory(HTKKConfig.LOG);
                    string file = Path.Combine(HTKKConfig.LOG, prefix + DateTime.Now.ToString("yyyyMMdd") + ".txt");
                    File.AppendAllText(file, DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss") + " " + text + Environment.NewLine, Encoding.UTF8);
                }
            }
            catch
            {
                // Không ghi được nhật ký thì bỏ qua, không làm dừng chương trình
            }
        }

        /// <summary>
        /// Nội dung nhật ký lỗi kiểm tra dữ liệu lớn; rỗng nếu chưa có.
        /// </summary>
        public static string readLogErrorBigData()
        {
            try
            {
                string file = Path.Combine(HTKKConfig.LOG, LOG_ERROR_BIGDATA);
                if (!File.Exists(file)) return "";
                return File.ReadAllText(file, Encoding.UTF8);
            }
            catch (Exception ex)
            {
                Log(System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
                return "";
            }
        }
        /// <summary>
        /// Ghi đè nhật ký lỗi kiểm tra dữ liệu lớn; text rỗng thì xóa nhật ký.
        /// </summary>
        public static void writeLogErrorBigData(string text)
        {
            try
            {
                string file = Path.Combine(HTKKConfig.LOG, LOG_ERROR_BIGDATA);
                if (string.IsNullOrEmpty(text))
                {
                    if (File.Exists(file)) File.Delete(file);
                    return;
                }
                if (!Directory.Exists(HTKKConfig.LOG)) Directory.CreateDirectory(HTKKConfig.LOG);
                File.WriteAllText(file, text, Encoding.UTF8);
            }
            catch (Exception ex)
            {
                Log(System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
            }
        }
        #endregion

        #region Tệp và thư mục
        /// <summary>
        /// Đường dẫn kiểu Windows ("..\\DataFiles\\mst") đổi dấu phân cách cho hệ điều hành đang chạy.
        /// </summary>
        private static string FixPath(string path)
        {
            if (string.IsNullOrEmpty(path) || Path.DirectorySeparatorChar == '\\') return path;
            return path.Replace('\\', Path.DirectorySeparatorChar);
        }

        /// <summary>
        /// Đọc toàn bộ nội dung tệp (thường là XML) theo đường dẫn tương đối với thư mục chạy.
        /// </summary>
        public static string LoadFile(string path)
        {
            try
            {
                return File.ReadAllText(FixPath(path));
            }
            catch (Exception ex)
            {
                Log(System.Reflection.MethodBase.GetCurrentMethod().Name + " " + path, ex);
                return "";
            }
        }

        /// <summary>
        /// Giá trị thuộc tính Value của nút tìm theo xpath trong tệp dữ liệu tờ khai.
        /// </summary>
        public static string GetValueByAttributes(string xmlFile, string xpath)
        {
            try
            {
                xmlFile = FixPath(xmlFile);
                if (!File.Exists(xmlFile)) return "";
                XmlDocument doc = new XmlDocument();
                doc.LoadXml(LoadFile(xmlFile));
                XmlNode node = doc.SelectSingleNode(xpath);
                if (node == null || node.Attributes == null || node.Attributes["Value"] == null) return "";
                return node.Attributes["Value"].Value;
            }
            catch (Exception ex)
            {
                Log(System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
                return "";
            }
        }

        public static bool IsFileLocked(FileInfo file)
        {
            if (file == null || !file.Exists) return false;
            try
            {
                using (file.Open(FileMode.Open, FileAccess.ReadWrite, FileShare.None)) { }
                return false;
            }
            catch (IOException)
            {
                return true;
            }
            catch (UnauthorizedAccessException)
            {
                return true;
            }
        }

        public static void Delete_Folder(string path)
        {
            path = FixPath(path);
            try
            {
                if (Directory.Exists(path)) Directory.Delete(path, true);
            }
            catch (Exception ex)
            {
                Log(System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        public static void Create_Folder(string path)
        {
            path = FixPath(path);
            try
            {
                if (!Directory.Exists(path)) Directory.CreateDirectory(path);
            }
            catch (Exception ex)
            {
                Log(System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        public static void DeleteFile(string path)
        {
            path = FixPath(path);
            try
            {
                if (File.Exists(path)) File.Delete(path);
            }
            catch (Exception ex)
            {
                Log(System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>
        /// Ghi thêm một dòng vào tệp folder\fileName (tạo thư mục, tệp nếu chưa có).
        /// </summary>
        public static void saveFile(string folder, string fileName, string text)
        {
            folder = FixPath(folder);
            try
            {
                if (!Directory.Exists(folder)) Directory.CreateDirectory(folder);
                File.AppendAllText(Path.Combine(folder, fileName), text + Environment.NewLine, Encoding.UTF8);
            }
            catch (Exception ex)
            {
                Log(System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        public static bool IsEmptyFolder(string path)
        {
            path = FixPath(path);
            try
            {
                return !Directory.Exists(path) || !Directory.EnumerateFileSystemEntries(path).Any();
            }
            catch (Exception ex)
            {
                Log(System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
                return false;
            }
        }

        /// <summary>
        /// Danh sách tệp tờ khai (*.xml) trong thư mục: FileName, FullName, LastWriteTime, Length.
        /// </summary>
        public static DataTable GetDataTableFilesInDirectory(string path)
        {
            path = FixPath(path);
            DataTable table = new DataTable("Files");
            table.Columns.Add("FileName", typeof(string));
            table.Columns.Add("FullName", typeof(string));
            table.Columns.Add("LastWriteTime", typeof(DateTime));
            table.Columns.Add("Length", typeof(long));
            try
            {
                if (!Directory.Exists(path)) return table;
                foreach (FileInfo fi in new DirectoryInfo(path).GetFiles("*.xml").OrderBy(f => f.Name))
                {
                    table.Rows.Add(fi.Name, fi.FullName, fi.LastWriteTime, fi.Length);
                }
            }
            catch (Exception ex)
            {
                Log(System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
            }
            return table;
        }

        /// <summary>
        /// Đăng ký thư viện COM nằm trong thư mục chương trình (regsvr32).
        /// </summary>
        public static void RegisterDll(string fileName)
        {
            try
            {
                string path = Path.Combine(Application.StartupPath, fileName);
                ProcessStartInfo info = new ProcessStartInfo("regsvr32", "/s \"" + path + "\"");
                info.UseShellExecute = false;
                info.CreateNoWindow = true;
                using (Process p = Process.Start(info))
                {
                    p.WaitForExit();
                }
            }
            catch (Exception ex)
            {
                Log(System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>
        /// Mở tài liệu (xls, doc, chm) bằng chương trình hệ thống gắn với loại tệp, như Process.Start(tệp) trên Windows.
        /// Trên Linux Mono không mở được tài liệu bằng Process.Start (tìm thấy xdg-open rồi báo "Access denied"), nên
        /// tệp được giao cho xdg-open, với đường dẫn kiểu Windows đổi sang "/". Lỗi được ném cho nơi gọi như Process.Start.
        /// </summary>
        public static void OpenFile(string fileName)
        {
            if (Path.DirectorySeparatorChar == '\\')
            {
                Process.Start(fileName);
                return;
            }
            ProcessStartInfo info = new ProcessStartInfo("xdg-open", "\"" + Path.GetFullPath(fileName.Replace('\\', '/')) + "\"");
            info.UseShellExecute = false;
            using (Process.Start(info)) { }
        }
        #endregion

        #region Thông báo
        /// <summary>
        /// Nội dung thông báo theo mã trong Message.xml; rỗng nếu không có.
        /// </summary>
        public static string GetMessage(string id)
        {
            try
            {
                if (_xmlMessage == null)
                {
                    XmlDocument doc = new XmlDocument();
                    doc.LoadXml(LoadFile(MESSAGE_FILE));
                    _xmlMessage = doc;
                }
                XmlNode node = _xmlMessage.SelectSingleNode("/Message/Infor[@ID='" + id + "']");
                if (node == null || node.Attributes["Msg"] == null) return "";
                return node.Attributes["Msg"].Value;
            }
            catch (Exception ex)
            {
                Log(System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
                return "";
            }
        }
        #endregion

        #region Chuỗi, cột, từ điển
        /// <summary>"A" = 1, "Z" = 26, "AA" = 27.</summary>
        public static int ColumnLettersToIndex(string letters)
        {
            if (string.IsNullOrEmpty(letters)) return 0;
            int index = 0;
            foreach (char ch in letters.Trim().ToUpperInvariant())
            {
                if (ch < 'A' || ch > 'Z') return 0;
                index = index * 26 + (ch - 'A' + 1);
            }
            return index;
        }

        /// <summary>1 = "A", 27 = "AA".</summary>
        public static string ColumnIndexToLetters(int index)
        {
            string letters = "";
            while (index > 0)
            {
                int mod = (index - 1) % 26;
                letters = (char)('A' + mod) + letters;
                index = (index - 1) / 26;
            }
            return letters;
        }

        public static void AddOrUpdateDicStr(Dictionary<string, string> dic, string key, string value)
        {
            if (dic == null || key == null) return;
            dic[key] = value;
        }

        public static void AddOrUpdate(Dictionary<object, object> dic, object key, object value)
        {
            if (dic == null || key == null) return;
            dic[key] = value;
        }

        /// <summary>Chuỗi gồm n lần str (dùng tạo phần thập phân của định dạng số).</summary>
        public static string GetStrByLengh(string str, int length)
        {
            if (length <= 0 || string.IsNullOrEmpty(str)) return "";
            return string.Concat(Enumerable.Repeat(str, length));
        }

        /// <summary>Mã phiên ngẫu nhiên gồm length ký tự chữ hoa và số (đưa vào mã vạch).</summary>
        public static string GetSession(int length)
        {
            const string chars = "ABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789";
            StringBuilder sb = new StringBuilder();
            lock (_random)
            {
                for (int i = 0; i < length; i++) sb.Append(chars[_random.Next(chars.Length)]);
            }
            return sb.ToString();
        }

        /// <summary>
        /// Danh sách cột (dạng "~C~D~") cần xử lý khi xóa dòng của bảng tableIndex, sheet sheetIndex, tờ khai menuID.
        /// type 2: chỉ trả lại màu nền; type 3: giữ lại kiểm tra. Đọc từ CellFormat.xml:
        /// Root/Menu[@ID]/Sheet[@Index]/Table[@Index]/Format[@Type]/@Value. Không có cấu hình: null.
        /// </summary>
        public static string getCellFormat(string menuID, int sheetIndex, int tableIndex, int type)
        {
            try
            {
                if (!File.Exists(CELL_FORMAT_FILE)) return null;
                XmlDocument doc = new XmlDocument();
                doc.LoadXml(LoadFile(CELL_FORMAT_FILE));
                XmlNode node = doc.SelectSingleNode("/Root/Menu[@ID='" + menuID + "']/Sheet[@Index='" + sheetIndex + "']/Table[@Index='" + tableIndex + "']/Format[@Type='" + type + "']");
                if (node == null || node.Attributes["Value"] == null) return null;
                return node.Attributes["Value"].Value;
            }
            catch (Exception ex)
            {
                Log(System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
                return null;
            }
        }
        #endregion

        #region Đánh dấu ô trên bảng tính (row, col tính từ 0)
        /// <summary>Đánh dấu ô lỗi: nền hồng, ghi chú là nội dung lỗi. noteStyle 0: hiện ghi chú khi trỏ chuột; khác 0: luôn hiện.</summary>
        public static void SetNodeBackGroundPink(SheetView sView, int row, int col, string note, int noteStyle)
        {
            SetNodeBackGround(sView, row, col, note, Color.Pink, noteStyle);
        }

        /// <summary>Đánh dấu ô cảnh báo: nền vàng, ghi chú là nội dung cảnh báo.</summary>
        public static void SetNodeBackGroundYellow(SheetView sView, int row, int col, string note)
        {
            SetNodeBackGround(sView, row, col, note, Color.Yellow, 0);
        }

        /// <summary>Bỏ đánh dấu: xóa ghi chú, trả lại màu nền cũ (trừ khi keepBackColor).</summary>
        public static void RemoveValidate(SheetView sView, int row, int col, bool keepBackColor = false)
        {
            try
            {
                if (sView == null || row < 0 || col < 0) return;
                Cell cell = sView.Cells[row, col];
                cell.ResetNote();
                if (!keepBackColor) RestoreBackColor(sView, row, col);
            }
            catch (Exception ex)
            {
                Log(System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>Chỉ trả lại màu nền cũ của ô, giữ ghi chú.</summary>
        public static void RemoveValidateBackGround(SheetView sView, int row, int col)
        {
            try
            {
                if (sView == null || row < 0 || col < 0) return;
                RestoreBackColor(sView, row, col);
            }
            catch (Exception ex)
            {
                Log(System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        private static void SetNodeBackGround(SheetView sView, int row, int col, string note, Color color, int noteStyle)
        {
            try
            {
                if (sView == null || row < 0 || col < 0) return;
                Cell cell = sView.Cells[row, col];
                Dictionary<long, Color> saved = _backColors.GetOrCreateValue(sView);
                long key = ((long)row << 20) + col;
                lock (saved)
                {
                    if (!saved.ContainsKey(key)) saved[key] = cell.BackColor;
                }
                cell.BackColor = color;
                cell.NoteStyle = noteStyle == 0 ? NoteStyle.CommentIndicator : NoteStyle.StickyNote;
                cell.Note = note;
            }
            catch (Exception ex)
            {
                Log(System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        private static void RestoreBackColor(SheetView sView, int row, int col)
        {
            Cell cell = sView.Cells[row, col];
            Dictionary<long, Color> saved;
            long key = ((long)row << 20) + col;
            if (_backColors.TryGetValue(sView, out saved))
            {
                lock (saved)
                {
                    Color old;
                    if (saved.TryGetValue(key, out old))
                    {
                        cell.BackColor = old;
                        saved.Remove(key);
                        return;
                    }
                }
            }
            if (cell.BackColor == Color.Pink || cell.BackColor == Color.Yellow) cell.ResetBackColor();
        }
        #endregion
    }
}
