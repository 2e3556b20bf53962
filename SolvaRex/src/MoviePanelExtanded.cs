/*
 * Edits the upload settings for one video file: title, description, tags, category, privacy and
 * whether to compress it first. The path constructor fills defaults from the file name and
 * ConfigManager through init, while the other constructor copies the values of a MoviePanel. The
 * public fields hold the edited values and are kept in step with the controls by Leave, change and
 * click handlers, so a field can lag behind its control until that control loses focus. The save
 * buttons write fields to ConfigManager and call SaveToFile, and buttonSavePrefs stays disabled
 * until a later edit enables it again.
 */
#region

using System;
using System.Drawing;
using System.Windows.Forms;

#endregion

namespace SolvaRex
{
    public partial class MoviePanelExtanded : UserControl
    {
        public enum Status
        {
            Uploading,
            UploadDone,
            Converting,
            ConversionDone,
            Splitting,
            SplitDone,
            Processing,
            Success,
            Failed,
            Stopped
        };

        public const int EXPAND_HEIGHT = 480;
        public const int COLLAPSE_HEIGHT = 75;
        /// <summary>
        /// Edited values copied from the controls by the event handlers below, not read from the
        /// controls on demand.
        /// </summary>
        public string Title;
        public string Tags;
        public string Category;
        public string Description;
        /// <summary>
        /// Share is true for both the public and the unlisted choice, so only Unlisted tells those
        /// two apart.
        /// </summary>
        public bool Share;
        public bool Unlisted;
        public string fullPath;
        public string MyUsername;
        public string MyPassword;
        /// <summary>
        /// Appended to the description text each time the description box loses focus.
        /// </summary>
        private string _defaultDescription = "";
        public bool ShowProgressbar = false;

        public MoviePanelExtanded(string fullPath)
        {
            InitializeComponent();
            this.fullPath = fullPath;
            this.SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer,
                          true);
            this.UpdateStyles();
            this.DoubleBuffered = true;

            // Runs after InitializeComponent because it writes into the designer's controls.
            init();
        }

        public MoviePanelExtanded(MoviePanel toClone)
        {
            InitializeComponent();
            labelFileName.Text = toClone.labelFileName.Text;
            richTextTitle.Text = Title = toClone.Title;
            richTextTags.Text = Tags = toClone.Tags;
            Category = toClone.Category;
            // FindString matches an item's prefix. Setting SelectedIndex raises
            // comboCategory_SelectedValueChanged, which rebuilds Category from the item. For
            // example, stored "Tech" finds no item, so "Science" selects "Science & Technology",
            // and the handler turns that back into "Tech".
            comboCategory.SelectedIndex = comboCategory.FindString(Category);
            if (Category == "Tech") comboCategory.SelectedIndex = comboCategory.FindString("Science");
            if (Category == "Animals") comboCategory.SelectedIndex = comboCategory.FindString("Pets");
            if (Category == "Games") comboCategory.SelectedIndex = comboCategory.FindString("Gaming");
            richTextDescription.Text = Description = toClone.Description;
            // Unlisted wins over Share. Checking a radio in code raises radioShare_CheckedChanged,
            // which recomputes Share and Unlisted. For unlisted this also sets Share to true.
            if (toClone.Unlisted)
            {
                Unlisted = true;
                radioButtonUnlisted.Checked = true;
            }
            else if (toClone.Share)
            {
                Share = true;
            }
            else
            {
                radioPrivate.Checked = true;
                Share = false;
            }
            // Setting Checked in code raises no Click, so no compress prefix is added here. The
            // file name label keeps whatever text was copied from the MoviePanel.
            checkBoxUseFFMpeg.Checked = toClone.EncodeMovie;

            MyUsername = toClone.MyUsername;
            MyPassword = toClone.MyPassword;
            // Counters read as length over limit. For example, a 12-character title shows
            // "(12/100)".
            labelTitleLength.Text = "(" + richTextTitle.Text.Length + "/" + richTextTitle.MaxLength + ")";
            labelDescriptionLength.Text = "(" + richTextDescription.Text.Length + "/" + richTextDescription.MaxLength + ")";
        }

        /// <summary>
        /// Fills the fields for a new file. For "C:\v\trip.mp4" the label and title become "trip",
        /// and tags, privacy and category come from ConfigManager.
        /// </summary>
        public void init()
        {
            this.Visible = true;
            this.Enabled = true;
            labelFileName.Text = System.IO.Path.GetFileNameWithoutExtension(fullPath);
            richTextTitle.Text = Title = labelFileName.Text;
            Tags = ConfigManager.Tags;
            Description = _defaultDescription;
            Share = ConfigManager.Share;
            Unlisted = ConfigManager.Unlisted;
            Category = ConfigManager.Category;

            // The stored names are kept; a combo word in the setting becomes its stored name, as
            // comboCategory_SelectedValueChanged maps it.
            if (Category == "Science") Category = "Tech";
            if (Category == "Pets") Category = "Animals";
            if (Category == "Gaming") Category = "Games";

            checkBoxUseFFMpeg.Checked = ConfigManager.EncodeWithFFMpeg;
            // The prefix is added here directly because the Checked assignment above raises no
            // Click.
            if (checkBoxUseFFMpeg.Checked)
                labelFileName.Text = "(Compress file) " + labelFileName.Text;
        }

        private void richTextTitle_Leave(object sender, EventArgs e)
        {
            Title = richTextTitle.Text;
            // A blank title falls back to the file name in the label, without the compress prefix.
            if (Title.Trim() == "")
                Title = labelFileName.Text.Replace("(Compress file) ", "");
        }

        private void comboCategory_SelectedValueChanged(object sender, EventArgs e)
        {
            // Keeps only the first word of the item. For example, "Science & Technology" has its
            // space at index 7, which leaves "Science", and the mapping below then turns it into
            // "Tech".
            Category = comboCategory.SelectedItem.ToString();
            int i = Category.IndexOf(" ");
            if (i > 0)
                Category = Category.Remove(i);

            // The combo shows the first word of the display name, and three of those words are
            // mapped to the stored names. init maps the same words, and the cloning constructor
            // maps the stored names back to the combo's items. Changing one table without the
            // others breaks the round trip through ConfigManager.Category.
            if (Category == "Science") Category = "Tech";
            if (Category == "Pets") Category = "Animals";
            if (Category == "Gaming") Category = "Games";
            
            buttonSavePrefs.Enabled = true;
        }

        #region as in the MoviePanel
        private void richTextDescription_Leave(object sender, EventArgs e)
        {
            // The default text is added to the field only, not to the box, so repeated Leave
            // events do not pile it up.
            Description = richTextDescription.Text + _defaultDescription;
        }

        private void richTextTags_Leave(object sender, EventArgs e)
        {
            Tags = richTextTags.Text;
            // while the string contains a double quote a ==> we have a multi-word tag that we need to keep together
            if ((Tags.Split('\"').Length - 1)%2 == 1)
            {
                // if user left one double quote — add the other one at the end of the string. This will not eliminate all problems
                // as something like this: asda "da" asda sdsa"wdffesf" | asada"dda"dsa will remain one double quote and the entire following segment will be taken a multi word at upload.
                // The client side check of the tag length should resolve num of problems
                Tags = Tags.Insert(Tags.Length, "\"");
            }

            // Separators become spaces so the split below sees each word alone.
            Tags = Tags.Replace(',', ' ');
            Tags = Tags.Replace(';', ' ');
            Tags = Tags.Replace(':', ' ');
            Tags = Tags.Replace('.', ' ');

            string multiWordTags = "";
            // The balancing step above leaves an even count of quotes, so each pass finds a
            // closing quote. Each pass cuts out the first quoted run, quotes included. A run is
            // kept only when it is 4 to 29 characters long with its quotes, for example "\"big
            // cat\"" at 9 characters.
            while (Tags.Contains("\""))
            {
                int startDoubleQuotePosition = Tags.IndexOf('\"');
                int endDoubleQuotePosition = Tags.IndexOf('\"', startDoubleQuotePosition + 1);
                string slice = Tags.Substring(startDoubleQuotePosition, endDoubleQuotePosition - startDoubleQuotePosition + 1);
                Tags = Tags.Remove(startDoubleQuotePosition, endDoubleQuotePosition - startDoubleQuotePosition + 1);

                if (slice.Length > 3 && slice.Length < 30)
                    multiWordTags = multiWordTags + slice + ',';
            }

            // Each remaining word of 2 to 29 characters is kept and followed by a comma. For
            // example, "a cat, dog" becomes "a cat  dog", splits into "a", "cat", "", "dog", and
            // gives "cat,dog,".
            string[] tag = Tags.Split(' ');
            Tags = "";
            for (int i = 0; i < tag.Length; i++)
            {
                if (tag[i].Length > 1 && tag[i].Length < 30)
                {
                    Tags = Tags + tag[i] + ',';
                }
            }
            Tags += multiWordTags;

            // Writing the text back raises richTextTags_TextChanged.
            richTextTags.Text = Tags;
        }

        private void richTextTags_TextChanged(object sender, EventArgs e)
        {
            // Resets the box to Arial 9 on every change.
            RichTextBox rb = sender as RichTextBox;
            rb.Font = new Font("arial", 9);

            if (richTextTags.Text.Contains("  "))
            {
                // Each assignment to Text raises this handler again, so the cleanup repeats until
                // no double remains. For example, three spaces become two on the first pass and
                // one on the next.
                richTextTags.Text = richTextTags.Text.Replace("  ", " ");
            }
            if (richTextTags.Text.Contains(",,"))
            {
                richTextTags.Text = richTextTags.Text.Replace(",,", ",");
            }
            if (richTextTags.Text.Contains(", ,"))
            {
                richTextTags.Text = richTextTags.Text.Replace(", ,", ",");
            }

            buttonSavePrefs.Enabled = true;
        }

        public void linkRemove_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
        }
        #endregion

        private void checkBoxUseFFMpeg_Click(object sender, EventArgs e)
        {
            if (checkBoxUseFFMpeg.Checked)
                labelFileName.Text = "(Compress file) " + labelFileName.Text;
            else
            {
                if (labelFileName.Text.Contains("(Compress file) "))
                    labelFileName.Text = labelFileName.Text.Remove(0, 16);
            }
        }

        private void richTextTitle_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Blocks '<' and '>' in the title. Enter moves focus to the description box, since the
            // title box is single-line.
            e.Handled = e.KeyChar == '<' || e.KeyChar == '>';
            if (e.KeyChar == '\r')
                this.richTextDescription.Focus();
        }

        #region contextMenuCopyPaste
        private void contextMenuCopyPaste_Paint(object sender, PaintEventArgs e)
        {
            // The one menu is shared by the title, description and tags boxes. SourceControl is
            // the box that opened the menu.
            ContextMenuStrip cm = sender as ContextMenuStrip;
            RichTextBox rb = cm.SourceControl as RichTextBox;
            // Cut and copy need a selection, but paste stays enabled either way.
            if (rb.SelectedText.Length > 0)
            {
                this.cutToolStripMenuItem.Enabled = true;
                this.copyToolStripMenuItem.Enabled = true;
            }
            else
            {
                this.cutToolStripMenuItem.Enabled = false;
                this.copyToolStripMenuItem.Enabled = false;
            }
        }

        private void cutToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ToolStripMenuItem tsmi = sender as ToolStripMenuItem;
            // GetCurrentParent gives the menu that holds the item, and that menu's SourceControl
            // is the box to act on.
            ContextMenuStrip cm = tsmi.GetCurrentParent() as ContextMenuStrip;
            RichTextBox rb = cm.SourceControl as RichTextBox;
            rb.Cut();
        }

        private void copyToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ToolStripMenuItem tsmi = sender as ToolStripMenuItem;
            ContextMenuStrip cm = tsmi.GetCurrentParent() as ContextMenuStrip;
            RichTextBox rb = cm.SourceControl as RichTextBox;
            rb.Copy();
        }

        private void pasteToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ToolStripMenuItem tsmi = sender as ToolStripMenuItem;
            ContextMenuStrip cm = tsmi.GetCurrentParent() as ContextMenuStrip;
            RichTextBox rb = cm.SourceControl as RichTextBox;
            rb.Paste();
        }
        #endregion

        private void radioShare_CheckedChanged(object sender, EventArgs e)
        {
            // Shared by all three radios, so it runs for the radio being unchecked as well as the
            // one being checked. Both runs compute the same result from the radios' states.
            Share = radioShare.Checked || radioButtonUnlisted.Checked;
            Unlisted = radioButtonUnlisted.Checked;
            buttonSavePrefs.Enabled = true;
        }

        private void richTextDescription_KeyPress(object sender, KeyPressEventArgs e)
        {
            e.Handled = e.KeyChar == '<' || e.KeyChar == '>';
        }

        private void richTextTags_KeyPress(object sender, KeyPressEventArgs e)
        {
            e.Handled = e.KeyChar == '<' || e.KeyChar == '>';
        }

        private void buttonSave_Click(object sender, EventArgs e)
        {
            // Cuts either text down to its MaxLength if it is longer. This button has
            // DialogResult.OK, and the Cancel button has DialogResult.Cancel.
            if (richTextDescription.MaxLength < richTextDescription.Text.Length)
                richTextDescription.Text = richTextDescription.Text.Substring(0, richTextDescription.MaxLength);

            if (richTextTitle.MaxLength < richTextTitle.Text.Length)
                richTextTitle.Text = richTextTitle.Text.Substring(0, richTextTitle.MaxLength); 
        }

        private void buttonSaveCategory_Click(object sender, EventArgs e)
        {
            // Keeps only the part before the first space, then persists Category as the default.
            int i = Category.IndexOf(" ");
            if (i > 0)
                Category = Category.Remove(i);

            ConfigManager.Category = Category;
            ConfigManager.SaveToFile();
        }

        private void buttonSaveTags_Click(object sender, EventArgs e)
        {
            ConfigManager.Tags = Tags;
            ConfigManager.SaveToFile();
        }

        private void buttonSavePrivacy_Click(object sender, EventArgs e)
        {
            ConfigManager.Share = Share;
            ConfigManager.Unlisted = Unlisted;
            ConfigManager.SaveToFile();
        }

        private void buttonSaveCategory_MouseHover(object sender, EventArgs e)
        {
            Button b = sender as Button;
            // The tooltip names the preference by cutting "buttonSave_" from the button's name.
            string category = b.Name.Replace("buttonSave_", "");
            string msg = "Save " + category + " for\r\nfuture movies";
            toolTip1.Show(msg, b, b.Width / 2, b.Height - 50);
        }

        private void buttonSavePrefs_Click(object sender, EventArgs e)
        {
            // Saves tags, category and privacy in one go, leaving out description and compression.
            // The button stays disabled until the next edit enables it again.
            buttonSavePrefs.Enabled = false;
            ConfigManager.Tags = Tags;
            ConfigManager.Category = Category;
            ConfigManager.Share = Share;
            ConfigManager.Unlisted = Unlisted;
            ConfigManager.SaveToFile();
        }

        /// <summary>
        /// Used when you want to reshape the MoviePanelExtanded appearance for updating a YouTube movie
        /// </summary>
        public void ReshapeFormForYouTubeUpdateOnly()
        {
            // Moves the three buttons up by 55 and shrinks the control by the same amount after
            // hiding the compression row. Calling this a second time moves and shrinks everything
            // by another 55.
            buttonAcceptOrUpdate.Text = "Update";
            checkBoxUseFFMpeg.Visible = false;
            label3.Visible = false;
            buttonAcceptOrUpdate.Location = new Point(buttonAcceptOrUpdate.Location.X, buttonAcceptOrUpdate.Location.Y - 55);
            buttonSavePrefs.Location = new Point(buttonSavePrefs.Location.X, buttonSavePrefs.Location.Y - 55);
            buttonCancel.Location = new Point(buttonCancel.Location.X, buttonCancel.Location.Y - 55);
            this.Height -= 55;
        }

        private void richTextTitle_TextChanged(object sender, EventArgs e)
        {
            // Handles TextChanged for both the title and description boxes, so both counters are
            // recomputed on every change. For example, a 250-character description shows
            // "(250/2000)".
            RichTextBox rb = sender as RichTextBox;
            rb.Font = new Font("arial", 9);
            labelTitleLength.Text = "(" + richTextTitle.Text.Length + "/" + richTextTitle.MaxLength + ")";
            labelDescriptionLength.Text = "(" + richTextDescription.Text.Length + "/" + richTextDescription.MaxLength + ")";
        }
    }
}
