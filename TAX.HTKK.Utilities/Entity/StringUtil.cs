using System;

namespace TAX.HTKK.Utilities.Entity
{
    /// <summary>Tiện ích chuỗi dùng chung (một thể hiện).</summary>
    public class StringUtil
    {
        private static readonly StringUtil instance = new StringUtil();

        public static StringUtil getInstance()
        {
            return instance;
        }

        /// <summary>Số nguyên của giá trị (chuỗi có thể có khoảng trắng); 0 nếu không chuyển được.</summary>
        public int ToInteger(object value)
        {
            if (value == null || value is DBNull) return 0;
            int result;
            return int.TryParse(value.ToString().Trim(), out result) ? result : 0;
        }

        /// <summary>Tách chuỗi theo chuỗi phân cách; chuỗi null cho mảng rỗng.</summary>
        public string[] split(string value, string separator)
        {
            if (value == null) return new string[0];
            return value.Split(new string[] { separator }, StringSplitOptions.None);
        }
    }
}
