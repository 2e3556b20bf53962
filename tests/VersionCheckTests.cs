using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using VersionCheck;
using Xunit;

/// <summary>VersionCheck in this process, against the stand-in update server (stubs/updates/).</summary>
public class VersionCheckTests : IDisposable
{
    readonly string oldDir = Environment.CurrentDirectory;
    readonly string dir = Common.TempDir();

    public VersionCheckTests()
    {
        // VersionCheck reads and writes files by relative path, so each test works in a temporary
        // folder of its own.
        Environment.CurrentDirectory = dir;
        // Every request to the update server goes through ToFakeServer. While fakeServerPort is 0,
        // the address passes unchanged.
        WebRequest.RegisterPrefix("https://www.updates.example/", new ToFakeServer());
    }

    public void Dispose()
    {
        Environment.CurrentDirectory = oldDir;
        // Static, so it is cleared for the next test.
        fakeServerPort = 0;
    }

    /// <summary>While set, requests to the update server go to the plain-HTTP server on this port instead.</summary>
    static int fakeServerPort;

    class ToFakeServer : IWebRequestCreate
    {
        public WebRequest Create(Uri uri)
        {
            // Keeps path and query, and swaps scheme, host and port for plain HTTP on loopback.
            return WebRequest.CreateDefault(fakeServerPort == 0 ? uri : new Uri("http://127.0.0.1:" + fakeServerPort + uri.PathAndQuery));
        }
    }

    /// <summary>An update server that answers VersionUpdate.txt with the manifest and anything else with 404.</summary>
    static void FakeUpdateServer(string manifest)
    {
        // Port 0 lets the system choose a free port, read back below.
        var server = new TcpListener(IPAddress.Loopback, 0);
        server.Start();
        new Thread(() =>
        {
            while (true)
            {
                using (var client = server.AcceptTcpClient())
                {
                    var reader = new StreamReader(client.GetStream());
                    string request = reader.ReadLine();
                    // Headers are read up to the blank line and ignored.
                    while (reader.ReadLine() != "") { }
                    string answer = request.Contains("/update/VersionUpdate.txt")
                        ? "HTTP/1.0 200 OK\r\nContent-Length: " + manifest.Length + "\r\n\r\n" + manifest
                        : "HTTP/1.0 404 Not Found\r\nContent-Length: 0\r\n\r\n";
                    byte[] bytes = Encoding.ASCII.GetBytes(answer);
                    client.GetStream().Write(bytes, 0, bytes.Length);
                }
            }
        }) { IsBackground = true }.Start();
        fakeServerPort = ((IPEndPoint)server.LocalEndpoint).Port;
    }

    /// <summary>Opens VersionCheck's window, presses Start and returns the message it ends with.</summary>
    static string StartUpdate()
    {
        string message = null;
        Common.OnUiThread(() => new VersionCheck.MainForm(), forms =>
        {
            var form = forms.OfType<VersionCheck.MainForm>().FirstOrDefault();
            if (form == null) return false;
            // Start still visible and not yet pressed: press it once. While both buttons are
            // hidden the update is still running.
            if (form.buttonStart.Visible && message == null) { message = ""; form.buttonStart.PerformClick(); return false; }
            if (form.buttonStart.Visible == form.buttonClose.Visible && !form.buttonClose.Visible) return false;
            message = form.labelMsg.Text;
            form.Close();
            return true;
        });
        return message;
    }

    [Fact]
    public void Start_downloads_copies_runs_and_rewrites_the_version()
    {
        string ini = Common.Settings("AllowedFileTypes *.mp4", "VersionIndex 1", "Version 1.0");

        Assert.Equal("Update was finished successfully.", StartUpdate());
        Assert.Equal(File.ReadAllText(Path.Combine(Common.Top, "stubs", "updates", "UpdateNotes.txt")), File.ReadAllText("UpdateNotes.txt"));
        Assert.True(File.Exists("postupdate.log"));
        // Index and version are rewritten in place, and other lines stay as they were.
        Assert.Equal(new[] { "AllowedFileTypes *.mp4", "VersionIndex 2", "Version 1.1" }, File.ReadAllLines(ini));
    }

    [Fact]
    public void No_newer_version_shows_no_window_and_removes_the_update_folder()
    {
        Common.Settings("VersionIndex 2", "Version 1.1");
        bool shown = false;
        // With |=, a window seen on any check counts.
        Common.OnUiThread(() => new VersionCheck.MainForm(), forms => shown |= forms.Count > 0, 30);
        Assert.False(shown);
        Assert.False(Directory.Exists("update"));
    }

    [Fact]
    public void An_unreachable_update_server_shows_no_window()
    {
        // The port is taken, then freed, so nothing listens on it and connections are refused.
        var closed = new TcpListener(IPAddress.Loopback, 0);
        closed.Start();
        fakeServerPort = ((IPEndPoint)closed.LocalEndpoint).Port;
        closed.Stop();
        Common.Settings("VersionIndex 1", "Version 1.0");
        bool shown = false;
        Common.OnUiThread(() => new VersionCheck.MainForm(), forms => shown |= forms.Count > 0, 30);
        Assert.False(shown);
    }

    [Fact]
    public void Cancel_removes_the_update_folder_and_starts_solvarex_beside_it()
    {
        Common.Settings("VersionIndex 1", "Version 1.0");
        // VersionCheck.exe and the System assemblies are copied so it runs from the temporary
        // folder.
        foreach (string file in Directory.GetFiles(Path.Combine(Common.Top, "bin")))
            if (Path.GetFileName(file).StartsWith("VersionCheck.exe") || Path.GetFileName(file).StartsWith("System."))
                File.Copy(file, Path.GetFileName(file));
        // A script under SolvaRex's file name writes solvarex.txt beside itself, showing that
        // Cancel started it from this folder.
        File.WriteAllText("solvarex.exe", "#!/bin/sh\necho started > \"$(dirname \"$0\")/solvarex.txt\"\n");
        Process.Start("chmod", "+x solvarex.exe").WaitForExit();

        var psi = new ProcessStartInfo("mono", "VersionCheck.exe") { UseShellExecute = false, WorkingDirectory = dir };
        psi.EnvironmentVariables["MONO_IOMAP"] = "all";
        using (var versionCheck = Process.Start(psi))
        {
            // Clicks the window's Cancel button (at 203,60 from the window's corner) until it ends.
            string click = "eval $(xdotool search --sync --name 'SolvaRex Updating' getwindowgeometry --shell | head -5); " +
                           "xdotool mousemove $((X+203)) $((Y+60)) click 1";
            for (int i = 0; i < 20 && !versionCheck.HasExited; i++)
            {
                Process.Start("sh", "-c \"" + click + "\"").WaitForExit(30000);
                versionCheck.WaitForExit(1000);
            }
            Assert.True(versionCheck.HasExited);
        }
        // The start does not wait, so the file is awaited for up to 5 seconds (50 × 100 ms).
        for (int i = 0; i < 50 && !File.Exists("solvarex.txt"); i++) Thread.Sleep(100);
        Assert.True(File.Exists("solvarex.txt"));
        Assert.False(Directory.Exists("update"));
    }

    [Theory]
    [InlineData("update Tool.exe\nrun Tool.exe\n")]
    [InlineData("update Tool.exe\n")]
    public void A_listed_file_missing_on_the_server_fails_the_update(string listed)
    {
        // Tool.exe is listed but the server answers it with 404.
        FakeUpdateServer("VersionIndex 3\nVersion 1.2\n" + listed);
        string ini = Common.Settings("VersionIndex 1", "Version 1.0");

        Assert.Equal("Updating failed... Please try again.", StartUpdate());
        // A failed update leaves index and version unchanged.
        Assert.Equal(new[] { "VersionIndex 1", "Version 1.0" }, File.ReadAllLines(ini));
    }

    [Fact]
    public void A_program_to_run_gets_all_its_arguments()
    {
        // Both files must appear, so every argument after the program name is passed on.
        FakeUpdateServer("VersionIndex 3\nVersion 1.2\nrun touch one.txt two.txt\n");
        Common.Settings("VersionIndex 1", "Version 1.0");

        Assert.Equal("Update was finished successfully.", StartUpdate());
        Assert.True(File.Exists("one.txt") && File.Exists("two.txt"));
    }
}
