using System.Collections.Generic;
using System.Data;
using System.Xml;
using TAX.HTKK.Utilities.Entity;

namespace TAX.HTKK.Utilities.Core
{
    /// <summary>Tra cứu các tờ khai đã lưu (frmTraCuuToKhai).</summary>
    public interface IHTKKTraCuu
    {
        /// <summary>Các sắc thuế (nhóm menu có tờ khai): khóa = ID nhóm, giá trị = "Tên nhóm$ID~ID~..." (ID các tờ khai trong nhóm).</summary>
        Dictionary<string, string> GetDicSacThue(XmlNodeList menuNodes);

        /// <summary>Các loại tờ khai tra cứu được, đọc từ file map (/Root/Map), khóa = Map@ID.</summary>
        Dictionary<string, HTKKTraCuuInfo> GetDictDataByMapFileXml(string mapFile);

        /// <summary>Các tờ khai đã lưu (danh sách file, cột FileName) thuộc các loại tờ khai cho trước, kèm thông tin kỳ đọc từ tên file.</summary>
        List<HTKKTraCuuInfo> GetListDataSelect(DataTable files, Dictionary<string, HTKKTraCuuInfo> types);

        /// <summary>Bảng hiển thị lưới tra cứu (STT, CheckValue, ID, FileName, VersionAPP, VersionXML, Caption, LoaiTK, KyTinhThueShow, Lan, ThueKhauTru, ThuePhaiNop, DataFile).</summary>
        DataTable GetDataTable(List<HTKKTraCuuInfo> list);
    }
}
