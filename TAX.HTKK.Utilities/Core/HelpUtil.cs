using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;

namespace TAX.HTKK.Utilities.Core
{
    /// <summary>
    /// Mở trợ giúp của chỉ tiêu: tệp trợ giúp HelpPath, mở tới chủ đề có mã HelpContextID.
    /// </summary>
    public static class HelpUtil
    {
        // Tệp trợ giúp (.chm)
        public static string HelpPath = "";
        // Thư mục các trang htm bên trong tệp trợ giúp: chủ đề là HtmFolder/<HelpContextID>.htm
        public static string HtmFolder = "";

        public static void Show(System.Windows.Forms.Control parent, int helpContextId)
        {
            try
            {
                if (string.IsNullOrEmpty(HelpPath) || !File.Exists(HelpPath))
                {
                    HTKKFile.LogRun(MethodBase.GetCurrentMethod().Name, "Không có tệp trợ giúp " + HelpPath);
                    return;
                }
                if (helpContextId > 0 && !string.IsNullOrEmpty(HtmFolder))
                    Help.ShowHelp(parent, HelpPath, HelpNavigator.Topic, HtmFolder + "/" + helpContextId + ".htm");
                else if (helpContextId > 0)
                    Help.ShowHelp(parent, HelpPath, HelpNavigator.TopicId, helpContextId.ToString());
                else
                    Help.ShowHelp(parent, HelpPath);
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }
    }
}
