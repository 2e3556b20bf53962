using System.IO;
using SolvaRex;
using Xunit;

public class SettingsTests
{
    [Fact]
    public void Settings_are_read_with_defaults_for_missing_keys_and_saved_keeping_unknown_lines()
    {
        ConfigManager.Category = "People";
        string ini = Common.Settings("VersionIndex 3", "Tags sea,sun,", "Share False", "MaximumVidLengthInMinutes 5", "Version 1.2");

        ConfigManager.Init();
        Assert.Equal("sea,sun,", ConfigManager.Tags);
        Assert.False(ConfigManager.Share);
        Assert.Equal(5, ConfigManager.MaximumVidLengthInMinutes);
        Assert.Equal("People", ConfigManager.Category);

        ConfigManager.Tags = "snow,";
        ConfigManager.SaveToFile();
        string[] lines = File.ReadAllLines(ini);
        Assert.Equal("VersionIndex 3", lines[0]);
        Assert.Equal("Tags snow,", lines[1]);
        Assert.Equal("Version 1.2", lines[4]);
        Assert.Contains("Category People", lines);
        Assert.Contains("AllowedFileTypes *.avi;*.mpg;*.mpeg;*.wmv;*.mov;*.mp4;*.flv;*.3gp;*.mkv", lines);
        Assert.DoesNotContain(lines, line => line.StartsWith("MainUsername"));

        ConfigManager.MaximumVidLengthInMinutes = 15;
        ConfigManager.Share = true;
    }
}
