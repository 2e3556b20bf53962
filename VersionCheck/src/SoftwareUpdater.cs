using System;
using System.IO;
using System.Diagnostics;
using System.ComponentModel;
using System.Text.RegularExpressions;
using System.Net.NetworkInformation;
using System.Windows.Forms;
using System.Threading;
using System.Net;

namespace VersionCheck
{
    class SoftwareUpdater
    {
        string iniFile = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\SolvaRex\\settings.ini";
        int CurrentIndex = 1;
        string CurrentVersion = "1.0";
        int LatestIndex = 1;
        string LatestVersion = "1.0";
        
        private MainForm myForm = null;
        private System.Collections.ArrayList UpdateFiles = new System.Collections.ArrayList();
        private System.Collections.ArrayList ExecuteFiles = new System.Collections.ArrayList();

        private object ThreadLocker = new object();
        private int timeout=0;
        private Exception downloadError = null;

        public SoftwareUpdater(MainForm form)
        {
            myForm = form;
        }

        public bool isUpdateNeeded()
        {
            CheckCurrentVersion();
            CheckLatestVersion();
            if (LatestIndex>CurrentIndex)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        public void StartUpdating()
        {
            Thread thr = new Thread(new ThreadStart(UpdateLogic));
            thr.Start();
        }

        private void UpdateLogic()
        {
            try
            {
                lock (ThreadLocker)
                {
                    for (int i = 0; i < UpdateFiles.Count; i++)
                    {
                        timeout = -1;
                        string file = UpdateFiles[i] as string;
                        GetFile("https://www.updates.example/update/" + file, file);
                        Monitor.Wait(ThreadLocker, timeout);
                        if (downloadError != null)
                            throw downloadError;
                    }
                }
                string[] files = Directory.GetFiles("update");
                for (int i = 0; i < files.Length; i++)
                {
                    string name = Path.GetFileName(files[i]);
                    File.Copy(files[i], name, true);
                }
                for(int i=0; i<ExecuteFiles.Count; i++)
                {
                    string fileName = "";
                    string args = "";
                    if (ExecuteFiles[i].ToString().Contains(" "))
                    {
                        string[] filePath = ExecuteFiles[i].ToString().Split(new char[] { ' ' }, 2);
                        fileName = filePath[0];
                        args = filePath[1];
                    }
                    else
                        fileName = ExecuteFiles[i] as string;
                    ProcessExeFiles(fileName);
                    Process exe = new Process();
                    exe.StartInfo.FileName = fileName;
                    exe.StartInfo.Arguments = args;
                    exe.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
                    exe.Start();
                    exe.WaitForExit();
                }
                if (Replace(iniFile, "VersionIndex " + CurrentIndex, "VersionIndex " + LatestIndex) &&
                    Replace(iniFile, "Version " + CurrentVersion, "Version " + LatestVersion))
                    UpdateDone();
            }
            catch (Exception)
            {
                UpdateError();
            }
        }

        public bool Replace(string file, string searchFor, string replaceWith)
        {
            try
            {
                StreamReader tr = new StreamReader(file);

                string fileContent = tr.ReadToEnd();
                tr.Close();
                tr.Dispose();
                
                fileContent = Regex.Replace(fileContent, searchFor, replaceWith);
                
                StreamWriter tw = new StreamWriter(file);
                tw.Write(fileContent);
                tw.Close();
                tw.Dispose();
                return true;
            }
            catch (Exception)
            {
                UpdateError();
                return false;
            }
        }

        private void CheckCurrentVersion()
        {
            FileStream fs = null;
            try
            {
                fs = File.Open(iniFile, FileMode.Open);
                StreamReader reader = new StreamReader(fs);
                while (reader.Peek() >= 0)
                {
                    string line = reader.ReadLine();
                    string[] lineSplit = line.Split(new char[] {' '}, 2);
                    switch (lineSplit[0])
                    {
                        case "VersionIndex": CurrentIndex = Convert.ToInt32(lineSplit[1]);
                            break;
                        case "Version": CurrentVersion = lineSplit[1];
                            break;
                        default:
                            break;
                    }
                }
                reader.Close();
                fs.Close();
            }
            catch (Exception)
            {
                if (fs != null) fs.Close();
                UpdateError();
            }
        }

        private void CheckLatestVersion()
        {
            WebClient client = new WebClient();
            FileStream fs = null;
            try
            {
                client.DownloadFile("https://www.updates.example/update/VersionUpdate.txt", "update\\VersionUpdate.txt");
                fs = File.Open("update\\VersionUpdate.txt", FileMode.Open);
                StreamReader reader = new StreamReader(fs);
                while (reader.Peek() >= 0)
                {
                    string line = reader.ReadLine();
                    string[] lineSplit = line.Split(new char[] { ' ' }, 2);
                    switch (lineSplit[0])
                    {
                        case "VersionIndex":
                            LatestIndex = Convert.ToInt32(lineSplit[1]);
                            break;
                        case "Version":
                            LatestVersion = lineSplit[1];
                            break;
                        case "update":
                            UpdateFiles.Add(lineSplit[1]);
                            break;
                        case "run":
                            ExecuteFiles.Add(lineSplit[1]);
                            break;
                        default:
                            break;
                    }
                }
                reader.Close();
                fs.Close();
            }
            catch (Exception)
            {
                if (fs != null) fs.Close();
                UpdateError();
            }
        }

        private void GetFile(string PassedURL, string PassedFilename)
        {
            WebClient webClient = new WebClient();
            Uri uri = new Uri(PassedURL);

            webClient.DownloadProgressChanged += new DownloadProgressChangedEventHandler(DownloadProgressCallback);
            webClient.DownloadFileCompleted += new AsyncCompletedEventHandler(DownloadFileCallback);
            webClient.DownloadFileAsync(uri, ".\\update\\" + Path.GetFileName(PassedFilename.Replace('\\', Path.DirectorySeparatorChar)));
            SetText(PassedFilename);
        }

        private void SetText(string text)
        {
            if (myForm.labelFileName.InvokeRequired)
            {
                SetTextCallback d = new SetTextCallback(SetText);
                myForm.Invoke(d, new object[] { text });
            }
            else
            {
                myForm.labelFileName.Text = text;
            }
        }

        private void DownloadProgressCallback(Object sender, DownloadProgressChangedEventArgs e)
        {
            // Displays the transfer progress.
            SetProgressBar(e.ProgressPercentage);
        }

        private void SetProgressBar(int val)
        {
            if (myForm.progressBar.InvokeRequired)
            {
                SetProgressBarCallback d = new SetProgressBarCallback(SetProgressBar);
                myForm.Invoke(d, new object[] {val});
            }
            else
            {
                myForm.progressBar.Value = val;
            }
        }

        private void ProcessExeFiles(string file)
        {
            if (myForm.progressBar.InvokeRequired)
            {
                ProcessExeFilesCallback d = new ProcessExeFilesCallback(ProcessExeFiles);
                myForm.Invoke(d, new object[] { file });
            }
            else
            {
                myForm.progressBar.Visible = false;
                myForm.labelMsg.Text = "Processing: ";
                myForm.labelFileName.Text = file;
            }
        }

        private void UpdateError()
        {
            if (myForm.progressBar.InvokeRequired)
            {
                UpdateErrorCallback d = new UpdateErrorCallback(UpdateError);
                myForm.Invoke(d, new object[] { });
            }
            else
            {
                myForm.buttonClose.Visible = true;
                myForm.buttonStart.Visible = true;
                myForm.progressBar.Visible = false;
                myForm.labelFileName.Visible = false;
                myForm.labelMsg.Text = "Updating failed... Please try again.";
            }
        }

        private void UpdateDone()
        {
            if (myForm.progressBar.InvokeRequired)
            {
                UpdateDoneCallback d = new UpdateDoneCallback(UpdateDone);
                myForm.Invoke(d, new object[] { });
            }
            else
            {
                myForm.buttonClose.Visible = true;
                myForm.buttonClose.Location = new System.Drawing.Point(125, 39);
                myForm.buttonClose.Text = "Done";
                myForm.buttonStart.Visible = false;
                myForm.progressBar.Visible = false;
                myForm.labelFileName.Visible = false;
                myForm.labelMsg.Text = "Update was finished successfully.";
            }
        }

        private void DownloadFileCallback(Object sender, AsyncCompletedEventArgs e)
        {
            if (UpdateFiles.Count > 0)
            {
                lock (ThreadLocker)
                {
                    downloadError = e.Error;
                    timeout = 0;
                    Monitor.PulseAll(ThreadLocker);
                }
            }
        }

        private delegate void SetTextCallback(string text);
        private delegate void SetProgressBarCallback(int val);
        private delegate void ProcessExeFilesCallback(string file);
        private delegate void UpdateErrorCallback();
        private delegate void UpdateDoneCallback();
    }
}
