using System;
using System.IO;
using System.Reflection;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using TAX.HTKK.Utilities.Core;

namespace HTKKSerializer
{
    /// <summary>Đọc/ghi các đối tượng danh mục (danhmuc, dmconfig ...) dạng XML (XmlSerializer).</summary>
    public class Serializer
    {
        /// <summary>Đối tượng đọc từ nội dung XML; null (mặc định) nếu nội dung không hợp lệ.</summary>
        public T Deserialize<T>(string xml)
        {
            try
            {
                if (string.IsNullOrEmpty(xml)) return default(T);
                XmlSerializer serializer = new XmlSerializer(typeof(T));
                using (StringReader reader = new StringReader(xml))
                {
                    return (T)serializer.Deserialize(reader);
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
                return default(T);
            }
        }

        /// <summary>Nội dung XML (UTF-8) của đối tượng.</summary>
        public string Serialize<T>(T obj)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(T));
            using (MemoryStream ms = new MemoryStream())
            {
                using (XmlWriter writer = XmlWriter.Create(ms, new XmlWriterSettings { Encoding = new UTF8Encoding(false), Indent = true }))
                {
                    serializer.Serialize(writer, obj);
                }
                return Encoding.UTF8.GetString(ms.ToArray());
            }
        }
    }
}
