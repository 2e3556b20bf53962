/*
 * Converts one source video to FLV by running ffmpeg.exe from the application folder, either whole
 * or cut into parts of at most 590 seconds. prepareMovieForConversion must run first: it picks an
 * unused output name under the AppData data folder and runs ffmpeg once to read duration,
 * resolution, bitrate, audio rate and frame rate from its stderr report. convert and Split later
 * place those values on the command line. While a conversion runs, ffmpeg's stderr lines feed
 * OnDataReceived, which turns frame counts into percent messages, and the process exit feeds
 * OnExit, which reports Converted or Error. kill stops the running process and deletes its partial
 * output.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;
using System.Windows.Forms;
using System.IO;
using System.Text.RegularExpressions;
using System.Threading;

namespace SolvaRex
{
    class FFMpegMgr
    {
        /// <summary>
        /// Receives every progress, split and completion message. Each handler calls it directly,
        /// so it must be assigned before convert or Split; if it is missing, the call only ends up
        /// as a logged error.
        /// </summary>
        public delegate void NotifyUploadMgrDelegate(FFMpegMsg msg);

        /// <summary>
        /// Output folder with a leading quote and no closing one; convert appends the closing quote
        /// after the file name, so a path with spaces stays a single ffmpeg argument.
        /// </summary>
        public static string _pathConvertFile    = @"""" + Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + @"\SolvaRex\data\";
        /// <summary>
        /// The same folder without the quote, used for File.Exists, FileStream and File.Delete on
        /// the output file.
        /// </summary>
        public static string _pathConvertFileUnquoted =  Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + @"\SolvaRex\data\";

        public NotifyUploadMgrDelegate notifyCallback;

        /// <summary>
        /// ffmpeg.exe is looked up next to the application executable.
        /// </summary>
        private string _FFMpegPath = Application.StartupPath + @"\";

        private string _pathOriginalVideo;
        /// <summary>
        /// Output base name without extension; Split temporarily appends a part index to it.
        /// </summary>
        private string _videoName;

        Process _process;

        /// <summary>
        /// Frames expected in the current run, which is the divisor for progress percentages; Split
        /// replaces it with each part's count.
        /// </summary>
        int    _totalFrameCount;
        string _frameRate;
        int    _durationInSeconds;
        string _duration;
        string _resolution;
        string _bitrate;
        string _Hz;
        /// <summary>
        /// _seek and _partDuration are empty for a whole-file conversion and hold the -ss and -t
        /// options only while Split runs.
        /// </summary>
        string _seek="";
        string _partDuration="";        
        /// <summary>
        /// Set once a run's outcome has been reported or the run was killed, so OnExit reports at
        /// most once per convert.
        /// </summary>
        private bool hasExited = false;

        public FFMpegMgr()
        {
            
        }

        /// <summary>
        /// Returns true only when the name was prepared and every parameter parsed. Any failure,
        /// such as a file name with no dot (LastIndexOf gives -1 and Remove throws), is logged and
        /// gives false.
        /// </summary>
        public bool prepareMovieForConversion(MovieParams movieParams)
        {
            bool bReturn = false;
            try
            {
                _process = new Process();

                _pathOriginalVideo = @"""" + movieParams.OriginalFileFullPath + @"""";
                _videoName = movieParams.FileName;
                _videoName = _videoName.Remove(_videoName.LastIndexOf('.'));

                String FilePath = _pathConvertFileUnquoted + _videoName + ".flv";
                String newVideoName = _videoName;
                // Takes the first free output name: if clip.flv exists it tries clip_1.flv, then
                // clip_2.flv, and so on.
                int i = 1;
                while (File.Exists(FilePath))
                {
                    newVideoName = _videoName + "_" + i;
                    FilePath = _pathConvertFileUnquoted + newVideoName + ".flv";
                    i++;
                }
                _videoName = newVideoName;

                bReturn = parseFileParams();
            }
            catch (Exception e)
            {
                DebugPrinter.write("==================================================");
                DebugPrinter.write("FFMpegMgr.prepareMovieForConversion Error: " + e.Message);
            }

            return bReturn;
        }


        /// <summary>
        /// Seconds parsed by prepareMovieForConversion; this is 0 before that has run.
        /// </summary>
        public int getDuration()
	    {
            return _durationInSeconds;
	    }

        /// <summary>
        /// Probes any file without touching this instance's fields. It returns 0 when ffmpeg prints
        /// no Duration line; malformed values throw to the caller, since there is no catch here.
        /// </summary>
        public int getDuration(string path)
        {
            Process p = new Process();
            string pathOriginalVideo = @"""" + path + @"""";

            p.StartInfo.FileName = _FFMpegPath + "ffmpeg.exe";
            p.StartInfo.Arguments = " -i " + pathOriginalVideo;

            p.StartInfo.UseShellExecute = false;
            p.StartInfo.RedirectStandardError = true;
            p.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
            p.StartInfo.CreateNoWindow = true;

            p.Start();

            // Reading all of stderr before WaitForExit keeps ffmpeg from blocking on a full pipe
            // buffer.
            string output = p.StandardError.ReadToEnd();
            p.WaitForExit();
            p.Close();

            int index = output.IndexOf("Duration:");
            if (index == -1) return 0;
            string duration = output.Substring(index);
            duration = duration.Substring(duration.IndexOf(' '));
            duration = duration.Remove(duration.IndexOf('.'));
            duration = duration.Trim();

            // Reads fixed positions in hh:mm:ss, so "00:01:30" gives 0*3600 + 1*60 + 30 = 90.
            int durationInSec = Convert.ToInt32(duration.Substring(0, 2)) * 3600 + Convert.ToInt32(duration.Substring(3, 2)) * 60 + Convert.ToInt32(duration.Substring(6, 2));

            return durationInSec;
        }

        /// <summary>
        /// Runs ffmpeg -i with no output file, so it prints the input's stream report on stderr and
        /// exits; values are then sliced out of that text. Returns false if a marker is missing or
        /// any conversion throws.
        /// </summary>
        private bool parseFileParams()
        {
            try
            {
                _process.StartInfo.FileName = _FFMpegPath + "ffmpeg.exe";
                _process.StartInfo.Arguments = " -i " + _pathOriginalVideo;

                _process.StartInfo.UseShellExecute = false;
                _process.StartInfo.RedirectStandardError = true;
                _process.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
                _process.StartInfo.CreateNoWindow = true;


                _process.Start();

                string output = _process.StandardError.ReadToEnd();
                _process.WaitForExit();
                _process.Close();

                int index = output.IndexOf("Duration:");
                if (index == -1) return false;
                // From "Duration: 00:01:30.50, start..." this keeps the text after the first
                // space, cuts at the first dot and trims, leaving "00:01:30".
                _duration = output.Substring(index);
                _duration = _duration.Substring(_duration.IndexOf(' '));
                _duration = _duration.Remove(_duration.IndexOf('.'));
                _duration = _duration.Trim();

                _durationInSeconds = Convert.ToInt32(_duration.Substring(0, 2)) * 3600 + Convert.ToInt32(_duration.Substring(3, 2)) * 60 + Convert.ToInt32(_duration.Substring(6, 2));

                index = output.IndexOf("Video: ");
                if (index == -1) return false;

                //get resolution
                Regex reg = new Regex(@"[0-9][0-9][0-9]x[0-9][0-9][0-9]");
                // Takes the first match of three digits, x, three digits, defaulting to 640x480.
                // Any width above 480 also becomes 640x480, so 720x576 gives 640x480.
                Match match = reg.Match(output);
                if (match.Success)
                {
                    _resolution = match.Value;
                }
                else
                    _resolution = "640x480";

                if (Convert.ToInt32(_resolution.Substring(0, 3)) > 480)
                {
                    _resolution = "640x480";
                }


                //get bitrate
                index = output.IndexOf("bitrate: ");
                if (index == -1) return false;
                // Turns "bitrate: 2000 kb/s" into "2000", which is then capped at 1500. A
                // non-numeric value throws, and the method returns false.
                _bitrate = output.Substring(index);
                _bitrate = _bitrate.Substring(_bitrate.IndexOf(' ') + 1);
                _bitrate = _bitrate.Remove(_bitrate.IndexOf(' '));
                _bitrate = _bitrate.Trim();

                if (Convert.ToInt32(_bitrate) > 1500)
                    _bitrate = "1500";                


                //get Hz
                index = output.IndexOf(" Hz");
                if (index == -1) return false;
                // Takes the number just before the first " Hz" and snaps it down to 44100, 22050
                // or 11025: 48000 gives 44100, 32000 gives 22050 and 16000 gives 11025.
                _Hz = output.Remove(index);
                _Hz = _Hz.Substring(_Hz.LastIndexOf(' ') + 1);
                _Hz = _Hz.Trim();
                int tmpHz = Convert.ToInt32(_Hz);
                if (tmpHz >= 44100)
                {
                    _Hz = "44100";
                }
                else if (tmpHz >= 22050)
                {
                    _Hz = "22050";
                }
                else
                    _Hz = "11025";

                //get frames per second
                index = output.IndexOf(" tb");
                if (index == -1) return false;
                // Finds the last space before the first " tb" and takes three characters from
                // there. For "25 fps, 25 tbr" the slice is " 25", which trims to "25".
                _frameRate = output.Remove(index);
                _frameRate = output.Substring(_frameRate.LastIndexOf(' '), 3);
                _frameRate = _frameRate.Trim();

                // For example, 90 s at 25 fps gives 2250 frames, the 100 percent mark for
                // progress.
                _totalFrameCount = _durationInSeconds * Convert.ToInt32(_frameRate);
            }
            catch (Exception e)
            {
                DebugPrinter.write("==================================================");
                DebugPrinter.write("FFMpegMgr.parseFileParams Error: " + e.Message);
                return false;
            }

            return true;
        }


        /// <summary>
        /// Handles each stderr line of a running conversion. Only lines containing "frame=" produce
        /// a Converting message, whose Text is the percent as a string.
        /// </summary>
        private void OnDataReceived(object sender, DataReceivedEventArgs err)
        {
            try
            {
                if ((string.IsNullOrEmpty(err.Data))) return;

                String sErrData = err.Data;

                if (sErrData.Contains("frame="))
                {
                    // Expects "frame=" at the start of the line: "frame=  450 fps=..." becomes
                    // "450".
                    sErrData = sErrData.Remove(0, 6);
                    sErrData = sErrData.Trim();
                    sErrData = sErrData.Remove(sErrData.IndexOf(' '));

                    int iFrame = 0;
                    try
                    {
                        // A count that does not parse as a number is echoed to the console and
                        // skipped.
                        iFrame = Convert.ToInt32(sErrData);
                    }
                    catch (FormatException)
                    {
                        Console.WriteLine(err.Data);
                        return;

                    }

                    // 450 * 100 / 2250 = 20; multiplying before dividing keeps whole-percent
                    // precision. A zero frame count throws here and is only logged.
                    iFrame = iFrame * 100 / _totalFrameCount;

                    FFMpegMsg msg = new FFMpegMsg();
                    msg.Type = FFMpegMsg.MsgType.Converting;
                    msg.ConvertFile = _videoName;
                    msg.Text = Convert.ToString(iFrame);

                    notifyCallback(msg);
                }
            }
            catch (Exception e)
            {
                DebugPrinter.write("==================================================");
                DebugPrinter.write("FFMpegMgr.OnDataReceived Error: " + e.Message);
            }
        }

        /// <summary>
        /// Runs when ffmpeg exits, because convert sets EnableRaisingEvents. It reports Converted
        /// if the output file exists with nonzero length, otherwise Error.
        /// </summary>
        private void OnExit(object sender, System.EventArgs eve)
        {

            try
            {
                // Both kill and an earlier report set hasExited, so a killed run sends no message.
                if (hasExited)
                {
                    return;
                }
                hasExited = true;

                FFMpegMsg msg = new FFMpegMsg();
                Process p = sender as Process;

                string flvFileFullPath = _pathConvertFileUnquoted + _videoName + ".flv";

                Boolean bErrorTheLengthOfFileIsZero = false;
                if (!File.Exists(flvFileFullPath))
                {
                    bErrorTheLengthOfFileIsZero = true;
                }
                else
                {
                    //Open the stream and read it back.
                    long length = 0;
                    // An IOException leaves length at 0, so the run is reported as Error.
                    try
                    {
                        System.IO.FileStream fs = new System.IO.FileStream(flvFileFullPath, System.IO.FileMode.Open);
                        length = fs.Length;
                        fs.Close();
                    }
                    catch (System.IO.IOException)
                    {
                    }

                    if (length == 0) bErrorTheLengthOfFileIsZero = true;
                }

                if (bErrorTheLengthOfFileIsZero)
                    msg.Type = FFMpegMsg.MsgType.Error;
                else
                    msg.Type = FFMpegMsg.MsgType.Converted;

                msg.ConvertFile = _videoName;

                notifyCallback(msg);

            }
            catch (Exception e)
            {
                DebugPrinter.write("==================================================");
                DebugPrinter.write("FFMpegMgr.OnExit Error: " + e.Message);
            }
        }



        /// <summary>
        /// Cuts the source into 590-second parts and converts them in turn. Each convert call waits
        /// for its ffmpeg to exit, then a Split message names that part; a SplitFinished message
        /// follows the last part.
        /// </summary>
        public void Split()
        {
            // For example, 1200 s gives 1200/590 + 1 = 3 parts starting at 0, 590 and 1180 s, the
            // last one 20 s long.
            int numberOfSplits = (_durationInSeconds / 590) + 1;
            // Math.Max keeps a zero duration from dividing by zero.
            int framesPerSecond = _totalFrameCount / Math.Max(_durationInSeconds, 1);

            _partDuration = " -t 590 ";

            string startVideoName = _videoName;
            for (int i = 0; i < numberOfSplits; i++)
            {
                _seek = " -ss " + Convert.ToString(i * 590);
                // Progress is counted against this part's frames, not the whole video's.
                _totalFrameCount = Math.Min(590, _durationInSeconds - i * 590) * framesPerSecond;

                // Parts are named by appending the index to the base name (clip0, clip1, clip2),
                // and the base is restored after each part.
                _videoName = _videoName + Convert.ToString(i);
                convert();
                
                FFMpegMsg msg = new FFMpegMsg();
                msg.Type = FFMpegMsg.MsgType.Split;
                msg.ConvertFile = _videoName;
                notifyCallback(msg);
                _videoName = startVideoName;
            }
            // Clearing the options makes later convert calls encode the whole file again.
            _partDuration = "";
            _seek = "";

            FFMpegMsg lastSplitMsg = new FFMpegMsg();
            lastSplitMsg.Type = FFMpegMsg.MsgType.SplitFinished;
            lastSplitMsg.ConvertFile = _videoName;
            notifyCallback(lastSplitMsg);
        }

        /// <summary>
        /// Converts with the parameters set by prepareMovieForConversion and blocks until ffmpeg
        /// exits.
        /// </summary>
        public void convert()
        {
            convert(true);
        }

        private void convert(bool toNotify)
        {
            try
            {

                // Cleared for each run so OnExit can report this run's outcome.
                hasExited = false;

                _process = new Process();

                _process.ErrorDataReceived += new DataReceivedEventHandler(OnDataReceived);
                _process.Exited += new EventHandler(OnExit);

                _process.StartInfo.FileName = _FFMpegPath + "ffmpeg.exe";
                // -y overwrites, -ar sets the audio rate, -r the frame rate and -b the bitrate in
                // kbit/s. The trailing quote closes the one opened by _pathConvertFile. Because
                // -ss and -t come after -i, they act on the output.
                _process.StartInfo.Arguments = " -i " + _pathOriginalVideo +
                    " -y -ar " + _Hz + _seek + _partDuration + " -r " + _frameRate + " -b " + _bitrate + "k -f flv " + _pathConvertFile + _videoName + ".flv\"";


                _process.StartInfo.UseShellExecute = false;
                _process.StartInfo.RedirectStandardError = true;
                _process.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
                _process.StartInfo.CreateNoWindow = true;

                // Without EnableRaisingEvents the Exited event, and so OnExit, would not fire.
                _process.EnableRaisingEvents = true;

                _process.Start();
                // Starts asynchronous stderr reading, which raises ErrorDataReceived for each line
                // so OnDataReceived can handle it.
                _process.BeginErrorReadLine();

                _process.WaitForExit();
                _process.Close();
            }
            catch (Exception e)
            {
                DebugPrinter.write("==================================================");
                DebugPrinter.write("FFMpegMgr.convert Error: " + e.Message);
            }
       }

        /// <summary>
        /// Stops the running ffmpeg and deletes the output file named by the current _videoName.
        /// </summary>
        public void kill()
        {
            try
            {
                // Set before Kill so the resulting exit reports neither Converted nor Error.
                hasExited = true;
                if (_process != null)
                    _process.Kill();

                //Erase not completed file
                string flvFileFullPath = _pathConvertFileUnquoted + _videoName + ".flv";
                if (File.Exists(flvFileFullPath))
                {                    
                    // Waits half a second so the killed process can release the file before it is
                    // deleted.
                    Thread.Sleep(500);
                    File.Delete(flvFileFullPath);
                }
            }
            catch (Exception e)
            {
                DebugPrinter.write("==================================================");
                DebugPrinter.write("FFMpegMgr.kill Error: " + e.Message);
            }
        }

    }

    /// <summary>
    /// Message passed to notifyCallback: its kind, a percent Text for Converting, and the output
    /// path.
    /// </summary>
    public class FFMpegMsg
    {
        public enum MsgType { Split, SplitFinished, Converted, Converting, Error };

        private MsgType _type;
        public string Text;
        private string _ConvertedFile;

        public FFMpegMsg.MsgType Type
        {
            get { return _type; }
            set { _type = value; }
        }
        public string ConvertFile
        {
            get { return _ConvertedFile; }
            set
            {
                // Turns a base name into the full unquoted output path: "clip" becomes the data
                // folder plus "clip.flv", with all quote characters removed and the ends trimmed.
                _ConvertedFile = FFMpegMgr._pathConvertFile + value + ".flv\"";
                _ConvertedFile = _ConvertedFile.Replace("\"", "");
                _ConvertedFile = _ConvertedFile.Trim();
            }
        }
    }
}
