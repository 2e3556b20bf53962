namespace SolvaRex
{
    partial class MoviePanelExtanded
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.panelMain = new System.Windows.Forms.Panel();
            this.buttonSavePrefs = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.buttonAcceptOrUpdate = new System.Windows.Forms.Button();
            this.checkBoxUseFFMpeg = new System.Windows.Forms.CheckBox();
            this.label3 = new System.Windows.Forms.Label();
            this.labelFileName = new System.Windows.Forms.Label();
            this.labelTags = new System.Windows.Forms.Label();
            this.labelDescription = new System.Windows.Forms.Label();
            this.labelTitle = new System.Windows.Forms.Label();
            this.richTextTitle = new System.Windows.Forms.RichTextBox();
            this.contextMenuCopyPaste = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.cutToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.copyToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.pasteToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.radioButtonUnlisted = new System.Windows.Forms.RadioButton();
            this.radioPrivate = new System.Windows.Forms.RadioButton();
            this.radioShare = new System.Windows.Forms.RadioButton();
            this.label5 = new System.Windows.Forms.Label();
            this.buttonSave_category = new System.Windows.Forms.Button();
            this.buttonSave_privacy = new System.Windows.Forms.Button();
            this.buttonSave_tags = new System.Windows.Forms.Button();
            this.label4 = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.richTextDescription = new System.Windows.Forms.RichTextBox();
            this.comboCategory = new System.Windows.Forms.ComboBox();
            this.richTextTags = new System.Windows.Forms.RichTextBox();
            this.labelCategory = new System.Windows.Forms.Label();
            this.labelMsgToUser = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.labelTitleLength = new System.Windows.Forms.Label();
            this.labelDescriptionLength = new System.Windows.Forms.Label();
            this.panelMain.SuspendLayout();
            this.contextMenuCopyPaste.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelMain
            // 
            this.panelMain.BackColor = System.Drawing.Color.Transparent;
            this.panelMain.BackgroundImage = global::SolvaRex.Properties.Resources.Panel_BG_expanded1;
            this.panelMain.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.panelMain.Controls.Add(this.buttonSavePrefs);
            this.panelMain.Controls.Add(this.buttonCancel);
            this.panelMain.Controls.Add(this.buttonAcceptOrUpdate);
            this.panelMain.Controls.Add(this.checkBoxUseFFMpeg);
            this.panelMain.Controls.Add(this.label3);
            this.panelMain.Controls.Add(this.labelFileName);
            this.panelMain.Controls.Add(this.labelTags);
            this.panelMain.Controls.Add(this.labelDescription);
            this.panelMain.Controls.Add(this.labelTitle);
            this.panelMain.Controls.Add(this.richTextTitle);
            this.panelMain.Controls.Add(this.groupBox1);
            this.panelMain.Controls.Add(this.labelMsgToUser);
            this.panelMain.Controls.Add(this.label6);
            this.panelMain.Location = new System.Drawing.Point(0, 0);
            this.panelMain.Name = "panelMain";
            this.panelMain.Size = new System.Drawing.Size(650, 447);
            this.panelMain.TabIndex = 7;
            // 
            // buttonSavePrefs
            // 
            this.buttonSavePrefs.BackColor = System.Drawing.Color.White;
            this.buttonSavePrefs.Enabled = false;
            this.buttonSavePrefs.Font = new System.Drawing.Font("Arial", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.buttonSavePrefs.Location = new System.Drawing.Point(291, 405);
            this.buttonSavePrefs.Name = "buttonSavePrefs";
            this.buttonSavePrefs.Size = new System.Drawing.Size(68, 26);
            this.buttonSavePrefs.TabIndex = 39;
            this.buttonSavePrefs.Text = "Save";
            this.toolTip1.SetToolTip(this.buttonSavePrefs, "Save video category, tags and privacy options for future upload");
            this.buttonSavePrefs.UseVisualStyleBackColor = false;
            this.buttonSavePrefs.Click += new System.EventHandler(this.buttonSavePrefs_Click);
            // 
            // buttonCancel
            // 
            this.buttonCancel.BackColor = System.Drawing.Color.White;
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Font = new System.Drawing.Font("Arial", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.buttonCancel.Location = new System.Drawing.Point(365, 405);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(68, 26);
            this.buttonCancel.TabIndex = 30;
            this.buttonCancel.Text = "Cancel";
            this.buttonCancel.UseVisualStyleBackColor = false;
            // 
            // buttonAcceptOrUpdate
            // 
            this.buttonAcceptOrUpdate.BackColor = System.Drawing.Color.White;
            this.buttonAcceptOrUpdate.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.buttonAcceptOrUpdate.Font = new System.Drawing.Font("Arial", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.buttonAcceptOrUpdate.Location = new System.Drawing.Point(217, 405);
            this.buttonAcceptOrUpdate.Name = "buttonAcceptOrUpdate";
            this.buttonAcceptOrUpdate.Size = new System.Drawing.Size(68, 26);
            this.buttonAcceptOrUpdate.TabIndex = 29;
            this.buttonAcceptOrUpdate.Text = "Accept";
            this.buttonAcceptOrUpdate.UseVisualStyleBackColor = false;
            this.buttonAcceptOrUpdate.Click += new System.EventHandler(this.buttonSave_Click);
            // 
            // checkBoxUseFFMpeg
            // 
            this.checkBoxUseFFMpeg.AutoSize = true;
            this.checkBoxUseFFMpeg.BackColor = System.Drawing.Color.Transparent;
            this.checkBoxUseFFMpeg.Font = new System.Drawing.Font("Arial", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.checkBoxUseFFMpeg.Location = new System.Drawing.Point(38, 349);
            this.checkBoxUseFFMpeg.Name = "checkBoxUseFFMpeg";
            this.checkBoxUseFFMpeg.Size = new System.Drawing.Size(234, 20);
            this.checkBoxUseFFMpeg.TabIndex = 26;
            this.checkBoxUseFFMpeg.Text = "Use FFMpeg to compress videos";
            this.checkBoxUseFFMpeg.UseVisualStyleBackColor = false;
            this.checkBoxUseFFMpeg.Click += new System.EventHandler(this.checkBoxUseFFMpeg_Click);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.BackColor = System.Drawing.Color.Transparent;
            this.label3.Font = new System.Drawing.Font("Arial", 9F);
            this.label3.Location = new System.Drawing.Point(55, 370);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(523, 15);
            this.label3.TabIndex = 25;
            this.label3.Text = "*(The uploading process will be faster, but it might affect the quality. For slow connections only)";
            this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // labelFileName
            // 
            this.labelFileName.Font = new System.Drawing.Font("Arial", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.labelFileName.ForeColor = System.Drawing.SystemColors.ControlText;
            this.labelFileName.Location = new System.Drawing.Point(35, 19);
            this.labelFileName.Name = "labelFileName";
            this.labelFileName.Size = new System.Drawing.Size(338, 16);
            this.labelFileName.TabIndex = 13;
            this.labelFileName.Text = "Insert file name in here";
            // 
            // labelTags
            // 
            this.labelTags.Font = new System.Drawing.Font("Arial", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.labelTags.ForeColor = System.Drawing.SystemColors.ControlText;
            this.labelTags.Location = new System.Drawing.Point(93, 213);
            this.labelTags.Name = "labelTags";
            this.labelTags.Size = new System.Drawing.Size(45, 16);
            this.labelTags.TabIndex = 11;
            this.labelTags.Text = "Tags:";
            // 
            // labelDescription
            // 
            this.labelDescription.Font = new System.Drawing.Font("Arial", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.labelDescription.ForeColor = System.Drawing.SystemColors.ControlText;
            this.labelDescription.Location = new System.Drawing.Point(52, 97);
            this.labelDescription.Name = "labelDescription";
            this.labelDescription.Size = new System.Drawing.Size(93, 16);
            this.labelDescription.TabIndex = 9;
            this.labelDescription.Text = "Description:";
            // 
            // labelTitle
            // 
            this.labelTitle.Font = new System.Drawing.Font("Arial", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.labelTitle.ForeColor = System.Drawing.SystemColors.ControlText;
            this.labelTitle.Location = new System.Drawing.Point(96, 51);
            this.labelTitle.Name = "labelTitle";
            this.labelTitle.Size = new System.Drawing.Size(42, 16);
            this.labelTitle.TabIndex = 8;
            this.labelTitle.Text = "Title:";
            // 
            // richTextTitle
            // 
            this.richTextTitle.ContextMenuStrip = this.contextMenuCopyPaste;
            this.richTextTitle.Location = new System.Drawing.Point(161, 50);
            this.richTextTitle.MaxLength = 100;
            this.richTextTitle.Multiline = false;
            this.richTextTitle.Name = "richTextTitle";
            this.richTextTitle.ScrollBars = System.Windows.Forms.RichTextBoxScrollBars.None;
            this.richTextTitle.Size = new System.Drawing.Size(287, 20);
            this.richTextTitle.TabIndex = 1;
            this.richTextTitle.Text = "";
            this.richTextTitle.Leave += new System.EventHandler(this.richTextTitle_Leave);
            this.richTextTitle.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.richTextTitle_KeyPress);
            this.richTextTitle.TextChanged += new System.EventHandler(this.richTextTitle_TextChanged);
            // 
            // contextMenuCopyPaste
            // 
            this.contextMenuCopyPaste.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.cutToolStripMenuItem,
            this.copyToolStripMenuItem,
            this.pasteToolStripMenuItem});
            this.contextMenuCopyPaste.Name = "contextMenuStrip1";
            this.contextMenuCopyPaste.Size = new System.Drawing.Size(103, 70);
            this.contextMenuCopyPaste.Paint += new System.Windows.Forms.PaintEventHandler(this.contextMenuCopyPaste_Paint);
            // 
            // cutToolStripMenuItem
            // 
            this.cutToolStripMenuItem.Name = "cutToolStripMenuItem";
            this.cutToolStripMenuItem.Size = new System.Drawing.Size(102, 22);
            this.cutToolStripMenuItem.Text = "cut";
            this.cutToolStripMenuItem.Click += new System.EventHandler(this.cutToolStripMenuItem_Click);
            // 
            // copyToolStripMenuItem
            // 
            this.copyToolStripMenuItem.Name = "copyToolStripMenuItem";
            this.copyToolStripMenuItem.Size = new System.Drawing.Size(102, 22);
            this.copyToolStripMenuItem.Text = "copy";
            this.copyToolStripMenuItem.Click += new System.EventHandler(this.copyToolStripMenuItem_Click);
            // 
            // pasteToolStripMenuItem
            // 
            this.pasteToolStripMenuItem.Name = "pasteToolStripMenuItem";
            this.pasteToolStripMenuItem.Size = new System.Drawing.Size(102, 22);
            this.pasteToolStripMenuItem.Text = "paste";
            this.pasteToolStripMenuItem.Click += new System.EventHandler(this.pasteToolStripMenuItem_Click);
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.radioButtonUnlisted);
            this.groupBox1.Controls.Add(this.radioPrivate);
            this.groupBox1.Controls.Add(this.radioShare);
            this.groupBox1.Controls.Add(this.label5);
            this.groupBox1.Controls.Add(this.labelDescriptionLength);
            this.groupBox1.Controls.Add(this.labelTitleLength);
            this.groupBox1.Controls.Add(this.buttonSave_category);
            this.groupBox1.Controls.Add(this.buttonSave_privacy);
            this.groupBox1.Controls.Add(this.buttonSave_tags);
            this.groupBox1.Controls.Add(this.label4);
            this.groupBox1.Controls.Add(this.label7);
            this.groupBox1.Controls.Add(this.label2);
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Controls.Add(this.richTextDescription);
            this.groupBox1.Controls.Add(this.comboCategory);
            this.groupBox1.Controls.Add(this.richTextTags);
            this.groupBox1.Controls.Add(this.labelCategory);
            this.groupBox1.Location = new System.Drawing.Point(12, 5);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(626, 330);
            this.groupBox1.TabIndex = 12;
            this.groupBox1.TabStop = false;
            // 
            // radioButtonUnlisted
            // 
            this.radioButtonUnlisted.AutoSize = true;
            this.radioButtonUnlisted.Font = new System.Drawing.Font("Arial", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.radioButtonUnlisted.Location = new System.Drawing.Point(149, 282);
            this.radioButtonUnlisted.Name = "radioButtonUnlisted";
            this.radioButtonUnlisted.Size = new System.Drawing.Size(272, 20);
            this.radioButtonUnlisted.TabIndex = 33;
            this.radioButtonUnlisted.Text = "Unlisted (anyone with the link can view)";
            this.radioButtonUnlisted.UseVisualStyleBackColor = true;
            this.radioButtonUnlisted.CheckedChanged += new System.EventHandler(this.radioShare_CheckedChanged);
            // 
            // radioPrivate
            // 
            this.radioPrivate.AutoSize = true;
            this.radioPrivate.Font = new System.Drawing.Font("Arial", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.radioPrivate.Location = new System.Drawing.Point(149, 303);
            this.radioPrivate.Name = "radioPrivate";
            this.radioPrivate.Size = new System.Drawing.Size(317, 20);
            this.radioPrivate.TabIndex = 33;
            this.radioPrivate.Text = "Private (Viewable by you and up to 25 people)";
            this.radioPrivate.UseVisualStyleBackColor = true;
            this.radioPrivate.CheckedChanged += new System.EventHandler(this.radioShare_CheckedChanged);
            // 
            // radioShare
            // 
            this.radioShare.AutoSize = true;
            this.radioShare.Checked = true;
            this.radioShare.Font = new System.Drawing.Font("Arial", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.radioShare.Location = new System.Drawing.Point(149, 261);
            this.radioShare.Name = "radioShare";
            this.radioShare.Size = new System.Drawing.Size(332, 20);
            this.radioShare.TabIndex = 32;
            this.radioShare.TabStop = true;
            this.radioShare.Text = "Share your video with the world (Recommended)";
            this.radioShare.UseVisualStyleBackColor = true;
            this.radioShare.CheckedChanged += new System.EventHandler(this.radioShare_CheckedChanged);
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Font = new System.Drawing.Font("Arial", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.label5.ForeColor = System.Drawing.SystemColors.ControlText;
            this.label5.Location = new System.Drawing.Point(70, 265);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(63, 16);
            this.label5.TabIndex = 31;
            this.label5.Text = "Privacy:";
            // 
            // buttonSave_category
            // 
            this.buttonSave_category.BackgroundImage = global::SolvaRex.Properties.Resources.save;
            this.buttonSave_category.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.buttonSave_category.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.buttonSave_category.Location = new System.Drawing.Point(341, 148);
            this.buttonSave_category.Name = "buttonSave_category";
            this.buttonSave_category.Size = new System.Drawing.Size(20, 20);
            this.buttonSave_category.TabIndex = 29;
            this.buttonSave_category.TabStop = false;
            this.toolTip1.SetToolTip(this.buttonSave_category, "Save category as default");
            this.buttonSave_category.UseVisualStyleBackColor = true;
            this.buttonSave_category.Click += new System.EventHandler(this.buttonSaveCategory_Click);
            // 
            // buttonSave_privacy
            // 
            this.buttonSave_privacy.BackgroundImage = global::SolvaRex.Properties.Resources.save;
            this.buttonSave_privacy.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.buttonSave_privacy.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.buttonSave_privacy.Location = new System.Drawing.Point(487, 261);
            this.buttonSave_privacy.Name = "buttonSave_privacy";
            this.buttonSave_privacy.Size = new System.Drawing.Size(20, 20);
            this.buttonSave_privacy.TabIndex = 29;
            this.buttonSave_privacy.TabStop = false;
            this.toolTip1.SetToolTip(this.buttonSave_privacy, "Save privacy options as default");
            this.buttonSave_privacy.UseVisualStyleBackColor = true;
            this.buttonSave_privacy.Click += new System.EventHandler(this.buttonSavePrivacy_Click);
            // 
            // buttonSave_tags
            // 
            this.buttonSave_tags.BackgroundImage = global::SolvaRex.Properties.Resources.save;
            this.buttonSave_tags.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.buttonSave_tags.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.buttonSave_tags.Location = new System.Drawing.Point(504, 207);
            this.buttonSave_tags.Name = "buttonSave_tags";
            this.buttonSave_tags.Size = new System.Drawing.Size(20, 20);
            this.buttonSave_tags.TabIndex = 29;
            this.buttonSave_tags.TabStop = false;
            this.toolTip1.SetToolTip(this.buttonSave_tags, "Save tags as default");
            this.buttonSave_tags.UseVisualStyleBackColor = true;
            this.buttonSave_tags.Click += new System.EventHandler(this.buttonSaveTags_Click);
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.BackColor = System.Drawing.Color.Transparent;
            this.label4.Font = new System.Drawing.Font("Arial", 9F);
            this.label4.Location = new System.Drawing.Point(59, 93);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(64, 15);
            this.label4.TabIndex = 28;
            this.label4.Text = "*(optional)";
            this.label4.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.BackColor = System.Drawing.Color.Transparent;
            this.label7.Font = new System.Drawing.Font("Arial", 9F);
            this.label7.Location = new System.Drawing.Point(153, 232);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(323, 15);
            this.label7.TabIndex = 27;
            this.label7.Text = "(To create a multi-word tag use this format: \"example tag\")";
            this.label7.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.BackColor = System.Drawing.Color.Transparent;
            this.label2.Font = new System.Drawing.Font("Arial", 9F);
            this.label2.Location = new System.Drawing.Point(59, 224);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(64, 15);
            this.label2.TabIndex = 27;
            this.label2.Text = "*(optional)";
            this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label1
            // 
            this.label1.Font = new System.Drawing.Font("Arial", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.label1.Location = new System.Drawing.Point(146, 181);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(478, 16);
            this.label1.TabIndex = 0;
            this.label1.Text = "Tags are keywords used to help people find your video. (space separated)";
            // 
            // richTextDescription
            // 
            this.richTextDescription.ContextMenuStrip = this.contextMenuCopyPaste;
            this.richTextDescription.Location = new System.Drawing.Point(149, 74);
            this.richTextDescription.MaxLength = 2000;
            this.richTextDescription.Name = "richTextDescription";
            this.richTextDescription.ScrollBars = System.Windows.Forms.RichTextBoxScrollBars.ForcedHorizontal;
            this.richTextDescription.Size = new System.Drawing.Size(287, 59);
            this.richTextDescription.TabIndex = 2;
            this.richTextDescription.Text = "";
            this.richTextDescription.Leave += new System.EventHandler(this.richTextDescription_Leave);
            this.richTextDescription.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.richTextDescription_KeyPress);
            this.richTextDescription.TextChanged += new System.EventHandler(this.richTextTitle_TextChanged);
            // 
            // comboCategory
            // 
            this.comboCategory.DisplayMember = "Autos";
            this.comboCategory.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboCategory.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.comboCategory.FormattingEnabled = true;
            this.comboCategory.Items.AddRange(new object[] {
            "Autos & Vehicles",
            "Comedy",
            "Education",
            "Entertainment",
            "Film & Animation",
            "Gaming",
            "Howto & Style",
            "Music",
            "News & Politics",
            "Nonprofit & Activism",
            "People & Blogs",
            "Pets & Animals",
            "Science & Technology",
            "Sports",
            "Travel & Events"});
            this.comboCategory.Location = new System.Drawing.Point(149, 146);
            this.comboCategory.MaxDropDownItems = 20;
            this.comboCategory.Name = "comboCategory";
            this.comboCategory.Size = new System.Drawing.Size(183, 24);
            this.comboCategory.TabIndex = 3;
            this.comboCategory.SelectedValueChanged += new System.EventHandler(this.comboCategory_SelectedValueChanged);
            // 
            // richTextTags
            // 
            this.richTextTags.ContextMenuStrip = this.contextMenuCopyPaste;
            this.richTextTags.Location = new System.Drawing.Point(149, 208);
            this.richTextTags.MaxLength = 500;
            this.richTextTags.Multiline = false;
            this.richTextTags.Name = "richTextTags";
            this.richTextTags.ScrollBars = System.Windows.Forms.RichTextBoxScrollBars.None;
            this.richTextTags.Size = new System.Drawing.Size(347, 20);
            this.richTextTags.TabIndex = 4;
            this.richTextTags.Text = "";
            this.richTextTags.Leave += new System.EventHandler(this.richTextTags_Leave);
            this.richTextTags.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.richTextTags_KeyPress);
            this.richTextTags.TextChanged += new System.EventHandler(this.richTextTags_TextChanged);
            // 
            // labelCategory
            // 
            this.labelCategory.Font = new System.Drawing.Font("Arial", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.labelCategory.ForeColor = System.Drawing.SystemColors.ControlText;
            this.labelCategory.Location = new System.Drawing.Point(14, 148);
            this.labelCategory.Name = "labelCategory";
            this.labelCategory.Size = new System.Drawing.Size(119, 16);
            this.labelCategory.TabIndex = 10;
            this.labelCategory.Text = "Video Category:";
            // 
            // labelMsgToUser
            // 
            this.labelMsgToUser.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.labelMsgToUser.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.labelMsgToUser.Location = new System.Drawing.Point(390, 20);
            this.labelMsgToUser.Name = "labelMsgToUser";
            this.labelMsgToUser.Size = new System.Drawing.Size(180, 35);
            this.labelMsgToUser.TabIndex = 18;
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.BackColor = System.Drawing.Color.Transparent;
            this.label6.Font = new System.Drawing.Font("Arial", 9F);
            this.label6.Location = new System.Drawing.Point(268, 43);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(64, 15);
            this.label6.TabIndex = 38;
            this.label6.Text = "*(optional)";
            this.label6.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // labelTitleLength
            // 
            this.labelTitleLength.AutoSize = true;
            this.labelTitleLength.BackColor = System.Drawing.Color.Transparent;
            this.labelTitleLength.Font = new System.Drawing.Font("Arial", 9F);
            this.labelTitleLength.Location = new System.Drawing.Point(444, 47);
            this.labelTitleLength.Name = "labelTitleLength";
            this.labelTitleLength.Size = new System.Drawing.Size(46, 15);
            this.labelTitleLength.TabIndex = 25;
            this.labelTitleLength.Text = "(0/100)";
            this.labelTitleLength.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // labelDescriptionLength
            // 
            this.labelDescriptionLength.AutoSize = true;
            this.labelDescriptionLength.BackColor = System.Drawing.Color.Transparent;
            this.labelDescriptionLength.Font = new System.Drawing.Font("Arial", 9F);
            this.labelDescriptionLength.Location = new System.Drawing.Point(444, 76);
            this.labelDescriptionLength.Name = "labelDescriptionLength";
            this.labelDescriptionLength.Size = new System.Drawing.Size(46, 15);
            this.labelDescriptionLength.TabIndex = 25;
            this.labelDescriptionLength.Text = "(0/100)";
            this.labelDescriptionLength.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // MoviePanelExtanded
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panelMain);
            this.Name = "MoviePanelExtanded";
            this.Size = new System.Drawing.Size(650, 449);
            this.panelMain.ResumeLayout(false);
            this.panelMain.PerformLayout();
            this.contextMenuCopyPaste.ResumeLayout(false);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.Panel panelMain;
        private System.Windows.Forms.Label labelTags;
        private System.Windows.Forms.Label labelCategory;
        private System.Windows.Forms.Label labelDescription;
        private System.Windows.Forms.Label labelTitle;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Label label1;
        public System.Windows.Forms.Label labelFileName;
        public System.Windows.Forms.Label labelMsgToUser;
        private System.Windows.Forms.RichTextBox richTextTags;
        private System.Windows.Forms.RichTextBox richTextDescription;
        private System.Windows.Forms.ComboBox comboCategory;
        public System.Windows.Forms.RichTextBox richTextTitle;
        private System.Windows.Forms.Label label3;
        public System.Windows.Forms.CheckBox checkBoxUseFFMpeg;
        private System.Windows.Forms.ContextMenuStrip contextMenuCopyPaste;
        private System.Windows.Forms.ToolStripMenuItem cutToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem copyToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem pasteToolStripMenuItem;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Button buttonSave_tags;
        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.Button buttonSave_category;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.RadioButton radioPrivate;
        private System.Windows.Forms.RadioButton radioShare;
        private System.Windows.Forms.Button buttonSave_privacy;
        public System.Windows.Forms.Label label6;
        private System.Windows.Forms.Button buttonSavePrefs;
        public System.Windows.Forms.Button buttonAcceptOrUpdate;
        public System.Windows.Forms.Button buttonCancel;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.RadioButton radioButtonUnlisted;
        private System.Windows.Forms.Label labelDescriptionLength;
        private System.Windows.Forms.Label labelTitleLength;
    }
}
