/*
 * Backs the period-selection form with event handlers and checks. Choosing a quarter rewrites the
 * month and date fields and reloads the lists that depend on the period. Clicks in the appendix
 * grid keep the select-all checkbox in step and enforce per-form rules on which rows may be ticked
 * together. ValidateBaseControl reports the first empty visible input. ExistTokhaiThangQuy and
 * CheckKyKKTrung scan the taxpayer's folder of XML declaration files (HTKKConfig.DATAFILES plus
 * the tax code) to find a period that is already declared or that overlaps the entered one. The
 * handlers branch on the form fields menuID and strKieuKy.
 */
using System;
using System.Windows.Forms;
using System.IO;
using System.Reflection;
using System.Security;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread;
using TAX.HTKK.Utilities.Control;
using TAX.HTKK.Utilities.Core;
using TAX.HTKK.ComputeHash;
using TAX.HTKK.Business;
using TAX.HTKK.Utilities.Entity;
using Microsoft.Win32;
using System.Runtime.InteropServices;
using System.Security.Permissions;

namespace HTKK
{
    public partial class frmHTKKPeriod : Form
    {
        /// <summary>
        /// Recomputes every period field from the quarter combo, whose zero-based SelectedIndex
        /// plus one is the quarter number. It then refreshes the lists that depend on the period.
        /// Any exception is logged and swallowed, so the form keeps whatever fields were already
        /// written.
        /// </summary>
        private void cbbQuy_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                // The month number is zero-padded to two digits, so month 4 becomes "04/" followed
                // by the year text as typed. The year is not checked here.
                mskTuThang.Text = GeneralFunctions.QuarterToFirstMonth(cbbQuy.SelectedIndex + 1).ToString().PadLeft(2, '0') + "/" + mskYear.Text;
                mskDenThang.Text = GeneralFunctions.QuarterToLastMonth(cbbQuy.SelectedIndex + 1).ToString().PadLeft(2, '0') + "/" + mskYear.Text;
                int tumonth;
                int denmonth;
                int year;
                DateTime tungay;
                DateTime Denngay;
                // For these period kinds the day range covers the whole quarter, from day 1 of the
                // first month to the last day of the last month.
                if (strKieuKy == "32" || strKieuKy == "15" || strKieuKy == "20" || strKieuKy == "7")//quyet toan thue
                {
                    tumonth = GeneralFunctions.QuarterToFirstMonth(cbbQuy.SelectedIndex + 1);
                    denmonth = GeneralFunctions.QuarterToLastMonth(cbbQuy.SelectedIndex + 1);
                    // If the year text does not parse, the day fields keep their old values while
                    // the month fields above have already changed.
                    if (int.TryParse(mskYear.Text.Trim(), out year))
                    {
                        tungay = new DateTime(year, tumonth, 1);
                        // DateTime.DaysInMonth handles leap years. A last month of 2 in a leap
                        // year gives 29, and a last month of 6 gives 30, which is written as
                        // "30/06/" plus the year.
                        Denngay = new DateTime(year, denmonth, DateTime.DaysInMonth(year, denmonth));
                        mskTuNgay.Text = tungay.ToString("dd/MM/yyyy");
                        mskDenNgay.Text = Denngay.ToString("dd/MM/yyyy");
                    }
                }
                // Kind "38" derives its dates from setQuyByNgayBatDauTC. That call happens only
                // when the quarter text and the year both convert to a positive number, with 0
                // used for text that does not convert.
                if (strKieuKy == "38")//quyet toan thue
                {
                    if (ConvertHelpers.ConvertToInt(cbbQuy.Text, 0) > 0 && ConvertHelpers.ConvertToInt(mskYear.Text, 0) > 0)
                        setQuyByNgayBatDauTC(ConvertHelpers.ConvertToInt(cbbQuy.Text, 0), ConvertHelpers.ConvertToInt(mskYear.Text, 0));
                }
                // The appendix grid is rebuilt only while its panel is shown, so a hidden panel is
                // not refreshed here.
                if (pnVT2_PhuLucKeKhai.Visible)
                {
                    LoadPhuLucSpread();
                   
                }
                // Form "31" recomputes its own period whenever the quarter changes. The Leave and
                // MouseLeave handlers below do the same.
                if (menuID == "31")//TKTG K_03
                {
                    Period_31();
                }

                // This call runs for every form and period kind as the last step, after the period
                // fields are final.
                loadDMNN_01GTGT();
            }
            catch (Exception ex)
            {
                // Errors are logged under the method name and not rethrown, so the quarter change
                // itself is never cancelled.
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>
        /// Runs after a checkbox in the appendix grid is clicked, when the clicked cell already
        /// holds its new value. It applies the exclusivity rule of the current form and then
        /// recomputes the select-all checkbox from the clicked column. Cell values are compared as
        /// lower-cased strings, "true" or "false".
        /// </summary>
        private void axfpsPhuLuc_ButtonClicked(object sender, EditorNotifyEventArgs e)
        {
            try
            {
                // Index of the last row whose clicked-column value is "true", or -1 when no row is
                // ticked.
                int locked = -1;
                // count ends as 0 if any row in the column is "false" and 1 if none is. It stays 2
                // only when the sheet has no rows and the loop never runs.
                int count = 2;
                // Stops at the first "false" row. One unticked row is enough to make count 0.
                for (int i = 0; i < axfpsPhuLuc.ActiveSheet.RowCount; i++)
                {
                    if (axfpsPhuLuc.ActiveSheet.Cells[i, e.Column].Value.ToString().ToLower() == "false")
                    {
                        count = 0;
                        break;
                    }
                    else
                    {
                        count = 1;
                    }
                }

                // Scans every row with no break, so locked keeps the highest ticked row index.
                // With rows 1 and 3 ticked, locked is 3.
                for (int i = 0; i < axfpsPhuLuc.ActiveSheet.RowCount; i++)
                {
                    if (axfpsPhuLuc.ActiveSheet.Cells[i, e.Column].Value.ToString().ToLower() == "true")
                    {
                        locked = i;
                    }
                }

                // Forms "18" and "68" allow only one of the first two appendix rows. Clicking row
                // 1 clears row 0, and clicking any other row clears row 1. The select-all box is
                // disabled for these forms.
                if (menuID.Equals("18") || menuID.Equals("68"))//ke khai thue tai nguyen
                {
                    chkChonPhuLucKeKhaiAll.Enabled = false;
                    if (e.Row == 1)
                    {
                        axfpsPhuLuc.ActiveSheet.Cells[0, 0].Value = false;
                    }
                    else
                    {
                        axfpsPhuLuc.ActiveSheet.Cells[1, 0].Value = false;
                    }
                }
                else if ("78,53,54,58,A1,H1,A8,H8,A2,A5,A6,B3,B4,B5".Contains(menuID))
                {
                    // These form codes are matched by a substring search of menuID in the
                    // comma-joined list. Rows 1 and 2 exclude each other, but a row is cleared
                    // only when it is not locked and the clicked row has just become "true".
                    chkChonPhuLucKeKhaiAll.Enabled = false;
                    // Rows 0 and 3 onward have no exclusivity rule on these forms. Only a click on
                    // row 1 or row 2 can clear the other.
                    if (e.Row == 1)
                    {
                        if (!axfpsPhuLuc.ActiveSheet.Cells[2, 0].Locked)
                        {
                            if (axfpsPhuLuc.ActiveSheet.Cells[1, 0].Value.ToString().ToLower() == "true")
                            {
                                axfpsPhuLuc.ActiveSheet.Cells[2, 0].Value = false;
                            }
                        }
                    }
                    else if (e.Row == 2)
                    {
                        if (!axfpsPhuLuc.ActiveSheet.Cells[1, 0].Locked)
                        {
                            if (axfpsPhuLuc.ActiveSheet.Cells[2, 0].Value.ToString().ToLower() == "true")
                            {
                                axfpsPhuLuc.ActiveSheet.Cells[1, 0].Value = false;
                            }
                        }
                    }
                }
                else if (menuID.Equals("13") || menuID.Equals("14") || menuID.Equals("62"))//bao cao tai nguyen
                {
                    // Forms "13", "14" and "62" allow a single row. Once a row is ticked, every
                    // other column-0 cell is locked. When nothing is ticked, locked is -1 and all
                    // rows are unlocked again.
                    chkChonPhuLucKeKhaiAll.Enabled = false;
                    for (int i = 0; i < axfpsPhuLuc.ActiveSheet.RowCount; i++)
                    {
                        // The column 0 cells are locked or unlocked based on the ticked row found
                        // in the clicked column.
                        if (i == locked || locked == -1)
                        {
                            axfpsPhuLuc.ActiveSheet.Cells[i, 0].Locked = false;
                        }
                        else
                        {
                            axfpsPhuLuc.ActiveSheet.Cells[i, 0].Locked = true;
                        }
                    }
                }
                else
                {
                    // For all other forms, count sets whether select-all is enabled. An empty
                    // sheet (count 2) leaves it checked but disabled.
                    if (count == 2)
                    {
                        chkChonPhuLucKeKhaiAll.Enabled = false;
                        chkChonPhuLucKeKhaiAll.Checked = true;
                    }
                    else if (count == 1)
                    {
                        chkChonPhuLucKeKhaiAll.Enabled = true;
                        chkChonPhuLucKeKhaiAll.Checked = true;
                    }
                    else
                    {
                        chkChonPhuLucKeKhaiAll.Enabled = true;
                        chkChonPhuLucKeKhaiAll.Checked = false;
                    }
                }


                // This last block sets Checked for every form, overriding the value chosen above.
                // Enabled keeps the value set by the branch.
                if (axfpsPhuLuc.ActiveSheet.Cells[e.Row, e.Column].Value.ToString().ToLower() == "false")
                {
                    chkChonPhuLucKeKhaiAll.Checked = false;
                }
                else
                {
                    // The box is checked only if no row in the clicked column is "false". The
                    // handler returns at the first "false" row it finds.
                    for (int i = 0; i < axfpsPhuLuc.ActiveSheet.RowCount; i++)
                        if (axfpsPhuLuc.ActiveSheet.Cells[i, e.Column].Value.ToString().ToLower() == "false")
                        {
                            chkChonPhuLucKeKhaiAll.Checked = false;
                            return;
                        }

                    chkChonPhuLucKeKhaiAll.Checked = true;
                }

            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>
        /// Pushes the select-all state to every appendix row through axfpsPhuLucSetAllValues.
        /// Per-form exclusivity rules are not applied on this path.
        /// </summary>
        private void chkChonPhuLucKeKhaiAll_Click(object sender, EventArgs e)
        {
            try
            {
                if (chkChonPhuLucKeKhaiAll.Checked)
                    axfpsPhuLucSetAllValues(true);
                else
                    axfpsPhuLucSetAllValues(false);

            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>
        /// Recomputes the form "31" period when the pointer leaves the quarter combo. Unlike the
        /// selection handler, it has no try/catch.
        /// </summary>
        private void cbbQuy_MouseLeave(object sender, EventArgs e)
        {
           
            if (menuID == "31")//TKTG K_03
            {
                Period_31();
            }
        }

        /// <summary>
        /// Recomputes the form "31" period when the quarter combo loses focus. This also covers
        /// keyboard navigation away from the control.
        /// </summary>
        private void cbbQuy_Leave(object sender, EventArgs e)
        {
          
            if (menuID == "31")//TKTG K_03
            {
                Period_31();
            }
        }

        #region Method

        /// <summary>
        /// Checks the inputs in a fixed order and stops at the first one that is visible and empty.
        /// It shows message "0017", moves focus to that control and returns false, so only one
        /// missing field is reported per call. Hidden controls are skipped whatever their text.
        /// </summary>
        private bool ValidateBaseControl()
        {
            // Text is trimmed, so a field holding only spaces counts as empty. The quarter combo
            // below is the one exception, because its text is not trimmed.
            if (mskMonth.Text.Trim().Length == 0 && mskMonth.Visible == true)
            {
                frmMessage msg = new frmMessage("0017", "3", "1", "Thông báo");
                msg.ShowDialog();
                mskMonth.Focus();
                return false;
            }
            else if (cbbQuy.Text.Length == 0 && cbbQuy.Visible == true)
            {
                frmMessage msg = new frmMessage("0017", "3", "1", "Thông báo");
                msg.ShowDialog();
                cbbQuy.Focus();
                return false;
            }
            else if (mskDay.Text.Trim().Length == 0 && mskDay.Visible == true)
            {
                frmMessage msg = new frmMessage("0017", "3", "1", "Thông báo");
                msg.ShowDialog();
                mskDay.Focus();
                return false;
            }
            else if (mskYear.Text.Trim().Length == 0 && mskYear.Visible == true)
            {
                frmMessage msg = new frmMessage("0017", "3", "1", "Thông báo");
                msg.ShowDialog();
                mskYear.Focus();
                return false;
            }
            else if (mskTuNgay.Text.Trim().Length == 0 && mskTuNgay.Visible == true)
            {
                frmMessage msg = new frmMessage("0017", "3", "1", "Thông báo");
                msg.ShowDialog();
                mskTuNgay.Focus();
                return false;
            }
            else if (mskDenNgay.Text.Trim().Length == 0 && mskDenNgay.Visible == true)
            {
                frmMessage msg = new frmMessage("0017", "3", "1", "Thông báo");
                msg.ShowDialog();
                mskDenNgay.Focus();
                return false;
            }
            else if (mskTuThang.Text.Trim().Length == 0 && mskTuThang.Visible == true)
            {
                frmMessage msg = new frmMessage("0017", "3", "1", "Thông báo");
                msg.ShowDialog();
                mskTuThang.Focus();
                return false;
            }
            else if (mskDenThang.Text.Trim().Length == 0 && mskDenThang.Visible == true)
            {
                frmMessage msg = new frmMessage("0017", "3", "1", "Thông báo");
                msg.ShowDialog();
                mskDenThang.Focus();
                return false;
            }
            else if (txtLan.Text.Trim().Length == 0 && txtLan.Visible == true)
            {
                frmMessage msg = new frmMessage("0017", "3", "1", "Thông báo");
                msg.ShowDialog();
                txtLan.Focus();
                return false;
            }
            else if (txtLanXuatBan.Text.Trim().Length == 0 && txtLanXuatBan.Visible == true)
            {
                frmMessage msg = new frmMessage("0017", "3", "1", "Thông báo");
                msg.ShowDialog();
                txtLanXuatBan.Focus();
                return false;
            }
            else
                return true;
        }

        /// <summary>
		/// Hàm kiểm tra xem đã kê khai kỳ này chưa
		/// </summary>
        private bool ExistTokhaiThangQuy(string sDataFile, bool isThang, HTKKPeriodInfo periodInfo)
        {
            // Returns true if a declaration file for an overlapping period type already exists. A
            // monthly entry looks for the quarterly file of the same quarter, and a quarterly
            // entry looks for any of its three monthly files. Returns false if nothing matches or
            // an error occurs.
            bool FileExist = false;
            string tieumuc = "";
            // A sub-item code becomes part of the expected file name only from year 2021 on and
            // only for the listed form codes. A year that does not convert to a number counts as 0
            // and adds no code.
            if (ConvertHelpers.ConvertToInt(periodInfo.Nam, 0) >= 2021)
            {
                if (periodInfo.menuID.Equals("01") || periodInfo.menuID.Equals("D1") || periodInfo.menuID.Equals("I5"))
                {
                    tieumuc = periodInfo.TieuMucHachToanVal;
                }
                else if (periodInfo.menuID.Equals("02") || periodInfo.menuID.Equals("D2"))
                {
                    tieumuc = periodInfo.MaHSDuAnDT;
                }
                else if (periodInfo.menuID.Equals("71") || periodInfo.menuID.Equals("D4"))
                {
                    tieumuc = periodInfo.ThuHo;
                }

            }

            try
            {
                string month = periodInfo.Thang;
                int qquarter = ConvertHelpers.ConvertToInt(periodInfo.Quy, 0);
                string year = periodInfo.Nam;
                string strKyKeKhai = "";
                string strKyKeKhai1 = "";
                string strKyKeKhai2 = "";
                // Only the current taxpayer's folder is scanned. A missing folder throws, which is
                // caught below, and the method then returns false.
                string dataFile = HTKKConfig.DATAFILES + "\\" + WinSettings.HTKKHeaderInfo.mst;
                string[] fileList = Directory.GetFiles(dataFile, "*.xml");
                // isThang means the entered period is a month. The key built here then names a
                // quarter file.
                if (isThang)
                {
                    // Each key is sDataFile, then "_" plus the province name when
                    // GetNameNopTheoTinhCQT returns one, then "_" plus the sub-item code when set,
                    // then the period code, the year, "_" and the XML version with its dots
                    // removed. Version "2.0.1" becomes "201".
                    if (tieumuc.Equals(""))// kiem tra cac file ke khai khi khong su dung tieu muc
                    {
                        // The month is compared as two-digit text. Any month other than "01" to
                        // "09", including text that does not match, falls through to quarter Q04.
                        if (month.Equals("01") || month.Equals("02") || month.Equals("03"))
                            strKyKeKhai = sDataFile + (!string.IsNullOrEmpty(WinDoWorkEvent.GetNameNopTheoTinhCQT()) ? "_" + WinDoWorkEvent.GetNameNopTheoTinhCQT() : "") + "_Q01" + year + "_" + periodInfo.VersionXML.Replace(".", "");
                        else if (month.Equals("04") || month.Equals("05") || month.Equals("06"))
                            strKyKeKhai = sDataFile + (!string.IsNullOrEmpty(WinDoWorkEvent.GetNameNopTheoTinhCQT()) ? "_" + WinDoWorkEvent.GetNameNopTheoTinhCQT() : "") + "_Q02" + year + "_" + periodInfo.VersionXML.Replace(".", "");
                        else if (month.Equals("07") || month.Equals("08") || month.Equals("09"))
                            strKyKeKhai = sDataFile + (!string.IsNullOrEmpty(WinDoWorkEvent.GetNameNopTheoTinhCQT()) ? "_" + WinDoWorkEvent.GetNameNopTheoTinhCQT() : "") + "_Q03" + year + "_" + periodInfo.VersionXML.Replace(".", "");
                        else
                            strKyKeKhai = sDataFile + (!string.IsNullOrEmpty(WinDoWorkEvent.GetNameNopTheoTinhCQT()) ? "_" + WinDoWorkEvent.GetNameNopTheoTinhCQT() : "") + "_Q04" + year + "_" + periodInfo.VersionXML.Replace(".", "");
                    }
                    else// co su dung tieu muc
                    {
                        if (month.Equals("01") || month.Equals("02") || month.Equals("03"))
                            strKyKeKhai = sDataFile + (!string.IsNullOrEmpty(WinDoWorkEvent.GetNameNopTheoTinhCQT()) ? "_" + WinDoWorkEvent.GetNameNopTheoTinhCQT() : "") + "_" + tieumuc + "_Q01" + year + "_" + periodInfo.VersionXML.Replace(".", "");
                        else if (month.Equals("04") || month.Equals("05") || month.Equals("06"))
                            strKyKeKhai = sDataFile + (!string.IsNullOrEmpty(WinDoWorkEvent.GetNameNopTheoTinhCQT()) ? "_" + WinDoWorkEvent.GetNameNopTheoTinhCQT() : "") + "_" + tieumuc + "_Q02" + year + "_" + periodInfo.VersionXML.Replace(".", "");
                        else if (month.Equals("07") || month.Equals("08") || month.Equals("09"))
                            strKyKeKhai = sDataFile + (!string.IsNullOrEmpty(WinDoWorkEvent.GetNameNopTheoTinhCQT()) ? "_" + WinDoWorkEvent.GetNameNopTheoTinhCQT() : "") + "_" + tieumuc + "_Q03" + year + "_" + periodInfo.VersionXML.Replace(".", "");
                        else
                            strKyKeKhai = sDataFile + (!string.IsNullOrEmpty(WinDoWorkEvent.GetNameNopTheoTinhCQT()) ? "_" + WinDoWorkEvent.GetNameNopTheoTinhCQT() : "") + "_" + tieumuc + "_Q04" + year + "_" + periodInfo.VersionXML.Replace(".", "");
                    }
                }
                else
                {
                    // For a quarterly entry, three keys are built, one for each month of that
                    // quarter.
                    if (tieumuc.Equals(""))// kiem tra cac file ke khai khi khong su dung tieu muc
                    {
                        // With quarter 2, sDataFile "X", no province name, no sub-item code, year
                        // Y and version "2.0.1", the keys are "X_04" + Y + "_201", "X_05" + Y +
                        // "_201" and "X_06" + Y + "_201".
                        if (qquarter == 1)
                        {
                            strKyKeKhai = sDataFile + (!string.IsNullOrEmpty(WinDoWorkEvent.GetNameNopTheoTinhCQT()) ? "_" + WinDoWorkEvent.GetNameNopTheoTinhCQT() : "") + "_01" + year + "_" + periodInfo.VersionXML.Replace(".", "");
                            strKyKeKhai1 = sDataFile + (!string.IsNullOrEmpty(WinDoWorkEvent.GetNameNopTheoTinhCQT()) ? "_" + WinDoWorkEvent.GetNameNopTheoTinhCQT() : "") + "_02" + year + "_" + periodInfo.VersionXML.Replace(".", "");
                            strKyKeKhai2 = sDataFile + (!string.IsNullOrEmpty(WinDoWorkEvent.GetNameNopTheoTinhCQT()) ? "_" + WinDoWorkEvent.GetNameNopTheoTinhCQT() : "") + "_03" + year + "_" + periodInfo.VersionXML.Replace(".", "");
                        }
                        else if (qquarter == 2)
                        {
                            strKyKeKhai = sDataFile + (!string.IsNullOrEmpty(WinDoWorkEvent.GetNameNopTheoTinhCQT()) ? "_" + WinDoWorkEvent.GetNameNopTheoTinhCQT() : "") + "_04" + year + "_" + periodInfo.VersionXML.Replace(".", "");
                            strKyKeKhai1 = sDataFile + (!string.IsNullOrEmpty(WinDoWorkEvent.GetNameNopTheoTinhCQT()) ? "_" + WinDoWorkEvent.GetNameNopTheoTinhCQT() : "") + "_05" + year + "_" + periodInfo.VersionXML.Replace(".", "");
                            strKyKeKhai2 = sDataFile + (!string.IsNullOrEmpty(WinDoWorkEvent.GetNameNopTheoTinhCQT()) ? "_" + WinDoWorkEvent.GetNameNopTheoTinhCQT() : "") + "_06" + year + "_" + periodInfo.VersionXML.Replace(".", "");
                        }
                        else if (qquarter == 3)
                        {
                            strKyKeKhai = sDataFile + (!string.IsNullOrEmpty(WinDoWorkEvent.GetNameNopTheoTinhCQT()) ? "_" + WinDoWorkEvent.GetNameNopTheoTinhCQT() : "") + "_07" + year + "_" + periodInfo.VersionXML.Replace(".", "");
                            strKyKeKhai1 = sDataFile + (!string.IsNullOrEmpty(WinDoWorkEvent.GetNameNopTheoTinhCQT()) ? "_" + WinDoWorkEvent.GetNameNopTheoTinhCQT() : "") + "_08" + year + "_" + periodInfo.VersionXML.Replace(".", "");
                            strKyKeKhai2 = sDataFile + (!string.IsNullOrEmpty(WinDoWorkEvent.GetNameNopTheoTinhCQT()) ? "_" + WinDoWorkEvent.GetNameNopTheoTinhCQT() : "") + "_09" + year + "_" + periodInfo.VersionXML.Replace(".", "");
                        }
                        else
                        {
                            // Any quarter other than 1, 2 or 3 falls here and checks months 10 to
                            // 12. That includes 0 from a quarter that does not convert.
                            strKyKeKhai = sDataFile + (!string.IsNullOrEmpty(WinDoWorkEvent.GetNameNopTheoTinhCQT()) ? "_" + WinDoWorkEvent.GetNameNopTheoTinhCQT() : "") + "_10" + year + "_" + periodInfo.VersionXML.Replace(".", "");
                            strKyKeKhai1 = sDataFile + (!string.IsNullOrEmpty(WinDoWorkEvent.GetNameNopTheoTinhCQT()) ? "_" + WinDoWorkEvent.GetNameNopTheoTinhCQT() : "") + "_11" + year + "_" + periodInfo.VersionXML.Replace(".", "");
                            strKyKeKhai2 = sDataFile + (!string.IsNullOrEmpty(WinDoWorkEvent.GetNameNopTheoTinhCQT()) ? "_" + WinDoWorkEvent.GetNameNopTheoTinhCQT() : "") + "_12" + year + "_" + periodInfo.VersionXML.Replace(".", "");
                        }
                    }
                    else // su dung tieu muc
                    {
                        if (qquarter == 1)
                        {
                            strKyKeKhai = sDataFile + (!string.IsNullOrEmpty(WinDoWorkEvent.GetNameNopTheoTinhCQT()) ? "_" + WinDoWorkEvent.GetNameNopTheoTinhCQT() : "") + "_" + tieumuc + "_01" + year + "_" + periodInfo.VersionXML.Replace(".", "");
                            strKyKeKhai1 = sDataFile + (!string.IsNullOrEmpty(WinDoWorkEvent.GetNameNopTheoTinhCQT()) ? "_" + WinDoWorkEvent.GetNameNopTheoTinhCQT() : "") + "_" + tieumuc + "_02" + year + "_" + periodInfo.VersionXML.Replace(".", "");
                            strKyKeKhai2 = sDataFile + (!string.IsNullOrEmpty(WinDoWorkEvent.GetNameNopTheoTinhCQT()) ? "_" + WinDoWorkEvent.GetNameNopTheoTinhCQT() : "") + "_" + tieumuc + "_03" + year + "_" + periodInfo.VersionXML.Replace(".", "");
                        }
                        else if (qquarter == 2)
                        {
                            strKyKeKhai = sDataFile + (!string.IsNullOrEmpty(WinDoWorkEvent.GetNameNopTheoTinhCQT()) ? "_" + WinDoWorkEvent.GetNameNopTheoTinhCQT() : "") + "_" + tieumuc + "_04" + year + "_" + periodInfo.VersionXML.Replace(".", "");
                            strKyKeKhai1 = sDataFile + (!string.IsNullOrEmpty(WinDoWorkEvent.GetNameNopTheoTinhCQT()) ? "_" + WinDoWorkEvent.GetNameNopTheoTinhCQT() : "") + "_" + tieumuc + "_05" + year + "_" + periodInfo.VersionXML.Replace(".", "");
                            strKyKeKhai2 = sDataFile + (!string.IsNullOrEmpty(WinDoWorkEvent.GetNameNopTheoTinhCQT()) ? "_" + WinDoWorkEvent.GetNameNopTheoTinhCQT() : "") + "_" + tieumuc + "_06" + year + "_" + periodInfo.VersionXML.Replace(".", "");
                        }
                        else if (qquarter == 3)
                        {
                            strKyKeKhai = sDataFile + (!string.IsNullOrEmpty(WinDoWorkEvent.GetNameNopTheoTinhCQT()) ? "_" + WinDoWorkEvent.GetNameNopTheoTinhCQT() : "") + "_" + tieumuc + "_07" + year + "_" + periodInfo.VersionXML.Replace(".", "");
                            strKyKeKhai1 = sDataFile + (!string.IsNullOrEmpty(WinDoWorkEvent.GetNameNopTheoTinhCQT()) ? "_" + WinDoWorkEvent.GetNameNopTheoTinhCQT() : "") + "_" + tieumuc + "_08" + year + "_" + periodInfo.VersionXML.Replace(".", "");
                            strKyKeKhai2 = sDataFile + (!string.IsNullOrEmpty(WinDoWorkEvent.GetNameNopTheoTinhCQT()) ? "_" + WinDoWorkEvent.GetNameNopTheoTinhCQT() : "") + "_" + tieumuc + "_09" + year + "_" + periodInfo.VersionXML.Replace(".", "");
                        }
                        else
                        {
                            strKyKeKhai = sDataFile + (!string.IsNullOrEmpty(WinDoWorkEvent.GetNameNopTheoTinhCQT()) ? "_" + WinDoWorkEvent.GetNameNopTheoTinhCQT() : "") + "_" + tieumuc + "_10" + year + "_" + periodInfo.VersionXML.Replace(".", "");
                            strKyKeKhai1 = sDataFile + (!string.IsNullOrEmpty(WinDoWorkEvent.GetNameNopTheoTinhCQT()) ? "_" + WinDoWorkEvent.GetNameNopTheoTinhCQT() : "") + "_" + tieumuc + "_11" + year + "_" + periodInfo.VersionXML.Replace(".", "");
                            strKyKeKhai2 = sDataFile + (!string.IsNullOrEmpty(WinDoWorkEvent.GetNameNopTheoTinhCQT()) ? "_" + WinDoWorkEvent.GetNameNopTheoTinhCQT() : "") + "_" + tieumuc + "_12" + year + "_" + periodInfo.VersionXML.Replace(".", "");
                        }
                    }
                }

                // The first matching file ends the scan. The order of files in the folder does not
                // change the result.
                for (int i = 0; i < fileList.Length; i++)
                {
                    if (isThang)
                    {
                        // Keys are matched as substrings of the full path. Because the path begins
                        // with the folder, a position greater than 0 accepts any match inside the
                        // file name.
                        if (fileList[i].IndexOf(strKyKeKhai) > 0)
                        {
                            FileExist = true;
                            break;
                        }
                    }
                    else
                    {
                        // For a quarter, a file for any one of its three months counts as an
                        // existing declaration.
                        if (fileList[i].IndexOf(strKyKeKhai) > 0 || fileList[i].IndexOf(strKyKeKhai1) > 0 || fileList[i].IndexOf(strKyKeKhai2) > 0)
                        {
                            FileExist = true;
                            break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are logged, and the method returns the value of FileExist at the moment
                // of the failure.
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }

            // The result is true only if a matching file name was found before any exception.
            return FileExist;
        }

        /// <summary>
		/// Kiem tra xem kỳ nhap co trung khoang thoi gian cua to khai khac hay khong
		/// </summary>
		private bool CheckKyKKTrung(string sDataFile, HTKKPeriodInfo periodInfo)
        {
            // Returns true when another file for the same form has a period in the same year that
            // overlaps the entered start and end values. The scan stops at the first decision, and
            // false is the default.
            bool validPeriod = false;
            try
            {
                string tuNgay = periodInfo.TuThang;
                string denNgay = periodInfo.DenThang;
                string year = periodInfo.Nam;
                string dataFile = HTKKConfig.DATAFILES + "\\" + WinSettings.HTKKHeaderInfo.mst;
                string[] fileList = Directory.GetFiles(dataFile, "*.xml");
                string filename;
                string[] ss;
                string fromDate = "";
                string toDate = "";
                int d1;
                int d2;
                for (int i = 0; i < fileList.Length; i++)
                {
                    // Keeps only the file name after the last backslash, so the positions below
                    // count from the start of the name.
                    filename = fileList[i].Substring(fileList[i].LastIndexOf('\\') + 1);
                    // A name must be at least 27 characters long. The part before its last 27
                    // characters must equal sDataFile exactly, so the fixed-width tail is cut off
                    // by position.
                    if (filename.Length > 26)
                    {
                        if (sDataFile.Equals(filename.Substring(0, filename.Length - 27)))
                        {
                            // Past sDataFile, one separator and a four-character year, a
                            // 13-character slice is split at "_". Its first two parts become the
                            // stored start and end values.
                            ss = filename.Substring(sDataFile.Length + 6, 13).Split('_');
                            // A slice with fewer than two parts leaves fromDate and toDate as they
                            // were.
                            if (ss != null && ss.Length > 1)
                            {
                                fromDate = ss[0];
                                toDate = ss[1];
                            }
                            // The entered values have their slashes removed so they compare in the
                            // same form as the values taken from the file name.
                            d1 = DateUtils.GetSoThang(tuNgay.Replace("/", ""), fromDate);
                            d2 = DateUtils.GetSoThang(toDate, denNgay.Replace("/", ""));
                            // When both results are 0, the ranges share the same endpoints and the
                            // scan ends with false, whatever the year. Otherwise two non-zero
                            // results of the same sign, together with a matching year segment in
                            // the file name, count as an overlap.
                            if (d1 == 0 && d2 == 0)
                            {
                                validPeriod = false;
                                break;
                            }
                            else if (d1 * d2 > 0 && filename.Substring(sDataFile.Length + 1, 4).Equals(year))
                            {
                                validPeriod = true;
                                break;
                            }
                            else
                            {
                                // Tests the entered start against both stored endpoints. A product
                                // of 0 or less means the two results differ in sign or one of them
                                // is 0.
                                d1 = DateUtils.GetSoThang(tuNgay.Replace("/", ""), fromDate);
                                d2 = DateUtils.GetSoThang(tuNgay.Replace("/", ""), toDate);
                                if (d1 * d2 <= 0 && filename.Substring(sDataFile.Length + 1, 4).Equals(year))
                                {
                                    validPeriod = true;
                                    break;
                                }
                                else
                                {
                                    // Applies the same test to the entered end. A file for which
                                    // none of the three tests fires leaves the scan running.
                                    d1 = DateUtils.GetSoThang(denNgay.Replace("/", ""), fromDate);
                                    d2 = DateUtils.GetSoThang(denNgay.Replace("/", ""), toDate);
                                    if (d1 * d2 <= 0 && filename.Substring(sDataFile.Length + 1, 4).Equals(year))
                                    {
                                        validPeriod = true;
                                        break;
                                    }
                                }
                            }


                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure, including a name too short for the fixed slices, is logged and
                // treated as no overlap.
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
                validPeriod = false;
            }

            return validPeriod;
        }
        #endregion
    }
}
