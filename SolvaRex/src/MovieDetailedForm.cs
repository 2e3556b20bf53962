using System.Windows.Forms;

namespace SolvaRex
{
    /// <summary>
    /// The details dialog of a video: its panel's Accept (or Update) and Cancel buttons carry the
    /// dialog's result.
    /// </summary>
    public class MovieDetailedForm : Form
    {
        private System.ComponentModel.IContainer components = null;
        public MoviePanelExtanded movieExtandedPanel;
        private bool updateInYouTube = false;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // movieExtandedPanel
            // 
            this.movieExtandedPanel.Location = new System.Drawing.Point(0, 0);
            this.movieExtandedPanel.Name = "movieExtandedPanel";
            this.movieExtandedPanel.TabIndex = 0;
            // 
            // MovieDetailedForm
            // 
            this.AcceptButton = this.movieExtandedPanel.buttonAcceptOrUpdate;
            this.CancelButton = this.movieExtandedPanel.buttonCancel;
            this.ClientSize = new System.Drawing.Size(650, 449);
            this.Controls.Add(this.movieExtandedPanel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "MovieDetailedForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Video details";
            this.ResumeLayout(false);
        }

        public MovieDetailedForm(MoviePanel toClone)
        {
            // The panel must exist before InitializeComponent, which places it and hands its
            // Accept and Cancel buttons to the form.
            movieExtandedPanel = new MoviePanelExtanded(toClone);
            InitializeComponent();
        }

        /// <summary>
        /// True reshapes the dialog for updating a video already on YouTube.
        /// </summary>
        public bool UpdateInYouTube
        {
            get { return updateInYouTube; }
            set
            {
                // The dialog is reshaped only on a change from false to true; setting false later
                // keeps the update layout.
                if (value && !updateInYouTube)
                {
                    movieExtandedPanel.ReshapeFormForYouTubeUpdateOnly();
                    // The dialog is resized to fit the reshaped panel.
                    ClientSize = movieExtandedPanel.Size;
                }
                updateInYouTube = value;
            }
        }
    }
}
