/*
 * String constants that other code compares against declaration types, period kinds, menu IDs and
 * the tags that open each part of a list in an uploaded Excel file. They are const rather than
 * static readonly so that they can be used as case labels in switch statements. The compiler
 * copies const values into every calling assembly, so a changed value takes effect there only
 * after those assemblies are rebuilt.
 */
namespace TAX.HTKK.Utilities.Core
{
    /// <summary>
    /// Hằng số dùng trong so sánh (kể cả nhãn case): loại tờ khai, kiểu kỳ, mã menu tờ khai, thẻ dừng khi tải bảng kê.
    /// </summary>
    public static class HTKKConstant
    {
        // Loại tờ khai (HTKKPeriodInfo.LoaiToKhai): C chính thức, B bổ sung
        public const string CHINHTHUC_LC = "C";
        /// <summary>
        /// HTKKTraCuuBUS.ParseFileName marks a saved file "B" when its name starts with "bs", "T"
        /// when it starts with "tt" and "C" otherwise, and GetDataTable blanks the Lan column only
        /// for "C"; the "T" value has no constant in this class.
        /// </summary>
        public const string BOSUNG = "B";

        // Kiểu kỳ kê khai (Menu@KieuKy, HTKKPeriodInfo.KieuKy): 0 không theo kỳ, M tháng, Q quý, Y năm, D ngày/lần phát sinh
        public const string KY0 = "0";
        public const string MONTH_FREQUENCE = "M";
        public const string QUARTER_FREQUENCE = "Q";
        public const string YEAR_FREQUENCE = "Y";
        public const string DAUNAM_FREQUENCE = "D";

        // Mã menu tờ khai (Menu@ID)
        public const string MENU_ID_01 = "01";
        public const string MENU_ID_02 = "02";
        public const string MENU_ID_03 = "03";
        public const string MENU_ID_10 = "10";
        public const string MENU_ID_21 = "21";
        public const string MENU_ID_28 = "28";
        public const string MENU_ID_29 = "29";
        public const string MENU_ID_30 = "30";
        public const string MENU_ID_31 = "31";
        public const string MENU_ID_37 = "37";
        public const string MENU_ID_38 = "38";
        public const string MENU_ID_41 = "41";
        public const string MENU_ID_42 = "42";
        public const string MENU_ID_44 = "44";
        public const string MENU_ID_53 = "53";
        public const string MENU_ID_54 = "54";
        public const string MENU_ID_55 = "55";
        public const string MENU_ID_58 = "58";
        public const string MENU_ID_67 = "67";
        public const string MENU_ID_71 = "71";
        public const string MENU_ID_73 = "73";
        public const string MENU_ID_76 = "76";
        public const string MENU_ID_78 = "78";
        public const string MENU_ID_89 = "89";
        public const string MENU_ID_93 = "93";
        public const string MENU_ID_99 = "99";
        public const string MENU_ID_A1 = "A1";
        public const string MENU_ID_A2 = "A2";
        public const string MENU_ID_A3 = "A3";
        public const string MENU_ID_A4 = "A4";
        public const string MENU_ID_A5 = "A5";
        public const string MENU_ID_A6 = "A6";
        public const string MENU_ID_A7 = "A7";
        public const string MENU_ID_A8 = "A8";
        public const string MENU_ID_B3 = "B3";
        public const string MENU_ID_B4 = "B4";
        public const string MENU_ID_B8 = "B8";
        public const string MENU_ID_C1 = "C1";
        public const string MENU_ID_C2 = "C2";
        public const string MENU_ID_C3 = "C3";
        public const string MENU_ID_C4 = "C4";
        public const string MENU_ID_C5 = "C5";
        public const string MENU_ID_C6 = "C6";
        public const string MENU_ID_C7 = "C7";
        public const string MENU_ID_D1 = "D1";
        public const string MENU_ID_D2 = "D2";
        public const string MENU_ID_D4 = "D4";
        public const string MENU_ID_D5 = "D5";
        public const string MENU_ID_G3 = "G3";
        public const string MENU_ID_G4 = "G4";
        public const string MENU_ID_G5 = "G5";
        public const string MENU_ID_G6 = "G6";
        public const string MENU_ID_G7 = "G7";
        public const string MENU_ID_G9 = "G9";
        public const string MENU_ID_H1 = "H1";
        public const string MENU_ID_H2 = "H2";
        public const string MENU_ID_H3 = "H3";
        public const string MENU_ID_H4 = "H4";
        public const string MENU_ID_H5 = "H5";
        public const string MENU_ID_H6 = "H6";
        public const string MENU_ID_H8 = "H8";
        public const string MENU_ID_I1 = "I1";
        public const string MENU_ID_I2 = "I2";
        public const string MENU_ID_I3 = "I3";
        public const string MENU_ID_I5 = "I5";
        public const string MENU_ID_K1 = "K1";
        public const string MENU_ID_K6 = "K6";
        public const string MENU_ID_K8 = "K8";
        public const string MENU_ID_K9 = "K9";
        public const string MENU_ID_L9 = "L9";
        public const string MENU_ID_M1 = "M1";
        public const string MENU_ID_M7 = "M7";
        public const string MENU_ID_N1 = "N1";
        public const string MENU_ID_N5 = "N5";
        public const string MENU_ID_N7 = "N7";
        public const string MENU_ID_N8 = "N8";
        public const string MENU_ID_N9 = "N9";
        public const string MENU_ID_O1 = "O1";
        public const string MENU_ID_O2 = "O2";
        public const string MENU_ID_O3 = "O3";
        public const string MENU_ID_O4 = "O4";
        public const string MENU_ID_O5 = "O5";
        public const string MENU_ID_O6 = "O6";
        public const string MENU_ID_O7 = "O7";
        public const string MENU_ID_T5 = "T5";
        public const string MENU_ID_T6 = "T6";
        public const string MENU_ID_T8 = "T8";

        // Dòng mở đầu từng phần của bảng kê 2 tờ khai 03 trong tệp Excel tải vào (cột B)
        public const string STRING_TAG_03KK_BANKE2_TOTAL_BR1 = "BR1";
        public const string STRING_TAG_03KK_BANKE2_TOTAL_BR2 = "BR2";
        public const string STRING_TAG_03KK_BANKE2_TOTAL_BR3 = "BR3";
        public const string STRING_TAG_03KK_BANKE2_TOTAL_BR4 = "BR4";
        public const string STRING_TAG_03KK_BANKE2_TOTAL_BR5 = "BR5";
        public const string STRING_TAG_03KK_BANKE2_TOTAL_BR6 = "BR6";
        public const string STRING_TAG_03KK_BANKE2_TOTAL_BR7 = "BR7";
        public const string STRING_TAG_03KK_BANKE2_TOTAL_BR8 = "BR8";
    }
}
