using System;
using System.Collections;
using System.IO;
using System.Reflection;

namespace SolvaRex
{
    /// <summary>
    /// The user's settings, kept in %AppData%\SolvaRex\settings.ini as one "Key Value" line each
    /// (the format FileAssoc and VersionCheck read). Each setting is a static property named as
    /// its key; a missing file or key leaves the default.
    /// </summary>
    static class ConfigManager
    {
        /// <summary>
        /// This is the same path FileAssoc builds for its settings.ini.
        /// </summary>
        private static string folder = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\SolvaRex";
        private static string iniFile = folder + "\\settings.ini";

        // The signed-in account, set by LoginForm; never saved.
        public static string MainUsername = "";
        /// <summary>
        /// These two are fields, not properties, which keeps them out of Init's GetProperty and
        /// SaveToFile's GetProperties.
        /// </summary>
        public static string MainPassword = "";

        /// <summary>
        /// A new setting is added as another public static property. Its type must be one
        /// Convert.ChangeType can build from a string, as string, bool and int are.
        /// </summary>
        public static string AllowedFileTypes { get; set; } = "*.avi;*.mpg;*.mpeg;*.wmv;*.mov;*.mp4;*.flv;*.3gp;*.mkv";
        public static string Tags { get; set; } = "";
        public static string Category { get; set; } = "People";
        public static bool Share { get; set; } = true;
        public static bool Unlisted { get; set; } = false;
        public static bool EncodeWithFFMpeg { get; set; } = false;
        public static bool TitleToTags { get; set; } = true;
        public static bool TitleToDescription { get; set; } = false;
        public static bool AutoShareVideos { get; set; } = true;
        public static bool AutoSharePlaylists { get; set; } = true;
        public static bool AllowLongVideos { get; set; } = false;
        public static int MaximumVidLengthInMinutes { get; set; } = 15;
        public static bool UseProxy { get; set; } = false;
        public static string ProxyAddress { get; set; } = "";
        public static string ProxyPort { get; set; } = "";
        public static bool ShowDropBox { get; set; } = true;
        public static bool AutoOpenSolvaRex { get; set; } = true;
        public static bool CheckNewVersion { get; set; } = true;
        public static bool WMPShowNotification { get; set; } = true;
        public static bool WMPAutoSend { get; set; } = false;
        public static string YouTubeURL { get; set; } = "http://www.youtube.com/watch?v=";
        public static string YouTubeThumbnailsURL { get; set; } = "http://i.ytimg.com/vi/";

        public static void Init()
        {
            // The folder is created even when there is no file yet, so a later SaveToFile can
            // write into it.
            Directory.CreateDirectory(folder);
            if (!File.Exists(iniFile))
                return;

            foreach (string line in File.ReadAllLines(iniFile))
            {
                // Only the first space splits, so "Tags a b c" sets Tags to "a b c", and a saved
                // empty value, "Tags ", reads back as "".
                string[] keyValue = line.Split(new char[] { ' ' }, 2);
                // The key must match a property name exactly. Other keys, such as VersionIndex,
                // give null and are left alone.
                PropertyInfo setting = typeof(ConfigManager).GetProperty(keyValue[0]);
                try
                {
                    // A value that does not convert, for example "Share yes", is logged and the
                    // default stays.
                    if (setting != null && keyValue.Length == 2)
                        setting.SetValue(null, Convert.ChangeType(keyValue[1], setting.PropertyType));
                }
                catch (Exception e)
                {
                    DebugPrinter.write("ConfigManager.Init: " + line + ": " + e.Message);
                }
            }
        }

        /// <summary>
        /// Writes every setting back in place, keeping the lines it does not know (such as
        /// VersionCheck's VersionIndex and Version).
        /// </summary>
        public static void SaveToFile()
        {
            try
            {
                ArrayList lines = new ArrayList();
                if (File.Exists(iniFile))
                    lines.AddRange(File.ReadAllLines(iniFile));

                foreach (PropertyInfo setting in typeof(ConfigManager).GetProperties(BindingFlags.Public | BindingFlags.Static))
                {
                    // Concatenation writes bools as "True" or "False", which Init converts back.
                    string line = setting.Name + " " + setting.GetValue(null);
                    // The search runs from the end, so with a key listed twice the later line is
                    // replaced. Init applies lines in order, so that is the line that wins.
                    int index = lines.Count - 1;
                    while (index >= 0 && (lines[index] as string).Split(' ')[0] != setting.Name)
                        index--;
                    if (index >= 0)
                        lines[index] = line;
                    else
                        lines.Add(line);
                }
                // Any failure is only logged, so saving never throws to the caller.
                File.WriteAllLines(iniFile, (string[])lines.ToArray(typeof(string)));
            }
            catch (Exception e)
            {
                DebugPrinter.write("ConfigManager.SaveToFile: " + e.Message);
            }
        }
    }
}
