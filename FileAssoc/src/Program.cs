/*
 * Registers or unregisters the file extensions listed in settings.ini by running a helper
 * executable from the program's own folder once per extension. Main logs its arguments and checks
 * that the settings file exists and that a mode is given. It then calls ReadFile, which fills the
 * shared extensions array that the loop relies on. The mode in args[0] picks the helper: "add"
 * runs the connect tool, while "remove" and "uninstall" run the disconnect tool, the latter with
 * an extra uninstall argument. Each child runs hidden, and its standard error is read and logged
 * before the next extension starts.
 */
using System;
using System.IO;
using System.Diagnostics;
using System.Windows.Forms;

namespace FileAssoc
{
    class Program
    {
        static string IniFile = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) +
                           @"\SolvaRex\settings.ini";

        static string[] extensions = null;

        static void Main(string[] args)
        {
            for (int i = 0; i < args.Length; ++i)
                DebugPrinter.write("args[" + Convert.ToString(i) + "] = " + args[i]);
            // With no settings file, no arguments or an unknown mode the program exits without doing
            // anything.
            if (File.Exists(IniFile))
            {
                if (args.Length != 0)
                {
                    ReadFile();
                    for (int i = 0; i < extensions.Length; ++i)
                    {
                        // Only entries starting with a dot are passed on, so empty entries from a
                        // missing key or a trailing semicolon are skipped.
                        if (extensions[i].Length > 0 && extensions[i][0] == '.')
                        {
                            string filetoexec = "";
                            string parameters = "";
                            switch (args[0])
                            {
                                case "add":
                                    filetoexec = Application.StartupPath + "\\SolvaRexRegExtConnect.exe";
                                    break;
                                case "remove":
                                    filetoexec = Application.StartupPath + "\\SolvaRexRegExtDisconnect.exe";
                                    break;
                                case "uninstall":
                                    filetoexec = Application.StartupPath + "\\SolvaRexRegExtDisconnect.exe";
                                    parameters = "uninstall";
                                    break;
                                default:
                                    // An unknown mode returns at the first dotted entry, so no
                                    // helper is started at all.
                                    return;
                            }

                            Process proc = new Process();
                            proc.StartInfo.FileName = filetoexec;
                            // For "add" with ".txt" this gives " ext=.txt", with a leading space
                            // and no mode, while "uninstall" gives "uninstall ext=.txt".
                            proc.StartInfo.Arguments = parameters + " ext=" + extensions[i];
                            proc.StartInfo.UseShellExecute = false;
                            proc.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
                            proc.StartInfo.CreateNoWindow = true;
                            proc.StartInfo.RedirectStandardError = true;

                            DebugPrinter.write("FileName: " + proc.StartInfo.FileName);
                            DebugPrinter.write("Arguments: " + proc.StartInfo.Arguments);

                            proc.Start();

                            DebugPrinter.write("started!!!");

                            // Reading stderr to the end before WaitForExit keeps the child from
                            // blocking on a full pipe while this process waits for it.
                            string output = proc.StandardError.ReadToEnd();

                            DebugPrinter.write("Output: " + output);

                            proc.WaitForExit();
                            proc.Close();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Fills extensions from the first line whose first space-separated token is
        /// AllowedFileTypes.
        /// </summary>
        private static void ReadFile()
        {
            FileStream fs = File.Open(IniFile, FileMode.Open);
            StreamReader sr = new StreamReader(fs);

            string supported_ext = "";

            while (sr.Peek() >= 0)
            {
                string strTemp = sr.ReadLine();
                // Splitting at the first space only keeps any later spaces inside the value.
                string[] strToken = strTemp.Split(new Char[] { ' ' }, 2);

                switch (strToken[0])
                {
                    case "AllowedFileTypes":
                        supported_ext = strToken[1];
                        // Consuming the rest of the file makes Peek return -1, so only the first
                        // AllowedFileTypes line counts.
                        sr.ReadToEnd();
                        break;
                    default:
                        break;
                }
            }
            sr.Close();
            // For "*.txt;*.csv" the stars are dropped, giving ".txt;.csv" and then {".txt",
            // ".csv"}.
            supported_ext = supported_ext.Replace("*", "");
            extensions = supported_ext.Split(new Char[] { ';' });
        }
    }
}
