using System.IO;

namespace SolvaRex
{
    /// <summary>
    /// One video on its way through conversion, upload and the status check.
    /// </summary>
    public class MovieParams
    {
        public string OriginalFileFullPath;
        public string ConvertedFileFullPath;
        public int LengthInSeconds;
        public MoviePanel moviePanel;
        public string VidId;
        public bool WasConverted = false;

        public string FileName
        {
            get { return Path.GetFileName(OriginalFileFullPath); }
        }

        public long Size
        {
            get { return File.Exists(OriginalFileFullPath) ? new FileInfo(OriginalFileFullPath).Length : 0; }
        }

        /// <summary>
        /// A video of the maximum length plus one minute or more must be split, as moviesFromWmp
        /// measures it.
        /// </summary>
        public bool Split
        {
            get { return LengthInSeconds >= (ConfigManager.MaximumVidLengthInMinutes + 1) * 60; }
        }
    }
}
