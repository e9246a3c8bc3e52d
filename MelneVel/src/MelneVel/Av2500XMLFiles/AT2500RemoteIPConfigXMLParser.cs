namespace MelneVel.Av2500XMLFiles
{
    using ObroTo.Xml;
    using System.Xml;
    using System;
    
    
    /// <summary>
    /// Reads and writes the device TCP/IP settings held as child nodes under a DeviceCommSettings
    /// root element.
    /// </summary>
    public class AT2500RemoteIPConfigXMLParser
    {
        public string m_strFileName = null;

		System.Xml.XmlNode m_xmlConfigRoot = null;
		System.Xml.XmlDocument m_XmlDocument = null;

        private const string DEVICE_COMM_ROOT = "DeviceCommSettings";
        private const string DEVICE_COMM_ROOT_XPATH = "/" + DEVICE_COMM_ROOT + "/";

		#region Constructor Functions

		/// <summary>
		/// Loads at once; with SendExceptions false a missing or unreadable file leaves an empty
		/// settings document instead of throwing.
		/// </summary>
		public AT2500RemoteIPConfigXMLParser(string FileName, bool SendExceptions)
		{
			m_strFileName = FileName;
            Load(SendExceptions);
		}

		public AT2500RemoteIPConfigXMLParser(string FileName)
		{
			m_strFileName = FileName;
            Load();
		}
		#endregion

		#region Load Functions
        /// <summary>
        /// Never throws on read failure; the getters then return their defaults.
        /// </summary>
        public void Load(string FileName)
        {
            Load(FileName, false);
        }

        /// <summary>
        /// Attempt to load the specific Xmlfile. If xml file exceptions are to be returned, pass the 
        /// flag to the function call.
        /// </summary>
        /// <param name="FileName">Xml file name</param>
        /// <param name="ThrowException">Set this true to have the function send out exceptions associated 
        /// with file operations. These may include file not found, file access issues, any other file read exceptions
        /// </param>
        public void Load(string FileName, bool ThrowException)
        {
            // A fresh document is created before the try so the catch can always build the
            // fallback root on it.
            m_XmlDocument = new XmlDocument();
            try
            {
                m_strFileName = FileName;
                m_XmlDocument.Load(FileName);
			    m_xmlConfigRoot = m_XmlDocument.DocumentElement;
            }
            catch (Exception FileException)
            {
                //create an empty document with children made to it
                m_xmlConfigRoot = m_XmlDocument.AppendChild(m_XmlDocument.CreateElement(DEVICE_COMM_ROOT));
                // The declaration goes before the root element so a later Save writes a standalone
                // XML header.
                m_XmlDocument.InsertBefore(m_XmlDocument.CreateXmlDeclaration("1.0",null,"yes"), m_XmlDocument.DocumentElement);
                if (ThrowException)
                {
                    // The empty fallback document is already in place when this throws, so the
                    // object stays usable and Save writes the empty root.
                    throw new Exception("Unable to read TCP/IP config file", FileException);
                }
            }
               

        }

        /// <summary>
        /// Load the XML file that contains the TCP/IP settings
        /// </summary>
        /// <param name="ThrowException">Set this true to have file read exceptions passed on</param>
        public void Load(bool ThrowException)
        {
            Load(m_strFileName, ThrowException);
        }

        public void Load()
        {
            Load(m_strFileName);   
        }
		#endregion

		#region Save Functions
        /// <summary>
        /// Save the xml relecting the change made to the XmlDocument object. Use this when save opetion back to the same file is needed.
        /// Like while saving the changes made by the user in the edit settings form.
        /// </summary>
		public void Save(string FileName)
		{
            //Just in case the Config xml was not loaded
            if (m_XmlDocument != null)
            {
                // Saving under a new name makes later calls to Save() and Load() use that file.
                m_strFileName = FileName;
                m_XmlDocument.Save(FileName);
            }
		}

        public void Save()
        {
            Save(m_strFileName);   
        }
		#endregion

		#region Parser Unit Tasks

		/// <summary>
		/// Default is returned when the node is not present in the loaded document.
		/// </summary>
		protected string GetPropertyString(string PropName, string Default)
		{
			return DalraNixUtil.GetNodePropertyString(m_xmlConfigRoot, PropName, Default);
		}

        /// <summary>
        /// Set a particular node string value
        /// </summary>
        /// <param name="PropName">name of the node</param>
        /// <param name="PropValue">value to set</param>
		protected void SetPropertyString(string PropName, string PropValue)
		{
            DalraNixUtil.SetNodePropertyString(m_xmlConfigRoot, PropName, PropValue);
		}
		#endregion

        public string Adapter
        {
            get
            {
                return GetPropertyString("Adapter", "eth0");
            }
            set
            {
                SetPropertyString("Adapter", value);
            }
        }

        public string DHCP
        {
            get
            {
                return GetPropertyString("DHCP", "disabled");
            }
            set
            {
                SetPropertyString("DHCP", value);
            }
        }

        public string NetMask
        {
            get
            {
                return GetPropertyString("NetMask", "255.255.255.0");
            }
            set
            {
                SetPropertyString("NetMask", value);
            }
        }

        public string IpAddress
        {
            get
            {
                // Used only when the file has no IpAddr node, including when the file could not be
                // read.
                return GetPropertyString("IpAddr", "203.0.113.200");
            }
            set
            {
                SetPropertyString("IpAddr", value);
            }
        }

        public string Gateway
        {
            get
            {
                return GetPropertyString("Gateway", "0.0.0.0");
            }
            set
            {
                SetPropertyString("Gateway", value);
            }
        }

        public string HostName
        {
            get
            {
                // An absent HostName comes back as an empty string, not null.
                return GetPropertyString("HostName", "");
            }
            set
            {
                SetPropertyString("HostName", value);
            }
        }
        public string DomainName
        {
            get
            {
                return GetPropertyString("DomainName", "");
            }
            set
            {
                SetPropertyString("DomainName", value);
            }
        }
        
    }

}
