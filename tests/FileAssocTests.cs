using System.IO;
using System.Linq;
using Xunit;

public class FileAssocTests
{
    /// <summary>A copy of FileAssoc.exe with the companion tool stand-ins beside it.</summary>
    static string Install()
    {
        string dir = Common.TempDir();
        File.Copy(Path.Combine(Common.Top, "bin", "FileAssoc.exe"), Path.Combine(dir, "FileAssoc.exe"));
        foreach (string tool in Directory.GetFiles(Path.Combine(Common.Top, "stubs", "bin"), "SolvaRexRegExt*"))
            File.Copy(tool, Path.Combine(dir, Path.GetFileName(tool)));
        return dir;
    }

    static string[] Run(string dir, string args)
    {
        Common.Mono(Path.Combine(dir, "FileAssoc.exe"), args, dir);
        string log = Path.Combine(dir, "associations.txt");
        // No log means no tool ran.
        return File.Exists(log) ? File.ReadAllLines(log) : new string[0];
    }

    [Theory]
    [InlineData("add", "connect ext=")]
    [InlineData("remove", "disconnect ext=")]
    [InlineData("uninstall", "disconnect uninstall ext=")]
    public void Each_allowed_extension_runs_the_companion_tool_of_the_mode(string mode, string call)
    {
        // The trailing ";" adds no third extension.
        Common.Settings("Tags x", "AllowedFileTypes *.mp4;*.avi;", "Category Music");
        // Deleted so the count below covers this run only: one "started!!!" line for each of the
        // two extensions.
        File.Delete(Path.Combine(Common.AppData, "debug.txt"));

        Assert.Equal(new[] { call + ".mp4", call + ".avi" }, Run(Install(), mode));
        Assert.Equal(2, File.ReadAllLines(Path.Combine(Common.AppData, "debug.txt")).Count(l => l.EndsWith("started!!!")));
    }

    [Fact]
    public void Nothing_runs_without_settings_or_without_a_mode()
    {
        string dir = Install();
        Common.Settings("AllowedFileTypes *.mp4");
        // With settings present, an empty mode still runs nothing.
        Assert.Empty(Run(dir, ""));

        File.Delete(Path.Combine(Common.AppData, "settings.ini"));
        Assert.Empty(Run(dir, "add"));
    }
}
