using System.Windows.Forms;

namespace SolvaRex
{
    /// <summary>
    /// The dialog that shares a video or a playlist with YouTube contacts through an InboxPanel,
    /// which closes it by disposing it after Send.
    /// </summary>
    public class InboxForm : Form
    {
        private System.ComponentModel.IContainer components = null;
        private InboxPanel inboxPanel;

        /// <summary>
        /// InboxPanel closes the dialog by disposing it: the dialog's result is set first so that
        /// ShowDialog returns.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && Modal)
            {
                DialogResult = DialogResult.OK;
            }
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
            // inboxPanel
            // 
            this.inboxPanel.Location = new System.Drawing.Point(0, 0);
            this.inboxPanel.Name = "inboxPanel";
            this.inboxPanel.TabIndex = 0;
            // 
            // InboxForm
            // 
            this.ClientSize = new System.Drawing.Size(659, 326);
            this.Controls.Add(this.inboxPanel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "InboxForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.ResumeLayout(false);
        }

        public InboxForm(string vidID, string playlistID, string title)
        {
            this.inboxPanel = new InboxPanel(vidID, playlistID);
            InitializeComponent();
            this.Text = "Share \"" + title + "\" with your YouTube contacts";
        }
    }
}
