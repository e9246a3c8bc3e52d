using System;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using System.ComponentModel.Design.Serialization;
using System.Security.Permissions;
using System.Xml.Serialization; 

using ObroTo.Xml;

namespace ObroTo
{
	/// <summary>
	/// Summary description for StandardApplicationDataFile.
	/// </summary>
	public class ApplicationDataFile
	{
		public const string SettingsNodeName = "Settings";
		private const int MaxLoadAttempts = 3;

		#region Constructors
		public ApplicationDataFile()
		{
		}

		/// <summary>
		/// Loading at construction also sets FilePath and creates the Settings root node.
		/// </summary>
		public ApplicationDataFile(string filePath):this()
		{
			this.Load(filePath);
		}

        #endregion

        #region Public events
        public event EventHandler Changed
        {
            add
            {
                this.mChanged += value;
            }
            remove
            {
                this.mChanged -= value;
            }
        }

        #endregion

        #region Public Properties

        public string FilePath
        {
            get
            {
                return mFilePath;
            }
            // Assigning the same path does nothing; a different path saves the current document to
            // the old path and loads the new one.
            set
            {
                /// If the new filepath is different than the current filepath.
                if (this.FilePath != value)
                {
                    this.Load(value);
                }
            }
        }

        #endregion

        #region Public methods

        /// <summary>
        /// 
        /// </summary>
        /// <param name="filePath"></param>
        public void Load(string filePath)
        {
            // Save the existing document. Incase someone is just calling Load and expecting changes
            // to be saved.
            if (mXmlDocument != null)
                this.Save();

            this.mXmlDocument = new XmlDocument();
            // A null resolver stops the document from fetching external entities or DTDs during
            // Load.
            this.mXmlDocument.XmlResolver = null;

            try
            {
                this.mFilePath = filePath;

                bool retrycreate = false;
                // While the file exists, a failed load is retried once a second, up to
                // MaxLoadAttempts times; a file that stays unreadable then gets a new Settings root.
                int attempts = 0;
                while (!retrycreate && attempts++ < MaxLoadAttempts && File.Exists(this.FilePath))
                {
                    try
                    {
                        this.mXmlDocument.Load(this.FilePath);
                        retrycreate = true;
                    }
                    catch(Exception)
                    {
                        System.Threading.Thread.Sleep(1000);
                    }
                }
                // The root is looked up by name under the document; if the file is missing or has
                // another root, a new Settings element is added.
                this.mSettingsRootNode = this.mXmlDocument.SelectSingleNode(SettingsNodeName);
                if (this.mSettingsRootNode == null)
                {
                    this.mSettingsRootNode = this.mXmlDocument.AppendChild(this.mXmlDocument.CreateElement(SettingsNodeName));
                }

                // filePath was assigned to mFilePath just above, so this condition compares the
                // same values.
                if (this.mFileMonitor != null &&
                    filePath != this.FilePath)
                {
                    this.mFileMonitor.EnableRaisingEvents = false;
                    this.mFileMonitor.Dispose();
                    this.mFileMonitor = null;
                }
            }
            catch (Exception err)
            {
                // On an unexpected failure a fresh Settings root with an XML declaration is built
                // so later property calls still have a node to use.
                this.mSettingsRootNode = this.mXmlDocument.AppendChild(this.mXmlDocument.CreateElement(SettingsNodeName));
                this.mXmlDocument.InsertBefore(this.mXmlDocument.CreateXmlDeclaration("1.0", null, "yes"),
                    this.mXmlDocument.DocumentElement);
            }
        }

        /// <summary>
        /// Takes a Type then formats a sring that can be used as an xml node path
        /// </summary>
        /// <param name="type"></param>
        /// <returns>a sring that can be used as an xml node path ie: VD/Printers/PrintSetupInfo</returns>
        public static string GetTypeXmlPath(Type type)
        {
            // Dots in the full type name become slashes with a trailing slash, e.g. A.B.C gives
            // "A/B/C/"; a null type gives an empty string.
            string filePath = string.Empty;
            if(type!=null)
            {
                filePath = type.FullName.Replace(".","/") + "/" ;
            }
            return filePath;
        }

        /// <summary>
        /// Same as GetTypeXmlPath but without the trailing slash.
        /// </summary>
        public static string GetTypeXmlNodeName(Type type)
        {
            string filePath = string.Empty;
            if(type!=null)
            {
                filePath = type.FullName.Replace(".","/");
            }
            return filePath;
        }

        /// <summary>
        /// Saves the appdatafiles xmldocument to disk.
        /// </summary>
        public void Save()
        {
            this.Save(this.FilePath);
        }

        /// <summary>
        /// Also changes FilePath to the given path, so later Save calls write there. The directory
        /// is created if missing.
        /// </summary>
        public void Save(string filePath)
        {
            if (this.mXmlDocument != null)
                try
                {
                    this.mFilePath = filePath;
                    string dir = Path.GetDirectoryName(this.FilePath);
                    if (!string.IsNullOrEmpty(dir) && !Directory.Exists(dir))
                    {
                        Directory.CreateDirectory(dir);
                    }
                    this.mXmlDocument.Save(this.FilePath);
                    // Each save blocks the calling thread for one second after writing.
                    System.Threading.Thread.Sleep(1000);
                }
                catch (Exception err)
                {
                    // Catch this I suppose.
                }
        }

        /// <summary>
        /// Takes an object and serializes it to this appdatafile, xmldocument.
        /// </summary>
        /// <param name="strObjectPath">The eperated / path to where the object will be saved. ie:    "Editors/PrimsView/ViewLocation"</param>
        /// <param name="obj"></param>
        public void SetObject(string strObjectPath, object obj)
        {
            // Persist the object
			XmlNode nodeDM = ElneZo.GetNodeRef(this.mSettingsRootNode, strObjectPath, null, false);
            // The target node is obtained through ElneZo before serializing the object into it.
            StXmlSerializer.SerializeObject(obj, nodeDM);
        }

        /// <summary>
        /// Takes an object and attempts to fill it from the data of this settings document at the specified
        /// path.
        /// </summary>
        /// <param name="objectToFill">The object to be filled with the value stored in the xmldocument</param>
        /// <param name="strObjectPath">The eperated / path to where the object will be saved. ie:    "Editors/PrimsView/ViewLocation"</param>
        public object GetObject(object objectToFill, string strObjectPath)
        {
            // Returns null when no node exists at the path, leaving objectToFill untouched.
            object ret = null;
            XmlNode nodeDM = null;
            // The path is evaluated as an XPath relative to the Settings root.
            nodeDM = this.mSettingsRootNode.SelectSingleNode(strObjectPath);
            if(nodeDM != null)
            {
                // Load the object from the stream.
                ret = StXmlSerializer.DeserializeObject(objectToFill, nodeDM);
            }
            return ret;
        }

        /// <summary>
        /// This is the property system that will take an eseperated path as a property name
        /// then it will traverse or create that path then set or get that property. 
        /// </summary>
        /// <param name="PropName">the name of the property including the tree path if you would like.</param>
        /// <param name="Default">if it can't be pulled out then return this default.</param>
        /// <returns>the data stored in the appdatafile, xmldocument. ex: string   CrossSections =ProjectSettings.GetPropertyString("CrossSections","");</returns>
        public string GetPropertyString(string PropName, string Default)
		{
			return ElneZo.GetNodePropertyString(this.mSettingsRootNode, PropName, Default);
		}

        public long GetPropertyLong(string PropName, long Default)
        {
            return ElneZo.GetNodePropertyLong(this.mSettingsRootNode, PropName, Default);
        }

        public void SetPropertyString(string PropName, string PropValue)
        {
            ElneZo.SetNodePropertyString(this.mSettingsRootNode, PropName, PropValue);
        }

        public void SetPropertyLong(string PropName, long PropValue)
        {
            ElneZo.SetNodePropertyLong(this.mSettingsRootNode, PropName, PropValue);
        }

        public int GetPropertyInt(string PropName, int Default)
        {
            return ElneZo.GetNodePropertyInt(this.mSettingsRootNode, PropName, Default);
        }

        public void SetPropertyInt(string PropName, int PropValue)
        {
            ElneZo.SetNodePropertyInt(this.mSettingsRootNode, PropName, PropValue);
        }
        #endregion

        #region Protected methods

        /// <summary>
        /// Events are suspended during the reload so the reload itself does not raise another
        /// change; mFileMonitor must be non-null here.
        /// </summary>
        protected virtual void OnChanged(EventArgs e)
        {
            this.mFileMonitor.EnableRaisingEvents = false;
            this.Load(this.FilePath);
            this.mFileMonitor.EnableRaisingEvents = true;
            // Raise the changed event
            if (this.mChanged != null)
            {
                // The event is raised with a null sender, not this instance.
                this.mChanged(null, e);
            }
        }

        #endregion

        #region Event handling

        private void mFileMonitor_Changed(object sender, FileSystemEventArgs e)
        {
            this.OnChanged(e);
        }
        #endregion

        #region Private Members

        private XmlDocument mXmlDocument;
        private XmlNode mSettingsRootNode; // This is the root document node that contains the setting already in the standard tes schema
        private FileSystemWatcher mFileMonitor;
        private EventHandler mChanged;

        /// <summary>
        /// Starts as "Unknown" so the first FilePath assignment always differs and loads.
        /// </summary>
        private string mFilePath = "Unknown";

        #endregion
    }
}
