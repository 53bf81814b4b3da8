/*
 * Keeps the plugin's settings as an XML file under a per-user folder. The Configuration
 * constructor picks that folder and reads config.xml into a ConfigurationData through
 * XmlSerializer. SaveSettings writes the same object back to the path derived from
 * m_ConfigurationPath, so the constructor and SaveSettings must agree on that field.
 * ConfigurationData holds every default in its field initializers, and the serializer fills in
 * only the elements present in the file, so settings absent from an older file keep their
 * defaults. Some position getters clamp negative values to zero, which also changes what is saved.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using System.Windows.Forms;

namespace OctaneRenderPlugin
{
    /// <summary>
    /// Finds the configuration folder, loads config.xml into m_ConfigurationData, and writes the
    /// result straight back to disk on every construction, unless the file fails to load and the
    /// user chooses to keep it.
    /// </summary>
    public class Configuration
    {
        /// <summary>
        /// Both names begin with a backslash because paths are built by plain concatenation, e.g.
        /// the roaming folder plus these gives &lt;ApplicationData&gt;\OctaneRender for
        /// Revit\config.xml.
        /// </summary>
        private const string configurationFolder = @"\OctaneRender for Revit";
        private const string configurationFilename = @"\config.xml";
        public ConfigurationData m_ConfigurationData;

        /// <summary>
        /// Roaming application data unless the constructor finds only the local folder;
        /// SaveSettings reads this to find the file again.
        /// </summary>
        private Environment.SpecialFolder m_ConfigurationPath = Environment.SpecialFolder.ApplicationData;

        public Environment.SpecialFolder GetConfigurationPath()
        {
            return m_ConfigurationPath;
        }

        public Configuration()
        {
            String localDataConfigurationDirectory = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + configurationFolder;
            String roamingDataConfigurationDirectory = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + configurationFolder;
            // Local data is chosen only when the roaming folder is absent and the local one
            // exists; when both exist roaming wins, and when neither does the roaming folder is
            // created below.
            if (!Directory.Exists(roamingDataConfigurationDirectory) && Directory.Exists(localDataConfigurationDirectory))
            {
                m_ConfigurationPath = Environment.SpecialFolder.LocalApplicationData;
            }

            String configurationDirectory = Environment.GetFolderPath(m_ConfigurationPath);
            configurationDirectory = configurationDirectory + configurationFolder;
            if (!Directory.Exists(configurationDirectory))
            {
                Directory.CreateDirectory(configurationDirectory);
            }

            String configurationPath = configurationDirectory + configurationFilename;

            // Start from defaults so that a missing file leaves defaults in place for the
            // SaveSettings call at the end.
            m_ConfigurationData = new ConfigurationData();

            if (File.Exists(configurationPath))
            {
                //read from disk
                try
                {
                    XmlSerializer xmlSerializer = new XmlSerializer(m_ConfigurationData.GetType());
                    FileStream inputFileStream = new FileStream(configurationPath, FileMode.Open);

                    try
                    {
                        Byte[] inputBuffer = new Byte[inputFileStream.Length];
                        inputFileStream.Read(inputBuffer, 0, (Int32)(inputFileStream.Length));
                        MemoryStream memoryStream = new MemoryStream(inputBuffer);
                        // DTDs are prohibited and no resolver is set, so a file with a document
                        // type declaration fails to parse and lands in the catch below, and no
                        // external entity is fetched.
                        XmlReaderSettings readerSettings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null };
                        // XmlSerializer constructs a fresh ConfigurationData with its defaults and
                        // then sets only the properties it finds, including
                        // OctaneLivePasswordProtected, whose setter decrypts during this call.
                        m_ConfigurationData = (ConfigurationData)xmlSerializer.Deserialize(XmlReader.Create(memoryStream, readerSettings));
                        inputFileStream.Close();
                    }
                    catch (Exception)
                    {
                        inputFileStream.Close();
                        // Reached for any parse or deserialization error, including a password
                        // blob that cannot be decrypted for the current Windows user, since that
                        // setter throws inside Deserialize.
                        DialogResult result =
                            MessageBox.Show("Error loading OctaneRender for Revit configuration.  Recreate configuration file with default settings?",
                                            "Error",
                                            MessageBoxButtons.YesNo);
                        if (result == DialogResult.Yes)
                        {
                            File.Delete(configurationPath);
                        }
                        //load defaults and keep going
                        m_ConfigurationData = new ConfigurationData();
                        // Answering No keeps the file as it is: the defaults are not written over it.
                        if (result != DialogResult.Yes)
                        {
                            return;
                        }
                    }
                }
                catch (Exception)
                {
                    // Reached when the serializer or the file stream cannot be created, e.g. the
                    // file is locked, or when the inner catch itself throws; the message is shown
                    // and the constructor goes on to SaveSettings.
                    MessageBox.Show("Exception loading configuration data");
                }
            }

            // On a first run this creates the file. After a failed read that the user chose to
            // recreate, it writes the defaults.
            SaveSettings();
        }

        /// <summary>
        /// Rebuilds the path from m_ConfigurationPath and overwrites config.xml with
        /// FileMode.Create, truncating any earlier content. It does not create the folder, relying
        /// on the constructor having done so, and can be called again after settings change.
        /// </summary>
        public void SaveSettings()
        {
            String configurationDirectory = Environment.GetFolderPath(m_ConfigurationPath);
            configurationDirectory = configurationDirectory + configurationFolder;

            String configurationPath = configurationDirectory + configurationFilename;
            Stream outputFileStream = File.Open(configurationPath, FileMode.Create);

            XmlSerializer xmlSerializer = new XmlSerializer(m_ConfigurationData.GetType());
            // Serializing reads every public property, so the password is encrypted afresh on each
            // save and clamped positions are written as zero.
            xmlSerializer.Serialize(outputFileStream, m_ConfigurationData);

            outputFileStream.Close();
        }
    }

    /// <summary>
    /// XmlSerializer needs the implicit public parameterless constructor and writes only public
    /// read-write properties; the private fields below are the defaults used when an element is
    /// missing from the file.
    /// </summary>
    [Serializable]
    public class ConfigurationData
    {
        private int refreshRate = 200;
        private int fileSaveFormat = 0;
        private String octaneLiveUserId = "";
        private String octaneLivePassword = "";
        private bool progressiveSaveEnabled = false;
        /// <summary>
        /// Folder defaults are resolved when the object is built, so they follow the current
        /// Windows user.
        /// </summary>
        private String progressiveSaveOutputFolder = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
        private int progressiveSaveInterval = 1000;
        private int transparencyTransmittance = 30;
        private int emissionAttenuation = 50;
        private bool refreshOnViewChange = false;
        private bool resolutionLocked = true;
        private bool displayDiagnostics = false;
        private double triangulationLOD = 0.5;
        private int glossyDiffuseThreshold = 30;
        private int specularThreshold = 40;

        private String animationOutputFolder = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
        private String animationFilePrefix = "image";

        private double defaultSpecular = 0.5;
        private double defaultRoughness = 0.3;

        private String texturemapPath = @"C:\Program Files (x86)\Common Files\Autodesk Shared\Materials\Textures\";

        private int viewportX = 100;
        private int viewportY = 100;
        private int viewportWidth = 640;
        private int viewportHeight = 480;

        private int setupX = 500;
        private int setupY = 100;

        private int renderPriority = 0;

        private bool loadLinkedFiles = true;

        private int defaultLightSourcePower = 40000;

        private bool fbxLoad = false;

        private double liveDbTextureScaling = 0.01;

        private int viewportNavigationKeys = 0;

        private String backgroundImageFolder = Environment.GetFolderPath(Environment.SpecialFolder.Personal);

        private long maximumPolygons = 1000000;

        private String missingTexturemapsSearchFolder = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
        private bool scaleSlidersLocked = false;

        /// <summary>
        /// Always under roaming application data, even when Configuration has picked the local
        /// folder.
        /// </summary>
        private String liveDbTexturemapFolder = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + @"\OctaneRender for Revit\LiveDB";

        private int colorChooserX = 100;
        private int colorChooserY = 100;

        public int FileSaveFormat { get => fileSaveFormat; set => fileSaveFormat = value; }
        public int RefreshRate { get => refreshRate; set => refreshRate = value; }

        public String OctaneLiveUserId { get => octaneLiveUserId; set => octaneLiveUserId = value; }
        /// <summary>
        /// The file holds the password only encrypted for the current user, as
        /// OctaneLivePasswordProtected.
        /// </summary>
        [XmlIgnore]
        public String OctaneLivePassword { get => octaneLivePassword; set => octaneLivePassword = value; }
        /// <summary>
        /// Browsable(false) hides this from property grids, while XmlSerializer still writes it
        /// because it is public and read-write.
        /// </summary>
        [Browsable(false)]
        public String OctaneLivePasswordProtected
        {
            // UTF-8 bytes are encrypted with DPAPI in CurrentUser scope and no extra entropy, then
            // Base64-encoded for the XML; even an empty password yields a non-empty blob.
            get => Convert.ToBase64String(ProtectedData.Protect(Encoding.UTF8.GetBytes(octaneLivePassword), null, DataProtectionScope.CurrentUser));
            // Reverses the getter; the blob decrypts only for the Windows user that encrypted it,
            // and Unprotect throws otherwise.
            set => octaneLivePassword = Encoding.UTF8.GetString(ProtectedData.Unprotect(Convert.FromBase64String(value), null, DataProtectionScope.CurrentUser));
        }

        public bool ProgressiveSaveEnabled { get => progressiveSaveEnabled; set => progressiveSaveEnabled = value; }
        public String ProgressiveSaveOutputFolder { get => progressiveSaveOutputFolder; set => progressiveSaveOutputFolder = value; }
        public int ProgressiveSaveInterval { get => progressiveSaveInterval; set => progressiveSaveInterval = value; }

        public int TransparencyTransmittance { get => transparencyTransmittance; set => transparencyTransmittance = value; }

        public int EmissionAttenuation { get => emissionAttenuation; set => emissionAttenuation = value; }

        public bool RefreshOnViewChange { get => refreshOnViewChange; set => refreshOnViewChange = value; }
        public bool ResolutionLocked { get => resolutionLocked; set => resolutionLocked = value; }

        public bool DisplayDiagnostics { get => displayDiagnostics; set => displayDiagnostics = value; }

        public double TriangulationLOD { get => triangulationLOD; set => triangulationLOD = value; }
        public int GlossyDiffuseThreshold { get => glossyDiffuseThreshold; set => glossyDiffuseThreshold = value; }
        public int SpecularThreshold { get => specularThreshold; set => specularThreshold = value; }

        public String AnimationOutputFolder { get => animationOutputFolder; set => animationOutputFolder = value; }
        
        public String AnimationFilePrefix { get => animationFilePrefix; set => animationFilePrefix = value; }

        public double DefaultSpecular { get => defaultSpecular; set => defaultSpecular = value; }
        public double DefaultRoughness { get => defaultRoughness; set => defaultRoughness = value; }

        public String TexturemapPath { get => texturemapPath; set => texturemapPath = value; }

        /// <summary>
        /// A negative stored value is reset to zero when read and the reset is kept, e.g. ViewportX
        /// set to -8 reads back and saves as 0; the setter itself accepts negatives.
        /// </summary>
        public int ViewportX { get { if (viewportX < 0) { viewportX = 0; } return viewportX; } set => viewportX = value; }
        public int ViewportY { get { if (viewportY < 0) { viewportY = 0; } return viewportY; } set => viewportY = value; }
        public int ViewportWidth { get => viewportWidth; set => viewportWidth = value; }
        public int ViewportHeight { get => viewportHeight; set => viewportHeight = value; }

        /// <summary>
        /// Same clamp as the viewport position.
        /// </summary>
        public int SetupX { get { if (setupX < 0) { setupX = 0; } return setupX; } set => setupX = value; }
        public int SetupY { get { if (setupY < 0) { setupY = 0; } return setupY; } set => setupY = value; }

        public int RenderPriority { get => renderPriority; set => renderPriority = value; }

        public bool LoadLinkedFiles { get => loadLinkedFiles; set => loadLinkedFiles = value; }

        public int DefaultLightSourcePower { get => defaultLightSourcePower; set => defaultLightSourcePower = value; }

        public bool FbxLoad { get => false; set => fbxLoad = value; }

        public double LiveDbTextureScaling { get => liveDbTextureScaling; set => liveDbTextureScaling = value; }
        
        public int ViewportNavigationKeys { get => viewportNavigationKeys; set => viewportNavigationKeys = value; }

        public String BackgroundImageFolder { get => backgroundImageFolder; set => backgroundImageFolder = value; }

        public long MaximumPolygons { get => maximumPolygons; set => maximumPolygons = value; }

        public String MissingTexturemapsSearchFolder { get => missingTexturemapsSearchFolder; set => missingTexturemapsSearchFolder = value; }

        public bool ScaleSlidersLocked { get => scaleSlidersLocked; set => scaleSlidersLocked = value; }

        public String LiveDbTexturemapFolder { get => liveDbTexturemapFolder; set => liveDbTexturemapFolder = value; }

        /// <summary>
        /// Same clamp for the color chooser position.
        /// </summary>
        public int ColorChooserX { get { if (colorChooserX < 0) { colorChooserX = 0; } return colorChooserX; } set => colorChooserX = value; }
        public int ColorChooserY { get { if (colorChooserY < 0) { colorChooserY = 0; } return colorChooserY; } set => colorChooserY = value; }
    }
}
