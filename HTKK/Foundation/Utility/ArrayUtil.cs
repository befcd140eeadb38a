/*
 * Static helpers for int and byte arrays: element-by-element copies that map null to null, a
 * byte-wise equality test, and an in-place sort that returns a status code.
 */
using System;

using Foundation.Base;
namespace Foundation.Utility
{
    class ArrayUtil : BaseObject
    {
        public static int[] Copy(int[] int_list)
        {
            if (int_list == null)
                return null;

            int[] new_int_list = new int[int_list.Length];
            for (int i = 0; i < int_list.Length; i++)
                new_int_list[i] = int_list[i];

            return new_int_list;
        }

        public static Byte[] Copy(Byte[] bytes)
        {
            if (bytes == null)
                return null;

            Byte[] new_bytes = new Byte[bytes.Length];
            for (int i = 0; i < bytes.Length; i++)
                new_bytes[i] = bytes[i];
            return new_bytes;
        }

        /// <summary>
        /// Two nulls count as equal, while one null or a length difference counts as unequal;
        /// otherwise the loop stops at the first differing byte.
        /// </summary>
        public static bool Compare(byte[] b1, byte[] b2)
        {
            if (b1 == null && b2 == null)
                return true;

            if (b1 == null || b2 == null)
                return false;

            if (b1.Length != b2.Length)
                return false;

            bool ret_val = true;
            for (int i = 0; i < b1.Length; i++)
            {
                if (b1[i] != b2[i])
                {
                    ret_val = false;
                    break;
                }
            }
            return ret_val;
        }

		public static int Sort(int[] int_array, bool ascending = true)
		{
			// A null array returns EN_ERROR, and the array is sorted in place, so the caller's
			// array is the one reordered.
			if (int_array == null)
				return EN_ERROR;
			
			int err_no = RET_OK;
			try
			{
				if (ascending)
					Array.Sort(int_array);
				else
					Array.Sort(int_array, (i1,i2)=>i2.CompareTo(i1));
			}
			catch
			{
				err_no = EN_ERROR;
			}			
			
			return err_no;
		}

    }
}
