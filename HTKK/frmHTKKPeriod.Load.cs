/*
 * Runs when the tax-period form loads. It first runs a fixed sequence of data-file repairs and
 * version conversions through WinFnProcess, then applies any extra conversions listed in
 * ConvertVersion.xml. It then uses strKieuKy to pick one SetLayout routine, which shows or hides
 * the form's panels. After that it sets default values and, for some menuIDs, fills combo boxes
 * from catalogue XML files, centres the form and binds the appendix spread. The chosen layout
 * decides whether pnVT2_PhuLucKeKhai is visible, and that visibility decides whether
 * LoadPhuLucSpread runs. The load handler logs and swallows exceptions; LoadPhuLucSpread logs and
 * rethrows them.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml;
using System.Drawing;
using System.IO;
using System;
using FarPoint.Win.Spread;

using System.Management;
using Microsoft.Win32;
using System.Text.RegularExpressions;

using TAX.HTKK.Utilities.Core;



namespace HTKK
{
    public partial class frmHTKKPeriod : System.Windows.Forms.Form
    {
        /// <summary>
        /// Load handler. The order matters: conversions run before layout, layout runs before
        /// SetDefaultValues, and the appendix spread is bound only after layout has set
        /// pnVT2_PhuLucKeKhai's visibility. Two kinds of early return hide the form and skip the
        /// later steps: strKieuKy "0", and menuID 66 or 52.
        /// </summary>
        private void frmHTKKPeriod_Load(object sender, System.EventArgs e)
        {
            // Everything sits in one try. The first exception anywhere is logged by the catch at
            // the bottom, and every later step is skipped, such as layout, defaults, combo binding
            // or centring. The form is then left in whatever state it had reached.
            try
            {
                //Fix loi doi ten file xml bi loi
                if (WinSettings.MenuID == "T6")                
                    WinFnProcess.RenameDatafileIfError();

                // These repair calls are unconditional. They run on every load, whatever menuID or
                // strKieuKy is selected.
                WinFnProcess.Createa_PL_KHBS();
                WinFnProcess.FixDatafileConfig_03_3C_TNDN_TT80();
                WinFnProcess.FixFileNameKHBS_01_GTGT_TT80();
                WinFnProcess.FixFileNameKHBS_02_TTDB_TT80();

                // The same helper is called for four data file names, each with the same second
                // argument "251".
                WinFnProcess.FixFileNameThangToiNgay("02_PBVMT_TT80", "251");
                WinFnProcess.FixFileNameThangToiNgay("02_PH_TT80", "251");
                WinFnProcess.FixFileNameThangToiNgay("02_TAIN_TT80", "251");
                WinFnProcess.FixFileNameThangToiNgay("02_1_TAIN_TT80", "251");
                // The year-based variant of the rename is applied to two data files with the same
                // "251" argument.
                WinFnProcess.FixFileNameNamToiNgay("04_TNDN_TT80", "251");
                WinFnProcess.FixFileNameNamToiNgay("04_2_MGT_TNDN_TT80", "251");
                // Cell IDs go in as one comma-separated string, here four IDs for the same data
                // file and argument as the line above.
                WinFnProcess.RemoveCellById("04_TNDN_TT80", "251", "AI_21,AJ_21,S_27,CR_27");

                WinFnProcess.FixFileDauKhiLoaiTien();
                // Two element paths, both under TTDuAnDauTu, are passed to FixPathStatic for
                // 02_GTGT with "241".
                WinFnProcess.FixPathStatic("02_GTGT", "241", "HSoThueDTu/HSoKhaiThue/CTieuTKhaiChinh/TTDuAnDauTu/diaChiThucHienDuAn", "HSoThueDTu/HSoKhaiThue/CTieuTKhaiChinh/TTDuAnDauTu/soNha");
                
                // Catalogue - BBBB
                WinFnProcess.ConvertCatalogue_BVMT_CF();

                //Lay thong tin de goi tinh nang chuyen doi phien ban
                string datafilenames = "03_TNDN" 
                                       + "~" + "03_1A_TNDN" 
                                       + "~" + "03_1B_TNDN" 
                                       + "~" + "03_1C_TNDN" 
                                       + "~" + "03_2A_TNDN"
                                       + "~" + "03_2B_TNDN"
                                       + "~" + "03_3A_TNDN"
                                       + "~" + "03_3B_TNDN"
                                       + "~" + "03_3C_TNDN"
                                       + "~" + "03_4_TNDN"
                                       + "~" + "03_5_TNDN"
                                       + "~" + "03_6_TNDN"
                                       + "~" + "03_7_TNDN"
                                       + "~" + "03_8_TNDN"
                                       + "~" + "03_9_TD_TNDN"
                                       + "~" + "03_02_TNDN"
                                       + "~" + "03_01_ND20_TNDN"
                                       + "~" + "03_02_ND20_TNDN"
                                       + "~" + "03_03_ND20_TNDN"
                                       + "~" + "03_04_ND20_TNDN"
                                       + "~" + "KHBS_03_TNDN";
                // Versions are passed as strings. datafilenames is one '~'-separated list, and the
                // whole joined string goes to the converter in a single call.
                string oldVersion = "231";
                string newVersion = "239";
                // This list includes KHBS_03_TNDN, so the general converter also covers that file
                // for 231 to 239.
                WinFnProcess.ConverDataVersion(datafilenames, oldVersion, newVersion);

                // This inner try keeps a bad ConvertVersion.xml from aborting the load. A failure
                // logs, stops the remaining items and continues with the FixStt calls below.
                try
                {
                    // The path is built from HTKKConfig.INTERFACE_INI plus the fixed file name.
                    string convertVersionXml = HTKKConfig.INTERFACE_INI + "\\" + "ConvertVersion.xml";
                    XmlDocument xmlDoc = new XmlDocument();
                    // A null XmlResolver stops XmlDocument from fetching external DTDs or entities
                    // while loading.
                    xmlDoc.XmlResolver = null;
                    // When the file is absent, the whole section is skipped silently and no extra
                    // conversions run.
                    if (File.Exists(convertVersionXml))
                    {
                        xmlDoc.Load(convertVersionXml);
                        // Each <Item> element anywhere in the document describes one conversion,
                        // and items are processed in document order.
                        XmlNodeList items = xmlDoc.GetElementsByTagName("Item");
                        foreach (XmlNode item in items)
                        {
                            #region Convert

                            // DataFileName, VersionXmlOld, VersionXmlNew and ConvertType are
                            // required. If any is missing, the indexer returns null and .Value
                            // throws; the inner catch then abandons this and all later items.
                            string datafilenamecv = item.Attributes["DataFileName"].Value;
                            string oldVersioncv = item.Attributes["VersionXmlOld"].Value;
                            string newVersioncv = item.Attributes["VersionXmlNew"].Value;
                            string convertType = item.Attributes["ConvertType"].Value;
                            // The two KHBS version attributes are optional and default to an empty
                            // string.
                            string oldKHVersioncv = item.Attributes["VersionXmlKHBSOld"] == null ? "" : item.Attributes["VersionXmlKHBSOld"].Value;
                            string newKHVersioncv = item.Attributes["VersionXmlKHBSNew"] == null ? "" : item.Attributes["VersionXmlKHBSNew"].Value;

                            // InsertSection defaults to -1 when absent. A non-numeric value makes
                            // Convert.ToInt32 throw, which the inner catch handles like a missing
                            // required attribute.
                            int insertsection = item.Attributes["InsertSection"] == null ? -1 : Convert.ToInt32(item.Attributes["InsertSection"].Value);
                            // Restart defaults to 0 and is inferred as int from the ternary.
                            var restart = item.Attributes["Restart"] == null ? 0 : Convert.ToInt32(item.Attributes["Restart"].Value);
                            // VersionApp defaults to -1 when absent.
                            int versionApp = item.Attributes["VersionApp"] == null ? -1 : Convert.ToInt32(item.Attributes["VersionApp"].Value);
                            // isRemoveBK is true only when NoRemoveAfterBK exists and equals
                            // exactly "1". For example, "1" gives true, while "true", "01" or a
                            // missing attribute all give false.
                            bool isRemoveBK = item.Attributes["NoRemoveAfterBK"] != null && item.Attributes["NoRemoveAfterBK"].Value == "1";
                            // Prefix defaults to an empty string.
                            string prefix = item.Attributes["Prefix"] != null ? item.Attributes["Prefix"].Value : "";

                            // All eleven values go to ConverDataVersionCommon in this fixed order,
                            // one call per item.
                            WinFnProcess.ConverDataVersionCommon(datafilenamecv, oldVersioncv, newVersioncv, convertType, insertsection, restart, oldKHVersioncv, newKHVersioncv, versionApp, isRemoveBK, prefix);

                            #endregion
                        }
                    }
                }
                catch (Exception exCov)
                {
                    // The log entry carries the name of the running method, found by reflection,
                    // together with the exception.
                    HTKKFile.Log(System.Reflection.MethodBase.GetCurrentMethod().Name, exCov);
                }

                // These two files are passed cycle 0, while the next group is passed cycle_0268.
                WinFnProcess.FixStt("01_9_MGT_GTGT_TT80", "268", "pathStt", 0);
                WinFnProcess.FixStt("01_4_CNKD_TT40", "268", "pathStt", 0);

                int cycle_0268 = 518; //Quy IV/2016, thang 12/2016, năm 2016
                // Each of the six files in this group gets the same "268" argument, "pathStt" and
                // cycle value.
                WinFnProcess.FixStt("04_2_MGT_GTGT_TT80", "268", "pathStt", cycle_0268);
                WinFnProcess.FixStt("01_4_TTS_TT40", "268", "pathStt", cycle_0268);
                WinFnProcess.FixStt("01_8_MGT_GTGT_TT80", "268", "pathStt", cycle_0268);
                WinFnProcess.FixStt("04_1_MGT_GTGT_TT80", "268", "pathStt", cycle_0268);
                WinFnProcess.FixStt("01_3_CNKD_TT40", "268", "pathStt", cycle_0268);
                WinFnProcess.FixStt("01_3_TTS_TT40", "268", "pathStt", cycle_0268);

                // Version moi
                datafilenames = "03_TNDN" 
                                + "~" + "03_1A_TNDN" 
                                + "~" + "03_1B_TNDN" 
                                + "~" + "03_1C_TNDN" 
                                + "~" + "03_2A_TNDN" 
                                + "~" + "03_2B_TNDN" 
                                + "~" + "03_3A_TNDN" 
                                + "~" + "03_3B_TNDN" 
                                + "~" + "03_3C_TNDN" 
                                + "~" + "03_4_TNDN" 
                                + "~" + "03_5_TNDN" 
                                + "~" + "03_6_TNDN" 
                                + "~" + "03_7_TNDN" 
                                + "~" + "03_8_TNDN" 
                                + "~" + "03_9_TD_TNDN" 
                                + "~" + "03_02_TNDN" 
                                + "~" + "03_01_ND20_TNDN" 
                                + "~" + "03_02_ND20_TNDN" 
                                + "~" + "03_03_ND20_TNDN" 
                                + "~" + "03_04_ND20_TNDN";
                // This list is the earlier 03_TNDN list without KHBS_03_TNDN. That file is handled
                // separately below because its source version differs.
                oldVersion = "231";
                newVersion = "239";
                // The KHBS variant is called with the same 231 to 239 range that the general
                // converter used above.
                WinFnProcess.ConverDataVersionKHBS(datafilenames, oldVersion, newVersion);

                datafilenames = "KHBS_03_TNDN";
                // KHBS_03_TNDN starts its KHBS conversion from 228, not 231, with the same target
                // 239.
                oldVersion = "228";
                newVersion = "239";
                WinFnProcess.ConverDataVersionKHBS(datafilenames, oldVersion, newVersion);
                
                datafilenames = "01_LPMB_TT80";
                oldVersion = "272";
                // The old and new versions are both "272" here, so only the dedicated 01_LPMB_TT80
                // converter is asked to process that version.
                newVersion = "272";
                WinFnProcess.ConverData01LPMB_TT80(datafilenames, oldVersion, newVersion);

                datafilenames = "02_TNDN" 
                                + "~" + "KHBS_02_TNDN";
                // 02_TNDN and its KHBS file go from 207 to 239 through the general converter.
                oldVersion = "207";
                newVersion = "239";
                WinFnProcess.ConverDataVersion(datafilenames, oldVersion, newVersion);

                datafilenames = "02_TNDN";
                oldVersion = "207";
                newVersion = "239";
                // The KHBS converter handles 02_TNDN from 207 on its own.
                WinFnProcess.ConverDataVersionKHBS(datafilenames, oldVersion, newVersion);

                datafilenames = "KHBS_02_TNDN";
                // KHBS_02_TNDN's KHBS conversion starts from 214 instead of 207.
                oldVersion = "214";
                newVersion = "239";
                WinFnProcess.ConverDataVersionKHBS(datafilenames, oldVersion, newVersion);

                // Version moi
                datafilenames = "02_TNDN~02_1_MGT_TNDN~KHBS_02_TNDN";
                // This step's source version 239 is the target of the steps above, and it runs
                // after them in this sequence. The list now also includes 02_1_MGT_TNDN.
                oldVersion = "239";
                newVersion = "250";
                WinFnProcess.ConverDataVersion(datafilenames, oldVersion, newVersion); // file cu

                datafilenames = "02_TNDN~02_1_MGT_TNDN";
                oldVersion = "239";
                newVersion = "250";
                // Same 239 to 250 step through the KHBS converter, without KHBS_02_TNDN, which
                // follows separately.
                WinFnProcess.ConverDataVersionKHBS(datafilenames, oldVersion, newVersion);

                datafilenames = "KHBS_02_TNDN";
                oldVersion = "239";
                newVersion = "250";
                WinFnProcess.ConverDataVersionKHBS(datafilenames, oldVersion, newVersion);

                datafilenames = "04_TNDN" 
                                + "~" + "KHBS_04_TNDN";
                // 04_TNDN and KHBS_04_TNDN go from 208 to 239, first through the general
                // converter.
                oldVersion = "208";
                newVersion = "239";
                WinFnProcess.ConverDataVersion(datafilenames, oldVersion, newVersion);

                datafilenames = "04_TNDN" + "~" + "KHBS_04_TNDN";
                oldVersion = "208";
                newVersion = "239";
                // The same list and range are then passed to the KHBS converter.
                WinFnProcess.ConverDataVersionKHBS(datafilenames, oldVersion, newVersion); // file cu

                // Version moi
                datafilenames = "04_TNDN" + "~" + "04_1_MGT_TNDN" + "~" + "KHBS_04_TNDN";
                // The second 04_TNDN stage starts from 239, the target of the stage above, and
                // adds 04_1_MGT_TNDN.
                oldVersion = "239";
                newVersion = "250";
                WinFnProcess.ConverDataVersion(datafilenames, oldVersion, newVersion); // file cu

                // Version moi                
                datafilenames = "04_TNDN" + "~" + "04_1_MGT_TNDN" + "~" + "KHBS_04_TNDN";
                oldVersion = "239";
                newVersion = "250";
                // Same list and range as the line-above stage, through the KHBS converter.
                WinFnProcess.ConverDataVersionKHBS(datafilenames, oldVersion, newVersion);

                datafilenames = "01_5_GTGT" 
                    + "~" + "01_6_GTGT" 
                    + "~" + "01_7_GTGT" 
                    + "~" + "01_1_TD_GTGT" 
                    + "~" + "01_2_TD_GTGT";
                // One list of five GTGT files is sent through both converters with the same 212 to
                // 240 range.
                oldVersion = "212";
                newVersion = "240";
                WinFnProcess.ConverDataVersion(datafilenames, oldVersion, newVersion);  // file cu
                WinFnProcess.ConverDataVersionKHBS(datafilenames, oldVersion, newVersion);

                datafilenames = "01_GTGT";
                oldVersion = "212";
                newVersion = "240";
                // 01_GTGT has its own converter, while its KHBS file starts from 228 through the
                // shared KHBS converter.
                WinFnProcess.ConverDataVersion01GTGT(datafilenames, oldVersion, newVersion);
                datafilenames = "KHBS_01_GTGT";
                oldVersion = "228";
                newVersion = "240";
                WinFnProcess.ConverDataVersionKHBS(datafilenames, oldVersion, newVersion);

                datafilenames = "02_GTGT";
                oldVersion = "212";
                newVersion = "241";
                // 02_GTGT targets 241 rather than 240, and KHBS_02_GTGT starts from 204.
                WinFnProcess.ConverDataVersion02GTGT(datafilenames, oldVersion, newVersion);
                datafilenames = "KHBS_02_GTGT";
                oldVersion = "204";
                newVersion = "241";
                WinFnProcess.ConverDataVersionKHBS(datafilenames, oldVersion, newVersion);

                datafilenames = "04_GTGT";
                oldVersion = "212";
                newVersion = "241";
                // 04_GTGT follows the same pattern as 02_GTGT, with 212 to 241 and its KHBS file
                // from 204.
                WinFnProcess.ConverDataVersion04GTGT(datafilenames, oldVersion, newVersion);  // file cu
                datafilenames = "KHBS_04_GTGT";
                oldVersion = "204";
                newVersion = "241";
                WinFnProcess.ConverDataVersionKHBS(datafilenames, oldVersion, newVersion);

                datafilenames = "01_DNHT";
                oldVersion = "222";
                newVersion = "244";
                // 01_DNHT goes through its own converter from 222 to 244.
                WinFnProcess.ConverDataVersion01DNHT(datafilenames, oldVersion, newVersion); // file cu

                // Khai bo sung 05_QTT_TNCN - Convert version
                datafilenames = "05_QTT_TNCN" 
                                + "~" + "05_2_QTT_TNCN" 
                                + "~" + "05_3_QTT_TNCN";
                // All three 05 QTT files go through both converters with the same 216 to 242
                // range.
                oldVersion = "216";
                newVersion = "242";
                WinFnProcess.ConverDataVersion(datafilenames, oldVersion, newVersion);
                WinFnProcess.ConverDataVersionKHBS(datafilenames, oldVersion, newVersion);

                // 05_1_QTT_TNCN
                datafilenames = "05_1_QTT_TNCN";
                oldVersion = "216";
                newVersion = "242";
                // 05_1_QTT_TNCN uses a dedicated converter with the same range.
                WinFnProcess.ConverDataVersion05_1_QTT(datafilenames, oldVersion, newVersion);

                // Ha Noi
                // 200_01_CDKT 
                datafilenames = "200_01_CDKT_HN";
                // The first two 200 files each have a dedicated converter, while the 200_03 and
                // 200_04 pair share the general one. All three calls use 226 to 243.
                oldVersion = "226";
                newVersion = "243";
                WinFnProcess.ConverDataVersion200_HN_CDKT(datafilenames, oldVersion, newVersion);
                datafilenames = "200_02_SXKD_HN";
                oldVersion = "226";
                newVersion = "243";
                WinFnProcess.ConverDataVersion200_HN_HDSXKD(datafilenames, oldVersion, newVersion);
                //200_03: LCTTTT; 200_04: LCTTGT
                datafilenames = "200_03_LCTTTT_HN" + "~" + "200_04_LCTTGT_HN"; 
                oldVersion = "226";
                newVersion = "243";
                WinFnProcess.ConverDataVersion(datafilenames, oldVersion, newVersion);

                datafilenames = "03_TNDN" 
                                + "~" + "03_1A_TNDN" 
                                + "~" + "03_1B_TNDN" 
                                + "~" + "03_1C_TNDN" 
                                + "~" + "03_2A_TNDN" 
                                + "~" + "03_2B_TNDN"  
                                + "~" + "03_3A_TNDN" 
                                + "~" + "03_3B_TNDN"  
                                + "~" + "03_3C_TNDN"  
                                + "~" + "03_4_TNDN"  
                                + "~" + "03_5_TNDN" 
                                + "~" + "03_6_TNDN"  
                                + "~" + "03_7_TNDN"  
                                + "~" + "03_8_TNDN"  
                                + "~" + "03_9_TD_TNDN"  
                                + "~" + "03_02_TNDN"  
                                + "~" + "03_01_ND20_TNDN"  
                                + "~" + "03_02_ND20_TNDN"  
                                + "~" + "03_03_ND20_TNDN"  
                                + "~" + "03_04_ND20_TNDN"  
                                + "~" + "03_01_ND132_TNDN"  
                                + "~" + "03_02_ND132_TNDN"  
                                + "~" + "03_03_ND132_TNDN"  
                                + "~" + "03_04_ND132_TNDN"  
                                + "~" + "03_1_MGT_TNDN"
                                + "~" + "KHBS_03_TNDN";
                // This 239 to 245 stage runs after the earlier 231 to 239 stages. The list adds
                // the ND132 files and 03_1_MGT_TNDN.
                oldVersion = "239";
                newVersion = "245";
                WinFnProcess.ConverDataVersion(datafilenames, oldVersion, newVersion);
                // This list is the same as the one above without KHBS_03_TNDN, written as a single
                // literal.
                datafilenames = "03_TNDN~03_1A_TNDN~03_1B_TNDN~03_1C_TNDN~03_2A_TNDN~03_2B_TNDN~03_3A_TNDN~03_3B_TNDN~03_3C_TNDN~03_4_TNDN~03_5_TNDN~03_6_TNDN~03_7_TNDN~03_8_TNDN~03_9_TD_TNDN~03_02_TNDN~03_01_ND20_TNDN~03_02_ND20_TNDN~03_03_ND20_TNDN~03_04_ND20_TNDN~03_01_ND132_TNDN~03_02_ND132_TNDN~03_03_ND132_TNDN~03_04_ND132_TNDN~03_1_MGT_TNDN";
                oldVersion = "239";
                newVersion = "245";
                // KHBS conversion for the same 239 to 245 stage.
                WinFnProcess.ConverDataVersionKHBS(datafilenames, oldVersion, newVersion);

                //chuyen doi cu the ma thue truoc nghi dinh 20 sang ma thu moi
                convertDL_MGT_ND92();

                // This runs after all conversions and before the layout is chosen.
                checkSuDungLoaiToKhai();

                //Phien bản mới
                WinFnProcess.FixDataFile_01_6_CSSX_GTGT_TT80();

                WinFnProcess.ConvertDataCommon();

                //Phien bản mới
                WinFnProcess.FixDataFile_03_8_TNDN_TT80();
                WinFnProcess.FixDataFile_01_DNHUY();

                // WinSettings.KieuKy is set before the switch, so the shared setting always
                // matches the layout applied below.
                WinSettings.KieuKy = strKieuKy;
                // strKieuKy picks one layout routine. A value with no case, such as "40", runs no
                // routine and falls through to SetDefaultValues with the designer layout. Cases
                // "6" and "31" both call SetLayoutToKhaiKhongCoPhuLuc.
                switch (strKieuKy)
                {
                    case "1":
                        SetLayoutToKhaiBoSung();
                        break;
                    case "2":
                        SetLayoutToKhaiChinhThuc();
                        break;
                    case "3":
                        SetLayoutToKhaiCoDanhMucNganhNghe();
                        break;
                    case "4":
                        SetLayoutToKhaiCoPhuLuc();
                        break;
                    case "5":
                        SetLayoutToKhaiKhongCoDanhMucNganhNghe();
                        break;
                    case "6":
                        SetLayoutToKhaiKhongCoPhuLuc();
                        break;
                    case "7":
                        SetLayoutToKhaiKyQuyTuNgayDenNgay();
                        break;
                    case "8":
                        // Case "8" splits further by menuID: 47 and K7 get the CTLN layout, O1 to
                        // O5 get the Mst layout, and all others get the plain layout.
                        if (menuID == "47" || menuID == "K7")                    
                            SetLayoutToKhaiLanCTLN();                    
                        else if ("~O1~O2~O3~O4~O5~".IndexOf("~" + menuID + "~") >= 0)                    
                            SetLayoutToKhaiLanPhatSinhMst();
                        else
                            SetLayoutToKhaiLanPhatSinh();
                        break;
                    case "9":
                        SetLayoutToKhaiLanXuatBanThang();
                        break;
                    case "10":
                        SetLayoutToKhaiNam();
                        break;
                    case "11":
                        SetLayoutToKhaiNamTuNgayDenNgay();
                        break;
                    case "26":
                        SetLayoutToKhaiNamTuNgayDenNgayBCTC();
                        break;
                    case "38":
                        SetLayoutToKhaiQuyBCTC();
                        break;
                    case "12":
                        SetLayoutToKhaiNamTuThangDenThang();
                        break;
                    case "25":
                        SetLayoutToKhaiNamTuThangDenThangNone();
                        break;
                    case "24":
                        SetLayoutToKhaiNamNone();
                        break;
                    case "13":
                        SetLayoutToKhaiNamLanPhatSinh();
                        break;
                    case "14":
                        SetLayoutToKhaiQuy();
                        break;
                    case "15":
                        SetLayoutToKhaiQuyTuNgayDenNgay();
                        break;
                    case "16":
                        SetLayoutToKhaiQuyTuThangDenThang();
                        break;
                    case "17":
                        SetLayoutToKhaiThang();
                        break;
                    case "18":
                        SetLayoutToKhaiThangLanPhatSinh();
                        break;
                    case "19":
                        SetLayoutToKhaiThangQuy();
                        break;
                    case "27":
                        SetLayoutToKhaiThangQuyKhongDMNN();
                        break;
                    case "20":
                        SetLayoutToKhaiThangQuyTuNgayDenNgay();
                        break;
                    case "21":
                        SetLayoutToKhaiThangQuyLanPhatSinh();
                        break;
                    case "22":
                        SetLayoutToKhaiTuNgayDenNgay();
                        break;
                    case "28":
                        SetLayoutToKhaiNamQuy_BSTuThangDenThangDmnnPl();
                        break;
                    case "29":
                        SetLayoutToKhaiNamQuy();
                        break;
                    case "23":
                        SetLayoutThemPhuLuc();
                        break;
                    case "30":
                        SetLayoutToKhaiQuyBSTuThangDenThang();
                        break;
                    case "31":
                        SetLayoutToKhaiKhongCoPhuLuc();
                        break;
                    case "32":
                        SetLayoutToKhaiQuyBSTuThangDenThangOnly();
                        break;
                    case "33":
                        SetLayoutToKhaiThangLanPS_BS_DMNN_PL();
                        break;
                    case "34":
                        SetLayoutToKhaiNam_BS_TuThang_DenThang_DMNN_PL();
                        break;
                    case "36":
                        SetLayoutToKhaiNamCoNgayLapKHBS();
                        break;
                    case "0":
                        // Case "0" hides the form and returns at once. It skips SetDefaultValues,
                        // combo binding, centring and the appendix spread. LoadDefaultInfor runs
                        // only for menuID 10 or 67.
                        SetLayoutToKhaiKhongCoForm();
                        if (menuID == "10" || menuID == "67")
                            LoadDefaultInfor();

                        Hide();
                        return;
                    case "35":
                        SetLayoutToKhaiNamThangQuyLanPhatSinh();
                        break;
                    case "37":
                        SetLayoutToKhaiNamKyTuNgayDenNgay();
                        break;
                    case "42":
                        SetLayoutToQDDSThueMSTToChucCaNhanNamThangQuy();
                        break;
                    case "39":
                        SetLayoutToKhaiDNHT();
                        break;
                    case "43":
                        SetLayoutToKhai01HT();
                        break;
                }

                // Defaults are applied after the layout routine has set which panels are visible.
                SetDefaultValues();

                // menuID 66 and 52 still get a layout and defaults, but the form is hidden before
                // the combos are filled or the form is centred.
                if (menuID == "66" || menuID == "52")
                {
                    Hide();
                    return;
                }

                #region Gan danh sach nganh ngay cho combo box

                // The industry combo is filled only for menuID 01 or I5.
                if (menuID == "01" || menuID == "I5")
                {
                    XmlDataDocument xmldoc = new XmlDataDocument();
                    xmldoc.XmlResolver = null;
                    // FileMode.Open throws if Catalogue_DM_NNKD.xml is missing. That exception
                    // reaches the outer catch and skips the rest of the load.
                    FileStream fs = new FileStream(HTKKConfig.INTERFACE_INI + "\\Catalogue_DM_NNKD.xml", FileMode.Open, FileAccess.Read);
                    xmldoc.Load(fs);
                    XmlNodeList elemList = xmldoc.GetElementsByTagName("Item");
                    Dictionary<string, string> dic = new Dictionary<string, string>();
                    foreach (var node in elemList)
                    {
                        XmlNode nodeItem = (XmlNode)node;
                        string value = nodeItem.Attributes["Value"].Value;
                        // "###" contains no regex metacharacters, so it splits literally. For
                        // example, "01_GTGT_240###3###Text" gives ["01_GTGT_240", "3", "Text"].
                        string[] retVal = Regex.Split(value, "###");
                        // Entries with fewer than three parts are ignored.
                        if (retVal.Length >= 3)
                        {
                            #region Thay doi dieu kien theo nam

                            // Only entries whose first part is exactly 01_GTGT_240 are used. All
                            // other catalogue entries are skipped.
                            if (retVal[0].Equals("01_GTGT_240"))
                            {
                                // The year comes from mskYear.Text through
                                // ConvertHelpers.ConvertToInt with 0 as its second argument. With
                                // year 2021 or later, codes below 7 are kept; before 2021, codes
                                // of 7 or more are kept. For example, year 2022 keeps code "5" and
                                // drops code "8".
                                if (ConvertHelpers.ConvertToInt(mskYear.Text, 0) >= 2021)
                                {
                                    if (ConvertHelpers.ConvertToInt(retVal[1], 0) < 7)
                                    {
                                        // Dictionary.Add throws on a duplicate code, and that
                                        // exception ends the load through the outer catch.
                                        dic.Add(retVal[1], retVal[2]);
                                    }
                                }
                                else
                                {
                                    if (ConvertHelpers.ConvertToInt(retVal[1], 0) >= 7)
                                    {
                                        dic.Add(retVal[1], retVal[2]);
                                    }
                                }

                            }

                            #endregion
                        }
                    }
                    // dic is never null here. The Count check leaves the combo's previous
                    // DataSource in place when no entry qualified.
                    if (dic != null && dic.Count > 0)
                    {
                        // The BindingSource wraps the dictionary, so each item is a KeyValuePair.
                        // DisplayMember "Value" shows the text, and ValueMember "Key" returns the
                        // code.
                        cboNganhKD.DataSource = new BindingSource(dic, null);
                        cboNganhKD.DisplayMember = "Value";
                        cboNganhKD.ValueMember = "Key";
                        cboNganhKD.Refresh();
                    }
                }

                #endregion

                #region Goi dataItem ngay loai tien cho phu luc a_02_gtgt

                // These six menuIDs are the same ones for which SetLayoutToKhaiLanXuatBanThang
                // shows pnLoaiTien.
                if ("~K2~K3~J7~E6~E7~D7~".IndexOf("~" + menuID + "~") >= 0)
                {
                    XmlDataDocument xmldoc = new XmlDataDocument();
                    xmldoc.XmlResolver = null;
                    FileStream fs = new FileStream(HTKKConfig.INTERFACE_INI + "\\DM_LOAI_TIEN_DK.xml", FileMode.Open, FileAccess.Read);
                    xmldoc.Load(fs);
                    XmlNodeList elemList = xmldoc.GetElementsByTagName("Item");
                    Dictionary<string, string> dic = new Dictionary<string, string>();
                    foreach (var node in elemList)
                    {
                        XmlNode nodeItem = (XmlNode)node;
                        string value = nodeItem.Attributes["Value"].Value;
                        string[] retVal = Regex.Split(value, "###");
                        // There is no length check here. A Value without "###" yields one element,
                        // so retVal[1] throws and the load ends through the outer catch; a
                        // duplicate key also throws.
                        dic.Add(retVal[0], retVal[1]);
                    }
                    if (dic != null && dic.Count > 0)
                    {
                        cboLoaiTien.DataSource = new BindingSource(dic, null);
                        cboLoaiTien.DisplayMember = "Value";
                        cboLoaiTien.ValueMember = "Key";
                        cboLoaiTien.Refresh();
                        // Selects the first bound entry, so the currency combo never starts empty
                        // when the catalogue has items.
                        cboLoaiTien.SelectedIndex = 0;
                    }
                }


                #endregion
                // Centres the form on the primary screen's full bounds using integer division. For
                // example, a 1920-wide screen and an 800-wide form give x = (1920 - 800) / 2 =
                // 560.
                Location = new Point((Screen.PrimaryScreen.Bounds.Width - Size.Width) / 2, (Screen.PrimaryScreen.Bounds.Height - Size.Height) / 2);
                NopTheoTinhCQT();
                TruongHopQuyetToan();
                getTTDuAnDT();
                // The appendix spread is bound only when the selected layout routine made
                // pnVT2_PhuLucKeKhai visible.
                if (pnVT2_PhuLucKeKhai.Visible)
                {
                    LoadPhuLucSpread();
                }

                // Resize runs last, after every panel toggle above has taken effect.
                Resize();
            }
            catch (Exception exmain)
            {
                HTKKFile.Log(System.Reflection.MethodBase.GetCurrentMethod().Name, exmain);
            }
        }


        /// <summary>
        /// Binds the list of appendices to the first sheet of axfpsPhuLuc. It first reads period
        /// info from WinSettings.TTPeriodInfo and derives strFileNameExtend. That value must be set
        /// before GetPhuLucDaKeKhai, which receives it and fills WinSettings.DicSheet.
        /// </summary>
        private void LoadPhuLucSpread()
        {
            try
            {
                // GetPeriodInfo and GetDataFileNameExtend both read the same
                // WinSettings.TTPeriodInfo.
                GetPeriodInfo(WinSettings.TTPeriodInfo);
                strFileNameExtend = WinFnProcess.GetDataFileNameExtend(WinSettings.TTPeriodInfo);
                WinSettings.DicSheet = WinFnProcess.GetPhuLucDaKeKhai(this.pnVT2_PhuLucKeKhai.Visible, this.strFileNameExtend);              

                // elemList and chkChonPhuLucKeKhaiAll are handed to the spread binder along with
                // the sheet.
                WinSpreadProcess.BindDataToPhuLucSpread(axfpsPhuLuc.Sheets[0], elemList
                ,chkChonPhuLucKeKhaiAll);

                // Runs the shared leave-event logic over the form's control lists, tagged with
                // this method's name.
                WinDoWorkEvent.event_Leave(axfpsPhuLuc, listCheckBox, listMaskedTextBox, listComboBox, listRadioButton, "LoadPhuLucSpread");

                //Neu la to khai 68, 14, 13, 18, 62, 65 thi bo tinh nang Chon/Bo chon tat ca phu luc di
                if (menuID.Equals("68")
                    || menuID.Equals("14")
                    || menuID.Equals("13")
                    || menuID.Equals("18")
                    || menuID.Equals("62")
                    || menuID.Equals("65")
                    )
                {
                    // For menuIDs 68, 14, 13, 18, 62 and 65, the select-all checkbox stays visible
                    // but cannot be used.
                    chkChonPhuLucKeKhaiAll.Enabled = false;
                }
            }
            catch (Exception exmain)
            {
                // The exception is logged here and rethrown. When called from the Load handler,
                // the outer catch logs it a second time.
                HTKKFile.Log(System.Reflection.MethodBase.GetCurrentMethod().Name, exmain);
                throw exmain;
            }
        }


        #region Thiết lập hình dáng nhập tiêu thức loại tờ khai

        /// <summary>
        /// Makes exactly the same calls as SetLayoutToKhaiChinhThuc. The monthly checkbox is
        /// checked, the date panel is reset, and both the industry and appendix panels are hidden.
        /// </summary>
        private void SetLayoutToKhaiBoSung()
        {
            ShowDetailpnVT1_1CheckBox(false, true, false, true, false, false, false, false);
            this.chkTkhaiThang.Checked = true;
            this.ResetpnVT1_2NgayThangQuyNam();
            ShowDetailpnVT1_3TuNgayDenNgay(false, false, false, false, false);
            ShowDetailpnVT1_4LanDauBoXung(false, true, false);
            ShowDetailpnVT1_5DanhMucNghe(false);
            ShowDetailpnVT2_PhuLucKeKhai(false);
            Resize();
        }

        /// <summary>
        /// Same calls as SetLayoutToKhaiBoSung, so cases "1" and "2" produce the same layout.
        /// </summary>
        private void SetLayoutToKhaiChinhThuc()
        {
            ShowDetailpnVT1_1CheckBox(false, true, false, true, false, false, false, false);
            this.chkTkhaiThang.Checked = true;
            this.ResetpnVT1_2NgayThangQuyNam();
            ShowDetailpnVT1_3TuNgayDenNgay(false, false, false, false, false);
            ShowDetailpnVT1_4LanDauBoXung(false, true, false);
            ShowDetailpnVT1_5DanhMucNghe(false);
            ShowDetailpnVT2_PhuLucKeKhai(false);
            Resize();
        }

        /// <summary>
        /// Unlike most routines here, this one configures the date panel with explicit flags
        /// instead of resetting it. It shows both the industry and appendix panels.
        /// </summary>
        private void SetLayoutToKhaiCoDanhMucNganhNghe()
        {
            ShowDetailpnVT1_1CheckBox(false, false, false, false, false, false, false, false);
            ShowDetailpnVT1_2NgayThangQuyNam(false, false, false, true, true);
            ShowDetailpnVT1_3TuNgayDenNgay(false, false, false, false, false);
            ShowDetailpnVT1_4LanDauBoXung(false, true, false);
            ShowDetailpnVT1_5DanhMucNghe(true);
            ShowDetailpnVT2_PhuLucKeKhai(true);
            Resize();
        }

        /// <summary>
        /// Neither resets the date panel nor calls Resize. Load calls Resize at the end anyway. The
        /// monthly checkbox is checked last, after the panels are configured.
        /// </summary>
        private void SetLayoutToKhaiCoPhuLuc()
        {
            ShowDetailpnVT1_1CheckBox(false, true, false, true, false, false, false, false);
            ShowDetailpnVT1_3TuNgayDenNgay(false, false, false, false, false);
            ShowDetailpnVT1_4LanDauBoXung(false, true, false);
            ShowDetailpnVT1_5DanhMucNghe(true);
            ShowDetailpnVT2_PhuLucKeKhai(true);
            this.chkTkhaiThang.Checked = true;
        }

        /// <summary>
        /// Same as SetLayoutToKhaiKhongCoPhuLuc without the menuID branch, except that the appendix
        /// panel is shown.
        /// </summary>
        private void SetLayoutToKhaiKhongCoDanhMucNganhNghe()
        {
            ShowDetailpnVT1_1CheckBox(false, true, false, true, false, false, false, false);
            this.chkTkhaiThang.Checked = true;
            this.ResetpnVT1_2NgayThangQuyNam();
            ShowDetailpnVT1_3TuNgayDenNgay(false, false, false, false, false);
            ShowDetailpnVT1_4LanDauBoXung(false, true, false);
            ShowDetailpnVT1_5DanhMucNghe(false);
            ShowDetailpnVT2_PhuLucKeKhai(true);
            Resize();
        }

        /// <summary>
        /// Used by both case "6" and case "31". For menuID 02 or D2, it also shows the project code
        /// panel. Only 02 switches to the text box and hides the combo; for D2, their visibility is
        /// left as ShowDetailpnMaHSDADT set it.
        /// </summary>
        private void SetLayoutToKhaiKhongCoPhuLuc()
        {
            ShowDetailpnVT1_1CheckBox(false, true, false, true, false, false, false, false);
            this.chkTkhaiThang.Checked = true;
            this.ResetpnVT1_2NgayThangQuyNam();
            if (menuID.Equals("02") || menuID.Equals("D2"))
            {
                this.ShowDetailpnMaHSDADT(true);
                if (menuID.Equals("02"))
                {
                    this.txtMaHSDNHT_DADT.Visible = true;
                    this.cbMaHSDNHT_DADT.Visible = false;
                }
            }
            ShowDetailpnVT1_3TuNgayDenNgay(false, false, false, false, false);
            ShowDetailpnVT1_4LanDauBoXung(false, true, false);
            ShowDetailpnVT1_5DanhMucNghe(false);
            ShowDetailpnVT2_PhuLucKeKhai(false);
            Resize();
        }

        private void SetLayoutToKhaiKyQuyTuNgayDenNgay()
        {
            ShowDetailpnVT1_1CheckBox(false, false, true, true, false, false, false, false);
            // menuID 13 checks the period checkbox, and every other menuID checks the quarter
            // checkbox.
            if (menuID.Equals("13")) this.chkTKKy.Checked = true;
            else this.chkTKQuy.Checked = true;
            this.ResetpnVT1_2NgayThangQuyNam();
            // The from/to date panel is shown with its second and third flags on.
            ShowDetailpnVT1_3TuNgayDenNgay(false, true, true, false, false);
            ShowDetailpnVT1_4LanDauBoXung(false, false, false);
            ShowDetailpnVT1_5DanhMucNghe(false);
            ShowDetailpnVT2_PhuLucKeKhai(false);
            Resize();
        }

        private void SetLayoutToKhaiLanPhatSinh()
        {
            ShowDetailpnVT1_1CheckBox(false, false, false, false, false, false, false, false);
            ShowDetailpnVT1_2NgayThangQuyNam(true, true, false, false, true);
            ShowDetailpnVT1_3TuNgayDenNgay(false, false, false, false, false);
            // A '~'-delimited token list that is searched with whole-token matching, as elsewhere
            // in this class.
            string datafileBoqua = "~" 
                                   + "M1" 
                                   + "~" 
                                   + "M2" 
                                   + "~" 
                                   + "G3" 
                                   + "~";
            // The twelve listed IDs plus M1, M2 and G3 get the first-time/supplement panel with
            // all flags false. Every other menuID gets its second flag set.
            if (menuID.Equals("07") 
                || menuID.Equals("27") 
                || menuID.Equals("91") 
                || menuID.Equals("64")
                || menuID.Equals("B6")
                || menuID.Equals("B7")
                || menuID.Equals("G1")
                || menuID.Equals("M5") 
                || menuID.Equals("N6") 
                || menuID.Equals("M6")
                || menuID.Equals("B2") 
                || menuID.Equals("N2") 
                || datafileBoqua.IndexOf("~" + menuID + "~") >= 0)
                ShowDetailpnVT1_4LanDauBoXung(false, false, false);
            else
                ShowDetailpnVT1_4LanDauBoXung(false, true, false);
            if (menuID.Equals("M8") || menuID.Equals("M9"))
            {
                ShowDetailpnVT1_5DanhMucNghe(true);
            }
            else
            {
                ShowDetailpnVT1_5DanhMucNghe(false);
            }
            // Only menuID 73 and N2 show the appendix panel in this layout.
            if (menuID.Equals("73") || menuID.Equals("N2")) ShowDetailpnVT2_PhuLucKeKhai(true);
            else ShowDetailpnVT2_PhuLucKeKhai(false);
            // This check runs after the earlier panel calls, so for G4, N5, H5 and O7 it sets the
            // second flag again and relabels the two options.
            if (menuID.Equals("G4") 
                || menuID.Equals("N5") 
                || menuID.Equals("H5")
                || menuID.Equals("O7")
                )
            {
                ShowDetailpnVT1_4LanDauBoXung(false, true, false);
                this.OptChinhthuc.Text = "Lần đầu";
                this.OptBosung.Text = "Thay thế";
            }

            // Also runs after the M8/M9 check, so T6 shows the industry panel and gives it a
            // different label.
            if (menuID.Equals("T6"))
            {
                ShowDetailpnVT1_5DanhMucNghe(true);
                this.lblNganhKD.Text = "Hình thức kê khai";
            }
            Resize();
        }

        /// <summary>
        /// Same as the plain LanPhatSinh layout without the menuID branches, plus the Mst panel.
        /// </summary>
        private void SetLayoutToKhaiLanPhatSinhMst()
        {
            ShowDetailpnVT1_1CheckBox(false, false, false, false, false, false, false, false);
            ShowDetailpnVT1_2NgayThangQuyNam(true, true, false, false, true);
            ShowDetailpnVT1_3TuNgayDenNgay(false, false, false, false, false);
            ShowDetailpnVT1_4LanDauBoXung(false, true, false);
            ShowDetailpnVT1_5DanhMucNghe(false);
            ShowDetailpnMst(true);
            ShowDetailpnVT2_PhuLucKeKhai(false);
            Resize();
        }

        /// <summary>
        /// Shows the publication checkbox, the industry panel and the appendix panel. The currency
        /// panel appears only for the six menuIDs whose currency combo is filled in Load. There is
        /// no Resize call here.
        /// </summary>
        private void SetLayoutToKhaiLanXuatBanThang()
        {
            ShowDetailpnVT1_1CheckBox(true, true, false, false, false, false, false, false);
            ShowDetailpnVT1_3TuNgayDenNgay(false, false, false, false, false);
            ShowDetailpnVT1_4LanDauBoXung(false, true, false);
            ShowDetailpnVT1_5DanhMucNghe(true);
            if ("~K2~K3~J7~E6~E7~D7~".IndexOf("~" + menuID + "~") >= 0)
            {
                ShowDetailpnLoaiTien(true);
            }
            ShowDetailpnVT2_PhuLucKeKhai(true);
            this.chkTKhaiLanXB.Checked = true;
        }

        private void SetLayoutToKhaiLanCTLN()
        {
            ShowDetailpnVT1_1CheckBox(false, false, false, false, false, false, false, false);
            ShowDetailpnVT1_2NgayThangQuyNam(true, true, false, false, true);
            ShowDetailpnVT1_3TuNgayDenNgay(false, false, false, false, false);
            // Differs from the LanPhatSinh layouts by setting the first flag of the
            // first-time/supplement panel.
            ShowDetailpnVT1_4LanDauBoXung(true, true, false);
            ShowDetailpnVT1_5DanhMucNghe(false);
            ShowDetailpnVT2_PhuLucKeKhai(false);
            Resize();
        }

        private void SetLayoutToKhaiNam()
        {
            ShowDetailpnVT1_1CheckBox(false, false, false, false, false, false, false, false);
            ShowDetailpnVT1_2NgayThangQuyNam(false, false, false, false, true);
            ShowDetailpnVT1_3TuNgayDenNgay(false, false, false, false, false);
            ShowDetailpnVT1_4LanDauBoXung(false, false, false);
            ShowDetailpnVT1_5DanhMucNghe(false);
            ShowDetailpnVT2_PhuLucKeKhai(true);

            // For menuID 95, this re-shows the first-time/supplement panel with its second flag.
            // It hides both options and pnNgayLap, shows pnLan, and hides the appendix panel that
            // was shown above.
            if (menuID.Equals("95"))
            {
                this.ShowDetailpnVT1_4LanDauBoXung(false, true, false);
                this.OptChinhthuc.Visible = false;
                this.OptBosung.Visible = false;
                this.pnNgayLap.Visible = false;
                this.pnLan.Visible = true;
                ShowDetailpnVT2_PhuLucKeKhai(false);
            }
            Resize();
        }

        private void SetLayoutToKhaiNamTuNgayDenNgay()
        {
            ShowDetailpnVT1_1CheckBox(false, false, false, false, false, false, false, false);
            ShowDetailpnVT1_2NgayThangQuyNam(false, false, false, false, true);
            ShowDetailpnVT1_3TuNgayDenNgay(false, true, true, false, false);
            ShowDetailpnVT1_4LanDauBoXung(false, true, false);
            // menuID 83, C6 and C7 hide both the industry and appendix panels. N8, J3 and H4 hide
            // only the industry panel, and every other menuID shows both.
            if (!menuID.Equals("83")
                && !menuID.Equals("C6")
                && !menuID.Equals("C7"))
            {
                if (menuID.Equals("N8")
                    || menuID.Equals("J3")
                    || menuID.Equals("H4")
                    )
                {
                    ShowDetailpnVT1_5DanhMucNghe(false);
                }
                else
                {
                    ShowDetailpnVT1_5DanhMucNghe(true);
                }
                ShowDetailpnVT2_PhuLucKeKhai(true);
            }
            else
            {
                ShowDetailpnVT1_5DanhMucNghe(false);
                ShowDetailpnVT2_PhuLucKeKhai(false);
            }
            Resize();
        }

        #endregion

    }
}
