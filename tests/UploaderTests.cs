using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using SolvaRex;
using Xunit;

/// <summary>The uploader's window and drop box as UploadQueueMgr and the upload threads drive them.</summary>
public class UploaderTests
{
    [Fact]
    public void Only_new_videos_of_the_allowed_types_are_listed_and_long_ones_only_when_allowed()
    {
        var manager = new UploadQueueMgr();
        var quickForm = new QuickForm();
        // addMovie reads these private fields, and the test fills them directly.
        Common.Set(manager, "myQuickForm", quickForm);
        Common.Set(manager, "MoviePool", new Hashtable());
        Common.Set(manager, "ffmpegConverter", Common.Converter());
        // ConfigManager settings are static and shared by all tests, so the finally block puts
        // them back to auto-open on, 15 minutes and long videos off.
        ConfigManager.AutoOpenSolvaRex = false;
        ConfigManager.MaximumVidLengthInMinutes = 0;
        string clip = Common.Video("clip.mp4"), longClip = Common.Video("long.avi", 61), notes = Path.Combine(Common.TempDir(), "notes.txt");
        File.WriteAllText(notes, "no video");
        try
        {
            // Only clip.mp4 gets listed: its second copy is a duplicate, notes.txt is not an
            // allowed type and long.avi is over the limit set above.
            foreach (string file in new[] { clip, clip, notes, longClip })
                manager.addMovie(file);
            Assert.Equal(new[] { clip }, Common.Child(quickForm, "panelUploading").Controls.OfType<MoviePanel>().Select(p => p.fullPath));

            // Once long videos are allowed, the same long file is listed, marked to be split
            // rather than refused.
            ConfigManager.AllowLongVideos = true;
            manager.addMovie(longClip);
            Assert.True(Common.Child(quickForm, "panelUploading").Controls.OfType<MoviePanel>().Single(p => p.fullPath == longClip).split);
        }
        finally
        {
            ConfigManager.AllowLongVideos = false;
            ConfigManager.MaximumVidLengthInMinutes = 15;
            ConfigManager.AutoOpenSolvaRex = true;
        }
    }

    [Fact]
    public void Adding_a_video_while_another_is_compressed_leaves_that_compression_whole()
    {
        var manager = new UploadQueueMgr();
        FFMpegMgr ffmpeg = Common.Converter();
        var messages = new BlockingCollection<FFMpegMsg>();
        ffmpeg.notifyCallback = msg => messages.Add(msg);
        Common.Set(manager, "myQuickForm", new QuickForm());
        Common.Set(manager, "MoviePool", new Hashtable());
        Common.Set(manager, "ffmpegConverter", ffmpeg);
        ConfigManager.AutoOpenSolvaRex = false;
        string pond = Common.Video("pond.mp4");
        // A longer, larger clip, so the conversion is still running when the second video is
        // added.
        var movie = new MovieParams { OriginalFileFullPath = Common.Video("dunes.mp4", 60, "640x480") };
        ffmpeg.prepareMovieForConversion(movie);
        new Thread(ffmpeg.convert).Start();
        try
        {
            FFMpegMsg msg;
            // Waiting for the first message makes sure the conversion is under way before pond.mp4
            // is added.
            Assert.True(messages.TryTake(out msg, 30000));
            manager.addMovie(pond);
            // The compression must still end in Converted for dunes, neither cut off nor replaced
            // by pond.
            do Assert.True(messages.TryTake(out msg, 60000)); while (msg.Type == FFMpegMsg.MsgType.Converting);
            Assert.Equal(FFMpegMsg.MsgType.Converted, msg.Type);
            Assert.StartsWith("dunes", Path.GetFileName(msg.ConvertFile.Replace('\\', '/')));
        }
        finally
        {
            ConfigManager.AutoOpenSolvaRex = true;
        }
    }

    [Fact]
    public void Files_dropped_on_the_drop_box_are_handed_on_one_by_one_the_last_one_marked()
    {
        var dropBox = new SolvaRex.MainForm(new QuickForm());
        var handed = new List<string>();
        dropBox.notifyFilesToAddFromDragAndDropCallback = (path, last) => handed.Add(path + " " + last);
        var data = new DataObject(DataFormats.FileDrop, new[] { "/videos/a.mp4", "/videos/b.mp4" });
        // MainForm_DragDrop is private and is called directly with a built DragEventArgs.
        Common.Call(dropBox, "MainForm_DragDrop", dropBox, new DragEventArgs(data, 0, 0, 0, DragDropEffects.Copy, DragDropEffects.Copy));
        // Each path is handed on by itself, and the flag is true only for the last one.
        Assert.Equal(new[] { "/videos/a.mp4 False", "/videos/b.mp4 True" }, handed);
    }

    [Fact]
    public void Remove_drops_a_video_and_each_status_shows_on_its_panel_until_success_moves_it_to_the_uploaded_list()
    {
        ConfigManager.MainUsername = "";
        var quickForm = new QuickForm();
        var removed = new List<string>();
        quickForm.notifyFileToRemoveCallback = moviePanel => removed.Add(moviePanel.fullPath);
        quickForm.addMoviePanel("/videos/lake.mp4", false);
        MoviePanel lake = Common.Child(quickForm, "panelUploading").Controls.OfType<MoviePanel>().Single();
        // The panel's remove callback must reach QuickForm's callback with the path and take the
        // panel out of the list.
        lake.notifyRemoveCallback(lake);
        quickForm.addMoviePanel("/videos/sea.mp4", false);
        // Adding the same path twice leaves a single panel.
        quickForm.addMoviePanel("/videos/sea.mp4", false);
        MoviePanel panel = Common.Child(quickForm, "panelUploading").Controls.OfType<MoviePanel>().Single();
        Assert.Equal(new[] { "/videos/lake.mp4" }, removed);

        quickForm.getPercentageFromMgr("/videos/sea.mp4", "42", MoviePanel.Status.Uploading);
        Assert.Equal("Uploading... 42%", panel.labelMsgToUser.Text);
        quickForm.getPercentageFromMgr("/videos/sea.mp4", "The remote server returned an error: (401) Unauthorized.", MoviePanel.Status.Failed);
        Assert.Equal("Failed: The remote server returned an error: (401) Unauthorized.", panel.labelMsgToUser.Text);

        // Success moves the panel to the uploaded list with the file name without its extension as
        // link text. It also writes a recovery line that starts with the id and that name.
        quickForm.getPercentageFromMgr("/videos/sea.mp4", "vid42", MoviePanel.Status.Success);
        Assert.Empty(Common.Child(quickForm, "panelUploading").Controls);
        YouTubeMoviePanel uploaded = Common.Child(quickForm, "panelUploaded").Controls.OfType<YouTubeMoviePanel>().Single();
        Assert.Equal(new[] { "vid42", "sea" }, new[] { uploaded.vidID, uploaded.labelYouTubeLink.Text });
        Assert.Contains(FileEncryptor.Read(CrashManager.FileName), line => line.StartsWith("vid42|sea|"));
        // Removes that recovery line again so later tests start without it.
        CrashManager.RemoveYouTubeMovie(uploaded);
    }

    [Fact]
    public void Stop_halts_a_conversion_and_leaves_no_file()
    {
        FFMpegMgr ffmpeg = Common.Converter();
        var messages = new BlockingCollection<FFMpegMsg>();
        ffmpeg.notifyCallback = msg => messages.Add(msg);
        var movie = new MovieParams { OriginalFileFullPath = Common.Video("halted.mp4", 60, "640x480") };
        ffmpeg.prepareMovieForConversion(movie);
        var converting = new Thread(ffmpeg.convert);
        converting.Start();

        FFMpegMsg first;
        Assert.True(messages.TryTake(out first, 30000));
        Assert.Equal(FFMpegMsg.MsgType.Converting, first.Type);
        ffmpeg.kill();
        // kill must end the convert thread within 10 seconds. The second after that lets any late
        // message arrive, and none but Converting may.
        Assert.True(converting.Join(10000));
        Thread.Sleep(1000);
        Assert.DoesNotContain(messages, msg => msg.Type != FFMpegMsg.MsgType.Converting);
        Assert.Empty(Directory.GetFiles(Path.Combine(Common.AppData, "data"), "halted*"));
    }

    [Fact]
    public void SolvaRex_starts_when_its_version_checker_cannot_be_started()
    {
        Common.Settings("CheckNewVersion True");
        FileEncryptor.Write("login.dat", new[] { "alice", "alice-pass" });
        string dir = Common.TempDir();
        // VersionCheck.exe is left out of the copy so starting it fails. SolvaRex must still open
        // a window titled exactly SolvaRex.
        foreach (string file in Directory.GetFiles(Path.Combine(Common.Top, "bin")))
            if (Path.GetFileName(file) != "VersionCheck.exe")
                File.Copy(file, Path.Combine(dir, Path.GetFileName(file)));
        var psi = new ProcessStartInfo("mono", "SolvaRex.exe") { UseShellExecute = false, WorkingDirectory = dir };
        // MONO_IOMAP=all lets Mono resolve paths written with backslashes or in another letter
        // case.
        psi.EnvironmentVariables["MONO_IOMAP"] = "all";
        using (var solvaRex = Process.Start(psi))
        using (var search = Process.Start("sh", "-c \"timeout 60 xdotool search --sync --name '^SolvaRex$'\""))
        {
            // timeout makes the search exit non-zero when no such window shows up within 60
            // seconds.
            search.WaitForExit();
            // Killed before the assert so a failure does not leave the program running.
            solvaRex.Kill();
            Assert.Equal(0, search.ExitCode);
        }
    }

    [Fact]
    public void Exit_from_the_drop_box_saves_the_settings_and_removes_the_recovery_file()
    {
        string ini = Common.Settings("CheckNewVersion False", "Tags party,");
        FileEncryptor.Write("login.dat", new[] { "alice", "alice-pass" });
        File.Delete(Path.Combine(Common.AppData, CrashManager.FileName));
        var psi = new ProcessStartInfo("mono", "SolvaRex.exe") { UseShellExecute = false, WorkingDirectory = Path.Combine(Common.Top, "bin") };
        psi.EnvironmentVariables["MONO_IOMAP"] = "all";
        using (var solvaRex = Process.Start(psi))
        {
            Process.Start("sh", "-c \"xdotool search --sync --name '^SolvaRex$'\"").WaitForExit(60000);
            // Gives startup time to finish before the recovery file is written, so only exit can
            // remove it.
            Thread.Sleep(3000);
            FileEncryptor.Write(CrashManager.FileName, new[] { "vid1|Lake||||alice|alice-pass" });
            // The drop box sits at the top left; Exit is the last item of its menu.
            for (int i = 0; i < 10 && !solvaRex.HasExited; i++)
            {
                Process.Start("sh", "-c \"xdotool mousemove 25 60 click 3 sleep 1 mousemove 60 160 click 1\"").WaitForExit(30000);
                // Up to 10 tries, in case the menu does not open on the first click.
                solvaRex.WaitForExit(3000);
            }
            Assert.True(solvaRex.HasExited);
        }
        string[] settings = File.ReadAllLines(ini);
        // The lines written before start stay first and in order. WMPAutoSend appears only because
        // exit saved the settings.
        Assert.Equal(new[] { "CheckNewVersion False", "Tags party," }, settings.Take(2));
        Assert.Contains("WMPAutoSend False", settings);
        Assert.False(File.Exists(Path.Combine(Common.AppData, CrashManager.FileName)));
        Assert.Equal(new[] { "alice", "alice-pass" }, FileEncryptor.Read("login.dat"));
    }

    [Fact]
    public void When_opening_an_uploaded_video_fails_and_the_windows_close_the_program_ends()
    {
        Common.Settings("CheckNewVersion False");
        FileEncryptor.Write("login.dat", new[] { "alice", "alice-pass" });
        // Written before start so the program finds an uploaded video to offer for recovery.
        FileEncryptor.Write(CrashManager.FileName, new[] { "vid1|Lake|||Travel|alice|alice-pass" });
        var psi = new ProcessStartInfo("mono", "SolvaRex.exe") { UseShellExecute = false, WorkingDirectory = Path.Combine(Common.Top, "bin") };
        psi.EnvironmentVariables["MONO_IOMAP"] = "all";
        using (var solvaRex = Process.Start(psi))
        {
            // Yes recovers the uploaded video; a click on its thumbnail (in the centred window)
            // opens its link, which Mono's shell execute cannot, and the window thread ends.
            string yes = "eval $(xdotool search --sync --name 'SolvaRex Recovery' getwindowgeometry --shell | head -5); " +
                         "xdotool mousemove $((X+157)) $((Y+64)) click 1";
            Process.Start("sh", "-c \"" + yes + "\"").WaitForExit(60000);
            Thread.Sleep(3000);
            for (int i = 0; i < 10 && !solvaRex.HasExited; i++)
            {
                Process.Start("sh", "-c \"xdotool mousemove 423 580 click 1\"").WaitForExit(30000);
                solvaRex.WaitForExit(3000);
            }
            bool ended = solvaRex.HasExited;
            // Killed when still running so the process does not outlive the test.
            if (!ended) solvaRex.Kill();
            Assert.True(ended);
        }
        // Removes the recovery file so later tests start without one.
        File.Delete(Path.Combine(Common.AppData, CrashManager.FileName));
    }
}
