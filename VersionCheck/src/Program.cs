using System;
using System.Windows.Forms;

namespace VersionCheck
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main()
        {
            new MainForm();
        }
    }
}
