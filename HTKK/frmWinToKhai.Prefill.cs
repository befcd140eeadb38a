/*
 * Static helpers for prefilled declarations. GetEntityForHTKK builds a sheet's table list from
 * HTKK Core rows whose first column holds "sheetIndex;tableName;tableIndex", and rewrites the
 * sheet's IDs. SaveInfoTK01 turns a table's stored row XML into a standalone element tagged with
 * table and sheet attributes. CheckTongDongToKhai checks a table's TDTK2 rows against the sum of
 * its TDTK1 rows. IsPositionInside and SetPositionValue look up single-cell positions and copy
 * ListCellInfo2 between same-named tables.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using FarPoint.Excel;
using FarPoint.Win.Spread;
using Ionic.Zip;
using TAX.HTKK.Utilities.Entity;
using System.IO.Compression;
using System.Web.Services;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography.Xml;
using System.Management;
using System.Net.NetworkInformation;
using System.Net.Security;
namespace HTKK
{
    /// <summary>
    /// Form hiển thị tờ khai
    /// </summary>
    public partial class frmWinToKhai : Form
    {
        /// <summary>
        /// These fields are static, so every instance of the form shares one copy of each.
        /// </summary>
        private static XmlDocument xmlConfigHeader = new XmlDocument();
        private static string FileNameLoading = string.Empty;
        private static int rowIndexConfig = 0;
        private static Dictionary<string, int> dicScroll = new Dictionary<string, int>();
        private static int scrollCurrent = 0;

        #region Xử lý kê khai lập sẵn

        /// <summary>
        /// Gán list cellInfo của bảng tương ứng
        /// </summary>
        /// <param name="sInfo"></param>
        /// <param name="iCurTable"></param>
        private static void SetPositionValue(HTKKCMCSheetInfo sInfo, int iCurTable)
        {
            // Without a ListCellInfo2 entry on the current table there is nothing to copy.
            if (!sInfo.Tables[iCurTable].Row.ContainsKey("ListCellInfo2"))
            {
                return;
            }

            // FindLast returns the last table with this name, which may be the current table
            // itself (a no-op copy) or a later table with the same name, so that table ends up
            // sharing the current table's position list.
            HTKKCMCTableInfo tableInfo = sInfo.Tables.FindLast(p => p.TableName == sInfo.Tables[iCurTable].TableName);
            if (tableInfo != null)
            {
                tableInfo.Row["ListCellInfo2"] = sInfo.Tables[iCurTable].Row["ListCellInfo2"];
            }
        }


        /// <summary>
        /// kiểm tra hợp lệ tổng dòng của cụm tờ khai
        /// </summary>
        /// <param name="row"></param>
        /// <returns></returns>
        private static bool CheckTongDongToKhai(DataRow row)
        {
            // Scans the whole table the row belongs to, not just the row. For example, TDTK1
            // values 3 and 4 give 7, so a TDTK2 row of 7 passes and 6 fails. With no TDTK2 rows
            // the result stays true.
            bool result = true;
            int iC = 0;
            for (int i = 0; i < row.Table.Rows.Count; i++)
            {
                if (string.Compare((row.Table.Rows[i]["MC"] ?? "").ToString(), "TDTK1") == 0)
                {
                    iC += StringUtil.getInstance().ToInteger(row.Table.Rows[i]["Value"]);
                }
            }
            for (int i = 0; i < row.Table.Rows.Count; i++)
            {
                if (string.Compare((row.Table.Rows[i]["MC"] ?? "").ToString(), "TDTK2") == 0 && StringUtil.getInstance().ToInteger(row.Table.Rows[i]["Value"]) != iC)
                {
                    result = false;
                    break;
                }
            }
            return result;
        }

        /// <summary>
        /// Lưu tất cả giá trị của chỉ tiêu TK01 và KHBS01
        /// </summary>
        /// <param name="sInfo"></param>
        private static XmlElement SaveInfoTK01(HTKKCMCSheetInfo sInfo, HTKKCMCTableInfo tableInfo, int extendTableIndex = 0)
        {
            // A null Value becomes an empty string before the XML handling below.
            string xmlInfoTable = (string)(tableInfo.Row["Value"] ?? "");
            
            //chi lay phan bao dam mac dinh
            if(extendTableIndex==0)
            {
                // For the default table only, everything after the first closing Row tag is
                // dropped and that tag is put back on the end.
                xmlInfoTable = xmlInfoTable.Split(new string[] { "</Row>" }, StringSplitOptions.None)[0] + "</Row>";
            }
            // Both opening tag forms gain the same attributes, taking the name from the table at
            // extendTableIndex, so that index must be valid in sInfo.Tables.
            xmlInfoTable = xmlInfoTable.Replace("<Table>", "<Table TableName='" + sInfo.Tables[extendTableIndex].TableName + "' SheetIndex='" + sInfo.SheetIndex + "' SheetName='" + sInfo.SheetName + "'  ExtendTableIndex='" + extendTableIndex + "'>");
            xmlInfoTable = xmlInfoTable.Replace("<Table1>", "<Table1 TableName='" + sInfo.Tables[extendTableIndex].TableName + "' SheetIndex='" + sInfo.SheetIndex + "' SheetName='" + sInfo.SheetName + "' ExtendTableIndex='" + extendTableIndex + "'>");
            XmlDocument xmlDocumentInfoTable = new XmlDocument();
            // The DataInfo element is never appended anywhere. It only supplies an owner document,
            // so the returned element is a deep copy that belongs to that new document rather than
            // to the parsed one. LoadXml throws on malformed text.
            XmlElement xmlElementInfoTable = xmlDocumentInfoTable.CreateElement("DataInfo");
            xmlDocumentInfoTable.LoadXml(xmlInfoTable);
            return (XmlElement)xmlElementInfoTable.OwnerDocument.ImportNode(xmlDocumentInfoTable.DocumentElement, true);
        }

        /// <summary>
        /// kiểm tra vị trí có nằm trong list không
        /// </summary>
        /// <param name="rIndex"></param>
        /// <param name="cIndex"></param>
        /// <param name="listPosition"></param>
        /// <returns></returns>
        private static bool IsPositionInside(int rIndex, int cIndex, List<string> listPosition)
        {
            // Each entry reads as "startRow_startCol_endRow_endCol" and matches only a single-cell
            // range at the given spot. For (5,2), "5_2_5_2" matches but "5_2_6_2" does not. An
            // empty list gives false, and an entry with fewer than four parts throws.
            bool result = false;
            for (int i = 0; i < listPosition.Count; i++)
            {
                if (StringUtil.getInstance().ToInteger(listPosition[i].Split(new char[] { '_' })[0]) == rIndex &&
                    StringUtil.getInstance().ToInteger(listPosition[i].Split(new char[] { '_' })[1]) == cIndex &&
                    StringUtil.getInstance().ToInteger(listPosition[i].Split(new char[] { '_' })[2]) == rIndex &&
                    StringUtil.getInstance().ToInteger(listPosition[i].Split(new char[] { '_' })[3]) == cIndex)
                {
                    result = true;
                    break;
                }
            }
            return result;
        }

        /// <summary>
        /// Lưu danh sách giá trị của các bảng HTKK Core sang XML
        /// </summary>
        /// <returns></returns>
        private static HTKKCMCSheetInfo GetEntityForHTKK(DataTable tableHTKKCore, string maPhuLuc)
        {
            // Only the TableNames column is read here. Its first entry decides the sheet index
            // and, for TK01, the appendix suffix.
            var tableNamesEntity = tableHTKKCore.AsEnumerable().Select(c => c.Field<string>("TableNames")).ToList();
            if (tableNamesEntity.Count == 0)
            {
                return null;
            }

            // For TK01 the table name from the first row is added after a space, for example "TK01
            // " plus that name, before the sheet is looked up.
            if (maPhuLuc.Equals("TK01", StringComparison.OrdinalIgnoreCase))
            {
                maPhuLuc = maPhuLuc + " " + StringUtil.getInstance().split(tableNamesEntity[0].ToString(), ";")[1];

            }
            int sheetIndex = StringUtil.getInstance().ToInteger(StringUtil.getInstance().split(tableNamesEntity[0].ToString(), ";")[0]);
            HTKKCMCSheetInfo sheetInfo = HTKKCoreGlobal.GetInstance().GetSheetInformation(maPhuLuc, DateTime.Now, sheetIndex);
            // With more than two tables, every table whose name starts with "Core" is removed.
            if (sheetInfo.Tables.Count > 2)
            {
                sheetInfo.Tables.RemoveAll(p => p.TableName.StartsWith("Core"));
            }
            // Core tables are removed only while the sheet still has more tables than there are
            // input rows.
            for (int c = 0; sheetInfo.Tables.Count > tableNamesEntity.Count && c < sheetInfo.Tables.Count; c++)
            {
                if (sheetInfo.Tables.Count > c && sheetInfo.Tables[c].TableName.StartsWith("Core"))
                {
                    sheetInfo.Tables.RemoveAt(c);
                }
            }
            // Tables at positions below the number of input rows are flagged with ValueState 1
            // when any row names them. Unflagged tables at a row's target index get a fresh table
            // inserted in front of them.
            for (int j = 0; j < sheetInfo.Tables.Count; j++)
            {
                for (int i = 0; i < tableHTKKCore.Rows.Count; i++)
                {
                    if (j < tableNamesEntity.Count)
                    {
                        var tableNames = StringUtil.getInstance().split(tableHTKKCore.Rows[i][0].ToString(), ";")[1];
                        var tableName = sheetInfo.Tables[j].TableName;

                        if (tableName == tableNames)
                        {
                            sheetInfo.Tables[j].ValueState = 1;
                        }
                    }
                }
            }
            for (int i = 0; i < tableHTKKCore.Rows.Count; i++)
            {
                int tableIndex = StringUtil.getInstance().ToInteger(StringUtil.getInstance().split(tableHTKKCore.Rows[i][0].ToString(), ";")[2]);
                // A fresh table definition is inserted at the row's index, shifting later tables
                // down. Otherwise a table is appended only while there are more rows than tables.
                if (tableIndex < sheetInfo.Tables.Count && sheetInfo.Tables[tableIndex].ValueState == 0)
                {
                    sheetInfo.Tables.Insert(tableIndex, HTKKCoreGlobal.GetInstance().GetTableInfor(maPhuLuc, StringUtil.getInstance().split(tableHTKKCore.Rows[i][0].ToString(), ";")[1], DateTime.Now, sheetIndex));
                }
                else
                {
                    if (tableHTKKCore.Rows.Count > sheetInfo.Tables.Count || (tableIndex < sheetInfo.Tables.Count && sheetInfo.Tables[tableIndex].ValueState == 0))
                    {
                        // thêm bảng việt thêm 
                        sheetInfo.Tables.Add(HTKKCoreGlobal.GetInstance().GetTableInfor(maPhuLuc, StringUtil.getInstance().split(tableHTKKCore.Rows[i][0].ToString(), ";")[1], DateTime.Now, sheetIndex));
                    }
                }

            }

            //sinh mã phụ lục
            string maPL = Common.parseMaPhuLuc(maPhuLuc);
            // The table-level ID is rebuilt from the parsed appendix code with "1", while detail
            // row IDs use the appendix name, which for TK01 carries the added suffix. Empty detail
            // IDs are left unchanged.
            foreach (var table in sheetInfo.Tables)
            {
                if (table.Row.ContainsKey("ID"))
                {
                    if (table.Row["ID"] != null)
                    {
                        table.Row["ID"] = Common.returnUniqueCode(maPL, "1", Convert.ToString(table.Row["ID"]));
                    }
                }
                if (table.Detail != null)
                    foreach (DataRow row in table.Detail.Rows)
                    {
                        if (row.Table.Columns.Contains("ID") == true)
                        {
                            if (Convert.ToString(row["ID"]) != "")
                            {
                                string IDRow = Common.returnUniqueCodeDetail((string)row["ID"], maPhuLuc);
                                row["ID"] = IDRow;
                            }
                        }
                    }
            }
            return sheetInfo;

        }

        #endregion
    }
}
