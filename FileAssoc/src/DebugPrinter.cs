/*
 * Appends timestamped lines to log files for debugging, catching every exception so a failed write
 * never reaches the caller. The one-argument write goes to debug.txt in the roaming application
 * data SolvaRex folder and tags each line with **FileAssoc**. The two-argument write goes to
 * whatever path the caller gives, without the tag.
 */
using System;
using System.IO;

namespace FileAssoc
{
    class DebugPrinter
    {
        /// <summary>
        /// Stored without an extension; write adds ".txt" when it opens the file.
        /// </summary>
        private static string debugPath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) +
                                   @"\SolvaRex\debug";

        public static void write(string text)
        {
            try
            {
                // FileMode.Append creates the file if absent, but not the SolvaRex folder.
                FileStream file = new FileStream(debugPath + ".txt", FileMode.Append);
                StreamWriter sw = new StreamWriter(file);
                // Day.month.year and 24-hour time, followed by three spaces before the text.
                string outPutdata = DateTime.Now.ToString("dd.MM.yyyy HH:mm:ss   ");
                outPutdata = outPutdata + "**FileAssoc** " + text;

                sw.WriteLine(outPutdata);
                sw.Flush();
                sw.Close();
            }
            catch (Exception)
            {
            }

        }

        public static void write(string FileName, string text)
        {
            try
            {
                FileStream file = new FileStream(FileName, FileMode.Append);
                StreamWriter sw = new StreamWriter(file);
                string outPutdata = DateTime.Now.ToString("dd.MM.yyyy HH:mm:ss   ");
                outPutdata = outPutdata + text;
                sw.WriteLine(outPutdata);
                sw.Flush();
                sw.Close();
            }
            catch (Exception)
            {
            }
        }
    }
}
