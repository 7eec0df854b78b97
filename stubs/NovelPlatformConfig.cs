// Stand-ins for the platform's settings services (NovelMedicalPlatformConfigNS,
// NovelConfigurationManager). Both read PlatformConfig.xml, shipped beside this assembly.
using System.IO;
using System.Xml.Linq;

namespace NovelMedicalPlatformConfigNS
{
    /// <summary>
    /// The platform's settings, read once from PlatformConfig.xml.
    /// </summary>
    public class NovelMedicalPlatformConfig
    {
        private static NovelMedicalPlatformConfig instance;

        private readonly XElement root;

        private NovelMedicalPlatformConfig()
        {
            string folder = Path.GetDirectoryName(typeof(NovelMedicalPlatformConfig).Assembly.Location);
            root = XDocument.Load(Path.Combine(folder, "PlatformConfig.xml")).Root;
        }

        public static NovelMedicalPlatformConfig Instance()
        {
            if (instance == null)
                instance = new NovelMedicalPlatformConfig();
            return instance;
        }

        /// <summary>
        /// The text of the setting at a path such as @"SystemConfig\ShareDirection\Localpath", or
        /// null when there is none.
        /// </summary>
        public string GetConfigValue(string strPath)
        {
            XElement element = root;
            foreach (string name in strPath.Split('\\'))
            {
                element = element?.Element(name);
            }
            return element?.Value;
        }
    }
}

namespace NovelConfigurationManager
{
    using NovelMedicalPlatformConfigNS;

    /// <summary>
    /// The detector's geometry from the platform's settings, in whole millimetres.
    /// </summary>
    public class NovelConfigurationManager
    {
        private static readonly NovelConfigurationManager manager = new NovelConfigurationManager();

        public static NovelConfigurationManager instance()
        {
            return manager;
        }

        /// <summary>
        /// Length of one detector field of view.
        /// </summary>
        public int getDetFOV()
        {
            return int.Parse(NovelMedicalPlatformConfig.Instance().GetConfigValue(@"Detector\DetFOV"));
        }

        /// <summary>
        /// Length by which two neighbouring fields of view overlap.
        /// </summary>
        public int getOverlapBetween2FOV()
        {
            return int.Parse(NovelMedicalPlatformConfig.Instance().GetConfigValue(@"Detector\OverlapBetween2FOV"));
        }
    }
}
