using System;
using System.Windows.Forms;

namespace SolvaRex
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application. Each file named on the command line is a video
        /// opened through the file association: it plays in its default player and goes to the
        /// Auto Upload Assistant.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            UploadQueueMgr uploadQueueMgr = new UploadQueueMgr();
            uploadQueueMgr.InitDefaultPlayersTable();
            uploadQueueMgr.init();

            foreach (string file in args)
            {
                uploadQueueMgr.PlayMovieInDefaultPlayer(file);
                uploadQueueMgr.moviesFromWmp(file);
            }

            Application.Run();
        }
    }
}
