/*
 * Looks up a catalogue-loading method by name through reflection, fills its arguments by matching
 * parameter names, and invokes it on WinSettings.InstanceClass to get a string-to-string
 * dictionary. One variant passes a file path, which falls back to HTKKConfig.INTERFACE_INI when
 * blank. The other appends "New" to the name and passes a list of PathDm. Both return null when no
 * method is found or any exception is thrown.
 */
namespace HTKK
{
    using HTKKDanhmuc;
    using System;
    using TAX.HTKK.Business;
    using TAX.HTKK.Utilities.Core;
    using System.Collections.Generic;
    using System.Reflection;

    public partial class WinDoWorkEvent
    {
        public static Dictionary<String, String> GetCatalogue(String pathFile, String funName)
        {
            Dictionary<String, String> catb = new Dictionary<string, string>();
            try
            {
                if (HTKKFormater.isNullString(pathFile))
                {
                    pathFile = HTKKConfig.INTERFACE_INI;
                }

                MethodInfo method = GetMethod(funName);
                if (method != null)
                {
                    ParameterInfo[] par = method.GetParameters();
                    Object[] objPar = new Object[par.Length];
                    // Arguments are matched by parameter name, not position, so a parameter with
                    // any other name stays null in objPar.
                    for (int i = 0; i < par.Length; i++)
                    {
                        switch (par[i].Name)
                        {
                            case "pathFile": objPar[i] = pathFile; break;
                            case "PeriodInfo": objPar[i] = WinSettings.TTPeriodInfo; break;
                        }
                    }
                    // If the invoked method returns another type, the cast throws. Errors thrown
                    // inside the target arrive wrapped in a TargetInvocationException. Either way
                    // the catch logs the error and returns null.
                    catb = (Dictionary<String, String>)method.Invoke(WinSettings.InstanceClass, objPar);
                    return catb;
                }
                else
                {
                    return null;
                }
            }
            catch (Exception e)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, e);
                return null;
            }
        }

        public static Dictionary<String, String> GetCatalogueNew(List<PathDm> pathData, String funName)
        {
            Dictionary<String, String> catb = new Dictionary<string, string>();
            try
            {
                // For example, funName "GetDM" looks up "GetDMNew".
                MethodInfo method = GetMethod(funName + "New");
                if (method != null)
                {
                    ParameterInfo[] par = method.GetParameters();
                    Object[] objPar = new Object[par.Length];
                    // The same name matching applies here, keyed on "pathDms" instead of
                    // "pathFile".
                    for (int i = 0; i < par.Length; i++)
                    {
                        switch (par[i].Name)
                        {
                            case "pathDms": objPar[i] = pathData; break;
                            case "PeriodInfo": objPar[i] = WinSettings.TTPeriodInfo; break;
                        }
                    }
                    catb = (Dictionary<String, String>)method.Invoke(WinSettings.InstanceClass, objPar);
                    return catb;
                }
                else
                {
                    return null;
                }
            }
            catch (Exception e)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, e);
                return null;
            }
        }
    }
}
