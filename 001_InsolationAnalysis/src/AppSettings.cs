using System;
using System.IO;
using System.Reflection;
using System.Xml.Serialization;

namespace InsolationAnalysis
{
    /// <summary>
    /// Settings read once at load from AppSettings.xml beside the add-in's assembly.
    /// </summary>
    public class AppSettings
    {
        /// <summary>
        /// The culture name of the user interface, e.g. "en-US".
        /// </summary>
        public string m_language;

        /// <summary>
        /// Null when the file is missing or unreadable; this runs in a static constructor, so it
        /// never throws.
        /// </summary>
        public static AppSettings DeSerialize()
        {
            try
            {
                string path = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "AppSettings.xml");
                if (!File.Exists(path))
                {
                    return null;
                }
                using (StreamReader reader = new StreamReader(path))
                {
                    return new XmlSerializer(typeof(AppSettings)).Deserialize(reader) as AppSettings;
                }
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
