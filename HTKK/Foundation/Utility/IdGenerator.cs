/*
 * Builds message identifiers of the form counter_guid, where the counter wraps inside a fixed
 * range and the GUID comes from Guid.NewGuid. Both GenerateNewMsgId overloads take the counter
 * from GetCount while holding id_lock, so concurrent callers on one instance get distinct counts
 * within a cycle. The first overload zero-pads the count to the digit width of max_count; the
 * second leaves it unpadded and also returns the count itself.
 */
using System;
using Foundation.Utility;
using Foundation.Base;

namespace Foundation.Utility
{
    class IdGenerator : BaseObject
    {
        private const int DEFAULT_MAX_COUNT = 99;
        private const int MAX_FOR_MAX_COUNT = 9999;
        
        private object id_lock;

        private int count;
        private int max_count;
        private int max_count_len;

        /// <summary>
        /// Clamps max_count: a value of 0 or less becomes 99, and a value above 9999 becomes 9999.
        /// max_count_len is its digit count, for example 2 for 99.
        /// </summary>
        public IdGenerator(int max_count)
        {
            count = 0;
            if (max_count <= 0)
            {
                this.max_count = DEFAULT_MAX_COUNT;
            }
            else//max_count>0
            {
                if (max_count > MAX_FOR_MAX_COUNT)
                {
                    this.max_count = MAX_FOR_MAX_COUNT;
                }
                else
                {
                    this.max_count = max_count;
                }
            }

            this.max_count_len = this.max_count.ToString().Length;

            id_lock = new object();
        }

        /// <summary>
        /// With max_count 99 and a count of 7, the loop adds one zero, so the ID is "07_" followed
        /// by the GUID in its hyphenated 36-character form.
        /// </summary>
        public int GenerateNewMsgId(out string new_id)
        {
            int err_id = 0;
            string guid_str="";
            try
            {
                guid_str = string.Format("{0}", Guid.NewGuid());
            }
            catch(Exception err)
            {
                err_id=-1;
                this.err_msg = err.Message;
            }

            if(err_id!=0)
            {
                new_id = "";
                return -1;
            }

            int c;
            // The lock covers only the counter update; the GUID and the formatting happen outside
            // it.
            lock (id_lock)
            {
                c = this.GetCount();
            }

            try
            {
                int c_len = c.ToString().Length;

                string pre_zero = "";
                if (c_len < max_count_len)
                {
                    int n = max_count_len-c_len;
                    for (int i = 0; i < n; i++)
                    {
                        pre_zero+="0";//Zero to conform max_count_len
                    }
                }
                //Insert zeros to make id
                new_id = pre_zero + c.ToString() + "_" + guid_str;
            }
            catch
            {
                new_id = "";
                err_id = -1;
            }

            return err_id;
        }

        /// <summary>
        /// Here the count is not padded, so a count of 7 gives an ID starting with "7_", and
        /// curr_count carries that count back.
        /// </summary>
        public int GenerateNewMsgId(out string new_id, out int curr_count)
        {
            int err_id = 0;
            string guid_str = "";
            try
            {
                guid_str = string.Format("{0}", Guid.NewGuid());
            }
            catch (Exception err)
            {
                err_id = -1;
                this.err_msg = err.Message;
            }

            if (err_id != 0)//Something error (very rare to occur)
            {
                new_id = "";
                curr_count = -1;
                return -1;
            }

            int c;
            lock (id_lock)
            {
                c = this.GetCount();//Duplicated this.count to ensure tahts's available at the same time
            }

            try
            {
                new_id = c.ToString() + "_" + guid_str;
                curr_count = c;
            }
            catch
            {
                new_id = "";
                curr_count = -1;
                err_id = -1;
            }

            return 0;
        }

        /// <summary>
        /// Returns the current count and then advances it, wrapping to 0 after max_count. With
        /// max_count 99 the values run 0 to 99 and then start again at 0, giving 100 per cycle. It
        /// must be called under id_lock, because the read and the update are not atomic.
        /// </summary>
        private int GetCount()
        {
            int curr_count = this.count;
            if(this.count >= this.max_count)
            {
                this.count = 0;
            }
            else
            {
                this.count++;
            }

            return curr_count;
        }
    }
}
