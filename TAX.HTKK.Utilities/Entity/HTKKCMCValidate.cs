using System.Drawing;

namespace TAX.HTKK.Utilities.Entity
{
    /// <summary>
    /// Ràng buộc nhập liệu của một ô (thuộc tính MinValue, MaxValue, MaxLen, Bang, LonHon, MessageID, TypeValidate, Required
    /// của Cell trong file Sections). TypeValidate: mã luật T001..T012 (WinSettings.DictTypeValidate); Required: ô bắt buộc nhập.
    /// ColorDefault: màu nền gốc của ô, Color.Black = chưa ghi nhận.
    /// </summary>
    public class HTKKCMCValidate
    {
        public Color ColorDefault { get; set; } = Color.Black;
        public bool IsReset { get; set; }
        public string MinValue { get; set; } = "";
        public string MaxValue { get; set; } = "";
        public string MaxLen { get; set; } = "";
        public string Bang { get; set; } = "";
        public string LonHon { get; set; } = "";
        public string MessageID { get; set; } = "";
        public string TypeValidate { get; set; } = "";
        public bool Required { get; set; }

        public HTKKCMCValidate Clone()
        {
            return (HTKKCMCValidate)MemberwiseClone();
        }
    }
}
