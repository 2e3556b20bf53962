/*
 * Restores and persists upload state across runs. Init looks for a recovery file in the user's
 * application-data folder and, if one exists, shows a RecoveryForm that is handed _init as a
 * callback. _init reads the saved records, sorts them into pending and finished lists by field
 * count, and rebuilds them: pending movies as MoviePanels in the uploading panel, finished ones
 * through notifyDoneMovieCallback. Every add or remove rewrites the whole file through SaveToFile.
 * Both callbacks and the RecoveryForm are used during rebuilding, so they must be set before
 * recovery runs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;

namespace SolvaRex
{
    class CrashManager
    {
        /// <summary>
        /// Invoked once per rebuilt pending movie with its file path, after its panel has been
        /// added to UploadingPanel.
        /// </summary>
        public static notifyUploadMgr notifyFileToUploadCallback;
        public static notifyQuickForm notifyDoneMovieCallback;
        public static string FileName
        {
            get { return "recovery.dat"; }
        }

        private static Panel UploadingPanel;
        /// <summary>
        /// Assigned only when a recovery file exists; both rebuild loops call UpdateProgressBar on
        /// it once per record.
        /// </summary>
        private static RecoveryForm recoveryForm;
        /// <summary>
        /// Escaped nine-field records whose first field is the file path; AddMovieForUpload
        /// replaces a matching record rather than adding a second one.
        /// </summary>
        private static ArrayList UploaderMovies = new ArrayList();
        /// <summary>
        /// Escaped seven-field records whose first field is the video id.
        /// </summary>
        private static ArrayList DoneMovies = new ArrayList();

        public static void Init(Panel uploadingPanel)
        {
            UploadingPanel = uploadingPanel;

            string filePath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\SolvaRex\\" + FileName;
        
            if (File.Exists(filePath))
            {
                recoveryForm = new RecoveryForm();
                // The form decides when _init runs; this method only supplies it.
                recoveryForm.initCrashMgrCallback = new RecoveryForm.InitCrashManager(_init);
                DialogResult response = recoveryForm.ShowDialog();

                // Any result other than Cancel leaves the file in place, so the same records are
                // offered again on the next start unless later saves overwrite them.
                if (response == DialogResult.Cancel) // Skip restoring movies
                {
                    File.Delete(filePath);
                }
            }
        }

        private static void _init()
        {
            string[] movieInformation = FileEncryptor.Read(FileName);
            // Counts every record read, including those that match neither field count.
            recoveryForm.totalMoviesForRecovery = movieInformation.Length;

            for (int i=0; i<movieInformation.Length; i++)
            {
                string currentMovie = movieInformation[i];

                string[] parts = currentMovie.Split(new Char[] { '|' });

                // The record kind is decided only by the field count: 9 means pending, 7 means
                // finished, and any other count is dropped. Fields are saved through Escape, so a
                // '|' or a line break typed in one does not change the count.
                if (parts.Length == 9)
                {
                    // Movies waiting to be uploaded
                    UploaderMovies.Add(movieInformation[i]);
                }
                else if (parts.Length == 7)
                {
                    // These are movies that have been succesfully uploaded to YouTube
                    DoneMovies.Add(movieInformation[i]);
                }
            }

            // Pending movies are rebuilt before finished ones.
            GetUploadMovies();
            GetYouTubeMovies();
        }

        /// <summary>
        /// Pending records are written before finished ones; order does not matter on reading,
        /// because _init sorts by field count.
        /// </summary>
        private static void SaveToFile()
        {
            ArrayList combination = new ArrayList();
            combination.AddRange(UploaderMovies);
            combination.AddRange(DoneMovies);

            // ToArray(typeof(string)) requires every stored item to be a string, which holds for
            // records built by this class.
            string[] data = (String[])(combination.ToArray(typeof(string)));
            FileEncryptor.Write(FileName, data);
        }

        /// <summary>
        /// A field as it is saved: '%', '|' and line breaks are escaped, so that each record stays
        /// one line of its field count; Uri.UnescapeDataString reads it back.
        /// </summary>
        private static string Escape(string field)
        {
            // Appending "" turns null into an empty field. '%' is replaced first so the "%7C"
            // produced for '|' is not escaped again: "a|b%" becomes "a%7Cb%25".
            return (field + "").Replace("%", "%25").Replace("|", "%7C").Replace("\r", "%0D").Replace("\n", "%0A");
        }

        public static void AddMovieForUpload(MoviePanel moviePanel)
        {
            // Convert.ToString writes the two flags as "True" or "False", which Convert.ToBoolean
            // in GetUploadMovies reads back; they contain no '|' and are not escaped.
            string movieData = Escape(moviePanel.fullPath) + "|" +
                               Escape(moviePanel.Title) + "|" +
                               Escape(moviePanel.Tags) + "|" +
                               Escape(moviePanel.Description) + "|" +
                               Escape(moviePanel.Category) + "|" +
                               Escape(moviePanel.MyUsername) + "|" +
                               Escape(moviePanel.MyPassword) + "|" +
                               Convert.ToString(moviePanel.split) + "|" +
                               Convert.ToString(moviePanel.EncodeMovie);

            int index = -1;
            for (int i = 0; i < UploaderMovies.Count; i++)
            {
                // A record matches when its first field is this path; only the first match is
                // replaced.
                if (UploaderMovies[i].ToString().StartsWith(Escape(moviePanel.fullPath) + "|"))
                {
                    index = i;
                    break;
                }
            }

            if (index > -1)
            {
                // Replacing in place keeps the record's position in the saved order.
                UploaderMovies[index] = movieData;
            }
            else
                UploaderMovies.Add(movieData);

            // The file is rewritten on every call, so a crash loses at most the change being made.
            SaveToFile();
        }

        /// <summary>
        /// The file is rewritten even when no record matches the id.
        /// </summary>
        public static void RemoveYouTubeMovie(YouTubeMoviePanel tubePanel)
        {
            int index = -1;
            for (int i = 0; i < DoneMovies.Count; i++)
            {
                if (DoneMovies[i].ToString().StartsWith(Escape(tubePanel.vidID) + "|"))
                {
                    index = i;
                    break;
                }
            }

            if (index > -1)
            {
                DoneMovies.RemoveAt(index);
            }

            SaveToFile();
        }

        public static void RemoveMovieForUpload(MoviePanel moviePanel)
        {
            int index = -1;
            for (int i = 0; i < UploaderMovies.Count; i++)
            {
                if (UploaderMovies[i].ToString().StartsWith(Escape(moviePanel.fullPath) + "|"))
                {
                    index = i;
                    break;
                }
            }

            if (index > -1)
            {
                UploaderMovies.RemoveAt(index);
            }

            SaveToFile();
        }

        /// <summary>
        /// Finished records keep seven fields: the split and encode flags are left out, which is
        /// how _init tells them apart from pending ones.
        /// </summary>
        public static void AddMovieYouTube(YouTubeMoviePanel youTubePanel)
        {
            string movieData = Escape(youTubePanel.vidID) + "|" +
                               Escape(youTubePanel.movieDetailedForm.movieExtandedPanel.Title) + "|" +
                               Escape(youTubePanel.movieDetailedForm.movieExtandedPanel.Tags) + "|" +
                               Escape(youTubePanel.movieDetailedForm.movieExtandedPanel.Description) + "|" +
                               Escape(youTubePanel.movieDetailedForm.movieExtandedPanel.Category) + "|" +
                               Escape(youTubePanel.movieDetailedForm.movieExtandedPanel.MyUsername) + "|" +
                               Escape(youTubePanel.movieDetailedForm.movieExtandedPanel.MyPassword);

            int index = -1;
            for (int i = 0; i < DoneMovies.Count; i++)
            {
                if (DoneMovies[i].ToString().StartsWith(Escape(youTubePanel.vidID) + "|"))
                {
                    index = i;
                    break;
                }
            }

            if (index > -1)
            {
                DoneMovies[index] = movieData;
            }
            else
                DoneMovies.Add(movieData);

            SaveToFile();
        }

        public static void GetUploadMovies()
        {
            for (int i = 0; i < UploaderMovies.Count; i++)
            {
                string movieInfo = UploaderMovies[i].ToString();

                // Splitting happens before unescaping, so a '|' restored from "%7C" stays inside
                // its field.
                string[] parts = Array.ConvertAll(movieInfo.Split(new Char[] { '|' }), Uri.UnescapeDataString);

                string filePath = parts[0];
                // Replace removes this text wherever it occurs in the title, not only at the
                // start.
                string title = parts[1].Replace("(Compress file) ", "");
                string tags = parts[2];
                string description = parts[3];
                string category = parts[4];
                string username = parts[5];
                string password = parts[6];
                bool split = Convert.ToBoolean(parts[7]);
                bool encodeMovie = Convert.ToBoolean(parts[8]);

                // Path and split go to the constructor; the other fields are set afterward.
                MoviePanel moviePanel = new MoviePanel(filePath, split);
                moviePanel.Title = title;
                moviePanel.Tags = tags;
                moviePanel.Description = description;
                moviePanel.Category = category;
                moviePanel.MyUsername = username;
                moviePanel.MyPassword = password;
                moviePanel.EncodeMovie = encodeMovie;

                UploadingPanel.Controls.Add(moviePanel);
                // The panel is added first, then the callback runs, then progress advances.
                notifyFileToUploadCallback.Invoke(filePath);
                recoveryForm.UpdateProgressBar();
            }
        }

        /// <summary>
        /// Nothing is uploaded again: this only retrieves the details of the movies that have
        /// been uploaded.
        /// </summary>
        public static void GetYouTubeMovies()
        {
            for (int i = 0; i < DoneMovies.Count; i++)
            {
                string movieInfo = DoneMovies[i].ToString();

                string[] parts = Array.ConvertAll(movieInfo.Split(new Char[] { '|' }), Uri.UnescapeDataString);

                string url = parts[0];
                string title = parts[1].Replace("(Compress file) ", "");
                string tags = parts[2];
                string description = parts[3];
                string category = parts[4];
                string username = parts[5];
                string password = parts[6];

                // The path is a placeholder, and this panel is never added to UploadingPanel; it
                // only carries the details to the callback.
                MoviePanel moviePanel = new MoviePanel("Doesn't matter", false);
                moviePanel.Title = title;
                moviePanel.Tags = tags;
                moviePanel.Description = description;
                moviePanel.Category = category;
                moviePanel.MyUsername = username;
                moviePanel.MyPassword = password;

                // The name is the title with a marker appended: the title "Cat" is passed as
                // "CatCRASH_MANAGER_PATCH".
                notifyDoneMovieCallback.Invoke((title + "CRASH_MANAGER_PATCH"), url, moviePanel);
                recoveryForm.UpdateProgressBar();
            }
        }

        /// <summary>
        /// Receives the full path of each restored pending movie.
        /// </summary>
        public delegate void notifyUploadMgr(string FullPath);

        /// <summary>
        /// Receives the marked title, the video id read from the first field, and the detail panel.
        /// </summary>
        public delegate void notifyQuickForm(string MovieName, string URL, MoviePanel moviePanel);
    }
}
