/*
 * Starts with type as "" and items as an empty list, so a new instance can be iterated without
 * null checks.
 */
using System.Collections.Generic;

namespace HTKKDanhmuc
{
    /// <summary>File danh mục (InterfaceIni): &lt;danhmuc&gt;&lt;type/&gt;&lt;items&gt;&lt;item&gt;...&lt;/item&gt;&lt;/items&gt;&lt;/danhmuc&gt;.</summary>
    public class danhmuc
    {
        public string type { get; set; } = "";
        public List<item> items { get; set; } = new List<item>();
    }
}
