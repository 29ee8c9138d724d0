using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Text;

namespace TelmeTia
{
    public class SpoolerHelper
    {
        public class GenericResult
        {
            public bool Success;
            public string Method;
            public string Message;
            public Exception Exception;
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        struct PRINTER_INFO_2
        {
            public string pServerName, pPrinterName, pShareName, pPortName, pDriverName, pComment, pLocation;
            public IntPtr pDevMode;
            public string pSepFile, pPrintProcessor, pDatatype, pParameters;
            public IntPtr pSecurityDescriptor;
            public uint Attributes, Priority, DefaultPriority, StartTime, UntilTime, Status, cJobs, AveragePPM;
        }

        struct PRINTER_DEFAULTS
        {
            public IntPtr pDatatype, pDevMode;
            public int DesiredAccess;
        }

        const int PRINTER_ALL_ACCESS = 0x000F000C;

        [DllImport("winspool.drv", EntryPoint = "GetPrinterDriverDirectoryW", SetLastError = true, CharSet = CharSet.Unicode)]
        static extern bool GetPrinterDriverDirectory(string pName, string pEnvironment, int Level, StringBuilder pDriverDirectory, int cbBuf, out int pcbNeeded);
        [DllImport("winspool.drv", EntryPoint = "AddPrinterW", SetLastError = true, CharSet = CharSet.Unicode)]
        static extern IntPtr AddPrinter(string pName, int Level, ref PRINTER_INFO_2 pPrinter);
        [DllImport("winspool.drv", EntryPoint = "OpenPrinterW", SetLastError = true, CharSet = CharSet.Unicode)]
        static extern bool OpenPrinter(string pPrinterName, out IntPtr phPrinter, ref PRINTER_DEFAULTS pDefault);
        [DllImport("winspool.drv", SetLastError = true)]
        static extern bool DeletePrinter(IntPtr hPrinter);
        [DllImport("winspool.drv", SetLastError = true)]
        static extern bool ClosePrinter(IntPtr hPrinter);

        public GenericResult GetPrinterDirectory()
        {
            StringBuilder __directory = new StringBuilder(260);
            if (!GetPrinterDriverDirectory(null, null, 1, __directory, __directory.Capacity * 2, out int __needed))
                return Failure("GetPrinterDriverDirectory");
            return new GenericResult { Success = true, Message = __directory.ToString() };
        }

        public GenericResult ManageVirtualPrinter(string printerName, string driverName, bool install)
        {
            IntPtr __printer;
            if (install)
            {
                PRINTER_INFO_2 __info = new PRINTER_INFO_2 { pPrinterName = printerName, pDriverName = driverName, pPortName = "FILE:", pPrintProcessor = "winprint", pDatatype = "RAW" };
                __printer = AddPrinter(null, 2, ref __info);
                if (__printer == IntPtr.Zero)
                    return Failure("AddPrinter");
                ClosePrinter(__printer);
                return new GenericResult { Success = true };
            }
            PRINTER_DEFAULTS __defaults = new PRINTER_DEFAULTS { DesiredAccess = PRINTER_ALL_ACCESS };
            if (!OpenPrinter(printerName, out __printer, ref __defaults))
                return Failure("OpenPrinter");
            GenericResult __result = DeletePrinter(__printer) ? new GenericResult { Success = true } : Failure("DeletePrinter");
            ClosePrinter(__printer);
            return __result;
        }

        static GenericResult Failure(string method)
        {
            Win32Exception __exception = new Win32Exception(Marshal.GetLastWin32Error());
            return new GenericResult { Method = method, Message = __exception.Message, Exception = __exception };
        }
    }
}
