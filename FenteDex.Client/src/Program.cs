/*
 * Starts the Windows Forms client as a single instance. It registers the Syncfusion license, sets
 * up visual styles, and runs a message loop only if the named mutex is acquired, otherwise it
 * exits. The main form is created but not passed to Application.Run, so the loop runs until
 * Application.Exit is called. On exit the form is disposed and the shared shutDown event is set.
 * Any exception reaching Main is written to the Windows event log with a numbered frame list.
 */
using System;
using System.Diagnostics;
using System.Runtime.ExceptionServices;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using FenteDex.Library;
using FenteDex.Library.Extensions;

namespace FenteDex.Client
{
    static class Program
    {
        private const String SyncfusionLicenseKey = "YOUR_SYNCFUSION_LICENSE_KEY";
        private static formMain form;

        /// <summary>
        /// Ponto de entrada principal para o aplicativo.
        /// </summary>
        [STAThread]
        [HandleProcessCorruptedStateExceptions]
        static void Main(String[] args)
        {
            try
            {
                Syncfusion.Licensing.SyncfusionLicenseProvider.RegisterLicense(SyncfusionLicenseKey);
                Application.EnableVisualStyles();
                Application.SetCompatibleTextRenderingDefault(false);

                // The mutex is created already owned when its name is new, so a zero-timeout
                // WaitOne succeeds at once. While another process holds it, the wait fails and
                // this process exits.
                if (singleton.WaitOne(TimeSpan.Zero, true))
                {
                    form = new formMain();

                    Application.ApplicationExit += Application_ApplicationExit;
                    Application.Run();
                }
                else
                    Application.Exit();
            }
            catch (Exception e)
            {
                String title = $"{e.FullMessageException()}";
                // Passing true requests file information, but without debug symbols the line and
                // column print as 0.
                StackTrace st = new StackTrace(e, true);
                var stb = new StringBuilder();
                stb.AppendLine("=> Traces:");

                var i = 0;
                foreach (var frame in st.GetFrames())
                    stb.AppendLine($"   {i++}-{frame.ClassName()} (M:{frame.MethodOrFunction()} L: {frame.LineNumber()} C:{frame.ColunaNumber()})");

                EventLog.WriteEntry("Evnobex", $"{title}\n\n{stb}", EventLogEntryType.Error);
            }
        }

        private static void Application_ApplicationExit(object sender, EventArgs e)
        {
            if (form != null) form.Dispose();
            // Signals any thread waiting on shutDown that the application is closing.
            shutDown.Set();
        }

        static String ClassName(this StackFrame value) => value.GetMethod()?.ReflectedType?.FullName ?? String.Empty;
        static String MethodOrFunction(this StackFrame value) => value.GetMethod().Name;
        static int LineNumber(this StackFrame value) => value.GetFileLineNumber();
        static int ColunaNumber(this StackFrame value) => value.GetFileColumnNumber();
        /// <summary>
        /// Created with initial ownership and kept in a static field so it stays referenced for the
        /// life of the process.
        /// </summary>
        private static Mutex singleton = new Mutex(true, "Evnobex.Client");

        public static ManualResetEvent shutDown = new ManualResetEvent(false);
    }
}
