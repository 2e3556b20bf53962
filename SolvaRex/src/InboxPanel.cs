/*
 * Shows one check box per YouTube contact beside a message box, then sends the chosen video to
 * each checked contact through TubeMgr. When a playlist is given, a playlist line is put before
 * the message. The constructor builds the list from Contact.GetByType, Select All copies its state
 * to every box, and Send disposes the parent control once all messages are issued.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Web.Mail;
using System.Drawing;
using System.Collections;
using System.Drawing.Text;

namespace SolvaRex {
    public class InboxPanel : UserControl
    {
        private System.Windows.Forms.Panel panelContacts;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.CheckBox checkBoxSelectAll;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.RichTextBox richTextBoxMessage;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.LinkLabel linkLabelSend;
        /// <summary>
        /// Passed unchanged to TubeMgr.sendMessages for each checked contact.
        /// </summary>
        private String videoID;
        /// <summary>
        /// When not null, it is put in front of the message as a playlist line.
        /// </summary>
        private String Playlist;

        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
    
        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if (components != null) 
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }
		#region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.panelContacts = new System.Windows.Forms.Panel();
            this.panel1 = new System.Windows.Forms.Panel();
            this.checkBoxSelectAll = new System.Windows.Forms.CheckBox();
            this.richTextBoxMessage = new System.Windows.Forms.RichTextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.linkLabelSend = new System.Windows.Forms.LinkLabel();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelContacts
            // 
            this.panelContacts.AutoScroll = true;
            this.panelContacts.AutoScrollMinSize = new System.Drawing.Size(20, 0);
            this.panelContacts.BackColor = System.Drawing.Color.White;
            this.panelContacts.Location = new System.Drawing.Point(0, 64);
            this.panelContacts.Name = "panelContacts";
            this.panelContacts.Size = new System.Drawing.Size(200, 262);
            this.panelContacts.TabIndex = 0;
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.White;
            this.panel1.Controls.Add(this.label2);
            this.panel1.Controls.Add(this.label1);
            this.panel1.Controls.Add(this.richTextBoxMessage);
            this.panel1.Location = new System.Drawing.Point(215, 64);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(443, 262);
            this.panel1.TabIndex = 1;
            // 
            // checkBoxSelectAll
            // 
            this.checkBoxSelectAll.AutoSize = true;
            this.checkBoxSelectAll.Font = new System.Drawing.Font("Arial", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.checkBoxSelectAll.Location = new System.Drawing.Point(8, 41);
            this.checkBoxSelectAll.Name = "checkBoxSelectAll";
            this.checkBoxSelectAll.Size = new System.Drawing.Size(85, 20);
            this.checkBoxSelectAll.TabIndex = 2;
            this.checkBoxSelectAll.Text = "Select All";
            this.checkBoxSelectAll.UseVisualStyleBackColor = true;
            this.checkBoxSelectAll.MouseClick += new System.Windows.Forms.MouseEventHandler(this.checkBoxSelectAll_MouseClick);
            // 
            // richTextBoxMessage
            // 
            this.richTextBoxMessage.Font = new System.Drawing.Font("Arial", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.richTextBoxMessage.Location = new System.Drawing.Point(15, 51);
            this.richTextBoxMessage.MaxLength = 500;
            this.richTextBoxMessage.Name = "richTextBoxMessage";
            this.richTextBoxMessage.Size = new System.Drawing.Size(411, 127);
            this.richTextBoxMessage.TabIndex = 0;
            this.richTextBoxMessage.Text = "";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("Arial", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.label1.Location = new System.Drawing.Point(17, 11);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(262, 16);
            this.label1.TabIndex = 1;
            this.label1.Text = "Add personal message (500 characters)";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.BackColor = System.Drawing.Color.Transparent;
            this.label2.Font = new System.Drawing.Font("Arial", 9F);
            this.label2.Location = new System.Drawing.Point(17, 31);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(64, 15);
            this.label2.TabIndex = 28;
            this.label2.Text = "*(optional)";
            this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // linkLabelSend
            // 
            this.linkLabelSend.ActiveLinkColor = System.Drawing.Color.Blue;
            this.linkLabelSend.AutoSize = true;
            this.linkLabelSend.BackColor = System.Drawing.Color.Transparent;
            this.linkLabelSend.Font = new System.Drawing.Font("Arial", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.linkLabelSend.Location = new System.Drawing.Point(109, 42);
            this.linkLabelSend.Name = "linkLabelSend";
            this.linkLabelSend.Size = new System.Drawing.Size(41, 16);
            this.linkLabelSend.TabIndex = 22;
            this.linkLabelSend.TabStop = true;
            this.linkLabelSend.Text = "Send";
            this.linkLabelSend.VisitedLinkColor = System.Drawing.Color.Blue;
            this.linkLabelSend.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabelSend_LinkClicked);
            // 
            // InboxPanel
            // 
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(234)))), ((int)(((byte)(234)))), ((int)(((byte)(234)))));
            this.Controls.Add(this.linkLabelSend);
            this.Controls.Add(this.checkBoxSelectAll);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.panelContacts);
            this.Name = "InboxPanel";
            this.Size = new System.Drawing.Size(659, 326);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        public InboxPanel(String videoID, String Playlist) {
            InitializeComponent();

            this.videoID = videoID;
            this.Playlist = Playlist;

            // One check box per YouTube contact, named as the contact.
            Contact[] contacts = Contact.GetByType(Contact.Types.YouTube);
            for (int i = 0; i < contacts.Length; i++) {
                CheckBox contact = new CheckBox();
                contact.AutoSize = true;
                // Stacks the boxes 24 pixels apart from y 6, so the third contact sits at y 54;
                // the panel's AutoScroll handles lists taller than its 262 pixels.
                contact.Location = new Point(8, 6 + i * 24);
                contact.Text = contacts[i].Name;
                contact.MouseMove += new MouseEventHandler(contact_MouseMove);
                contact.MouseLeave += new EventHandler(contact_MouseLeave);
                panelContacts.Controls.Add(contact);
            }
        }

        private void contact_MouseMove(object sender, MouseEventArgs e) {
            CheckBox c = sender as CheckBox;
            // Checks Bold first, so repeated move events don't create a new Font each time.
            if (!c.Font.Bold)
                c.Font = new Font(c.Font, FontStyle.Bold);
        }

        private void contact_MouseLeave(object sender, EventArgs e) {
            CheckBox c = sender as CheckBox;
            // Always resets to regular, since only MouseMove sets bold.
            c.Font = new Font(c.Font, FontStyle.Regular);
        }

        /// <summary>
        /// Handles MouseClick, so toggling Select All from the keyboard leaves the contact boxes
        /// unchanged.
        /// </summary>
        private void checkBoxSelectAll_MouseClick(object sender, MouseEventArgs e) {
            IEnumerator ie = panelContacts.Controls.GetEnumerator();

            while (ie.MoveNext()) {
                CheckBox contact = ie.Current as CheckBox;
                // panelContacts holds only the check boxes the constructor added.
                contact.Checked = checkBoxSelectAll.Checked;
            }
        }

        private void linkLabelSend_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e) {
            IEnumerator ie = panelContacts.Controls.GetEnumerator();

            while (ie.MoveNext()) {
                CheckBox contact = ie.Current as CheckBox;
                if (contact.Checked) {
                    // Built again for each contact with the same text; sendMessages runs
                    // synchronously, one contact at a time.
                    String message = richTextBoxMessage.Text;
                    if (Playlist != null) {
                        message = "Here's my new playlist: " + Playlist + "\n\n" + message;
                    }
                    TubeMgr.sendMessages(contact.Text, videoID, message);
                }
            }

            // Disposing the parent closes the hosting container, even when no box was checked.
            Parent.Dispose();
        }
    }
}
