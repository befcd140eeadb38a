/*
 * Streams the direct child elements of an XML root lazily, and builds the path of a declaration
 * file to load by joining sFolder with the file name, prefixed by bs for type B or tt for type T
 * plus a SoLan count. The enumerator keeps its XmlReader open until enumeration ends or is
 * disposed.
 */
using System;
using System.Reflection;
using System.Collections;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Xml.Linq;
using System.Xml;
using System.Data.OleDb;
using TAX.HTKK.Utilities.Core;
using System.IO;
using System.Xml.Serialization;
using TAX.HTKK.Utilities.Entity;

namespace HTKK
{
    public partial class WinDoWorkEvent
    {
        static IEnumerable<XElement> StreamRootChildDoc(string uri)
        {
            // The reader is disposed only when the caller finishes or disposes the enumeration,
            // because of yield.
            using (XmlReader reader = XmlReader.Create(uri))
            {
                reader.MoveToContent();
                // MoveToContent stops on the root element; this Read steps inside it so the root
                // itself is never yielded.
                reader.Read();
                while (!reader.EOF)
                {
                    if (reader.NodeType == XmlNodeType.Element)
                    {
                        // ReadFrom consumes the whole element, nested children included, and
                        // leaves the reader on the next node, so no extra Read is needed here.
                        yield return XNode.ReadFrom(reader) as XElement;
                    }
                    else
                    {
                        reader.Read();
                    }
                }
            }
        }

        public static string GetFileNameLoadKhbsNew(HTKKPeriodInfo periodInfor, string sDataFile, string sFolder, bool isLoadSavedFile)
        {
            if (string.IsNullOrEmpty(sDataFile)) return "";
            string[] arrDataFile = sDataFile.Split('\\');
            // Only the last backslash segment is kept, so any folder in sDataFile is dropped and
            // replaced by sFolder.
            string sFile = arrDataFile[arrDataFile.Length - 1];//Lay ten file tu duong dan
            string savePathFrmLoad = sFolder + sFile;//Lay duong dan thu muc va ghep voi file

            // Neu la file da luu bs&tt6.xml thi load luon ve
            if (isLoadSavedFile && sDataFile.IndexOf("bs" + periodInfor.SoLan) >= 0)
                return savePathFrmLoad;
            // A path already holding tt plus SoLan is returned unchanged, like the bs case, so the
            // prefix is not added twice.
            if (isLoadSavedFile && sDataFile.IndexOf("tt" + periodInfor.SoLan) >= 0)
                return savePathFrmLoad;
            try
            {
                if (periodInfor.LoaiToKhai.Equals("B"))
                {
                    if (isLoadSavedFile)//Load file da luu
                    {
                        // An empty SoLan counts as the first supplement, giving bs1_.
                        if (string.IsNullOrEmpty(periodInfor.SoLan)) savePathFrmLoad = sFolder + "bs1_" + sFile;
                        else savePathFrmLoad = sFolder + "bs" + periodInfor.SoLan + "_" + sFile;
                    }
                    else//Load file dung de tong hop
                    {
                        if (string.IsNullOrEmpty(periodInfor.SoLan)) return savePathFrmLoad;
                        // The condition holds when MenuID is absent from "N7~" (IndexOf -1) or
                        // matches at its start.
                        if (periodInfor.SoLan != "1" && "N7~".IndexOf(WinSettings.MenuID) <= 0)
                        {
                            // Drops four leading characters and re-prefixes with the previous
                            // count, e.g. SoLan 3 turns bs3_TK.xml into bs2_TK.xml.
                            sFile = sFile.Substring(4, sFile.Length - 4);
                            // A non-numeric SoLan makes int.Parse throw, which is logged and
                            // rethrown below.
                            sFile = "bs" + (int.Parse(periodInfor.SoLan) - 1) + "_" + sFile;
                            savePathFrmLoad = sFolder + sFile;
                        }
                        else
                        {
                            sFile = sFile.Replace("bs1_", "");
                            savePathFrmLoad = sFolder + sFile;
                        }
                    }
                }
                if (periodInfor.LoaiToKhai.Equals("T"))
                {
                    if (isLoadSavedFile)//Load file da luu
                    {
                        if (string.IsNullOrEmpty(periodInfor.SoLan)) savePathFrmLoad = sFolder + "tt1_" + sFile;
                        else savePathFrmLoad = sFolder + "tt" + periodInfor.SoLan + "_" + sFile;
                    }
                    else
                    {
                        if (string.IsNullOrEmpty(periodInfor.SoLan)) return savePathFrmLoad;
                        if (periodInfor.SoLan != "1" && "N7~".IndexOf(WinSettings.MenuID) <= 0)
                        {
                            sFile = sFile.Substring(4, sFile.Length - 4);
                            sFile = "tt" + (int.Parse(periodInfor.SoLan) - 1) + "_" + sFile;
                            savePathFrmLoad = sFolder + sFile;
                        }
                        else
                        {
                            sFile = sFile.Replace("tt1_", "");
                            savePathFrmLoad = sFolder + sFile;
                        }
                    }
                }
                // Any other LoaiToKhai leaves sFolder plus the bare file name.
                return savePathFrmLoad;
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
                throw ex;
            }
        }

        private static string soLanTT = "";
        /// <summary>
        /// Starts at -1.
        /// </summary>
        public static int firstSheetErr = -1;
        /// <summary>
        /// Set once, when the class is first initialized.
        /// </summary>
        private static string strSession = HTKKFile.GetSession(6);
    }
}
