using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using Xunit;

// The programs keep their state in static fields and in one %AppData%\SolvaRex folder.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class Common
{
    public static string Top
    {
        get
        {
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            while (!File.Exists(Path.Combine(dir, "Directory.Build.props")))
                dir = Path.GetDirectoryName(dir);
            return dir;
        }
    }

    public static string AppData
    {
        get
        {
            string dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "SolvaRex");
            Directory.CreateDirectory(dir);
            return dir;
        }
    }

    public static string Settings(params string[] lines)
    {
        string path = Path.Combine(AppData, "settings.ini");
        File.WriteAllLines(path, lines);
        return path;
    }

    public static string TempDir()
    {
        string dir = Path.Combine(Path.GetTempPath(), "solvarex-test-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        return dir;
    }

    /// <summary>Runs a program of bin/ (or a copy) under mono and waits for it.</summary>
    public static int Mono(string exe, string args, string workDir)
    {
        var psi = new ProcessStartInfo("mono", "\"" + exe + "\" " + args) { UseShellExecute = false, WorkingDirectory = workDir };
        psi.EnvironmentVariables["MONO_IOMAP"] = "all";
        using (var p = Process.Start(psi))
        {
            Assert.True(p.WaitForExit(60000), exe + " did not end");
            return p.ExitCode;
        }
    }

    /// <summary>
    /// Runs create on a new STA thread with a message loop; each second, act gets the open forms
    /// until it returns true. Returns what create returned.
    /// </summary>
    public static T OnUiThread<T>(Func<T> create, Func<FormCollection, bool> act, int seconds = 60)
    {
        T result = default(T);
        Exception error = null;
        var thread = new Thread(() =>
        {
            var timer = new System.Windows.Forms.Timer { Interval = 500 };
            bool done = false;
            timer.Tick += (s, e) => { if (!done) done = act(Application.OpenForms); };
            timer.Start();
            try { result = create(); } catch (Exception ex) { error = ex; }
            timer.Dispose();
        });
        thread.SetApartmentState(ApartmentState.STA);
        thread.Start();
        Assert.True(thread.Join(seconds * 1000), "the window did not close");
        if (error != null) throw error;
        return result;
    }
}
