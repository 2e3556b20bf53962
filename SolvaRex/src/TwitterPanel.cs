using System;
using System.Windows.Forms;
using TwitterVB2;

namespace SolvaRex
{
    /// <summary>
    /// Tweets a new video or playlist through one of the user's Twitter contacts, whose password is
    /// its access token and secret joined by '?'.
    /// </summary>
    public class TwitterPanel : Form
    {
        // The application's keys with Twitter.
        public static string ConsumerKey = "YOUR_CONSUMER_KEY";
        public static string ConsumerSecret = "YOUR_CONSUMER_SECRET";

        private System.ComponentModel.IContainer components = null;
        private Label labelFrom;
        private ComboBox comboBoxContacts;
        private TextBox textBoxMessage;
        private Button buttonTweet;
        private Label labelStatus;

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
            this.labelFrom = new System.Windows.Forms.Label();
            this.comboBoxContacts = new System.Windows.Forms.ComboBox();
            this.textBoxMessage = new System.Windows.Forms.TextBox();
            this.buttonTweet = new System.Windows.Forms.Button();
            this.labelStatus = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // labelFrom
            // 
            this.labelFrom.AutoSize = true;
            this.labelFrom.Location = new System.Drawing.Point(10, 13);
            this.labelFrom.Name = "labelFrom";
            this.labelFrom.Size = new System.Drawing.Size(80, 13);
            this.labelFrom.TabIndex = 0;
            this.labelFrom.Text = "Tweet as:";
            // 
            // comboBoxContacts
            // 
            this.comboBoxContacts.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxContacts.Location = new System.Drawing.Point(96, 10);
            this.comboBoxContacts.Name = "comboBoxContacts";
            this.comboBoxContacts.Size = new System.Drawing.Size(200, 21);
            this.comboBoxContacts.TabIndex = 1;
            // 
            // textBoxMessage
            // 
            this.textBoxMessage.Location = new System.Drawing.Point(10, 40);
            this.textBoxMessage.MaxLength = 140;
            this.textBoxMessage.Multiline = true;
            this.textBoxMessage.Name = "textBoxMessage";
            this.textBoxMessage.Size = new System.Drawing.Size(370, 60);
            this.textBoxMessage.TabIndex = 2;
            // 
            // buttonTweet
            // 
            this.buttonTweet.Location = new System.Drawing.Point(305, 108);
            this.buttonTweet.Name = "buttonTweet";
            this.buttonTweet.Size = new System.Drawing.Size(75, 26);
            this.buttonTweet.TabIndex = 3;
            this.buttonTweet.Text = "Tweet";
            this.buttonTweet.UseVisualStyleBackColor = true;
            this.buttonTweet.Click += new System.EventHandler(this.buttonTweet_Click);
            // 
            // labelStatus
            // 
            this.labelStatus.Location = new System.Drawing.Point(10, 108);
            this.labelStatus.Name = "labelStatus";
            this.labelStatus.Size = new System.Drawing.Size(290, 30);
            this.labelStatus.TabIndex = 4;
            // 
            // TwitterPanel
            // 
            this.ClientSize = new System.Drawing.Size(390, 144);
            this.Controls.Add(this.labelFrom);
            this.Controls.Add(this.comboBoxContacts);
            this.Controls.Add(this.textBoxMessage);
            this.Controls.Add(this.buttonTweet);
            this.Controls.Add(this.labelStatus);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Name = "TwitterPanel";
            this.Text = "Share on Twitter";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        public TwitterPanel(string videoIdOrPlaylistUrl, bool isPlaylist)
        {
            InitializeComponent();
            comboBoxContacts.Items.AddRange(Contact.GetByType(Contact.Types.Twitter));
            if (comboBoxContacts.Items.Count > 0)
                comboBoxContacts.SelectedIndex = 0;
            else
            {
                labelStatus.Text = "No Twitter contact yet: add one in the Contacts view.";
                // With no Twitter contact there are no tokens to sign with, so tweeting is
                // disabled.
                buttonTweet.Enabled = false;
            }

            // A playlist argument is used as it is. A video argument is only an id, so it gets the
            // youtu.be prefix.
            if (isPlaylist)
                textBoxMessage.Text = "My new YouTube playlist: " + videoIdOrPlaylistUrl + " via @SolvaRex";
            else
                textBoxMessage.Text = "My new YouTube Movie: http://youtu.be/" + videoIdOrPlaylistUrl + " via @SolvaRex";
        }

        private void buttonTweet_Click(object sender, EventArgs e)
        {
            try
            {
                // The password must contain a '?' between token and secret. Without one, tokens[1]
                // throws and the catch shows the error in labelStatus.
                string[] tokens = (comboBoxContacts.SelectedItem as Contact).Password.Split('?');
                TwitterAPI twitter = new TwitterAPI();
                twitter.AuthenticateWith(ConsumerKey, ConsumerSecret, tokens[0], tokens[1]);
                twitter.Update(textBoxMessage.Text);
                // The form closes only when Update returns without throwing; otherwise it stays
                // open with the error shown.
                Close();
            }
            catch (Exception ex)
            {
                DebugPrinter.write("TwitterPanel: " + ex.Message);
                labelStatus.Text = "Twitter refused the tweet: " + ex.Message;
            }
        }
    }
}
