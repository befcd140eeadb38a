/*
 * Validates and fills computed cells on the KHBS adjustment sheet of the declaration grid, saves
 * the window's position and size, and resets shared state when the form closes. The KHBS methods
 * find that sheet as the second-to-last entry in WinSettings.ToKhaiInfo.SheetInfos and look up
 * cells by template Path. They subtract 1 from each stored template row and column to get the
 * grid's zero-based indexes before reading or writing. TinhSoNgayNhanDuocTienHoanThue_01_KHBS
 * writes the day count into the Muc_II/ct_1 cell that TinhSoTienChamNop_01_KHBS multiplies, so
 * running it first lets the amount use the fresh count. Most methods catch and log exceptions
 * under their own name instead of rethrowing, so a failure leaves the sheet partly updated.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using TAX.HTKK.Utilities.Entity;
using TAX.HTKK.Utilities.Core;
using FarPoint.Win.Spread;
using System.Xml;
using FarPoint.Win.Spread.CellType;
using System.Drawing;
using System.IO;
using TAX.HTKK.Business;

namespace HTKK
{
    public partial class frmWinToKhai : Form
    {
        #region --resize--

        /// <summary>
        /// Runs on every resize event, so Config.xml is read and rewritten each time the form
        /// changes size.
        /// </summary>
        private void frmWinToKhai_Resize(object sender, EventArgs e)
        {
            var frmH = this.Height;
            // Keeps the insert panel aligned to the spread panel's left edge and the button
            // panel's top edge.
            pnInsert.Location = new Point(pnWinSpread.Location.X, pnButon.Location.Y);
            try
            {
                // Only an existing config file is updated; if it is absent nothing is created and
                // the size is not saved.
                if (File.Exists("Config.xml"))
                {
                    
                    var xmlConfig = new XmlDocument();
                    xmlConfig.LoadXml(HTKKFile.LoadFile("Config.xml"));
                    // XmlNodeList's indexer returns null when the list is empty, so a file without
                    // the SizeAPP node falls through the null check below rather than throwing.
                    XmlNode nXN = xmlConfig.SelectNodes("/Root/SizeAPP")[0];
                    //                 <!--Vị trí tọa độ Form TrongD~TrongD~Kích thước Form~Kích thước Form-->
                    //                 <SizeAPP>0~0~1024~768</SizeAPP>


                    if (nXN != null)
                    {
                        var frmW = this.Width.ToString();
                        var frmH1 = this.Height.ToString();
                        // The stored text is rebuilt from the live form: a window at 10,20 sized
                        // 1024 by 768 is written as 10~20~1024~768.
                        nXN.InnerText = Location.X + "~" + Location.Y + "~" + frmW + "~" + frmH1;
                        // Writing to the same path it loaded from replaces the whole file; the
                        // indented UTF-8 writer is disposed by the using block so the file handle
                        // is released before the next resize.
                        using (var w = new XmlTextWriter("Config.xml", System.Text.Encoding.UTF8))
                        {
                            w.Formatting = Formatting.Indented;
                            xmlConfig.Save(w);
                        }
                    }
                }


            }
            catch (Exception lException)
            {
                // Any failure to read, parse or write the config file is logged and ignored, so
                // resizing never raises an error to the user.
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, lException);
            }

        }

        #endregion
        /// <summary>
        /// Checks only happen when the current mapping node's SuaPhanBo attribute is "1" and
        /// KieuKHBS is "3"; otherwise the method returns without touching the sheet. It only ever
        /// sets isValidData to false and never back to true, so clearing an error depends on other
        /// code.
        /// </summary>
        public void CheckCotHuyenPhanBo_PL_01_KHBS(SheetView sView_01_KHBS, System.Xml.XmlNode mapCt)
        {
            try
            {
                // A missing _mapMct or a missing SuaPhanBo attribute both yield an empty string,
                // which fails the "1" test instead of throwing.
                string suaPhanBo = _mapMct != null && _mapMct.Attributes["SuaPhanBo"] != null ? _mapMct.Attributes["SuaPhanBo"].Value : "";
                if (suaPhanBo == "1" && WinSettings.ToKhaiInfo.KieuKHBS == "3")
                {
                    // The code subtracts 1 from these values when indexing Cells, so the helper's
                    // result is treated as a 1-based column position.
                    int colPos_X = HTKKFile.ColumnLettersToIndex("X");
                    int colPos_P = HTKKFile.ColumnLettersToIndex("P");
                    int colPos_T = HTKKFile.ColumnLettersToIndex("T");
                    int colPos_AP = HTKKFile.ColumnLettersToIndex("AP");
                    int colPos_AO = HTKKFile.ColumnLettersToIndex("AO");


                    // The adjustment sheet is assumed to be second from the end; with three sheets
                    // this is index 1.
                    int ssiDieuChinh_01_KHBS = WinSettings.ToKhaiInfo.SheetInfos.Count - 2;
                    HTKKCMCSheetInfo sInfo = WinSettings.ToKhaiInfo.SheetInfos[ssiDieuChinh_01_KHBS];

                    var tables = sInfo.Tables.Where(x => x.TableName == "KHBS_01_TABLE_2");
                    foreach (HTKKCMCTableInfo table in tables)
                    {
                        // Each row of the table is addressed from the template's 1-based start
                        // row, so row j of the table sits at grid index iStart_Row + j - 1.
                        int iStart_Row = table.Location.DataLocationTemplateRowStart;
                        for (int j = 0; j < table.RowsValues.Count; j++)
                        {
                            // Earlier validation marks on P and T are cleared first, so a row the
                            // user has since corrected is no longer shown as invalid after this
                            // pass.
                            HTKKFile.RemoveValidate(sView_01_KHBS, (iStart_Row + j) - 1, colPos_P - 1, false);
                            HTKKFile.RemoveValidate(sView_01_KHBS, (iStart_Row + j) - 1, colPos_T - 1, false);

                            // The X column decides which branch applies: when it is blank, P and T
                            // are locked and not validated at all.
                            string masothue = sView_01_KHBS.Cells[(iStart_Row + j) - 1, colPos_X - 1].Text.Trim();
                            if (String.IsNullOrEmpty(masothue))
                            {
                                // LockUnLockCol receives the 1-based row and column, unlike the
                                // Cells indexer calls, which subtract 1.
                                GeneralFunctions.LockUnLockCol(sView_01_KHBS, ((iStart_Row + j)), colPos_P, true, false);
                                GeneralFunctions.LockUnLockCol(sView_01_KHBS, ((iStart_Row + j)), colPos_T, true, false);
                            }
                            else
                            {
                                string DiaChiTruSo = sView_01_KHBS.Cells[(iStart_Row + j) - 1, colPos_P - 1].Text.Trim();
                                string DiaChiNhan = sView_01_KHBS.Cells[(iStart_Row + j) - 1, colPos_T - 1].Text.Trim();
                                string TenNT = sView_01_KHBS.Cells[(iStart_Row + j) - 1, colPos_AO - 1].Text.Trim();
                                string MaHuyen = sView_01_KHBS.Cells[(iStart_Row + j) - 1, colPos_AP - 1].Text.Trim();

                                // The lock state of the T cell gates all four checks below,
                                // including the ones on column P.
                                bool isDCTSLocked = sView_01_KHBS.Cells[(iStart_Row + j) - 1, colPos_T - 1].Locked;
                                // A blank P or T cell on an unlocked row is marked with message
                                // 0596; both may be marked on the same row.
                                if (String.IsNullOrEmpty(DiaChiTruSo) && !isDCTSLocked)
                                {
                                    HTKKFile.SetNodeBackGroundPink(sView_01_KHBS, (iStart_Row + j) - 1, colPos_P - 1, HTKKFile.GetMessage("0596"), 0);
                                    // Besides the cell, the sheet's tab is coloured and its sheet
                                    // info marked invalid, so the error is visible from other
                                    // sheets and can block later processing.
                                    sView_01_KHBS.FpSpread.TabStrip[ssiDieuChinh_01_KHBS].BackColor = Color.Pink;
                                    WinSettings.ToKhaiInfo.SheetInfos[ssiDieuChinh_01_KHBS].isValidData = false;
                                }
                                if(String.IsNullOrEmpty(DiaChiNhan) && !isDCTSLocked)
                                {
                                    HTKKFile.SetNodeBackGroundPink(sView_01_KHBS, (iStart_Row + j) - 1, colPos_T - 1, HTKKFile.GetMessage("0596"), 0);
                                    sView_01_KHBS.FpSpread.TabStrip[ssiDieuChinh_01_KHBS].BackColor = Color.Pink;
                                    WinSettings.ToKhaiInfo.SheetInfos[ssiDieuChinh_01_KHBS].isValidData = false;
                                }
                                // When P is filled but AO is empty, P is marked with message 0629;
                                // this is separate from the blank-P check above.
                                if (!String.IsNullOrEmpty(DiaChiTruSo))
                                {
                                    if(String.IsNullOrEmpty(TenNT) && !isDCTSLocked)
                                    {
                                        HTKKFile.SetNodeBackGroundPink(sView_01_KHBS, (iStart_Row + j) - 1, colPos_P - 1, HTKKFile.GetMessage("0629"), 0);
                                        sView_01_KHBS.FpSpread.TabStrip[ssiDieuChinh_01_KHBS].BackColor = Color.Pink;
                                        WinSettings.ToKhaiInfo.SheetInfos[ssiDieuChinh_01_KHBS].isValidData = false;
                                    }
                                }
                                // The same pairing applies to T and AP: a filled T with an empty
                                // AP marks T with message 0629.
                                if (!String.IsNullOrEmpty(DiaChiNhan))
                                {
                                    if (String.IsNullOrEmpty(MaHuyen) && !isDCTSLocked)
                                    {
                                        HTKKFile.SetNodeBackGroundPink(sView_01_KHBS, (iStart_Row + j) - 1, colPos_T - 1, HTKKFile.GetMessage("0629"), 0);
                                        sView_01_KHBS.FpSpread.TabStrip[ssiDieuChinh_01_KHBS].BackColor = Color.Pink;
                                        WinSettings.ToKhaiInfo.SheetInfos[ssiDieuChinh_01_KHBS].isValidData = false;
                                    }
                                }
                            }

                        }
                    }
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }
        /// <summary>
        /// Only acts when MenuID is "97"; it rewrites LoaiThue on the ct27, ct30 and ct31 mapping
        /// nodes and MaTieuMuc and TenTieuMuc on their sub-item nodes. The nodes are changed in
        /// place, so callers see the new attribute values without reassignment.
        /// </summary>
        public void UpdateXmlFileMapMCTSpecial(ref XmlNode mapCt, ref XmlNode mapCTTieuMuc)
        {
            try
            {
                if (WinSettings.MenuID == "97")
                {
                    int soThang;
                    // An empty Nam leaves both maps unchanged.
                    if (String.IsNullOrEmpty(WinSettings.TTPeriodInfo.Nam))
                        return;
                    // Convert.ToInt32 throws on non-numeric text; the catch logs it and both maps
                    // stay as they were.
                    soThang = Convert.ToInt32(WinSettings.TTPeriodInfo.Nam);

                    System.Xml.XmlNode map27ChuongTagNode = mapCt.Cast<System.Xml.XmlNode>().FirstOrDefault(x => x.Attributes["Path"].Value == "ct27");
                    System.Xml.XmlNode map30ChuongTagNode = mapCt.Cast<System.Xml.XmlNode>().FirstOrDefault(x => x.Attributes["Path"].Value == "ct30");
                    System.Xml.XmlNode map31ChuongTagNode = mapCt.Cast<System.Xml.XmlNode>().FirstOrDefault(x => x.Attributes["Path"].Value == "ct31");

                    // The value parsed from Nam is compared with 2015; below it only ct31 gets
                    // "0", and from 2015 on ct27 and ct30 get "0" while ct31 is cleared.
                    if (soThang < 2015)
                    {
                        map27ChuongTagNode.Attributes["LoaiThue"].Value = "";
                        map30ChuongTagNode.Attributes["LoaiThue"].Value = "";
                        map31ChuongTagNode.Attributes["LoaiThue"].Value = "0";
                    }
                    else
                    {
                        map27ChuongTagNode.Attributes["LoaiThue"].Value = "0";
                        map30ChuongTagNode.Attributes["LoaiThue"].Value = "0";
                        map31ChuongTagNode.Attributes["LoaiThue"].Value = "";
                    }

                    // Sub-item nodes are matched on ChiTieu, not Path as above, and follow the
                    // same 2015 split: the enabled items get "1552" in both MaTieuMuc and
                    // TenTieuMuc and the others are blanked.
                    System.Xml.XmlNode map27TieuMucTagNode = mapCTTieuMuc.Cast<System.Xml.XmlNode>().FirstOrDefault(x => x.Attributes["ChiTieu"].Value == "ct27");
                    System.Xml.XmlNode map30TieuMucTagNode = mapCTTieuMuc.Cast<System.Xml.XmlNode>().FirstOrDefault(x => x.Attributes["ChiTieu"].Value == "ct30");
                    System.Xml.XmlNode map31TieuMucTagNode = mapCTTieuMuc.Cast<System.Xml.XmlNode>().FirstOrDefault(x => x.Attributes["ChiTieu"].Value == "ct31");

                    if (soThang < 2015)
                    {
                        map27TieuMucTagNode.Attributes["MaTieuMuc"].Value = "";
                        map30TieuMucTagNode.Attributes["MaTieuMuc"].Value = "";
                        map31TieuMucTagNode.Attributes["MaTieuMuc"].Value = "1552";

                        map27TieuMucTagNode.Attributes["TenTieuMuc"].Value = "";
                        map30TieuMucTagNode.Attributes["TenTieuMuc"].Value = "";
                        map31TieuMucTagNode.Attributes["TenTieuMuc"].Value = "1552";
                    }
                    else
                    {
                        map27TieuMucTagNode.Attributes["MaTieuMuc"].Value = "1552";
                        map30TieuMucTagNode.Attributes["MaTieuMuc"].Value = "1552";
                        map31TieuMucTagNode.Attributes["MaTieuMuc"].Value = "";

                        map27TieuMucTagNode.Attributes["TenTieuMuc"].Value = "1552";
                        map30TieuMucTagNode.Attributes["TenTieuMuc"].Value = "1552";
                        map31TieuMucTagNode.Attributes["TenTieuMuc"].Value = "";
                    }
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }
        /// <summary>
        /// Fills the Muc_II/ct_1 cell with the number of days from the date in ct_3_ngay up to
        /// NgayLapKHBS. With is_edit false an existing non-zero value is kept; with is_edit true it
        /// is recomputed.
        /// </summary>
        public void TinhSoNgayNhanDuocTienHoanThue_01_KHBS(SheetView sView_01_KHBS, bool is_edit)
        {
            try
            {
                int ssiDieuChinh_01_KHBS = WinSettings.ToKhaiInfo.SheetInfos.Count - 2;
                HTKKCMCSheetInfo sInfo = WinSettings.ToKhaiInfo.SheetInfos[ssiDieuChinh_01_KHBS];
                // The name test is case-insensitive, so any second-to-last sheet whose name
                // contains "khbs" qualifies.
                if (sInfo.SheetName.ToLower().IndexOf("khbs") < 0)
                    return;
                string dLap = WinSettings.TTPeriodInfo.NgayLapKHBS;
                if (String.IsNullOrEmpty(dLap))
                    return;
                // ParseExact needs the dd/MM/yyyy form; any other text throws and the exception is
                // only logged.
                DateTime ngayLap = DateTime.ParseExact(dLap, "dd/MM/yyyy", System.Globalization.CultureInfo.CurrentCulture);
                HTKKCMCCellInfo c3Ngay = sInfo.StaticCells.FirstOrDefault(x => x.Path == "PL01_KHBS/Muc_B/Muc_I/ct_3_ngay");
                HTKKCMCCellInfo nhanTien = sInfo.StaticCells.FirstOrDefault(x => x.Path == "PL01_KHBS/Muc_B/Muc_II/ct_1");
                if (nhanTien == null)
                    return;
                Cell ctc = sView_01_KHBS.Cells[nhanTien.CellTemplate.RowIndex - 1, nhanTien.CellTemplate.ColIndex - 1];
                if (c3Ngay != null && !ctc.Locked && ctc.Value != null && (String.IsNullOrEmpty(ctc.Value.ToString()) || Convert.ToDouble(ctc.Value) == 0 || is_edit))
                {
                    string chamKeKhai = sView_01_KHBS.Cells[c3Ngay.CellTemplate.RowIndex - 1, c3Ngay.CellTemplate.ColIndex - 1].Text.Trim();
                    if (chamKeKhai != null && !String.IsNullOrEmpty(chamKeKhai))
                    {
                        DateTime nhanKeKhai = DateTime.ParseExact((chamKeKhai).ToString(), "dd/MM/yyyy", System.Globalization.CultureInfo.CurrentCulture);
                        // TimeSpan.Days gives whole days: 01/03/2024 to 15/03/2024 gives 14, and a
                        // ct_3_ngay date after NgayLapKHBS gives a negative count.
                        var hanNop = (ngayLap - nhanKeKhai).Days;
                        var value = hanNop;
                        sView_01_KHBS.Cells[nhanTien.CellTemplate.RowIndex - 1, nhanTien.CellTemplate.ColIndex - 1].Value = value;
                    }
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }
        /// <summary>
        /// Computes the Muc_II/ct_2 amount as the ct_1 value of Muc_I times the Muc_II/ct_1 value
        /// times 0.0003, rounded to a whole number. It is skipped when both total cells ct10 and
        /// ct11 are zero, and an existing non-zero amount is kept unless is_edit is true.
        /// </summary>
        public void TinhSoTienChamNop_01_KHBS(SheetView sView_01_KHBS, bool is_edit)
        {
            try
            {
                int ssiDieuChinh_01_KHBS = WinSettings.ToKhaiInfo.SheetInfos.Count - 2;
                HTKKCMCSheetInfo sInfo = WinSettings.ToKhaiInfo.SheetInfos[ssiDieuChinh_01_KHBS];
                if (sInfo.SheetName.ToLower().IndexOf("khbs") < 0)
                    return;
                HTKKCMCCellInfo c3Phat = sInfo.StaticCells.FirstOrDefault(x => x.Path == "PL01_KHBS/Muc_B/Muc_I/ct_1");
                HTKKCMCCellInfo numDay = sInfo.StaticCells.FirstOrDefault(x => x.Path == "PL01_KHBS/Muc_B/Muc_II/ct_1");
                HTKKCMCCellInfo TienPhat = sInfo.StaticCells.FirstOrDefault(x => x.Path == "PL01_KHBS/Muc_B/Muc_II/ct_2");
                // TienPhat is dereferenced without a null check, so a template without the ct_2
                // path throws and is logged.
                Cell ctc = sView_01_KHBS.Cells[TienPhat.CellTemplate.RowIndex - 1, TienPhat.CellTemplate.ColIndex - 1];

                HTKKCMCCellInfo tienPhaiNop = sInfo.StaticCells.Find(cell => cell.Path.Equals("PL01_KHBS/Muc_A/Muc_I/Muc_1/tongCong_ct10"));
                HTKKCMCCellInfo tienPhaiNopGiaHan = sInfo.StaticCells.Find(cell => cell.Path.Equals("PL01_KHBS/Muc_A/Muc_I/Muc_2/DSachPLuc/tongCong_ct11"));
                double tongCt10 = Convert.ToDouble(sView_01_KHBS.Cells[tienPhaiNop.CellTemplate.RowIndex - 1, tienPhaiNop.CellTemplate.ColIndex - 1].Value);
                double tongCt11 = Convert.ToDouble(sView_01_KHBS.Cells[tienPhaiNopGiaHan.CellTemplate.RowIndex - 1, tienPhaiNopGiaHan.CellTemplate.ColIndex - 1].Value);

                if (c3Phat != null && (tongCt10 != 0 || tongCt11 != 0) && ctc.Value != null && (String.IsNullOrEmpty(ctc.Value.ToString()) || Convert.ToDouble(ctc.Value) == 0 || is_edit))
                {
                    object ngayValue = sView_01_KHBS.Cells[c3Phat.CellTemplate.RowIndex - 1, c3Phat.CellTemplate.ColIndex - 1].Value;
                    // A null cell leaves the amount untouched; an empty string is converted to 0
                    // on the next line.
                    if (ngayValue == null)
                        return;
                    var ngay = ngayValue == null || String.IsNullOrEmpty(ngayValue.ToString()) ? 0 : Convert.ToDouble(ngayValue);
                    object tienGocValue = sView_01_KHBS.Cells[numDay.CellTemplate.RowIndex - 1, numDay.CellTemplate.ColIndex - 1].Value;
                    if (tienGocValue == null)
                        return;
                    var tienGoc = tienGocValue == null || String.IsNullOrEmpty(tienGocValue.ToString()) ? 0 : Convert.ToDouble(tienGocValue);

                    if (tienGocValue != null)
                    {
                        // Worked example: 20 from ngay and 5,000,000 from tienGoc give 20 ×
                        // 5,000,000 × 0.0003 = 30,000. Math.Round with no mode rounds a .5 result
                        // to the nearest even number.
                        double result = Math.Round((ngay * tienGoc) * 0.0003, 0);
                        sView_01_KHBS.Cells[TienPhat.CellTemplate.RowIndex - 1, TienPhat.CellTemplate.ColIndex - 1].Value = result;
                    }
                }


            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }
        
        /// <summary>
        /// Keeps the Muc_3 cells in step with the totals: when both ct10 and ct11 are zero the
        /// ct3a_1 text is cleared and ct3a_2 and ct3b are set to 0; otherwise ct3a_1 is filled from
        /// NgayLapKHBS.
        /// </summary>
        public void AnHienSoNgayVaSoTienNopCham_01_KHBS()
        {
            try
            {
                int ssiDieuChinh_01_KHBS = WinSettings.ToKhaiInfo.SheetInfos.Count - 2;
                HTKKCMCSheetInfo sInfo = WinSettings.ToKhaiInfo.SheetInfos[ssiDieuChinh_01_KHBS];
                // Unlike the two methods above, the sheet name must equal "01-KHBS" exactly,
                // including case.
                if (sInfo.SheetName != "01-KHBS")
                    return;
                HTKKCMCCellInfo tienPhaiNop = sInfo.StaticCells.Find(cell => cell.Path.Equals("PL01_KHBS/Muc_A/Muc_I/Muc_1/tongCong_ct10"));
                HTKKCMCCellInfo tienPhaiNopGiaHan = sInfo.StaticCells.Find(cell => cell.Path.Equals("PL01_KHBS/Muc_A/Muc_I/Muc_2/DSachPLuc/tongCong_ct11"));
                HTKKCMCCellInfo ngayLapKeKhai = sInfo.StaticCells.Find(cell => cell.Path.Equals("PL01_KHBS/Muc_A/Muc_I/Muc_3/ct3a_1"));
                HTKKCMCCellInfo ngayNopThucTe = sInfo.StaticCells.Find(cell => cell.Path.Equals("PL01_KHBS/Muc_A/Muc_I/Muc_3/ct3a_2"));
                HTKKCMCCellInfo ngayCham = sInfo.StaticCells.Find(cell => cell.Path.Equals("PL01_KHBS/Muc_A/Muc_I/Muc_3/ct3b"));

                // Reads from the live winFpSpread sheet at the same index as the sheet info, so
                // the two lists must stay in the same order.
                SheetView sView_KHBS = winFpSpread.Sheets[ssiDieuChinh_01_KHBS];
                var ct10 = Convert.ToDouble(sView_KHBS.Cells[tienPhaiNop.CellTemplate.RowIndex - 1, tienPhaiNop.CellTemplate.ColIndex - 1].Value);
                var ct11 = Convert.ToDouble(sView_KHBS.Cells[tienPhaiNopGiaHan.CellTemplate.RowIndex - 1, tienPhaiNopGiaHan.CellTemplate.ColIndex - 1].Value);
                var ptss = Convert.ToDouble(sView_KHBS.Cells[ngayNopThucTe.CellTemplate.RowIndex - 1, ngayNopThucTe.CellTemplate.ColIndex - 1].Value);
                var ddss = Convert.ToDouble(sView_KHBS.Cells[ngayCham.CellTemplate.RowIndex - 1, ngayCham.CellTemplate.ColIndex - 1].Value);

                bool isAdd = (ct10 == 0 && ct11 == 0) ? true : false;

                if (ct10 == 0 && ct11 == 0)
                {
                    sView_KHBS.Cells[ngayLapKeKhai.CellTemplate.RowIndex - 1, ngayLapKeKhai.CellTemplate.ColIndex - 1].Value = "";
                    sView_KHBS.Cells[ngayNopThucTe.CellTemplate.RowIndex - 1, ngayNopThucTe.CellTemplate.ColIndex - 1].Value = 0;
                    sView_KHBS.Cells[ngayCham.CellTemplate.RowIndex - 1, ngayCham.CellTemplate.ColIndex - 1].Value = 0;
                }
                else
                {
                    // With non-zero totals but an empty NgayLapKHBS, the current ct3a_1 value is
                    // left as it is.
                    if (!String.IsNullOrEmpty(WinSettings.TTPeriodInfo.NgayLapKHBS))
                    {
                        sView_KHBS.Cells[ngayLapKeKhai.CellTemplate.RowIndex - 1, ngayLapKeKhai.CellTemplate.ColIndex - 1].Value = WinSettings.TTPeriodInfo.NgayLapKHBS;
                    }
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }
        #region --frmBieuTongHop-

        /// <summary>
        /// Appends one summary row to the table for chiTieu iChiTieu of WinSettings.KHBS. The row
        /// holds TenChiTieu, MaChiTieu, the running count, BS1, BS2 and their difference.
        /// </summary>
        private void TongHopKHBS(HTKKCMCTableInfo table, ref int iCountDieuChinh, double BS2, double BS1,
            HTKKCMCSheetInfo sInfo, int iActiveSheet, int iChiTieu, int tableIdx)
        {
            try
            {

                // The counter is passed by ref and incremented before the duplicate test, so it
                // advances even when the row is not added.
                iCountDieuChinh += 1;
                HTKKCMCRowValue rVal = new HTKKCMCRowValue();
                rVal.RowValue.Add(WinSettings.KHBS[iChiTieu].TenChiTieu.ToString());
                rVal.RowValue.Add(WinSettings.KHBS[iChiTieu].MaChiTieu.ToString());
                rVal.RowValue.Add(iCountDieuChinh.ToString());
                rVal.RowValue.Add(BS1.ToString());
                rVal.RowValue.Add(BS2.ToString());
                // The difference is BS2 minus BS1: BS1 of 100 and BS2 of 150 store 50, and BS2
                // below BS1 gives a negative value.
                rVal.RowValue.Add((BS2 - BS1).ToString());
                // Whether an equal row already exists depends on how HTKKCMCRowValue defines
                // equality for List.Contains.
                if (table.RowsValues.Contains(rVal))
                    return;
                table.RowsValues.Add(rVal);
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }
        #endregion

        private void winFpSpread_MouseHover(object sender, EventArgs e)
        {
            // Resumes layout left suspended, such as when a wheel handler stopped before its own
            // ResumeLayout.
            if (winFpSpread.IsLayoutSuspended)
                winFpSpread.ResumeLayout();

        }

        /// <summary>
        /// Moves the active cell to column 0 of the current row on each wheel turn, storing the
        /// cell and row in the ac and scrollCurrent fields.
        /// </summary>
        private void winFpSpread_MouseWheel(object sender, MouseEventArgs e)
        {
            winFpSpread.SuspendLayout();
            ac = winFpSpread.ActiveSheet.ActiveCell;
            scrollCurrent = ac.Row.Index;
            // Layout is suspended around the change so the grid redraws once, after the active
            // cell has moved.
            winFpSpread.ActiveSheet.SetActiveCell(scrollCurrent, 0);
            winFpSpread.ResumeLayout();
        }

        private void frmWinToKhai_FormClosed(object sender, FormClosedEventArgs e)
        {
            try
            {
                //Trường hợp từ màn hình tờ khai đóng click vào cột “Mã số thuế” trên đường dẫn màn hình để đến màn hình Thông tin DN ko lưu. Thì tiến hành xóa các thông tin người dùng vừa nhập và load lại thông tin đã lưu từ trước
                if (WinSettings.ToKhaiInfo.FolderName == "HEADER")
                {
                    // An empty data folder for this MST means nothing was saved, so the folder is
                    // removed and the start form opens; returning here skips the reset of
                    // ToKhaiInfo and TTPeriodInfo below.
                    if (HTKKFile.IsEmptyFolder(HTKKConfig.DATAFILES + "\\" + WinSettings.HTKKHeaderInfo.mst))
                    {
                        HTKKFile.Delete_Folder(HTKKConfig.DATAFILES + "\\" + WinSettings.HTKKHeaderInfo.mst);
                        var frmStart = new Forms.frmFormStart();
                        frmStart.Show();
                        
                        return;
                    }

                    // Reloads the header from saved data under the same MST, discarding unsaved
                    // header edits.
                    HTKKFactory.GetInstanceHTKKHeader().SetPropertyHeader(ref WinSettings.HTKKHeaderInfo, WinSettings.HTKKHeaderInfo.mst);

                    // ToolStrip text treats a single & as a mnemonic prefix, so each & in the name
                    // is doubled to show it literally.
                    if (WinSettings.myHTKKSystems != null)
                        WinSettings.myHTKKSystems.toolStripStatusMST.Text = WinSettings.HTKKHeaderInfo.mst + " : " +
                                                                            WinSettings.HTKKHeaderInfo.tenNNT.Replace("&", "&&");
                }
                // Fresh info objects make sure no declaration or period data from this form
                // carries into the next one before the system form reloads.
                WinSettings.ToKhaiInfo = new HTKKCMCToKhaiInfo();
                WinSettings.TTPeriodInfo = new HTKKPeriodInfo();
                FormProcess.ReLoadfrmSystems();
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }


    }
}
