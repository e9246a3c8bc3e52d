/*
 * Keeps the list of configured devices together with the XML document they live in, under a
 * DeviceConfigurations root. Load reads the file, or starts a new document when reading fails, and
 * CompleteLoad then either creates the root or wraps each Device node below it. mDoc stays null
 * until Load runs, so CreateNewHardware returns null and Save needs a prior Load. When
 * ExtendedSaver is set, Add and Save call it to hand out device identifiers and to keep Ethernet
 * device entries in step. Enumeration and the indexers read mList, not the XML.
 */
using System;
using System.Runtime.InteropServices;
using Microsoft.Win32;
using System.IO;
using System.Collections;
using System.Xml;
using System.Windows.Forms;

namespace ObroTo.Xml
{
    public class AvDeviceConfigurations : DalraNixParser, IEnumerable
    {
        /// <summary>
        /// Optional; when it is null, Add keeps existing identifiers and Save skips the per-device
        /// entry updates.
        /// </summary>
        public IAvDeviceSaver ExtendedSaver = null;

        #region IEnumerable Members

        /// <summary>
        /// Starts before the first element; MoveNext advances and then tests against Count, and
        /// Current goes through the int indexer, which throws once past the end.
        /// </summary>
        public class MyEnumerator : IEnumerator
        {
            private int nIndex;
            private AvDeviceConfigurations collection;

            public MyEnumerator(AvDeviceConfigurations coll)
            {
                collection = coll;
                nIndex = -1;
            }

            public void Reset()
            {
                this.nIndex = -1;
            }

            public bool MoveNext()
            {
                this.nIndex++;
                return (this.nIndex < this.collection.Count);
            }

            public AvDevice Current
            {
                get
                {
                    return this.collection[this.nIndex];
                }
            }

            #region IEnumerator Members

            object IEnumerator.Current
            {
                get { return Current; }
            }

            #endregion
        }

        #endregion

        #region Members

        System.Xml.XmlDocument mDoc = null;
        ArrayList mList = new ArrayList();
        bool mbLoadedFromRegisters = false;

        /// <summary>
        /// Replaced by the path given to Load(string), and used by Save as the target file.
        /// </summary>
        string mstrFilePath = "Devices.xml";

        public const string TagConfigurations = "DeviceConfigurations";

        #endregion

        #region Constructor Methods

        public AvDeviceConfigurations(System.Xml.XmlNode node): base(node)
        {}

        public AvDeviceConfigurations()
            : base(null)
        { }

        #endregion

        [DllImport("AvCommSettings.dll")]
        public extern static void AvCommSetupUpdateXmlFromWinIni();

        /// <summary>
        /// True as soon as one device reports Modified; an empty list gives false.
        /// </summary>
        public bool Modified
        {
            get
            {
                bool bResult = false;
                foreach (AvDevice oDevice in this)
                {
                    bResult = oDevice.Modified;
                    if (bResult)
                    {
                        break;
                    }
                }
                return bResult;
            }
        }

        public bool LoadedFromRegisters
        {
            get { return mbLoadedFromRegisters; }
        } // property

        public int Count
        {
            get { return mList.Count; }
        } // property

        /// <summary>
        /// An index at or beyond Count throws a plain Exception; a negative index reaches
        /// ArrayList, which throws ArgumentOutOfRangeException.
        /// </summary>
        public AvDevice this[int iIndex]
        {
            get
            {
                AvDevice oChannel = null;
                if (iIndex < Count)
                {
                    oChannel = (AvDevice)mList[iIndex];
                }
                else
                {
                    throw new Exception("Out of array bounds");
                }
                return oChannel;
            }
        } // property

        /// <summary>
        /// Returns the first device whose Name matches exactly, or null.
        /// </summary>
        public AvDevice this[string strName]
        {
            get
            {
                AvDevice oResult = null;

                foreach (AvDevice oDevice in this)
                {
                    if (oDevice.Name == strName)
                    {
                        oResult = oDevice;
                        break;
                    }
                }
                return oResult;
            }
        }

        public string FileName
        {
            get { return mstrFilePath; }
        } // property

        /// <summary>
        /// A fresh Guid is passed as the fallback text. If the stored text cannot be parsed, that
        /// Guid is used instead, and whenever the result equals it the value is written under
        /// ConfigGuid.
        /// </summary>
        public Guid ConfigurationUniversalIdentifier
        {
            get
            {
                Guid oValue = Guid.Empty;
                Guid oToCreate = Guid.NewGuid();
                try
                {
                    oValue = new Guid(GetString("ConfigGuid", DalraNixParser.XmlElementType.Node, (oToCreate).ToString()));
                }
                catch
                {
                    oValue = oToCreate;
                }

                if (oValue == oToCreate)
                {
                    SetString("ConfigGuid", DalraNixParser.XmlElementType.Node, oValue.ToString());
                }

                return oValue;
            }
        }

        #region Parsing

        /// <summary>
        /// Remove a device from internal array and XML document
        /// </summary>
        /// <param name="param"></param>
        public void Remove(AvDevice param)
        {
            XmlNode node = param.AssociatedNode;

            // mNode is the DeviceConfigurations element held by the base parser; RemoveChild
            // accepts only a direct child of it.
            mNode.RemoveChild(node);

            mList.Remove(param);
        } // method

        /// <summary>
        /// Adds an existing device to the internal array.
        /// </summary>
        /// <param name="param">The device</param>
        public void Add(AvDevice param)
        {
            if (param != null)
            {
                // Passes only when the runtime type is exactly AvDevice, since a derived type
                // cannot take an AvDevice; instances of subclasses are ignored.
                if (param.GetType().IsAssignableFrom(typeof(AvDevice)))
                {
                    if (!mList.Contains(param))
                    {
                        // Every accepted device gets a new Identifier from ExtendedSaver here,
                        // including each one read during CompleteLoad.
                        if (ExtendedSaver != null)
                        {
                            param.Identifier = ExtendedSaver.CreateNewDeviceIndex(this);
                        }
                        mList.Add(param);
                    }
                }
            }
        } // method

        private MyEnumerator GetEnumerator()
        {
            return new MyEnumerator(this);
        }
        #endregion


      #region Loading

        public AvDevice CreateNewHardware(string strDeviceName)
        {
            AvDevice oResult = null;
            XmlNode oNode = null;

            // Returns null before any Load, or when the name is already taken; names are compared
            // case-sensitively.
            if ((mDoc != null) && (mNode != null) && (!IsNameAlreadyUsed(strDeviceName)))
            {
                XmlElement oDevice = mDoc.CreateElement(AvDevice.TagDevice);

                oNode = oDevice;
                if (oNode != null)
                {
                    oResult = new AvDevice(oNode, mDoc);
                    oResult.Name = strDeviceName;

                    // The node is attached under the root before Add, so the new device is already
                    // in the document when it is returned.
                    mNode.AppendChild(oNode);

                    Add(oResult);
                }
            }
            return oResult;
        }

        /// <summary>
        /// Is the given name already existing ?
        /// </summary>
        /// <param name="strName"></param>
        /// <returns></returns>
        public bool IsNameAlreadyUsed(string strName)
        {
            bool bResult = false;

            foreach (AvDevice oDevice in this)
            {
                if (oDevice.Name == strName)
                {
                    bResult = true;
                    break;
                }
            }
            return bResult;
        }

        #endregion

        #region Loading

        /// <summary>
        /// Loads the device configurations from the given XML file.
        /// </summary>
        /// <param name="strPath"></param>
        /// <returns></returns>
        public bool Load(string strPath)
        {
            // Each Load starts from an empty document and list, so devices from an earlier load
            // are dropped.
            mDoc = new XmlDocument();

            mList.Clear();
            mNode = null;

            try
            {
                // Set before reading, so that FileName, and therefore Save, point at this path
                // even when the file cannot be read.
                mstrFilePath = strPath;

                // If the file is missing or invalid, mNode stays null, and
                // CompleteLoad then builds a new root only when mNode is null.
                mDoc.Load(strPath);

                mNode = DalraNixParser.DeepSeek(mDoc, AvDeviceConfigurations.TagConfigurations);
            }
            catch (Exception ex)
            {
                LanneTro.WriteLine(ex.Message);

                // After a failed read, the document gets an XML declaration with standalone set to
                // yes, before the root element is built.
                mDoc.InsertBefore(mDoc.CreateXmlDeclaration("1.0", null, "yes"), mDoc.DocumentElement);
            }

            CompleteLoad();

            return true;
        } // method

        /// <summary>
        /// When no DeviceConfigurations element was found, builds one and places it under the
        /// existing document element or, in an empty document, as the root. Otherwise it wraps
        /// every Device element anywhere below the root, not just the direct children.
        /// </summary>
        private void CompleteLoad()
        {
            if (mNode == null)
            {
                mNode = mDoc.CreateElement(AvDeviceConfigurations.TagConfigurations);
                if (mDoc.DocumentElement != null)
                {
                    mDoc.DocumentElement.AppendChild(mNode);
                }
                else
                {
                    mDoc.AppendChild(mNode);
                }
            }
            else
            {
                IEnumerable oResearch = DalraNixUtil.SelectNodes(mNode , "descendant::" + AvDevice.TagDevice) ;
                AvDevice oDevice;

                foreach (XmlNode oNode in oResearch)
                {
                    oDevice = new AvDevice(oNode, mDoc);

                    Add(oDevice);
                }
            }
        }

        public bool Load()
        {
            bool bResult = false;
            // The path is the user's application data folder, then a folder named after
            // Application.CompanyName, then Devices.xml.
            string strPath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
            if (!strPath.EndsWith("\\"))
            {
                strPath += "\\";
            }

            strPath += Application.CompanyName + "\\Devices.xml";

            Load(strPath);
            return bResult;
        }
        #endregion

      /// <summary>
      /// Creates the target directory when the path names one that is missing, then writes the
      /// whole document.
      /// </summary>
      public void Save()
      {
         string strDir = Path.GetDirectoryName(FileName);
         if (!string.IsNullOrEmpty(strDir) && ! Directory.Exists(strDir) )
         {
            Directory.CreateDirectory(strDir) ;
         }

         mDoc.Save(FileName);

            foreach (AvDevice dev in this)
            {
                // This loop runs after mDoc.Save, so any changes made here happen after the file
                // is written. Only Ethernet devices are passed to ExtendedSaver, and a device
                // whose identifier it does not know gets a new one first.
                if (ExtendedSaver != null && dev.Channel.IsEthernet)
                {
                    if (!ExtendedSaver.DeviceExists(dev.Identifier, this))
                    {
                        dev.Identifier = ExtendedSaver.CreateNewDeviceIndex(this);
                    }
                    ExtendedSaver.UpdateDeviceEntry(dev.Identifier, dev.Name, dev.Channel.TCPIP.Address, dev.Channel.TCPIP.Port);
                }

                // Every device is marked as saved, whether or not ExtendedSaver was involved.
                dev.MarkAsSaved();
            }
      } // method

        #region IEnumerable Members

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        #endregion
   } // class
} // namespace
