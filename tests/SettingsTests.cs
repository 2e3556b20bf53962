using System.IO;
using SolvaRex;
using Xunit;

public class SettingsTests
{
    [Fact]
    public void Settings_are_read_with_defaults_for_missing_keys_and_saved_keeping_unknown_lines()
    {
        // The file has no Category line, so this value must survive Init.
        ConfigManager.Category = "People";
        // Lines whose keys are unknown keep their place when saved.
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
        // A known key is rewritten on its own line.
        Assert.Equal("Tags snow,", lines[1]);
        Assert.Equal("Version 1.2", lines[4]);
        Assert.Contains("Category People", lines);
        Assert.Contains("AllowedFileTypes *.avi;*.mpg;*.mpeg;*.wmv;*.mov;*.mp4;*.flv;*.3gp;*.mkv", lines);
        // Keys missing from the file are added, but MainUsername is not written.
        Assert.DoesNotContain(lines, line => line.StartsWith("MainUsername"));

        // ConfigManager is static, so later tests get these values back.
        ConfigManager.MaximumVidLengthInMinutes = 15;
        ConfigManager.Share = true;
    }

    [Fact]
    public void A_default_category_reaches_a_new_video_and_is_saved_back_unchanged()
    {
        ConfigManager.Category = "Tech";
        var panel = new MoviePanelExtanded("/videos/robot.mp4");
        Assert.Equal("Tech", panel.Category);

        Common.Call(panel, "buttonSavePrefs_Click", panel, System.EventArgs.Empty);
        Assert.Contains("Category Tech", File.ReadAllLines(Path.Combine(Common.AppData, "settings.ini")));
        // Put back for later tests, since ConfigManager is static.
        ConfigManager.Category = "People";
    }
}
