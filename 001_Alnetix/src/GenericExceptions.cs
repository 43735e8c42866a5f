using System;
using System.IO;
using System.Threading;
using System.Windows.Forms;

namespace Alnetix
{
    /// <summary>
    /// The program's exception log. Caught exceptions are written to it by LogException, and
    /// unhandled ones are written to it before the program ends.
    /// </summary>
    public static class GenericExceptions
    {
        const string EXCEPTION_LOG_FILE = "exceptions.log";

        static StreamWriter logFile;

        /// <summary>
        /// Opens the log in the data folder and hooks the unhandled exception events. Runs first
        /// in Main, before any window exists.
        /// </summary>
        /// <param name="dataPath">The data folder, ending in a path separator.</param>
        public static void InitializeExceptions(string dataPath)
        {
            // The log is optional. On failure logFile stays null, and LogException writes nothing.
            try
            {
                logFile = new StreamWriter(File.Open(dataPath + EXCEPTION_LOG_FILE, FileMode.Append));
                logFile.WriteLine();
                logFile.WriteLine("----------------------------");
                logFile.WriteLine("Alnetix Exception Log");
                logFile.Write("Started: ");
                logFile.WriteLine(DateTime.Now.ToString());
                logFile.WriteLine("----------------------------");
                logFile.Flush();
            }
            catch (Exception)
            {
                logFile = null;
            }

            // Exceptions on other threads, and any that leave Main.
            AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;
            // Exceptions inside the window message loop. Once logged, the program closes.
            Application.ThreadException += Application_ThreadException;
        }

        /// <summary>
        /// Appends the exception, with the time, to the log.
        /// </summary>
        /// <param name="e">The exception to log.</param>
        public static void LogException(Exception e)
        {
            if (logFile != null)
            {
                logFile.Write("[");
                logFile.Write(DateTime.Now.ToString());
                logFile.Write("]\t");
                logFile.WriteLine(e.ToString());
                // Flushed after every entry, so the entry is on disk even if the process dies next.
                logFile.Flush();
            }
        }

        private static void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            LogException((Exception)e.ExceptionObject);
        }

        private static void Application_ThreadException(object sender, ThreadExceptionEventArgs e)
        {
            LogException(e.Exception);
            Application.Exit();
        }
    }
}
