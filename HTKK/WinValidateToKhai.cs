/*
 * Checks cells on the active sheet against a list of validation rules. It stores the failures for
 * each sheet in WinSettings.WinListMessageErorr and recolours every failing cell. ValidateSheet
 * maps each rule's type code through WinSettings.DictTypeValidate to a method name and invokes it
 * through HTKKInvokeMethod. Most rules are run cell by cell after cell references in the rule's
 * Range have been replaced with their current text. T012 rules are collected and sent together in
 * a single call. Error texts are looked up by ID in WinSettings.XmlMessage, and the errors are
 * grouped by cell index.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using TAX.HTKK.Utilities.Entity;
using TAX.HTKK.Utilities.Core;
using FarPoint.Win.Spread;

namespace HTKK
{
    public class WinValidateToKhai
    {
        public static void WinValidateSheet(HTKKSheetInfo sheetInfo, List<ValidateInfo> listValidate, FarPoint.Win.Spread.FpSpread winFpSpread)
        {
            try
            {
                // A null result means ValidateSheet hit an exception, and then nothing is recorded
                // or coloured.
                Dictionary<string, List<DictInfo>> _DictMessage = ValidateSheet(listValidate, winFpSpread);
                if (_DictMessage != null)
                {
                    // An existing entry for this sheet is kept rather than replaced. The cells in
                    // the new result are still coloured.
                    if (!WinSettings.WinListMessageErorr.ContainsKey((int)sheetInfo.SheetIndex))
                    {
                        WinSettings.WinListMessageErorr.Add((int)sheetInfo.SheetIndex, _DictMessage);
                    }
                    foreach (KeyValuePair<string, List<DictInfo>> kvp in _DictMessage)
                    {
                        WinSpreadProcess.WinSetBackColor(winFpSpread.ActiveSheet, kvp.Key);
                    }
                }
            }
            catch (Exception ex) { HTKKFile.Log(System.Reflection.MethodBase.GetCurrentMethod().Name, ex); }
        }

        /// <summary>
        /// Validate Sheet.
        /// </summary>
        /// <returns></returns>
        private static Dictionary<string, List<DictInfo>> ValidateSheet(List<ValidateInfo> listValidate, FarPoint.Win.Spread.FpSpread winFpSpread)
        {
            try
            {
                Dictionary<string, List<DictInfo>> _Dict = new Dictionary<string, List<DictInfo>>();
                if (listValidate != null)
                {
                    List<ReturnMessageInfo> lstEqual = new List<ReturnMessageInfo>();
                    foreach (ValidateInfo info in listValidate)
                    {
                        // Check trong Dictionary có tồn tại hàm check mã loại Valiate không.
                        if (WinSettings.DictTypeValidate.ContainsKey(info.TypeValidate))
                        {
                            // Only rules whose code appears in DictTypeValidate reach this point;
                            // other codes are skipped without any message.
                            string valueText = WinSpreadProcess.WinGetText(winFpSpread.ActiveSheet, info.CellIndex);
                            if (!String.IsNullOrEmpty(valueText))
                            {
                                // T012 rules are not judged one at a time, because they are
                                // compared as a group after the loop. Here MessageError holds the
                                // type code and ValueMessageError holds the resolved message text.
                                if (info.TypeValidate == "T012")
                                {
                                    ReturnMessageInfo model = new ReturnMessageInfo()
                                    {
                                        CellIndex = info.CellIndex,
                                        ValueCellIndex = valueText,
                                        MessageError = info.TypeValidate,
                                        ValueMessageError = WinSettings.XmlMessage.SelectNodes("/Message/Infor[@ID='" + info.MessageError + "']")[0].Attributes["Msg"].Value,
                                    };
                                    lstEqual.Add(model);
                                }
                                else
                                {
                                    // Check Công thức có chứa ô cần so sánh
                                    String[] arrListCellRange = null;
                                    // ListCellRange is a comma list of cell IDs whose text is put
                                    // into Range. The lookarounds match only whole IDs, so with A1
                                    // = "5" the expression "A1+A10>0" becomes "5+A10>0". The
                                    // MatchEvaluator inserts the text literally. Range is
                                    // overwritten on the ValidateInfo object itself, so the
                                    // substituted expression remains on that list item afterwards.
                                    if (!String.IsNullOrEmpty(info.ListCellRange))
                                    {
                                        arrListCellRange = info.ListCellRange.Split(',');
                                        foreach (String _itemCellRangeID in arrListCellRange)
                                        {
                                            //lấy giá trị so sánh
                                            String _valueCompare = WinSpreadProcess.WinGetText(winFpSpread.ActiveSheet, _itemCellRangeID);
                                            // Thay thế toàn bộ ký tự so sánh bằng giá trị.
                                            info.Range = Regex.Replace(info.Range, @"(?<![A-Za-z0-9_])" + Regex.Escape(_itemCellRangeID) + @"(?![A-Za-z0-9_])", m => _valueCompare);
                                        }

                                    }
                                    object[] parasFormula = new object[2] { valueText, info.Range };
                                    // The method name comes from DictTypeValidate, so for example
                                    // T004 invokes ValidateDouble. Its result must print as a
                                    // boolean for Boolean.Parse to succeed.
                                    object ret = HTKKInvokeMethod.InvokeStringMethod("TAX.HTKK.Business", "TAX.HTKK.Business", "ValidateBase", WinSettings.DictTypeValidate[info.TypeValidate], parasFormula);
                                    if (!Boolean.Parse(ret.ToString()))
                                    {
                                        DictInfo model = new DictInfo()
                                        {
                                            Key = info.MessageError,
                                            Value = WinSettings.XmlMessage.SelectNodes("/Message/Infor[@ID='" + info.MessageError + "']")[0].Attributes["Msg"].Value,
                                        };
                                        // Several failing rules on one cell add up in the same
                                        // list under that cell's index.
                                        if (_Dict.ContainsKey(info.CellIndex)) // Key = "L7"
                                        {
                                            // Add value lỗi thông báo vào trong List
                                            _Dict[info.CellIndex].Add(model);
                                        }
                                        else
                                        {
                                            List<DictInfo> lstModel = new List<DictInfo>();
                                            lstModel.Add(model);
                                            // Add key vào trong dictioanary
                                            _Dict.Add(info.CellIndex, lstModel);
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // An empty cell always gets message 0359, whatever the rule's type
                                // code, and no validator is run for it.
                                DictInfo model = new DictInfo()
                                {
                                    Key = "0359",
                                    Value = WinSettings.XmlMessage.SelectNodes("/Message/Infor[@ID='0359']")[0].Attributes["Msg"].Value,
                                };
                                if (_Dict.ContainsKey(info.CellIndex)) // Key = "L7"
                                {
                                    // Add value lỗi thông báo vào trong List
                                    _Dict[info.CellIndex].Add(model);
                                }
                                else
                                {
                                    List<DictInfo> lstModel = new List<DictInfo>();
                                    lstModel.Add(model);
                                    // Add key vào trong dictioanary
                                    _Dict.Add(info.CellIndex, lstModel);
                                }

                            }
                        }
                    }

                    // All collected T012 entries are passed as one list argument, so they can be
                    // compared with each other in a single call.
                    if (lstEqual.Count > 0)
                    {
                        // Chương trình xử lí mã loại 12.
                        object[] parasFormula12 = new object[1] { lstEqual };

                        object obj = HTKKInvokeMethod.InvokeStringMethod("TAX.HTKK.Business", "TAX.HTKK.Business", "ValidateBase", WinSettings.DictTypeValidate["T012"], parasFormula12);
                        if (obj != null)
                        {
                            // Each entry returned becomes an error on its own CellIndex, using the
                            // key and text the callee set. A null result adds no errors.
                            lstEqual = (List<ReturnMessageInfo>)obj;
                            foreach (ReturnMessageInfo info in lstEqual)
                            {
                                DictInfo model = new DictInfo()
                                {
                                    Key = info.MessageError,
                                    Value = info.ValueMessageError,
                                };
                                if (_Dict.ContainsKey(info.CellIndex))
                                {
                                    _Dict[info.CellIndex].Add(model);
                                }
                                else
                                {
                                    List<DictInfo> lstModel = new List<DictInfo>();
                                    lstModel.Add(model);
                                    _Dict.Add(info.CellIndex, lstModel);
                                }
                            }

                        }
                    }

                }

                return _Dict;
            }
            catch (Exception ex)
            {
                // Any failure discards all results gathered so far for this sheet.
                HTKKFile.Log(System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
                return null;
            }
        }
    }
}
