using System;
namespace TelmeTia
{
    class Program
    {
        static void Main(string[] args)
        {
            bool __installSoftware;
            bool __uninstallSoftware;
            string __printerName = "MelleNixVirtualPrinter";
            __installSoftware = false;
            __uninstallSoftware = false;

            int index = -1;
            foreach (string arg in args)
            {
                index++;
                LogWriter.WriteLog(arg);
                // /i and /u cancel each other, so the last one given decides the operation.
                if (arg == "/i")
                {
                    __installSoftware = true;
                    __uninstallSoftware = false;
                    continue;
                }
                if (arg == "/u")
                {
                    __installSoftware = false;
                    __uninstallSoftware = true;
                    continue;
                }
                // Any /brand= argument ends parsing, so arguments after it, including /i, /u or
                // /GetPrinterDirectory, are ignored; put it last.
                if (arg.StartsWith("/brand=", StringComparison.Ordinal))
                {
                    string brand = args[index];
                    // Drops the seven characters of "/brand=", leaving only the value.
                    brand = brand.Substring(7, brand.Length - 7);
                    if (brand == "SYVOMEX")
                    {
                        __printerName = "EvleTecDossierVirtualPrinter";
                        break;
                    }
                    break;
                }
                // Runs as soon as it is seen, once per occurrence, before any install or
                // uninstall.
                if (arg == "/GetPrinterDirectory")
                {
                    SpoolerHelper __virtualPrinterInstaller = new SpoolerHelper();
                    SpoolerHelper.GenericResult __result = __virtualPrinterInstaller.GetPrinterDirectory();
                    Console.WriteLine("/GetPrinterDirectory=" + __result.Message);
                }

            }


            try
            {

                SpoolerHelper.GenericResult __result = null;
                string __operationResult = "";
                if (__installSoftware)
                {
                    SpoolerHelper __instance = new SpoolerHelper();
                    // The same name is passed as both arguments; true installs and false removes.
                    __result = __instance.ManageVirtualPrinter(__printerName, __printerName, true);
                    __operationResult = "Installazione";
                }
                else if (__uninstallSoftware)
                {
                    SpoolerHelper __instance = new SpoolerHelper();
                    __result = __instance.ManageVirtualPrinter(__printerName, __printerName, false);
                    __operationResult = "Disinstallazione";
                }
                // A null result means neither /i nor /u was given, so the operation label is still
                // empty.
                if ((__result != null) && (!__result.Success))
                    LogWriter.WriteLog(__operationResult + " virtual printer " + __printerName + " non riuscita: " + __result.Method + " " + __result.Message + " " + __result.Exception);
                else if ((__result != null) && (__result.Success))
                    LogWriter.WriteLog(__operationResult + " virtual printer " + __printerName + " completata con successo");
                else
                    LogWriter.WriteLog(__operationResult + "Installazione virtual printer " + __printerName + " non eseguita.");
            }
            catch (Exception __exception)
            {
                // An exception is logged with a phase label only when /i or /u was given.
                if (__installSoftware == true)
                    LogWriter.WriteLog("Errore in fase di installazione: " + __exception.Message);
                else if (__uninstallSoftware == true)
                    LogWriter.WriteLog("Errore in fase di disinstallazione: " + __exception.Message);
                if (__exception.InnerException != null)
                    LogWriter.WriteLog(__exception.InnerException.Message);
            }
        }
    }
}
