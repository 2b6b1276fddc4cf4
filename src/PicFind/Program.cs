using System;
using System.Windows.Forms;
using ErrorLogging;

namespace PicFind
{
	/// <summary>
	/// Started by the scanning station as PicFind.exe &lt;scan file&gt; &lt;JPEG quality&gt; &lt;dpi&gt;.
	/// The exit code is the one MainWindow.Close_PicFind stores in exitCode.
	/// </summary>
	static class Program
	{
		public static int exitCode = 0;

		[STAThread]
		static int Main(string[] args)
		{
			// Every handled and unhandled error goes to the station's error log.
			ExceptionLogger exceptionLogger = new ExceptionLogger();
			exceptionLogger.AddLogger(new TextFileLogger());

			Application.EnableVisualStyles();
			Application.Run(new MainWindow(args[0], args[1], args[2]));
			return exitCode;
		}
	}
}
