/*
 * Crash-recovery dialog: choosing Yes swaps the buttons for a progress bar and runs the assigned
 * callback, after which the caller sets totalMoviesForRecovery and calls UpdateProgressBar once
 * per video. The form closes itself when the count reaches the total.
 */
using System;
using System.Threading;
using System.Windows.Forms;

namespace SolvaRex
{
    public partial class RecoveryForm : Form
    {
        public int totalMoviesForRecovery = 0;
        private int counter = 0;

        public InitCrashManager initCrashMgrCallback;

        public delegate void InitCrashManager();

        public RecoveryForm()
        {
            InitializeComponent();
        }

        private void buttonNo_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void buttonYes_VisibleChanged(object sender, EventArgs e)
        {
            // Toggling buttonYes alone also hides buttonNo and shows the progress bar in the same
            // row.
            buttonNo.Visible = buttonYes.Visible;
            progressBar.Visible = !buttonYes.Visible;
        }

        private void buttonYes_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.OK;
            labelMessage.Text = "Please wait. It may take a while...";
            buttonYes.Visible = false;
            // Must be assigned before Yes is clicked.
            initCrashMgrCallback();
        }

        public void UpdateProgressBar()
        {
            counter++;
            this.labelMessage.Text = "Please wait. It may take a while... (" + counter + "/" + totalMoviesForRecovery + " videos)";
            Thread.Sleep(100);

            // The total must be above zero; for example, 3 of 7 gives 300 / 7 = 42 percent.
            int percent = (counter * 100) / totalMoviesForRecovery;
            progressBar.Value = percent;

            if (progressBar.Value >= 100)
                Close();
        }
    }
}
