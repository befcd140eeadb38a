/*
 * Save, export and Excel-import handlers for the declaration form's spreadsheet, winFpSpread. Save
 * and export follow the same path: run the KHBS summary automatically when needed, rerun the
 * checks, then read the tab colours to decide whether the data has errors (pink always does;
 * yellow counts only for menu 35 on save). Save then asks the user and calls
 * WinDoWorkEvent.WinDoWorkSave, while export runs per-menu sheet checks and opens
 * frmWinSelectExport. Import reads an Excel workbook, compares its header cells with the current
 * settings and copies the values into the form. The handlers share the flags isDataValid,
 * isDataChanged and isDataChangedCallTHKhbs, which decide whether the next save or export reruns
 * the checks or the summary.
 */
namespace HTKK
{
	using System;
	using System.Drawing;
	using System.IO;
	using System.Reflection;
	using System.Windows.Forms;
	using TAX.HTKK.Utilities.Core;
	using TAX.HTKK.Business;
	using TAX.HTKK.ComputeHash;

	using TAX.HTKK.Utilities.Control;
	using FarPoint.Win.Spread;
	using HTKK.Forms.Controls;

	public partial class frmWinToKhai : Form
	{
		/// <summary>
		/// The steps run in a fixed order: automatic summary, checks, KHBS sheet checks, then a
		/// scan of tab colours, then a save path chosen by the outcome. Each path that saves shows
		/// message 0003 when WinDoWorkSave returns false and message 0002 when it returns true.
		/// </summary>
		private void cmdSave_Click(Object eventSender, EventArgs eventArgs)
		{
			try
			{
				// Starts true and is set to false as soon as any error is found, so true here
				// means the save can go ahead without the error prompt.
				bool dataInvalid = true;

				// The summary runs automatically only if all of these hold: KieuKHBS is non-empty,
				// the user has not clicked the summary button, LoaiToKhai is "B", and the first
				// sheet's data file does not exist under DATAFILES + "\" + mst + "\".
				if (WinSettings.ToKhaiInfo.KieuKHBS != "" && !isClickTongHopKHBS && WinSettings.TTPeriodInfo.LoaiToKhai == "B" && !System.IO.File.Exists(WinDoWorkEvent.GetFileNameBySheet(WinSettings.TTPeriodInfo, WinSettings.ToKhaiInfo.SheetInfos[0].DataFile, HTKKConfig.DATAFILES + "\\" + WinSettings.HTKKHeaderInfo.mst + "\\", WinSettings.ToKhaiInfo.VersionXML)))
				{
					//auto tong hop
					isClickTongHopSNNC = false;                    
					// The summary button's handler is called directly with this click's arguments,
					// so it runs in full before the checks below.
					btnTongHopKHBS_Click(eventSender, eventArgs);
				}
				else
				{
					/*
					 * Add 2014-07-22
					 * Neu khbs gan la 3 va k hbs da duoc thuc hien tinh toan (tuc la ng dung da bam tong hop), thi khi luu thi cung phai thuc hien tinh toan lai.
					 */
					if (isDataChangedCallTHKhbs && WinSettings.TTPeriodInfo.LoaiToKhai == "B" && WinSettings.ToKhaiInfo.KieuKHBS == "3")
					{
						//auto tong hop
						isClickTongHopSNNC = false;
						btnTongHopKHBS_Click(eventSender, eventArgs);
						// Cleared after the recalculation, so saving again without new edits or a
						// new import does not repeat it.
						isDataChangedCallTHKhbs = false;
					}
                }

				bool CheckValidData = false;

				// Each menu ID is wrapped in '#' before the search so that only whole IDs match.
				// For example, "B3" becomes "#B3#" and is found, while "B" becomes "#B#" and is
				// not. A match forces the checks to rerun even when the data is unchanged.
				string str = "#B3#B4#B5#A2#A5#A6#A7#C1#C2#C3#C4#C5#03#";

				if (str.Contains("#" + WinSettings.MenuID + "#"))
				{
					CheckValidData = true;
				}

				// The checks are skipped only when the last save or export left the data valid,
				// nothing has changed since, and the menu is not in the list above.
				if (!isDataValid || isDataChanged || CheckValidData)
				{
					winFpSpread.SuspendLayout();
					// This runs before the tab-colour scan below, and layout is suspended while it
					// runs.
					WinDoWorkEvent.WinDoWorkKiemTra(winFpSpread);
					winFpSpread.ResumeLayout();
				}
                
                #region KHBS - Kiem tra ke khai BS

                // Applies to KHBS type "3" only. The last two entries of SheetInfos are checked
                // after Validate_01_KHBS. With 5 sheets, these are indexes 4 and 3. Fewer than two
                // entries gives a negative index, whose exception is caught by the handler's catch
                // block.
                if (WinSettings.TTPeriodInfo.LoaiToKhai == "B" && WinSettings.ToKhaiInfo.KieuKHBS == "3")
				{
					
					Validate_01_KHBS();
					// neu chot BSS co loi 
					if (!WinSettings.ToKhaiInfo.SheetInfos[WinSettings.ToKhaiInfo.SheetInfos.Count - 1].isValidData)
					{
						dataInvalid = false;
						// The matching tab is painted pink, so the scan below treats this sheet
						// like any other sheet with errors.
						winFpSpread.TabStrip[WinSettings.ToKhaiInfo.SheetInfos.Count - 1].BackColor = Color.Pink;
					}
                    
					// neu chot BS co loi
					if (!WinSettings.ToKhaiInfo.SheetInfos[WinSettings.ToKhaiInfo.SheetInfos.Count - 2].isValidData)
					{
						dataInvalid = false;
						winFpSpread.TabStrip[WinSettings.ToKhaiInfo.SheetInfos.Count - 2].BackColor = Color.Pink;
					}
				}

				#endregion

				// Set only for menu 35 when the scan stops on a yellow tab, which leads to the
				// save-without-asking path below.
				bool isSheetPupWarning = false;
                // Tabs are scanned in index order and the loop stops at the first one that
                // matches. For menu 35, whichever colour comes first decides: if tab 0 is yellow
                // and tab 1 is pink, the loop stops at tab 0 with isSheetPupWarning true.
                for (var i = 0; i < winFpSpread.Sheets.Count; i++)
				{
                        if (WinSettings.MenuID == "35")
						{
							if (winFpSpread.TabStrip[i].BackColor == Color.Pink)
							{
								dataInvalid = false;
								break;
							}
							if (winFpSpread.TabStrip[i].BackColor == Color.Yellow)
							{
								dataInvalid = false;
								isSheetPupWarning = true;
								break;
							}
						}
						else
						{
							if (winFpSpread.TabStrip[i].BackColor == Color.Pink)
							{
								dataInvalid = false;
								break;
							}
						}
				}

                // -1 means no sheet error was recorded. Any other value is passed to DisplayF5F7
                // as a sheet index.
                if (WinDoWorkEvent.firstSheetErr != -1)
                    DisplayF5F7(WinDoWorkEvent.firstSheetErr);

				if (!dataInvalid)
				{
					// Marks the data as not known to be valid, so the next save or export reruns
					// the checks even if nothing is edited in between.
					isDataValid = false;

					// Menu 35 with only a warning is saved without a confirmation prompt. On
					// failure, the method returns and isDataChanged is left unchanged.
					if (WinSettings.TTPeriodInfo.menuID == "35" && isSheetPupWarning == true)
					{
						if (!WinDoWorkEvent.WinDoWorkSave(winFpSpread))
						{
							frmMessage formMsgErr = new frmMessage("0003", "3", "1", "Thông báo");
							formMsgErr.ShowDialog();
							return;
						}
						frmMessage formMsg = new frmMessage("0002", "3", "1", "Thông báo");
						formMsg.ShowDialog();
						isDataChanged = false;
						return;
					}
					

					bool result = false;

					// If showErrorBigData() is true and the error log text is non-empty, the
					// detail dialog replaces the usual confirmation. The user's Yes in that dialog
					// becomes the save decision.
					var toKhaiData = HTKKFile.readLogErrorBigData();

					if (showErrorBigData() && !HTKKFormater.isNullString(toKhaiData))
					{
						frmMessageForm frmErrorBigData = new frmMessageForm("0015", "5", "Chi tiết lỗi", toKhaiData);
						frmErrorBigData.ShowDialog();
						result = frmErrorBigData.Yes;
					}                    
					else
					{                        
						// For menu 37 with LoaiToKhai "C", CheckNghiaVuNTTNCN runs first. When it
						// returns false, message 0524 is shown with relabelled buttons. Yes closes
						// the form without saving. No falls through to the normal confirmation,
						// 0015.
						if (WinSettings.TTPeriodInfo.menuID == "37" && WinSettings.TTPeriodInfo.LoaiToKhai == "C")
						{
							bool checkNghiaVu = WinSpreadProcess.CheckNghiaVuNTTNCN(winFpSpread);
							if (!checkNghiaVu)
							{
								frmMessage formMsg = new frmMessage("0524", "5", "2", "Thông báo"); formMsg.setLabelButton();
								formMsg.ShowDialog();
								bool flag = formMsg.Yes;
								if (flag)
								{
									// The change flag is cleared before Close() is called, so the
									// form closes as if nothing is pending, even though nothing
									// was saved.
									isDataChanged = false;
									Close();
								}
								else
								{
									formMsg = new frmMessage("0015", "5", "2", "Thông báo");
									formMsg.ShowDialog();
									result = formMsg.Yes;
								}
							}
							else
							{
								frmMessage formMsg = new frmMessage("0015", "5", "2", "Thông báo");
								formMsg.ShowDialog();
								result = formMsg.Yes;
							}
						}
						else
						{
							frmMessage formMsg = new frmMessage("0015", "5", "2", "Thông báo");
							formMsg.ShowDialog();
							result = formMsg.Yes;
						}
					}
                    

					// Saves only when the user confirmed. On success both change flags are
					// cleared, but isDataValid stays false, so the next save still reruns the
					// checks.
					if (result)
					{
						if (!WinDoWorkEvent.WinDoWorkSave(winFpSpread))
						{
							frmMessage formMsg = new frmMessage("0003", "3", "1", "Thông báo");
							formMsg.ShowDialog();
						}
						else
						{
							frmMessage formMsg = new frmMessage("0002", "3", "1", "Thông báo");
							formMsg.ShowDialog();
							isDataChanged = false;
							isDataChangedCallTHKhbs = false;
						}
					}
				}
				else
				{
                    // The path with no errors skips the confirmation, apart from the same menu 37
                    // / "C" obligation prompt. Choosing Yes there closes the form without saving.
                    if (WinSettings.MenuID == "37" && WinSettings.TTPeriodInfo.LoaiToKhai == "C")
                    {
                        bool checkNghiaVu = WinSpreadProcess.CheckNghiaVuNTTNCN(winFpSpread);
                        if (!checkNghiaVu)
                        {
                            frmMessage formMsg = new frmMessage("0524", "5", "2", "Thông báo"); formMsg.setLabelButton();
                            formMsg.ShowDialog();
                            bool flag = formMsg.Yes;
                            if (flag)
                            {
                                isDataChanged = false;
                                Close();
                            }
                            else
                            {
                                if (!WinDoWorkEvent.WinDoWorkSave(winFpSpread))
                                {
                                    frmMessage formMsgErr = new frmMessage("0003", "3", "1", "Thông báo");
                                    formMsgErr.ShowDialog();
                                    return;
                                }
                                // For menu "100_1" only, the header info is reloaded for the
                                // current mst after a successful save, and
                                // WinSettings.HTKKHeaderInfo is replaced through the ref argument.
                                if (WinSettings.MenuID.Equals("100_1"))
                                {
                                    IHTKKHeader htkkHeaderBUS = HTKKFactory.GetInstanceHTKKHeader();
                                    htkkHeaderBUS.SetPropertyHeader(ref WinSettings.HTKKHeaderInfo, WinSettings.HTKKHeaderInfo.mst);
                                }
                                frmMessage formMsg1 = new frmMessage("0002", "3", "1", "Thông báo");
                                formMsg1.ShowDialog();
                                isDataChanged = false;
                                // Marking the data valid lets the next save skip WinDoWorkKiemTra,
                                // unless the data changes or the menu is in the list above.
                                isDataValid = true;
                            }
                        }
                        else
                        {
                            if (!WinDoWorkEvent.WinDoWorkSave(winFpSpread))
                            {
                                frmMessage formMsgErr = new frmMessage("0003", "3", "1", "Thông báo");
                                formMsgErr.ShowDialog();
                                return;
                            }
                            if (WinSettings.MenuID.Equals("100_1"))
                            {
                                IHTKKHeader htkkHeaderBUS = HTKKFactory.GetInstanceHTKKHeader();
                                htkkHeaderBUS.SetPropertyHeader(ref WinSettings.HTKKHeaderInfo, WinSettings.HTKKHeaderInfo.mst);

                            }
                            frmMessage formMsg1 = new frmMessage("0002", "3", "1", "Thông báo");
                            formMsg1.ShowDialog();
                            isDataChanged = false;
                            isDataValid = true;
                        }
                    }

                    else
                    {
                        // This is the plain save for every other menu, with the same "100_1"
                        // header reload and the same flag updates as the branches above.
                        if (!WinDoWorkEvent.WinDoWorkSave(winFpSpread))
                        {
                            frmMessage formMsgErr = new frmMessage("0003", "3", "1", "Thông báo");
                            formMsgErr.ShowDialog();
                            return;
                        }
                        if (WinSettings.MenuID.Equals("100_1"))
                        {
                            IHTKKHeader htkkHeaderBUS = HTKKFactory.GetInstanceHTKKHeader();
                            htkkHeaderBUS.SetPropertyHeader(ref WinSettings.HTKKHeaderInfo, WinSettings.HTKKHeaderInfo.mst);

                        }
                        frmMessage formMsg = new frmMessage("0002", "3", "1", "Thông báo");
                        formMsg.ShowDialog();
                        isDataChanged = false;
                        isDataValid = true;
                    }
				}
			}
			catch (Exception ex)
			{
				// Any exception is logged with the method name, and then the same message as a
				// failed save, 0003, is shown.
				HTKKFile.Log(MethodInfo.GetCurrentMethod().Name, ex);
				frmMessage formMsg = new frmMessage("0003", "3", "1", "Cảnh báo");
				formMsg.ShowDialog();
			}
			finally
			{
				// The finally block runs on every exit, including the early returns inside the
				// try.
				winFpSpread.ResumeLayout();
			}
		}


		/// <summary>
		/// Repeats the save handler's checks and then opens the export selector. Export is blocked
		/// by a pink tab and by the per-menu sheet rules below, and a yellow tab never blocks it.
		/// The spread's AccessibleDefaultActionDescription is used as a flag, holding "NotCheck"
		/// while the checks run.
		/// </summary>
		private void cmdExport_Click(Object eventSender, EventArgs eventArgs)
		{
			// The flag's current value is kept here so that the finally block can put it back on
			// every exit.
			String eventCancel = (String)winFpSpread.AccessibleDefaultActionDescription;
			try
			{
				// Cell positions are passed 1-based. For example, an active cell at row index 0,
				// column index 2 is passed as 1, 3.
				WinDoWorkEvent.CellChangeBeforClickTab(winFpSpread, winFpSpread.ActiveSheetIndex, cellActiveWhileTab.Row.Index + 1, cellActiveWhileTab.Column.Index + 1);

				bool dataInvalid = true;
				bool CheckValidData = false;

				// Unlike the save handler's list, this one has no "03", so menu "03" is not forced
				// to recheck on export.
				string str = "#B3#B4#B5#A2#A5#A6#A7#C1#C2#C3#C4#C5#";

				if (str.Contains("#" + WinSettings.MenuID + "#"))
				{
					CheckValidData = true;
				}

				// Here the automatic summary requires KieuKHBS to be exactly "3", whereas save
				// accepts any non-empty value.
				if (WinSettings.ToKhaiInfo.KieuKHBS == "3" && !isClickTongHopKHBS && WinSettings.TTPeriodInfo.LoaiToKhai == "B" && !System.IO.File.Exists(WinDoWorkEvent.GetFileNameBySheet(WinSettings.TTPeriodInfo, WinSettings.ToKhaiInfo.SheetInfos[0].DataFile, HTKKConfig.DATAFILES + "\\" + WinSettings.HTKKHeaderInfo.mst + "\\", WinSettings.ToKhaiInfo.VersionXML)))
				{
					//auto tong hop
					isClickTongHopSNNC = false;
					btnTongHopKHBS_Click(eventSender, eventArgs);
				}
				else
				{
					/*
					 * Add 2014-07-22
					 * Neu khbs gan la 3 va k hbs da duoc thuc hien tinh toan (tuc la ng dung da bam tong hop), thi khi luu thi cung phai thuc hien tinh toan lai.
					 */
					if (isDataChangedCallTHKhbs && WinSettings.TTPeriodInfo.LoaiToKhai == "B" && WinSettings.ToKhaiInfo.KieuKHBS == "3")
					{
						//auto tong hop
						isClickTongHopSNNC = false;
						btnTongHopKHBS_Click(eventSender, eventArgs);
						isDataChangedCallTHKhbs = false;
					}
				}
				
				// The flag is captured again after the summary step, and "NotCheck" stays in place
				// until it is restored at the end of the try block or in finally.
				eventCancel = (String)winFpSpread.AccessibleDefaultActionDescription;
				winFpSpread.AccessibleDefaultActionDescription = "NotCheck";

				winFpSpread.SuspendLayout();
				// Both branches run the KHBS type "3" check on the last two sheets. So even when
				// the general checks are skipped, those sheets are validated again and their tabs
				// are repainted pink.
				if (!isDataValid || isDataChanged || CheckValidData)
				{
					WinDoWorkEvent.WinDoWorkKiemTra(winFpSpread);

					#region KHBS - Kiem tra ke khai BS

					if (WinSettings.TTPeriodInfo.LoaiToKhai == "B" && WinSettings.ToKhaiInfo.KieuKHBS == "3")
					{
						Validate_01_KHBS();

						// neu chot BSS co loi 
						if (!WinSettings.ToKhaiInfo.SheetInfos[WinSettings.ToKhaiInfo.SheetInfos.Count - 1].isValidData)
						{
							dataInvalid = false;
							winFpSpread.TabStrip[WinSettings.ToKhaiInfo.SheetInfos.Count - 1].BackColor = Color.Pink;
						}
                        
						// neu chot BS co loi
						if (!WinSettings.ToKhaiInfo.SheetInfos[WinSettings.ToKhaiInfo.SheetInfos.Count - 2].isValidData)
						{
							dataInvalid = false;
							winFpSpread.TabStrip[WinSettings.ToKhaiInfo.SheetInfos.Count - 2].BackColor = Color.Pink;
						}
					}

					#endregion
				}
                else 
                {
                    //KHBS----------------------------------------------
                    if (WinSettings.TTPeriodInfo.LoaiToKhai == "B" && WinSettings.ToKhaiInfo.KieuKHBS == "3")
                    {
                        
                        Validate_01_KHBS();
                        // neu chot BSS co loi 
                        if (!WinSettings.ToKhaiInfo.SheetInfos[WinSettings.ToKhaiInfo.SheetInfos.Count - 1].isValidData)
                        {
                            dataInvalid = false;
                            winFpSpread.TabStrip[WinSettings.ToKhaiInfo.SheetInfos.Count - 1].BackColor = Color.Pink;
                        }

                        // neu chot BS co loi
                        if (!WinSettings.ToKhaiInfo.SheetInfos[WinSettings.ToKhaiInfo.SheetInfos.Count - 2].isValidData)
                        {
                            dataInvalid = false;
                            winFpSpread.TabStrip[WinSettings.ToKhaiInfo.SheetInfos.Count - 2].BackColor = Color.Pink;
                        }
                    }
                    //KHBS-------------------------------------------

                }
                // Layout is resumed here, before the tab scan and the per-menu rules, and not only
                // in finally.
                winFpSpread.ResumeLayout();

				// Unlike save, only pink tabs count as errors here.
				for (var i = 0; i < winFpSpread.Sheets.Count; i++)
				{
					if (winFpSpread.TabStrip[i].BackColor == Color.Pink)
					{
						dataInvalid = false;
						break;
					}
				}

				// Menus 78 and A1 need exactly one of SheetInfos[2] and SheetInfos[3]. Both null,
				// or both present, shows 0478 and stops the export. One present and the other null
				// passes.
				if (WinSettings.MenuID.Equals("78") || WinSettings.MenuID.Equals("A1"))
				{
					if ((WinSettings.ToKhaiInfo.SheetInfos[2] == null && WinSettings.ToKhaiInfo.SheetInfos[3] == null) || (WinSettings.ToKhaiInfo.SheetInfos[2] != null && WinSettings.ToKhaiInfo.SheetInfos[3] != null))
					{
						frmMessage formMsg1 = new frmMessage("0478", "3", "3", "Thông báo");
						formMsg1.ShowDialog();
						return;
					}
				}

				// C1 needs SheetInfos[1] plus at least one of [2] or [3]. Otherwise 0498 is shown
				// and the export stops.
				if (WinSettings.MenuID.Equals("C1"))
				{
					if (WinSettings.ToKhaiInfo.SheetInfos[1] != null && (WinSettings.ToKhaiInfo.SheetInfos[2] != null || WinSettings.ToKhaiInfo.SheetInfos[3] != null))
					{
						;
					}
					else
					{
						frmMessage formMsg1 = new frmMessage("0498", "3", "3", "Thông báo");
						formMsg1.ShowDialog();
						return;
					}
				}

				// C2 needs both SheetInfos[1] and SheetInfos[2]. Otherwise 0498 is shown.
				if (WinSettings.MenuID.Equals("C2"))
				{
					if (WinSettings.ToKhaiInfo.SheetInfos[1] != null && WinSettings.ToKhaiInfo.SheetInfos[2] != null)
					{
						;
					}
					else
					{
						frmMessage formMsg1 = new frmMessage("0498", "3", "3", "Thông báo");
						formMsg1.ShowDialog();
						return;
					}
				}

				// For C3, C4 and C5, a missing SheetInfos[1] or [2] shows 0499. These sheet rules
				// return before the error check below, so their message takes priority over the
				// error messages.
				if (WinSettings.MenuID.Equals("C3") || WinSettings.MenuID.Equals("C4") || WinSettings.MenuID.Equals("C5"))
				{
					if (WinSettings.ToKhaiInfo.SheetInfos[1] == null || WinSettings.ToKhaiInfo.SheetInfos[2] == null)
					{
						frmMessage formMsg1 = new frmMessage("0499", "3", "3", "Thông báo");
						formMsg1.ShowDialog();
						return;
					}
				}

                // With errors, menu 35 shows 0039 and the other menus show 0016. Only data without
                // pink tabs opens frmWinSelectExport inside panelChild, which then gets the focus.
                if (WinSettings.MenuID == "35" && !dataInvalid)
                {
                    winFpSpread.ResumeLayout();
                    var formMsgWarning = new frmMessage("0039", "3", "3", "Thông báo");
                    formMsgWarning.ShowDialog();
                    return;
                }
				else if (!dataInvalid)
				{
					winFpSpread.ResumeLayout();
					var fromMsgErr = new frmMessage("0016", "3", "3", "Thông báo");
					fromMsgErr.ShowDialog();
				}
				else
				{
					var frmWinKeKhaiSelectExport = new frmWinSelectExport(winFpSpread);
					FormProcess.AddControl(frmWinKeKhaiSelectExport, WinSettings.myWinToKhai.panelChild);
					ActiveControl = WinSettings.myWinToKhai.panelChild;
				}

				// Restored here on the normal path. The early returns above skip this line and
				// rely on finally.
				winFpSpread.AccessibleDefaultActionDescription = eventCancel;
			}
			catch (Exception ex)
			{
				// Unlike save, an exception here is only logged, and no message is shown.
				HTKKFile.Log(MethodInfo.GetCurrentMethod().Name, ex);
			}
			finally
			{
				winFpSpread.AccessibleDefaultActionDescription = eventCancel;
			}
		}

		//KHBS----------------------------------
		private void cmdLoadToKhai_Click(Object eventSender, EventArgs eventArgs)
		{
			// Opens an Excel workbook, checks that its tax code, period and, for some menus, unit
			// cells match the open declaration, then copies its values into winFpSpread. Any
			// mismatch shows a message and returns before any form data is touched.
			try
			{
				winFpSpread.SuspendLayout();
				// Only .xls and .xlsx files are offered. If the dialog is cancelled, nothing else
				// happens apart from resuming layout.
				OpenFileDialog ofdSaveToKhaiXML = new OpenFileDialog();
				ofdSaveToKhaiXML.DefaultExt = "xls";
				ofdSaveToKhaiXML.Filter = "Excel file (*.xls, *.xlsx)|*.xls; *.xlsx";
				ofdSaveToKhaiXML.AddExtension = true;
				ofdSaveToKhaiXML.RestoreDirectory = true;
				ofdSaveToKhaiXML.Title = "Chọn file tải lên?";

				DialogResult myDiaLog = ofdSaveToKhaiXML.ShowDialog();
				if (myDiaLog == System.Windows.Forms.DialogResult.OK)
				{
					// A file locked by another program is refused with message 0105 before any
					// attempt to read it.
					FileInfo fiMyFile = new FileInfo(ofdSaveToKhaiXML.FileName);
					// kiem tra file co dang mo trong chuong trinh khac khong
					if (HTKKFile.IsFileLocked(fiMyFile))
					{
						frmMessage frmMessage = new frmMessage("0105", "3", "1", "Thông báo");
						frmMessage.ShowDialog();
						return;
					}
					// The workbook is loaded into a separate FpSpread that is never shown. If
					// OpenExcel returns false, the handler ends with no message.
					FarPoint.Win.Spread.FpSpread fpsExcel = new FarPoint.Win.Spread.FpSpread();
					var readResult = fpsExcel.OpenExcel(ofdSaveToKhaiXML.FileName, (FarPoint.Excel.ExcelOpenFlags)1024);
					if (readResult)
					{
						// Each field starts as an empty string, and only the cells a menu needs
						// are read into them.
						var mst = "";
						var kyKK = "";
						var kyKKtuNgay = "";
						var kyKKdenNgay = "";
						var kyKKtuThang = "";
						var kyKKdenThang = "";
						var kyKKtuQuy = "";
						var kyKKdenQuy = "";
						var kyKKtuNam = "";
						var kyKKdenNam = "";

						if (WinSettings.MenuID == "33")
						{//To khai 15
							// Cells indexes are zero-based, so row 9 is the tenth row of the first
							// sheet.
							mst = fpsExcel.Sheets[0].Cells[9, HTKKFile.ColumnLettersToIndex("D") - 1].Text;
							// Only this menu strips hyphens before comparing the tax code, so
							// "12-34" compares as "1234". The other menus only trim spaces.
							if (mst.Trim().Replace("-","") != WinSettings.TTinChung.mst)
							{
								frmMessage formMsg = new frmMessage("0438", "3", "3", "Thông báo");
								formMsg.ShowDialog();
								return;
							}
							// Kiem tra ky ke khai phai giong nhau
							kyKK = fpsExcel.Sheets[0].Cells[3, HTKKFile.ColumnLettersToIndex("H") - 1].Text;
							kyKKtuThang = fpsExcel.Sheets[0].Cells[3, HTKKFile.ColumnLettersToIndex("L") - 1].Text;
							kyKKdenThang = fpsExcel.Sheets[0].Cells[3, HTKKFile.ColumnLettersToIndex("N") - 1].Text;
							// The period fields are compared exactly, with no trimming, and any
							// single difference rejects the file with 0438.
							if (kyKK != WinSettings.TTinChung.kyKKhai || kyKKtuThang != WinSettings.TTinChung.kyKKhaiTuThang || kyKKdenThang != WinSettings.TTinChung.kyKKhaiDenThang)
							{
								frmMessage formMsg = new frmMessage("0438", "3", "3", "Thông báo");
								formMsg.ShowDialog();
								return;
							}
						}
						if (WinSettings.MenuID == "37")
						{//To khai 17
							mst = fpsExcel.Sheets[0].Cells[9, HTKKFile.ColumnLettersToIndex("F") - 1].Text;
							if (mst.Trim() != WinSettings.TTinChung.mst)
							{
								frmMessage formMsg = new frmMessage("0438", "3", "3", "Thông báo");
								formMsg.ShowDialog();
								return;
							}
							// Kiem tra ky ke khai phai giong nhau
							kyKK = fpsExcel.Sheets[0].Cells[3, HTKKFile.ColumnLettersToIndex("J") - 1].Text;
							kyKKtuThang = fpsExcel.Sheets[0].Cells[3, HTKKFile.ColumnLettersToIndex("N") - 1].Text;
							kyKKdenThang = fpsExcel.Sheets[0].Cells[3, HTKKFile.ColumnLettersToIndex("P") - 1].Text;
							if (kyKK != WinSettings.TTinChung.kyKKhai || kyKKtuThang != WinSettings.TTinChung.kyKKhaiTuThang || kyKKdenThang != WinSettings.TTinChung.kyKKhaiDenThang)
							{
								frmMessage formMsg = new frmMessage("0438", "3", "3", "Thông báo");
								formMsg.ShowDialog();
								return;
							}
						}
						if (WinSettings.MenuID == "78")
						{//To khai 47
							mst = fpsExcel.Sheets[0].Cells[6, HTKKFile.ColumnLettersToIndex("G") - 1].Text;
							if (mst.Trim() != WinSettings.TTinChung.mst)
							{
								frmMessage formMsg = new frmMessage("0438", "3", "3", "Thông báo");
								formMsg.ShowDialog();
								return;
							}
							// Kiem tra ky ke khai phai giong nhau
							kyKK = fpsExcel.Sheets[fpsExcel.Sheets.Count - 1].Cells[47, HTKKFile.ColumnLettersToIndex("V") - 1].Text;
							// For this menu, the period fields come from column V of the
							// workbook's last sheet (row indexes 47, 31 and 32), while the tax
							// code comes from the first sheet.
							kyKKtuNgay = fpsExcel.Sheets[fpsExcel.Sheets.Count - 1].Cells[31, HTKKFile.ColumnLettersToIndex("V") - 1].Text;
							kyKKdenNgay = fpsExcel.Sheets[fpsExcel.Sheets.Count - 1].Cells[32, HTKKFile.ColumnLettersToIndex("V") - 1].Text;
							if (kyKK != WinSettings.TTinChung.kyKKhai || kyKKtuNgay != WinSettings.TTinChung.kyKKhaiTuNgay || kyKKdenNgay != WinSettings.TTinChung.kyKKhaiDenNgay)
							{
								frmMessage formMsg = new frmMessage("0438", "3", "3", "Thông báo");
								formMsg.ShowDialog();
								return;
							}

							// Kiem tra đơn vị tính
							var donVi = fpsExcel.Sheets[0].Cells[39, HTKKFile.ColumnLettersToIndex("F") - 1].Text;
							// The unit code in cell F40 of the first sheet must match the current
							// period's DonViTinhMa after trimming. A mismatch gives 0452 instead
							// of 0438.
							if (donVi.Trim() != WinSettings.TTPeriodInfo.DonViTinhMa)
							{
								frmMessage formMsg = new frmMessage("0452", "3", "3", "Thông báo");
								formMsg.ShowDialog();
								return;
							}
						}
						if (WinSettings.MenuID == "A1")
						{//To khai 01-1/TH
							mst = fpsExcel.Sheets[0].Cells[6, HTKKFile.ColumnLettersToIndex("G") - 1].Text;
							if (mst.Trim() != WinSettings.TTinChung.mst)
							{
								frmMessage formMsg = new frmMessage("0438", "3", "3", "Thông báo");
								formMsg.ShowDialog();
								return;
							}
							// Kiem tra ky ke khai phai giong nhau
							kyKKtuQuy = fpsExcel.Sheets[fpsExcel.Sheets.Count - 1].Cells[46, HTKKFile.ColumnLettersToIndex("V") - 1].Text;
							// A1 checks quy and nam instead of kyKK, together with the same
							// from/to day cells on the last sheet.
							kyKKtuNam = fpsExcel.Sheets[fpsExcel.Sheets.Count - 1].Cells[47, HTKKFile.ColumnLettersToIndex("V") - 1].Text;
							kyKKtuNgay = fpsExcel.Sheets[fpsExcel.Sheets.Count - 1].Cells[31, HTKKFile.ColumnLettersToIndex("V") - 1].Text;
							kyKKdenNgay = fpsExcel.Sheets[fpsExcel.Sheets.Count - 1].Cells[32, HTKKFile.ColumnLettersToIndex("V") - 1].Text;
							if (kyKKtuQuy != WinSettings.TTinChung.quy || kyKKtuNam != WinSettings.TTinChung.nam || kyKKtuNgay != WinSettings.TTinChung.kyKKhaiTuNgay || kyKKdenNgay != WinSettings.TTinChung.kyKKhaiDenNgay)
							{
								frmMessage formMsg = new frmMessage("0438", "3", "3", "Thông báo");
								formMsg.ShowDialog();
								return;
							}

							// Kiem tra đơn vị tính
							var donVi = fpsExcel.Sheets[0].Cells[39, HTKKFile.ColumnLettersToIndex("F") - 1].Text;
							if (donVi.Trim() != WinSettings.TTPeriodInfo.DonViTinhMa)
							{
								frmMessage formMsg = new frmMessage("0452", "3", "3", "Thông báo");
								formMsg.ShowDialog();
								return;
							}
						}
						if (WinSettings.MenuID == "A3")
						{
							// A3 reads the same cells and applies the same rules as A1.
							mst = fpsExcel.Sheets[0].Cells[6, HTKKFile.ColumnLettersToIndex("G") - 1].Text;
							if (mst.Trim() != WinSettings.TTinChung.mst)
							{
								frmMessage formMsg = new frmMessage("0438", "3", "3", "Thông báo");
								formMsg.ShowDialog();
								return;
							}
							// Kiem tra ky ke khai phai giong nhau
							kyKKtuQuy = fpsExcel.Sheets[fpsExcel.Sheets.Count - 1].Cells[46, HTKKFile.ColumnLettersToIndex("V") - 1].Text;
							kyKKtuNam = fpsExcel.Sheets[fpsExcel.Sheets.Count - 1].Cells[47, HTKKFile.ColumnLettersToIndex("V") - 1].Text;
							kyKKtuNgay = fpsExcel.Sheets[fpsExcel.Sheets.Count - 1].Cells[31, HTKKFile.ColumnLettersToIndex("V") - 1].Text;
							kyKKdenNgay = fpsExcel.Sheets[fpsExcel.Sheets.Count - 1].Cells[32, HTKKFile.ColumnLettersToIndex("V") - 1].Text;
							if (kyKKtuQuy != WinSettings.TTinChung.quy || kyKKtuNam != WinSettings.TTinChung.nam || kyKKtuNgay != WinSettings.TTinChung.kyKKhaiTuNgay || kyKKdenNgay != WinSettings.TTinChung.kyKKhaiDenNgay)
							{
								frmMessage formMsg = new frmMessage("0438", "3", "3", "Thông báo");
								formMsg.ShowDialog();
								return;
							}

							// Kiem tra đơn vị tính
							var donVi = fpsExcel.Sheets[0].Cells[39, HTKKFile.ColumnLettersToIndex("F") - 1].Text;
							if (donVi.Trim() != WinSettings.TTPeriodInfo.DonViTinhMa)
							{
								frmMessage formMsg = new frmMessage("0452", "3", "3", "Thông báo");
								formMsg.ShowDialog();
								return;
							}
						}
						if (WinSettings.MenuID == "53")
						{
							// Menu 53 reads the tax code from row index 3 of column G and checks
							// the period on the last sheet as menu 78 does, but with no unit
							// check.
							mst = fpsExcel.Sheets[0].Cells[3, HTKKFile.ColumnLettersToIndex("G") - 1].Text;
							if (mst.Trim() != WinSettings.TTinChung.mst)
							{
								frmMessage formMsg = new frmMessage("0438", "3", "3", "Thông báo");
								formMsg.ShowDialog();
								return;
							}
							// Kiem tra ky ke khai phai giong nhau
							kyKK = fpsExcel.Sheets[fpsExcel.Sheets.Count - 1].Cells[47, HTKKFile.ColumnLettersToIndex("V") - 1].Text;
							kyKKtuNgay = fpsExcel.Sheets[fpsExcel.Sheets.Count - 1].Cells[31, HTKKFile.ColumnLettersToIndex("V") - 1].Text;
							kyKKdenNgay = fpsExcel.Sheets[fpsExcel.Sheets.Count - 1].Cells[32, HTKKFile.ColumnLettersToIndex("V") - 1].Text;
							if (kyKK != WinSettings.TTinChung.kyKKhai || kyKKtuNgay != WinSettings.TTinChung.kyKKhaiTuNgay || kyKKdenNgay != WinSettings.TTinChung.kyKKhaiDenNgay)
							{
								frmMessage formMsg = new frmMessage("0438", "3", "3", "Thông báo");
								formMsg.ShowDialog();
								return;
							}
						}
						if (WinSettings.MenuID == "39")
						{
							// Menu 39 reads all of its fields from the first sheet: the tax code
							// from D9 and the period from row index 4.
							mst = fpsExcel.Sheets[0].Cells[8, HTKKFile.ColumnLettersToIndex("D") - 1].Text;
							if (mst.Trim() != WinSettings.TTinChung.mst)
							{
								frmMessage formMsg = new frmMessage("0438", "3", "3", "Thông báo");
								formMsg.ShowDialog();
								return;
							}
							// Kiem tra ky ke khai phai giong nhau
							kyKK = fpsExcel.Sheets[0].Cells[4, HTKKFile.ColumnLettersToIndex("E") - 1].Text;
							kyKKtuThang = fpsExcel.Sheets[0].Cells[4, HTKKFile.ColumnLettersToIndex("G") - 1].Text;
							kyKKdenThang = fpsExcel.Sheets[0].Cells[4, HTKKFile.ColumnLettersToIndex("I") - 1].Text;
							if (kyKK != WinSettings.TTinChung.kyKKhai || kyKKtuThang != WinSettings.TTinChung.kyKKhaiTuThang || kyKKdenThang != WinSettings.TTinChung.kyKKhaiDenThang)
							{
								frmMessage formMsg = new frmMessage("0438", "3", "3", "Thông báo");
								formMsg.ShowDialog();
								return;
							}
						}
						if (WinSettings.MenuID == "B2")
						{
							// B2 reads the tax code from row index 11 and the period kind from M4.
							mst = fpsExcel.Sheets[0].Cells[11, HTKKFile.ColumnLettersToIndex("G") - 1].Text;
							if (mst.Trim() != WinSettings.TTinChung.mst)
							{
								frmMessage formMsg = new frmMessage("0438", "3", "3", "Thông báo");
								formMsg.ShowDialog();
								return;
							}
							// Kiem tra ky ke khai phai giong nhau
							kyKK = fpsExcel.Sheets[0].Cells[3, HTKKFile.ColumnLettersToIndex("M") - 1].Text;
							if (kyKK != WinSettings.TTinChung.kyKKhai || kyKKtuThang != WinSettings.TTinChung.kyKKhaiTuThang || kyKKdenThang != WinSettings.TTinChung.kyKKhaiDenThang)
							{
								frmMessage formMsg = new frmMessage("0438", "3", "3", "Thông báo");
								formMsg.ShowDialog();
								return;
							}
						}
						// Both flags are set before the copy, so they stay set even if the copy
						// fails. The next save then reruns the checks and, for KHBS type "3", the
						// summary.
						isDataChanged = true;

						//KHBS-----------------------      
						isDataChangedCallTHKhbs = true;//<<<<<  bien nay xac dinh la co trigger tinh toan lai lan nao hay chua? neu co thi can phai thuc hien tinh toan lai)-----
                        //KHBS-------------------------

                        if (WinSpreadProcess.setValueSpreadImpToForm(winFpSpread,fpsExcel,WinSettings.ToKhaiInfo.SheetInfos))
                        {
                            // After a successful copy, the form is reloaded first and then
                            // WinDoWorkEvent.FinishImportExcel runs on the reloaded spread,
                            // followed by message 0432.
                            frmToKhai_ReLoad();//KHBS
                            WinDoWorkEvent.FinishImportExcel(winFpSpread, WinSettings.ToKhaiInfo);

							frmMessage formMsg = new frmMessage("0432", "3", "1", "Thông báo");
							formMsg.ShowDialog();
						}
						else
						{
							// If setValueSpreadImpToForm returns false, message 0433 is shown, but
							// the change flags set above remain true.
							frmMessage formMsg = new frmMessage("0433", "3", "1", "Thông báo");
							formMsg.ShowDialog();
						}
					}
					
				}
				
				// Layout is resumed here only on the normal path through the try block.
				winFpSpread.ResumeLayout();
			}
			catch (Exception exx)
			{
				// Exceptions during import, including errors reading cells, are logged and
				// reported with message 0106.
				HTKKFile.Log(MethodInfo.GetCurrentMethod().Name, exx);
				frmMessage formMsg = new frmMessage("0106", "3", "3", "Thông báo");
				formMsg.ShowDialog();
			}
		}

	}
}
