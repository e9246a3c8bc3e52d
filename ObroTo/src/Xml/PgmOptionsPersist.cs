using System;
using System.Xml;
using System.Windows.Forms;

namespace ObroTo.Xml
{
    /// <summary>
    /// This class is used to save the current XMLFrame options to xml
    /// Read and Write user setting properties from Platform specific XML file
    /// Take note that using Application.UserAppDataPath should not be used under Windows Mobile
    /// Otherwise the Upgrade will erase the settings
    /// </summary>
    public class PgmOptionsPersist
    {
        // File Name and Root Node for Application
        private const String FileNameROOT = "PREFERENCES";
        /// <summary>
        /// Holds the "/PREFERENCES/" XPath prefix.
        /// </summary>
        private const String FileNameROOTXPATH = "/" + FileNameROOT + "/";

        // XML Document
        private XmlDocument xmlOptions;
        private XmlNode xmlOptionsRoot;

        private String mFileName;

        /// <summary>
        /// Default CTOR
        /// </summary>
        public PgmOptionsPersist()
        { }

        /// <summary>
        /// Set the file name setting which should include the path where we want to save XML User Datas
        /// </summary>
        public String FileName
        {
            get
            {
                return mFileName;
            }
            set
            {
                mFileName = value;
            }
        }

        /// <summary>
        /// Load the options file, or start a new empty document if it cannot be read
        /// </summary>
        public void Load()
        {
            xmlOptions = new XmlDocument();
            // With no resolver, no external DTDs or entities are fetched while loading.
            xmlOptions.XmlResolver = null;

            // Try to load the XML file
            // If it fails we start with an empty document
            try
            {
                // The file sits in the parent of the per-version LocalUserAppDataPath. FileName is
                // appended directly, so it must begin with a path separator.
                String pathParentDir = BrinoTro.RemoveLastPathLeg ( Application.LocalUserAppDataPath );
                xmlOptions.Load( pathParentDir + FileName );
                xmlOptionsRoot = xmlOptions.DocumentElement;
            }
            catch ( Exception )
            {
                // Any load failure, such as a missing file, bad XML or a null FileName, starts an
                // empty PREFERENCES document. The old file is overwritten on the next Save.
                xmlOptionsRoot = xmlOptions.AppendChild ( xmlOptions.CreateElement ( FileNameROOT ) );
                // The declaration must come before the root element, which is why it is inserted
                // rather than appended.
                xmlOptions.InsertBefore ( xmlOptions.CreateXmlDeclaration ( "1.0", null, "yes" ), xmlOptions.DocumentElement );
            }
        }

        /// <summary>
        /// Save the options file, errors are ignored
        /// </summary>
        public void Save()
        {
            try
            {
                String pathParentDir = BrinoTro.RemoveLastPathLeg( Application.LocalUserAppDataPath );
                // Save only writes what Load created, so it must not be called before Load. Any
                // error is silently lost.
                xmlOptions.Save ( pathParentDir + FileName );
            }
            catch ( Exception )
            {
            }
        }

        #region get-set property utilities for a String property
        /// <summary>
        /// Read the wanted property (PropName) in the xml persistant file
        /// If the property is not found, we save the Default property
        /// </summary>
        /// <param name="PropName">Property Name</param>
        /// <param name="Default">Required Default String Value</param>
        public string GetPropertyString ( String PropName, String Default )
        {
            // xmlOptionsRoot stays null until Load runs, so every accessor depends on Load being
            // called first.
            return DalraNixUtil.GetNodePropertyString ( xmlOptionsRoot, PropName, Default );
        }

        /// <summary>
        /// Read the wanted property (PropName) in the xml persistant file
        /// If the property is not found, we save the Default property
        /// </summary>
        /// <param name="PropName">Property Name</param>
        /// <param name="Default">Required Default Long Value</param>
        public long GetPropertyLong ( String PropName, long Default )
        {
            return DalraNixUtil.GetNodePropertyLong ( xmlOptionsRoot, PropName, Default );
        }

        /// <summary>
        /// Set the property (PropName) with the specified new value
        /// </summary>
        /// <param name="PropName">Property Name</param>
        /// <param name="PropValue">Property Value</param>
        public void SetPropertyString ( String PropName, String PropValue )
        {
            DalraNixUtil.SetNodePropertyString ( xmlOptionsRoot, PropName, PropValue );
        }

        /// <summary>
        /// Set the property (PropName) with the specified new value
        /// </summary>
        /// <param name="PropName">Property Name</param>
        /// <param name="PropValue">Property Value</param>
        public void SetPropertyLong ( String PropName, long PropValue )
        {
            DalraNixUtil.SetNodePropertyLong( xmlOptionsRoot, PropName, PropValue );
        }
        #endregion

        #region get-set property utilities for a Int property
        /// <summary>
        /// Read the Int wanted property (PropName) in the xml persistant file
        /// If the property is not found, we save the Default property
        /// </summary>
        /// <param name="PropName">Property Name</param>
        /// <param name="Default">Required Int Default Value</param>
        public int GetPropertyInt( String PropName, int Default)
        {
            return DalraNixUtil.GetNodePropertyInt(xmlOptionsRoot, PropName, Default);
        }

        /// <summary>
        /// Set the Int property (PropName) with the specified new value
        /// </summary>
        /// <param name="PropName">Property Name</param>
        /// <param name="PropValue">Property Value</param>
        public void SetPropertyInt( String PropName, int PropValue)
        {
            DalraNixUtil.SetNodePropertyInt(xmlOptionsRoot, PropName, PropValue);
        }
        #endregion
    }
}
