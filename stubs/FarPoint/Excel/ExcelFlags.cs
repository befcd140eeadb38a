// Stand-in for FarPoint Spread for Windows Forms: the options of FpSpread.OpenExcel and SaveExcel (FarPoint.Excel).
using System;

namespace FarPoint.Excel
{
    [Flags]
    public enum ExcelOpenFlags
    {
        NoFlagsSet = 0,
        /// <summary>Values and formulas only: no styles, sizes, spans or hidden rows/columns.</summary>
        DataOnly = 4,
        /// <summary>Formulas keep the results saved in the file; nothing is recalculated on opening.</summary>
        DoNotRecalculateAfterLoad = 1024
    }

    [Flags]
    public enum ExcelSaveFlags
    {
        NoFlagsSet = 0,
        /// <summary>Row header labels set by the program are written as the first column.</summary>
        SaveCustomRowHeaders = 1,
        /// <summary>Values and formulas only: no styles, sizes, spans or hidden rows/columns.</summary>
        DataOnly = 32,
        /// <summary>Writes an Office Open XML workbook (.xlsx) instead of a BIFF8 one (.xls).</summary>
        UseOOXMLFormat = 64
    }
}
