using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Net;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Google.YouTube;
using SolvaRex;
using Xunit;

/// <summary>Upload, status and conversion through TubeMgr, UploadContext and FFMpegMgr, against the stand-in server.</summary>
public class UploadTests
{
    /// <summary>
    /// Collects TubeMgr messages from whichever thread raises them, so tests can block on TryTake
    /// instead of polling.
    /// </summary>
    readonly BlockingCollection<TubeMsg> messages = new BlockingCollection<TubeMsg>();

    TubeMgr SignedIn()
    {
        var tube = new TubeMgr();
        tube.notifyCallback = msg => messages.Add(msg);
        Assert.True(TubeMgr.login("alice", "alice-pass"));
        return tube;
    }

    /// <summary>Uploads the file and returns the id that the Finished message carries.</summary>
    string Upload(TubeMgr tube, string file)
    {
        tube.HttpUpload(file, "My trip", "by the sea", "Travel", "", true, false);
        TubeMsg msg;
        // Uploading messages report progress and may come any number of times. The first other
        // message ends the upload and must be Finished, with at most 60 seconds between messages.
        do Assert.True(messages.TryTake(out msg, 60000)); while (msg.Type == TubeMsg.MsgType.Uploading);
        Assert.Equal(TubeMsg.MsgType.Finished, msg.Type);
        return msg.Text;
    }

    static MoviePanel.Status StatusAfterProcessing(TubeMgr tube, ref string id)
    {
        MoviePanel.Status status = MoviePanel.Status.Processing;
        // At most 60 polls half a second apart, about 30 seconds. A status still Processing after
        // that is returned as it is.
        for (int i = 0; i < 60 && status == MoviePanel.Status.Processing; i++)
        {
            System.Threading.Thread.Sleep(500);
            // CheckStatus may replace id, and callers compare it with the uploaded id.
            status = tube.CheckStatus("alice", "alice-pass", ref id);
        }
        return status;
    }

    /// <summary>Runs the call on a thread of its own; true when it returns within 10 seconds.</summary>
    static bool Returns(Action call)
    {
        // A background thread, so a call that never returns does not keep the test run alive after
        // Join gives up.
        var thread = new Thread(() => call()) { IsBackground = true };
        thread.Start();
        return thread.Join(10000);
    }

    [Fact]
    public void A_wrong_password_is_refused()
    {
        new TubeMgr();
        Assert.False(TubeMgr.login("alice", "wrong"));
        Assert.True(TubeMgr.login("alice", "alice-pass"));
        TubeMgr.logout();
        // After a successful login and a logout, a wrong password is refused again, and a second
        // try is refused too.
        Assert.False(TubeMgr.login("alice", "wrong"));
        Assert.False(TubeMgr.login("alice", "wrong"));
    }

    [Fact]
    public void Updated_details_reach_the_server_and_a_refused_update_fails()
    {
        TubeMgr tube = SignedIn();
        string id = Upload(tube, Common.Video("lake.mp4"));
        // Three updates in a row, and the title read back below through the GData API must be the
        // last one.
        for (int i = 1; i <= 3; i++)
            Assert.True(TubeMgr.HttpUpdateVideo(id, "Lake " + i, "", "Travel", "", true, false, "alice", "alice-pass"));
        var request = new YouTubeRequest(new YouTubeRequestSettings("tests", "", "", "alice", "alice-pass"));
        Assert.Equal("Lake 3", request.Retrieve<Video>(new Uri("https://gdata.youtube.com/feeds/api/users/alice/uploads/" + id)).Title);
        // An id the server does not know makes the update return false.
        Assert.False(TubeMgr.HttpUpdateVideo("deletedvid1", "Lake", "", "Travel", "", true, false, "alice", "alice-pass"));
    }

    [Fact]
    public void Stop_returns_when_no_upload_runs_and_leaves_the_next_upload_reported()
    {
        TubeMgr tube = SignedIn();
        for (int i = 0; i < 2; i++)
        {
            // Uses upload rather than HttpUpload. After each Finished, KillUpload must still
            // return though nothing is running.
            tube.upload(Common.Video("sea.mp4"), "Sea", "", "Travel", "", true);
            TubeMsg msg;
            do Assert.True(messages.TryTake(out msg, 60000)); while (msg.Type == TubeMsg.MsgType.Uploading);
            Assert.Equal(TubeMsg.MsgType.Finished, msg.Type);
            Assert.True(Returns(tube.KillUpload));
        }
        // A TubeMgr that never uploaded must let both stop calls return as well.
        var idle = new TubeMgr();
        Assert.True(Returns(idle.KillUpload));
        Assert.True(Returns(idle.KillHttpUpload));
    }

    [Fact]
    public void An_uploaded_video_is_processing_then_published_with_its_thumbnails()
    {
        TubeMgr tube = SignedIn();
        string id = Upload(tube, Common.Video("trip.mp4"));
        string uploadedId = id;

        Assert.Equal(MoviePanel.Status.Success, StatusAfterProcessing(tube, ref id));
        // On success the id stays the uploaded one, unlike the failed case below.
        Assert.Equal(uploadedId, id);
        using (var web = new WebClient())
        using (Image thumbnail = Image.FromStream(new MemoryStream(web.DownloadData(ConfigManager.YouTubeThumbnailsURL + id + "/1.jpg"))))
            Assert.True(thumbnail.Width > 0);

        // Its panel, shown in a window, gets the first thumbnail on the window's thread.
        var form = new Form();
        int windowThread = 0, shownOn = 0;
        Common.OnUiThread(() => form.ShowDialog(), forms =>
        {
            // Runs only on the first check, which records the window's thread.
            if (windowThread == 0)
            {
                windowThread = Thread.CurrentThread.ManagedThreadId;
                // Held so the thumbnails thread starts on the panel only once it is in the window.
                lock (typeof(YouTubeMoviePanel).GetField("ThumbnailsThreadLocker", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null))
                {
                    var panel = new YouTubeMoviePanel("My tripCRASH_MANAGER_PATCH", id);
                    // Records the thread that sets the thumbnail image. The window closes once
                    // that has happened.
                    Common.Child(panel, "buttonThumbnails").BackgroundImageChanged += (s, e) => shownOn = Thread.CurrentThread.ManagedThreadId;
                    form.Controls.Add(panel);
                }
            }
            if (shownOn != 0)
                form.Close();
            return shownOn != 0;
        });
        Assert.Equal(windowThread, shownOn);
    }

    [Fact]
    public void A_file_that_is_no_video_fails_with_a_reason()
    {
        TubeMgr tube = SignedIn();
        string file = Path.Combine(Common.TempDir(), "notes.mp4");
        File.WriteAllText(file, "not a video");
        string id = Upload(tube, file);
        string uploadedId = id;

        Assert.Equal(MoviePanel.Status.Failed, StatusAfterProcessing(tube, ref id));
        // A failed video comes back with a different, non-empty id in place of the uploaded one.
        Assert.NotEqual(uploadedId, id);
        Assert.NotEmpty(id);
    }

    [Fact]
    public void A_file_over_2_GB_is_sent_in_whole_chunks()
    {
        string path = Path.Combine(Common.TempDir(), "film.mp4");
        // 3L << 30 is 3,221,225,472 bytes, more than int.MaxValue (2,147,483,647). SetLength only
        // sets the length and writes no video data.
        using (var file = File.Create(path)) file.SetLength(3L << 30);
        try
        {
            using (var data = File.OpenRead(path))
            {
                // Stream.Null swallows what is sent, so only positions are checked.
                var cookie = new UploadContext("https://uploads.gdata.youtube.com/feeds/api/users/alice/uploads")
                    { Header = new byte[10], DataStream = data, Footer = new byte[10], RequestStream = Stream.Null, ChunkSize = 65536 };
                cookie.UploadChunk();
                // Two calls leave the position at 10 + 65536 = 65546, the header plus exactly one
                // whole chunk, though the file is past the int range.
                Assert.True(cookie.UploadChunk());
                Assert.Equal(10 + 65536, cookie.CurrentPosition);
            }
        }
        finally
        {
            File.Delete(path);
        }
    }

    [Fact]
    public void Compressing_writes_an_flv_of_the_video_into_the_data_folder()
    {
        FFMpegMgr ffmpeg = Common.Converter();
        var results = new BlockingCollection<FFMpegMsg>();
        // Converting messages are progress, and only the final message is kept.
        ffmpeg.notifyCallback = msg => { if (msg.Type != FFMpegMsg.MsgType.Converting) results.Add(msg); };
        var movie = new MovieParams { OriginalFileFullPath = Common.Video("beach.mp4") };

        Assert.True(ffmpeg.prepareMovieForConversion(movie));
        Assert.Equal(3, ffmpeg.getDuration());
        ffmpeg.convert();

        FFMpegMsg done;
        Assert.True(results.TryTake(out done, 30000));
        Assert.Equal(FFMpegMsg.MsgType.Converted, done.Type);
        // The converter's path may use backslashes. Turning them into slashes lets Path split it
        // on Mono.
        string converted = done.ConvertFile.Replace('\\', '/');
        Assert.Equal(Path.Combine(Common.AppData, "data"), Path.GetDirectoryName(converted));
        Assert.StartsWith("beach", Path.GetFileName(converted));
        Assert.True(new FileInfo(done.ConvertFile).Length > 0);
    }

    [Fact]
    public void A_video_whose_length_ffmpeg_cannot_tell_is_not_ready_for_compressing()
    {
        string live = Path.Combine(Common.TempDir(), "live.mkv");
        // With -live 1 and a pipe as output, ffmpeg writes Matroska without a duration, so
        // preparing the file must return false.
        Process.Start(new ProcessStartInfo("sh", "-c \"ffmpeg -loglevel error -f lavfi -i testsrc=size=160x120 -t 3 -live 1 -f matroska - > " + live + "\"") { UseShellExecute = false }).WaitForExit();
        Assert.False(Common.Converter().prepareMovieForConversion(new MovieParams { OriginalFileFullPath = live }));
    }
}
