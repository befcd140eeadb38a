/*
 * Appends text to a per-day file named yyyy-MM-dd.log inside a Log folder under
 * Application.StartupPath, creating the folder when it is missing. One overload writes a raw
 * message line; the other formats an exception as a JSON-like block between dashed rules. Both
 * open the file in append mode on every call and swallow errors from the write itself.
 */
using System;
using System.IO;
using System.Windows.Forms;

namespace Foundation
{
    public class Log
    {
        public static void LogEvent(string message)
        {
            // The day's file is picked from the local clock at call time, so entries written after
            // midnight go into a new file.
            DateTime currDate = DateTime.Now;

            //Create log file name
            string fileName = currDate.ToString("yyyy-MM-dd") + ".log";

            //Create the Log folder under the application folder
            if (!Directory.Exists(Application.StartupPath + "\\Log"))
            {
                Directory.CreateDirectory(Application.StartupPath + "\\Log");
            }

            //Create file path
            string filePath = Path.Combine(Application.StartupPath + "\\Log", fileName);
            try
            {
                // Passing true appends to the file, creating it if it is absent; the using block
                // closes the file after each message.
                using (StreamWriter sw = new StreamWriter(filePath, true))
                {
                    sw.WriteLine(message);
                }
            }
            catch { }
        }

        /// <summary>
        /// Escapes backslashes first, then turns CRLF into a literal \r\n and double quotes into
        /// single quotes, so each field stays on one line inside its quotes. Doing backslashes
        /// first keeps the inserted \r\n text from being doubled to \\r\\n.
        /// </summary>
        public static void LogEvent(string source, Exception ex)
        {
            // Formatting.
            string output = string.Empty;

            output += "------------------------------------------------------------------------------------------------------------------------------------";
            output += Environment.NewLine + "  \"Date\":\"" + DateTime.Now.ToString() + "\",";
            output += Environment.NewLine + "  \"Source\":\"[" + source + "]\",";
            output += Environment.NewLine + "  \"Message\":\"" + ex.Message.Replace(@"\", @"\\").Replace("\r\n", @"\r\n").Replace("\"", "'") + "\",";
            output += Environment.NewLine + "  \"StackTrace\":\"" + ex.StackTrace.Replace(@"\", @"\\").Replace("\r\n", @"\r\n").Replace("\"", "'") + "\",";
            output += Environment.NewLine + "------------------------------------------------------------------------------------------------------------------------------------";

            //Create log file name
            DateTime currDate = DateTime.Now;
            string fileName = currDate.ToString("yyyy-MM-dd") + ".log";

            //Create the Log folder under the application folder
            if (!Directory.Exists(Application.StartupPath + "\\Log"))
            {
                Directory.CreateDirectory(Application.StartupPath + "\\Log");
            }

            //Create file path
            string filePath = Path.Combine(Application.StartupPath + "\\Log", fileName);
            try
            {
                using (StreamWriter sw = new StreamWriter(filePath, true))
                {
                    sw.WriteLine(output);
                }
            }
            catch { }
        }

    }
}
