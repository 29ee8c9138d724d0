/*
 * Appends one timestamped line to a log file in the temp folder, opening and closing the file on
 * each call.
 */
using System;
using System.IO;

namespace TelmeTia
{
    public static class LogWriter
    {
        public static void WriteLog(string sLine)
        {

            // The true argument makes the writer append rather than overwrite.
            TextWriter txtWriter = new StreamWriter(Path.GetTempPath() + "MellenixVirtualPrinterInstallerLog.txt",

                                                    true);

            txtWriter.WriteLine(DateTime.Now.ToLongTimeString() + " " + DateTime.Now.ToLongDateString() + " " + sLine);

            txtWriter.Flush();

            txtWriter.Close();
        }
    }
}
