/*
 * Sends raw bytes to a Windows printer through the spooler API in winspool.drv. The constructor
 * opens a printer handle by name, and that handle is kept for the object's lifetime. Each Write
 * wraps its bytes in a separate spooler document with one page, marked with the RAW data type so
 * the spooler passes them through unformatted. Dispose closes the handle. Unlike the stream-based
 * printers, it overrides Write instead of setting a Writer.
 */
using System;
using System.Runtime.InteropServices;
using System.Threading.Tasks;

namespace FenteDex.Helpers.EscPos.Printers
{
#pragma warning disable CA1401 // P/Invokes should not be visible
    public class RawPrinter : BasePrinter
    {
        #region External Functions

        [DllImport("winspool.Drv", EntryPoint = "ClosePrinter", SetLastError = true, ExactSpelling = true, CallingConvention = CallingConvention.StdCall)]
        private static extern bool ClosePrinter(IntPtr hPrinter);

        [DllImport("winspool.Drv", EntryPoint = "EndDocPrinter", SetLastError = true, ExactSpelling = true, CallingConvention = CallingConvention.StdCall)]
        private static extern bool EndDocPrinter(IntPtr hPrinter);

        [DllImport("winspool.Drv", EntryPoint = "EndPagePrinter", SetLastError = true, ExactSpelling = true, CallingConvention = CallingConvention.StdCall)]
        private static extern bool EndPagePrinter(IntPtr hPrinter);

        [DllImport("winspool.Drv", EntryPoint = "OpenPrinterA", SetLastError = true, CharSet = CharSet.Ansi, ExactSpelling = true, CallingConvention = CallingConvention.StdCall)]
        private static extern bool OpenPrinter(
            [MarshalAs(UnmanagedType.LPStr)] string szPrinter, ref IntPtr hPrinter, IntPtr pd);

        [DllImport("winspool.Drv", EntryPoint = "StartDocPrinterA", SetLastError = true, CharSet = CharSet.Ansi, ExactSpelling = true, CallingConvention = CallingConvention.StdCall)]
        private static extern bool StartDocPrinter(IntPtr hPrinter, Int32 level,
            [In, MarshalAs(UnmanagedType.LPStruct)] DOCINFOA di);

        [DllImport("winspool.Drv", EntryPoint = "StartPagePrinter", SetLastError = true, ExactSpelling = true, CallingConvention = CallingConvention.StdCall)]
        private static extern bool StartPagePrinter(IntPtr hPrinter);

        [DllImport("winspool.Drv", EntryPoint = "WritePrinter", SetLastError = true, ExactSpelling = true, CallingConvention = CallingConvention.StdCall)]
        private static extern bool WritePrinter(IntPtr hPrinter, IntPtr pBytes, Int32 dwCount, ref Int32 dwWritten);

        #endregion

        #region Structure and API declarations:

        /// <summary>
        /// Managed mirror of the Win32 DOC_INFO_1A structure that StartDocPrinter takes at level 1.
        /// The fields must stay in this order and stay ANSI strings to match the native layout.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        public class DOCINFOA
        {
            [MarshalAs(UnmanagedType.LPStr)]
            public string pDocName;
            [MarshalAs(UnmanagedType.LPStr)]
            public string pOutputFile;
            [MarshalAs(UnmanagedType.LPStr)]
            public string pDataType;
        }
        #endregion

        /// <summary>
        /// Handle written by OpenPrinter and used by every later spooler call.
        /// </summary>
        private IntPtr _hPrinter = new IntPtr(0);

        private readonly string _printerName;

        private bool _isOpen = false;

        /// <summary>
        /// A failed open does not throw here. It leaves _isOpen false, and the failure surfaces as
        /// an exception on the first Write.
        /// </summary>
        public RawPrinter(string printername)
        {
            _printerName = printername;
            _isOpen = OpenPrinter(_printerName.Normalize(), ref _hPrinter, IntPtr.Zero);
        }

        /// <summary>
        /// If the handle never opened, or any spooler step up to WritePrinter reports failure,
        /// printOk stays false and the method throws with the last Win32 error code. EndPagePrinter
        /// and EndDocPrinter still run after a failed write, so the started job is closed.
        /// </summary>
        public override void Write(byte[] bytes)
        {
            var dwWritten = 0;

            var di = new DOCINFOA();
            var printOk = false;
            di.pDocName = "Evnobex_Printer";
            di.pDataType = "RAW";

            if (_isOpen)
            {
                // WritePrinter takes a raw pointer, so the managed array is copied to unmanaged
                // memory first; that copy is freed below once the document has ended.
                var unmanagedBytes = GetBytesPtr(bytes);
                var count = Convert.ToInt32(bytes.Length);

                if (StartDocPrinter(_hPrinter, 1, di))
                {
                    if (StartPagePrinter(_hPrinter))
                    {
                        printOk = WritePrinter(_hPrinter, unmanagedBytes, count, ref dwWritten);
                        EndPagePrinter(_hPrinter);
                    }
                    EndDocPrinter(_hPrinter);
                }

                Marshal.FreeCoTaskMem(unmanagedBytes);
            }

            if (!printOk)
            {
                var win32Error = Marshal.GetLastWin32Error();
                throw new Exception($"Erro ao enviar documento para impressora: ({win32Error}");
            }
        }

        protected override void OverridableDispose()
        {
            ClosePrinter(_hPrinter);
            Task.Delay(250).Wait();
        }

        /// <summary>
        /// Allocates bytes.Length bytes with AllocCoTaskMem and copies the array into them. The
        /// caller owns the block and must release it with FreeCoTaskMem, as Write does.
        /// </summary>
        private IntPtr GetBytesPtr(byte[] bytes)
        {
            var unmanagedBytes = new IntPtr(0);
            var byteLength = 0;

            byteLength = Convert.ToInt32(bytes.Length);
            unmanagedBytes = Marshal.AllocCoTaskMem(byteLength);
            Marshal.Copy(bytes, 0, unmanagedBytes, byteLength);
            return unmanagedBytes;
        }
    }
#pragma warning restore CA1401 // P/Invokes should not be visible
}
