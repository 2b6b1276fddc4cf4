using System;
using System.Collections.Generic;
using System.IO;
using Utilities;

namespace ErrorLogging
{
    public abstract class LoggerImplementation 
    {
        public abstract void LogError(string error);
    }

    /// <summary>
    /// Writes each error into a text log inside the station's configured picture folder and keeps
    /// only the newest entries.
    /// </summary>
    public class TextFileLogger : LoggerImplementation
    {

        // folder and ini file to check for existence.
        const string SCANNER_DRIVER_SUBFOLDER = "\\kds_kodak";
        const string APP_INI_FILENAME = "\\PrintScan.ini";

        // defaults in case ini file does not contain them.
        const string DEFAULT_TARGET_PATH = @"C:\Scanned_Pictures";

        // keys
        const string MACHINE_INFO = "Machine_Info";
        const string TARGET_PATH = "Target_Path";

        public override void LogError(string error)
        {
            string commonApplicationDataPath = System.Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
            string machineNumber = "5080";   // default
            string baseAppSubfolder = @"\Picture Saver System";

            // Station folders are probed in the order 5080, PS50, PS80. If none of them holds the
            // ini, PS55 is assumed without checking, and its ini path is still used below.
            bool app5080exists = File.Exists(commonApplicationDataPath + SCANNER_DRIVER_SUBFOLDER + baseAppSubfolder + APP_INI_FILENAME);
            if (!app5080exists)
            {
                machineNumber = "50";
                baseAppSubfolder = "\\Picture Saver System PS" + machineNumber;

                app5080exists = File.Exists(commonApplicationDataPath + SCANNER_DRIVER_SUBFOLDER + baseAppSubfolder + APP_INI_FILENAME);

                if(!app5080exists)
                {
                    machineNumber = "80";
                    baseAppSubfolder = "\\Picture Saver System PS" + machineNumber;

                    app5080exists = File.Exists(commonApplicationDataPath + SCANNER_DRIVER_SUBFOLDER + baseAppSubfolder + APP_INI_FILENAME);
                    if (!app5080exists)
                    {
                        machineNumber = "55";
                        baseAppSubfolder = "\\Picture Saver System PS" + machineNumber;
                    }
                }
            }

            // Example: machine "50" gives "\PS50ErrorLog.txt", which is appended to the target
            // folder.
            string fileName = "\\PS" + machineNumber + "ErrorLog.txt";

            // load values from ini to file path.
            IniFile app5080IniFile = new IniFile(commonApplicationDataPath + SCANNER_DRIVER_SUBFOLDER + baseAppSubfolder + APP_INI_FILENAME);
            string filePath = app5080IniFile.IniReadValue(MACHINE_INFO, TARGET_PATH, DEFAULT_TARGET_PATH);

            // A key that is present but empty falls back to the default folder as well.
            if (filePath == "")
            {
                filePath = DEFAULT_TARGET_PATH;
            }

            filePath = filePath + fileName;                     // appends filename.

            List<string> existingErrors = new List<string>();

            // Only one thread can possibly be inside a lock for a given object at once.
            lock (this)
            {
                if (File.Exists(filePath))
                {
                    StreamReader reader = new StreamReader(filePath);
                    using (reader)
                    {
                        string line = null;
                        do
                        {
                            // Read in and store all lines; the null at the end is no line.
                            line = reader.ReadLine();
                            if (line != null)
                                existingErrors.Add(line);
                        } while (line != null);
                    }
                }

                int offset = 0;
                // Keeps at most the last 1000 entries that were read. For example, 1250 entries
                // give an offset of 250, so entries 250 to 1249 are written back before the new
                // error.
                if (existingErrors.Count > 1000)
                {
                    offset = existingErrors.Count - 1000;
                }

                // open the stream to write over the file - make sure it doesn't append.
                StreamWriter writer = new StreamWriter(filePath, false);
                // The whole file is rewritten, so the trimmed lines and the new error are stored
                // together. The error is written without a line end, so the next call reads it
                // back as its last line.
                using (writer)
                {
                    // output existing lines skipping any lines over 1000.
                    for (int lineCount = offset; lineCount < existingErrors.Count; ++lineCount)
                    {
                        writer.WriteLine(existingErrors[lineCount]);
                    }

                    // output current error.
                    writer.Write(error);
                }
            }
        }
    }
}
