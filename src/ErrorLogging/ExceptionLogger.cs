namespace ErrorLogging
{
    using System;
    using System.Collections.Generic;
    using System.Text;
    using System.Threading;
    using System.Windows.Forms;
    using System.Resources;
    using System.Reflection;

    /// <summary>
    /// Registers for both unhandled-exception paths, logs to every added logger, shows a warning
    /// and closes the application; loggers are static, so they are shared across instances.
    /// </summary>
    public class ExceptionLogger
    {
        /// <summary>
        /// Resource strings come from the named resource set in the executing assembly, so a
        /// missing key makes GetString return null and the caption loses that part.
        /// </summary>
        System.Resources.ResourceManager rm = new System.Resources.ResourceManager("PicFind.Properties.Resources", System.Reflection.Assembly.GetExecutingAssembly());

        /// <summary>
        /// List of current loggers
        /// </summary>
        private static List<LoggerImplementation> loggers;

        /// <summary>
        /// Default constuctor
        /// Adds function calls to the application exception events
        /// </summary>
        public ExceptionLogger()
        {
            Application.ThreadException += new System.Threading.ThreadExceptionEventHandler(this.OnThreadException);
            AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(this.OnUnhandledException);

            // Assigning the static list here means a second ExceptionLogger drops every logger
            // added before it.
            loggers = new List<LoggerImplementation>();
        }

        /// <summary>
        /// Add loggers to the log attemps on an exception.
        /// </summary>
        /// <param name="logger"> The logger to add </param>
        public void AddLogger(LoggerImplementation logger)
        {
            loggers.Add(logger);
        }

        /// <summary>
        /// Executes the logging methods on the exception
        /// </summary>
        /// <param name="e"> exception </param>
        private void HandleException(Exception e)
        {
            // The caption is built from two resource strings around the fixed code 5001, so every
            // unhandled error reports the same code.
            LogException(string.Format(rm.GetString("String46") + " {0} - " + rm.GetString("String45"), 5001), e);
            MessageBox.Show(e.Message, string.Format(rm.GetString("String46") + " {0} - " + rm.GetString("String45"), 5001), MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }

        /// <summary>
        /// Write the threadexception to the exception handler
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnThreadException(object sender, System.Threading.ThreadExceptionEventArgs e)
        {
            this.HandleException(e.Exception);
            // Only UI-thread exceptions arrive here; the application closes with code 1 after
            // handling.
            PicFind.MainWindow.Close_PicFind(1);
        }

        /// <summary>
        /// Write the unhandled exception to the exception hanndler
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnUnhandledException(object sender, System.UnhandledExceptionEventArgs e)
        {
            // ExceptionObject is typed as object, so a non-Exception thrown value fails this cast.
            this.HandleException((Exception)e.ExceptionObject);
            PicFind.MainWindow.Close_PicFind(1);
        }

        /// <summary>
        /// Creates an exception stack string for the logger
        /// </summary>
        /// <param name="e"> exception </param>
        /// <returns> The exception stack </returns>
        private static string GetExceptionStack(Exception e)
        {
            StringBuilder returnString = new StringBuilder();

            // Each line is indented by three spaces so the type and message stand apart from the
            // stack trace.
            returnString.AppendLine("   " + e.GetType().ToString());
            returnString.AppendLine("   " + e.Message);
            // StackTrace is null for an exception that was never thrown, so it is skipped then.
            if (e.StackTrace != null)
                returnString.AppendLine(e.StackTrace);

            return returnString.ToString();
        }

        /// <summary>
        /// Writes the exception to all the loggers
        /// </summary>
        /// <param name="exception"></param>
        public static void LogException(Exception exception)
        {
            LogException("", exception);
        }

        /// <summary>
        /// Writes a debug message to all the loggers
        /// </summary>
        /// <param name="source"> The source message </param>
        public static void LogException(string source)
        {
            StringBuilder message = new StringBuilder();

            // The timestamp has millisecond precision, e.g. 2024/01/05 13:07:09.042, to order
            // entries written close together.
            message.AppendLine("\"" + DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss.fff") + " DebugLog :  - " + source + "\"");
            message.AppendLine("");

            // Loggers run in the order added; an exception from one stops the rest.
            for (int i = 0; i < loggers.Count; i++)
            {
                loggers[i].LogError(message.ToString());
            }
        }

        /// <summary>
        /// Writes the exception with its source message to all the loggers
        /// </summary>
        /// <param name="source"> The source message </param>
        /// <param name="exception"></param>
        public static void LogException(string source, Exception exception)
        {
            // TargetSite is null when there is no stack trace (as for a DllNotFoundException from
            // a P/Invoke under Mono), and ReflectedType can be null; either leaves its part empty.
            string targetSite = exception.TargetSite?.Name;
            string module = exception.TargetSite?.ReflectedType?.Name;

            StringBuilder message = new StringBuilder();

            message.AppendLine("\"" + DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss.fff") + " : " + module + "." + targetSite + " - " + source + "\"");

            // The inner exception is written before the outer one, with only one level of nesting
            // shown.
            if (exception.InnerException != null)
            {
                message.AppendLine("");
                message.AppendLine("Inner Exception:   ");
                message.AppendLine(GetExceptionStack(exception.InnerException));
            }

            message.AppendLine("");
            message.AppendLine("Exception:   ");
            message.Append(GetExceptionStack(exception));
            message.AppendLine("");

            for (int i = 0; i < loggers.Count; i++)
            {
                loggers[i].LogError(message.ToString());
            }
        }
    }
}
