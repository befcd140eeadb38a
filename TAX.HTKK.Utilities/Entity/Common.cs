using System.Text;

namespace TAX.HTKK.Utilities.Entity
{
    /// <summary>Sinh mã phụ lục và mã duy nhất cho bảng/dòng của phụ lục kê khai lập sẵn.</summary>
    public class Common
    {
        /// <summary>Mã phụ lục gọn: phần trước khoảng trắng đầu tiên, chỉ giữ chữ và số, viết hoa ("TK01 Q" → "TK01").</summary>
        public static string parseMaPhuLuc(string maPhuLuc)
        {
            if (string.IsNullOrEmpty(maPhuLuc)) return "";
            string first = maPhuLuc.Trim().Split(' ')[0];
            StringBuilder sb = new StringBuilder();
            foreach (char c in first)
                if (char.IsLetterOrDigit(c)) sb.Append(char.ToUpperInvariant(c));
            return sb.ToString();
        }

        /// <summary>Mã duy nhất của bảng: &lt;mã phụ lục&gt;_&lt;cấp&gt;_&lt;id&gt; (giữ nguyên nếu id đã mang tiền tố này).</summary>
        public static string returnUniqueCode(string maPL, string level, string id)
        {
            string prefix = maPL + "_" + level + "_";
            if (string.IsNullOrEmpty(id)) return prefix.TrimEnd('_');
            return id.StartsWith(prefix) ? id : prefix + id;
        }

        /// <summary>Mã duy nhất của một dòng chi tiết: &lt;mã phụ lục&gt;_&lt;id dòng&gt; (giữ nguyên nếu đã có tiền tố).</summary>
        public static string returnUniqueCodeDetail(string id, string maPhuLuc)
        {
            string prefix = parseMaPhuLuc(maPhuLuc) + "_";
            if (string.IsNullOrEmpty(id)) return id;
            return id.StartsWith(prefix) ? id : prefix + id;
        }
    }
}
