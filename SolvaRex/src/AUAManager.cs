using System.Collections;

namespace SolvaRex
{
    /// <summary>
    /// The Auto Upload Assistant: it keeps the videos the user opened through the file association
    /// until they are uploaded or removed, or sends each at once when WMPAutoSend is set.
    /// </summary>
    class AUAManager
    {
        public delegate void notifyUploadQueueMgr(string FullPath);
        public delegate int notifyUploadQueueMgrReturnInt(string FullPath);
        public notifyUploadQueueMgr notifyQuickAddMovieCallback;
        public notifyUploadQueueMgr notifyAddMovieCallback;
        public notifyUploadQueueMgrReturnInt notifyGetMovieLengthCallback;

        private ArrayList movies = new ArrayList();

        public int Count
        {
            get { return movies.Count; }
        }

        /// <summary>
        /// Returns false for a video it already keeps.
        /// </summary>
        public bool AddMovie(string FullPath)
        {
            if (ConfigManager.WMPAutoSend)
            {
                notifyQuickAddMovieCallback(FullPath);
                return true;
            }
            if (movies.Contains(FullPath))
                return false;
            movies.Add(FullPath);
            return true;
        }

        public void ShowWindow()
        {
            AUAForm form = new AUAForm();
            foreach (string movie in movies)
                form.AddMovie(movie, notifyGetMovieLengthCallback(movie));
            form.notifyUploadCallback = new AUAForm.notifyAUAManager(Upload);
            form.notifyUploadWithDetailsCallback = new AUAForm.notifyAUAManager(UploadWithDetails);
            form.notifyRemoveCallback = new AUAForm.notifyAUAManager(Remove);
            form.ShowDialog();
        }

        public void ShowOptions()
        {
            new AUAForm(true).ShowDialog();
        }

        private void Upload(string FullPath)
        {
            movies.Remove(FullPath);
            notifyQuickAddMovieCallback(FullPath);
        }

        private void UploadWithDetails(string FullPath)
        {
            movies.Remove(FullPath);
            notifyAddMovieCallback(FullPath);
        }

        private void Remove(string FullPath)
        {
            movies.Remove(FullPath);
        }
    }
}
