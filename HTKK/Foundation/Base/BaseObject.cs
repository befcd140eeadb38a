namespace Foundation.Base
{
    /// <summary>
    /// Error state shared by subclasses; GetErrorMsg returns null until err_msg is set.
    /// </summary>
    public class BaseObject
    {
        public const int RET_OK = 0;
        public const int EN_ERROR = -1;
        public const int EN_UNKNOWN = -99;

        protected bool is_null;
        protected int errno;
        protected string err_msg;

        public BaseObject()
        {
        }

        public string GetErrorMsg()
        {
            return err_msg;
        }
    }
}
