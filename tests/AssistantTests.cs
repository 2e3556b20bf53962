using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using SolvaRex;
using Xunit;

/// <summary>A video opened through the file association: its default player and the Auto Upload Assistant.</summary>
public class AssistantTests
{
    [Fact]
    public void An_opened_video_plays_in_its_player_and_the_assistant_keeps_it_for_the_uploader()
    {
        // The player is a shell script with an .exe name. It appends its arguments to played.txt,
        // so the test can read back what the association passed.
        string dir = Common.TempDir(), player = Path.Combine(dir, "testplayer.exe"), clip = Common.Video("opened.mp4");
        File.WriteAllText(player, "#!/bin/sh\necho \"$@\" >> \"" + dir + "/played.txt\"\n");
        // Process.Start can only run the script once it is executable.
        Process.Start("chmod", "+x \"" + player + "\"").WaitForExit();
        // "%1" becomes the video path. The shell drops the quotes, so played.txt holds "/play
        // <path>".
        File.WriteAllLines(Path.Combine(Common.AppData, "FileAssoc.ini"), new[] { "[players]", ".MP4=" + player + " /play \"%1\"" });

        var manager = new UploadQueueMgr();
        manager.InitDefaultPlayersTable();
        manager.PlayMovieInDefaultPlayer(clip);
        // The player starts without being waited for, so played.txt is polled for up to 10
        // seconds.
        Assert.True(Common.Eventually(() => File.Exists(Path.Combine(dir, "played.txt")), 10));
        Assert.Equal("/play " + clip, File.ReadAllText(Path.Combine(dir, "played.txt")).Trim());

        var quickForm = new QuickForm();
        var assistant = new AUAManager();
        FFMpegMgr ffmpeg = Common.Converter();
        // moviesFromWmp and addFilesFromWMP rely on these private fields, which are filled here by
        // reflection.
        Common.Set(manager, "myQuickForm", quickForm);
        Common.Set(manager, "myMainForm", new SolvaRex.MainForm(quickForm));
        Common.Set(manager, "wmpManager", assistant);
        Common.Set(manager, "ffmpegConverter", ffmpeg);
        Common.Set(manager, "MoviePool", new Hashtable());
        Common.Set(manager, "MovieFromWMPWaiting", new Hashtable());
        assistant.notifyQuickAddMovieCallback = manager.addMovie;
        assistant.notifyAddMovieCallback = manager.wmpAddMovieDetailedForm;
        assistant.notifyGetMovieLengthCallback = ffmpeg.getDuration;
        Control panels = Common.Child(quickForm, "panelUploading");
        // With this off, an opened video stays with the assistant and adds no upload panel, as the
        // empty panels below show. ConfigManager is static, so the finally block puts it back.
        ConfigManager.AutoOpenSolvaRex = false;
        try
        {
            manager.moviesFromWmp(clip);
            // The same path opened twice is kept once.
            manager.moviesFromWmp(clip);
            Assert.Equal(1, assistant.Count);
            Assert.Empty(panels.Controls);
            Common.Call(manager, "addFilesFromWMP");
            Assert.Equal(new[] { clip }, panels.Controls.OfType<MoviePanel>().Select(p => p.fullPath));

            string second = Common.Video("second.mp4");
            manager.moviesFromWmp(second);
            // ShowWindow returns only when the form closes, so the checks run from the timer
            // inside OnUiThread.
            Common.OnUiThread(() => { assistant.ShowWindow(); return 0; }, forms =>
            {
                var form = forms.OfType<AUAForm>().FirstOrDefault();
                if (form == null) return false;
                var list = (ListView)Common.Child(form, "listViewMovies");
                Assert.Equal(new[] { "opened.mp4", "second.mp4" }, list.Items.Cast<ListViewItem>().Select(item => item.Text));
                // The duration comes from ffmpeg.getDuration; the 3-second clip reads 00:00:03.
                Assert.Equal("00:00:03", list.Items[1].SubItems[1].Text);
                // After opened.mp4 is removed, row 0 is second.mp4, which then goes to upload.
                list.Items[0].Selected = true;
                ((Button)Common.Child(form, "buttonRemove")).PerformClick();
                list.Items[0].Selected = true;
                ((Button)Common.Child(form, "buttonUpload")).PerformClick();
                return true;
            });
            Assert.Equal(0, assistant.Count);
            Assert.Contains(second, panels.Controls.OfType<MoviePanel>().Select(p => p.fullPath));

            Common.OnUiThread(() => { assistant.ShowOptions(); return 0; }, forms =>
            {
                var form = forms.OfType<AUAForm>().FirstOrDefault();
                if (form == null) return false;
                // The options view of the same form hides the movie list.
                Assert.False(Common.Child(form, "listViewMovies").Visible);
                ((CheckBox)Common.Child(form, "checkBoxAutoSend")).Checked = true;
                form.Close();
                return true;
            });
            // Closing the form writes the option to settings.ini.
            Assert.Contains("WMPAutoSend True", File.ReadAllLines(Path.Combine(Common.AppData, "settings.ini")));
            string third = Common.Video("third.mp4");
            // With auto send on, a new video goes straight to the upload panels and never reaches
            // the assistant.
            manager.moviesFromWmp(third);
            Assert.Equal(0, assistant.Count);
            Assert.Contains(third, panels.Controls.OfType<MoviePanel>().Select(p => p.fullPath));
        }
        finally
        {
            ConfigManager.WMPAutoSend = false;
            ConfigManager.AutoOpenSolvaRex = true;
        }
    }
}
