/*
 * Lists the saved declaration data files in the current tax-code folder and lets the user narrow
 * them by tax group, form type, period range and release number, then open one or delete the
 * checked ones. The constructor builds the group and form-type lookups from the menu XML and
 * Map.xml, runs a fixed chain of in-place data-file version conversions (some read from
 * ConvertVersion.xml), and only then fills the two combo boxes. Choosing a form type swaps in a
 * period-entry control, fills a default range and calls LoadGridView. LoadGridView rebuilds
 * listDataFileResult, and the grid's STT column indexes back into it for opening. The lookups and
 * file table are static, so every instance of the form shares them.
 */
#region

using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Xml;
using TAX.HTKK.Business;
using TAX.HTKK.Utilities.Control;
using TAX.HTKK.Utilities.Core;
using TAX.HTKK.Utilities.Entity;

#endregion

#pragma warning disable 612
namespace HTKK
{
    /// <summary>
    /// Borderless form with no control box; it closes only through cmdExit_Click, which also clears
    /// WinSettings.myHTKKSystems.formName before closing.
    /// </summary>
    public class frmTraCuuToKhai : Form
    {
        /// <summary>
        /// Holds the menu node given to the latest constructor call; because it is static, each new
        /// instance overwrites the value seen by all instances.
        /// </summary>
        private static XmlNode _XmlNode;
        /// <summary>
        /// Tax-group lookup built from the /Root/Menu nodes. The text before the first '$' in a
        /// value is the caption shown in DropSacThue. The text from that '$' onward is searched for
        /// two-character form-type prefixes when filtering dictData.
        /// </summary>
        private static Dictionary<string, string> dicSacThue = new Dictionary<string, string>();
        /// <summary>
        /// Form types currently offered in DropLoaiToKhai and used by LoadGridView to pick files.
        /// It is either a new filtered dictionary or the very same object as dictDataFull, so it is
        /// replaced rather than modified in place.
        /// </summary>
        private static Dictionary<string, HTKKTraCuuInfo> dictData = new Dictionary<string, HTKKTraCuuInfo>();
        /// <summary>
        /// Complete set of form types loaded once from Map.xml; filtering always starts again from
        /// this set, so choosing a narrower group never loses form types for later choices.
        /// </summary>
        private static Dictionary<string, HTKKTraCuuInfo> dictDataFull = new Dictionary<string, HTKKTraCuuInfo>();
        /// <summary>
        /// Table of files found in DATAFILES\&lt;mst&gt;. It is re-read in the constructor, in
        /// LoadGridView and after each tax-group change, so files added or deleted on disk show up
        /// on the next search.
        /// </summary>
        private static DataTable ListDataTableFile = new DataTable();
        /// <summary>
        /// Set by a click in the grid's check column and cleared by chkAll_CheckedChanged and at
        /// the end of chkAll_Click; while it is set, chkAll_Click does nothing, so the header box
        /// can follow the rows without overwriting them.
        /// </summary>
        private bool isEventContent = false;
        /// <summary>
        /// When true, LoadDropLoaiToKhai puts the "-1" entry for all form types at the head of the
        /// list. It starts true, turns false once the constructor has loaded the list, and turns
        /// true again whenever DropSacThue goes back to a key that is not in dicSacThue.
        /// </summary>
        private bool isFisrtLoad = true;
        /// <summary>
        /// Rows bound to the grid, in display order; item n carries STT n, so btnOpen_Click finds
        /// the chosen item at STT minus one.
        /// </summary>
        private List<HTKKTraCuuInfo> listDataFileResult;

        /// <summary>
        /// Period-kind code of the chosen form type (M, Q, K, D, D_D, D_Y or another value);
        /// btnTraCuu_Click switches on it to pick the date-range validation.
        /// </summary>
        private string loaiKyKeKhai = "";
        /// <summary>
        /// When it holds text, LoadDropLoaiToKhai appends an extra entry with that caption and
        /// value "-2".
        /// </summary>
        private string strDropTK = "";

        private GroupBox groupBox1;
        private GroupBox groupBox2;
        private ComboBox DropLoaiToKhai;
        private GroupBox groupBox3;
        private Button btnDelete;
        private Button cmdExit;
        private Button btnOpen;
        private Button btnTraCuu;
        private DataGridView grv_listTable;
        private Panel panelLoadControls;
        private CheckBox chkAll;
        private Label label2;
        private ComboBox DropSacThue;
        private Label label1;
        private Panel panel1;
        private Label label3;
        private Panel panel2;
        private Label label4;
        private Label label5;
        private DataGridViewTextBoxColumn Column8;
        private DataGridViewCheckBoxColumn Column5;
        private DataGridViewTextBoxColumn Column7;
        private DataGridViewTextBoxColumn Column6;
        private DataGridViewTextBoxColumn VersionAPP;
        private DataGridViewTextBoxColumn VersionXML;
        private DataGridViewTextBoxColumn Column2;
        private DataGridViewTextBoxColumn LoaiTK;
        private DataGridViewTextBoxColumn Column1;
        private DataGridViewTextBoxColumn lanBS;
        private DataGridViewTextBoxColumn Column3;
        private DataGridViewTextBoxColumn Column4;
        private DataGridViewTextBoxColumn DataFile;
        /// <summary>
        /// Designer container released in Dispose.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// The order of steps matters. Both lookups are built first. The conversions then run, each
        /// chained block starting from a version an earlier block produces. Only after that is the
        /// file table read, so the grid sees files already converted. Every conversion and fix runs
        /// each time the form is constructed.
        /// </summary>
        public frmTraCuuToKhai(XmlNode xmlNode)
        {
            InitializeComponent();
            _XmlNode = xmlNode;
            // Every /Root/Menu node goes to GetDicSacThue to build the tax-group captions and
            // their form-type lists.
            var nodes = WinSettings.xmlDocMenu.SelectNodes("/Root/Menu");
            dicSacThue = HTKKFactory.GetInstanceHTKKTraCuu().GetDicSacThue(nodes);
            // dictDataFull is the same object as dictData here; the two only diverge when
            // DropSacThue_SelectedIndexChanged assigns a fresh filtered dictionary to dictData.
            dictData = HTKKFactory.GetInstanceHTKKTraCuu().GetDictDataByMapFileXml("Map.xml");
            dictDataFull = dictData;
            // Fixed one-off repairs to stored data files, each identified by data-file name and
            // version string; they run before the table-driven conversions below.
            WinFnProcess.Createa_PL_KHBS();
            WinFnProcess.FixDatafileConfig_03_3C_TNDN_TT80();
            WinFnProcess.FixFileNameKHBS_01_GTGT_TT80();
            WinFnProcess.FixFileNameKHBS_02_TTDB_TT80();
            WinFnProcess.FixFileNameThangToiNgay("02_PBVMT_TT80", "251");
            WinFnProcess.FixFileNameThangToiNgay("02_PH_TT80", "251");
            WinFnProcess.FixFileNameThangToiNgay("02_TAIN_TT80", "251");
            WinFnProcess.FixFileNameThangToiNgay("02_1_TAIN_TT80", "251");
            WinFnProcess.FixFileNameNamToiNgay("04_TNDN_TT80", "251");
            WinFnProcess.FixFileNameNamToiNgay("04_2_MGT_TNDN_TT80", "251");
            WinFnProcess.RemoveCellById("04_TNDN_TT80", "251", "AI_21,AJ_21,S_27,CR_27");
            WinFnProcess.FixFileDauKhiLoaiTien();
            WinFnProcess.FixPathStatic("02_GTGT", "241", "HSoThueDTu/HSoKhaiThue/CTieuTKhaiChinh/TTDuAnDauTu/diaChiThucHienDuAn", "HSoThueDTu/HSoKhaiThue/CTieuTKhaiChinh/TTDuAnDauTu/soNha");
            WinFnProcess.ConvertCatalogue_BVMT_CF();
            // Optional rule file under INTERFACE_INI; when it is absent, the table-driven
            // conversions are skipped and the hard-coded blocks below still run.
            string convertCxml = HTKKConfig.INTERFACE_INI + "\\" + "ConvertVersion.xml";
            // One try covers the whole rule file, so a failure on any Item logs and abandons the
            // remaining Items but not the conversions that follow the catch.
            try
            {
                var document = new XmlDocument();
                if (File.Exists(convertCxml))
                {
                    document.Load(convertCxml);
                    // Each Item element describes one conversion of a named data file from an old
                    // XML version to a new one.
                    XmlNodeList childList = document.GetElementsByTagName("Item");
                    foreach (XmlNode child in childList)
                    {
                        // These four attributes are read without a null check; an Item missing any
                        // of them throws, which ends the loop through the catch below.
                        var DataFileName = child.Attributes["DataFileName"].Value;
                        var VersionXmlOld = child.Attributes["VersionXmlOld"].Value;
                        var VersionXmlNew = child.Attributes["VersionXmlNew"].Value;
                        var ConvertType = child.Attributes["ConvertType"].Value;
                        // The optional attributes fall back to: empty strings for the two
                        // supplementary versions, -1 for InsertSection and VersionApp, 0 for
                        // Restart, false for NoRemoveAfterBK and an empty Prefix. A non-numeric
                        // value in a numeric attribute makes Convert.ToInt32 throw and stops the
                        // loop.
                        string VersionXmlKHBSOld = child.Attributes["VersionXmlKHBSOld"] != null
                                                       ? child.Attributes["VersionXmlKHBSOld"].Value
                                                       : "";
                        string VersionXmlKHBSNew = child.Attributes["VersionXmlKHBSNew"] != null
                                                       ? child.Attributes["VersionXmlKHBSNew"].Value
                                                       : "";
                        int InsertSection = child.Attributes["InsertSection"] != null
                                                ? Convert.ToInt32(child.Attributes["InsertSection"].Value)
                                                : -1;
                        var Restart = child.Attributes["Restart"] != null
                                          ? Convert.ToInt32(child.Attributes["Restart"].Value)
                                          : 0;
                        var VersionApp = child.Attributes["VersionApp"] != null
                                             ? Convert.ToInt32(child.Attributes["VersionApp"].Value)
                                             : -1;
                        // Only the exact text "1" turns this flag on; any other value, or no
                        // attribute, leaves it false.
                        bool NoRemoveAfterBK = (child.Attributes["NoRemoveAfterBK"] != null &&
                                                child.Attributes["NoRemoveAfterBK"].Value == "1");
                        string Prefix = child.Attributes["Prefix"] != null ? child.Attributes["Prefix"].Value : "";

                        WinFnProcess.ConverDataVersionCommon(DataFileName, VersionXmlOld, VersionXmlNew, ConvertType, InsertSection,
                                           Restart, VersionXmlKHBSOld, VersionXmlKHBSNew, VersionApp, NoRemoveAfterBK, Prefix);
                    }
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodInfo.GetCurrentMethod().Name, ex);
            }

            // Renumbers stored rows through each file's "pathStt" entry; the first two data files
            // get offset 0 and the six after them get the shared offset held in offsetStt.
            WinFnProcess.FixStt("01_9_MGT_GTGT_TT80", "268", "pathStt", 0);
            WinFnProcess.FixStt("01_4_CNKD_TT40", "268", "pathStt", 0);
            int offsetStt = 518;
            WinFnProcess.FixStt("04_2_MGT_GTGT_TT80", "268", "pathStt", offsetStt);
            WinFnProcess.FixStt("01_4_TTS_TT40", "268", "pathStt", offsetStt);
            WinFnProcess.FixStt("01_8_MGT_GTGT_TT80", "268", "pathStt", offsetStt);
            WinFnProcess.FixStt("04_1_MGT_GTGT_TT80", "268", "pathStt", offsetStt);
            WinFnProcess.FixStt("01_3_CNKD_TT40", "268", "pathStt", offsetStt);
            WinFnProcess.FixStt("01_3_TTS_TT40", "268", "pathStt", offsetStt);


            /////////////TNDN
            string convert42 = "03_TNDN~03_1A_TNDN~03_1B_TNDN~03_1C_TNDN~03_2A_TNDN~03_2B_TNDN~03_3A_TNDN~03_3B_TNDN~03_3C_TNDN~03_4_TNDN~03_5_TNDN~03_6_TNDN~03_7_TNDN~03_8_TNDN~03_9_TD_TNDN~03_02_TNDN~03_01_ND20_TNDN~03_02_ND20_TNDN~03_03_ND20_TNDN~03_04_ND20_TNDN~KHBS_03_TNDN";
            // Each block hands a '~'-separated list of data-file names and a from/to version pair
            // to a WinFnProcess converter. The KHBS converter gets its own list, which here leaves
            // out KHBS_03_TNDN; that name is converted next from an earlier starting version.
            string versionFrom42 = "231";
            string versionTo42 = "239";
            WinFnProcess.ConverDataVersion(convert42, versionFrom42, versionTo42);

            string convert42_KHBS = "03_TNDN~03_1A_TNDN~03_1B_TNDN~03_1C_TNDN~03_2A_TNDN~03_2B_TNDN~03_3A_TNDN~03_3B_TNDN~03_3C_TNDN~03_4_TNDN~03_5_TNDN~03_6_TNDN~03_7_TNDN~03_8_TNDN~03_9_TD_TNDN~03_02_TNDN~03_01_ND20_TNDN~03_02_ND20_TNDN~03_03_ND20_TNDN~03_04_ND20_TNDN";
            string versionFrom42_KHBS = "231";
            string versionTo42_KHBS = "239";
            WinFnProcess.ConverDataVersionKHBS(convert42_KHBS, versionFrom42_KHBS, versionTo42_KHBS);

            string convert42_KHBS_m = "KHBS_03_TNDN";
            // KHBS_03_TNDN is brought to the same target as the list above, but starting from an
            // earlier source version than the rest of the group.
            string versionFrom42_KHBS_m = "228";
            string versionTo42_KHBS_m = "239";
            WinFnProcess.ConverDataVersionKHBS(convert42_KHBS_m, versionFrom42_KHBS_m, versionTo42_KHBS_m);

            ///////////////// Ho kinh doanh

            string convert01_LPVM_TT80 = "01_LPMB_TT80";
            // The from and to versions are the same value here, and this data file goes through
            // its own dedicated converter rather than the shared one.
            string versionFrom01_LPVM_TT80 = "272";
            string versionTo01_LPVM_TT80 = "272";
            WinFnProcess.ConverData01LPMB_TT80(convert01_LPVM_TT80, versionFrom01_LPVM_TT80, versionTo01_LPVM_TT80);


            string convert43 = "02_TNDN~KHBS_02_TNDN";
            // 02_TNDN and its supplementary file first reach version 239 here; the 239-to-250
            // block further down relies on this step having run first.
            string versionFrom43 = "207";
            string versionTo43 = "239";
            WinFnProcess.ConverDataVersion(convert43, versionFrom43, versionTo43);

            string convert43_1 = "02_TNDN";
            string versionFrom43_1 = "207";
            string versionTo43_1 = "239";
            WinFnProcess.ConverDataVersionKHBS(convert43_1, versionFrom43_1, versionTo43_1);

            string convert43_2 = "KHBS_02_TNDN";
            // The supplementary file KHBS_02_TNDN starts from a different source version than the
            // main file, so it gets its own KHBS call.
            string versionFrom43_2 = "214";
            string versionTo43_2 = "239";
            WinFnProcess.ConverDataVersionKHBS(convert43_2, versionFrom43_2, versionTo43_2);


            // chuyen doi bang : 02 TNDN , bang 02-1 và KHBS 02_TNDN
            string convert45_02 = "02_TNDN~02_1_MGT_TNDN~KHBS_02_TNDN";
            // Chained step: files moved to 239 above are now taken from 239 to 250, with
            // 02_1_MGT_TNDN included. Running this block earlier would leave the older files
            // behind at 239.
            string versionFrom45_02 = "239";
            string versionTo45_02 = "250";
            WinFnProcess.ConverDataVersion(convert45_02, versionFrom45_02, versionTo45_02);
            //Chuyen doi bang KHBS_02_TNDN
            string convert45_02_KHBS = "02_TNDN~02_1_MGT_TNDN~KHBS_02_TNDN";
            string versionFrom45_02_KHBS = "239";
            string versionTo45_02_KHBS = "250";
            WinFnProcess.ConverDataVersionKHBS(convert45_02_KHBS, versionFrom45_02_KHBS, versionTo45_02_KHBS);

            string convert44 = "04_TNDN~KHBS_04_TNDN";
            // 04_TNDN and its supplementary file reach 239 before the 239-to-250 block further
            // down, in the same chained pattern as 02_TNDN.
            string versionFrom44 = "208";
            string versionTo44 = "239";
            WinFnProcess.ConverDataVersion(convert44, versionFrom44, versionTo44);


            string convert44_1 = "04_TNDN~KHBS_04_TNDN";
            string versionFrom44_1 = "208";
            string versionTo44_1 = "239";
            WinFnProcess.ConverDataVersionKHBS(convert44_1, versionFrom44_1, versionTo44_1);

            // chuyen doi 04 TNDN sang 250, them bang 04_1_MGT
            string convert45_04 = "04_TNDN~04_1_MGT_TNDN~KHBS_04_TNDN";
            // Chained step for 04_TNDN from 239 to 250, with 04_1_MGT_TNDN included in the list.
            string versionFrom45_04 = "239";
            string versionTo45_04 = "250";
            WinFnProcess.ConverDataVersion(convert45_04, versionFrom45_04, versionTo45_04);

            //Chuyen doi bang KHBS_04_TNDN
            string convert45_04_KHBS = "04_TNDN~04_1_MGT_TNDN~KHBS_04_TNDN";
            string versionFrom45_04_KHBS = "239";
            string versionTo45_04_KHBS = "250";
            WinFnProcess.ConverDataVersionKHBS(convert45_04_KHBS, versionFrom45_04_KHBS, versionTo45_04_KHBS);


            /////////GTGT

            string convert34 = "01_5_GTGT~01_6_GTGT~01_7_GTGT~01_1_TD_GTGT~01_2_TD_GTGT";
            // The same list and versions go to both the main and the KHBS converter.
            string versionFrom34 = "212";
            string versionTo34 = "240";
            WinFnProcess.ConverDataVersion(convert34, versionFrom34, versionTo34);
            WinFnProcess.ConverDataVersionKHBS(convert34, versionFrom34, versionTo34);

            //chuyen doi Bang ke TT83 sang TT80
            string convert34_1 = "01_GTGT";
            // 01_GTGT goes through its own converter to 240; convertDL_MGT_ND92 later takes it
            // from 240 to 250, so that call must stay after this one.
            string versionFrom34_1 = "212";
            string versionTo34_1 = "240";
            WinFnProcess.ConverDataVersion01GTGT(convert34_1, versionFrom34_1, versionTo34_1);


            // chuyen doi KHBS 01_GTGT TT83 => TT80
            string convert34_2 = "KHBS_01_GTGT";
            // The supplementary 01_GTGT file uses a different source version than the main file.
            string versionFrom34_2 = "228";
            string versionTo34_2 = "240";
            WinFnProcess.ConverDataVersionKHBS(convert34_2, versionFrom34_2, versionTo34_2);


            // chuyen doi Bang ke TT83 sang TT80 
            string convert35_01 = "02_GTGT";
            // 02_GTGT has a dedicated converter; its supplementary file follows separately from an
            // older source version.
            string versionFrom35_01 = "212";
            string versionTo35_01 = "241";
            WinFnProcess.ConverDataVersion02GTGT(convert35_01, versionFrom35_01, versionTo35_01);

            // chuyen doi version KHBS_02 TT83 => TT80
            string convert35_02 = "KHBS_02_GTGT";
            string versionFrom35_02 = "204";
            string versionTo35_02 = "241";
            WinFnProcess.ConverDataVersionKHBS(convert35_02, versionFrom35_02, versionTo35_02);

            // chuyen doi Bang ke TT83 sang TT80 
            string convert37_04 = "04_GTGT";
            // 04_GTGT has a dedicated converter to 241; convertDL_MGT_ND92 later moves it from 241
            // to 250.
            string versionFrom37_04 = "212";
            string versionTo37_04 = "241";
            WinFnProcess.ConverDataVersion04GTGT(convert37_04, versionFrom37_04, versionTo37_04);

            // chuyen doi version KHBS_04 TT83 => TT80
            string convert37_04_02 = "KHBS_04_GTGT";
            string versionFrom37_04_02 = "204";
            string versionTo37_04_02 = "241";
            WinFnProcess.ConverDataVersionKHBS(convert37_04_02, versionFrom37_04_02, versionTo37_04_02);

            // chuyen doi  Meu C6-02/TS
            string convert36 = "01_DNHT";
            // Single data file with its own converter between the two versions given.
            string versionFrom36 = "222";
            string versionTo36 = "244";
            WinFnProcess.ConverDataVersion01DNHT(convert36, versionFrom36, versionTo36);

            //Bang ke quyet toan thue thu nhap ca nhan
            string convert38 = "05_QTT_TNCN~05_2_QTT_TNCN~05_3_QTT_TNCN";
            // The three listed files use the shared converters in both forms, while 05_1_QTT_TNCN
            // below uses a dedicated one with the same versions.
            string versionFrom38 = "216";
            string versionTo38 = "242";
            WinFnProcess.ConverDataVersion(convert38, versionFrom38, versionTo38);
            WinFnProcess.ConverDataVersionKHBS(convert38, versionFrom38, versionTo38);

            string convert38_05 = "05_1_QTT_TNCN";
            string versionFrom38_05 = "216";
            string versionTo38_05 = "242";
            WinFnProcess.ConverDataVersion05_1_QTT(convert38_05, versionFrom38_05, versionTo38_05);

            string convert39_01 = "200_01_CDKT_HN";
            // The 200-series files each use a dedicated converter, except for the last pair, which
            // uses the shared one.
            string versionFrom39_01 = "226";
            string versionTo39_01 = "243";
            WinFnProcess.ConverDataVersion200_HN_CDKT(convert39_01, versionFrom39_01, versionTo39_01);

            string convert39_02 = "200_02_SXKD_HN";
            string versionFrom39_02 = "226";
            string versionTo39_02 = "243";
            WinFnProcess.ConverDataVersion200_HN_HDSXKD(convert39_02, versionFrom39_02, versionTo39_02);

            string convert39_03 = "200_03_LCTTTT_HN~200_04_LCTTGT_HN";
            string versionFrom39_03 = "226";
            string versionTo39_03 = "243";
            WinFnProcess.ConverDataVersion(convert39_03, versionFrom39_03, versionTo39_03);

            ///// Chuyển đổi dữ liệu  TNDN giữa năm
            string convert04_02 = "03_TNDN~03_1A_TNDN~03_1B_TNDN~03_1C_TNDN~03_2A_TNDN~03_2B_TNDN~03_3A_TNDN~03_3B_TNDN~03_3C_TNDN~03_4_TNDN~03_5_TNDN~03_6_TNDN~03_7_TNDN~03_8_TNDN~03_9_TD_TNDN~03_02_TNDN~03_01_ND20_TNDN~03_02_ND20_TNDN~03_03_ND20_TNDN~03_04_ND20_TNDN~03_01_ND132_TNDN~03_02_ND132_TNDN~03_03_ND132_TNDN~03_04_ND132_TNDN~03_1_MGT_TNDN~KHBS_03_TNDN";
            // Chained step for the 03 TNDN group: files taken to 239 by the first TNDN blocks go
            // on from 239 to 245. This list is longer than those, adding the ND132 and MGT tables.
            string versionFrom04_02 = "239";
            string versionTo04_02 = "245";
            WinFnProcess.ConverDataVersion(convert04_02, versionFrom04_02, versionTo04_02);


            string convert04_02_KHBS = "03_TNDN~03_1A_TNDN~03_1B_TNDN~03_1C_TNDN~03_2A_TNDN~03_2B_TNDN~03_3A_TNDN~03_3B_TNDN~03_3C_TNDN~03_4_TNDN~03_5_TNDN~03_6_TNDN~03_7_TNDN~03_8_TNDN~03_9_TD_TNDN~03_02_TNDN~03_01_ND20_TNDN~03_02_ND20_TNDN~03_03_ND20_TNDN~03_04_ND20_TNDN~03_01_ND132_TNDN~03_02_ND132_TNDN~03_03_ND132_TNDN~03_04_ND132_TNDN~03_1_MGT_TNDN";
            // KHBS counterpart of the 239-to-245 step; as in the first TNDN blocks, its list
            // leaves out KHBS_03_TNDN.
            string versionFrom04_02_KHBS = "239";
            string versionTo04_02_KHBS = "245";
            WinFnProcess.ConverDataVersionKHBS(convert04_02_KHBS, versionFrom04_02_KHBS, versionTo04_02_KHBS);
            // CHUYỂN ĐỔI DỮ LIỆU MGT ND92
            convertDL_MGT_ND92();
            // Repairs that follow convertDL_MGT_ND92, so they act on files already moved to the
            // newer versions.
            WinFnProcess.FixDataFile_01_6_CSSX_GTGT_TT80();

            //chuyen doi chung

            WinFnProcess.ConvertDataCommon();

            //Fix lỗi check số dư cuối kỳ
            WinFnProcess.FixDataFile_03_8_TNDN_TT80();

            //Fix lỗi Nhập số tiền 
            WinFnProcess.FixDataFile_01_DNHUY();

            // The tax-group list is filled only when the menu yielded at least one group;
            // otherwise DropSacThue stays empty.
            if (dicSacThue.Count > 0)
            {
                LoadDropSacThue(dicSacThue);
            }

            // With no form types, neither the form-type list nor the file table is loaded, and
            // isFisrtLoad stays true.
            if (dictData.Count > 0)
            {
                LoadDropLoaiToKhai(dictData);

                // From here on, a refill of the form-type list adds the "-1" entry only after a
                // tax-group change sets the flag again.
                isFisrtLoad = false;


                // First read of the saved files for the current tax code; LoadGridView re-reads
                // the table anyway each time it runs.
                ListDataTableFile =
                    HTKKFile.GetDataTableFilesInDirectory(HTKKConfig.DATAFILES + "\\" + WinSettings.HTKKHeaderInfo.mst);
            }
        }

        /// <summary>
        /// Expects panelLoadControls to already hold a period-entry control, placed there by
        /// DropLoaiToKhai_SelectedIndexChanged. It reads the current range and the form type and
        /// fills the grid once.
        /// </summary>
        private void frmTraCuuToKhai_Load(object sender, EventArgs e)
        {
            DropSacThue.Select();
            Control ctl = panelLoadControls.Controls[0];
            Control cl = FormProcess.FindControl(panelLoadControls.Controls[0], "txtBegin");
            Control cl1 = FormProcess.FindControl(panelLoadControls.Controls[0], "txtEnd");

            // TabIndex 4 and 5 put the two period boxes after DropSacThue (1), DropLoaiToKhai (2)
            // and groupBox2 (3), and before the search button (6).
            cl.TabIndex = 4;
            cl1.TabIndex = 5;
            Control clLanXuatBan = FormProcess.FindControl(panelLoadControls.Controls[0], "txtLanXuatBan");

            // A period control without one of these named boxes gives an empty value, which
            // LoadGridView then uses in its range check.
            var beginValue = cl == null ? string.Empty : cl.Text;
            var endValue = cl1 == null ? string.Empty : cl1.Text;
            var lanXuatBan = clLanXuatBan == null ? string.Empty : clLanXuatBan.Text;
            var loaiToKhai = DropLoaiToKhai.SelectedValue.ToString();

            LoadGridView(loaiToKhai, beginValue, endValue, lanXuatBan);
        }

        /// <summary>
        /// Load Drop dropSacThue= tất cả và các sắc thuế khác
        /// </summary>
        /// <param name="data">using dropSacThue</param>
        private void LoadDropSacThue(Dictionary<string, string> data)
        {
            try
            {
                // The visible list comes from the dictionary bound below. Key "-1" goes into it
                // first, so "Tất cả" heads the list ahead of every group.
                DropSacThue.Items.Clear();
                Dictionary<string, string> tmp = new Dictionary<string, string>();
                tmp.Add("-1", "Tất cả");
                DropSacThue.Items.Add(new KeyValuePair<string, string>("Tất cả", "-1"));
                foreach (KeyValuePair<string, string> kvp in data)
                {
                    // Only the caption part before the first '$' is shown; a value "Name$01$02"
                    // shows as "Name". A group key of "-1" would collide with the first entry,
                    // throw on Add, and be logged.
                    tmp.Add(kvp.Key, kvp.Value.ToString().Split('$')[0]);
                }
                // Binding a dictionary exposes KeyValuePair items, so Value is shown and Key
                // becomes SelectedValue.
                DropSacThue.DataSource = new BindingSource(tmp, null);
                DropSacThue.DisplayMember = "Value";
                DropSacThue.ValueMember = "Key";
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodInfo.GetCurrentMethod().Name, ex);
			}
		}

        /// <summary>
        /// Load mẫu kê khai
        /// </summary>
        /// <param name="data">Danh sách kê khai</param>
        private void LoadDropLoaiToKhai(Dictionary<string, HTKKTraCuuInfo> data)
        {
            try
            {
                // DataSource is cleared first because Items cannot be changed while a data source
                // is bound.
                DropLoaiToKhai.DataSource = null;
                DropLoaiToKhai.Items.Clear();
                Dictionary<string, string> tmp = new Dictionary<string, string>();
                if (data.Count > 0)
                {
                    // The "-1" entry is offered only for the unfiltered list; a list filtered by
                    // tax group starts directly with its first form type.
                    if ((isFisrtLoad))
                    {
                        tmp.Add("-1", "Tất cả");
                        DropLoaiToKhai.Items.Add(new KeyValuePair<string, string>("Tất cả", "-1"));
                    }

                    foreach (KeyValuePair<string, HTKKTraCuuInfo> kvp in data)
                    {
                        // Each form-type key is shown by its Caption; keys keep their dictionary
                        // order.
                        tmp.Add(kvp.Key, kvp.Value.Caption);
                    }
                    DropLoaiToKhai.DataSource = new BindingSource(tmp, null);
                    DropLoaiToKhai.DisplayMember = "Value";
                    DropLoaiToKhai.ValueMember = "Key";
                }
                // The extra "-2" entry is appended after binding, with strDropTK as its caption.
                if (!HTKKFormater.isNullString(strDropTK))
                {
                    DropLoaiToKhai.Items.Add(new KeyValuePair<string, string>(strDropTK, "-2"));
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodInfo.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>
        /// Swallowing every key press means the form type can only be picked from the list, never
        /// typed.
        /// </summary>
        private void DropLoaiToKhai_KeyPress(object sender, KeyPressEventArgs e)
        {
            e.Handled = true;
        }

        /// <summary>
        /// key load data
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DropLoaiToKhai_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Runs whenever the form-type choice changes. It swaps the period-entry control, fills
            // a default range, widens and hides the range for undated form types, remembers the
            // period kind for validation and reloads the grid.
            try
            {
                string YearType = "";
                // SelectedValue is null while the list is empty or being rebound; nothing is
                // reloaded then.
                if (DropLoaiToKhai.SelectedValue != null)
                {
                    var loaiToKhai = DropLoaiToKhai.SelectedValue.ToString();
                    bool DateEffect = true;
                    // A key found in dictData gets the period control mapped to its LoaiTK. Any
                    // other key, such as "-1" for all form types, gets the control mapped to "Y"
                    // and no default range.
                    if (dictData.ContainsKey(loaiToKhai))
                    {
                        var menuNode = dictData[loaiToKhai];
                        YearType = menuNode.LoaiTK;
                        // Day, Month and Year all "0" mark a form type with no dated period; its
                        // range is widened and hidden further down.
                        if ((menuNode.Day == "0") && (menuNode.Month == "0") && (menuNode.Year == "0"))
                            DateEffect = false;
                        // A LoaiTK with no entry in DictMapCotrols throws KeyNotFoundException,
                        // which is logged, and the grid is not reloaded.
                        FormProcess.LoadUserControl(panelLoadControls, WinSettings.DictMapCotrols[menuNode.LoaiTK], null);
                        // Only the menu IDs in this ';'-separated list get the extra
                        // release-number control.
                        string[] BS = Regex.Split("40;402;08;082;42;44;", ";");
                        for (int i = 0; i < BS.Length; i++)
                        {
                            if (BS[i].Equals(menuNode.ID))
                            {
                                // The release-number control is created by reflection from the
                                // HTKK assembly and added as a second child, docked at the bottom;
                                // btnTraCuu_Click reads the release number from that second child.
                                Assembly assem = Assembly.Load("HTKK");
                                System.Type type = assem.GetType("HTKK.UcLanXuatBan", true, true);
                                UserControl ctlLanXuatBan = ((UserControl)Activator.CreateInstance(type, null));
                                ctlLanXuatBan.Dock = DockStyle.Bottom;
                                panelLoadControls.Controls.Add(ctlLanXuatBan);
                                break;
                            }
                        }
                    }
                    else
                    {
                        FormProcess.LoadUserControl(panelLoadControls, WinSettings.DictMapCotrols["Y"], null);
                    }

                    // A default range is written only when the form type gave a period kind; for
                    // the all-types entry the boxes keep whatever the control started with.
                    if (!HTKKFormater.isNullString(YearType))
                        loadKyTraCuu(YearType);

                    // Undated form types get the fixed range 1990 to 2220 and the period boxes are
                    // hidden. Any other form type has its boxes shown again, since the control may
                    // have been hidden for the previous choice.
                    if (!DateEffect)
                    {
                        SetValueControlByName("1990", "txtBegin", panelLoadControls.Controls[0]);
                        SetValueControlByName("2220", "txtEnd", panelLoadControls.Controls[0]);
                        SetDisplayKy(panelLoadControls.Controls[0], false);
                    }
                    else
                    {
                        SetDisplayKy(panelLoadControls.Controls[0], true);
                    }

                    // Stored for btnTraCuu_Click, which validates the range according to this
                    // kind; an empty value sends it to its default branch.
                    loaiKyKeKhai = YearType;
                    Control cl = panelLoadControls.Controls[0];
                    Control cl1 = FormProcess.FindControl(panelLoadControls.Controls[0], "txtBegin");
                    Control cl2 = FormProcess.FindControl(panelLoadControls.Controls[0], "txtEnd");
                    // Only the first child is searched here, so the release number typed in a
                    // bottom control added as the second child is not used by this reload.
                    Control clLanXuatBan = FormProcess.FindControl(panelLoadControls.Controls[0], "txtLanXuatBan");

                    var beginValue = cl1 == null ? string.Empty : cl1.Text;
                    var endValue = cl2 == null ? string.Empty : cl2.Text;
                    var lanXuatBan = clLanXuatBan == null ? string.Empty : clLanXuatBan.Text;
                    loaiToKhai = DropLoaiToKhai.SelectedValue.ToString();

                    LoadGridView(loaiToKhai, beginValue, endValue, lanXuatBan);
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodInfo.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>
        /// Builds the grid for one form type or for all of them. It selects the matching files,
        /// sorts them by first date, keeps those whose every date falls in the range and whose
        /// release number matches. It numbers the kept items from 1 and replaces the two tax
        /// columns with amounts read from each file. Any failure outside the per-row step is logged
        /// and the grid keeps its previous data.
        /// </summary>
        public void LoadGridView(string loaiToKhai, string beginValue, string endValue, string lan)
        {
            try
            {
                var number = 0;
                Dictionary<string, HTKKTraCuuInfo> tmpData = new Dictionary<string, HTKKTraCuuInfo>();
                // A known key narrows the search to that one form type; "-1" or any unknown key
                // searches every form type currently in dictData.
                if (dictData.ContainsKey(loaiToKhai))
                {
                    tmpData.Add(loaiToKhai, dictData[loaiToKhai]);
                }
                else
                {
                    tmpData = dictData;
                }

                // Re-reading the folder on every call keeps deleted or newly saved files in step
                // with the grid.
                ListDataTableFile =
                    HTKKFile.GetDataTableFilesInDirectory(HTKKConfig.DATAFILES + "\\" + WinSettings.HTKKHeaderInfo.mst);

                var listDataTableFileSelect =
                    HTKKFactory.GetInstanceHTKKTraCuu().GetListDataSelect(ListDataTableFile, tmpData);

                // Sorted in place, so STT numbers follow ascending first-date order, with undated
                // items first.
                orderByListDataFile(listDataTableFileSelect);

                // A fresh list each call: STT n is assigned in the same pass that adds item n,
                // which keeps the index STT minus one valid for btnOpen_Click.
                listDataFileResult = new List<HTKKTraCuuInfo>();
                for (var index = 0; index < listDataTableFileSelect.Count; index++)
                {
                    var item = listDataTableFileSelect[index];

                    //Check xem có nằm trong khoảng ngày nhập vào không (tương ứng như kỳ tính thuế)
                    var check_contain = true;
                    // Every date number of the item must lie inside the range, both ends included.
                    // An item with no date numbers never enters the loop, so it is always kept and
                    // its release number is never compared.
                    for (var i = 0; i < item.ListDateNumber.Count; i++)
                    {
                        string begin = beginValue;
                        string end = endValue;
                        //Nếu loại kỳ quý thì kỳ tra cứu đưa toàn kỳ về ngày đầu quý

                        if (item.KieuKy == "Q" && beginValue.IndexOf("/") > -1 && endValue.IndexOf("/") > -1)
                        {
							string[] start = beginValue.Split('/');
							var datestart =  GeneralFunctions.GetNgayDauQuy(ConvertHelpers.ConvertToInt(start[0], 0), ConvertHelpers.ConvertToInt(start[1], 0), 1,1);
							begin =datestart.ToString("dd/MM/yyyy");

							string[] end1 = endValue.Split('/');
							var dateend = GeneralFunctions.GetNgayCuoiQuy(ConvertHelpers.ConvertToInt(end1[0], 0), ConvertHelpers.ConvertToInt(end1[1], 0), 1, 1);
							end = dateend.ToString("dd/MM/yyyy");
                        }
                        // Half-year items map half h to quarters 2h-1 and 2h: "1/2023" starts from
                        // quarter 1 and "2/2023" ends with quarter 4, so a range from 1/2023 to
                        // 2/2023 spans both halves.
                        if (item.KieuKy == "K" && beginValue.IndexOf("/") > -1 && endValue.IndexOf("/") > -1)
                        {
							string[] start = beginValue.Split('/');
							var datestart = GeneralFunctions.GetNgayDauQuy(ConvertHelpers.ConvertToInt(start[0], 0) * 2 - 1, ConvertHelpers.ConvertToInt(start[1], 0), 1, 1);
							begin = datestart.ToString("dd/MM/yyyy");

							string[] end1 = endValue.Split('/');
							var dateend = GeneralFunctions.GetNgayCuoiQuy(ConvertHelpers.ConvertToInt(end1[0], 0)* 2, ConvertHelpers.ConvertToInt(end1[1], 0), 1, 1);
							end = dateend.ToString("dd/MM/yyyy");
                        }

                        // Both ends are turned into comparable date numbers on each pass, even
                        // though they do not depend on the loop index.
                        var beginDateNumber = HTKKFormater.FormatStringToDateNumberBegin(begin);
                        var endDateNumber = HTKKFormater.FormatStringToDateNumberEnd(end);

                        if (item.ListDateNumber[i] < beginDateNumber || item.ListDateNumber[i] > endDateNumber)
                        {
                            check_contain = false;
                            break;
                        }
                        // The release number filters only when one was entered, and it must equal
                        // the item's text exactly: "1" does not match "01".
                        if (!HTKKFormater.isNullString(lan) && lan != item.LanXuatBan)
                        {
                            check_contain = false;
                            break;
                        }
                    }
                    // STT is a running count of kept items only, and CheckValue starts as the
                    // string "false", the form the check column uses throughout.
                    if (check_contain)
                    {
                        number++;
                        item.STT = number.ToString();
                        item.CheckValue = "false";
                        listDataFileResult.Add(item);
                    }
                }

                var dataTable = HTKKFactory.GetInstanceHTKKTraCuu().GetDataTable(listDataFileResult);
                foreach (DataRow row in dataTable.Select())
                {
                    try
                    {
                        
                        // On entry these two columns hold cell paths, not amounts. A path that
                        // matches no cell, or a file that no longer exists, leaves the path text
                        // in the grid.
                        if (!string.IsNullOrEmpty(row["ThueKhauTru"].ToString()) || !string.IsNullOrEmpty(row["ThuePhaiNop"].ToString()))
                        {
                            XmlDocument xDoc = new XmlDocument();
                            string strPath = HTKKConfig.DATAFILES + "\\" + WinSettings.HTKKHeaderInfo.mst + "\\" + row["FileName"].ToString();
                            if (File.Exists(strPath))
                            {
                                xDoc.LoadXml(HTKKFile.LoadFile(strPath));
                                if (!string.IsNullOrEmpty(row["ThueKhauTru"].ToString()))
                                {
                                    // The path text is placed between single quotes in the XPath
                                    // filter, and only the first matching Cell is used.
                                    XmlNodeList listNode = xDoc.SelectNodes("/Sections/Section/Cells/Cell[@Path='" + row["ThueKhauTru"].ToString() + "']");
                                    if (listNode.Count > 0 && listNode[0].Attributes["Value"] != null)
                                    {
                                        // Greek culture with "{0:0,0}" groups thousands with '.'
                                        // and rounds to a whole number. For example 1234567
                                        // becomes "1.234.567", 5 becomes "05" and then "5", 0
                                        // becomes "00" and then "0", and -5 becomes "-05" and then
                                        // "(5)". A negative value such as -1234 becomes "(1.234)".
                                        var vi = CultureInfo.CreateSpecificCulture("el-GR");
                                        var dachX = listNode[0].Attributes["Value"].Value;
                                        dachX = string.Format(vi, "{0:0,0}", ConvertHelpers.ConvertToDouble1(dachX));
                                        if (dachX.Length <= 2 && dachX.IndexOf("0") == 0)
                                            dachX = dachX.Substring(1);
                                        if (dachX.Length <= 3 && (dachX.IndexOf("-0") == 0 || dachX.IndexOf("(0") == 0))
                                            dachX = "(" + dachX.Substring(2) + ")";
                                        if (dachX.IndexOf("-") == 0)
                                            dachX = "(" + dachX.Substring(1) + ")";
                                        row["ThueKhauTru"] = dachX;
                                    }
                                }
                                if (!string.IsNullOrEmpty(row["ThuePhaiNop"].ToString()))
                                {
                                    XmlNodeList listNode = xDoc.SelectNodes("/Sections/Section/Cells/Cell[@Path='" + row["ThuePhaiNop"].ToString() + "']");
                                    if (listNode.Count > 0)
                                    {
                                        // A matching cell without a Value attribute skips the rest
                                        // of this row; a withholding amount already written above
                                        // stays in place.
                                        if (listNode[0].Attributes["Value"] == null) continue;

                                        var vi = CultureInfo.CreateSpecificCulture("el-GR");
                                        var dachX = listNode[0].Attributes["Value"].Value;
                                        dachX = string.Format(vi, "{0:0,0}", ConvertHelpers.ConvertToDouble1(dachX));
                                        if (dachX.Length <= 2 && dachX.IndexOf("0") == 0)
                                            dachX = dachX.Substring(1);
                                        if (dachX.Length <= 3 && (dachX.IndexOf("-0") == 0 || dachX.IndexOf("(0") == 0))
                                            dachX = "(" + dachX.Substring(2) + ")";
                                        if (dachX.IndexOf("-") == 0)
                                            dachX = "(" + dachX.Substring(1) + ")";
                                        row["ThuePhaiNop"] = dachX;
                                    }
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {                        
                        HTKKFile.Log(MethodInfo.GetCurrentMethod().Name, ex);
                    }
                }
                // Accepting the edits leaves every row unchanged in state before binding.
                dataTable.AcceptChanges();

                // With auto-generation off, only the designer columns show, each bound to a
                // DataTable column by DataPropertyName.
                grv_listTable.AutoGenerateColumns = false;
                grv_listTable.DataSource = dataTable;

            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodInfo.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>
        /// Validates the range for the remembered period kind, shows a coded message and focuses
        /// the offending box on the first problem, and otherwise reloads the grid. A release-number
        /// control added as the panel's second child takes priority over one inside the first.
        /// </summary>
        private void btnTraCuu_Click(object sender, EventArgs e)
        {
            try
            {
                Control cl = panelLoadControls.Controls[0];
                Control cl1 = FormProcess.FindControl(panelLoadControls.Controls[0], "txtBegin");
                Control cl2 = FormProcess.FindControl(panelLoadControls.Controls[0], "txtEnd");
                Control clLanXuatBan = FormProcess.FindControl(panelLoadControls.Controls[0], "txtLanXuatBan");
                if (panelLoadControls.Controls.Count >= 2)
                    clLanXuatBan = FormProcess.FindControl(panelLoadControls.Controls[1], "txtLanXuatBan");

                var beginValue = cl1 == null ? string.Empty : cl1.Text;
                var endValue = cl2 == null ? string.Empty : cl2.Text;
                var lanXuatBan = clLanXuatBan == null ? string.Empty : clLanXuatBan.Text;
                var loaiToKhai = DropLoaiToKhai.SelectedValue.ToString();

                // For all form types, only non-empty boxes are required and the two values are
                // compared as integers; for example 2024 to 2023 is rejected with message 0093.
                if (loaiToKhai.Equals("-1"))
                {
                    if (cl1 != null)
                        if (string.IsNullOrEmpty(cl1.Text.Trim()))
                        {
                            var frm = new frmMessage("0017", "3", "1",
                                                     "Thông báo");
                            frm.ShowDialog();
                            cl1.Focus();
                            return;
                        }
                    if (cl2 != null)
                        if (string.IsNullOrEmpty(cl2.Text.Trim()))
                        {
                            var frm = new frmMessage("0017", "3", "1",
                                                     "Thông báo");
                            frm.ShowDialog();
                            cl2.Focus();
                            return;
                        }
                    if (ConvertHelpers.ConvertToInt(beginValue, 0) > ConvertHelpers.ConvertToInt(endValue, 0))
                    {
                        var frm = new frmMessage("0093", "3", "1",
                                                 "Thông báo");
                        frm.ShowDialog();
                        cl1.Focus();
                        return;
                    }
                }
                else
                {
                    if (cl1 != null)
                    {
                        if (string.IsNullOrEmpty(cl1.Text.Trim()))
                        {
                            var frm = new frmMessage("0017", "3", "1",
                                                     "Thông báo");
                            frm.ShowDialog();
                            cl1.Focus();
                            return;
                        }
                    }
                    if (cl2 != null)
                    {
                        if (string.IsNullOrEmpty(cl2.Text.Trim()))
                        {
                            var frm = new frmMessage("0017", "3", "1",
                                                     "Thông báo");
                            frm.ShowDialog();
                            cl2.Focus();
                            return;
                        }
                    }

                    bool beginDateValid = true;
                    DateTime dateBegin, dateEnd;
                    switch (loaiKyKeKhai)
                    {
                        case "M":
                            // Monthly entries "MM/yyyy" get day 01 put in front and are parsed as
                            // full dates, so "13/2023" fails to parse and "05/2024" to "03/2024"
                            // fails the order check.
                            dateBegin = HTKKFormater.ConvertToDateTime("01/" + beginValue, out beginDateValid);
                            if (!beginDateValid)
                            {
                                var frm = new frmMessage("0090", "3", "1",
                                                         "Thông báo");
                                frm.ShowDialog();
                                cl1.Focus();
                                return;
                            }
                            dateEnd = HTKKFormater.ConvertToDateTime("01/" + endValue, out beginDateValid);
                            if (!beginDateValid)
                            {
                                var frm = new frmMessage("0090", "3", "1",
                                                         "Thông báo");
                                frm.ShowDialog();
                                cl2.Focus();
                                return;
                            }
                            if (DateTime.Compare(dateBegin, dateEnd) > 0)
                            {
                                var frm = new frmMessage("0097", "3", "1",
                                                         "Thông báo");
                                frm.ShowDialog();
                                cl1.Focus();
                                return;
                            }
                            break;
                        case "Q":
                            // Quarterly entries are parsed the same way, with the quarter in the
                            // month position, so any quarter from 1 to 12 parses. The separate
                            // check then rejects anything above 4, and the date order still ranks
                            // quarters correctly.
                            dateBegin = HTKKFormater.ConvertToDateTime("01/" + beginValue, out beginDateValid);
                            if (!beginDateValid)
                            {
                                var frm = new frmMessage("0456", "3", "1",
                                                         "Thông báo");
                                frm.ShowDialog();
                                cl1.Focus();
                                return;
                            }
                            string[] start_sky = beginValue.Split('/');
                            if (ConvertHelpers.ConvertToInt(start_sky[0], 0) > 4)
                            {
                                var frm = new frmMessage("0091", "3", "1",
                                                         "Thông báo");
                                frm.ShowDialog();
                                cl1.Focus();
                                return;
                            }
                            dateEnd = HTKKFormater.ConvertToDateTime("01/" + endValue, out beginDateValid);
                            if (!beginDateValid)
                            {
                                var frm = new frmMessage("0456", "3", "1",
                                                         "Thông báo");
                                frm.ShowDialog();
                                cl2.Focus();
                                return;
                            }
                            string[] end_sky = endValue.Split('/');
                            if (ConvertHelpers.ConvertToInt(end_sky[0], 0) > 4)
                            {
                                var frm = new frmMessage("0091", "3", "1",
                                                         "Thông báo");
                                frm.ShowDialog();
                                cl2.Focus();
                                return;
                            }
                            if (DateTime.Compare(dateBegin, dateEnd) > 0)
                            {
                                var frm = new frmMessage("0098", "3", "1",
                                                         "Thông báo");
                                frm.ShowDialog();
                                cl1.Focus();
                                return;
                            }
                            break;
                        case "D":
                        case "D_D":
                        case "D_Y":
                            // All three daily kinds expect complete dd/MM/yyyy entries and share
                            // the same messages.
                            dateBegin = HTKKFormater.ConvertToDateTime(beginValue, out beginDateValid);
                            if (!beginDateValid)
                            {
                                var frm = new frmMessage("0071",
                                                         "3", "1",
                                                         "Thông báo");
                                frm.ShowDialog();
                                cl1.Focus();
                                return;
                            }
                            dateEnd = HTKKFormater.ConvertToDateTime(endValue, out beginDateValid);
                            if (!beginDateValid)
                            {
                                var frm = new frmMessage("0071",
                                                         "3", "1",
                                                         "Thông báo");
                                frm.ShowDialog();
                                cl2.Focus();
                                return;
                            }
                            if (DateTime.Compare(dateBegin, dateEnd) > 0)
                            {
                                var frm = new frmMessage("0309", "3", "1",
                                                         "Thông báo");
                                frm.ShowDialog();
                                cl1.Focus();
                                return;
                            }
                            break;
                        default:
                            // Yearly entries, and any kind not named above such as "K", are
                            // compared as integers only.
                            if (ConvertHelpers.ConvertToInt(beginValue, 0) > ConvertHelpers.ConvertToInt(endValue, 0))
                            {
                                var frm = new frmMessage("0093", "3", "1",
                                                         "Thông báo");
                                frm.ShowDialog();
                                cl1.Focus();
                                return;
                            }
                            break;
                    }
                }
                LoadGridView(loaiToKhai, beginValue, endValue, lanXuatBan);
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodInfo.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>
        /// Uses full-row selection and the designer column order: cell 0 is STT and cell 3 is the
        /// file name. It copies the chosen item's period into global settings, resolves the menu
        /// node for the right XML version, prepares the appendix list and class instance, then
        /// opens the declaration.
        /// </summary>
        private void btnOpen_Click(object sender, EventArgs e)
        {
            try
            {
                if (grv_listTable.SelectedCells.Count > 0)
                {
                    string file = grv_listTable.SelectedCells[3].Value.ToString();
                    // STT minus one indexes listDataFileResult, which matches only while the grid
                    // still shows the list from the last LoadGridView.
                    HTKKTraCuuInfo resultChecked = listDataFileResult[int.Parse(grv_listTable.SelectedCells[0].Value.ToString()) - 1];
                    WinSettings.TTPeriodInfo = GetPeriodInfo(resultChecked, file);
                    // The menu is looked up by the two-character menu ID from GetPeriodInfo; an ID
                    // with no menu node throws on use and is logged.
                    XmlNodeList nodes = WinSettings.xmlDocMenu.SelectNodes("/Root/Menu[@ID='" + WinSettings.TTPeriodInfo.menuID + "']");
                    WinSettings.xmlMenuNode = nodes[0];
                    WinSettings.MenuID = WinSettings.TTPeriodInfo.menuID;
                    WinSettings.ToKhaiInfo.NopTheoTinhCQT = resultChecked.NopTheoTinhCQT;

                    WinSettings.KieuKy = WinSettings.xmlMenuNode.Attributes["KieuKy"] == null ? "" : WinSettings.xmlMenuNode.Attributes["KieuKy"].Value;

                    // Only declarations that carry a filing-office value override the header and
                    // common-info tax-office codes with the ones stored in the period.
                    if (!string.IsNullOrEmpty(WinSettings.ToKhaiInfo.NopTheoTinhCQT))
                    {
                        WinSettings.HTKKHeaderInfo.maCQTCapCuc = WinSettings.TTPeriodInfo.maCQTCapCuc;
                        WinSettings.HTKKHeaderInfo.tenCQTCapCuc = WinSettings.TTPeriodInfo.tenCQTCapCuc;
                        WinSettings.HTKKHeaderInfo.maCQTNoiNop = WinSettings.TTPeriodInfo.maCQTQuanLy;
                        WinSettings.HTKKHeaderInfo.tenCQTNoiNop = WinSettings.TTPeriodInfo.tenCQTQuanLy;

                        WinSettings.TTinChung.maCQTCapCuc = WinSettings.TTPeriodInfo.maCQTCapCuc;
                        WinSettings.TTinChung.tenCQTCapCuc = WinSettings.TTPeriodInfo.tenCQTCapCuc;
                        WinSettings.TTinChung.maCQTNoiNop = WinSettings.TTPeriodInfo.maCQTQuanLy;
                        WinSettings.TTinChung.tenCQTNoiNop = WinSettings.TTPeriodInfo.tenCQTQuanLy;
                    }

                    // For these menu IDs the year is taken from the effective start date of the
                    // menu version that matches the file. Dots are stripped before comparing, so
                    // "2.5.0" matches "250". If the current node does not match,
                    // checkVersionEffectByVerXml may replace the node through ref, and the
                    // comparison is repeated.
                    if ("66;67;09;10;60;61;G2;".IndexOf(WinSettings.TTPeriodInfo.menuID) > -1)
                    {
                        // Thành lập mới, check thêm version xml, nếu apply thì phải lấy chính xác ngày hiệu lực 
                        DateTime dtEffect = GeneralFunctions.getDateEffectByAttributes(WinSettings.xmlMenuNode, "StartDate");
                        string strVer = WinSettings.xmlMenuNode.Attributes["VersionXML"] == null
                                                        ? ""
                                                        : WinSettings.xmlMenuNode.Attributes["VersionXML"].Value.Replace(".", "");
                        if (WinSettings.TTPeriodInfo.VersionXML == strVer)
                        {
                            WinSettings.TTPeriodInfo.Nam = dtEffect.ToString("yyyy");
                        }
                        else 
                        {
                            bool isVersionEffect = GeneralFunctions.checkVersionEffectByVerXml(ref WinSettings.xmlMenuNode, WinDoWorkEvent.getMenuNode(WinSettings.TTPeriodInfo.menuID), WinSettings.TTPeriodInfo.VersionXML);
                            dtEffect = GeneralFunctions.getDateEffectByAttributes(WinSettings.xmlMenuNode, "StartDate");
                            strVer = WinSettings.xmlMenuNode.Attributes["VersionXML"] == null
                                        ? ""
                                        : WinSettings.xmlMenuNode.Attributes["VersionXML"].Value.Replace(".", "");
                            if (WinSettings.TTPeriodInfo.VersionXML == strVer)
                            {
                                WinSettings.TTPeriodInfo.Nam = dtEffect.ToString("yyyy");
                            }                        
                        }                        
                    }
                    else
                    {
                        // Other menu IDs let checkVersionDateEffect pick the node version by the
                        // period's dates; the node may be replaced through ref, and the returned
                        // flag is not used further here.
                        var isVersionEffect = GeneralFunctions.checkVersionDateEffect(ref WinSettings.xmlMenuNode, WinSettings.TTPeriodInfo, WinDoWorkEvent.getMenuNode(WinSettings.TTPeriodInfo.menuID));
                    }

                    string xmlFileSheet = WinFnProcess.GetDataFileNameExtend(WinSettings.TTPeriodInfo);
                    WinSettings.DicSheet = WinFnProcess.GetPhuLucDaKeKhai(true, xmlFileSheet);

                    // The class name is Class plus APP_PREFIX plus the version digits; for
                    // instance VersionXML "2.5.0" appends "250". It is built only when both
                    // attributes exist.
                    if (WinSettings.xmlMenuNode.Attributes["Class"] != null && WinSettings.xmlMenuNode.Attributes["VersionXML"] != null)
                    {
                        var strClass = WinSettings.xmlMenuNode.Attributes["Class"].Value + HTKKConfig.APP_PREFIX + (WinSettings.xmlMenuNode.Attributes["VersionXML"].Value.Replace(".", ""));
                        if (strClass.Length > 0) WinSettings.InstanceClass = WinDoWorkEvent.GetInstance(strClass);
                    }
                    WinSettings.myHTKKSystems.frmChild = WinSettings.myHTKKSystems.panelPeriod;
                    WinFnProcess.OpenToKhai(this, null, false, WinSettings.TTPeriodInfo);
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodInfo.GetCurrentMethod().Name, ex);
            }
        }

      

        /// <summary>
        /// Asks for confirmation first and does nothing if the user declines. It then collects the
        /// files of every checked row and deletes those still on disk, and if any were collected it
        /// reloads the grid with the current filters. A checked row is one whose check cell holds
        /// the string "True".
        /// </summary>
        private void btnDelete_Click(object sender, EventArgs e)
        {
            try
            {
                var frm = new frmMessage("0094", "2", "2",
                                         "Thông báo");
                frm.ShowDialog();
                if (!frm.Yes)
                {
                    return;
                }
                var hasChecked = false;
                foreach (DataGridViewRow row in grv_listTable.Rows)
                {
                    if (row.Cells[1].Value != null && row.Cells[1].Value.ToString() == "True")
                    {
                        hasChecked = true;
                        break;
                    }
                }

                if (hasChecked)
                {
                    Dictionary<string, string> list_file_name = new Dictionary<string, string>();
                    foreach (DataGridViewRow row in grv_listTable.Rows)
                    {
                        if (row.Cells[1].Value != null && row.Cells[1].Value.ToString() == "True")
                        {
                            // The file name is split around its data-file name into a prefix and a
                            // suffix. For example "ab" + "D" + "_250.xml" gives "ab" and
                            // "_250.xml", so the same prefix and suffix can be reused with each
                            // sheet's data-file name.
                            var path = row.Cells[3].Value.ToString();
                            string[] splits = new string[2];
                            List<string> sheetFormat = new List<string>();
                            string dataFile = row.Cells["DataFile"].Value.ToString();
                            // If the file name does not contain the data-file name, the split
                            // parts stay null and building the names throws. The exception is
                            // logged before any file is deleted.
                            if (path.IndexOf(dataFile) > -1)
                                splits = Regex.Split(path, dataFile);

                            // Menu IDs are cut to two characters: three-character IDs lose one
                            // character and four-character IDs lose two, so "301" becomes "30".
                            var idMenu = row.Cells[2].Value.ToString().Trim();
                            if (idMenu.Length == 3) idMenu = idMenu.Substring(0, idMenu.Length - 1);
                            if (idMenu.Length == 4) idMenu = idMenu.Substring(0, idMenu.Length - 2);

                            XmlNodeList nodes = WinSettings.xmlDocMenu.SelectNodes("/Root/Menu[@ID='" + idMenu + "']");
                            XmlNode xmlNode = nodes[0];
                            XmlDocument doc = new XmlDocument();
                            doc.LoadXml(xmlNode.OuterXml);
                            XmlNodeList sheetNodes = doc.GetElementsByTagName("Sheet");

                            // Every sheet of the menu yields one candidate name, so a
                            // declaration's main file and its appendix files are deleted together.
                            foreach (XmlNode nodeSheet in sheetNodes)
                            {
                                // For supplementary files (prefix starting "bs") on KHBS sheets,
                                // the version suffix is switched. With VersionXML "2.5.0" and
                                // VersionKHBS "2.4.1", "_250.xml" becomes "_241.xml".
                                if (splits[0].StartsWith("bs") && nodeSheet.Attributes["DataFile"].Value.IndexOf("KHBS") > -1)
                                {
                                    var vStart = "_" + (xmlNode.Attributes["VersionXML"] == null ? "" : xmlNode.Attributes["VersionXML"].Value).Replace(".", "") + ".xml";
                                    var vEnd = "_" + (xmlNode.Attributes["VersionKHBS"] == null ? "" : xmlNode.Attributes["VersionKHBS"].Value).Replace(".", "") + ".xml";
                                    HTKKFile.AddOrUpdateDicStr(list_file_name, splits[0].ToString() + nodeSheet.Attributes["DataFile"].Value + splits[1].Replace(vStart, vEnd), row.Cells[2].Value.ToString());
                                }
                                else
                                {
                                    // A sheet without a DataFile attribute gets a placeholder
                                    // name; it is deleted only if File.Exists finds such a file.
                                    var filename = (nodeSheet.Attributes["DataFile"] == null
                                                        ? "#####"
                                                        : nodeSheet.Attributes["DataFile"].Value);
                                    HTKKFile.AddOrUpdateDicStr(list_file_name, splits[0].ToString() + filename + splits[1], row.Cells[2].Value.ToString());
                                }
                            }
                        }
                    }

                    // Names are dictionary keys, so a name produced by several rows or sheets is
                    // deleted once.
                    if (list_file_name.Count > 0)
                    {
                        foreach (KeyValuePair<string, string> item in list_file_name)
                        {
                            if (File.Exists(HTKKConfig.DATAFILES + "\\" + WinSettings.HTKKHeaderInfo.mst + "\\" + item.Key))
                            {
                                HTKKFile.DeleteFile(HTKKConfig.DATAFILES + "\\" + WinSettings.HTKKHeaderInfo.mst + "\\" + item.Key);
                            }
                        }

                        // The reload reads the range from the first child only, as on a form-type
                        // change.
                        Control cl = panelLoadControls.Controls[0];
                        Control cl1 = FormProcess.FindControl(panelLoadControls.Controls[0], "txtBegin");
                        Control cl2 = FormProcess.FindControl(panelLoadControls.Controls[0], "txtEnd");
                        Control clLanXuatBan = FormProcess.FindControl(panelLoadControls.Controls[0], "txtLanXuatBan");

                        var beginValue = cl1 == null ? string.Empty : cl1.Text;
                        var endValue = cl2 == null ? string.Empty : cl2.Text;
                        var lanXuatBan = clLanXuatBan == null ? string.Empty : clLanXuatBan.Text;
                        var loaiToKhai = DropLoaiToKhai.SelectedValue.ToString();
                        LoadGridView(loaiToKhai, beginValue, endValue, lanXuatBan);
                    }

                }
                else
                {
                    // Reached only after the user confirmed but no row held "True".
                    MessageBox.Show("Bạn chưa chọn tờ khai.");
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodInfo.GetCurrentMethod().Name, ex);
            }
        }

        private void cmdExit_Click(object sender, EventArgs e)
        {
            try
            {
                WinSettings.myHTKKSystems.formName = "";
                Close();
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodInfo.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>
        /// Accepts a file whose root Version attribute equals the running version, or one whose
        /// version has a folder under HISTORY. A missing attribute or unreadable file throws and
        /// yields false.
        /// </summary>
        private bool CheckVersion(string fileName)
        {
            try
            {
                var check = true;
                var doc = new XmlDocument();
                doc.LoadXml(HTKKFile.LoadFile(HTKKConfig.DATAFILES + "\\" + WinSettings.HTKKHeaderInfo.mst + "\\" + fileName));
                if (doc.LastChild.Attributes["Version"].Value != null)
                {
                    if (doc.LastChild.Attributes["Version"].Value != HTKKConfig.VERSION)
                    {
                        if (!Directory.Exists(HTKKConfig.HISTORY + "\\" + doc.LastChild.Attributes["Version"].Value))
                        {
                            check = false;
                        }
                    }
                }
                return check;
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodInfo.GetCurrentMethod().Name, ex);
                return false;
            }
        }

        /// <summary>
        /// Copies the search result into a new period record. It also applies per-form overrides: a
        /// two-character menu ID, forced period kinds, a full-year range for ID "30",
        /// new-establishment flags for "631" and "L11", and the CTDC/LNDC split for menus "47" and
        /// "K7".
        /// </summary>
        private HTKKPeriodInfo GetPeriodInfo(HTKKTraCuuInfo resultChecked, string fileName)
        {
            var result = new HTKKPeriodInfo();
            result.menuID = resultChecked.ID;
            // Longer IDs keep their first two characters, so "631" gives menu "63".
            if (resultChecked.ID.Length > 2)
                result.menuID = resultChecked.ID.Substring(0, 2);
            result.Nam = resultChecked.Year;
            result.TuNgay = resultChecked.TuNgay;
            result.DenNgay = resultChecked.DenNgay;
            result.TuThang = resultChecked.TuThang;
            result.DenThang = resultChecked.DenThang;
            result.Thang = resultChecked.Thang;
            result.Quy = resultChecked.Quy;
            result.Ngay = resultChecked.Ngay;
            result.NgayLapKHBS = resultChecked.NgayLapKHBS;
            result.DoanhNghiepHoatDongLienTuc = resultChecked.DoanhNghiepHoatDongLienTuc;
            result.TieuMucHachToanVal = resultChecked.TieuMucHachToan;
            result.NganhNgheKinhDoanh = resultChecked.TieuMucHachToan;
            result.LanXuatBan = resultChecked.LanXuatBan;
            result.tenCQTQuanLy = resultChecked.tenCQTQuanLy;
            result.maCQTQuanLy = resultChecked.maCQTQuanLy;
            result.KieuKyHoanThue = resultChecked.KieuKyHoanThue;
            result.ThuHo = resultChecked.ThuHo;
            result.MaHSDuAnDT = resultChecked.MaHSDuAnDT;

            // IDs "78" and "53" always open as yearly and "A1" and "A3" as quarterly, whatever
            // period kind the file recorded.
            if (resultChecked.ID == "78" || resultChecked.ID == "53")
                result.KieuKy = "Y";
            else if (resultChecked.ID == "A1" || resultChecked.ID == "A3")
                result.KieuKy = "Q";
            else
                result.KieuKy = resultChecked.KieuKy;
            //Sửa lỗi quyết toán thuế TNCN, nếu hiện TĐ 1 thì các tháng trong năm đều hiện TĐ 1

            if (resultChecked.ID == "30" && result.KieuKy == "Y")
            {

                // For ID "30" opened as yearly, the range is the whole stored year, for example
                // 01/01/2023 to 31/12/2023.
                result.TuNgay = "01/01/" + result.Nam;
                result.DenNgay = "31/12/" + result.Nam;
            }
            if (resultChecked.ID == "301" && result.KieuKy == "D_D")
            {
                result.KieuKy = "Q";
            }
            result.kyKKhai = resultChecked.KyKeKhai;
            result.LoaiToKhai = resultChecked.LoaiTK;
            result.VersionXML = resultChecked.VersionXML;
            if ((resultChecked.ID == "631" || resultChecked.ID == "L11")
                && !HTKKFormater.isNullString(resultChecked.Ngay))
            {
                // Existing keys are removed before Add, because Add would throw on a duplicate
                // key.
                if (result.dicVar.ContainsKey("CoSoMoiThanhLap")) result.dicVar.Remove("CoSoMoiThanhLap");
                result.dicVar.Add("CoSoMoiThanhLap", "true");
                if (result.dicVar.ContainsKey("NgayThanhLap")) result.dicVar.Remove("NgayThanhLap");
                result.dicVar.Add("NgayThanhLap", resultChecked.Ngay);
            }

            if (result.menuID == "47" || result.menuID == "K7")
            {
                string ctdc = "";
                // A true "A2_CTDC" selects CTDC and clears LNDC; anything else, including a
                // missing key, selects LNDC.
                resultChecked.dicVar.TryGetValue("A2_CTDC", out ctdc);
                if (ConvertHelpers.ConvertToBool(ctdc))
                {
                    result.CTDC = true;
                    result.LNDC = false;
                }
                else
                {
                    result.CTDC = false;
                    result.LNDC = true;
                }
                result.NgayChiaCTLN = resultChecked.KyKeKhai;
            }

            result.SoLan = resultChecked.Lan;
            result.DonViTinhMa = resultChecked.DonViTinhMa;
            result.DonViTinhTen = resultChecked.DonViTinhTen;
            result.MaTinh = resultChecked.maTinh;
            result.ToChucCNDNVonChuyenNhuong = resultChecked.ToChucCNDNVonChuyenNhuong;
            result.maCQTCapCuc = resultChecked.maCQTCapCuc;
            result.tenCQTCapCuc = resultChecked.tenCQTCapCuc;
            result.TenTinh = resultChecked.tenTinh;

            return result;
        }		

        private void chkAll_CheckedChanged(object sender, EventArgs e)
        {
            // Clears the grid-click flag whenever the header box changes, so the next user click
            // on it applies to all rows.
            isEventContent = false;
        }

        /// <summary>
        /// Toggles the clicked check cell between the strings "false" and "True"; any value other
        /// than exactly "false" becomes "false". The header box is then checked only when no row
        /// still holds "false".
        /// </summary>
        private void grv_listTable_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            var chkAllFalse = false;
            isEventContent = true;
            if (e.ColumnIndex == 1)
            {
                DataGridViewRow row = grv_listTable.Rows[e.RowIndex];
                if (row.Cells[e.ColumnIndex].Value.ToString() == "false")
                    row.Cells[e.ColumnIndex].Value = "True";
                else
                    row.Cells[e.ColumnIndex].Value = "false";
                foreach (DataGridViewRow rows in grv_listTable.Rows)
                {
                    if(rows.Cells[e.ColumnIndex].Value.ToString()== "false")
                    {
                        chkAllFalse = true;
                        break;
                    }
                }
                if (chkAllFalse) chkAll.Checked = false;
                else chkAll.Checked = true;
            }
            
        }
        // Cột chọn giữ chuỗi "True"/"false": ô check box của Mono chỉ vẽ dấu tích cho giá trị bool hoặc CheckState.
        private void grv_listTable_CellPainting(object sender, DataGridViewCellPaintingEventArgs e)
        {
            // Only data cells of the check column that hold a string are drawn here; header cells
            // and non-string values keep default painting.
            if (e.ColumnIndex != 1 || e.RowIndex < 0 || !(e.Value is string)) return;
            e.Paint(e.ClipBounds, e.PaintParts & ~DataGridViewPaintParts.ContentForeground);
            // The 13-pixel box is centred in the cell: a cell 50 wide and 22 high puts it 18
            // pixels from the left and 4 from the top.
            CheckBoxRenderer.DrawCheckBox(e.Graphics, new Point(e.CellBounds.X + (e.CellBounds.Width - 13) / 2, e.CellBounds.Y + (e.CellBounds.Height - 13) / 2),
                e.Value.ToString() == "True" ? System.Windows.Forms.VisualStyles.CheckBoxState.CheckedNormal : System.Windows.Forms.VisualStyles.CheckBoxState.UncheckedNormal);
            // Marking the event handled stops the grid from painting the cell content again over
            // the drawn box.
            e.Handled = true;
        }
        /// <summary>
        /// Sets every row's check cell to "True" or "false" to match the header box, unless a grid
        /// click raised this change.
        /// </summary>
        private void chkAll_Click(object sender, EventArgs e)
        {
            if (isEventContent) return;
            if (chkAll.Checked == true)
            {
                foreach (DataGridViewRow rows in grv_listTable.Rows)
                {
                   rows.Cells[1].Value = "True";
                }
            }
            else
            {
                foreach (DataGridViewRow rows in grv_listTable.Rows)
                {
                    rows.Cells[1].Value = "false";
                }
            }
			isEventContent = false;
        }

        private void grv_listTable_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            
        }

        /// <summary>
        /// A group whose value has a '$' list narrows dictData to the form types whose first two
        /// key characters appear in that list, with no all-types entry. Any key not in dicSacThue,
        /// such as "-1", restores the full set with that entry.
        /// </summary>
        private void DropSacThue_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                if (DropSacThue.SelectedValue != null)
                {
                    string key = DropSacThue.SelectedValue.ToString();
                    if (dicSacThue.ContainsKey(key))
                    {
                        string value = dicSacThue[key];
                        // A group value without '$' returns early and leaves both lists as they
                        // were.
                        if (value.IndexOf('$') == -1)
                            return;
                        value = value.Substring(value.IndexOf('$'));
                        isFisrtLoad = false;
                        dictData = new Dictionary<string, HTKKTraCuuInfo>();

                        foreach (KeyValuePair<string, HTKKTraCuuInfo> kvp in dictDataFull)
                        {
                            string key_ = kvp.Key.Substring(0, 2);
                            // The tail starts with '$', so any real match sits past index 0. Key
                            // "011" keeps its entry when "01" appears in "$01$02".
                            if (value.IndexOf(key_) > 0)
                            {
                                dictData.Add(kvp.Key, kvp.Value);
                            }
                        }
                        LoadDropLoaiToKhai(dictData);
                        ListDataTableFile = HTKKFile.GetDataTableFilesInDirectory(HTKKConfig.DATAFILES + "\\" + WinSettings.HTKKHeaderInfo.mst);
                    }
                    else
                    {
                        // The shared full dictionary is reused, not copied, so the all-types list
                        // is back to the exact set loaded in the constructor.
                        isFisrtLoad = true;
                        dictData = dictDataFull;
                        if (dictData.Count > 0)
                        {
                            LoadDropLoaiToKhai(dictData);
                            ListDataTableFile = HTKKFile.GetDataTableFilesInDirectory(HTKKConfig.DATAFILES + "\\" + WinSettings.HTKKHeaderInfo.mst);
                        }
                    }
                }


            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodInfo.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>
        /// Swallowing key presses limits the tax group to choices from the list.
        /// </summary>
        private void DropSacThue_KeyPress(object sender, KeyPressEventArgs e)
        {
            e.Handled = true;
        }

        private void DropLoaiToKhai_Enter(object sender, EventArgs e)
        {

        }

        #region"Khai tiếp"
        /// <summary>
        /// Writes a default range ending at the current period and starting one year earlier,
        /// shaped for the period kind. In May 2024 this gives "05/2023"–"05/2024" for monthly,
        /// "02/2023"–"02/2024" for quarterly and "01/2023"–"01/2024" for half-yearly. Daily kinds
        /// give "15/05/2023"–"15/05/2024" on the 15th, and any other kind gives "2023"–"2024".
        /// </summary>
        private void loadKyTraCuu(string loaiTK)
        {
            try
            {
                Control ctlStartDate = FormProcess.FindControl(panelLoadControls.Controls[0], "txtBegin");
                Control ctlEndDate = FormProcess.FindControl(panelLoadControls.Controls[0], "txtEnd");
                string txtbegindate = "";
                string txtenddate = "";

                switch (loaiTK)
                {
                    case "M":
                        txtbegindate = DateTime.Now.ToString("MM") + "/" + (DateTime.Now.Year - 1);
                        txtenddate = DateTime.Now.ToString("MM") + "/" + DateTime.Now.Year;
                        break;
                    case "Q":
                        if (DateTime.Now.Month <= 12 && DateTime.Now.Month > 9)
                        {
                            txtbegindate = "04/" + (DateTime.Now.Year - 1);
                            txtenddate = "04/" + DateTime.Now.Year;
                        }
                        if (DateTime.Now.Month <= 9 && DateTime.Now.Month > 6)
                        {
                            txtbegindate = "03/" + (DateTime.Now.Year - 1);
                            txtenddate = "03/" + DateTime.Now.Year;
                        }
                        if (DateTime.Now.Month <= 6 && DateTime.Now.Month > 3)
                        {
                            txtbegindate = "02/" + (DateTime.Now.Year - 1);
                            txtenddate = "02/" + DateTime.Now.Year;
                        }
                        if (DateTime.Now.Month <= 3 && DateTime.Now.Month > 0)
                        {
                            txtbegindate = "01/" + (DateTime.Now.Year - 1);
                            txtenddate = "01/" + DateTime.Now.Year;
                        }
                        break;
                    case "K":
                        if (DateTime.Now.Month <= 12 && DateTime.Now.Month > 6)
                        {
                            txtbegindate = "02/" + (DateTime.Now.Year - 1);
                            txtenddate = "02/" + DateTime.Now.Year;
                        }
                        if (DateTime.Now.Month <= 6 && DateTime.Now.Month > 0)
                        {
                            txtbegindate = "01/" + (DateTime.Now.Year - 1);
                            txtenddate = "01/" + DateTime.Now.Year;
                        }
                        break;
                    case "D":
                        txtbegindate = DateTime.Now.ToString("dd") + "/" + DateTime.Now.ToString("MM") + "/" + (DateTime.Now.Year - 1);
                        txtenddate = DateTime.Now.ToString("dd/MM/yyyy");
                        break;
                    case "D_D":
                        txtbegindate = DateTime.Now.ToString("dd") + "/" + DateTime.Now.ToString("MM") + "/" + (DateTime.Now.Year - 1);
                        txtenddate = DateTime.Now.ToString("dd/MM/yyyy");
                        break;
                    case "D_Y":
                        txtbegindate = DateTime.Now.ToString("dd") + "/" + DateTime.Now.ToString("MM") + "/" + (DateTime.Now.Year - 1);
                        txtenddate = DateTime.Now.ToString("dd/MM/yyyy");
                        break;
                    default:
                        txtbegindate = (DateTime.Now.Year - 1).ToString();
                        txtenddate = DateTime.Now.Year.ToString();
                        break;
                }
               
                SetValueControlByName(txtbegindate, "txtBegin", panelLoadControls.Controls[0]);
                SetValueControlByName(txtenddate, "txtEnd", panelLoadControls.Controls[0]);

            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodInfo.GetCurrentMethod().Name, ex);
            }
        }
        /// <summary>
        /// Looks only at direct children of the given parent and writes only into a MaskedTextBox
        /// with that name; other control types are left untouched.
        /// </summary>
        public static void SetValueControlByName(string value, string nameCtl, Control parent)
        {
            try
            {
                foreach (Control ctlChill in parent.Controls)
                {
                    if (!HTKKFormater.isNullString(nameCtl) && ctlChill.Name.Equals(nameCtl))
                    {
                        if (ctlChill is MaskedTextBox)
                        {
                            ctlChill.Text = value;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodInfo.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>
        /// Shows or hides every direct child of the period control, labels included.
        /// </summary>
        public static void SetDisplayKy(Control parent, bool display)
        {
            try
            {
                foreach (Control ctlChill in parent.Controls)
                {
                    ctlChill.Visible = display;
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodInfo.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>
        /// Exchange sort by first date number, ascending. An item with no dates at position j is
        /// swapped into position i and then stays there. For [A(5), B(none), C(3)] the result is
        /// [B, C, A], so undated items come first.
        /// </summary>
        public static void orderByListDataFile(List<HTKKTraCuuInfo> listDataTableFileSelect)
        {
            var check = 0;
            try
            {
                for (int i = 0; i < listDataTableFileSelect.Count; i++)
                {
                    var tmp = i;
                    for (var j = i; j < listDataTableFileSelect.Count; j++)
                    {
                        check = j;
                        if (listDataTableFileSelect[i].ListDateNumber.Count == 0)
                        {
                            continue;
                        }
                        if (listDataTableFileSelect[j].ListDateNumber.Count == 0 ||
                            listDataTableFileSelect[i].ListDateNumber[0] >
                            listDataTableFileSelect[j].ListDateNumber[0])
                        {
                            var tmp1 = new HTKKTraCuuInfo();
                            tmp1 = listDataTableFileSelect[j];
                            listDataTableFileSelect[j] =listDataTableFileSelect[i];
                            listDataTableFileSelect[i] = tmp1;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodInfo.GetCurrentMethod().Name, ex);
            }
        }

        #endregion
        #region
        /// <summary>
        /// Second stage of the chained conversions: GTGT files brought to 240 and 04_GTGT brought
        /// to 241 earlier in the constructor now go to 250. The other listed files go from 216 to
        /// 250 through both the main and the KHBS converters.
        /// </summary>
        private void convertDL_MGT_ND92()
        {
            try
            {
                string convert = "";
                string versionFrom = "";
                string versionTo = "";

                convert = "01_GTGT~01_5_GTGT~01_6_GTGT~01_7_GTGT~01_1_TD_GTGT~01_2_TD_GTGT";
                versionFrom = "240";
                versionTo = "250";
                WinFnProcess.ConverDataVersion(convert, versionFrom, versionTo);

                convert = "01_GTGT~01_5_GTGT~01_6_GTGT~01_7_GTGT~01_1_TD_GTGT~01_2_TD_GTGT~KHBS_01_GTGT";
                versionFrom = "240";
                versionTo = "250";
                WinFnProcess.ConverDataVersionKHBS(convert, versionFrom, versionTo);

                convert = "04_GTGT";
                versionFrom = "241";
                versionTo = "250";
                WinFnProcess.ConverDataVersion(convert, versionFrom, versionTo);

                convert = "04_GTGT~KHBS_04_GTGT";
                versionFrom = "241";
                versionTo = "250";
                WinFnProcess.ConverDataVersionKHBS(convert, versionFrom, versionTo);

                convert = "01_CNKD~01_1_CNKD";
                versionFrom = "216";
                versionTo = "250";//250
                WinFnProcess.ConverDataVersion(convert, versionFrom, versionTo);
                WinFnProcess.ConverDataVersionKHBS(convert, versionFrom, versionTo);

                convert = "01BC_SDHD_CNKD";
                versionFrom = "216";
                versionTo = "250";//250
                WinFnProcess.ConverDataVersion(convert, versionFrom, versionTo);
                WinFnProcess.ConverDataVersionKHBS(convert, versionFrom, versionTo);


                convert = "01_XSBHDC~01_1_XSBHDC";
                versionFrom = "216";
                versionTo = "250";//250
                WinFnProcess.ConverDataVersion(convert, versionFrom, versionTo);
                WinFnProcess.ConverDataVersionKHBS(convert, versionFrom, versionTo);

                convert = "01_TTS~01_1_TTS";
                versionFrom = "216";
                versionTo = "250";//250
                WinFnProcess.ConverDataVersion(convert, versionFrom, versionTo);
                WinFnProcess.ConverDataVersionKHBS(convert, versionFrom, versionTo);

                convert = "01_TKN_BHXSDC";
                versionFrom = "216";
                versionTo = "250";//250
                WinFnProcess.ConverDataVersion(convert, versionFrom, versionTo);
                WinFnProcess.ConverDataVersionKHBS(convert, versionFrom, versionTo);
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodInfo.GetCurrentMethod().Name, ex);
            }
        }
        #endregion

        /// <summary>
        /// Releases the designer container before the base form's own cleanup.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Handlers read grid cells by position, so the column order here matters: 0 is STT, 1 is
        /// the check column, 2 is the ID and 3 is the file name. The hidden DataFile column is read
        /// by name when deleting. Each DataPropertyName must match a column of the table from
        /// GetDataTable.
        /// </summary>
        private void InitializeComponent()
        {
            DataGridViewCellStyle rowsCellStyle = new DataGridViewCellStyle();
            DataGridViewCellStyle sttCellStyle = new DataGridViewCellStyle();
            DataGridViewCellStyle kyCellStyle = new DataGridViewCellStyle();
            DataGridViewCellStyle khauTruCellStyle = new DataGridViewCellStyle();
            DataGridViewCellStyle phaiNopCellStyle = new DataGridViewCellStyle();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmTraCuuToKhai));
            this.groupBox1 = new GroupBox();
            this.label2 = new Label();
            this.DropSacThue = new ComboBox();
            this.label1 = new Label();
            this.DropLoaiToKhai = new ComboBox();
            this.groupBox2 = new GroupBox();
            this.panelLoadControls = new Panel();
            this.groupBox3 = new GroupBox();
            this.chkAll = new CheckBox();
            this.grv_listTable = new DataGridView();
            this.Column8 = new DataGridViewTextBoxColumn();
            this.Column5 = new DataGridViewCheckBoxColumn();
            this.Column7 = new DataGridViewTextBoxColumn();
            this.Column6 = new DataGridViewTextBoxColumn();
            this.VersionAPP = new DataGridViewTextBoxColumn();
            this.VersionXML = new DataGridViewTextBoxColumn();
            this.Column2 = new DataGridViewTextBoxColumn();
            this.LoaiTK = new DataGridViewTextBoxColumn();
            this.Column1 = new DataGridViewTextBoxColumn();
            this.lanBS = new DataGridViewTextBoxColumn();
            this.Column3 = new DataGridViewTextBoxColumn();
            this.Column4 = new DataGridViewTextBoxColumn();
            this.DataFile = new DataGridViewTextBoxColumn();
            this.btnDelete = new Button();
            this.cmdExit = new Button();
            this.btnOpen = new Button();
            this.btnTraCuu = new Button();
            this.panel1 = new Panel();
            this.label3 = new Label();
            this.panel2 = new Panel();
            this.label5 = new Label();
            this.label4 = new Label();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.groupBox3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.grv_listTable)).BeginInit();
            this.panel1.SuspendLayout();
            this.panel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.label2);
            this.groupBox1.Controls.Add(this.DropSacThue);
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Controls.Add(this.DropLoaiToKhai);
            this.groupBox1.Location = new Point(9, 27);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new Size(477, 74);
            this.groupBox1.TabIndex = 0;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Chọn loại tờ khai";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new Point(24, 22);
            this.label2.Name = "label2";
            this.label2.Size = new Size(65, 13);
            this.label2.TabIndex = 3;
            this.label2.Text = "Loại tờ khai:";
            // 
            // DropSacThue
            // 
            this.DropSacThue.FormattingEnabled = true;
            this.DropSacThue.Location = new Point(88, 17);
            this.DropSacThue.Name = "DropSacThue";
            this.DropSacThue.Size = new Size(369, 21);
            this.DropSacThue.TabIndex = 1;
            this.DropSacThue.SelectedIndexChanged += new EventHandler(this.DropSacThue_SelectedIndexChanged);
            this.DropSacThue.KeyPress += new KeyPressEventHandler(this.DropSacThue_KeyPress);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new Point(24, 49);
            this.label1.Name = "label1";
            this.label1.Size = new Size(64, 13);
            this.label1.TabIndex = 1;
            this.label1.Text = "Tên tờ khai:";
            // 
            // DropLoaiToKhai
            // 
            this.DropLoaiToKhai.FormattingEnabled = true;
            this.DropLoaiToKhai.Location = new Point(88, 45);
            this.DropLoaiToKhai.Name = "DropLoaiToKhai";
            this.DropLoaiToKhai.Size = new Size(369, 21);
            this.DropLoaiToKhai.TabIndex = 2;
            this.DropLoaiToKhai.SelectedIndexChanged += new EventHandler(this.DropLoaiToKhai_SelectedIndexChanged);
            this.DropLoaiToKhai.Enter += new EventHandler(this.DropLoaiToKhai_Enter);
            this.DropLoaiToKhai.KeyPress += new KeyPressEventHandler(this.DropLoaiToKhai_KeyPress);
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.panelLoadControls);
            this.groupBox2.Location = new Point(495, 26);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new Size(522, 75);
            this.groupBox2.TabIndex = 3;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Chọn kỳ tính thuế";
            // 
            // panelLoadControls
            // 
            this.panelLoadControls.Dock = DockStyle.Fill;
            this.panelLoadControls.Location = new Point(3, 16);
            this.panelLoadControls.Name = "panelLoadControls";
            this.panelLoadControls.Size = new Size(516, 56);
            this.panelLoadControls.TabIndex = 0;
            // 
            // groupBox3
            // 
            this.groupBox3.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom)
                        | AnchorStyles.Left)
                        | AnchorStyles.Right)));
            this.groupBox3.Controls.Add(this.chkAll);
            this.groupBox3.Controls.Add(this.grv_listTable);
            this.groupBox3.Location = new Point(10, 105);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new Size(1007, 349);
            this.groupBox3.TabIndex = 10;
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = "Kết quả";
            // 
            // chkAll
            // 
            this.chkAll.AutoSize = true;
            this.chkAll.Location = new Point(68, 22);
            this.chkAll.Name = "chkAll";
            this.chkAll.Size = new Size(15, 14);
            this.chkAll.TabIndex = 21;
            this.chkAll.UseVisualStyleBackColor = true;
            this.chkAll.CheckedChanged += new EventHandler(this.chkAll_CheckedChanged);
            this.chkAll.Click += new EventHandler(this.chkAll_Click);
            // 
            // grv_listTable
            // 
            this.grv_listTable.AllowUserToAddRows = false;
            this.grv_listTable.AllowUserToDeleteRows = false;
            this.grv_listTable.AllowUserToResizeColumns = false;
            this.grv_listTable.AllowUserToResizeRows = false;
            this.grv_listTable.AutoSizeRowsMode = DataGridViewAutoSizeRowsMode.AllCells;
            this.grv_listTable.BackgroundColor = Color.White;
            this.grv_listTable.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.grv_listTable.Columns.AddRange(new DataGridViewColumn[] {
            this.Column8,
            this.Column5,
            this.Column7,
            this.Column6,
            this.VersionAPP,
            this.VersionXML,
            this.Column2,
            this.LoaiTK,
            this.Column1,
            this.lanBS,
            this.Column3,
            this.Column4,
            this.DataFile});
            this.grv_listTable.Location = new Point(8, 18);
            this.grv_listTable.Name = "grv_listTable";
            this.grv_listTable.RowHeadersVisible = false;
            rowsCellStyle.WrapMode = DataGridViewTriState.True;
            this.grv_listTable.RowsDefaultCellStyle = rowsCellStyle;
            this.grv_listTable.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            this.grv_listTable.Size = new Size(993, 325);
            this.grv_listTable.TabIndex = 20;
            this.grv_listTable.CellClick += new DataGridViewCellEventHandler(this.grv_listTable_CellClick);
            this.grv_listTable.CellContentClick += new DataGridViewCellEventHandler(this.grv_listTable_CellContentClick);
            this.grv_listTable.CellPainting += new DataGridViewCellPaintingEventHandler(this.grv_listTable_CellPainting);
            // 
            // Column8
            // 
            this.Column8.DataPropertyName = "STT";
            sttCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            this.Column8.DefaultCellStyle = sttCellStyle;
            this.Column8.HeaderText = "STT";
            this.Column8.Name = "Column8";
            this.Column8.Width = 40;
            // 
            // Column5
            // 
            this.Column5.DataPropertyName = "CheckValue";
            this.Column5.HeaderText = "";
            this.Column5.Name = "Column5";
            this.Column5.ReadOnly = true; // chỉ grv_listTable_CellContentClick đổi dấu chọn: ô check box của Mono giữ giá trị sửa riêng và ghi nó đè lên khi rời ô
            this.Column5.Width = 50;
            // 
            // Column7
            // 
            this.Column7.DataPropertyName = "ID";
            this.Column7.HeaderText = "ID";
            this.Column7.Name = "Column7";
            this.Column7.Visible = false;
            // 
            // Column6
            // 
            this.Column6.DataPropertyName = "FileName";
            this.Column6.HeaderText = "FileName";
            this.Column6.Name = "Column6";
            this.Column6.Visible = false;
            // 
            // VersionAPP
            // 
            this.VersionAPP.DataPropertyName = "VersionAPP";
            this.VersionAPP.HeaderText = "Phiên bản ứng dụng";
            this.VersionAPP.Name = "VersionAPP";
            this.VersionAPP.Visible = false;
            // 
            // VersionXML
            // 
            this.VersionXML.DataPropertyName = "VersionXML";
            this.VersionXML.HeaderText = "Phiên bản XML";
            this.VersionXML.Name = "VersionXML";
            this.VersionXML.Visible = false;
            // 
            // Column2
            // 
            this.Column2.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            this.Column2.DataPropertyName = "Caption";
            this.Column2.HeaderText = "Tên tờ khai";
            this.Column2.Name = "Column2";
            this.Column2.ReadOnly = true;
            // 
            // LoaiTK
            // 
            this.LoaiTK.DataPropertyName = "LoaiTK";
            this.LoaiTK.HeaderText = "Loại tờ khai";
            this.LoaiTK.Name = "LoaiTK";
            this.LoaiTK.Visible = false;
            // 
            // Column1
            // 
            this.Column1.DataPropertyName = "KyTinhThueShow";
            kyCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            this.Column1.DefaultCellStyle = kyCellStyle;
            this.Column1.HeaderText = "Kỳ tính thuế";
            this.Column1.Name = "Column1";
            this.Column1.Width = 150;
            // 
            // lanBS
            // 
            this.lanBS.DataPropertyName = "Lan";
            this.lanBS.HeaderText = "Lần bổ sung";
            this.lanBS.Name = "lanBS";
            this.lanBS.Width = 95;
            // 
            // Column3
            // 
            this.Column3.DataPropertyName = "ThueKhauTru";
            khauTruCellStyle.Alignment = DataGridViewContentAlignment.MiddleRight;
            this.Column3.DefaultCellStyle = khauTruCellStyle;
            this.Column3.HeaderText = "Thuế khấu trừ";
            this.Column3.Name = "Column3";
            this.Column3.Width = 120;
            // 
            // Column4
            // 
            this.Column4.DataPropertyName = "ThuePhaiNop";
            phaiNopCellStyle.Alignment = DataGridViewContentAlignment.MiddleRight;
            this.Column4.DefaultCellStyle = phaiNopCellStyle;
            this.Column4.HeaderText = "Thuế phải nộp";
            this.Column4.Name = "Column4";
            this.Column4.Width = 120;
            // 
            // DataFile
            // 
            this.DataFile.DataPropertyName = "DataFile";
            this.DataFile.HeaderText = "DataFile";
            this.DataFile.Name = "DataFile";
            this.DataFile.Visible = false;
            // 
            // btnDelete
            // 
            this.btnDelete.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
            this.btnDelete.ImageAlign = ContentAlignment.MiddleLeft;
            this.btnDelete.Location = new Point(827, 461);
            this.btnDelete.Name = "btnDelete";
            this.btnDelete.Size = new Size(91, 30);
            this.btnDelete.TabIndex = 8;
            this.btnDelete.Text = "&Xóa";
            this.btnDelete.UseVisualStyleBackColor = true;
            this.btnDelete.Click += new EventHandler(this.btnDelete_Click);
            // 
            // cmdExit
            // 
            this.cmdExit.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
            this.cmdExit.ImageAlign = ContentAlignment.MiddleLeft;
            this.cmdExit.Location = new Point(923, 461);
            this.cmdExit.Name = "cmdExit";
            this.cmdExit.Size = new Size(91, 30);
            this.cmdExit.TabIndex = 9;
            this.cmdExit.Text = "&Thoát";
            this.cmdExit.UseVisualStyleBackColor = true;
            this.cmdExit.Click += new EventHandler(this.cmdExit_Click);
            // 
            // btnOpen
            // 
            this.btnOpen.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
            this.btnOpen.Location = new Point(731, 461);
            this.btnOpen.Name = "btnOpen";
            this.btnOpen.Size = new Size(91, 30);
            this.btnOpen.TabIndex = 7;
            this.btnOpen.Text = "&Mở";
            this.btnOpen.UseVisualStyleBackColor = true;
            this.btnOpen.Click += new EventHandler(this.btnOpen_Click);
            // 
            // btnTraCuu
            // 
            this.btnTraCuu.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
            this.btnTraCuu.Location = new Point(634, 461);
            this.btnTraCuu.Name = "btnTraCuu";
            this.btnTraCuu.Size = new Size(91, 30);
            this.btnTraCuu.TabIndex = 6;
            this.btnTraCuu.Text = "Tra &cứu";
            this.btnTraCuu.UseVisualStyleBackColor = true;
            this.btnTraCuu.Click += new EventHandler(this.btnTraCuu_Click);
            // 
            // panel1
            // 
            this.panel1.BackgroundImage = ((Image)(resources.GetObject("panel1.BackgroundImage")));
            this.panel1.BackgroundImageLayout = ImageLayout.Stretch;
            this.panel1.Controls.Add(this.label3);
            this.panel1.Location = new Point(2, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new Size(1015, 21);
            this.panel1.TabIndex = 25;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.BackColor = Color.Transparent;
            this.label3.Font = new Font("Tahoma", 9.75F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.label3.ForeColor = Color.White;
            this.label3.Location = new Point(13, 3);
            this.label3.Name = "label3";
            this.label3.Size = new Size(168, 16);
            this.label3.TabIndex = 0;
            this.label3.Text = "Tra cứu thông tin tờ khai";
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.label5);
            this.panel2.Controls.Add(this.label4);
            this.panel2.Location = new Point(14, 460);
            this.panel2.Name = "panel2";
            this.panel2.Size = new Size(469, 44);
            this.panel2.TabIndex = 26;
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new Point(5, 24);
            this.label5.Name = "label5";
            this.label5.Size = new Size(275, 13);
            this.label5.TabIndex = 1;
            this.label5.Text = "(*) Xóa: Ứng dụng hỗ trợ xóa các tờ khai được tích chọn";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new Point(5, 6);
            this.label4.Name = "label4";
            this.label4.Size = new Size(261, 13);
            this.label4.TabIndex = 0;
            this.label4.Text = "(*) Mở:  Ứng dụng hỗ trợ mở một tờ khai được bôi màu";
            // 
            // frmTraCuuToKhai
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(1025, 510);
            this.ControlBox = false;
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.btnDelete);
            this.Controls.Add(this.cmdExit);
            this.Controls.Add(this.btnOpen);
            this.Controls.Add(this.btnTraCuu);
            this.Controls.Add(this.groupBox3);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.groupBox1);
            this.FormBorderStyle = FormBorderStyle.None;
            this.Name = "frmTraCuuToKhai";
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "`";
            this.Load += new EventHandler(this.frmTraCuuToKhai_Load);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.grv_listTable)).EndInit();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
#pragma warning restore 612
