/*
 * Turns the text picked in a combo cell of winFpSpread's active sheet into a stored code, and
 * updates the cells that depend on it. cellChange ignores empty text. Unless menuID is one of a
 * listed few, it also ignores text equal to what selectValueOld remembers for that cell; otherwise
 * it records the new text first. A cell that GetStaticCell finds among the sheet's StaticCells
 * goes through chains of Controltype branches that produce val. Along the way they refill and
 * clear child combos, and the result is written to the CellSelectedValue cell. Any other cell is
 * handled by table blocks, which write codes into lettered columns of the row, check for repeated
 * entries and then fit the row height. The form fields maTinhTP and maQuanHuyen carry parent codes
 * from one call to the next, and any exception is logged by the catch at the end instead of being
 * thrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using TAX.HTKK.Business;
using TAX.HTKK.Utilities.Control;
using TAX.HTKK.Utilities.Core;
using TAX.HTKK.Utilities.Entity;

namespace HTKK
{
    public partial class frmWinToKhai : Form
    {
        /// <summary>
        /// Gets the zero-based row and column of the active sheet, the same indices the Cells
        /// indexer takes. Static-cell metadata holds one-based positions, so every jump to a
        /// parent, child or selected-value cell subtracts one. Table metadata is looked up with
        /// iRow + 1 and iCol + 1 instead. Nothing is returned: every result is a side effect on the
        /// sheet, on selectValueOld, or on the maTinhTP and maQuanHuyen fields.
        /// </summary>
        private void cellChange(int iRow, int iCol)
        {
            // An empty cell has no code to resolve, so the handler stops before touching
            // selectValueOld. The remembered text for this cell stays as it was, and dependent
            // cells are not cleared by emptying the combo.
            if (string.IsNullOrEmpty(winFpSpread.ActiveSheet.Cells[iRow, iCol].Text)) return;
            try
            {
                string memorynocachu = "";
                // When the cell has no entry yet, TryGetValue sets memorynocachu to null, so a
                // first selection never equals it and always goes on. The key is the row digits
                // followed by the column digits: row 4, column 7 gives "47".
                selectValueOld.TryGetValue(iRow.ToString() + iCol.ToString(), out memorynocachu);
                // Stops when the text has not changed since the last handled call. For the menuIDs
                // listed in this condition the check is bypassed, so the whole cascade runs again
                // even when the same text is chosen a second time.
                if (memorynocachu == winFpSpread.ActiveSheet.Cells[iRow, iCol].Text && WinSettings.TTPeriodInfo.menuID != "91"
                    && WinSettings.TTPeriodInfo.menuID != "79" && WinSettings.TTPeriodInfo.menuID != "G1" && WinSettings.TTPeriodInfo.menuID != "G4" && WinSettings.TTPeriodInfo.menuID != "71" && WinSettings.TTPeriodInfo.menuID != "01")
                {
                    return;
                }
                // The new text is remembered before any lookup runs. If a lookup below throws, a
                // later call with the same text therefore counts as unchanged and returns early,
                // except under the listed menus.
                HTKKFile.AddOrUpdateDicStr(selectValueOld, iRow.ToString() + iCol.ToString(), winFpSpread.ActiveSheet.Cells[iRow, iCol].Text);

                // GetStaticCell searches the active sheet's StaticCells for this position. A
                // non-null result describes a static field, with optional ParentCell, ChildCell
                // and CellSelectedValue positions. A null result sends control to the table branch
                // further down.
                HTKKCMCCellInfo scell = WinFnProcess.GetStaticCell(iRow, iCol, WinSettings.ToKhaiInfo.SheetInfos[winFpSpread.ActiveSheetIndex].StaticCells);
                if (scell != null)
                {
                    // val collects the code for the chosen text. It starts empty, so when no
                    // branch recognises the Controltype or the text, an empty string is written
                    // into the CellSelectedValue cell at the end, wiping any earlier code.
                    string val = string.Empty;
                    if (scell.Controltype == "8")
                    {
                        // Controltype 8 is a parent combo whose text must be a key of
                        // CoQuanThueCapCuc. The matching value becomes val and also selects the
                        // child's list. If the text is not a key, val stays empty and the child
                        // combo keeps its current list and text.
                        if (HTKKWinDictionaryDiaDanh.CoQuanThueCapCuc.ContainsKey(winFpSpread.ActiveSheet.Cells[iRow, iCol].Text))
                        {
                            val = HTKKWinDictionaryDiaDanh.CoQuanThueCapCuc[winFpSpread.ActiveSheet.Cells[iRow, iCol].Text];
                            if (scell.ChildCell != null)
                            {
                                // ChildCell positions are one-based and are passed to
                                // WinInsertCombox as stored, while the next line subtracts one
                                // from each to reach the same cell through Cells. The new list is
                                // whatever getCoQuanThueQuanLybyMaCoQuanThueCapCuc returns for the
                                // parent code.
                                WinSpreadProcess.WinInsertCombox(winFpSpread.ActiveSheet, scell.ChildCell.RowIndex, scell.ChildCell.ColIndex, HTKKWinDictionaryDiaDanh.getCoQuanThueQuanLybyMaCoQuanThueCapCuc(val));
                                // The child's shown text is cleared once its list is replaced, so
                                // a choice made under the previous parent cannot remain beside the
                                // new parent code.
                                winFpSpread.ActiveSheet.Cells[scell.ChildCell.RowIndex - 1, scell.ChildCell.ColIndex - 1].Text = "";
                            }
                        }
                    }
                    else if (scell.Controltype == "9")
                    {
                        // Controltype 9 is the child of a type 8 combo. The parent's current text
                        // is looked up again in CoQuanThueCapCuc, and only when it is found is the
                        // pair of parent code and this cell's text turned into a code.
                        if (scell.ParentCell != null && HTKKWinDictionaryDiaDanh.CoQuanThueCapCuc.ContainsKey(winFpSpread.ActiveSheet.Cells[scell.ParentCell.RowIndex - 1, scell.ParentCell.ColIndex - 1].Text))
                        {
                            // Focus is switched off on this cell for the lookup and switched back
                            // on after it. If the lookup throws, control jumps to the outer catch
                            // and the line that restores CanFocus is not reached.
                            winFpSpread.ActiveSheet.Cells[iRow, iCol].CanFocus = false;
                            string macqt = HTKKWinDictionaryDiaDanh.CoQuanThueCapCuc[winFpSpread.ActiveSheet.Cells[scell.ParentCell.RowIndex - 1, scell.ParentCell.ColIndex - 1].Text];
                            // getMaCoQuanThueQuanLy gets the parent code together with this cell's
                            // shown text and returns the child code, which ends up in the
                            // CellSelectedValue cell.
                            val = HTKKWinDictionaryDiaDanh.getMaCoQuanThueQuanLy(macqt, winFpSpread.ActiveSheet.Cells[iRow, iCol].Text);
                            winFpSpread.ActiveSheet.Cells[iRow, iCol].CanFocus = true;
                        }
                        // Under MenuID 100_1 a second lookup reads the parent text from the
                        // parent's row but from this cell's own column iCol, which is already
                        // zero-based and so has no minus one. When both this lookup and the one
                        // above succeed, this one sets the val that is kept.
                        if (WinSettings.MenuID == "100_1")
                        {
                            if (scell.ParentCell != null && HTKKWinDictionaryDiaDanh.CoQuanThueCapCuc.ContainsKey(winFpSpread.ActiveSheet.Cells[scell.ParentCell.RowIndex - 1, iCol].Text))
                            {
                                winFpSpread.ActiveSheet.Cells[iRow, iCol].CanFocus = false;
                                string macqt = HTKKWinDictionaryDiaDanh.CoQuanThueCapCuc[winFpSpread.ActiveSheet.Cells[scell.ParentCell.RowIndex - 1, iCol].Text];
                                val = HTKKWinDictionaryDiaDanh.getMaCoQuanThueQuanLy(macqt, winFpSpread.ActiveSheet.Cells[iRow, iCol].Text);
                                winFpSpread.ActiveSheet.Cells[iRow, iCol].CanFocus = true;
                            }
                        }
                    }
                    else if (scell.Controltype == "29")
                    {
                        // Controltype 29 loads its list from the named catalogue XML each time it
                        // runs and indexes it directly by the shown text. A text that is not a key
                        // throws KeyNotFoundException, which the outer catch logs, and nothing
                        // else is written for this change.
                        Dictionary<string, string> list = Functions.getDictionary("Catalogue_DM_Lydo_GH_TT16.xml");
                        val = list[winFpSpread.ActiveSheet.Cells[iRow, iCol].Text];
                    }
                    else if (scell.Controltype == "11")
                    {
                        // Controltype 11, and the branches for 98 and 23 after it, search by
                        // value. Each list maps a code to the shown text, so the first entry whose
                        // Value equals the cell text supplies its Key as val. With no match, val
                        // stays empty.
                        foreach (KeyValuePair<string, string> item in HTKKWinDictionaryDiaDanh.DMNganhNgheCoDoanhThuCaoNhat)
                        {
                            if (winFpSpread.ActiveSheet.Cells[iRow, iCol].Text == item.Value)
                            {
                                val = item.Key;
                                break;
                            }
                        }
                    }
                    else if (scell.Controltype == "98")
                    {
                        // GetDMNganHangKBNN is called each time this branch runs. The loop reads
                        // its pairs in enumeration order and stops at the first equal Value.
                        foreach (KeyValuePair<string, string> item in WinSpreadProcess.GetDMNganHangKBNN())
                        {
                            if (winFpSpread.ActiveSheet.Cells[iRow, iCol].Text == item.Value)
                            {
                                val = item.Key;
                                break;
                            }
                        }
                    }
                    else if (scell.Controltype == "23")
                    {
                        // The search over DMTaiNguyen works the same way: Value is the text the
                        // combo shows and Key is the code that is stored.
                        foreach (KeyValuePair<string, string> item in WinSpreadProcess.DMTaiNguyen())
                        {
                            if (winFpSpread.ActiveSheet.Cells[iRow, iCol].Text == item.Value)
                            {
                                val = item.Key;
                                break;
                            }
                        }
                    }
                    else if (scell.Controltype == "10")
                    {
                        // Controltype 10 searches in the other direction: it compares the text
                        // with the Key of LyDoGiaHan and takes the Value. Dictionary keys are
                        // unique, so at most one entry can match and the loop ends there.
                        foreach (KeyValuePair<string, string> item in HTKKWinDictionaryDiaDanh.LyDoGiaHan)
                        {
                            if (winFpSpread.ActiveSheet.Cells[iRow, iCol].Text == item.Key)
                            {
                                val = item.Value;
                                break;
                            }
                        }
                    }

                    // A separate if/else chain starts here, so types already handled by the chain
                    // above (8, 9, 29, 11, 98, 23, 10) pass through it without a match and keep
                    // their val. Each branch below maps the shown text to a code; the branches
                    // differ only in the list they read and in which side of each pair they
                    // compare.
                    if (scell.Controltype == "59")
                    {
                        // Controltype 59 keeps the shown text in ten so the catalogue can be
                        // checked before it is scanned.
                        string ten = winFpSpread.ActiveSheet.Cells[iRow, iCol].Text;

                        // ContainsValue makes sure a match exists before the loop runs. GetDanhMuc
                        // is called twice with the same catalogue name, once for the check and
                        // once for the loop.
                        if (WinSpreadProcess.GetDanhMuc("GetDMMucLePhiMonBaiCT22").ContainsValue(ten))
                        {
                            foreach (KeyValuePair<string, string> k in WinSpreadProcess.GetDanhMuc("GetDMMucLePhiMonBaiCT22"))
                            {
                                if (k.Value.Equals(ten))
                                {
                                    val = k.Key;
                                    break;
                                }
                            }
                        }
                    }
                    else if (scell.Controltype == "54")
                    {
                        // Controltype 54, like 55, 64 and 61 below, compares the text with the Key
                        // and takes the Value, the same direction as type 10 above.
                        foreach (KeyValuePair<string, string> item in HTKKWinDictionaryDiaDanh.GioiTinh)
                        {
                            if (winFpSpread.ActiveSheet.Cells[iRow, iCol].Text == item.Key)
                            {
                                val = item.Value;
                                break;
                            }
                        }
                    }
                    else if (scell.Controltype == "37")
                    {
                        // Controltype 37 reads the catalogue named GetDMNganhNgheKD and compares
                        // on Value, so the code is the Key of the first pair whose Value equals
                        // the text.
                        foreach (KeyValuePair<string, string> item in WinSpreadProcess.GetDanhMuc("GetDMNganhNgheKD"))
                        {
                            if (winFpSpread.ActiveSheet.Cells[iRow, iCol].Text == item.Value)
                            {
                                val = item.Key;
                                break;
                            }
                        }
                    }
                    else if (scell.Controltype == "55")
                    {
                        // Controltype 55 looks up LoaiGiayToTuyThan by Key. The matching Value
                        // becomes val, and an unknown text leaves val empty.
                        foreach (KeyValuePair<string, string> item in HTKKWinDictionaryDiaDanh.LoaiGiayToTuyThan)
                        {
                            if (winFpSpread.ActiveSheet.Cells[iRow, iCol].Text == item.Key)
                            {
                                val = item.Value;
                                break;
                            }
                        }
                    }
                    else if (scell.Controltype == "64")
                    {
                        // LinhVucHD is searched by Key in the same way as for types 54 and 55.
                        foreach (KeyValuePair<string, string> item in HTKKWinDictionaryDiaDanh.LinhVucHD)
                        {
                            if (winFpSpread.ActiveSheet.Cells[iRow, iCol].Text == item.Key)
                            {
                                val = item.Value;
                                break;
                            }
                        }
                    }
                    else if (scell.Controltype == "61")
                    {
                        // NoiCap is searched by Key as well; its Value for the matching key is the
                        // code written to the selected-value cell.
                        foreach (KeyValuePair<string, string> item in HTKKWinDictionaryDiaDanh.NoiCap)
                        {
                            if (winFpSpread.ActiveSheet.Cells[iRow, iCol].Text == item.Key)
                            {
                                val = item.Value;
                                break;
                            }
                        }
                    }
                    else if (scell.Controltype == "70")
                    {
                        // QuocTichLangGieng is searched by Value: the shown name is the value and
                        // the stored code is the key.
                        foreach (KeyValuePair<string, string> item in HTKKWinDictionaryDiaDanh.QuocTichLangGieng)
                        {
                            if (winFpSpread.ActiveSheet.Cells[iRow, iCol].Text == item.Value)
                            {
                                val = item.Key;
                                break;
                            }
                        }
                    }
                    else if (scell.Controltype == "74")
                    {
                        // Types 74, 75, 79 and 77 each call their own list getter from
                        // WinSpreadProcess and take the Key of the first pair whose Value equals
                        // the text.
                        foreach (KeyValuePair<string, string> item in WinSpreadProcess.GetDMLoaiDiaDiem())
                        {
                            if (winFpSpread.ActiveSheet.Cells[iRow, iCol].Text == item.Value)
                            {
                                val = item.Key;
                                break;
                            }
                        }
                    }
                    else if (scell.Controltype == "75")
                    {
                        foreach (KeyValuePair<string, string> item in WinSpreadProcess.GetDMMienPhiMonBai())
                        {
                            if (winFpSpread.ActiveSheet.Cells[iRow, iCol].Text == item.Value)
                            {
                                val = item.Key;
                                break;
                            }
                        }
                    }
                    else if (scell.Controltype == "79")
                    {
                        foreach (KeyValuePair<string, string> item in WinSpreadProcess.GetDMMaChiTieuKHBS())
                        {
                            if (winFpSpread.ActiveSheet.Cells[iRow, iCol].Text == item.Value)
                            {
                                val = item.Key;
                                break;
                            }
                        }
                    }
                    else if (scell.Controltype == "77")
                    {
                        foreach (KeyValuePair<string, string> item in WinSpreadProcess.GetDMToKhaiPhuLucKHBS())
                        {
                            if (winFpSpread.ActiveSheet.Cells[iRow, iCol].Text == item.Value)
                            {
                                val = item.Key;
                                break;
                            }
                        }
                    }
                    else if (scell.Controltype == "78")
                    {
                        // GetDMTieuMucKHBS is given the whole spread control, unlike the other
                        // list getters in this chain, and the match is made on Value.
                        foreach (KeyValuePair<string, string> item in WinSpreadProcess.GetDMTieuMucKHBS(winFpSpread))
                        {
                            if (winFpSpread.ActiveSheet.Cells[iRow, iCol].Text == item.Value)
                            {
                                val = item.Key;
                                break;
                            }
                        }
                    }
                    else if (scell.Controltype == "53")
                    {
                        // Types 53, 56, 4 and 67 use the same reverse search, each over the list
                        // its own WinSpreadProcess getter returns.
                        foreach (KeyValuePair<string, string> item in WinSpreadProcess.GetDMYKienKiemToan())
                        {
                            if (winFpSpread.ActiveSheet.Cells[iRow, iCol].Text == item.Value)
                            {
                                val = item.Key;
                                break;
                            }
                        }
                    }
                    else if (scell.Controltype == "56")
                    {
                        foreach (KeyValuePair<string, string> item in WinSpreadProcess.GetDMQuocGia())
                        {
                            if (winFpSpread.ActiveSheet.Cells[iRow, iCol].Text == item.Value)
                            {
                                val = item.Key;
                                break;
                            }
                        }
                    }
                    else if (scell.Controltype == "4")
                    {
                        foreach (KeyValuePair<string, string> item in WinSpreadProcess.GetDMQuocGiaVietNamKhac())
                        {
                            if (winFpSpread.ActiveSheet.Cells[iRow, iCol].Text == item.Value)
                            {
                                val = item.Key;
                                break;
                            }
                        }
                    }
                    else if (scell.Controltype == "67")
                    {
                        foreach (KeyValuePair<string, string> item in WinSpreadProcess.GetDMQuocTichFull())
                        {
                            if (winFpSpread.ActiveSheet.Cells[iRow, iCol].Text == item.Value)
                            {
                                val = item.Key;
                                break;
                            }
                        }
                    }
                    else if (scell.Controltype == "57")
                    {
                        // Types 57 and 65 read different lists, GetDMPPLK and GetDMPPLKND132, but
                        // are searched identically.
                        foreach (KeyValuePair<string, string> item in WinSpreadProcess.GetDMPPLK())
                        {
                            if (winFpSpread.ActiveSheet.Cells[iRow, iCol].Text == item.Value)
                            {
                                val = item.Key;
                                break;
                            }
                        }
                    }
                    else if (scell.Controltype == "65")
                    {
                        foreach (KeyValuePair<string, string> item in WinSpreadProcess.GetDMPPLKND132())
                        {
                            if (winFpSpread.ActiveSheet.Cells[iRow, iCol].Text == item.Value)
                            {
                                val = item.Key;
                                break;
                            }
                        }
                    }
                    else if (scell.Controltype == "66")
                    {
                        foreach (KeyValuePair<string, string> item in WinSpreadProcess.GetDMTM())
                        {
                            if (winFpSpread.ActiveSheet.Cells[iRow, iCol].Text == item.Value)
                            {
                                val = item.Key;
                                break;
                            }
                        }
                    }
                    else if (scell.Controltype == "83")
                    {
                        // Controltype 83 searches GetDMHangHoaGTGT by Value.
                        foreach (KeyValuePair<string, string> item in WinSpreadProcess.GetDMHangHoaGTGT())
                        {
                            if (winFpSpread.ActiveSheet.Cells[iRow, iCol].Text == item.Value)
                            {
                                val = item.Key;
                                break;
                            }
                        }
                    }
                    else if (scell.Controltype == "84")
                    {
                        // Types 84 and 85 use the same getter, GetDMThueSuatGTGT, and differ only
                        // in the argument passed to it, "71" or "01".
                        foreach (KeyValuePair<string, string> item in WinSpreadProcess.GetDMThueSuatGTGT("71"))
                        {
                            if (winFpSpread.ActiveSheet.Cells[iRow, iCol].Text == item.Value)
                            {
                                val = item.Key;
                                break;
                            }
                        }
                    }
                    else if (scell.Controltype == "85")
                    {
                        foreach (KeyValuePair<string, string> item in WinSpreadProcess.GetDMThueSuatGTGT("01"))
                        {
                            if (winFpSpread.ActiveSheet.Cells[iRow, iCol].Text == item.Value)
                            {
                                val = item.Key;
                                break;
                            }
                        }
                    }
                    else if (scell.Controltype == "89")
                    {
                        // Controltype 89 takes its pairs from DMLoaiTienDk and matches on Value.
                        foreach (KeyValuePair<string, string> item in WinSpreadProcess.DMLoaiTienDk())
                        {
                            if (winFpSpread.ActiveSheet.Cells[iRow, iCol].Text == item.Value)
                            {
                                val = item.Key;
                                break;
                            }
                        }
                    }
                    else if (scell.Controltype != null && scell.Controltype.Length > 3 && scell.Controltype.Substring(0, 3) == "DC_")
                    {
                        // Any Controltype longer than three characters that starts with DC_ names
                        // a shared catalogue, and the full type string, for example "DC_X", is
                        // passed to GetDMDungChung. A bare "DC_" is too short to reach this
                        // branch.
                        foreach (KeyValuePair<string, string> item in WinSpreadProcess.GetDMDungChung(scell.Controltype))
                        {
                            if (winFpSpread.ActiveSheet.Cells[iRow, iCol].Text == item.Value)
                            {
                                val = item.Key;
                                break;
                            }
                        }
                    }
                    else if (scell.Controltype == "49")
                    {
                        // Types 49 and 48 search LyDoHoanThue and LoaiHoanThue by Value and keep
                        // the Key.
                        foreach (KeyValuePair<string, string> item in HTKKWinDictionaryDiaDanh.LyDoHoanThue)
                        {
                            if (winFpSpread.ActiveSheet.Cells[iRow, iCol].Text == item.Value)
                            {
                                val = item.Key;
                                break;
                            }
                        }
                    }
                    else if (scell.Controltype == "48")
                    {
                        foreach (KeyValuePair<string, string> item in HTKKWinDictionaryDiaDanh.LoaiHoanThue)
                        {
                            if (winFpSpread.ActiveSheet.Cells[iRow, iCol].Text == item.Value)
                            {
                                val = item.Key;
                                break;
                            }
                        }
                    }
                    else if (scell.Controltype == "91")
                    {
                        // Types 91 and 92 read GetDMNganhCoThuNhapCap and GetDMChuong and use the
                        // same first-match reverse search.
                        foreach (KeyValuePair<string, string> item in WinSpreadProcess.GetDMNganhCoThuNhapCap())
                        {
                            if (winFpSpread.ActiveSheet.Cells[iRow, iCol].Text == item.Value)
                            {
                                val = item.Key;
                                break;
                            }
                        }
                    }
                    else if (scell.Controltype == "92")
                    {
                        foreach (KeyValuePair<string, string> item in WinSpreadProcess.GetDMChuong())
                        {
                            if (winFpSpread.ActiveSheet.Cells[iRow, iCol].Text == item.Value)
                            {
                                val = item.Key;
                                break;
                            }
                        }
                    }
                    else if (scell.Controltype == "5")
                    {
                        // Controltype 5 is the top of a three-level cascade with types 6 and 7.
                        // dicTinhTP maps the shown text to a code, and that code is also the key
                        // for the child's list. An unknown text leaves val empty.
                        if (HTKKWinDictionaryDiaDanh.dicTinhTP.ContainsKey(winFpSpread.ActiveSheet.Cells[iRow, iCol].Text))
                        {
                            val = HTKKWinDictionaryDiaDanh.dicTinhTP[winFpSpread.ActiveSheet.Cells[iRow, iCol].Text];
                        }
                        //If combobox Quận huyện exist => edit dropdown list Quận huyện
                        if (scell.ChildCell != null)
                        {
                            // dicQuanHuyenByTinhTP is indexed directly with val. If the text was
                            // missing from dicTinhTP, the indexer is reached with an empty key;
                            // when no such key exists, it throws to the outer catch and the child
                            // combo is left untouched.
                            WinSpreadProcess.WinInsertCombox(winFpSpread.ActiveSheet, scell.ChildCell.RowIndex, scell.ChildCell.ColIndex, HTKKWinDictionaryDiaDanh.dicQuanHuyenByTinhTP[val]);
                            // The child's text is emptied once its list has been replaced.
                            winFpSpread.ActiveSheet.Cells[scell.ChildCell.RowIndex - 1, scell.ChildCell.ColIndex - 1].Text = "";
                            //Clear Phuong xa
                            HTKKCMCCellInfo scList = WinFnProcess.GetStaticCell(scell.ChildCell.RowIndex - 1, scell.ChildCell.ColIndex, WinSettings.ToKhaiInfo.SheetInfos[winFpSpread.ActiveSheetIndex].StaticCells);
                            // scList is the static-cell record found at the child's position. When
                            // it exists, the cell holding the child's selected code is emptied
                            // too, so the lower level loses its code whenever the top level
                            // changes.
                            if (scList != null)
                            {
                                winFpSpread.ActiveSheet.Cells[scList.CellSelectedValue.RowIndex - 1, scList.CellSelectedValue.ColIndex - 1].Text = "";
                            }
                        }
                    }
                    // Types 6 and 7 are tested with plain if statements after the chains, so they
                    // run only for their own type and set val themselves. They read the parent
                    // into the form fields maTinhTP and maQuanHuyen, not into locals.
                    if (scell.Controltype == "6")
                    {
                        //get mã quận huyện
                        if (scell.ParentCell != null)
                        {
                            // maTinhTP is a field of the form. When there is no ParentCell it
                            // keeps whatever the last call that set it stored, and that call may
                            // have been for another cell or the table branch.
                            maTinhTP = winFpSpread.ActiveSheet.Cells[scell.ParentCell.RowIndex - 1, scell.ParentCell.ColIndex - 1].Text;
                        }
                        // getMaQuanHuyen resolves the shown text within the parent code, so the
                        // result depends on which parent value was read just before.
                        val = HTKKWinDictionaryDiaDanh.getMaQuanHuyen(winFpSpread.ActiveSheet.Cells[iRow, iCol].Text, maTinhTP);
                        //Cap nhat Phuong xa
                        if (scell.ChildCell != null)
                        {
                            // The third-level list is built from the parent code and this cell's
                            // shown text rather than the resolved val. The third-level cell is
                            // then emptied so its old choice does not remain.
                            WinSpreadProcess.WinInsertCombox(winFpSpread.ActiveSheet, scell.ChildCell.RowIndex, scell.ChildCell.ColIndex, HTKKWinDictionaryDiaDanh.getPhuongXa(maTinhTP, winFpSpread.ActiveSheet.Cells[iRow, iCol].Text));
                            winFpSpread.ActiveSheet.Cells[scell.ChildCell.RowIndex - 1, scell.ChildCell.ColIndex - 1].Text = "";
                        }
                    }
                    if (scell.Controltype == "7")
                    {
                        if (scell.ParentCell != null)
                        {
                            // As with type 6, maQuanHuyen is a form field. It takes the text shown
                            // at the ParentCell position when one is set, and otherwise keeps the
                            // value of an earlier call.
                            maQuanHuyen = winFpSpread.ActiveSheet.Cells[scell.ParentCell.RowIndex - 1, scell.ParentCell.ColIndex - 1].Text;
                        }
                        // getMaPhuongXa resolves the shown text against maQuanHuyen. Its result is
                        // the val written to the CellSelectedValue cell on the next lines.
                        val = HTKKWinDictionaryDiaDanh.getMaPhuongXa(winFpSpread.ActiveSheet.Cells[iRow, iCol].Text, maQuanHuyen);
                    }
                    //Update value to selected value cell
                    if (scell.CellSelectedValue != null)
                        winFpSpread.ActiveSheet.Cells[scell.CellSelectedValue.RowIndex - 1, scell.CellSelectedValue.ColIndex - 1].Text = val;
                }
                else//It is a table control
                {
                    // A cell with no static metadata is looked up in the sheet's table definitions
                    // using one-based coordinates, hence the + 1 on both indices. Every block
                    // below is a separate if, so more than one can run for a Controltype. Target
                    // columns come from the table metadata as column letters:
                    // indexColumnSelectedValue, ChildValue and ParentValue.
                    HTKKCMCTableCellInfo tcell = WinSettings.ToKhaiInfo.SheetInfos[winFpSpread.ActiveSheetIndex].GetTableCellInfo(iRow + 1, iCol + 1);

                    if (tcell.Controltype == "3")//Quan hệ vợ, chồng, con, cha mẹ...
                    {
                        if (tcell.indexColumnSelectedValue != null)
                        {
                            // QuanHe is indexed directly by the shown text, so a text that is not
                            // a key throws, and the outer catch logs it before anything is
                            // written.
                            string val = HTKKWinDictionaryDiaDanh.QuanHe[winFpSpread.ActiveSheet.Cells[iRow, iCol].Text];
                            // Writes to the row of the active cell, not iRow, in the column named
                            // by indexColumnSelectedValue. The code treats ColumnLettersToIndex as
                            // one-based, so it subtracts one before indexing Cells; the same
                            // pattern recurs in the table blocks below.
                            winFpSpread.ActiveSheet.Cells[winFpSpread.ActiveSheet.ActiveCell.Row.Index, HTKKFile.ColumnLettersToIndex(tcell.indexColumnSelectedValue) - 1].Text = val;
                        }
                    }
                    if (tcell.Controltype == "4")//Sửa đối với loại chứng từ TM0207,TM0208... 
                    {
                        string checkqtVariable = "";
                        // TryGetValue leaves checkqtVariable null when dicVar has no QuocTich
                        // entry. Only when ConvertToBool reports true does the handler stop here.
                        GeneralFunctions.dicVar.TryGetValue("QuocTich", out checkqtVariable);
                        if (ConvertHelpers.ConvertToBool(checkqtVariable))//Nếu tồn tại biến này nghĩa là sẽ không mô phỏng lựa chọn theo quốc tịch. QuocTich có giá trị PLIC_TCORR_03JRTRES
                        {
                            // This return leaves the whole method, so the row-height adjustment at
                            // the end is skipped too.
                            return;
                        }
                        if (tcell.indexColumnSelectedValue != null)
                        {
                            // QuocTich maps the shown text to a code through a direct index; an
                            // unknown text throws to the outer catch.
                            string val = HTKKWinDictionaryDiaDanh.QuocTich[winFpSpread.ActiveSheet.Cells[iRow, iCol].Text];
                            winFpSpread.ActiveSheet.Cells[winFpSpread.ActiveSheet.ActiveCell.Row.Index, HTKKFile.ColumnLettersToIndex(tcell.indexColumnSelectedValue) - 1].Text = val;

                            if (tcell.ChildValue != null)
                            {
                                // WinInsertComboxKey gets the one-based row iRow + 1 and the
                                // unadjusted ChildValue index, the same convention WinInsertCombox
                                // follows in the static branch. It fills the child combo with the
                                // list getTinhTP returns for the chosen code.
                                WinSpreadProcess.WinInsertComboxKey(winFpSpread.ActiveSheet, iRow + 1, HTKKFile.ColumnLettersToIndex(tcell.ChildValue), HTKKWinDictionaryDiaDanh.getTinhTP(val));
                            }

                            //Nếu là việt nam
                            if (WinSettings.MenuID == "37" || WinSettings.MenuID == "95")
                            {
                                // For these two MenuIDs and the code "02", the dependent cells are
                                // prefilled with fixed texts. With a ChildValue index of 10, Cells
                                // column 10 gets the first text, combo 12 is refilled from the
                                // "ALL" entry of dicQuanHuyenByTinhTP, Cells column 12 gets the
                                // second text, and combo 14 is refilled from getPhuongXa.
                                if (val == "02")
                                {
                                    winFpSpread.ActiveSheet.Cells[winFpSpread.ActiveSheet.ActiveCell.Row.Index, HTKKFile.ColumnLettersToIndex(tcell.ChildValue)].Text = "99999";
                                    WinSpreadProcess.WinInsertCombox(winFpSpread.ActiveSheet, iRow + 1, HTKKFile.ColumnLettersToIndex(tcell.ChildValue) + 2, HTKKWinDictionaryDiaDanh.dicQuanHuyenByTinhTP["ALL"]);
                                    winFpSpread.ActiveSheet.Cells[winFpSpread.ActiveSheet.ActiveCell.Row.Index, HTKKFile.ColumnLettersToIndex(tcell.ChildValue) + 2].Text = "9999999";
                                    WinSpreadProcess.WinInsertCombox(winFpSpread.ActiveSheet, iRow + 1, HTKKFile.ColumnLettersToIndex(tcell.ChildValue) + 4, HTKKWinDictionaryDiaDanh.getPhuongXa("999", "Khác"));
                                }
                            }
                        }
                    }
                    if (tcell.Controltype == "56")//Sửa đối với loại chứng từ PLIC_TCORR_03JRTRES
                    {
                        string checkqtVariable = "";
                        // Type 56 honours the same QuocTich switch as type 4 and returns from the
                        // whole method when it is set.
                        GeneralFunctions.dicVar.TryGetValue("QuocTich", out checkqtVariable);
                        if (ConvertHelpers.ConvertToBool(checkqtVariable))//Nếu tồn tại biến này nghĩa là sẽ không mô phỏng lựa chọn theo quốc tịch. QuocTich có giá trị PLIC_TCORR_03JRTRES
                        {
                            return;
                        }
                        if (tcell.indexColumnSelectedValue != null)
                        {
                            //Cap nhat lại giá trị cột "qtCode", tìm giá trị từ combobox "Tên quốc tịch"
                            string val = HTKKWinDictionaryDiaDanh.QuocGia.FirstOrDefault(kvp => kvp.Value == winFpSpread.ActiveSheet.Cells[iRow,iCol].Text).Key;
                            // If no QuocGia entry has the shown text as its Value, FirstOrDefault
                            // returns the default pair, whose Key is null. Null is then written as
                            // the cell text and passed to getTinhTP below.
                            winFpSpread.ActiveSheet.Cells[winFpSpread.ActiveSheet.ActiveCell.Row.Index, HTKKFile.ColumnLettersToIndex(tcell.indexColumnSelectedValue) - 1].Text = val;

                            //Cap nhat combobox mã địa bàn tỉnh-TP 
                            if (tcell.ChildValue != null)
                            {
                                // The child combo's list is rebuilt from the code just written,
                                // using the one-based row and the unadjusted ChildValue index.
                                WinSpreadProcess.WinInsertComboxKey(winFpSpread.ActiveSheet, iRow + 1, HTKKFile.ColumnLettersToIndex(tcell.ChildValue),
                                    HTKKWinDictionaryDiaDanh.getTinhTP(val));
                            }
                        }
                    }
                    if (tcell.Controltype == "67")//Sửa đối với loại chứng từ PLIC_TCORR_03JRTRES
                    {
                        string checkqtVariable = "";
                        // Type 67 honours the same QuocTich switch before doing anything else.
                        GeneralFunctions.dicVar.TryGetValue("QuocTich", out checkqtVariable);
                        if (ConvertHelpers.ConvertToBool(checkqtVariable))//Nếu tồn tại biến này nghĩa là sẽ không mô phỏng lựa chọn theo quốc tịch. QuocTich có giá trị PLIC_TCORR_03JRTRES
                        {
                            return;
                        }
                        if (tcell.indexColumnSelectedValue != null)
                        {
                            //Cap nhat lại giá trị cột "qtCode", tìm giá trị từ combobox "Tên quốc tịch"
                            string val = HTKKWinDictionaryDiaDanh.QuocTichFull.FirstOrDefault(kvp => kvp.Value == winFpSpread.ActiveSheet.Cells[iRow, iCol].Text).Key;
                            // This works like type 56 but searches QuocTichFull, and an unmatched
                            // text gives a null code in the same way.
                            winFpSpread.ActiveSheet.Cells[winFpSpread.ActiveSheet.ActiveCell.Row.Index, HTKKFile.ColumnLettersToIndex(tcell.indexColumnSelectedValue) - 1].Text = val;

                            //Cap nhat combobox mã địa bàn tỉnh-TP 
                            if (tcell.ChildValue != null)
                            {
                                WinSpreadProcess.WinInsertComboxKey(winFpSpread.ActiveSheet, iRow + 1, HTKKFile.ColumnLettersToIndex(tcell.ChildValue),
                                    HTKKWinDictionaryDiaDanh.getTinhTP(val));
                            }
                        }
                    }
                    // Table type 5 stores its code in the form field maTinhTP, and a later type 6
                    // call on a row without ParentValue falls back on it. The next line indexes
                    // dicTinhTP directly, so an unknown text throws before anything is written.
                    if (tcell.Controltype == "5")
                    {
                        //Lấy giá trị từ tỉnh/Tp và gán vào giá trị của Quận/Huyện, sau đó bind dữ liệu cho cac combobox Quận/Huyện
                        maTinhTP = HTKKWinDictionaryDiaDanh.dicTinhTP[winFpSpread.ActiveSheet.Cells[iRow, iCol].Text];

                        if (tcell.indexColumnSelectedValue != null)
                        {
                            winFpSpread.ActiveSheet.Cells[winFpSpread.ActiveSheet.ActiveCell.Row.Index, HTKKFile.ColumnLettersToIndex(tcell.indexColumnSelectedValue) - 1].Text =
                                    maTinhTP;
                        }
                        if (tcell.ChildValue != null)
                        {
                            // The child combo gets the dicQuanHuyenByTinhTP entry for the new
                            // code. The child's current text is not cleared here.
                            WinSpreadProcess.WinInsertCombox(winFpSpread.ActiveSheet, iRow + 1, HTKKFile.ColumnLettersToIndex(tcell.ChildValue), HTKKWinDictionaryDiaDanh.dicQuanHuyenByTinhTP[maTinhTP]);
                        }
                    }
                    if (tcell.Controltype == "6")
                    {
                        if (tcell.ParentValue != null)
                        {
                            // The parent code is read from this row's ParentValue column. When
                            // ParentValue is null, maTinhTP keeps the value stored by the last
                            // call that set it.
                            maTinhTP = winFpSpread.ActiveSheet.Cells[winFpSpread.ActiveSheet.ActiveCell.Row.Index, HTKKFile.ColumnLettersToIndex(tcell.ParentValue) - 1].Text;
                        }
                        //Lấy giá trị từ Quận/Huyện và gán vào giá trị của Phường/Xã, sau đó bind dữ liệu cho combobox Phường/Xã
                        maQuanHuyen = HTKKWinDictionaryDiaDanh.getMaQuanHuyen(winFpSpread.ActiveSheet.Cells[iRow, iCol].Text, maTinhTP);
                        // maQuanHuyen now holds the resolved code, and a later type 7 call without
                        // ParentValue falls back on it.
                        if (tcell.indexColumnSelectedValue != null)
                        {
                            winFpSpread.ActiveSheet.Cells[winFpSpread.ActiveSheet.ActiveCell.Row.Index, HTKKFile.ColumnLettersToIndex(tcell.indexColumnSelectedValue) - 1].Text = maQuanHuyen;
                        }
                        // ChildValue has to be both non-null and non-empty here, a stricter test
                        // than the other table blocks apply.
                        if (tcell.ChildValue != null && !tcell.ChildValue.Equals(""))
                        {
                            WinSpreadProcess.WinInsertCombox(winFpSpread.ActiveSheet, iRow + 1, HTKKFile.ColumnLettersToIndex(tcell.ChildValue), HTKKWinDictionaryDiaDanh.getPhuongXa(maTinhTP, winFpSpread.ActiveSheet.Cells[iRow, iCol].Text));
                            //Nếu là menu M6 thì yêu cầu xóa giá trị này
                            if (WinSettings.MenuID == "M6")
                            {
                                winFpSpread.ActiveSheet.Cells[iRow, HTKKFile.ColumnLettersToIndex("AG") - 1].Text = "";
                            }
                            else
                            {
                                // ColumnLettersToIndex(ChildValue) - 2 addresses the zero-based
                                // column just left of the child combo. For an index of 11 the
                                // combo sits at Cells column 10, and column 9 is cleared. Under M6
                                // the fixed column AG is cleared instead.
                                winFpSpread.ActiveSheet.Cells[iRow, HTKKFile.ColumnLettersToIndex(tcell.ChildValue) - 2].Text = "";
                            }
                        }
                    }
                    if (tcell.Controltype == "7")
                    {
                        if (tcell.ParentValue != null)
                        {
                            // Type 7 takes maQuanHuyen from the row's ParentValue column when one
                            // is named, and otherwise uses the value left by an earlier call.
                            maQuanHuyen = winFpSpread.ActiveSheet.Cells[winFpSpread.ActiveSheet.ActiveCell.Row.Index, HTKKFile.ColumnLettersToIndex(tcell.ParentValue) - 1].Text;
                        }
                        string maxa = HTKKWinDictionaryDiaDanh.getMaPhuongXa(winFpSpread.ActiveSheet.Cells[iRow, iCol].Text, maQuanHuyen);
                        if (tcell.indexColumnSelectedValue != null)
                        {
                            // The code from getMaPhuongXa goes to the code column; no list is
                            // refilled at this level.
                            winFpSpread.ActiveSheet.Cells[winFpSpread.ActiveSheet.ActiveCell.Row.Index, HTKKFile.ColumnLettersToIndex(tcell.indexColumnSelectedValue) - 1].Text = maxa;
                        }
                    }
                    if (tcell.Controltype == "8")
                    {
                        // Table type 8 indexes CoQuanThueCapCuc directly, with no ContainsKey
                        // check, so an unknown text throws to the outer catch before any write.
                        string val = HTKKWinDictionaryDiaDanh.CoQuanThueCapCuc[winFpSpread.ActiveSheet.Cells[iRow, iCol].Text];
                        if (tcell.indexColumnSelectedValue != null)
                        {
                            winFpSpread.ActiveSheet.Cells[winFpSpread.ActiveSheet.ActiveCell.Row.Index, HTKKFile.ColumnLettersToIndex(tcell.indexColumnSelectedValue) - 1].Text = val;
                        }
                        if (tcell.ChildValue != null)
                        {
                            // The child combo is refilled from the code just resolved; the child's
                            // existing text is not cleared here.
                            WinSpreadProcess.WinInsertCombox(winFpSpread.ActiveSheet, iRow + 1, HTKKFile.ColumnLettersToIndex(tcell.ChildValue), HTKKWinDictionaryDiaDanh.getCoQuanThueQuanLybyMaCoQuanThueCapCuc(val));
                        }
                    }
                    if (tcell.Controltype == "9")
                    {
                        // Type 9 scans all of CoQuanThueQuanLy without stopping at a match. Every
                        // entry whose Value equals the text writes its Key, so when several match,
                        // the last one in enumeration order is the one that stays.
                        foreach (KeyValuePair<string, string> item in HTKKWinDictionaryDiaDanh.CoQuanThueQuanLy)
                        {
                            if (item.Value == winFpSpread.ActiveSheet.Cells[iRow, iCol].Text)
                            {
                                string val = item.Key;
                                if (tcell.indexColumnSelectedValue != null)
                                {
                                    winFpSpread.ActiveSheet.Cells[winFpSpread.ActiveSheet.ActiveCell.Row.Index, HTKKFile.ColumnLettersToIndex(tcell.indexColumnSelectedValue) - 1].Text = val;
                                }
                            }
                        }
                    }
                    //20: Dropdownlist khoáng sản => ghi giá trị vào cột lấy dữ liệu
                    if (tcell.Controltype == "20")
                    {
                        string value = "";
                        string valueSelected = "";
                        // The GetDMKhoangSan list is searched by Value. When the text is not
                        // offered, value stays empty and neither write below happens.
                        foreach (KeyValuePair<string, string> item in WinSpreadProcess.DMKhoangSan("GetDMKhoangSan"))
                        {
                            if (item.Value == winFpSpread.ActiveSheet.Cells[iRow, iCol].Text)
                            {
                                value = item.Key;
                                break;
                            }
                        }
                        if (!string.IsNullOrEmpty(tcell.indexColumnSelectedValue) && !string.IsNullOrEmpty(value))
                        {
                            valueSelected = value;
                            // Keys with more than three underscore-separated parts store only the
                            // third part: "a_b_c_d" splits into four parts and "c" is written,
                            // while "a_b_c" has three parts and is written whole.
                            if (value.Split('_').Length > 3)
                            {
                                valueSelected = value.Split('_')[2];
                            }
                            winFpSpread.ActiveSheet.Cells[iRow, HTKKFile.ColumnLettersToIndex(tcell.indexColumnSelectedValue) - 1].Text = valueSelected;
                        }
                        //Chọn mã đơn vị tính tương ứng
                        if (!string.IsNullOrEmpty(value) && !string.IsNullOrEmpty(tcell.ChildValue))
                        {
                            Dictionary<string, string> dic = new Dictionary<string, string>();
                            // The unit dictionary is looked up with the full key, not the
                            // shortened valueSelected. DMKhoangSanDonVi gets dic by reference and
                            // is called a second time for the indexer after the ContainsKey check
                            // succeeds.
                            Dictionary<string, string> rs = WinSpreadProcess.DMKhoangSanDonVi(ref dic, "GetDMKhoangSan");
                            if (rs != null && rs.ContainsKey(value))
                            {
                                string val = WinSpreadProcess.DMKhoangSanDonVi(ref dic, "GetDMKhoangSan")[value];
                                winFpSpread.ActiveSheet.Cells[iRow, HTKKFile.ColumnLettersToIndex(tcell.ChildValue) - 1].Text = val;
                            }
                        }
                    }


                    if (tcell.Controltype == "62")
                    {
                        string value = "";
                        // Type 62 follows the pattern of type 20 with the GetDMKSBVMT list, except
                        // that the whole key is written without splitting.
                        foreach (KeyValuePair<string, string> item in WinSpreadProcess.DMKhoangSan("GetDMKSBVMT"))
                        {
                            if (item.Value == winFpSpread.ActiveSheet.Cells[iRow, iCol].Text)
                            {
                                value = item.Key;
                                break;
                            }
                        }
                        if (!string.IsNullOrEmpty(tcell.indexColumnSelectedValue) && !string.IsNullOrEmpty(value))
                        {
                            winFpSpread.ActiveSheet.Cells[iRow, HTKKFile.ColumnLettersToIndex(tcell.indexColumnSelectedValue) - 1].Text = value;
                        }
                        if (!string.IsNullOrEmpty(value) && !string.IsNullOrEmpty(tcell.ChildValue))
                        {
                            Dictionary<string, string> dic = new Dictionary<string, string>();
                            // The unit dictionary is indexed with no ContainsKey check, so a key
                            // without a unit throws to the outer catch after the code column has
                            // already been written.
                            string val = WinSpreadProcess.DMKhoangSanDonVi(ref dic, "GetDMKSBVMT")[value];
                            winFpSpread.ActiveSheet.Cells[iRow, HTKKFile.ColumnLettersToIndex(tcell.ChildValue) - 1].Text = val;
                        }
                    }
                    if (tcell.Controltype == "53")
                    {
                        string value = "";
                        // Type 53 only writes the code column, and only when a match is found and
                        // a target column is named.
                        foreach (KeyValuePair<string, string> item in WinSpreadProcess.GetDMYKienKiemToan())
                        {
                            if (item.Value == winFpSpread.ActiveSheet.Cells[iRow, iCol].Text)
                            {
                                value = item.Key;
                                break;
                            }
                        }
                        if (!string.IsNullOrEmpty(tcell.indexColumnSelectedValue) && !string.IsNullOrEmpty(value))
                        {
                            winFpSpread.ActiveSheet.Cells[iRow, HTKKFile.ColumnLettersToIndex(tcell.indexColumnSelectedValue) - 1].Text = value;
                        }
                    }
                    // Types 80, 72, 81, 82, 87, 89 and the DC_ prefix share one pattern: they need
                    // a target column, check ContainsValue, then take the Key of the first pair
                    // whose Value equals the text. When the text is not in the list nothing is
                    // written, so the code already in the target column stays; this differs from
                    // the static branch.
                    if (tcell.Controltype == "80")
                    {
                        if (!string.IsNullOrEmpty(tcell.indexColumnSelectedValue))
                        {
                            string value = winFpSpread.ActiveSheet.Cells[iRow, iCol].Text;
                            if (WinSpreadProcess.DMThueSuat().ContainsValue(value))
                            {
                                string val = "";
                                foreach (KeyValuePair<string, string> item in WinSpreadProcess.DMThueSuat())
                                {
                                    if (item.Value.Equals(value))
                                    {
                                        val = item.Key;
                                        break;
                                    }
                                }
                                winFpSpread.ActiveSheet.Cells[iRow, HTKKFile.ColumnLettersToIndex(tcell.indexColumnSelectedValue) - 1].Text = val;
                            }
                        }
                    }
                    if (tcell.Controltype == "72")
                    {
                        if (!string.IsNullOrEmpty(tcell.indexColumnSelectedValue))
                        {
                            string value = winFpSpread.ActiveSheet.Cells[iRow, iCol].Text;
                            // DMMo is called once for the ContainsValue check and once more for
                            // the loop.
                            if (WinSpreadProcess.DMMo().ContainsValue(value))
                            {
                                string val = "";
                                foreach (KeyValuePair<string, string> item in WinSpreadProcess.DMMo())
                                {
                                    if (item.Value.Equals(value))
                                    {
                                        val = item.Key;
                                        break;
                                    }
                                }
                                winFpSpread.ActiveSheet.Cells[iRow, HTKKFile.ColumnLettersToIndex(tcell.indexColumnSelectedValue) - 1].Text = val;
                            }
                        }
                    }
                    if (tcell.Controltype == "81")
                    {
                        if (!string.IsNullOrEmpty(tcell.indexColumnSelectedValue))
                        {
                            string value = winFpSpread.ActiveSheet.Cells[iRow, iCol].Text;
                            // Type 81 uses DMLoaiDat, and type 82 below uses DMHangDat, with the
                            // same check-then-scan steps.
                            if (WinSpreadProcess.DMLoaiDat().ContainsValue(value))
                            {
                                string val = "";
                                foreach (KeyValuePair<string, string> item in WinSpreadProcess.DMLoaiDat())
                                {
                                    if (item.Value.Equals(value))
                                    {
                                        val = item.Key;
                                        break;
                                    }
                                }
                                winFpSpread.ActiveSheet.Cells[iRow, HTKKFile.ColumnLettersToIndex(tcell.indexColumnSelectedValue) - 1].Text = val;
                            }
                        }
                    }
                    if (tcell.Controltype == "82")

                    {
                        if (!string.IsNullOrEmpty(tcell.indexColumnSelectedValue))
                        {
                            string value = winFpSpread.ActiveSheet.Cells[iRow, iCol].Text;
                            if (WinSpreadProcess.DMHangDat().ContainsValue(value))
                            {
                                string val = "";
                                foreach (KeyValuePair<string, string> item in WinSpreadProcess.DMHangDat())
                                {
                                    if (item.Value.Equals(value))
                                    {
                                        val = item.Key;
                                        break;
                                    }
                                }
                                winFpSpread.ActiveSheet.Cells[iRow, HTKKFile.ColumnLettersToIndex(tcell.indexColumnSelectedValue) - 1].Text = val;
                            }
                        }
                    }
                    if (tcell.Controltype == "87")
                    {
                        if (!string.IsNullOrEmpty(tcell.indexColumnSelectedValue))
                        {
                            string value = winFpSpread.ActiveSheet.Cells[iRow, iCol].Text;
                            // Type 87 reads DMNnkdNtnn; type 89 below reads DMLoaiTienDk, the same
                            // getter the static branch uses for its type 89.
                            if (WinSpreadProcess.DMNnkdNtnn().ContainsValue(value))
                            {
                                string val = "";
                                foreach (KeyValuePair<string, string> item in WinSpreadProcess.DMNnkdNtnn())
                                {
                                    if (item.Value.Equals(value))
                                    {
                                        val = item.Key;
                                        break;
                                    }
                                }
                                winFpSpread.ActiveSheet.Cells[iRow, HTKKFile.ColumnLettersToIndex(tcell.indexColumnSelectedValue) - 1].Text = val;
                            }
                        }
                    }
                    if (tcell.Controltype == "89")
                    {
                        if (!string.IsNullOrEmpty(tcell.indexColumnSelectedValue))
                        {
                            string value = winFpSpread.ActiveSheet.Cells[iRow, iCol].Text;
                            if (WinSpreadProcess.DMLoaiTienDk().ContainsValue(value))
                            {
                                string val = "";
                                foreach (KeyValuePair<string, string> item in WinSpreadProcess.DMLoaiTienDk())
                                {
                                    if (item.Value.Equals(value))
                                    {
                                        val = item.Key;
                                        break;
                                    }
                                }
                                winFpSpread.ActiveSheet.Cells[iRow, HTKKFile.ColumnLettersToIndex(tcell.indexColumnSelectedValue) - 1].Text = val;
                            }
                        }
                    }
                    // The prefix test needs more than three characters, so only names such as
                    // "DC_X" reach GetDMDungChung, which gets the full Controltype string.
                    if (tcell.Controltype != null && tcell.Controltype.Length > 3 && tcell.Controltype.Substring(0, 3) == "DC_")
                    {
                        if (!string.IsNullOrEmpty(tcell.indexColumnSelectedValue))
                        {
                            string value = winFpSpread.ActiveSheet.Cells[iRow, iCol].Text;
                            if (WinSpreadProcess.GetDMDungChung(tcell.Controltype).ContainsValue(value))
                            {
                                string val = "";
                                foreach (KeyValuePair<string, string> item in WinSpreadProcess.GetDMDungChung(tcell.Controltype))
                                {
                                    if (item.Value.Equals(value))
                                    {
                                        val = item.Key;
                                        break;
                                    }
                                }
                                winFpSpread.ActiveSheet.Cells[iRow, HTKKFile.ColumnLettersToIndex(tcell.indexColumnSelectedValue) - 1].Text = val;
                            }
                        }
                    }
                    // Type 56 reaches this block too, after the block above has finished. Here the
                    // list is GetDMQuocGia, and the code column is written only when a match is
                    // found, replacing whatever the earlier block wrote.
                    if (tcell.Controltype == "56")
                    {
                        string value = "";
                        foreach (KeyValuePair<string, string> item in WinSpreadProcess.GetDMQuocGia())
                        {
                            if (item.Value == winFpSpread.ActiveSheet.Cells[iRow, iCol].Text)
                            {
                                value = item.Key;
                                break;
                            }
                        }
                        if (!string.IsNullOrEmpty(tcell.indexColumnSelectedValue) && !string.IsNullOrEmpty(value))
                        {
                            winFpSpread.ActiveSheet.Cells[iRow, HTKKFile.ColumnLettersToIndex(tcell.indexColumnSelectedValue) - 1].Text = value;
                        }
                    }
                    // Type 67 also reaches this block after its earlier one. It searches
                    // GetDMQuocTichFull and writes only on a match.
                    if (tcell.Controltype == "67")
                    {
                        string value = "";
                        foreach (KeyValuePair<string, string> item in WinSpreadProcess.GetDMQuocTichFull())
                        {
                            if (item.Value == winFpSpread.ActiveSheet.Cells[iRow, iCol].Text)
                            {
                                value = item.Key;
                                break;
                            }
                        }
                        if (!string.IsNullOrEmpty(tcell.indexColumnSelectedValue) && !string.IsNullOrEmpty(value))
                        {
                            winFpSpread.ActiveSheet.Cells[iRow, HTKKFile.ColumnLettersToIndex(tcell.indexColumnSelectedValue) - 1].Text = value;
                        }
                    }
                    // Types 57, 65, 66 and 83 use the reverse search with a guarded write: the
                    // code column changes only when both a target column and a matching code
                    // exist.
                    if (tcell.Controltype == "57")
                    {
                        string value = "";
                        foreach (KeyValuePair<string, string> item in WinSpreadProcess.GetDMPPLK())
                        {
                            if (item.Value == winFpSpread.ActiveSheet.Cells[iRow, iCol].Text)
                            {
                                value = item.Key;
                                break;
                            }
                        }
                        if (!string.IsNullOrEmpty(tcell.indexColumnSelectedValue) && !string.IsNullOrEmpty(value))
                        {
                            winFpSpread.ActiveSheet.Cells[iRow, HTKKFile.ColumnLettersToIndex(tcell.indexColumnSelectedValue) - 1].Text = value;
                        }
                    }
                    if (tcell.Controltype == "65")
                    {
                        string value = "";
                        foreach (KeyValuePair<string, string> item in WinSpreadProcess.GetDMPPLKND132())
                        {
                            if (item.Value == winFpSpread.ActiveSheet.Cells[iRow, iCol].Text)
                            {
                                value = item.Key;
                                break;
                            }
                        }
                        if (!string.IsNullOrEmpty(tcell.indexColumnSelectedValue) && !string.IsNullOrEmpty(value))
                        {
                            winFpSpread.ActiveSheet.Cells[iRow, HTKKFile.ColumnLettersToIndex(tcell.indexColumnSelectedValue) - 1].Text = value;
                        }
                    }
                    if (tcell.Controltype == "66")
                    {
                        string value = "";
                        foreach (KeyValuePair<string, string> item in WinSpreadProcess.GetDMTM())
                        {
                            if (item.Value == winFpSpread.ActiveSheet.Cells[iRow, iCol].Text)
                            {
                                value = item.Key;
                                break;
                            }
                        }
                        if (!string.IsNullOrEmpty(tcell.indexColumnSelectedValue) && !string.IsNullOrEmpty(value))
                        {
                            winFpSpread.ActiveSheet.Cells[iRow, HTKKFile.ColumnLettersToIndex(tcell.indexColumnSelectedValue) - 1].Text = value;
                        }
                    }
                    if (tcell.Controltype == "83")
                    {
                        string value = "";
                        foreach (KeyValuePair<string, string> item in WinSpreadProcess.GetDMHangHoaGTGT())
                        {
                            if (item.Value == winFpSpread.ActiveSheet.Cells[iRow, iCol].Text)
                            {
                                value = item.Key;
                                break;
                            }
                        }
                        if (!string.IsNullOrEmpty(tcell.indexColumnSelectedValue) && !string.IsNullOrEmpty(value))
                        {
                            winFpSpread.ActiveSheet.Cells[iRow, HTKKFile.ColumnLettersToIndex(tcell.indexColumnSelectedValue) - 1].Text = value;
                        }
                    }
                    // Types 84 and 85 share GetDMThueSuatGTGT and differ only in the argument,
                    // "71" or "01", the same split as in the static branch.
                    if (tcell.Controltype == "84")
                    {
                        string value = "";
                        foreach (KeyValuePair<string, string> item in WinSpreadProcess.GetDMThueSuatGTGT("71"))
                        {
                            if (item.Value == winFpSpread.ActiveSheet.Cells[iRow, iCol].Text)
                            {
                                value = item.Key;
                                break;
                            }
                        }
                        if (!string.IsNullOrEmpty(tcell.indexColumnSelectedValue) && !string.IsNullOrEmpty(value))
                        {
                            winFpSpread.ActiveSheet.Cells[iRow, HTKKFile.ColumnLettersToIndex(tcell.indexColumnSelectedValue) - 1].Text = value;
                        }
                    }
                    if (tcell.Controltype == "85")
                    {
                        string value = "";
                        foreach (KeyValuePair<string, string> item in WinSpreadProcess.GetDMThueSuatGTGT("01"))
                        {
                            if (item.Value == winFpSpread.ActiveSheet.Cells[iRow, iCol].Text)
                            {
                                value = item.Key;
                                break;
                            }
                        }
                        if (!string.IsNullOrEmpty(tcell.indexColumnSelectedValue) && !string.IsNullOrEmpty(value))
                        {
                            winFpSpread.ActiveSheet.Cells[iRow, HTKKFile.ColumnLettersToIndex(tcell.indexColumnSelectedValue) - 1].Text = value;
                        }
                    }
                    // Type 23 searches DMTaiNguyen and writes the matching key to the code column.
                    if (tcell.Controltype == "23")
                    {
                        string value = "";
                        foreach (KeyValuePair<string, string> item in WinSpreadProcess.DMTaiNguyen())
                        {
                            if (item.Value == winFpSpread.ActiveSheet.Cells[iRow, iCol].Text)
                            {
                                value = item.Key;
                                break;
                            }
                        }
                        if (!string.IsNullOrEmpty(tcell.indexColumnSelectedValue) && !string.IsNullOrEmpty(value))
                        {
                            winFpSpread.ActiveSheet.Cells[iRow, HTKKFile.ColumnLettersToIndex(tcell.indexColumnSelectedValue) - 1].Text = value;
                        }
                    }
                    if (tcell.Controltype == "22")
                    {
                        string value = "";
                        // Type 22 searches DMPhiLephi by Value for the code that both writes below
                        // depend on.
                        foreach (KeyValuePair<string, string> item in WinSpreadProcess.DMPhiLephi())
                        {
                            if (item.Value == winFpSpread.ActiveSheet.Cells[iRow, iCol].Text)
                            {
                                value = item.Key;
                                break;
                            }
                        }
                        if (!string.IsNullOrEmpty(tcell.indexColumnSelectedValue) && !string.IsNullOrEmpty(value))
                        {
                            winFpSpread.ActiveSheet.Cells[iRow, HTKKFile.ColumnLettersToIndex(tcell.indexColumnSelectedValue) - 1].Text = value;
                        }
                        if (!string.IsNullOrEmpty(value) && !string.IsNullOrEmpty(tcell.ChildValue))
                        {
                            // The ChildValue column gets DMPhiLephi_TieuMuc indexed by the code.
                            // There is no ContainsKey check, so a code missing from that list
                            // throws after the code column has been written.
                            string val = WinSpreadProcess.DMPhiLephi_TieuMuc()[value];
                            winFpSpread.ActiveSheet.Cells[iRow, HTKKFile.ColumnLettersToIndex(tcell.ChildValue) - 1].Text = val;
                        }
                    }
                    if (tcell.Controltype == "88")
                    {
                        string value = "";
                        // Type 88 has the same two steps as type 22 but uses DMPhiLephiTt63 and
                        // DMPhiLephiTt63_TieuMuc.
                        foreach (KeyValuePair<string, string> item in WinSpreadProcess.DMPhiLephiTt63())
                        {
                            if (item.Value == winFpSpread.ActiveSheet.Cells[iRow, iCol].Text)
                            {
                                value = item.Key;
                                break;
                            }
                        }
                        if (!string.IsNullOrEmpty(tcell.indexColumnSelectedValue) && !string.IsNullOrEmpty(value))
                        {
                            winFpSpread.ActiveSheet.Cells[iRow, HTKKFile.ColumnLettersToIndex(tcell.indexColumnSelectedValue) - 1].Text = value;
                        }
                        if (!string.IsNullOrEmpty(value) && !string.IsNullOrEmpty(tcell.ChildValue))
                        {
                            string val = WinSpreadProcess.DMPhiLephiTt63_TieuMuc()[value];
                            winFpSpread.ActiveSheet.Cells[iRow, HTKKFile.ColumnLettersToIndex(tcell.ChildValue) - 1].Text = val;
                        }
                    }
                    if (tcell.Controltype == "86")
                    {
                        string val = "";
                        // Type 86 gets its list from DMPHLPNG with an empty argument and takes the
                        // Key of the first pair whose Value equals the shown text.
                        Dictionary<string, string> dicTieuMuc = WinSpreadProcess.DMPHLPNG("");
                        foreach (KeyValuePair<string, string> item in dicTieuMuc)
                        {
                            if (item.Value == winFpSpread.ActiveSheet.Cells[iRow, iCol].Text)
                            {
                                val = item.Key;
                                break;
                            }
                        }
                        // GetItemDMPHLPNGById runs even when val is empty. The item is read only
                        // when val is non-empty: its ma goes to the code column and its matieumuc
                        // to ChildValue.
                        HTKKDanhmuc.item model = WinSpreadProcess.GetItemDMPHLPNGById(val);
                        if (!string.IsNullOrEmpty(tcell.indexColumnSelectedValue) && !string.IsNullOrEmpty(val))
                        {
                            winFpSpread.ActiveSheet.Cells[iRow, HTKKFile.ColumnLettersToIndex(tcell.indexColumnSelectedValue) - 1].Text = model.ma;
                        }
                        if (!string.IsNullOrEmpty(val) && !string.IsNullOrEmpty(tcell.ChildValue))
                        {
                            winFpSpread.ActiveSheet.Cells[iRow, HTKKFile.ColumnLettersToIndex(tcell.ChildValue) - 1].Text = model.matieumuc;
                        }
                    }
                    if (tcell.Controltype == "25")
                    {
                        // Type 25 is a forward lookup: the shown text is a key of DMLoaiTemRuou,
                        // and its value goes to the code column.
                        string val = winFpSpread.ActiveSheet.Cells[iRow, iCol].Text;
                        if (WinSpreadProcess.DMLoaiTemRuou().ContainsKey(val))
                        {
                            if (!string.IsNullOrEmpty(tcell.indexColumnSelectedValue) && !string.IsNullOrEmpty(val))
                            {
                                winFpSpread.ActiveSheet.Cells[iRow, HTKKFile.ColumnLettersToIndex(tcell.indexColumnSelectedValue) - 1].Text = WinSpreadProcess.DMLoaiTemRuou()[val];
                            }
                        }
                        if (!string.IsNullOrEmpty(tcell.ChildValue))
                        {
                            // The ChildValue column gets the shown text itself, whether or not it
                            // was found in DMLoaiTemRuou.
                            winFpSpread.ActiveSheet.Cells[iRow, HTKKFile.ColumnLettersToIndex(tcell.ChildValue) - 1].Text = val;
                        }
                    }
                    if (tcell.Controltype == "28")
                    {
                        if (!string.IsNullOrEmpty(tcell.indexColumnSelectedValue))
                        {
                            string value = winFpSpread.ActiveSheet.Cells[iRow, iCol].Text;
                            // Type 28 follows the check-then-scan pattern with DMGhiChuTemRuou.
                            if (WinSpreadProcess.DMGhiChuTemRuou().ContainsValue(value))
                            {
                                string val = "";
                                foreach (KeyValuePair<string, string> item in WinSpreadProcess.DMGhiChuTemRuou())
                                {
                                    if (item.Value.Equals(value))
                                    {
                                        val = item.Key;
                                        break;
                                    }
                                }
                                winFpSpread.ActiveSheet.Cells[iRow, HTKKFile.ColumnLettersToIndex(tcell.indexColumnSelectedValue) - 1].Text = val;
                            }
                        }
                    }
                    if (tcell.Controltype == "73")
                    {
                        if (!string.IsNullOrEmpty(tcell.indexColumnSelectedValue))
                        {
                            string value = winFpSpread.ActiveSheet.Cells[iRow, iCol].Text;
                            // Type 73 follows the same pattern with DMLoaiTienTe.
                            if (WinSpreadProcess.DMLoaiTienTe().ContainsValue(value))
                            {
                                string val = "";
                                foreach (KeyValuePair<string, string> item in WinSpreadProcess.DMLoaiTienTe())
                                {
                                    if (item.Value.Equals(value))
                                    {
                                        val = item.Key;
                                        break;
                                    }
                                }
                                winFpSpread.ActiveSheet.Cells[iRow, HTKKFile.ColumnLettersToIndex(tcell.indexColumnSelectedValue) - 1].Text = val;
                            }
                        }
                    }
                    if (tcell.Controltype == "80")
                    {
                        if (!string.IsNullOrEmpty(tcell.indexColumnSelectedValue))
                        {
                            string value = winFpSpread.ActiveSheet.Cells[iRow, iCol].Text;
                            if (WinSpreadProcess.DMThueSuat().ContainsValue(value))
                            {
                                string val = "";
                                foreach (KeyValuePair<string, string> item in WinSpreadProcess.DMThueSuat())
                                {
                                    if (item.Value.Equals(value))
                                    {
                                        val = item.Key;
                                        break;
                                    }
                                }
                                winFpSpread.ActiveSheet.Cells[iRow, HTKKFile.ColumnLettersToIndex(tcell.indexColumnSelectedValue) - 1].Text = val;
                            }
                        }
                    }
                    if (tcell.Controltype == "72")
                    {
                        if (!string.IsNullOrEmpty(tcell.indexColumnSelectedValue))
                        {
                            string value = winFpSpread.ActiveSheet.Cells[iRow, iCol].Text;
                            if (WinSpreadProcess.DMMo().ContainsValue(value))
                            {
                                string val = "";
                                foreach (KeyValuePair<string, string> item in WinSpreadProcess.DMMo())
                                {
                                    if (item.Value.Equals(value))
                                    {
                                        val = item.Key;
                                        break;
                                    }
                                }
                                winFpSpread.ActiveSheet.Cells[iRow, HTKKFile.ColumnLettersToIndex(tcell.indexColumnSelectedValue) - 1].Text = val;
                            }
                        }
                    }
                    if (tcell.Controltype == "81")
                    {
                        if (!string.IsNullOrEmpty(tcell.indexColumnSelectedValue))
                        {
                            string value = winFpSpread.ActiveSheet.Cells[iRow, iCol].Text;
                            if (WinSpreadProcess.DMLoaiDat().ContainsValue(value))
                            {
                                string val = "";
                                foreach (KeyValuePair<string, string> item in WinSpreadProcess.DMLoaiDat())
                                {
                                    if (item.Value.Equals(value))
                                    {
                                        val = item.Key;
                                        break;
                                    }
                                }
                                winFpSpread.ActiveSheet.Cells[iRow, HTKKFile.ColumnLettersToIndex(tcell.indexColumnSelectedValue) - 1].Text = val;
                            }
                        }
                    }
                    if (tcell.Controltype == "82")

                    {
                        if (!string.IsNullOrEmpty(tcell.indexColumnSelectedValue))
                        {
                            string value = winFpSpread.ActiveSheet.Cells[iRow, iCol].Text;
                            if (WinSpreadProcess.DMHangDat().ContainsValue(value))
                            {
                                string val = "";
                                foreach (KeyValuePair<string, string> item in WinSpreadProcess.DMHangDat())
                                {
                                    if (item.Value.Equals(value))
                                    {
                                        val = item.Key;
                                        break;
                                    }
                                }
                                winFpSpread.ActiveSheet.Cells[iRow, HTKKFile.ColumnLettersToIndex(tcell.indexColumnSelectedValue) - 1].Text = val;
                            }
                        }
                    }
                    if (tcell.Controltype == "87")
                    {
                        if (!string.IsNullOrEmpty(tcell.indexColumnSelectedValue))
                        {
                            string value = winFpSpread.ActiveSheet.Cells[iRow, iCol].Text;
                            if (WinSpreadProcess.DMNnkdNtnn().ContainsValue(value))
                            {
                                string val = "";
                                foreach (KeyValuePair<string, string> item in WinSpreadProcess.DMNnkdNtnn())
                                {
                                    if (item.Value.Equals(value))
                                    {
                                        val = item.Key;
                                        break;
                                    }
                                }
                                winFpSpread.ActiveSheet.Cells[iRow, HTKKFile.ColumnLettersToIndex(tcell.indexColumnSelectedValue) - 1].Text = val;
                            }
                        }
                    }
                    if (tcell.Controltype == "89")
                    {
                        if (!string.IsNullOrEmpty(tcell.indexColumnSelectedValue))
                        {
                            string value = winFpSpread.ActiveSheet.Cells[iRow, iCol].Text;
                            if (WinSpreadProcess.DMLoaiTienDk().ContainsValue(value))
                            {
                                string val = "";
                                foreach (KeyValuePair<string, string> item in WinSpreadProcess.DMLoaiTienDk())
                                {
                                    if (item.Value.Equals(value))
                                    {
                                        val = item.Key;
                                        break;
                                    }
                                }
                                winFpSpread.ActiveSheet.Cells[iRow, HTKKFile.ColumnLettersToIndex(tcell.indexColumnSelectedValue) - 1].Text = val;
                            }
                        }
                    }
                    if (tcell.Controltype != null && tcell.Controltype.Length > 3 && tcell.Controltype.Substring(0, 3) == "DC_")
                    {
                        if (!string.IsNullOrEmpty(tcell.indexColumnSelectedValue))
                        {
                            string value = winFpSpread.ActiveSheet.Cells[iRow, iCol].Text;
                            if (WinSpreadProcess.GetDMDungChung(tcell.Controltype).ContainsValue(value))
                            {
                                string val = "";
                                foreach (KeyValuePair<string, string> item in WinSpreadProcess.GetDMDungChung(tcell.Controltype))
                                {
                                    if (item.Value.Equals(value))
                                    {
                                        val = item.Key;
                                        break;
                                    }
                                }
                                winFpSpread.ActiveSheet.Cells[iRow, HTKKFile.ColumnLettersToIndex(tcell.indexColumnSelectedValue) - 1].Text = val;
                            }
                        }
                    }
                    // Types 35, 36 and 71 use the same reverse lookup on the GetDanhMuc catalogues
                    // named GetDMThueBVMT, GetDMThan and GetDMXangDau.
                    if (tcell.Controltype == "35")
                    {
                        if (!string.IsNullOrEmpty(tcell.indexColumnSelectedValue))
                        {
                            string ten = winFpSpread.ActiveSheet.Cells[iRow, iCol].Text;
                            if (WinSpreadProcess.GetDanhMuc("GetDMThueBVMT").ContainsValue(ten))
                            {
                                string val = "";
                                foreach (KeyValuePair<string, string> item in WinSpreadProcess.GetDanhMuc("GetDMThueBVMT"))
                                {
                                    if (item.Value.Equals(ten))
                                    {
                                        val = item.Key;
                                        break;
                                    }
                                }
                                winFpSpread.ActiveSheet.Cells[iRow, HTKKFile.ColumnLettersToIndex(tcell.indexColumnSelectedValue) - 1].Text = val;
                            }
                        }
                    }
                    if (tcell.Controltype == "36")
                    {
                        if (!string.IsNullOrEmpty(tcell.indexColumnSelectedValue))
                        {
                            string ten = winFpSpread.ActiveSheet.Cells[iRow, iCol].Text;
                            if (WinSpreadProcess.GetDanhMuc("GetDMThan").ContainsValue(ten))
                            {
                                string val = "";
                                foreach (KeyValuePair<string, string> item in WinSpreadProcess.GetDanhMuc("GetDMThan"))
                                {
                                    if (item.Value.Equals(ten))
                                    {
                                        val = item.Key;
                                        break;
                                    }
                                }
                                winFpSpread.ActiveSheet.Cells[iRow, HTKKFile.ColumnLettersToIndex(tcell.indexColumnSelectedValue) - 1].Text = val;
                            }
                        }
                    }
                    if (tcell.Controltype == "71")
                    {
                        if (!string.IsNullOrEmpty(tcell.indexColumnSelectedValue))
                        {
                            string ten = winFpSpread.ActiveSheet.Cells[iRow, iCol].Text;
                            if (WinSpreadProcess.GetDanhMuc("GetDMXangDau").ContainsValue(ten))
                            {
                                string val = "";
                                foreach (KeyValuePair<string, string> item in WinSpreadProcess.GetDanhMuc("GetDMXangDau"))
                                {
                                    if (item.Value.Equals(ten))
                                    {
                                        val = item.Key;
                                        break;
                                    }
                                }
                                winFpSpread.ActiveSheet.Cells[iRow, HTKKFile.ColumnLettersToIndex(tcell.indexColumnSelectedValue) - 1].Text = val;
                            }
                        }
                    }
                    if (tcell.Controltype == "54")
                    {
                        if (!string.IsNullOrEmpty(tcell.indexColumnSelectedValue))
                        {
                            string ten = winFpSpread.ActiveSheet.Cells[iRow, iCol].Text;
                            // Types 54, 55, 64 and 61 use dictionaries from
                            // HTKKWinDictionaryDiaDanh here and compare the text against Value,
                            // writing Key.
                            if (HTKKWinDictionaryDiaDanh.GioiTinh.ContainsValue(ten))
                            {
                                string val = "";
                                foreach (KeyValuePair<string, string> item in HTKKWinDictionaryDiaDanh.GioiTinh)
                                {
                                    if (item.Value.Equals(ten))
                                    {
                                        val = item.Key;
                                        break;
                                    }
                                }
                                winFpSpread.ActiveSheet.Cells[iRow, HTKKFile.ColumnLettersToIndex(tcell.indexColumnSelectedValue) - 1].Text = val;
                            }
                        }
                    }
                    if (tcell.Controltype == "55")
                    {
                        if (!string.IsNullOrEmpty(tcell.indexColumnSelectedValue))
                        {
                            string ten = winFpSpread.ActiveSheet.Cells[iRow, iCol].Text;
                            if (HTKKWinDictionaryDiaDanh.LoaiGiayToTuyThan.ContainsValue(ten))
                            {
                                string val = "";
                                foreach (KeyValuePair<string, string> item in HTKKWinDictionaryDiaDanh.LoaiGiayToTuyThan)
                                {
                                    if (item.Value.Equals(ten))
                                    {
                                        val = item.Key;
                                        break;
                                    }
                                }
                                winFpSpread.ActiveSheet.Cells[iRow, HTKKFile.ColumnLettersToIndex(tcell.indexColumnSelectedValue) - 1].Text = val;
                            }
                        }
                    }
                    if (tcell.Controltype == "64")
                    {
                        if (!string.IsNullOrEmpty(tcell.indexColumnSelectedValue))
                        {
                            string ten = winFpSpread.ActiveSheet.Cells[iRow, iCol].Text;
                            if (HTKKWinDictionaryDiaDanh.LinhVucHD.ContainsValue(ten))
                            {
                                string val = "";
                                foreach (KeyValuePair<string, string> item in HTKKWinDictionaryDiaDanh.LinhVucHD)
                                {
                                    if (item.Value.Equals(ten))
                                    {
                                        val = item.Key;
                                        break;
                                    }
                                }
                                winFpSpread.ActiveSheet.Cells[iRow, HTKKFile.ColumnLettersToIndex(tcell.indexColumnSelectedValue) - 1].Text = val;
                            }
                        }
                    }
                    if (tcell.Controltype == "61")
                    {
                        if (!string.IsNullOrEmpty(tcell.indexColumnSelectedValue))
                        {
                            string ten = winFpSpread.ActiveSheet.Cells[iRow, iCol].Text;
                            if (HTKKWinDictionaryDiaDanh.NoiCap.ContainsValue(ten))
                            {
                                string val = "";
                                foreach (KeyValuePair<string, string> item in HTKKWinDictionaryDiaDanh.NoiCap)
                                {
                                    if (item.Value.Equals(ten))
                                    {
                                        val = item.Key;
                                        break;
                                    }
                                }
                                winFpSpread.ActiveSheet.Cells[iRow, HTKKFile.ColumnLettersToIndex(tcell.indexColumnSelectedValue) - 1].Text = val;
                            }
                        }
                    }
                    if (tcell.Controltype == "50")
                    {
                        if (!string.IsNullOrEmpty(tcell.indexColumnSelectedValue))
                        {
                            string ten = winFpSpread.ActiveSheet.Cells[iRow, iCol].Text;
                            // Types 50 and 51 keep the dictionary in a local, so the property is
                            // read once and serves both the check and the loop.
                            Dictionary<string, string> dic = HTKKWinDictionaryDiaDanh.KhoanNopNSSHoanThue;
                            if (dic.ContainsValue(ten))
                            {
                                string val = "";
                                foreach (KeyValuePair<string, string> item in dic)
                                {
                                    if (item.Value.Equals(ten))
                                    {
                                        val = item.Key;
                                        break;
                                    }
                                }
                                winFpSpread.ActiveSheet.Cells[iRow, HTKKFile.ColumnLettersToIndex(tcell.indexColumnSelectedValue) - 1].Text = val;
                            }
                        }
                    }
                    if (tcell.Controltype == "51")
                    {
                        if (!string.IsNullOrEmpty(tcell.indexColumnSelectedValue))
                        {
                            string ten = winFpSpread.ActiveSheet.Cells[iRow, iCol].Text;
                            Dictionary<string, string> dic = HTKKWinDictionaryDiaDanh.KyPhatSinhHoanThue;
                            if (dic.ContainsValue(ten))
                            {
                                string val = "";
                                foreach (KeyValuePair<string, string> item in dic)
                                {
                                    if (item.Value.Equals(ten))
                                    {
                                        val = item.Key;
                                        break;
                                    }
                                }
                                winFpSpread.ActiveSheet.Cells[iRow, HTKKFile.ColumnLettersToIndex(tcell.indexColumnSelectedValue) - 1].Text = val;
                            }
                        }
                    }
                    if (tcell.Controltype == "90")
                    {
                        if (!string.IsNullOrEmpty(tcell.indexColumnSelectedValue))
                        {
                            string ten = winFpSpread.ActiveSheet.Cells[iRow, iCol].Text;
                            // Type 90 takes its pairs from GetMaTieuMuc and follows the same
                            // pattern.
                            Dictionary<string, string> dic = WinSpreadProcess.GetMaTieuMuc();
                            if (dic.ContainsValue(ten))
                            {
                                string val = "";
                                foreach (KeyValuePair<string, string> item in dic)
                                {
                                    if (item.Value.Equals(ten))
                                    {
                                        val = item.Key;
                                        break;
                                    }
                                }
                                winFpSpread.ActiveSheet.Cells[iRow, HTKKFile.ColumnLettersToIndex(tcell.indexColumnSelectedValue) - 1].Text = val;
                            }
                        }
                    }
                    if (tcell.Controltype == "75")
                    {
                        if (!string.IsNullOrEmpty(tcell.indexColumnSelectedValue))
                        {
                            string ten = winFpSpread.ActiveSheet.Cells[iRow, iCol].Text;
                            Dictionary<string, string> dic = WinSpreadProcess.GetDMMienPhiMonBai();
                            if (dic.ContainsValue(ten))
                            {
                                string val = "";
                                foreach (KeyValuePair<string, string> item in dic)
                                {
                                    if (item.Value.Equals(ten))
                                    {
                                        val = item.Key;
                                        break;
                                    }
                                }
                                winFpSpread.ActiveSheet.Cells[iRow, HTKKFile.ColumnLettersToIndex(tcell.indexColumnSelectedValue) - 1].Text = val;
                            }
                        }
                    }
                    if (tcell.Controltype == "79")
                    {
                        if (!string.IsNullOrEmpty(tcell.indexColumnSelectedValue))
                        {
                            string ten = winFpSpread.ActiveSheet.Cells[iRow, iCol].Text;
                            Dictionary<string, string> dic = WinSpreadProcess.GetDMMaChiTieuKHBS();
                            if (dic.ContainsValue(ten))
                            {
                                string val = "";
                                foreach (KeyValuePair<string, string> item in dic)
                                {
                                    if (item.Value.Equals(ten))
                                    {
                                        val = item.Key;
                                        break;
                                    }
                                }
                                winFpSpread.ActiveSheet.Cells[iRow, HTKKFile.ColumnLettersToIndex(tcell.indexColumnSelectedValue) - 1].Text = val;
                            }
                        }
                    }
                    if (tcell.Controltype == "74")
                    {
                        if (!string.IsNullOrEmpty(tcell.indexColumnSelectedValue))
                        {
                            string ten = winFpSpread.ActiveSheet.Cells[iRow, iCol].Text;
                            Dictionary<string, string> dic = WinSpreadProcess.GetDMLoaiDiaDiem();
                            if (dic.ContainsValue(ten))
                            {
                                string val = "";
                                foreach (KeyValuePair<string, string> item in dic)
                                {
                                    if (item.Value.Equals(ten))
                                    {
                                        val = item.Key;
                                        break;
                                    }
                                }
                                winFpSpread.ActiveSheet.Cells[iRow, HTKKFile.ColumnLettersToIndex(tcell.indexColumnSelectedValue) - 1].Text = val;
                            }
                        }
                    }
                    if (tcell.Controltype == "37")
                    {
                        if (!string.IsNullOrEmpty(tcell.indexColumnSelectedValue))
                        {
                            string ten = winFpSpread.ActiveSheet.Cells[iRow, iCol].Text;
                            Dictionary<string, string> dic = WinSpreadProcess.GetDanhMuc("GetDMNganhNgheKD");
                            if (dic.ContainsValue(ten))
                            {
                                string val = "";
                                foreach (KeyValuePair<string, string> item in dic)
                                {
                                    if (item.Value.Equals(ten))
                                    {
                                        val = item.Key;
                                        break;
                                    }
                                }
                                winFpSpread.ActiveSheet.Cells[iRow, HTKKFile.ColumnLettersToIndex(tcell.indexColumnSelectedValue) - 1].Text = val;
                            }
                        }
                    }
                    if (tcell.Controltype == "77")
                    {
                        if (!string.IsNullOrEmpty(tcell.indexColumnSelectedValue))
                        {
                            string ten = winFpSpread.ActiveSheet.Cells[iRow, iCol].Text;
                            Dictionary<string, string> dic = WinSpreadProcess.GetDMToKhaiPhuLucKHBS();
                            if (dic.ContainsValue(ten))
                            {
                                string val = "";
                                foreach (KeyValuePair<string, string> item in dic)
                                {
                                    if (item.Value.Equals(ten))
                                    {
                                        val = item.Key;
                                        break;
                                    }
                                }
                                winFpSpread.ActiveSheet.Cells[iRow, HTKKFile.ColumnLettersToIndex(tcell.indexColumnSelectedValue) - 1].Text = val;
                            }
                        }
                    }
                    if (tcell.Controltype == "78")
                    {
                        if (!string.IsNullOrEmpty(tcell.indexColumnSelectedValue))
                        {
                            string ten = winFpSpread.ActiveSheet.Cells[iRow, iCol].Text;
                            // GetDMTieuMucKHBS gets the spread control, as in the static branch,
                            // and its result is stored once in dic.
                            Dictionary<string, string> dic = WinSpreadProcess.GetDMTieuMucKHBS(winFpSpread);
                            if (dic.ContainsValue(ten))
                            {
                                string val = "";
                                foreach (KeyValuePair<string, string> item in dic)
                                {
                                    if (item.Value.Equals(ten))
                                    {
                                        val = item.Key;
                                        break;
                                    }
                                }
                                winFpSpread.ActiveSheet.Cells[iRow, HTKKFile.ColumnLettersToIndex(tcell.indexColumnSelectedValue) - 1].Text = val;
                            }
                        }
                    }
                    if (tcell.Controltype != null && tcell.Controltype.Length > 3 && tcell.Controltype == "DC_")
                    {
                        if (!string.IsNullOrEmpty(tcell.indexColumnSelectedValue))
                        {
                            string ten = winFpSpread.ActiveSheet.Cells[iRow, iCol].Text;
                            Dictionary<string, string> dic = WinSpreadProcess.GetDMDungChung(tcell.Controltype);
                            if (dic.ContainsValue(ten))
                            {
                                string val = "";
                                foreach (KeyValuePair<string, string> item in dic)
                                {
                                    if (item.Value.Equals(ten))
                                    {
                                        val = item.Key;
                                        break;
                                    }
                                }
                                winFpSpread.ActiveSheet.Cells[iRow, HTKKFile.ColumnLettersToIndex(tcell.indexColumnSelectedValue) - 1].Text = val;
                            }
                        }
                    }
                    
                    // Type 43 checks for a repeated entry in the first table of the first sheet,
                    // using Sheets[0] and SheetInfos[0] whichever sheet is active.
                    if (tcell.Controltype == "43")
                    {
                        HTKKCMCToKhaiInfo tkInfo = WinSettings.ToKhaiInfo;
                        FarPoint.Win.Spread.SheetView sheet = winFpSpread.Sheets[0];
                        string maSoTK = sheet.Cells[iRow, iCol].Value.ToString();
                        HTKKCMCSheetInfo sheetInfo = tkInfo.SheetInfos[0];
                        HTKKCMCTableInfo tbInfo = sheetInfo.Tables[0];
                        int dataRowStart = tbInfo.Location.DataLocationTemplateRowStart;
                        // Data rows run from DataLocationTemplateRowStart for RowsValues.Count
                        // rows in one-based numbering: a start of 10 with 3 rows gives 10 to 12,
                        // which are read below as zero-based rows 9 to 11.
                        int dataRowEnd = dataRowStart + tbInfo.RowsValues.Count - 1;
                        string maSoTKGet = string.Empty;
                        for (int i = dataRowStart; i <= dataRowEnd; i++)
                        {
                            maSoTKGet = sheet.Cells[i - 1, iCol].Text;
                            // A match in any other row counts as a repeat; the i - 1 != iRow test
                            // keeps the edited row from matching itself.
                            if (maSoTKGet.Equals(maSoTK) && i - 1 != iRow)
                            {
                                frmMessage frm = new frmMessage("0445", "3", "1", "Thông báo");
                                // ShowDialog blocks until the message form is closed, so the cells
                                // are cleared only after the user has dismissed it.
                                frm.ShowDialog();
                                // The chosen text, its code column and column AA of the same row
                                // are emptied, and the loop stops at the first repeat it finds.
                                sheet.Cells[iRow, iCol].Text = "";
                                sheet.Cells[iRow, HTKKFile.ColumnLettersToIndex(tcell.indexColumnSelectedValue) - 1].Text = "";
                                sheet.Cells[iRow, HTKKFile.ColumnLettersToIndex("AA") - 1].Text = "";


                                break;
                            }
                        }
                    }
                    // Type 58 runs the same repeat check as type 43 on the same table and empties
                    // the same three cells.
                    if (tcell.Controltype == "58")
                    {
                        HTKKCMCToKhaiInfo tkInfo = WinSettings.ToKhaiInfo;
                        FarPoint.Win.Spread.SheetView sheet = winFpSpread.Sheets[0];
                        string maSoTK = sheet.Cells[iRow, iCol].Value.ToString();
                        HTKKCMCSheetInfo sheetInfo = tkInfo.SheetInfos[0];
                        HTKKCMCTableInfo tbInfo = sheetInfo.Tables[0];
                        int dataRowStart = tbInfo.Location.DataLocationTemplateRowStart;
                        int dataRowEnd = dataRowStart + tbInfo.RowsValues.Count - 1;
                        string maSoTKGet = string.Empty;
                        for (int i = dataRowStart; i <= dataRowEnd; i++)
                        {
                            maSoTKGet = sheet.Cells[i - 1, iCol].Text;
                            if (maSoTKGet.Equals(maSoTK) && i - 1 != iRow)
                            {
                                frmMessage frm = new frmMessage("0445", "3", "1", "Thông báo");
                                frm.ShowDialog();
                                sheet.Cells[iRow, iCol].Text = "";
                                sheet.Cells[iRow, HTKKFile.ColumnLettersToIndex(tcell.indexColumnSelectedValue) - 1].Text = "";
                                sheet.Cells[iRow, HTKKFile.ColumnLettersToIndex("AA") - 1].Text = "";


                                break;
                            }
                        }
                    }
                    // Type 59 writes the key of the GetDMMucLePhiMonBaiCT22 catalogue, and type 60
                    // below does the same with GetDMMucLePhiMonBaiCT23.
                    if (tcell.Controltype == "59")
                    {
                        if (!string.IsNullOrEmpty(tcell.indexColumnSelectedValue))
                        {
                            string ten = winFpSpread.ActiveSheet.Cells[iRow, iCol].Text;
                            if (WinSpreadProcess.GetDanhMuc("GetDMMucLePhiMonBaiCT22").ContainsValue(ten))
                            {
                                string val = "";
                                foreach (KeyValuePair<string, string> item in WinSpreadProcess.GetDanhMuc("GetDMMucLePhiMonBaiCT22"))
                                {
                                    if (item.Value.Equals(ten))
                                    {
                                        val = item.Key;
                                        break;
                                    }
                                }
                                winFpSpread.ActiveSheet.Cells[iRow, HTKKFile.ColumnLettersToIndex(tcell.indexColumnSelectedValue) - 1].Text = val;
                            }
                        }
                    }
                    if (tcell.Controltype == "60")
                    {
                        if (!string.IsNullOrEmpty(tcell.indexColumnSelectedValue))
                        {
                            string ten = winFpSpread.ActiveSheet.Cells[iRow, iCol].Text;
                            if (WinSpreadProcess.GetDanhMuc("GetDMMucLePhiMonBaiCT23").ContainsValue(ten))
                            {
                                string val = "";
                                foreach (KeyValuePair<string, string> item in WinSpreadProcess.GetDanhMuc("GetDMMucLePhiMonBaiCT23"))
                                {
                                    if (item.Value.Equals(ten))
                                    {
                                        val = item.Key;
                                        break;
                                    }
                                }
                                winFpSpread.ActiveSheet.Cells[iRow, HTKKFile.ColumnLettersToIndex(tcell.indexColumnSelectedValue) - 1].Text = val;
                            }
                        }
                    }
                    if (tcell.Controltype == "42")
                    {
                        FarPoint.Win.Spread.SheetView sheet = winFpSpread.Sheets[0];
                        string maSoTK = sheet.Cells[iRow, iCol].Value.ToString();
                        // Type 42 checks for repeats only in the tables whose names are listed
                        // here; currently the list holds one name.
                        string[] lstTable = { "01_TTDB_II" };

                        for (int tindex = 0; tindex < lstTable.Length; tindex++)
                        {
                            string tableName = lstTable[tindex];
                            HTKKCMCToKhaiInfo tkInfo = WinSettings.ToKhaiInfo;
                            HTKKCMCSheetInfo sheetInfo = tkInfo.SheetInfos[0];
                            // Find returns the first table with that Controlname. If there is
                            // none, tbInfo is null and reading Location throws to the outer catch.
                            HTKKCMCTableInfo tbInfo = sheetInfo.Tables.Find(table => { return table.Controlname == tableName; });
                            int dataRowStart = tbInfo.Location.DataLocationTemplateRowStart;
                            int dataRowEnd = dataRowStart + tbInfo.RowsValues.Count - 1;
                            string maSoTKGet = string.Empty;
                            for (int i = dataRowStart; i <= dataRowEnd; i++)
                            {
                                maSoTKGet = sheet.Cells[i - 1, iCol].Text;
                                // Besides skipping the edited row, the check fires only when iRow
                                // lies between the table's start and end values, so an edit
                                // outside that range never reports a repeat.
                                if (maSoTKGet.Equals(maSoTK) && i - 1 != iRow && iRow >= dataRowStart && iRow <= dataRowEnd)
                                {
                                    frmMessage frm = new frmMessage("0261", "3", "1", "Thông báo");
                                    frm.ShowDialog();
                                    // Type 42 shows a different message and empties only the
                                    // chosen text and its code column, leaving column AA as it is.
                                    sheet.Cells[iRow, iCol].Text = "";
                                    sheet.Cells[iRow, HTKKFile.ColumnLettersToIndex(tcell.indexColumnSelectedValue) - 1].Text = "";
                                    break;
                                }
                            }
                        }
                    }
                    // For MenuID B2 only, column 21 from row 42 onward has its own rule. The text
                    // in column R of the row decides whether the cell is resolved as a country
                    // through GetDMQuocGia or as a key of dicTinhTP.
                    if (WinSettings.MenuID == "B2" && iCol == 21 && iRow >= 42)
                    {
                        FarPoint.Win.Spread.SheetView sheet = winFpSpread.Sheets[0];
                        string qgcode = sheet.Cells[iRow, HTKKFile.ColumnLettersToIndex("R") - 1].Text;
                        if (qgcode == "1020")
                        {
                            string val = "";
                            foreach (KeyValuePair<string, string> item in WinSpreadProcess.GetDMQuocGia())
                            {
                                if (item.Value == winFpSpread.ActiveSheet.Cells[iRow, iCol].Text)
                                {
                                    val = item.Key;
                                    break;
                                }
                            }
                            // The country code is written only when a target column is named and a
                            // match was found.
                            if (!string.IsNullOrEmpty(tcell.indexColumnSelectedValue) && !string.IsNullOrEmpty(val))
                            {
                                winFpSpread.ActiveSheet.Cells[iRow, HTKKFile.ColumnLettersToIndex(tcell.indexColumnSelectedValue) - 1].Text = val;
                            }
                        }
                        else
                        {
                            //Lấy giá trị từ tỉnh/Tp và gán vào giá trị của Quận/Huyện, sau đó bind dữ liệu cho cac combobox Quận/Huyện
                            maTinhTP = HTKKWinDictionaryDiaDanh.dicTinhTP[winFpSpread.ActiveSheet.Cells[iRow, iCol].Text];

                            // The else path indexes dicTinhTP directly, so an unknown text throws
                            // to the outer catch. It also overwrites the form field maTinhTP,
                            // which a later type 6 call without ParentValue falls back on.
                            if (tcell.indexColumnSelectedValue != null)
                            {
                                winFpSpread.ActiveSheet.Cells[winFpSpread.ActiveSheet.ActiveCell.Row.Index, HTKKFile.ColumnLettersToIndex(tcell.indexColumnSelectedValue) - 1].Text =
                                        maTinhTP;
                            }
                        }
                    }

                    //chinh lại chiều cao của dòng cho nó bằng với chiều cao của chữ sau khi nhập
                    FarPoint.Win.Spread.Row row = winFpSpread.ActiveSheet.Rows[iRow];
                    // GetPreferredHeight gives the height the row's current content needs.
                    float rheight = row.GetPreferredHeight();
                    // The row keeps its height unless it differs from the preferred height by more
                    // than 5 either way. With a preferred height of 24, heights from 19 to 29 are
                    // kept, while 30 or 18 is reset to 24. Only the table branch reaches this
                    // step; static cells and early returns skip it.
                    if (row.Height < rheight - 5 || row.Height > rheight + 5)
                        row.Height = rheight;
                }
            }
            catch (Exception ex) { HTKKFile.Log(System.Reflection.MethodBase.GetCurrentMethod().Name, ex); }
        }
    }
}
