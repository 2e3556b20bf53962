/*
 * Stores string arrays as text, one line per element, encrypted with Rijndael under the user's
 * AppData\SolvaRex folder. Write encrypts the array and replaces the file, or deletes the file for
 * a null or empty array; Read decrypts the file back into an array. Both use the same static key
 * bytes for key and IV with ANSIX923 padding, so a file reads back only under matching settings.
 */
using System;
using System.Text;
using System.IO;
using System.Collections;
using System.Security.Cryptography;

namespace SolvaRex
{
    class FileEncryptor
    {
        /// <summary>
        /// Shared by Read and Write as both the cipher key and the IV.
        /// </summary>
        private static byte[] key = Encoding.ASCII.GetBytes("KEY_PLACEHOLDER_");
        
        
        /// <summary>
        /// Returns null when the file is missing, holds no lines or fails to decrypt, in which case
        /// the error is logged; otherwise it returns one element per line.
        /// </summary>
        public static string[] Read(string FileName)
        {
            lock (FileName)
            {
                //Create full path
                FileName = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + @"\SolvaRex\" + Path.GetFileName(FileName);

                //string[] params to return
                string[] _params = null;

                //if f does not exists - returm null
                ArrayList arr = new ArrayList();
                // The path is built from the file name part only, so any folder in the argument is
                // ignored.
                if (!File.Exists(FileName))
                    return _params;

                //try to read
                FileStream fs = null;
                try
                {
                    // OpenOrCreate could create the file, but the existence check above means the
                    // file already exists here.
                    fs = File.Open(FileName, FileMode.OpenOrCreate);

                    Rijndael rij = Rijndael.Create();
                    rij.Padding = System.Security.Cryptography.PaddingMode.ANSIX923;  

                    CryptoStream cStream = new CryptoStream(fs, rij.CreateDecryptor(key, key), CryptoStreamMode.Read);

                    StreamReader sr = new StreamReader(cStream);

                    // ReadLine splits at line breaks, so an element that contained a newline comes
                    // back as several elements.
                    while (!sr.EndOfStream)
                    {
                        arr.Add(sr.ReadLine());
                    }

                    sr.Close();
                    cStream.Close();
                    fs.Close();

                    if (arr.Count > 0)
                    {
                        _params = new string[arr.Count];
                        for (int i = 0; i < arr.Count; i++)
                        {
                            _params[i] = arr[i] as string;
                        }
                    }
                }
                catch (Exception e)
                {
                    DebugPrinter.write("==========================================================");
                    DebugPrinter.write("FileEncryptor Read Error: " + e.Message);
                    DebugPrinter.write("FileEncryptor Read stack: " + e.StackTrace);                    
                }
                finally
                {
                    // A failed decryption skips the closes above; this releases the file.
                    if (fs != null)
                        fs.Close();
                }
                
                //Return lines are read.
                return _params;
            }
        }

        /// <summary>
        /// Writes each element as one line, replacing the file. A null or empty array deletes the
        /// file instead, so a later Read returns null.
        /// </summary>
        public static void Write(string FileName, string[] buf)
        {
            // Unlike Read, Write appends FileName as given, so a name with folder parts points
            // into a subfolder of AppData\SolvaRex.
            lock (FileName)
            {
                //Create full path
                FileName = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + @"\SolvaRex\" + FileName;

                if ((buf == null) || (buf.Length == 0))
                {
                    if (File.Exists(FileName))
                        File.Delete(FileName);

                    return ;
                }
                
                FileStream fs = null;
                try
                {
                    // FileMode.Create truncates an existing file before writing.
                    fs = File.Open(FileName, FileMode.Create);

                    Rijndael rij = Rijndael.Create();
                    rij.Padding = System.Security.Cryptography.PaddingMode.ANSIX923;  

                    CryptoStream cStream = new CryptoStream(fs, rij.CreateEncryptor(key, key), CryptoStreamMode.Write);

                    StreamWriter sw = new StreamWriter(cStream);

                    for (int i = 0; i < buf.Length; i++)
                    {
                        sw.WriteLine(buf[i]);
                    }

                    // Closing the writer flushes the last padded block through the CryptoStream;
                    // without it the final block would not reach the file.
                    sw.Close();
                    cStream.Close();
                    fs.Close();
                    
                }
                catch (Exception e)
                {
                    DebugPrinter.write("==========================================================");
                    DebugPrinter.write("FileEncryptor Write Error: " + e.Message);                   
                }
                finally
                {
                    // A failed write skips the closes above; this releases the file.
                    if (fs != null)
                        fs.Close();
                }

                return ;
            }
        }

    }
}
