/*
 * Reads command-line switches, then installs or removes a virtual printer through SpoolerHelper
 * and logs the outcome. Arguments are read in order: /i and /u choose the mode, /brand= may change
 * the printer name, and /GetPrinterDirectory prints the GetPrinterDirectory result at once. After
 * the loop, ManageVirtualPrinter runs with true to install or false to uninstall. Exceptions are
 * logged, not rethrown.
 */
using System;
namespace TelmeTia
{
    class Program
    {
        static void Main(string[] args)
        {
            // At most one flag ends up true, and the later of /i and /u wins.
            bool installSoftware;
            bool uninstallSoftware;
            string printerName = "MelleNixVirtualPrinter";
            installSoftware = false;
            uninstallSoftware = false;

            foreach (string arg in args)
            {
                // Every argument reached is logged before it is matched, including unknown ones.
                LogWriter.WriteLog(arg);
                if (arg == "/i")
                {
                    installSoftware = true;
                    uninstallSoftware = false;
                    continue;
                }
                if (arg == "/u")
                {
                    installSoftware = false;
                    uninstallSoftware = true;
                    continue;
                }
                if (arg.StartsWith("/brand=", StringComparison.Ordinal))
                {
                    string brand = arg;
                    // The prefix "/brand=" is 7 characters long, so "/brand=SYVOMEX" leaves
                    // "SYVOMEX".
                    brand = brand.Substring(7, brand.Length - 7);
                    if (brand == "SYVOMEX")
                    {
                        printerName = "EvleTecDossierVirtualPrinter";
                        break;
                    }
                    // Either way the loop ends here, so arguments after a /brand= switch are
                    // neither logged nor handled.
                    break;
                }
                if (arg == "/GetPrinterDirectory")
                {
                    SpoolerHelper virtualPrinterInstaller = new SpoolerHelper();
                    SpoolerHelper.GenericResult result = virtualPrinterInstaller.GetPrinterDirectory();
                    Console.WriteLine("/GetPrinterDirectory=" + result.Message);
                }

            }


            try
            {

                // Stays null when neither /i nor /u was given, which leads to the last logging
                // branch with an empty operationName.
                SpoolerHelper.GenericResult result = null;
                string operationName = "";
                if (installSoftware)
                {
                    SpoolerHelper instance = new SpoolerHelper();
                    // The same name is passed for both name parameters.
                    result = instance.ManageVirtualPrinter(printerName, printerName, true);
                    operationName = "Installazione";
                }
                else if (uninstallSoftware)
                {
                    SpoolerHelper instance = new SpoolerHelper();
                    result = instance.ManageVirtualPrinter(printerName, printerName, false);
                    operationName = "Disinstallazione";
                }
                if ((result != null) && (!result.Success))
                    LogWriter.WriteLog(operationName + " virtual printer " + printerName + " non riuscita: " + result.Method + " " + result.Message + " " + result.Exception);
                else if ((result != null) && (result.Success))
                    LogWriter.WriteLog(operationName + " virtual printer " + printerName + " completata con successo");
                else
                    LogWriter.WriteLog(operationName + "Installazione virtual printer " + printerName + " non eseguita.");
            }
            catch (Exception exception)
            {
                // The flags tell which phase failed, and the inner exception's message is logged
                // on its own line when one exists.
                if (installSoftware == true)
                    LogWriter.WriteLog("Errore in fase di installazione: " + exception.Message);
                else if (uninstallSoftware == true)
                    LogWriter.WriteLog("Errore in fase di disinstallazione: " + exception.Message);
                if (exception.InnerException != null)
                    LogWriter.WriteLog(exception.InnerException.Message);
            }
        }
    }
}
