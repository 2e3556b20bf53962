using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;

// The programs keep their state in static fields and in one %AppData%\SolvaRex folder.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class Common
{
    /// <summary>The programs write into %AppData%\SolvaRex but leave its making to their start.</summary>
    [System.Runtime.CompilerServices.ModuleInitializer]
    internal static void MakeAppData()
    {
        Directory.CreateDirectory(AppData);
    }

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

    /// <summary>A small video with sound that ffmpeg makes, in a new temporary folder.</summary>
    public static string Video(string name, int seconds = 3, string size = "160x120")
    {
        string path = Path.Combine(TempDir(), name);
        var p = Process.Start(new ProcessStartInfo("ffmpeg", "-loglevel error -f lavfi -i testsrc=size=" + size + ":rate=25 -f lavfi -i sine -t " + seconds +
                                                              " -shortest -pix_fmt yuv420p \"" + path + "\"") { UseShellExecute = false });
        p.WaitForExit();
        return path;
    }

    /// <summary>FFMpegMgr with the ffmpeg.exe of bin/ (it looks beside the program, here the test host).</summary>
    public static SolvaRex.FFMpegMgr Converter()
    {
        var ffmpeg = new SolvaRex.FFMpegMgr();
        Set(ffmpeg, "_FFMpegPath", Path.Combine(Top, "bin") + "/");
        Directory.CreateDirectory(Path.Combine(AppData, "data"));
        return ffmpeg;
    }

    /// <summary>The control of that name inside a form or control.</summary>
    public static Control Child(Control parent, string name)
    {
        return parent.Controls.Find(name, true)[0];
    }

    public static object Get(object target, string field)
    {
        return target.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(target);
    }

    public static void Set(object target, string field, object value)
    {
        target.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(target, value);
    }

    public static object Call(object target, string method, params object[] args)
    {
        return target.GetType().GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance, null,
                                          Array.ConvertAll(args, arg => arg.GetType()), null).Invoke(target, args);
    }

    /// <summary>Waits up to the given seconds for the condition.</summary>
    public static bool Eventually(Func<bool> condition, int seconds = 60)
    {
        for (int i = 0; i < seconds * 10; i++)
        {
            if (condition()) return true;
            Thread.Sleep(100);
        }
        return condition();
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

namespace System.Runtime.CompilerServices
{
    /// <summary>For C#'s module initializers, which net48's libraries lack.</summary>
    sealed class ModuleInitializerAttribute : Attribute { }
}
