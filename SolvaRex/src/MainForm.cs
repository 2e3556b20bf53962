using System;
using System.Windows.Forms;

namespace SolvaRex
{
    /// <summary>
    /// The drop box: a small window that takes videos dropped on it. Its menu, also on the tray
    /// icon, opens the main window and the Auto Upload Assistant, and exits the program.
    /// </summary>
    public class MainForm : Form
    {
        public QuickForm myQuickForm;

        public delegate void notifyUploadMgr();
        public delegate void notifyUploadMgrAddFile(string FullPath, bool last);
        /// <summary>
        /// The owner assigns these delegates; the handlers call them with no null check, so each
        /// must be set before a drop or a menu item is used.
        /// </summary>
        public notifyUploadMgrAddFile notifyFilesToAddFromDragAndDropCallback;
        public notifyUploadMgr notifyCloseApplicationCallback;
        public notifyUploadMgr notifyAddFilesFromWMP;
        public notifyUploadMgr notifyShowWMPWindow;
        public notifyUploadMgr notifyShowWMPOptions;

        #region Designer Variables
        private System.ComponentModel.IContainer components = null;
        private Label labelDrop;
        private ContextMenuStrip contextMenu;
        private ToolStripMenuItem openToolStripMenuItem;
        private ToolStripMenuItem assistantToolStripMenuItem;
        private ToolStripMenuItem addAssistantVideosToolStripMenuItem;
        private ToolStripMenuItem assistantOptionsToolStripMenuItem;
        private ToolStripMenuItem exitToolStripMenuItem;
        private NotifyIcon notifyIcon;
        #endregion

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
            this.components = new System.ComponentModel.Container();
            this.labelDrop = new System.Windows.Forms.Label();
            this.contextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.openToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.assistantToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.addAssistantVideosToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.assistantOptionsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.exitToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.notifyIcon = new System.Windows.Forms.NotifyIcon(this.components);
            this.contextMenu.SuspendLayout();
            this.SuspendLayout();
            // 
            // labelDrop
            // 
            this.labelDrop.Dock = System.Windows.Forms.DockStyle.Fill;
            this.labelDrop.Name = "labelDrop";
            this.labelDrop.Text = "Drop videos here";
            this.labelDrop.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // contextMenu
            // 
            this.contextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.openToolStripMenuItem,
            this.assistantToolStripMenuItem,
            this.addAssistantVideosToolStripMenuItem,
            this.assistantOptionsToolStripMenuItem,
            this.exitToolStripMenuItem});
            this.contextMenu.Name = "contextMenu";
            this.openToolStripMenuItem.Name = "openToolStripMenuItem";
            this.openToolStripMenuItem.Text = "Open SolvaRex";
            this.openToolStripMenuItem.Click += new System.EventHandler(this.openToolStripMenuItem_Click);
            this.assistantToolStripMenuItem.Name = "assistantToolStripMenuItem";
            this.assistantToolStripMenuItem.Text = "Auto Upload Assistant";
            this.assistantToolStripMenuItem.Click += new System.EventHandler(this.assistantToolStripMenuItem_Click);
            this.addAssistantVideosToolStripMenuItem.Name = "addAssistantVideosToolStripMenuItem";
            this.addAssistantVideosToolStripMenuItem.Text = "Add assistant videos";
            this.addAssistantVideosToolStripMenuItem.Click += new System.EventHandler(this.addAssistantVideosToolStripMenuItem_Click);
            this.assistantOptionsToolStripMenuItem.Name = "assistantOptionsToolStripMenuItem";
            this.assistantOptionsToolStripMenuItem.Text = "Assistant options";
            this.assistantOptionsToolStripMenuItem.Click += new System.EventHandler(this.assistantOptionsToolStripMenuItem_Click);
            this.exitToolStripMenuItem.Name = "exitToolStripMenuItem";
            this.exitToolStripMenuItem.Text = "Exit";
            this.exitToolStripMenuItem.Click += new System.EventHandler(this.exitToolStripMenuItem_Click);
            // 
            // notifyIcon
            // 
            this.notifyIcon.ContextMenuStrip = this.contextMenu;
            this.notifyIcon.Text = "SolvaRex";
            this.notifyIcon.Visible = true;
            this.notifyIcon.DoubleClick += new System.EventHandler(this.openToolStripMenuItem_Click);
            // 
            // MainForm
            // 
            this.AllowDrop = true;
            this.ClientSize = new System.Drawing.Size(120, 80);
            this.ContextMenuStrip = this.contextMenu;
            this.Controls.Add(this.labelDrop);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Name = "MainForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "SolvaRex";
            this.TopMost = true;
            this.DragEnter += new System.Windows.Forms.DragEventHandler(this.MainForm_DragEnter);
            this.DragDrop += new System.Windows.Forms.DragEventHandler(this.MainForm_DragDrop);
            this.contextMenu.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        public MainForm(QuickForm quickForm)
        {
            InitializeComponent();
            myQuickForm = quickForm;
            // The tray icon reuses the form's icon; a NotifyIcon without an Icon does not appear
            // in the tray.
            notifyIcon.Icon = Icon;
        }

        public void showBalloonTip(string text)
        {
            // The balloon is requested for 5000 milliseconds.
            notifyIcon.ShowBalloonTip(5000, "SolvaRex", text, ToolTipIcon.Info);
        }

        private void MainForm_DragEnter(object sender, DragEventArgs e)
        {
            // Only file drops get Copy; other data keeps the effect None, so it cannot be dropped
            // here.
            if (e.Data.GetDataPresent(DataFormats.FileDrop))
                e.Effect = DragDropEffects.Copy;
        }

        /// <summary>
        /// Hands the dropped files on one by one; the last one is marked so that the main window
        /// opens once for the whole batch.
        /// </summary>
        private void MainForm_DragDrop(object sender, DragEventArgs e)
        {
            string[] files = e.Data.GetData(DataFormats.FileDrop) as string[];
            // Three files give calls with last set to false, false, true; a drop without a file
            // list adds nothing.
            for (int i = 0; files != null && i < files.Length; i++)
                notifyFilesToAddFromDragAndDropCallback(files[i], i == files.Length - 1);
        }

        private void openToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Double-clicking the tray icon runs this same handler.
            myQuickForm.MyShowWindow(QuickForm.WindowType.Uploader);
        }

        private void assistantToolStripMenuItem_Click(object sender, EventArgs e)
        {
            notifyShowWMPWindow();
        }

        private void addAssistantVideosToolStripMenuItem_Click(object sender, EventArgs e)
        {
            notifyAddFilesFromWMP();
        }

        private void assistantOptionsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            notifyShowWMPOptions();
        }

        private void exitToolStripMenuItem_Click(object sender, EventArgs e)
        {
            notifyCloseApplicationCallback();
        }
    }
}
