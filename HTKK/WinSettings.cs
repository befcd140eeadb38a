using System.Collections.Generic;
using System.Xml;
using FarPoint.Win.Spread;
using System.Windows.Forms;
using System.Data;
using TAX.HTKK.Utilities.Entity;
using TAX.HTKK.Utilities.Core;

namespace HTKK
{
    /// <summary>
    /// Every member is static, so the process holds one copy that all forms read and write. A value
    /// set in one place stays until something reassigns or clears it.
    /// </summary>
    public class WinSettings
    {
        public static short OnLoad;
        /// <summary>
        /// Created once and shared. Tables added to it stay until removed or the DataSet is
        /// replaced.
        /// </summary>
        public static DataSet dsTasks = new DataSet();
        /// <summary>
        /// Null until assigned. Its static type is object, so callers must cast it.
        /// </summary>
        public static object InstanceClass;

        /// <summary>
        /// Empty until assigned, so a comparison made before then sees an empty string, not null.
        /// </summary>
        public static string NewVersionOnServer = string.Empty;
        /// <summary>
        /// Fixed literal. It changes only by editing this line or assigning at runtime.
        /// </summary>
        public static string CurentVersionOnClient = "4.0.0";

        /// <summary>
        /// Add throws on a duplicate key, and the indexer throws KeyNotFoundException on a missing
        /// key. Check with ContainsKey or TryGetValue when the key may be absent.
        /// </summary>
        public static Dictionary<string, int> DicSheet = new Dictionary<string, int>();

        /// <summary>
        /// Giá trị node đang chọn để tìm kiếm vị trí MenuID
        /// </summary>
        public static bool bTimKiem = false;

        /// <summary>
        /// Starts empty rather than null, so string members can be called before the first
        /// assignment.
        /// </summary>
        public static string MenuID = string.Empty;

        /// <summary>
        /// Starts empty rather than null, like MenuID.
        /// </summary>
        public static string KieuKy = string.Empty;

        /// <summary>
        /// Null until assigned, so reads need a null check.
        /// </summary>
        public static XmlNode xmlMenuNode;
        /// <summary>
        /// Null until a form instance is assigned here.
        /// </summary>
        public static frmHTKKSystems myHTKKSystems;
        /// <summary>
        /// Null until a form instance is assigned here.
        /// </summary>
        public static frmWinToKhai myWinToKhai;
        public static string VersionApp = "";
        public static string ExportingData = "";

        /// <summary>
        /// Biến check cảnh báo đỏ
        /// 0 : chưa cảnh báo đỏ.
        /// 1: đã cảnh báo tồn tại màu đỏ.
        /// </summary>
        public static bool bCanhBaoDo = false;

        /// <summary>
        /// Biến check cảnh báo vàng
        /// 0 : chưa cảnh báo vàng.
        /// 1: đã cảnh báo tồn tại màu vàng.
        /// </summary>
        public static bool bCanhBaoVang = false;

        /// <summary>
        /// Defaults to false and stays true once set, until code resets it.
        /// </summary>
        public static bool isReadDataXML = false;

        /// <summary>
        /// Created when the type is first used, so it is never null unless reassigned. Mutating its
        /// members changes what every other reader sees.
        /// </summary>
        public static HTKKCMCSheetInfo KHBS_LanTruoc = new HTKKCMCSheetInfo();

        /// <summary>
        /// Kept apart from ToKhaiInfo, so assigning one does not touch the other.
        /// </summary>
        public static HTKKCMCToKhaiInfo ToKhaiInfo_BoSungLanTruoc = new HTKKCMCToKhaiInfo();

        /// <summary>
        /// Starts as an empty list, not null, so it can be enumerated or counted before anything is
        /// added.
        /// </summary>
        public static List<HTKKCMCKHBS> KHBS = new List<HTKKCMCKHBS>();

        /// <summary>
        /// Created once at type initialisation and shared by every reader. Reassigning it swaps the
        /// object for all readers at once.
        /// </summary>
        public static HTKKCMCToKhaiInfo ToKhaiInfo = new HTKKCMCToKhaiInfo();

        /// <summary>
        /// The field has the same name as its type. Inside this class, a member access on that name
        /// resolves to the field or the type depending on context.
        /// </summary>
        public static HTKKHeaderInfo HTKKHeaderInfo = new HTKKHeaderInfo();

        public static HTKKPeriodInfo TTPeriodInfo = new HTKKPeriodInfo();

        public static HTKKCMCTTinChungInfo TTinChung = new HTKKCMCTTinChungInfo();

        // Lưu thông tin cấu hình in sheet
        public static PrintInfo PrintInfo = new PrintInfo();

        /// <summary>
        /// Dictionary chứa 1 tổ hợp sheetinfo của Process và Arguments của process.
        /// </summary>
        public static Dictionary<HTKKSheetInfo, DictProcessInfo> DictRunWorkerAsync = new Dictionary<HTKKSheetInfo, DictProcessInfo>();

        /// <summary>
        /// Dictionary chứa sheet lưu Task Async chưa thực hiện
        /// Key: sheetIndex
        /// Value : proName
        /// </summary>
        public static Dictionary<int, string> DictSaveRunWorkerAsync = new Dictionary<int, string>();

        /// <summary>
        /// SortedDictionary lưu kết quả đọc XML sort.
        /// </summary>
        public static SortedDictionary<int, string> DictSortData = new SortedDictionary<int, string>();

        /// <summary>
        /// Document lưu file XML tờ khai.
        /// </summary>
        public static XmlDataDocument xmlDocMenu = new XmlDataDocument();

        /// <summary>
        /// File XML lưu message lỗi.
        /// </summary>
        public static XmlDocument XmlMessage = new XmlDocument();

        /// <summary>
        /// File XML Cấu hình config.
        /// </summary>
        public static XmlNodeList XmlNodeConfigCell = null;

        /// <summary>
        /// Lưu giá trị chỉ số của Tree menu (Sheet đang chọn).
        /// </summary>
        public static int treeIndex = -1;

        #region Valiate tờ khai

        /// <summary>
        /// Dictionary lưu trữ message trả về có đúng hay sai sau khi valiate dữ liệu trên tờ khai.
        /// </summary>
        public static Dictionary<int, Dictionary<string, List<DictInfo>>> WinListMessageErorr = new Dictionary<int, Dictionary<string, List<DictInfo>>>();

        /// <summary>
        /// Dict check loại valiate.
        /// </summary>
        public static Dictionary<string, string> DictTypeValidate = new Dictionary<string, string>()
        {
            {"T001",        "ValidateInt"},
            {"T002",        "ValidateNumberBetween"},
            {"T003",        "ValidateFormula"},
            {"T004",        "ValidateDouble"},
            {"T005",        "ValidateStringChecklength"},
            {"T006",        "ValidateEmail"},
            {"T007",        "ValidateMaSoThue"},
            {"T008",        "ValidateCMTND"},
            {"T009",        "ValidateBangNhau"},
            {"T010",        "ValidateLonHon"},
            {"T011",        "ValidateNhoHon"},
            {"T012",        "ValidateDuplicate"},
        };
        #endregion

        /// <summary>
        /// Dictionary chứa danh sách các cell thông tin chung.
        /// Key: Name UCLabelEdit
        /// Value: B20
        /// </summary>
        public static Dictionary<string, string> DictTTinChung = new Dictionary<string, string>()
        {
            {"maDVu",               "22_20"}, // B20
            {"tenDVu",              "22_21"}, // B21
            {"pbanDVu",             "22_22"}, // B22
            {"ttinNhaCCapDVu",      "22_23"}, // B23
            {"maTKhai",             "22_24"}, // B24
            {"tenTKhai",            "22_25"}, // B25
            {"moTaBMau",            "22_26"}, // B26
            {"pbanTKhaiXML",        "22_27"}, // B27
            {"loaiTKhai",           "22_28"}, // B28
            {"soLan",               "22_29"}, // B29
            {"kieuKy",              "22_30"}, // B30
            {"kyKKhai",             "22_31"}, // B31
            {"kyKKhaiTuNgay",       "22_32"}, // B32
            {"kyKKhaiDenNgay",      "22_33"}, // B33
            {"kyKKhaiTuThang",      "22_34"}, // B34
            {"kyKKhaiDenThang",     "22_35"}, // B35
            {"maCQTNoiNop",         "22_36"}, // B36
            {"tenCQTNoiNop",        "22_37"}, // B37
            {"ngayLapTKhai",        "22_38"}, // B38
            {"nguoiKy",             "22_41"}, // B41
            {"ngayKy",              "22_42"}, // B42
            {"nganhNgheKD",         "22_43"}, // B43
           
            // NNT
            {"mst",                 "3_2"},
            {"tenNNT",              "3_3"},
            {"dchiNNT",             "3_4"},
            {"phuongXa",            ""},
            {"maHuyenNNT",          ""},
            {"tenHuyenNNT",         "3_5"},
            {"maTinhNNT",           ""},
            {"tenTinhNNT",          "3_6"},
            {"dthoaiNNT",           "3_7"},
            {"faxNNT",              "3_8"},
            {"emailNNT",            "3_9"},

            {"SoTKNganHang",        "22_2"}, // B2
            {"TenDonViChuQuan",     "22_3"}, // B3
            {"MaSoThueDonViChuQuan","22_4"}, // B4

            //Đại lí thuế
            {"mstDLyThue",          "22_5"}, // B5
            {"tenDLyThue",          "22_6"}, // B6
            {"dchiDLyThue",         "22_7"}, // B7
            {"maHuyenDLyThue",      ""},
            {"tenHuyenDLyThue",     "22_8"}, // B8
            {"maTinhDLyThue",       ""},
            {"tenTinhDLyThue",      "22_9"}, // B9
            {"dthoaiDLyThue",       "22_10"}, // B10
            {"faxDLyThue",          "22_11"}, // B11
            {"emailDLyThue",        "22_12"}, // B12
            {"soHDongDLyThue",      "22_13"}, // B13
            {"ngayKyHDDLyThue",     "22_14"}, // B14
            {"tenNVienDLyThue",     "22_15"}, // B15
            {"cchiHNghe",           "22_16"}, // B16

            // Bổ sung
            {"maCQTCapCuc",         "22_44"}, // B44
            {"tenCQTCapCuc",        "22_45"}, // B45


            // Không bảng sửa thông tin chung
            {"thang",               "22_46"}, // B46
            {"quy",                 "22_47"}, // B47
            {"nam",                 "22_48"}, // B48
            {"maDonViTinh",         "22_49"}, // B49
            {"tenDonViTinh",        "22_50"},  // B50

            {"ngay",                "22_51"}, // B51
            {"ngayLapTKhaiBS",      "22_52"}, // B52
        };

        /// <summary>
        /// Dictionary đối chiếu Mask với Tên Controls tương ứng
        /// Hỗ trợ người dùng nâng cấp công thức thuật toán cho các biến.
        /// </summary>
        public static Dictionary<string, string> DictMapCotrols = new Dictionary<string, string>()
        {
            {"M",           "UcThang"},
            {"D",           "UcNgay"},
            {"Q",           "UcQuy"},
            {"Y",           "UcNam"},
            {"K",           "UcKy"},
            
            {"D_Y",         "UcNgay"},
            {"D_D",         "UcNgay"},

            {"M_Y",         "UcThang"},

            {"KTN",         "UcThang"},
            {"CD",          "UcNgayCD"},
            {"DT",          "UcNgayCD"},

            {"KTN_Y",       "UcNam"},
            {"CD_Y",        "UcNam"},
            {"DT_Y",        "UcNam"},
        };

        /// <summary>
        /// Defaults to false and stays set until cleared, because the field is static.
        /// </summary>
        public static bool isActionPrint = false;

        /// <summary>
        /// Defaults to false and stays set until cleared, for the same reason.
        /// </summary>
        public static bool chuyenMSTKhac = false;
   }
}
