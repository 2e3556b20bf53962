using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using SolvaRex;
using Xunit;

/// <summary>Crash recovery through CrashManager, FileEncryptor and RecoveryForm.</summary>
public class RecoveryTests
{
    static string RecoveryFile { get { return Path.Combine(Common.AppData, CrashManager.FileName); } }

    /// <summary>Runs CrashManager.Init on a new panel, answering the recovery question with the named button.</summary>
    static Panel Recover(string button)
    {
        var panel = new Panel();
        Common.OnUiThread(() => { CrashManager.Init(panel); return 0; }, forms =>
        {
            var form = forms.OfType<RecoveryForm>().FirstOrDefault();
            // Controls[name] looks only at the form's direct children.
            if (form != null) ((Button)form.Controls[button]).PerformClick();
            return form != null;
        });
        return panel;
    }

    /// <summary>Empties CrashManager's lists, as a new start finds them; the recovery file stays.</summary>
    static void NewStart()
    {
        // These lists are private and static, so they are reached by reflection and outlive each
        // test.
        foreach (string list in new[] { "UploaderMovies", "DoneMovies" })
            ((System.Collections.ArrayList)typeof(CrashManager).GetField(list, BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).Clear();
    }

    [Fact]
    public void Queued_and_uploaded_videos_are_restored_after_a_crash()
    {
        var queued = new MoviePanel("/videos/party.mp4", false) { Title = "Party", Tags = "fun,", Description = "at home", Category = "Comedy", MyUsername = "alice", MyPassword = "alice-pass" };
        queued.EncodeMovie = true;
        CrashManager.AddMovieForUpload(queued);
        string[] saved = FileEncryptor.Read(CrashManager.FileName);
        // One line per queued video, with "|" between fields. Next to last comes a False, and last
        // the EncodeMovie flag.
        Assert.Equal("/videos/party.mp4|Party|fun,|at home|Comedy|alice|alice-pass|False|True", Assert.Single(saved));
        CrashManager.RemoveMovieForUpload(queued);
        // Removing the only queued video deletes the file.
        Assert.False(File.Exists(RecoveryFile));

        // As the crashed program left it: a queued video and an uploaded one.
        FileEncryptor.Write(CrashManager.FileName, new[] { saved[0], "vid123|Lake||||alice|alice-pass" });
        var added = new List<string>();
        var uploaded = new List<string>();
        CrashManager.notifyFileToUploadCallback = path => added.Add(path);
        // The callback gets the title with "CRASH_MANAGER_PATCH" appended, as the assert below
        // shows.
        CrashManager.notifyDoneMovieCallback = (name, url, panel) => uploaded.Add(name + " " + url + " " + panel.MyUsername);
        // An uploaded video's line is "id|title||||user|password", with fewer fields than a queued
        // one.
        Panel restored = Recover("buttonYes");

        MoviePanel movie = restored.Controls.OfType<MoviePanel>().Single();
        Assert.Equal(new object[] { "/videos/party.mp4", "Party", "fun,", "Comedy", "alice-pass", true },
                     new object[] { movie.fullPath, movie.Title, movie.Tags, movie.Category, movie.MyPassword, movie.EncodeMovie });
        Assert.Equal(new[] { "/videos/party.mp4" }, added);
        Assert.Equal(new[] { "LakeCRASH_MANAGER_PATCH vid123 alice" }, uploaded);
    }

    [Fact]
    public void A_pipe_or_a_line_break_typed_in_the_details_survives_the_recovery()
    {
        // Clears lists that earlier tests filled, so only this video is saved.
        NewStart();
        // "|" is the field separator and the line break ends a record, so both must survive the
        // save and the read back.
        var band = new MoviePanel("/videos/band.mp4", false) { Title = "Rock | Roll", Tags = "live,", Description = "first | set\nencore", Category = "Music", MyUsername = "alice", MyPassword = "alice-pass" };
        CrashManager.AddMovieForUpload(band);
        // A second clear makes the recovery come from the file alone.
        NewStart();
        // Replaces the callback that an earlier test left pointing at its own list.
        CrashManager.notifyFileToUploadCallback = path => { };

        MoviePanel movie = Recover("buttonYes").Controls.OfType<MoviePanel>().Single();
        Assert.Equal(new[] { "/videos/band.mp4", "Rock | Roll", "live,", "first | set\nencore", "Music" },
                     new[] { movie.fullPath, movie.Title, movie.Tags, movie.Description, movie.Category });
        // Removing it deletes the file again, so no later test sees it.
        CrashManager.RemoveMovieForUpload(movie);
    }

    [Fact]
    public void Declining_the_recovery_discards_the_file()
    {
        FileEncryptor.Write(CrashManager.FileName, new[] { "vid9|Old||||alice|alice-pass" });
        // Declining restores nothing.
        Assert.Empty(Recover("buttonNo").Controls);
        Assert.False(File.Exists(RecoveryFile));
    }
}
