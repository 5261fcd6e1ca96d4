/*
 * Writes one-line, timestamped console messages that start with a bracketed label such as [ERROR]
 * or [JOB:...], and most of them print in a color chosen for their label. A colored method saves
 * the current foreground color, switches it for a single WriteLine and then puts the saved color
 * back, so the caller's own console color survives. Every method catches any exception and sends
 * only its message to System.Diagnostics.Debug, so console errors do not reach the caller.
 * LogHeader builds on LogSeparator, which is why the separator lines take the header's color.
 */
using System;

namespace Evnobex.FuelMonitor.Api.Helpers
{
    /// <summary>
    /// Logger otimizado para exibição detalhada no console
    /// Facilita acompanhamento e debug da comunicação
    /// </summary>
    public static class ConsoleLogger
    {
        /// <summary>
        /// Exibe mensagem informativa com destaque
        /// </summary>
        public static void LogStartup(string message)
        {
            // Every method repeats this try/catch, so console failures stay inside the logger.
            // Debug.WriteLine is conditional on DEBUG, so in builds without that symbol the error
            // disappears without a trace.
            try
            {
                // The color is saved before it is changed, so the caller's color is restored after
                // the line is written, not a fixed default.
                var originalColor = Console.ForegroundColor;
                Console.ForegroundColor = ConsoleColor.Cyan;
                // The timestamp is local time in 24-hour form with no date, e.g. 14:05:09, so
                // lines from different days look alike.
                Console.WriteLine($"[STARTUP] {System.DateTime.Now:HH:mm:ss} - {message}");
                Console.ForegroundColor = originalColor;
            }
            catch (Exception ex)
            {
                System.Diagnostics.Debug.WriteLine($"[ConsoleLogger] Erro ao logar startup: {ex.Message}");
            }
        }

        /// <summary>
        /// Exibe mensagem de sucesso
        /// </summary>
        public static void LogSuccess(string message)
        {
            try
            {
                var originalColor = Console.ForegroundColor;
                Console.ForegroundColor = ConsoleColor.Green;
                Console.WriteLine($"[SUCCESS] {System.DateTime.Now:HH:mm:ss} - {message}");
                Console.ForegroundColor = originalColor;
            }
            catch (Exception ex)
            {
                System.Diagnostics.Debug.WriteLine($"[ConsoleLogger] Erro ao logar sucesso: {ex.Message}");
            }
        }

        /// <summary>
        /// Exibe mensagem de aviso
        /// </summary>
        public static void LogWarning(string message)
        {
            try
            {
                var originalColor = Console.ForegroundColor;
                Console.ForegroundColor = ConsoleColor.Yellow;
                Console.WriteLine($"[WARNING] {System.DateTime.Now:HH:mm:ss} - {message}");
                Console.ForegroundColor = originalColor;
            }
            catch (Exception ex)
            {
                System.Diagnostics.Debug.WriteLine($"[ConsoleLogger] Erro ao logar warning: {ex.Message}");
            }
        }

        /// <summary>
        /// Exibe mensagem de erro
        /// </summary>
        public static void LogError(string message)
        {
            try
            {
                var originalColor = Console.ForegroundColor;
                Console.ForegroundColor = ConsoleColor.Red;
                Console.WriteLine($"[ERROR] {System.DateTime.Now:HH:mm:ss} - {message}");
                Console.ForegroundColor = originalColor;
            }
            catch (Exception ex)
            {
                System.Diagnostics.Debug.WriteLine($"[ConsoleLogger] Erro ao logar error: {ex.Message}");
            }
        }

        /// <summary>
        /// Exibe mensagem informativa
        /// </summary>
        public static void LogInfo(string message)
        {
            try
            {
                // Unlike the other levels, this one sets no color, so the line uses whatever
                // foreground color the console currently has.
                Console.WriteLine($"[INFO] {System.DateTime.Now:HH:mm:ss} - {message}");
            }
            catch (Exception ex)
            {
                System.Diagnostics.Debug.WriteLine($"[ConsoleLogger] Erro ao logar info: {ex.Message}");
            }
        }

        /// <summary>
        /// Exibe mensagem de monitor (SignalR)
        /// </summary>
        public static void LogMonitor(string message, Guid? monitorId = null)
        {
            try
            {
                var originalColor = Console.ForegroundColor;
                Console.ForegroundColor = ConsoleColor.Magenta;
                
                // The default ToString of a Guid gives the 36-character hyphenated form, and
                // Substring(0, 8) keeps only its first group, so 3f2a9c1e-... prints as
                // [MONITOR:3f2a9c1e]. A null id gives the bare [MONITOR] tag.
                var monitorInfo = monitorId.HasValue 
                    ? $"[MONITOR:{monitorId.ToString()!.Substring(0, 8)}]" 
                    : "[MONITOR]";
                
                Console.WriteLine($"{monitorInfo} {System.DateTime.Now:HH:mm:ss} - {message}");
                Console.ForegroundColor = originalColor;
            }
            catch (Exception ex)
            {
                System.Diagnostics.Debug.WriteLine($"[ConsoleLogger] Erro ao logar monitor: {ex.Message}");
            }
        }

        /// <summary>
        /// Exibe mensagem de job
        /// </summary>
        public static void LogJob(string message, string jobId = null)
        {
            try
            {
                var originalColor = Console.ForegroundColor;
                Console.ForegroundColor = ConsoleColor.DarkCyan;
                
                // Null and empty ids both give [JOB]. An id longer than 8 characters is cut to its
                // first 8, so "job-20481-a" becomes [JOB:job-2048]. A shorter id prints whole, so
                // Substring never runs past its end.
                var jobInfo = !string.IsNullOrEmpty(jobId) 
                    ? $"[JOB:{(jobId.Length > 8 ? jobId.Substring(0, 8) : jobId)}]" 
                    : "[JOB]";
                
                Console.WriteLine($"{jobInfo} {System.DateTime.Now:HH:mm:ss} - {message}");
                Console.ForegroundColor = originalColor;
            }
            catch (Exception ex)
            {
                System.Diagnostics.Debug.WriteLine($"[ConsoleLogger] Erro ao logar job: {ex.Message}");
            }
        }

        /// <summary>
        /// Exibe linha separadora
        /// </summary>
        public static void LogSeparator(char character = '=', int length = 80)
        {
            try
            {
                // A length of 0 prints an empty line. A negative length makes the string
                // constructor throw, and the catch reduces that to a debug message.
                Console.WriteLine(new string(character, length));
            }
            catch (Exception ex)
            {
                System.Diagnostics.Debug.WriteLine($"[ConsoleLogger] Erro ao logar separator: {ex.Message}");
            }
        }

        /// <summary>
        /// Exibe cabeçalho formatado
        /// </summary>
        public static void LogHeader(string title)
        {
            try
            {
                var originalColor = Console.ForegroundColor;
                Console.ForegroundColor = ConsoleColor.White;
                // LogSeparator does not change the color, so both rules print in the white set
                // just above, with the title indented two spaces between them.
                LogSeparator('=', 80);
                Console.WriteLine($"  {title}");
                LogSeparator('=', 80);
                Console.ForegroundColor = originalColor;
            }
            catch (Exception ex)
            {
                System.Diagnostics.Debug.WriteLine($"[ConsoleLogger] Erro ao logar header: {ex.Message}");
            }
        }
    }
}
