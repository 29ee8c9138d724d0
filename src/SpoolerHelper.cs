/*
 * Wraps the Windows print spooler API to report the local printer-driver folder and to add or
 * delete a printer that prints to the FILE: port. Each public method makes one or two P/Invoke
 * calls and returns a GenericResult. When a call fails, Failure captures the last Win32 error
 * right away, before any later native call can overwrite it.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Text;

namespace TelmeTia
{
    public class SpoolerHelper
    {
        /// <summary>
        /// Success stays false unless set. Method names the failing Win32 call and is null on
        /// success. For GetPrinterDirectory, Message holds the folder path on success.
        /// </summary>
        public class GenericResult
        {
            public bool Success;
            public string Method;
            public string Message;
            public Exception Exception;
        }

        /// <summary>
        /// Field order and sequential Unicode layout must match the native PRINTER_INFO_2, so the
        /// strings marshal as wide-character pointers. Unset fields stay null or zero.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        struct PRINTER_INFO_2
        {
            public string pServerName, pPrinterName, pShareName, pPortName, pDriverName, pComment, pLocation;
            public IntPtr pDevMode;
            public string pSepFile, pPrintProcessor, pDatatype, pParameters;
            public IntPtr pSecurityDescriptor;
            public uint Attributes, Priority, DefaultPriority, StartTime, UntilTime, Status, cJobs, AveragePPM;
        }

        /// <summary>
        /// pDatatype and pDevMode are left zero, so only DesiredAccess is supplied to OpenPrinter.
        /// </summary>
        struct PRINTER_DEFAULTS
        {
            public IntPtr pDatatype, pDevMode;
            public int DesiredAccess;
        }

        /// <summary>
        /// DeletePrinter needs a handle opened with delete access, which this full-access mask
        /// includes.
        /// </summary>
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
            StringBuilder directory = new StringBuilder(260);
            // cbBuf is in bytes, so 260 UTF-16 chars give 520. Null name and environment ask for
            // the local machine's current environment.
            if (!GetPrinterDriverDirectory(null, null, 1, directory, directory.Capacity * 2, out _))
                return Failure("GetPrinterDriverDirectory");
            return new GenericResult { Success = true, Message = directory.ToString() };
        }

        public GenericResult ManageVirtualPrinter(string printerName, string driverName, bool install)
        {
            IntPtr printer;
            if (install)
            {
                PRINTER_INFO_2 info = new PRINTER_INFO_2 { pPrinterName = printerName, pDriverName = driverName, pPortName = "FILE:", pPrintProcessor = "winprint", pDatatype = "RAW" };
                // A null server name adds the printer on the local machine. A non-zero handle
                // means it was created.
                printer = AddPrinter(null, 2, ref info);
                if (printer == IntPtr.Zero)
                    return Failure("AddPrinter");
                // The handle is only proof of creation, so it is closed at once.
                ClosePrinter(printer);
                return new GenericResult { Success = true };
            }
            PRINTER_DEFAULTS defaults = new PRINTER_DEFAULTS { DesiredAccess = PRINTER_ALL_ACCESS };
            if (!OpenPrinter(printerName, out printer, ref defaults))
                return Failure("OpenPrinter");
            // The result, including any DeletePrinter error, is built before ClosePrinter runs, so
            // its last error cannot replace the delete error.
            GenericResult result = DeletePrinter(printer) ? new GenericResult { Success = true } : Failure("DeletePrinter");
            ClosePrinter(printer);
            return result;
        }

        static GenericResult Failure(string method)
        {
            // This must run straight after the failing call, because SetLastError keeps only the
            // most recent native error.
            Win32Exception exception = new Win32Exception(Marshal.GetLastWin32Error());
            return new GenericResult { Method = method, Message = exception.Message, Exception = exception };
        }
    }
}
