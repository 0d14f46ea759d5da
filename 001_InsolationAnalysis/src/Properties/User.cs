using System.Configuration;

namespace InsolationAnalysis.Properties
{
    /// <summary>
    /// The user's settings, kept between sessions.
    /// </summary>
    internal sealed class User : ApplicationSettingsBase
    {
        private static User defaultInstance = (User)Synchronized(new User());

        public static User Default
        {
            get { return defaultInstance; }
        }

        /// <summary>
        /// Whether roofs and other detailed surfaces are offered besides masses.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool IncludeDetailSurfaces
        {
            get { return (bool)this["IncludeDetailSurfaces"]; }
            set { this["IncludeDetailSurfaces"] = value; }
        }

        /// <summary>
        /// Whether the faster, approximate calculation method is used.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("True")]
        public bool SmartFastCalc
        {
            get { return (bool)this["SmartFastCalc"]; }
            set { this["SmartFastCalc"] = value; }
        }
    }
}
