/*
 * Turns a page-selection string such as "1,3,5-7" into a list of page numbers, or returns null
 * when the text is rejected. InvalidPage runs first and rejects any piece that is not an integer
 * or that exceeds the total page count. Otherwise one of three cases applies: a comma list whose
 * items may be ranges, a single range, or a single number. Ranges are expanded from their minimum
 * to their maximum through Lowest and Highest. HasDuplicates scans the whole accumulated list
 * after each item, so overlapping selections give null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TAX.HTKK.Utilities.Core;

namespace HTKK
{
    public class StringToList
    {
        public static List<int> lstPages(string _trangIn, int _totalPage)
        {
            string pages = _trangIn;
            string[] trang1, trang2; int[] trang3;
            int totalpages = _totalPage;
            int lowest = 0, highest = 0;
            List<int> lst = new List<int>();
            bool _HasDuplicates = false;

            lst.Clear();
            // pages must not be null, since Trim throws and nothing here catches it. After this
            // check every piece between commas and dashes is known to parse as an integer.
            if (InvalidPage(pages, totalpages))
            {
                lst = null;
                return null;
            }

            #region Trường hợp 1: 1,3,5,6
            if (pages.Contains(","))
            {
                string tempTrangIn = pages.Trim();
                trang1 = tempTrangIn.Split(',');

                for (int i = 0; i < trang1.Length; i++)
                {
                    // A piece with several dashes spans from its smallest to its largest value, so
                    // "2-4-3" adds 2, 3 and 4. A reversed range such as "5-3" adds 3, 4 and 5.
                    if (trang1[i].Contains("-"))
                    {
                        string tempTrang1 = trang1[i].Trim();
                        trang2 = tempTrang1.Split('-');
                        trang3 = Array.ConvertAll<string, int>(trang2, s => int.Parse(s));

                        lowest = Lowest(lowest, trang3);
                        highest = Highest(highest, trang3);

                        for (int j = lowest; j <= highest; j++)
                            lst.Add(j);

                        // The check covers earlier items as well, so "1-3,2" builds 1,2,3,2 and is
                        // rejected here.
                        if (HasDuplicates(lst))
                        {
                            _HasDuplicates = true;
                            break;
                        }
                    }
                    else
                    {
                        lst.Add(int.Parse(trang1[i]));
                        if (HasDuplicates(lst))
                        {
                            _HasDuplicates = true;
                            break;
                        }
                    }
                }
            }
            #endregion

            #region Trường hợp 2: 1-3
            else if (pages.Contains("-") && !pages.Contains(","))
            {
                string tempTrangIn = pages.Trim();
                trang2 = tempTrangIn.Split('-');
                trang3 = Array.ConvertAll<string, int>(trang2, s => int.Parse(s));

                lowest = Lowest(lowest, trang3);
                highest = Highest(highest, trang3);

                for (int j = lowest; j <= highest; j++)
                    lst.Add(j);

                if (HasDuplicates(lst))
                    _HasDuplicates = true;

            }
            #endregion

            #region Trường hợp 3: 1
            else
            {
                lst.Add(int.Parse(pages.Trim()));
            }
            #endregion

            if (_HasDuplicates)
            {
                lst = null;
                return null;
            }

            return lst;
        }

        static bool InvalidPage(string pages, int _totalPage)
        {
            int totalpages = _totalPage;
            // Splitting on both separators rejects negative numbers and empty pieces. "-3" yields
            // "" and "3", and a trailing comma yields "", and neither "" parses. Page 0 is not
            // rejected because only values above the total are checked.
            string[] trang = pages.Trim().Split(',', '-');
            int parsed;
            if (trang.Any(s => !int.TryParse(s, out parsed))) return true;
            int[] convertedIntoIntegArray = Array.ConvertAll<string, int>(trang, s => int.Parse(s));
            bool invalid = false;
            foreach (int i in convertedIntoIntegArray)
            {
                if (i > totalpages) invalid = true;
            }
            return invalid;
        }

        private static bool HasDuplicates(List<int> list)
        {
            // Returns true at the first value already seen: for [1,2,3,2] it stops at the fourth
            // item.
            List<int> hs = new List<int>();
            bool _HasDups = false;
            try
            {
                foreach (int item in list)
                {
                    if (hs.Contains(item))
                    {
                        _HasDups = true;
                        break;
                    }
                    hs.Add(item);
                }
            }
            catch (Exception ex) { HTKKFile.Log(System.Reflection.MethodBase.GetCurrentMethod().Name, ex); }
            return _HasDups;
        }

        private static int Lowest(int lowest, int[] array)
        {
            try
            {
                // The incoming value is returned only when array is empty, because array[0] then
                // throws and the exception is logged.
                lowest = array[0];
                for (int i = 0; i < array.Length; i++)
                {
                    if (lowest > array[i])
                        lowest = array[i];
                }
            }
            catch (Exception ex) { HTKKFile.Log(System.Reflection.MethodBase.GetCurrentMethod().Name, ex); }
            return lowest;
        }

        private static int Highest(int highest, int[] array)
        {
            try
            {
                highest = array[0];
                for (int i = 0; i < array.Length; i++)
                {
                    if (highest < array[i])
                        highest = array[i];
                }
            }
            catch (Exception ex) { HTKKFile.Log(System.Reflection.MethodBase.GetCurrentMethod().Name, ex); }
            return highest;
        }
    }
}
