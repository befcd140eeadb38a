/*
 * Runs optional business hooks for the active declaration form through reflection. Most members
 * look up a public method on the runtime type of WinSettings.InstanceClass by a fixed name,
 * sometimes with "_" and a sheet index added. They fill an argument array by matching each
 * parameter's name to a value (the spread control, call arguments or shared WinSettings objects)
 * and invoke the method on that same instance. WinSettings must therefore be filled before any
 * hook runs, because its fields are read at each call. Exceptions are logged through HTKKFile.Log
 * and turned into false, null or a silent return, and most members treat a missing hook as
 * "nothing to do" or as success.
 */
using System;
using System.Windows.Forms;
using FarPoint.Win.Spread;
using TAX.HTKK.Utilities.Core;

namespace HTKK
{
    public partial class WinDoWorkEvent
    {

        #region SữKiện

        /// <summary>
        /// Asks the sheet-specific hook whether the sheet may be printed, and returns true when no
        /// hook exists. The answer is read from the last element of the argument array, so the hook
        /// must declare its out value as its last parameter. For example, with a hook (FpSpread
        /// winFpSpread, out bool output) the array starts as [spread, null], Invoke writes true
        /// back into slot 1, and true is returned.
        /// </summary>
        public static bool SetActivePrintSheet(FpSpread winFpSpread, int sheetIndex)
        {
            try
            {
                // The sheet index picks the hook, so sheetIndex 2 looks for
                // "SetActivePrintSheet_2".
                var method = GetMethod("SetActivePrintSheet_" + sheetIndex);
                if (method == null) return true;
                var p = method.GetParameters();
                var o = new object[p.Length];
                // Matching is by exact, case-sensitive parameter name, and position does not
                // matter. A parameter whose name matches no case is left null in the array.
                for (int i = 0; i < p.Length; i++)
                {
                    switch (p[i].Name)
                    {
                        case "winFpSpread": o[i] = winFpSpread;
                            break;
                        case "ToKhaiInfo": o[i] = WinSettings.ToKhaiInfo;
                            break;
                        case "TTinChung": o[i] = WinSettings.TTinChung;
                            break;
                        case "PeriodInfo": o[i] = WinSettings.TTPeriodInfo;
                            break;
                        case "output": o[i] = null;
                            break;
                    }
                }
                method.Invoke(WinSettings.InstanceClass, o);
                // MethodInfo.Invoke copies out and ref results back into the array it was given,
                // which is why o still holds the hook's answer here. A hook with no parameters
                // makes the index -1, the call throws, and the result is false.
                return ConvertHelpers.ConvertToBool(o[o.Length-1]);
            }
            catch (Exception ex)
            {
                HTKKFile.Log(System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
                return false;
            }
        }

        /// <summary>
        /// Phương thức triển khai sự kiện KeyPress: bắt phím tắt...
        /// </summary>
        public static void KeyPress(FpSpread winFpSpread, int idxSheet, int idxRow, int idxCol, KeyPressEventArgs e, Keys keyData = Keys.None)
        {
            try
            {
                // A single KeyPress hook serves every sheet, so the hook tells sheets apart with
                // the idxSheet, idxRow and idxCol values it receives.
                var method = GetMethod("KeyPress");
                if (method == null) return;
                var p = method.GetParameters();
                var o = new object[p.Length];
                for (int i = 0; i < p.Length; i++)
                {
                    switch (p[i].Name)
                    {
                        case "winFpSpread": o[i] = winFpSpread;
                            break;
                        case "ToKhaiInfo": o[i] = WinSettings.ToKhaiInfo;
                            break;
                        case "TTinChung": o[i] = WinSettings.TTinChung;
                            break;
                        case "PeriodInfo": o[i] = WinSettings.TTPeriodInfo;
                            break;
                        case "HeaderInfo": o[i] = WinSettings.HTKKHeaderInfo;
                            break;
                        case "idxSheet": o[i] = idxSheet;
                            break;
                        case "idxRow": o[i] = idxRow;
                            break;
                        case "idxCol": o[i] = idxCol;
                            break;
                        case "e": o[i] = e;
                            break;
                        // keyData is Keys.None unless the caller passes the key explicitly.
                        case "keyData": o[i] = keyData;
                            break;
                    }
                }
                method.Invoke(WinSettings.InstanceClass, o);
            }
            catch (Exception ex)
            {
                HTKKFile.Log(System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>
        /// Tự động kết nối dữ liệu giữa Tờ khai chính & Tờ khai/Phụ lục 
        /// </summary>
        public static void AutoBindData(FpSpread winFpSpread, int sheetIndex)
        {
            try
            {
                // Hooks are per sheet, for example "AutoBindData_0" for the first sheet, and only
                // sheets that declare one get linked data.
                var method = GetMethod("AutoBindData_" + sheetIndex);
                if (method == null) return;
                var p = method.GetParameters();
                var o = new object[p.Length];
                for (int i = 0; i < p.Length; i++)
                {
                    switch (p[i].Name)
                    {
                        case "winFpSpread": o[i] = winFpSpread;
                            break;
                        case "ToKhaiInfo": o[i] = WinSettings.ToKhaiInfo;
                            break;
                        case "TTinChung": o[i] = WinSettings.TTinChung;
                            break;
                        case "PeriodInfo": o[i] = WinSettings.TTPeriodInfo;
                            break;
                        case "HeaderInfo": o[i] = WinSettings.HTKKHeaderInfo;
                            break;
                        case "DicSheet": o[i] = WinSettings.DicSheet;
                            break;
                        // sView is the sheet being bound. An index outside winFpSpread.Sheets
                        // throws here, and the call ends in the log with nothing invoked.
                        case "sView": o[i] = winFpSpread.Sheets[sheetIndex];
                            break;
                    }
                }
                method.Invoke(WinSettings.InstanceClass, o);
            }
            catch (Exception ex)
            {
                HTKKFile.Log(System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        public static void PreBindData(FpSpread winFpSpread)
        {
            try
            {
                // Unlike the sheet-bound hooks, this name has no index suffix, so one hook runs
                // for the whole spread.
                var method = GetMethod("PreBindData");
                if (method == null) return;
                var p = method.GetParameters();
                var o = new object[p.Length];
                for (int i = 0; i < p.Length; i++)
                {
                    switch (p[i].Name)
                    {
                        case "winFpSpread": o[i] = winFpSpread;
                            break;
                        case "ToKhaiInfo": o[i] = WinSettings.ToKhaiInfo;
                            break;
                        case "TTinChung": o[i] = WinSettings.TTinChung;
                            break;
                        case "PeriodInfo": o[i] = WinSettings.TTPeriodInfo;
                            break;
                        case "HeaderInfo": o[i] = WinSettings.HTKKHeaderInfo;
                            break;
                    }
                }
                method.Invoke(WinSettings.InstanceClass, o);
            }
            catch (Exception ex)
            {
                HTKKFile.Log(System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        public static void UpdateFormula(FpSpread winFpSpread, int sheetIndex)
        {
            try
            {
                // A sheet with no "UpdateFormula_" hook for its index keeps its formulas
                // unchanged.
                if (GetMethod("UpdateFormula_" + sheetIndex) == null) return;
                var method = GetMethod("UpdateFormula_" + sheetIndex);
                var p = method.GetParameters();
                var o = new object[p.Length];
                for (int i = 0; i < p.Length; i++)
                {
                    switch (p[i].Name)
                    {
                        case "winFpSpread": o[i] = winFpSpread;
                            break;
                        case "ToKhaiInfo": o[i] = WinSettings.ToKhaiInfo;
                            break;
                        case "TTinChung": o[i] = WinSettings.TTinChung;
                            break;
                        case "PeriodInfo": o[i] = WinSettings.TTPeriodInfo;
                            break;
                        // KHBS is offered by name only to this hook and to no other member here.
                        case "KHBS": o[i] = WinSettings.KHBS;
                            break;
                    }
                }
                method.Invoke(WinSettings.InstanceClass, o);
            }
            catch (Exception ex)
            {
                HTKKFile.Log(System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>
        /// Returns the public method with exactly this name on the runtime type of InstanceClass.
        /// It returns null when none exists, when InstanceClass is null, or when the lookup throws.
        /// Type.GetMethod(string) throws for overloaded names, and Activator.CreateInstance throws
        /// for a type without a public parameterless constructor. Callers read null as "no hook".
        /// </summary>
        public static System.Reflection.MethodInfo GetMethod(string strMethod)
        {
            try
            {
                var type = WinSettings.InstanceClass.GetType();
                var instance = Activator.CreateInstance(type);
                return type.GetMethod(strMethod);
            }
            catch (Exception ex)
            {
                HTKKFile.Log(System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
                return null;
            }
        }

        /// <summary>
        /// Lists every public method of the runtime type, inherited ones included. It returns null
        /// under the same failure cases as GetMethod.
        /// </summary>
        public static System.Reflection.MethodInfo[] GetMethods()
        {
            try
            {
                var type = WinSettings.InstanceClass.GetType();
                var instance = Activator.CreateInstance(type);
                return type.GetMethods();
            }
            catch (Exception ex)
            {
                HTKKFile.Log(System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
                return null;
            }
        }

        /// <summary>
        /// Builds a business object from a form name. It strips "-", "_" and "." and loads the
        /// resulting class from the TAX.HTKK.Business assembly. For example "AB-1_2.3" becomes the
        /// type name "TAX.HTKK.Business.AB123,TAX.HTKK.Business". An unknown name makes
        /// Type.GetType return null, CreateInstance then throws, and the result is null, as it is
        /// for a null strClassName.
        /// </summary>
        public static object GetInstance(string strClassName)
        {
            try
            {
                strClassName = strClassName.Replace("-", "");
                strClassName = strClassName.Replace("_", "");
                strClassName = strClassName.Replace(".", "");
                var type = Type.GetType("TAX.HTKK.Business." + strClassName + ",TAX.HTKK.Business");
                return Activator.CreateInstance(type);
            }
            catch (Exception ex)
            {
                HTKKFile.Log(System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
                return null;
            }
        }

        public static string GetDefaultYear()
        {
            try
            {
                // Nothing checks the lookup here. A missing hook, or a hook that returns null,
                // raises an exception that is logged, and null comes back.
                var method = GetMethod("GetDefaultYear");
                var year = method.Invoke(WinSettings.InstanceClass, null);
                return year.ToString();
            }
            catch (Exception ex)
            {
                HTKKFile.Log(System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
                return null;
            }
        }
        /// <summary>
        /// Validates the year entered for the period. Without a hook the year passes.
        /// </summary>
        public static bool ValidatePeriod_mskYear()
        {
            bool retVal = false;
            try
            {
                var method = GetMethod("ValidatePeriod_mskYear");
                if (method != null)
                {
                    // The period info is passed by position, not by name, so the hook must take
                    // exactly one parameter that accepts it. Any other signature throws and yields
                    // false.
                    var o = new object[1];
                    o[0] = WinSettings.TTPeriodInfo;
                    // The hook must return bool, because the cast from object throws for anything
                    // else and the result becomes false.
                    retVal = (bool)method.Invoke(WinSettings.InstanceClass, o);
                }
                else
                    return true;
            }
            catch (Exception ex)
            {
                HTKKFile.Log(System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
                retVal = false;
            }
            return retVal;
        }

        /// <summary>
        /// Validates the period against the appendix spread. The hook may request the spread and
        /// the shared header, period and general-info objects by name.
        /// </summary>
        public static bool ValidatePeriod_axfpsPhuLuc(FpSpread winFpSpread)
        {
            bool retVal = false;
            try
            {
                var method = GetMethod("ValidatePeriod_axfpsPhuLuc");
                if (method != null)
                {
                    var parameterMethod = method.GetParameters();
                    var o = new object[parameterMethod.Length];
                    for (int i = 0; i < parameterMethod.Length; i++)
                    {
                        switch (parameterMethod[i].Name)
                        {
                            case "winFpSpread": o[i] = winFpSpread;
                                break;
                            case "TTinChung": o[i] = WinSettings.TTinChung;
                                break;
                            case "PeriodInfo": o[i] = WinSettings.TTPeriodInfo;
                                break;
                            case "HeaderInfo": o[i] = WinSettings.HTKKHeaderInfo;
                                break;
                        }
                    }
                    retVal = (bool)method.Invoke(WinSettings.InstanceClass, o);
                }
                else
                    return true;
            }
            catch (Exception ex)
            {
                HTKKFile.Log(System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
                retVal = false;
            }
            return retVal;
        }

        /// <summary>
        /// Validates the whole period using the sheet dictionary instead of a spread control, so it
        /// can run without any sheet being shown.
        /// </summary>
        public static bool ValidatePeriod_ALL()
        {
            bool retVal = false;
            try
            {
                var method = GetMethod("ValidatePeriod_ALL");
                if(method != null)
                {
                    var parameterMethod = method.GetParameters();
                    var o = new object[parameterMethod.Length];
                    for (int i = 0; i < parameterMethod.Length; i++)
                    {
                        switch (parameterMethod[i].Name)
                        {
                            case "DicSheet": o[i] = WinSettings.DicSheet;
                                break;
                            case "TTinChung": o[i] = WinSettings.TTinChung;
                                break;
                            case "PeriodInfo": o[i] = WinSettings.TTPeriodInfo;
                                break;
                            case "HeaderInfo": o[i] = WinSettings.HTKKHeaderInfo;
                                break;
                        }
                    }
                    retVal = (bool)method.Invoke(WinSettings.InstanceClass, o);
                }
                else
                    return true;
            }
            catch (Exception ex)
            {
                HTKKFile.Log(System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
                retVal = false;
            }
            return retVal;
        }

        /// <summary>
        /// Checks the month, quarter or date range of the main declaration file against an
        /// extension file name. Any message the hook sets is passed back to the caller through
        /// returnMess.
        /// </summary>
        public static bool CheckThangQuyTuNgayDenNgay(string fullNameDataFileToKhaiChinh, string strFileNameExtend, ref string returnMess)
        {
            try
            {
                bool retVal = false;
                var method = GetMethod("CheckThangQuyTuNgayDenNgay");
                if (method != null)
                {
                    var parameterMethod = method.GetParameters();
                    var o = new object[parameterMethod.Length];
                    // i2 remembers which array slot carries the message, and -1 means the hook
                    // declares no "errorMess" parameter.
                    int i2 = -1;
                    for (int i = 0; i < parameterMethod.Length; i++)
                    {
                        switch (parameterMethod[i].Name)
                        {
                            case "fullNameDataFileToKhaiChinh": o[i] = fullNameDataFileToKhaiChinh;
                                break;
                            case "strFileNameExtend": o[i] = strFileNameExtend;
                                break;
                            // This hook expects lowercase "periodInfo", unlike the "PeriodInfo"
                            // name used by the other hooks. A hook that spells it the other way
                            // receives null.
                            case "periodInfo": o[i] = WinSettings.TTPeriodInfo;
                                break;
                            // The current message goes in as the starting value, so a ref
                            // parameter sees what the caller passed.
                            case "errorMess": o[i] = returnMess;
                                i2 = i;
                                break;
                        }
                    }
                    retVal = (bool)method.Invoke(WinSettings.InstanceClass, o);
                    // Invoke has written the hook's final value of the out or ref parameter into
                    // o[i2], and that value is copied to the caller here. If the hook leaves it
                    // null, ToString throws and the method returns false.
                    if (i2 != -1)
                        returnMess = o[i2].ToString();
                    return retVal;
                }
                else
                    return true;
            }
            catch (Exception ex)
            {
                HTKKFile.Log(System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
                return false;
            }
        }

        /// <summary>
        /// Checks whether a month is already declared within the year for the given file names.
        /// Without a hook there is no duplicate, so the check passes.
        /// </summary>
        public static bool CheckDuplicateMonInYear(string fileName, string afterName)
        {
            bool retVal = false;
            try
            {
                var method = GetMethod("CheckDuplicateMonInYear");
                if (method != null)
                {
                    // Both names are passed by position, so the hook must take exactly two
                    // parameters in the order fileName, afterName.
                    var o = new object[2];
                    o[0] = fileName;
                    o[1] = afterName;
                    retVal = (bool)method.Invoke(WinSettings.InstanceClass, o);
                }
                else
                    retVal = true;
            }
            catch(Exception ex)
            {
                HTKKFile.Log(System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
                retVal = false;
            }
            return retVal;
        }
        #endregion
    }
}
