using System;
using System.IO;
using System.Windows.Forms;
using System.ComponentModel.Design.Serialization;
using System.Security.Permissions;
using System.Xml.Serialization; 

using ObroTo.Xml;

namespace ObroTo
{
	/// <summary>
	/// Summary description for StandardApplicationDataFile.
	/// </summary>
	public class ApplicationSettings
	{
        /// <summary>
        /// Appended to the executable file name, e.g. tool.exe becomes tool.exe.settings.
        /// </summary>
        public const string SettingsFileExtension = ".settings";

        #region Constructors

        private ApplicationSettings()
        {
        }

        /// <summary>
        /// Runs once per application domain before first use, loading the default settings file
        /// from the per-user folder.
        /// </summary>
        static ApplicationSettings()
        {
            mAppDataFile = null;
            mAppDataFile = new ApplicationDataFile();
            mAppDataFile.Changed += new EventHandler(mAppDataFile_Changed);

            // Load calls Save first; on this first call the empty document is written to the
            // "Unknown" path, where the failure is swallowed.
            ApplicationSettings.Load();
        }

        #endregion

        #region Public events
        public static event EventHandler Changed
        {
            add
            {
                mChanged += value;
            }
            remove
            {
                mChanged -= value;
            }
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// 
        /// </summary>
        public static string Filename
        {
            get
            {
                return Path.GetFileName(ApplicationSettings.mAppDataFile.FilePath);
            }
            // Only the file name is compared; a value with a directory part is reduced to its name
            // and loaded from Directory.
            set
            {
                /// If the new filepath is different than the current filepath.
                if (Filename != value)
                {
                    /// Load the new file.
                    ApplicationSettings.Load(value);
                }
            }
        }

        public static string Directory
        {
            get
            {
                // Built as the roaming application data folder plus company and product names,
                // always ending in a backslash.
                string dir = Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData);
                if (!dir.EndsWith("\\"))
                    dir += "\\";
                dir += Application.CompanyName + "\\";
                dir += Application.ProductName + "\\";
                return dir;
            }
        }

        public static string FilePath
        {
            get
            {
                return ApplicationSettings.mAppDataFile.FilePath;
            }
        }

        public static string DefaultFileName
        {
            get
            {
                string ret = string.Empty;
                ret = Path.GetFileName(Application.ExecutablePath);
                ret += SettingsFileExtension;
                return ret;
            }
        }

        #endregion

        #region Public methods

        private static void Load()
        {
            Load(DefaultFileName);
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="filePath"></param>
        private static void Load(string fileName)
        {
            ApplicationSettings.mAppDataFile.Save();
            string  path = string.Empty;
            path = Directory +  Path.GetFileName(fileName);

            ApplicationSettings.mAppDataFile.Load(path);
        }


        /// <summary>
        /// Takes a Type then formats a sring that can be used as an xml node path
        /// </summary>
        /// <param name="type"></param>
        /// <returns>a sring that can be used as an xml node path ie: VD/Printers/PrintSetupInfo</returns>
        public static string GetTypeXmlPath(Type type)// Static
        {
            return ApplicationDataFile.GetTypeXmlPath(type);
        }

        public static string GetTypeXmlNodeName(Type type)//static
        {
            return ApplicationDataFile.GetTypeXmlNodeName(type);
        }

        /// <summary>
        /// Saves the appdatafiles xmldocument to disk.
        /// </summary>
        public static void Save()
        {
            ApplicationSettings.mAppDataFile.Save();
        }

        /// <summary>
        /// Takes an object and serializes it to this appdatafile, xmldocument.
        /// </summary>
        /// <param name="strObjectPath">The eperated / path to where the object will be saved. ie:    "Editors/PrimsView/ViewLocation"</param>
        /// <param name="obj"></param>
        public static void SetObject(string strObjectPath, object obj)
        {
            ApplicationSettings.mAppDataFile.SetObject(strObjectPath, obj);
        }

        /// <summary>
        /// Takes an object and attempts to fill it from the data of this settings document at the specified
        /// path.
        /// </summary>
        /// <param name="objectToFill">The object to be filled with the value stored in the xmldocument</param>
        /// <param name="strObjectPath">The eperated / path to where the object will be saved. ie:    "Editors/PrimsView/ViewLocation"</param>
        public static object GetObject(object objectToFill, string strObjectPath)
        {
            return ApplicationSettings.mAppDataFile.GetObject(objectToFill, strObjectPath);
        }

        /// <summary>
        /// This is the property system that will take an eseperated path as a property name
        /// then it will traverse or create that path then set or get that property. 
        /// </summary>
        /// <param name="PropName">the name of the property including the tree path if you would like.</param>
        /// <param name="Default">if it can't be pulled out then return this default.</param>
        /// <returns>the data stored in the appdatafile, xmldocument. ex: string   CrossSections =ProjectSettings.GetPropertyString("CrossSections","");</returns>
        public static string GetPropertyString(string PropName, string Default)
        {
            return ApplicationSettings.mAppDataFile.GetPropertyString(PropName, Default);
        }

        public static long GetPropertyLong(string PropName, long Default)
        {
            return ApplicationSettings.mAppDataFile.GetPropertyLong(PropName, Default);
        }

        public static void SetPropertyString(string PropName, string PropValue)
        {
            ApplicationSettings.mAppDataFile.SetPropertyString(PropName, PropValue);
        }

        public static void SetPropertyLong(string PropName, long PropValue)
        {
            ApplicationSettings.mAppDataFile.SetPropertyLong(PropName, PropValue);
        }

        public static int GetPropertyInt(string PropName, int Default)
        {
            return ApplicationSettings.mAppDataFile.GetPropertyInt(PropName, Default);
        }

        public static void SetPropertyInt(string PropName, int PropValue)
        {
            ApplicationSettings.mAppDataFile.SetPropertyInt(PropName, PropValue);
        }
        #endregion

        #region Event handling

        /// <summary>
        /// Forwards changes from the data file to subscribers of the static Changed event.
        /// </summary>
        private static void mAppDataFile_Changed(object sender, EventArgs e)
        {
            ApplicationSettings.OnChanged(e);
        }
        #endregion

        #region Protected methods

        private static void OnChanged(EventArgs e)
        {
            /// Raise the changed event
            if (mChanged != null)
            {
                // Raised with a null sender because the class is static.
                mChanged(null, e);
            }
        }

        #endregion

        #region Private Members

        private static ApplicationDataFile mAppDataFile;
        private static EventHandler mChanged;
        #endregion
    }
}
