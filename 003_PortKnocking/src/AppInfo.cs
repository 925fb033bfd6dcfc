using System.Globalization;

namespace PortKnocking
{
    /// <summary>
    /// Name, version, installation type and language of the running application, as sent with the update check
    /// </summary>
    public static class AppInfo
    {
        public static string Name { get; private set; }

        public static string Version { get; private set; }

        /// <summary>
        /// "portable" or "setup", read from the settings when asked
        /// </summary>
        public static string Type
        {
            get { return Settings.Instance.IsPortable ? "portable" : "setup"; }
        }

        /// <summary>
        /// Two letters of the current UI culture
        /// </summary>
        public static string Language
        {
            get { return CultureInfo.CurrentUICulture.TwoLetterISOLanguageName; }
        }

        public static void Init(string name, string version)
        {
            Name = name;
            Version = version;
        }
    }
}
