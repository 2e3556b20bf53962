using System;
using System.Windows.Forms;

namespace SolvaRex
{
    /// <summary>
    /// Signs the user in to YouTube when it is created. A remembered user and password (kept in
    /// login.dat: the user's name, then the password when Remember was ticked) sign in silently
    /// unless showDialog is set; otherwise, or when that fails, the dialog asks.
    /// </summary>
    public class LoginForm : Form
    {
        private const string LoginFile = "login.dat";

        private System.ComponentModel.IContainer components = null;
        private Label labelUsername;
        private Label labelPassword;
        private TextBox textBoxUsername;
        private TextBox textBoxPassword;
        private CheckBox checkBoxRemember;
        private CheckBox checkBoxSubscribe;
        private Button buttonSignIn;
        private Button buttonCancel;
        private Label labelMessage;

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
            this.labelUsername = new System.Windows.Forms.Label();
            this.labelPassword = new System.Windows.Forms.Label();
            this.textBoxUsername = new System.Windows.Forms.TextBox();
            this.textBoxPassword = new System.Windows.Forms.TextBox();
            this.checkBoxRemember = new System.Windows.Forms.CheckBox();
            this.checkBoxSubscribe = new System.Windows.Forms.CheckBox();
            this.buttonSignIn = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.labelMessage = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // labelUsername
            // 
            this.labelUsername.AutoSize = true;
            this.labelUsername.Location = new System.Drawing.Point(12, 15);
            this.labelUsername.Name = "labelUsername";
            this.labelUsername.Size = new System.Drawing.Size(100, 13);
            this.labelUsername.TabIndex = 0;
            this.labelUsername.Text = "YouTube user:";
            // 
            // labelPassword
            // 
            this.labelPassword.AutoSize = true;
            this.labelPassword.Location = new System.Drawing.Point(12, 44);
            this.labelPassword.Name = "labelPassword";
            this.labelPassword.Size = new System.Drawing.Size(100, 13);
            this.labelPassword.TabIndex = 1;
            this.labelPassword.Text = "Password:";
            // 
            // textBoxUsername
            // 
            this.textBoxUsername.Location = new System.Drawing.Point(112, 12);
            this.textBoxUsername.Name = "textBoxUsername";
            this.textBoxUsername.Size = new System.Drawing.Size(180, 20);
            this.textBoxUsername.TabIndex = 2;
            // 
            // textBoxPassword
            // 
            this.textBoxPassword.Location = new System.Drawing.Point(112, 41);
            this.textBoxPassword.Name = "textBoxPassword";
            this.textBoxPassword.PasswordChar = '*';
            this.textBoxPassword.Size = new System.Drawing.Size(180, 20);
            this.textBoxPassword.TabIndex = 3;
            // 
            // checkBoxRemember
            // 
            this.checkBoxRemember.AutoSize = true;
            this.checkBoxRemember.Location = new System.Drawing.Point(112, 68);
            this.checkBoxRemember.Name = "checkBoxRemember";
            this.checkBoxRemember.Size = new System.Drawing.Size(130, 17);
            this.checkBoxRemember.TabIndex = 4;
            this.checkBoxRemember.Text = "Remember password";
            // 
            // checkBoxSubscribe
            // 
            this.checkBoxSubscribe.AutoSize = true;
            this.checkBoxSubscribe.Location = new System.Drawing.Point(112, 91);
            this.checkBoxSubscribe.Name = "checkBoxSubscribe";
            this.checkBoxSubscribe.Size = new System.Drawing.Size(210, 17);
            this.checkBoxSubscribe.TabIndex = 5;
            this.checkBoxSubscribe.Text = "Subscribe to the SolvaRex channel";
            // 
            // buttonSignIn
            // 
            this.buttonSignIn.Location = new System.Drawing.Point(136, 144);
            this.buttonSignIn.Name = "buttonSignIn";
            this.buttonSignIn.Size = new System.Drawing.Size(75, 26);
            this.buttonSignIn.TabIndex = 6;
            this.buttonSignIn.Text = "Sign in";
            this.buttonSignIn.Click += new System.EventHandler(this.buttonSignIn_Click);
            // 
            // buttonCancel
            // 
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Location = new System.Drawing.Point(217, 144);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(75, 26);
            this.buttonCancel.TabIndex = 7;
            this.buttonCancel.Text = "Cancel";
            // 
            // labelMessage
            // 
            this.labelMessage.ForeColor = System.Drawing.Color.Red;
            this.labelMessage.Location = new System.Drawing.Point(12, 115);
            this.labelMessage.Name = "labelMessage";
            this.labelMessage.Size = new System.Drawing.Size(280, 20);
            this.labelMessage.TabIndex = 8;
            // 
            // LoginForm
            // 
            this.AcceptButton = this.buttonSignIn;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new System.Drawing.Size(330, 180);
            this.Controls.Add(this.labelUsername);
            this.Controls.Add(this.labelPassword);
            this.Controls.Add(this.textBoxUsername);
            this.Controls.Add(this.textBoxPassword);
            this.Controls.Add(this.checkBoxRemember);
            this.Controls.Add(this.checkBoxSubscribe);
            this.Controls.Add(this.buttonSignIn);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.labelMessage);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "LoginForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "SolvaRex - Sign in to YouTube";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        public LoginForm(bool showDialog)
        {
            InitializeComponent();

            // A null result means no saved login; entry 0 is the user, and a second entry is the
            // password saved with Remember ticked.
            string[] saved = FileEncryptor.Read(LoginFile);
            if (saved != null)
            {
                textBoxUsername.Text = saved[0];
                if (saved.Length > 1)
                {
                    textBoxPassword.Text = saved[1];
                    checkBoxRemember.Checked = true;
                }
            }

            // The login is only tried when showDialog is off and a password was remembered; if it
            // fails, the dialog opens with the saved fields filled in. The constructor does not
            // return until the dialog closes.
            if (!showDialog && checkBoxRemember.Checked && TubeMgr.login(textBoxUsername.Text, textBoxPassword.Text))
                SignedIn();
            else
                ShowDialog();
        }

        private void buttonSignIn_Click(object sender, EventArgs e)
        {
            // On failure the dialog stays open with the message and no DialogResult.
            if (!TubeMgr.login(textBoxUsername.Text, textBoxPassword.Text))
            {
                labelMessage.Text = "Wrong user name or password. Please try again.";
                return;
            }

            // Without Remember only the user is written, which drops any password saved before.
            if (checkBoxRemember.Checked)
                FileEncryptor.Write(LoginFile, new string[] { textBoxUsername.Text, textBoxPassword.Text });
            else
                FileEncryptor.Write(LoginFile, new string[] { textBoxUsername.Text });

            if (checkBoxSubscribe.Checked)
                TubeMgr.SubscribeToSolvaRex(textBoxUsername.Text, textBoxPassword.Text);

            SignedIn();
            // Closes the dialog only after the login is stored and the credentials are set.
            DialogResult = DialogResult.OK;
        }

        private void SignedIn()
        {
            // Reached only after a successful login, whether silent or from the dialog.
            ConfigManager.MainUsername = textBoxUsername.Text;
            ConfigManager.MainPassword = textBoxPassword.Text;
        }

        /// <summary>
        /// Records the user offered at the next start, keeping a remembered password only when it
        /// is that same user's.
        /// </summary>
        public static void login(string username)
        {
            string[] saved = FileEncryptor.Read(LoginFile);
            if (saved == null || saved[0] != username)
                FileEncryptor.Write(LoginFile, new string[] { username });
        }
    }
}
