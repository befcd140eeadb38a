/*
 * Validates month/year spreadsheet cells, splits barcode text into chunks, picks report-name
 * messages, and routes spreadsheet cell and button events and XML export steps to handler methods
 * found by name. Each dispatcher builds a method name from a fixed prefix plus a sheet or export
 * index and looks it up with GetMethod. When nothing is found it returns without doing anything.
 * Otherwise it fills an argument array by matching each handler parameter's name to a shared
 * WinSettings object or to a value the caller passed, then invokes the handler on
 * WinSettings.InstanceClass. Exceptions in the dispatchers are logged under the dispatcher's name
 * and swallowed, and only ButtonClick acts again after the handler returns.
 */
using System;
using System.Collections.Generic;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;
using TAX.HTKK.Business;
using TAX.HTKK.Utilities.Entity;
using TAX.HTKK.Utilities.Core;
using System.Windows.Forms;
using TAX.HTKK.Utilities.Control;
using System.Xml;
using System.Reflection;
using Ionic.Zip;
namespace HTKK
{
    public partial class WinDoWorkEvent
    {
        /// <summary>
        /// Checks the cell being left against a month/year form such as "3/24" and returns the
        /// normalized text, here "03/2024". On any rejection it shows message 0451, sets e.Cancel,
        /// re-selects the same cell, marks the sheet's data invalid and records warning level 2 for
        /// the sheet in levelWarning, then returns the cell text unchanged. The success path does
        /// not reset isValidData or levelWarning.
        /// </summary>
        public static string CheckFormatMMyyyy(FpSpread winFpSpread, int activeSheet, LeaveCellEventArgs e, Dictionary<int, int> levelWarning)
        {
            // The raw cell text is kept in ds, so every rejecting return hands back exactly what
            // the user typed.
            string text = winFpSpread.Sheets[activeSheet].Cells[e.Row, e.Column].Text;
            string ds = text;
            try
            {
                string[] array;
                string periodYear = "";
                string periodQuater = "";
                string periodMonth = "";
                // Both tests ask the same thing, so empty or whitespace-only text skips all checks
                // and is returned unchanged.
                if (!text.Trim().Equals("") || text.Trim().Length > 0)
                {
                    // Text with no '/' gives a one-element array, so reading array[1] below throws
                    // and ends in the catch block, which rejects the cell the same way as a bad
                    // month. Any part after a second '/' is ignored.
                    array = text.Split(new char[]
                    {
                        '/'
                    });
                    periodMonth = array[0];
                    // Dots are stripped from the year part, so "2.024" is read as 2024.
                    periodYear = array[1].Replace(".", "");
                    int value;
                    // Months 1 to 12 pass. PadLeft only adds characters, so "3" becomes "03" but
                    // "012" is kept as "012".
                    if (ConvertHelpers.ConvertToInt(periodMonth, 0) >= 1 && ConvertHelpers.ConvertToInt(periodMonth, 0) <= 12)
                    {
                        periodMonth = periodMonth.PadLeft(2, '0');
                    }
                    else
                    {
                        // This rejection block is repeated for a bad month, a year below 1900 and
                        // a year outside 0..9999. The order of its steps keeps the focus on the
                        // cell being left: Cancel stops the leave and SetActiveCell puts the
                        // cursor back on the cell.
                        frmMessage frmMessage = new frmMessage("0451", "3", "1", "Thông báo");
                        frmMessage.ShowDialog();
                        e.Cancel = true;
                        winFpSpread.Sheets[activeSheet].SetActiveCell(e.Row, e.Column);
                        WinSettings.ToKhaiInfo.SheetInfos[activeSheet].isValidData = false;
                        // The TryGetValue branch either overwrites the sheet's existing level or
                        // adds a new entry. Both end with the level set to 2.
                        if (levelWarning.TryGetValue(activeSheet, out value))
                        {
                            levelWarning[activeSheet] = 2;
                        }
                        else
                        {
                            levelWarning.Add(activeSheet, 2);
                        }
                        return ds;
                    }
                    // A year must first fall in 0..9999 before it is expanded or range-checked.
                    if (ConvertHelpers.ConvertToInt(periodYear, 0) >= 0 && ConvertHelpers.ConvertToInt(periodYear, 0) <= 9999)
                    {
                        // Years 0 to 999 are read as short forms and moved into the 2000s: "24"
                        // becomes 2024, "5" becomes 2005 and "999" becomes 2999.
                        if (ConvertHelpers.ConvertToInt(periodYear, 0) >= 0 && ConvertHelpers.ConvertToInt(periodYear, 0) <= 999)
                        {
                            periodYear = ConvertHelpers.ConvertToString(2000 + ConvertHelpers.ConvertToInt(periodYear, 0));
                        }
                        // This test runs after the expansion, so only four-digit years from 1000
                        // to 1899 fail here. Two- and three-digit years never do.
                        if (ConvertHelpers.ConvertToInt(periodYear, 0) < 1900)
                        {
                            frmMessage frmMessage = new frmMessage("0451", "3", "1", "Thông báo");
                            frmMessage.ShowDialog();
                            e.Cancel = true;
                            winFpSpread.Sheets[activeSheet].SetActiveCell(e.Row, e.Column);
                            WinSettings.ToKhaiInfo.SheetInfos[activeSheet].isValidData = false;
                            if (levelWarning.TryGetValue(activeSheet, out value))
                            {
                                levelWarning[activeSheet] = 2;
                            }
                            else
                            {
                                levelWarning.Add(activeSheet, 2);
                            }
                            return ds;
                        }
                    }
                    else
                    {
                        frmMessage frmMessage = new frmMessage("0451", "3", "1", "Thông báo");
                        frmMessage.ShowDialog();
                        e.Cancel = true;
                        winFpSpread.Sheets[activeSheet].SetActiveCell(e.Row, e.Column);
                        WinSettings.ToKhaiInfo.SheetInfos[activeSheet].isValidData = false;
                        if (levelWarning.TryGetValue(activeSheet, out value))
                        {
                            levelWarning[activeSheet] = 2;
                        }
                        else
                        {
                            levelWarning.Add(activeSheet, 2);
                        }
                        return ds;
                    }
                    // Only reached when month and year both pass. The result joins the padded
                    // month and the expanded year, for example "7/2.023" becomes "07/2023".
                    ds = periodMonth + "/" + periodYear;
                }
            }
            catch (Exception rec)
            {
                // The catch block also covers a split with no year part. It uses the indexer
                // instead of TryGetValue, which adds or overwrites the entry in the same way.
                HTKKFile.Log("CheckFormatMMyyyy", rec);
                frmMessage frmMessage = new frmMessage("0451", "3", "1", "Thông báo");
                frmMessage.ShowDialog();
                e.Cancel = true;
                winFpSpread.Sheets[activeSheet].SetActiveCell(e.Row, e.Column);
                WinSettings.ToKhaiInfo.SheetInfos[activeSheet].isValidData = false;
                levelWarning[activeSheet] = 2;
            }
            return ds;
        }

        //Tách chuổi ra thành từng dãy 200 Ký tự
        public static List<string> getListBarcode(string strPrintBarcode, string strHeaderBarcode)
        {
            List<string> barcodeData = new List<string>();
            try
            {
                // Splits the text into soLoop nearly equal pieces, each prefixed with
                // strHeaderBarcode. For length L, soLoop = L/200 + 1 is always greater than L/200,
                // so conLai = L/soLoop is below 200 and no piece, even one of conLai+1 characters,
                // exceeds 200. Example: L = 401 gives soLoop 3, conLai 133, soDu 2.
                int soLoop = (strPrintBarcode.Length / 200) + 1;
                int conLai = (strPrintBarcode.Length / soLoop);
                // soDu is the remainder left after soLoop pieces of conLai characters. It is
                // spread by making the first soDu pieces one character longer.
                int soDu = strPrintBarcode.Length - (soLoop * conLai);
                int i;

                // Continuing the example with L = 401: the first loop takes the pieces at 0–133
                // and 134–267, each of 134 characters.
                for (i = 0; i < soDu; i++)
                    barcodeData.Add(strHeaderBarcode + strPrintBarcode.Substring(i * (conLai + 1), conLai + 1));
                // These pieces start after the soDu longer ones. In the example the single
                // remaining piece starts at 2*134 = 268 and takes 133 characters, ending exactly
                // at 401. With L = 0 one piece containing only the header is produced.
                for (i = soDu; i < soLoop; i++)
                    barcodeData.Add(strHeaderBarcode + strPrintBarcode.Substring((soDu * (conLai + 1)) + ((i - soDu) * conLai), conLai));
            }
            catch (Exception rec)
            {
                // A null strPrintBarcode throws on Length before anything is added, so the caller
                // gets an empty list and the error is only logged.
                HTKKFile.Log("getListBarcode", rec);
            }
            return barcodeData;
        }

        /// <summary>
        /// Returns the message texts for the current menu, usually starting with message 0127,
        /// picked by menu ID and, for some menus, by the TieuMucHachToanVal of the current period.
        /// Menus or values that match no branch leave the result null. The branches are checked in
        /// order, so only the first branch matching a menu ID is ever used.
        /// </summary>
        public static string[] getMucLucNganSach()
        {
            try
            {
                // Both keys come from the shared period settings, so their values at call time
                // decide the result. A null menuID throws on Equals, and that exception is logged
                // and rethrown.
                string menuID = WinSettings.TTPeriodInfo.menuID;
                string tieuMucHachToanVal = WinSettings.TTPeriodInfo.TieuMucHachToanVal;
                string[] strArrayReportName = null;
                // Each GetMessage call below reads a message by its code from this file, which is
                // loaded again on every call.
                XMLMessage message = new XMLMessage("../Project/Message.xml");

                // Menus that share a branch get the same array, for example 15 and 16.
                if (menuID.Equals("15") || menuID.Equals("16"))
                {
                    strArrayReportName = new string[2]
                    {
                        message.GetMessage("0127"),
                        message.GetMessage("0178")
                    };
                }
                else if (menuID.Equals("37"))
                {
                    strArrayReportName = new string[2]
                    {
                        message.GetMessage("0127"),
                        message.GetMessage("0128")
                    };
                }
                else if (menuID.Equals("48") || menuID.Equals("49"))
                {
                    strArrayReportName = new string[2]
                    {
                        message.GetMessage("0127"),
                        message.GetMessage("0190")
                    };
                }
                else if (menuID.Equals("50") || menuID.Equals("51"))
                {
                    strArrayReportName = new string[6]
                    {
                        message.GetMessage("0127"),
                        message.GetMessage("0179"),
                        message.GetMessage("0180"),
                        message.GetMessage("0181"),
                        message.GetMessage("0182"),
                        message.GetMessage("0287")
                    };
                }
                else if (menuID.Equals("36") || menuID.Equals("35"))
                {
                    strArrayReportName = new string[2]
                    {
                        message.GetMessage("0127"),
                        message.GetMessage("0134")
                    };
                }
                else if (menuID.Equals("31"))
                {
                    strArrayReportName = new string[3]
                    {
                        message.GetMessage("0127"),
                        message.GetMessage("0366"),
                        message.GetMessage("0367")
                    };
                }
                else if (menuID.Equals("70"))
                {
                    strArrayReportName = new string[3]
                    {
                        message.GetMessage("0127"),
                        message.GetMessage("0191"),
                        message.GetMessage("0192")
                    };
                }
                else if (menuID.Equals("81"))
                {
                    strArrayReportName = new string[2]
                    {
                        message.GetMessage("0127"),
                        message.GetMessage("0258")
                    };
                }
                else if (menuID.Equals("82"))
                {
                    strArrayReportName = new string[2]
                    {
                        message.GetMessage("0127"),
                        message.GetMessage("0289")
                    };
                }
                else if (menuID.Equals("04"))
                {
                    strArrayReportName = new string[2]
                    {
                        message.GetMessage("0127"),
                        message.GetMessage("0193")
                    };
                }
                else if ((menuID.Equals("05") || menuID.Equals("79")) && !tieuMucHachToanVal.Equals("0"))
                {
                    if (!WinSettings.TTPeriodInfo.TieuMucHachToanVal.Equals("0000") && menuID.Equals("79"))
                    {
                        strArrayReportName = new string[2]
                        {
                            message.GetMessage("0127"),
                            message.GetMessage("0194")
                        };
                    }
                    else if (!menuID.Equals("79"))
                    {
                        strArrayReportName = new string[2]
                        {
                            message.GetMessage("0127"),
                            message.GetMessage("0194")
                        };
                    }
                }
                else if (menuID.Equals("11"))
                {
                    // Menus 11, 12 and 03 pick the second message from the codes 1052, 1056 and
                    // 1057. Any other value leaves the result null.
                    if (tieuMucHachToanVal.Equals("1052"))
                    {
                        strArrayReportName = new string[2]
                        {
                            message.GetMessage("0127"),
                            message.GetMessage("0195")
                        };
                    }
                    else if (tieuMucHachToanVal.Equals("1056"))
                    {
                        strArrayReportName = new string[2]
                        {
                            message.GetMessage("0127"),
                            message.GetMessage("0196")
                        };
                    }
                    else if (tieuMucHachToanVal.Equals("1057"))
                    {
                        strArrayReportName = new string[2]
                        {
                            message.GetMessage("0127"),
                            message.GetMessage("0197")
                        };
                    }
                }
                else if (menuID.Equals("12"))
                {
                    if (tieuMucHachToanVal.Equals("1052"))
                    {
                        strArrayReportName = new string[2]
                        {
                            message.GetMessage("0127"),
                            message.GetMessage("0198")
                        };
                    }
                    else if (tieuMucHachToanVal.Equals("1056"))
                    {
                        strArrayReportName = new string[2]
                        {
                            message.GetMessage("0127"),
                            message.GetMessage("0199")
                        };
                    }
                    else if (tieuMucHachToanVal.Equals("1057"))
                    {
                        strArrayReportName = new string[2]
                        {
                            message.GetMessage("0127"),
                            message.GetMessage("0200")
                        };
                    }
                }
                else if (menuID.Equals("03"))
                {
                    if (tieuMucHachToanVal.Equals("1052"))
                    {
                        strArrayReportName = new string[2]
                        {
                            message.GetMessage("0127"),
                            message.GetMessage("0249")
                        };
                    }
                    else if (tieuMucHachToanVal.Equals("1056"))
                    {
                        strArrayReportName = new string[2]
                        {
                            message.GetMessage("0127"),
                            message.GetMessage("0250")
                        };
                    }
                    else if (tieuMucHachToanVal.Equals("1057"))
                    {
                        strArrayReportName = new string[2]
                        {
                            message.GetMessage("0127"),
                            message.GetMessage("0251")
                        };
                    }
                }
                else if (menuID.Equals("01"))
                {
                    // Menu 01 is the only menu whose sub-choice has a fallback: "1704", "05" or
                    // "08" give 0202, "1705", "01" or "09" give 0203, and any other value gives
                    // 0201. This branch therefore never returns null.
                    if (tieuMucHachToanVal.Equals("1704") || tieuMucHachToanVal.Equals("05") || tieuMucHachToanVal.Equals("08"))
                    {
                        strArrayReportName = new string[2]
                        {
                            message.GetMessage("0127"),
                            message.GetMessage("0202")
                        };
                    }
                    else if (tieuMucHachToanVal.Equals("1705") || tieuMucHachToanVal.Equals("01") || tieuMucHachToanVal.Equals("09"))
                    {
                        strArrayReportName = new string[2]
                        {
                            message.GetMessage("0127"),
                            message.GetMessage("0203")
                        };
                    }
                    else
                    {
                        strArrayReportName = new string[2]
                        {
                            message.GetMessage("0127"),
                            message.GetMessage("0201")
                        };
                    }
                }
                else if (menuID.Equals("73"))
                {
                    strArrayReportName = new string[2]
                    {
                        message.GetMessage("0127"),
                        message.GetMessage("0348")
                    };
                }
                else if (menuID.Equals("56"))
                {
                    strArrayReportName = new string[2]
                    {
                        message.GetMessage("0127"),
                        message.GetMessage("0355")
                    };
                }
                else if (menuID.Equals("59"))
                {
                    // Unlike most branches, this array does not start with message 0127.
                    strArrayReportName = new string[5]
                    {                        
                        message.GetMessage("0231"),
                        message.GetMessage("0232"),
                        message.GetMessage("0233"),
                        message.GetMessage("0234"),
                        message.GetMessage("0232")
                    };
                }
                else if (menuID.Equals("98"))
                {
                    // Menus 98, 08, 92/40, 93, 44 and 89/42 pick the second message from the
                    // values "1", "2" and "3". Any other value leaves the result null.
                    if (tieuMucHachToanVal.Equals("1"))
                    {
                        strArrayReportName = new string[2]
                        {
                            message.GetMessage("0127"),
                            message.GetMessage("0300")    
                        };                        
                    }
                    else if (tieuMucHachToanVal.Equals("2"))
                    {
                        strArrayReportName = new string[2]
                        {
                            message.GetMessage("0127"),
                            message.GetMessage("0302")    
                        };
                    }
                    else if (tieuMucHachToanVal.Equals("3"))
                    {
                        strArrayReportName = new string[2]
                        {
                            message.GetMessage("0127"),
                            message.GetMessage("0301")    
                        };
                    }
                }                
                
                else if (menuID.Equals("08"))
                {
                    if (tieuMucHachToanVal.Equals("1"))
                    {
                        strArrayReportName = new string[2]
                        {
                            message.GetMessage("0127"),
                            message.GetMessage("0420")    
                        };                        
                    }
                    else if (tieuMucHachToanVal.Equals("2"))
                    {
                        strArrayReportName = new string[2]
                        {
                            message.GetMessage("0127"),
                            message.GetMessage("0422")    
                        };
                    }
                    else if (tieuMucHachToanVal.Equals("3"))
                    {
                        strArrayReportName = new string[2]
                        {
                            message.GetMessage("0127"),
                            message.GetMessage("0421")    
                        };
                    }
                }

                else if (menuID.Equals("92") || menuID.Equals("40"))
                {
                    if (tieuMucHachToanVal.Equals("1"))
                    {
                        strArrayReportName = new string[2]
                        {
                            message.GetMessage("0127"),
                            message.GetMessage("0303")    
                        };                        
                    }
                    else if (tieuMucHachToanVal.Equals("2"))
                    {
                        strArrayReportName = new string[2]
                        {
                            message.GetMessage("0127"),
                            message.GetMessage("0305")    
                        };
                    }
                    else if (tieuMucHachToanVal.Equals("3"))
                    {
                        strArrayReportName = new string[2]
                        {
                            message.GetMessage("0127"),
                            message.GetMessage("0304")    
                        };
                    }
                }

                else if (menuID.Equals("93"))
                {
                    if (tieuMucHachToanVal.Equals("1"))
                    {
                        strArrayReportName = new string[2]
                        {
                            message.GetMessage("0127"),
                            message.GetMessage("0326")    
                        };                        
                    }
                    else if (tieuMucHachToanVal.Equals("2"))
                    {
                        strArrayReportName = new string[2]
                        {
                            message.GetMessage("0127"),
                            message.GetMessage("0328")    
                        };
                    }
                    else if (tieuMucHachToanVal.Equals("3"))
                    {
                        strArrayReportName = new string[2]
                        {
                            message.GetMessage("0127"),
                            message.GetMessage("0327")    
                        };
                    }
                }

                else if (menuID.Equals("44"))
                {
                    if (tieuMucHachToanVal.Equals("1"))
                    {
                        strArrayReportName = new string[2]
                        {
                            message.GetMessage("0127"),
                            message.GetMessage("0417")    
                        };                        
                    }
                    else if (tieuMucHachToanVal.Equals("2"))
                    {
                        strArrayReportName = new string[2]
                        {
                            message.GetMessage("0127"),
                            message.GetMessage("0419")    
                        };
                    }
                    else if (tieuMucHachToanVal.Equals("3"))
                    {
                        strArrayReportName = new string[2]
                        {
                            message.GetMessage("0127"),
                            message.GetMessage("0418")    
                        };
                    }
                }

                else if (menuID.Equals("89") || menuID.Equals("42"))
                {
                    if (tieuMucHachToanVal.Equals("1"))
                    {
                        strArrayReportName = new string[2]
                        {
                            message.GetMessage("0127"),
                            message.GetMessage("0329")    
                        };                        
                    }
                    else if (tieuMucHachToanVal.Equals("2"))
                    {
                        strArrayReportName = new string[2]
                        {
                            message.GetMessage("0127"),
                            message.GetMessage("0331")    
                        };
                    }
                    else if (tieuMucHachToanVal.Equals("3"))
                    {
                        strArrayReportName = new string[2]
                        {
                            message.GetMessage("0127"),
                            message.GetMessage("0330")    
                        };
                    }
                }

                else if (menuID.Equals("32"))
                {
                    strArrayReportName = new string[2]
                    {
                        message.GetMessage("0127"),
                        message.GetMessage("0359")
                    };
                }
                 else if (menuID.Equals("34"))
                {
                    // Menu 34 gives the longest list, seven messages.
                    strArrayReportName = new string[7]
                    {
                        message.GetMessage("0127"),
                        message.GetMessage("0360"),
                        message.GetMessage("0496"),
                        message.GetMessage("0361"),
                        message.GetMessage("0362"),
                        message.GetMessage("0363"),
                        message.GetMessage("0495")
                    };
                }
                
                 else if (menuID.Equals("96"))
                {
                    strArrayReportName = new string[2]
                    {
                        message.GetMessage("0127"),
                        message.GetMessage("0308")
                    };
                }
                
                
                else if (menuID.Equals("25"))
                {
                    strArrayReportName = new string[3]
                    {
                        message.GetMessage("0127"),
                        message.GetMessage("0322"),
                        message.GetMessage("0323")
                    };
                }
                else if (menuID.Equals("26"))
                {
                    strArrayReportName = new string[3]
                    {
                        message.GetMessage("0127"),
                        message.GetMessage("0320"),
                        message.GetMessage("0321")
                    };
                }
                else if (menuID.Equals("80"))
                {
                    strArrayReportName = new string[3]
                    {
                        message.GetMessage("0127"),
                        message.GetMessage("0333"),
                        message.GetMessage("0334")
                    };
                }
                else if (menuID.Equals("29"))
                {
                    strArrayReportName = new string[2]
                    {
                        message.GetMessage("0127"),
                        message.GetMessage("0374")
                    };
                }
                else if (menuID.Equals("21"))
                {
                    strArrayReportName = new string[2]
                    {
                        message.GetMessage("0127"),
                        message.GetMessage("0444")
                    };
                }
                else if (menuID.Equals("47"))
                {
                    // Menu 47 returns a single message and no 0127 entry.
                    strArrayReportName = new string[1]
                    {
                        message.GetMessage("0448")
                    };
                }
                else if (menuID.Equals("94"))
                {
                    strArrayReportName = new string[2]
                    {
                        message.GetMessage("0127"),
                        message.GetMessage("0193")
                    };
                }
                else if (menuID.Equals("96"))
                {
                    strArrayReportName = new string[2]
                    {
                        message.GetMessage("0127"),
                        message.GetMessage("0454")
                    };    
                }
                else if (menuID.Equals("97"))
                {
                    strArrayReportName = new string[2]
                    {
                        message.GetMessage("0127"),
                        message.GetMessage("0455")
                    };
                }
                // May be null. Callers get a null result, not an exception, when no branch
                // matches.
                return strArrayReportName;
            }
            catch (Exception ex)
            {
                // Unlike the dispatchers below, this method logs the error and then throws it
                // again to the caller.
                HTKKFile.Log("getMucLucNganSach", ex);
                throw ex;
            }

        }

        /// <summary>
        /// Runs the export handler named "ExportXML_" plus index, if one exists, so each export
        /// index can write its own part of xmlNode. Parameters are bound by name: ToKhaiInfo,
        /// TTinChung, PeriodInfo, xmlNode and header get the matching shared objects, and any other
        /// name is passed as null.
        /// </summary>
        static public void ExportXML(XmlNode xmlNode, int index)
        {
            try
            {
                // A missing handler is not an error, so indexes without their own export step are
                // simply skipped.
                MethodInfo method = GetMethod("ExportXML_"+index);
                if (method == null) return;

                // The array has one slot per handler parameter, in the handler's order. Slots
                // whose names match no case stay null.
                object[] param = new object[method.GetParameters().Length];
                for (int i = 0; i < method.GetParameters().Length; i++)
                {

                    // Matching is by parameter name only. A handler that declares a known name
                    // with a different type makes Invoke throw, and that exception is logged
                    // below.
                    switch (method.GetParameters()[i].Name)
                    {
                        case "ToKhaiInfo":
                            param[i] = WinSettings.ToKhaiInfo;
                            break;
                        case "TTinChung":
                            param[i] = WinSettings.TTinChung;
                            break;
                        case "PeriodInfo":
                            param[i] = WinSettings.TTPeriodInfo;
                            break;
                        case "xmlNode":
                            param[i] = xmlNode;
                            break;
                        case "header":
                            param[i] = WinSettings.HTKKHeaderInfo;
                            break;
                    }
                }
                // Exceptions thrown inside the handler reach the catch block wrapped in a
                // TargetInvocationException.
                method.Invoke(WinSettings.InstanceClass, param);
            }
            catch (Exception ex)
            {
                // The error is only logged, so an export that fails part-way leaves xmlNode with
                // whatever the handler wrote before failing.
                HTKKFile.Log("ExportXML", ex);
            }
        }


        /// <summary>
        /// Works like ExportXML for handlers named "ExportHeaderXML_" plus index, but binds only
        /// ToKhaiInfo, TTinChung, PeriodInfo and xmlNode. A parameter named header gets null here.
        /// </summary>
        static public void ExportHeaderXML(XmlNode xmlNode, int index)
        {
            try
            {   
                // Without a matching handler the header section for this index gets nothing
                // written.
                MethodInfo method = GetMethod("ExportHeaderXML_" + index);
                if (method == null) return;

                object[] param = new object[method.GetParameters().Length];

                for (int i = 0; i < method.GetParameters().Length; i++)
                {
                    switch (method.GetParameters()[i].Name)
                    {
                        case "ToKhaiInfo":
                            param[i] = WinSettings.ToKhaiInfo;
                            break;
                        case "TTinChung":
                            param[i] = WinSettings.TTinChung;
                            break;
                        case "PeriodInfo":
                            param[i] = WinSettings.TTPeriodInfo;
                            break;
                        case "xmlNode":
                            param[i] = xmlNode;
                            break;
                    }
                }
                method.Invoke(WinSettings.InstanceClass, param);
            }
            catch (Exception ex)
            {
                HTKKFile.Log("ExportHeaderXML", ex);
            }
        }


        /// <summary>
        /// Works like ExportXML for handlers named "ExportTableF7XML_" plus index. It also passes
        /// the spreadsheet control, so the handler can read the grid, but it does not bind header.
        /// </summary>
        static public void ExportTableF7XML(FpSpread winFpSpread, XmlNode xmlNode, int index)
        {
            try
            {
                // The index here selects the handler. The spreadsheet passed in is the same for
                // every index.
                MethodInfo method = GetMethod("ExportTableF7XML_"+index);
                if (method == null) return;

                object[] param = new object[method.GetParameters().Length];
                for (int i = 0; i < method.GetParameters().Length; i++)
                {
                    switch (method.GetParameters()[i].Name)
                    {
                        case "winFpSpread":
                            param[i] = winFpSpread;
                            break;
                        case "ToKhaiInfo":
                            param[i] = WinSettings.ToKhaiInfo;
                            break;
                        case "TTinChung":
                            param[i] = WinSettings.TTinChung;
                            break;
                        case "PeriodInfo":
                            param[i] = WinSettings.TTPeriodInfo;
                            break;
                        case "xmlNode":
                            param[i] = xmlNode;
                            break;
                    }
                }
                method.Invoke(WinSettings.InstanceClass, param);

            }
            catch (Exception ex)
            {
                HTKKFile.Log("ExportTableF7XML", ex);
            }
        }

		/// <summary>
		/// Dispatches a button click to "ButtonClick_" plus the active sheet index, so the sheet
		/// comes from the control, not from the caller. For menus 95, 01 and I5 it then reads the
		/// handler's last argument back and changes other sheets based on it.
		/// </summary>
		static public void ButtonClick(FpSpread winFpSpread, int idxRow, int idxCol)
		{
			try
			{
				// The handler name depends on ActiveSheetIndex read at call time, so the active
				// sheet must already be the clicked one.
				int activeSheet = winFpSpread.ActiveSheetIndex;
				MethodInfo method = GetMethod("ButtonClick_" + activeSheet);
				// Only this early-return path calls ResumeLayout. When a handler exists, nothing
				// here resumes layout.
				if (method == null) {
					winFpSpread.ResumeLayout();
					return;
				}
                // The parameter list is read once and reused for the post-call step, which relies
                // on the last slot.
                var parameters = method.GetParameters();
                object[] param = new object[parameters.Length];
                for (int i = 0; i < parameters.Length; i++)
				{
                    switch (parameters[i].Name)
					{
						case "winFpSpread":
							param[i] = winFpSpread;
							break;
						case "ToKhaiInfo":
							param[i] = WinSettings.ToKhaiInfo;
							break;
						case "TTinChung":
							param[i] = WinSettings.TTinChung;
							break;
						case "PeriodInfo":
							param[i] = WinSettings.TTPeriodInfo;
							break;
						case "DicSheet":
							param[i] = WinSettings.DicSheet;
							break;
						case "HeaderInfo":
							param[i] = WinSettings.HTKKHeaderInfo;
							break;
						case "idxRow":
							param[i] = idxRow;
							break;
						case "idxCol":
							param[i] = idxCol;
							break;
						// Obj starts as null. If the handler declares it as ref or out, Invoke
						// writes the handler's value back into this array slot, and the
						// menu-specific code below reads it from there.
						case "Obj":
							param[i] = null;
							break;
					}
                }
                // Reflection copies ref and out results into param after the call, which is the
                // only way the handler's output reaches the code below.
                method.Invoke(WinSettings.InstanceClass, param);

                //Gọi hàm để add row cho sheet 1 - NPT khi có thay đổi được nhận
                if (WinSettings.MenuID == "95")
                {
                    // For menu 95 the last argument must hold a List<HTKKCMCRowValue>. Any other
                    // type fails the cast and is logged. Null or empty lists change nothing.
                    List<HTKKCMCRowValue> hTKKCMCRowValues = (List<HTKKCMCRowValue>)param[parameters.Length - 1];
                    if (hTKKCMCRowValues != null && hTKKCMCRowValues.Count > 0)
                    {
                        // Rows are inserted into sheet 0 first. Then each table template of sheet
                        // 0 is reindexed on the active sheet, so the table indexes include the
                        // rows just added.
                        WinSpreadProcess.InserRowTKDkNPT(winFpSpread.Sheets[0], WinSettings.ToKhaiInfo.SheetInfos[0], hTKKCMCRowValues);
                        //reindexing all tables.
                        for (int i = 0; i < WinSettings.ToKhaiInfo.SheetInfos[0].Tables.Count; i++)
                            WinSpreadProcess.fpSpReindexingTableTemplate(winFpSpread.ActiveSheet, WinSettings.ToKhaiInfo.SheetInfos[0].Tables[i]);
                    }
                }
                else if (WinSettings.MenuID == "01" || WinSettings.MenuID == "I5")
                {
                    // For menus 01 and I5 the last argument is read as a flag. When it is true,
                    // sheets 1 and 3 are cleared, but only those currently visible. The control
                    // must have at least four sheets.
                    bool board = ConvertHelpers.ConvertToBool(param[parameters.Length - 1]);
                    if (board == true)
                    {
                        if (winFpSpread.Sheets[1].Visible == true)
                            WinSpreadProcess.ClearData(winFpSpread, 1, false);
                        if (winFpSpread.Sheets[3].Visible == true)
                            WinSpreadProcess.ClearData(winFpSpread, 3, false);
                    }
                }
            }
            catch (Exception ex)
            {
                // A failed cast, a failed handler or a failed clear is only logged, and nothing
                // already done is undone.
                HTKKFile.Log("ButtonClick", ex);
            }
        }


        /// <summary>
        /// Dispatches a committed cell change to "CellChange_" plus sheetIndex. It binds
        /// winFpSpread, the shared settings objects and the changed cell as iRow and iCol. Row and
        /// column are passed as long, so handlers must declare those parameters as long for Invoke
        /// to accept them.
        /// </summary>
        static public void CellChange(FpSpread winFpSpread, int sheetIndex, long iRow, long iCol)
        {
            try
            {
                // The sheet index comes from the caller, unlike ButtonClick, which reads the
                // active sheet itself.
                MethodInfo method = GetMethod("CellChange_" + sheetIndex);
                if (method == null) return;

                object[] param = new object[method.GetParameters().Length];
                for (int i = 0; i < method.GetParameters().Length; i++)
                {
                    switch (method.GetParameters()[i].Name)
                    {
                        case "winFpSpread":
                            param[i] = winFpSpread;
                            break;
                        case "ToKhaiInfo":
                            param[i] = WinSettings.ToKhaiInfo;
                            break;
                        case "TTinChung":
                            param[i] = WinSettings.TTinChung;
                            break;
                        case "PeriodInfo":
                            param[i] = WinSettings.TTPeriodInfo;
                            break;
                        // These long values are boxed into the array as they are. An int parameter
                        // named iRow would make Invoke throw, and that error is logged.
                        case "iRow":
                            param[i] = iRow;
                            break;
                        case "iCol":
                            param[i] = iCol;
                            break;
                    }
                }
                method.Invoke(WinSettings.InstanceClass, param);

            }
            catch (Exception ex)
            {
                HTKKFile.Log("CellChange", ex);
            }
        }


        /// <summary>
        /// Lets a pending cell change be processed before the tab switches, but only for menu 33.
        /// For every other menu it does nothing.
        /// </summary>
        static public void CellChangeBeforClickTab(FpSpread winFpSpread, int sheetIndex, long iRow, long iCol)
        {
            try
            {
                // For menu 33 the call goes through the same CellChange_ handler, so that handler
                // runs for both normal changes and tab clicks.
                if (WinSettings.MenuID != "33") return;
                CellChange(winFpSpread, sheetIndex, iRow, iCol);
            }
            catch (Exception ex)
            {
                HTKKFile.Log("CellChangeBeforClickTab", ex);
            }
        }


        /// <summary>
        /// Dispatches a change made while the cell is still being edited to "CellEditchange_" plus
        /// sheetIndex, using the same parameter binding as CellChange.
        /// </summary>
        static public void CellEditchange(FpSpread winFpSpread, int sheetIndex, long iRow, long iCol)
        {
            try
            {
                // Sheets with no CellEditchange_ handler ignore changes made during editing.
                MethodInfo method = GetMethod("CellEditchange_" + sheetIndex);
                if (method == null) return;

                object[] param = new object[method.GetParameters().Length];
                for (int i = 0; i < method.GetParameters().Length; i++)
                {
                    switch (method.GetParameters()[i].Name)
                    {
                        case "winFpSpread":
                            param[i] = winFpSpread;
                            break;
                        case "ToKhaiInfo":
                            param[i] = WinSettings.ToKhaiInfo;
                            break;
                        case "TTinChung":
                            param[i] = WinSettings.TTinChung;
                            break;
                        case "PeriodInfo":
                            param[i] = WinSettings.TTPeriodInfo;
                            break;
                        case "iRow":
                            param[i] = iRow;
                            break;
                        case "iCol":
                            param[i] = iCol;
                            break;
                    }
                }
                method.Invoke(WinSettings.InstanceClass, param);


            }
            catch (Exception ex)
            {

                HTKKFile.Log("CellEditchange", ex);
            }
        }


        /// <summary>
        /// Dispatches a cell click to "CellClick_" plus sheetIndex, with the same binding as
        /// CellChange: spreadsheet, shared settings, iRow and iCol.
        /// </summary>
        static public void CellClick(FpSpread winFpSpread, int sheetIndex, long iRow, long iCol)
        {
            try
            {
                // A missing handler means clicks on that sheet need no special handling.
                MethodInfo method = GetMethod("CellClick_" + sheetIndex);
                if (method == null) return;

                object[] param = new object[method.GetParameters().Length];
                for (int i = 0; i < method.GetParameters().Length; i++)
                {
                    switch (method.GetParameters()[i].Name)
                    {
                        case "winFpSpread":
                            param[i] = winFpSpread;
                            break;
                        case "ToKhaiInfo":
                            param[i] = WinSettings.ToKhaiInfo;
                            break;
                        case "TTinChung":
                            param[i] = WinSettings.TTinChung;
                            break;
                        case "PeriodInfo":
                            param[i] = WinSettings.TTPeriodInfo;
                            break;
                        case "iRow":
                            param[i] = iRow;
                            break;
                        case "iCol":
                            param[i] = iCol;
                            break;
                    }
                }
                method.Invoke(WinSettings.InstanceClass, param);
            }
            catch (Exception ex)
            {

                HTKKFile.Log("CellClick", ex);
            }
        }


        /// <summary>
        /// Dispatches leaving a cell to "LeaveCell_" plus sheetIndex. It passes both the cell being
        /// left (iRow, iCol) and the cell being entered (iNewRow, iNewCol), so a handler can react
        /// to the direction of the move.
        /// </summary>
        static public void LeaveCell(FpSpread winFpSpread, int sheetIndex, long iRow, long iCol, long iNewRow, long iNewCol)
        {
            try
            {
                // Unlike CheckFormatMMyyyy, this path gets no event arguments, so a handler called
                // here cannot cancel the move through e.Cancel.
                MethodInfo method = GetMethod("LeaveCell_" + sheetIndex);
                if (method == null) return;

                object[] param = new object[method.GetParameters().Length];
                for (int i = 0; i < method.GetParameters().Length; i++)
                {
                    switch (method.GetParameters()[i].Name)
                    {
                        case "winFpSpread":
                            param[i] = winFpSpread;
                            break;
                        case "ToKhaiInfo":
                            param[i] = WinSettings.ToKhaiInfo;
                            break;
                        case "TTinChung":
                            param[i] = WinSettings.TTinChung;
                            break;
                        case "PeriodInfo":
                            param[i] = WinSettings.TTPeriodInfo;
                            break;
                        case "iRow":
                            param[i] = iRow;
                            break;
                        case "iCol":
                            param[i] = iCol;
                            break;
                        // The target cell is bound only by these names. Handlers that don't
                        // declare them simply never receive it.
                        case "iNewRow":
                            param[i] = iNewRow;
                            break;
                        case "iNewCol":
                            param[i] = iNewCol;
                            break;
                    }
                }
                method.Invoke(WinSettings.InstanceClass, param);

            }
            catch (Exception ex)
            {
                HTKKFile.Log("LeaveCell", ex);
            }
        }

        /// <summary>
        /// Dispatches entering a cell to "EnterCell_" plus sheetIndex, with the same binding as
        /// CellChange.
        /// </summary>
        static public void EnterCell(FpSpread winFpSpread, int sheetIndex, long iRow, long iCol)
        {
            try
            {
                // Each event type has its own handler prefix, so a sheet may handle entering a
                // cell without handling leaving it, and the other way round.
                MethodInfo method = GetMethod("EnterCell_" + sheetIndex);
                if (method == null) return;

                object[] param = new object[method.GetParameters().Length];
                for (int i = 0; i < method.GetParameters().Length; i++)
                {
                    switch (method.GetParameters()[i].Name)
                    {
                        case "winFpSpread":
                            param[i] = winFpSpread;
                            break;
                        case "ToKhaiInfo":
                            param[i] = WinSettings.ToKhaiInfo;
                            break;
                        case "TTinChung":
                            param[i] = WinSettings.TTinChung;
                            break;
                        case "PeriodInfo":
                            param[i] = WinSettings.TTPeriodInfo;
                            break;
                        case "iRow":
                            param[i] = iRow;
                            break;
                        case "iCol":
                            param[i] = iCol;
                            break;
                    }
                }
                method.Invoke(WinSettings.InstanceClass, param);
            }
            catch (Exception ex)
            {
                HTKKFile.Log("EnterCell", ex);
            }
        }
	}
}
