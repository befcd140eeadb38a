using System;
using System.IO;
using System.Reflection;
using System.Xml;

namespace TAX.HTKK.Utilities.Core
{
    /// <summary>
    /// Đọc thông báo từ một tệp Message.xml cho trước: &lt;Message&gt;&lt;Infor ID="..." Msg="..."/&gt;&lt;/Message&gt;.
    /// </summary>
    public class XMLMessage
    {
        private readonly XmlDocument _doc = new XmlDocument();

        public XMLMessage(string path)
        {
            try
            {
                _doc.LoadXml(HTKKFile.LoadFile(path));
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name + " " + path, ex);
            }
        }

        /// <summary>Nội dung thông báo theo mã; rỗng nếu không có.</summary>
        public string GetMessage(string id)
        {
            XmlNode node = _doc.DocumentElement == null ? null : _doc.SelectSingleNode("/Message/Infor[@ID='" + id + "']");
            if (node == null || node.Attributes["Msg"] == null) return "";
            return node.Attributes["Msg"].Value;
        }
    }
}
