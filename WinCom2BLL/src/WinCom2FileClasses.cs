/*
 * Implements the file and folder descriptors handed out by WinCom2BLLClass. FileDescription holds
 * entry metadata and can be packed into and restored from a virtual path string; FileDescriptor
 * adds FullPath, which every device call uses; File forwards its operations to m_bll, and Folder
 * parses a directory listing into child descriptors. Children copy their parent's connection and
 * enumerator and take the parent's FullPath as their parent directory, so paths are built downward
 * one level at a time.
 */
using System;
using System.IO;
using System.Text;
using System.Xml;
using ObroTo.Xml;

namespace WinCom2BLL
{
    /// <summary>
    /// Internal class general definition for a file descriptor
    /// </summary>
    abstract class FileDescription : IFileDescription
    {
        #region Descriptor Construction
        public string m_strName;
        public DateTime m_dtDate;
        public bool m_bIsFolder;
        public ulong m_nSize;
        public string m_strEnumerator;
        public string m_strParentDirectory = "";
        public WinCom2BLLClass m_bll;
        /// <summary>
        /// Set by LoadDirectoryFromXML for listed entries and carried by the copy constructor; it
        /// stays null for descriptors built from a target type or a virtual path, so Folder.Parent
        /// then returns null.
        /// </summary>
        public FileDescription m_ParentFolder = null;
        /// <summary>
        /// When true, File.Delete and File.Rename refuse without contacting the device; among these
        /// classes only LoadFromVirtualPath assigns it.
        /// </summary>
        public bool m_bRequired = false;
        public bool m_bHidden = false;
        #endregion


        // Virtual path manipulation
        #region Virtual Path Support
        public String GetVirtualPath()
        {
            // Seven fields joined by '|', then ASCII- and Base64-encoded. For a 10-byte file
            // "a.txt" under "logs/" with enumerator "E", date ticks 0 and not required, the text
            // is 0|10|0|E|logs/|a.txt|0 and the result is "#0#" followed by its Base64. The order
            // must match LoadFromXML's reader LoadFromVirtualPath, and no field may contain '|',
            // or the split there shifts positions; m_bHidden is not included.
            const string ExtrainformationFormat = "{0}|{1}|{2}|{3}|{4}|{5}|{6}";
            string ExtraInformation = String.Format(ExtrainformationFormat,
                m_bIsFolder ? 1 : 0,
                m_nSize,
                m_dtDate.Ticks,
                m_strEnumerator,
                m_strParentDirectory,
                m_strName,
                m_bRequired ? 1 : 0);

            ASCIIEncoding encoding = new ASCIIEncoding();
            byte[] InputData = encoding.GetBytes(ExtraInformation);
            string EncodedData = Convert.ToBase64String(InputData);


            return String.Format("#{0}#", m_bIsFolder ? 1 : 0) + EncodedData;
        }

        /// <summary>
        /// The reverse of GetVirtualPath: reads the fields back, in the same order, from the
        /// Base64 text after the "#0#" or "#1#" prefix.
        /// </summary>
        public void LoadFromVirtualPath(String VirtualPath)
        {
            ASCIIEncoding encoding = new ASCIIEncoding();
            // Substring(3) drops the three-character "#0#" or "#1#" prefix, and the folder flag is
            // then read from the first field rather than the prefix; malformed text makes
            // FromBase64String or the Parse calls throw.
            string ExtraInformation = encoding.GetString(Convert.FromBase64String(VirtualPath.Substring(3)));
            string[] Fields = ExtraInformation.Split('|');

            m_bIsFolder = Fields[0] == "1";
            m_nSize = ulong.Parse(Fields[1]);
            m_dtDate = new DateTime(long.Parse(Fields[2]));
            m_strEnumerator = Fields[3];
            m_strParentDirectory = Fields[4];
            m_strName = Fields[5];
            m_bRequired = Fields[6] == "1";
        }

        internal static bool IsVirtualPathAFolder(string Path)
        {
            if (Path.StartsWith("#1#"))
                return true;
            return false;
        }

        internal static bool IsAVirtualPath(string Path)
        {
            if (Path.StartsWith("#0#") || Path.StartsWith("#1#"))
                return true;
            return false;
        }
        #endregion

        /// <summary>
        /// Copies metadata, connection, enumerator and parent link; m_bRequired and m_bHidden are
        /// not copied and keep their false defaults.
        /// </summary>
        public FileDescription(FileDescription fd)
        {
            m_strName = fd.m_strName;
            m_dtDate = fd.m_dtDate;
            m_bIsFolder = fd.m_bIsFolder;
            m_nSize = fd.m_nSize;
            m_bll = fd.m_bll;
            m_strEnumerator = fd.m_strEnumerator;
            m_strParentDirectory = fd.m_strParentDirectory;
            m_ParentFolder = fd.m_ParentFolder;
        }

        public FileDescription()
        {

        }



        /// <summary>
        /// Creates a fresh File or Folder copy and asks m_bll to fill it; a returned folder stays
        /// empty until its listing completion event arrives, and null means the request could not
        /// start.
        /// </summary>
        public IFileDescriptor Bind(Object UserParam)
        {
            IFileDescriptor Result = null;
            if (IsFolder)
            {
                Result = new Folder(this);
            }
            else
            {
                Result = new File(this);
            }

            if (m_bll.FillFileDescriptor(Result, UserParam))
            {
                return Result;
            }
            return null;
        }

        #region Properties
        public virtual string Name
        {
            get
            {
                return m_strName;
            }
        }

        public virtual DateTime Date
        {
            get
            {
                return m_dtDate;
            }
        }

        public virtual Boolean IsFolder
        {
            get
            {
                return m_bIsFolder;
            }
        }

        public virtual ulong Size
        {
            get
            {
                return m_nSize;
            }
        }

        public virtual Boolean Hidden
        {
            get
            {
                return m_bHidden;
            }
        }


        #endregion


    }

    /// <summary>
    /// Internal class General definition for a descriptor
    /// </summary>
    abstract class FileDescriptor : FileDescription, IFileDescriptor
    {
        public FileDescriptor()
        {

        }
        
        public FileDescriptor(FileDescription fd)
            : base(fd)
        {
        }

        /// <summary>
        /// Joins without doubling the slash: parent "logs" and name "a.txt" give "logs/a.txt",
        /// parent "logs/" gives the same, and an empty parent gives just "a.txt".
        /// </summary>
        public string FullPath
        {
            get
            {
                if (m_strParentDirectory.Length == 0 ||
                    m_strParentDirectory.EndsWith("/"))
                    return m_strParentDirectory + m_strName;

                return m_strParentDirectory + "/" + m_strName;
            }
        }
        
               
        public IFileDescription FileDescription
        {
            get
            {
                return this;
            }
        }


    }

    /// <summary>
    /// Internal definition of a File Interface
    /// </summary>
    class File : FileDescriptor, IFile
    {
        public File(FileDescription fd)
            : base(fd)
        {
        }


        public File()
        {

        }


        public bool Retrieve(string LocalFileName, Object UserParam)
        {
            return m_bll.RetrieveFile(this, LocalFileName, UserParam);
        }


        public bool RetrieveToBuffer(object UserParam)
        {
            return m_bll.RetrieveFileToBuffer(this, UserParam);
        }

        
        public bool Replace(string LocalFileName, object UserParam)
        {
            return m_bll.SendFile(this, LocalFileName, UserParam);
        }

        public bool Replace(byte[] Content, object UserParam)
        {
            return m_bll.SendFile(this, Content, UserParam);
        }
        
        public bool Delete(object UserParam)
        {

            // Required files are refused locally with false, which callers cannot tell apart from
            // a request the connection did not start.
            if (m_bRequired)
                return false;

            return m_bll.DeleteFile(this, UserParam);
        }

        public bool Rename(string NewName, object UserParam)
        {
            if (m_bRequired)
                return false;

            return m_bll.RenameFile(this, NewName, UserParam);
        }


    }

    /// <summary>
    /// Internal definition of a Folder Interface
    /// </summary>
    class Folder : FileDescriptor, IFolder
    {
        private FileDescriptor[] m_arrDirFiles = null;
        private bool m_bLoaded = false;

        public Folder(FileDescription fd)
            : base(fd)
        {
        }


        public Folder()
        {

        }


        /// <summary>
        /// Appends the enumerator file name to the folder path with one separator: "logs" and
        /// enumerator "E" give "logs/E"; BindToFolder downloads this file to get the listing.
        /// </summary>
        public string GetEnumeratorFullPath()
        {
            if (FullPath.EndsWith("/"))
                return FullPath + m_strEnumerator;

            return FullPath + "/" + m_strEnumerator;
        }

        public bool LoadDirectoryFromXML(string XML)
        {
            // Like TargetTypes, Loaded is set before parsing and cleared again after a failed
            // parse.
            m_bLoaded = true;

            // Load the whole tree
            XmlDocument docFile;
            XmlNode Root;
            try
            {
                docFile = new XmlDocument();
                docFile.XmlResolver = null;
                docFile.LoadXml(XML);
                Root = docFile.DocumentElement;
            }
            catch (Exception)
            {
                m_bLoaded = false;
                return false;
            }

            // Each Entry child becomes one File or Folder; an empty listing still succeeds with
            // FileCount 0.
            XmlNodeList Entries = Root.SelectNodes("Entry");

            m_arrDirFiles = new FileDescriptor[Entries.Count];
            System.Collections.IEnumerator nodes = Entries.GetEnumerator();
            int i = 0;
            while (nodes.MoveNext())
            {
                XmlNode curNode = (XmlNode)nodes.Current;

                // Only a type attribute of exactly "folder" makes a Folder; anything else,
                // including a missing attribute, gives a File.
                String sType = DalraNixUtil.GetNodeAttributeString(curNode, "type", "false");
                Boolean bIsFolder = sType == "folder";

                FileDescriptor fd = null;
                if (bIsFolder)
                {
                    // Copying from this folder passes on m_bll and m_strEnumerator, so subfolders
                    // are listed with the same enumerator file; the assignments below overwrite
                    // the copied metadata.
                    fd = new Folder(this);
                }
                else
                {
                    fd = new File(this);
                }

                fd.m_bll = this.m_bll;
                fd.m_ParentFolder = this;
                // A child named "b" of folder "logs" thus gets FullPath "logs/b".
                fd.m_strParentDirectory = FullPath;
                fd.m_strName = DalraNixUtil.GetNodePropertyString(curNode, "Name", "INVALID ENTRY");
                // With the current time as the default, a missing modification time becomes now;
                // an unparsable one throws out of this method, since only LoadXml sits inside the
                // try.
                fd.m_dtDate = DateTime.Parse(DalraNixUtil.GetNodePropertyString(curNode, "LastModificationTime", DateTime.Now.ToString()));
                fd.m_bIsFolder = bIsFolder;
                fd.m_nSize = (ulong)DalraNixUtil.GetNodePropertyLong(curNode, "Size", 0);
                // Compared case-insensitively through ToLower, unlike the Enumerable flag in
                // TargetTypes.
                fd.m_bHidden = DalraNixUtil.GetNodePropertyString(curNode, "Hidden", "false").ToLower() == "true";
                m_arrDirFiles[i++] = fd;
            }

            return true;
        }



        public bool Loaded
        {
            get { return m_bLoaded; }
        }
               

        public bool DeleteFiles(string[] FileNamesToDelete, object UserParam)
        {
            // The names go to the base class as given, without this folder's path prefixed, unlike
            // SendFile below.
            return ((AvCommunicationLogicLayer.AvCLL)m_bll).DeleteFiles(FileNamesToDelete, UserParam);
        }

        public bool SendFile(string DestFileName, string LocalFileName, object UserParam)
        {
            string DestFile;
            // Same joining rule as FullPath: the destination name follows an empty or
            // slash-terminated folder path directly, otherwise after an added slash.
            if (FullPath.Length == 0 ||
                    FullPath.EndsWith("/"))
                DestFile = FullPath + DestFileName;
            else
                DestFile = FullPath + "/" + DestFileName;

            return ((AvCommunicationLogicLayer.AvCLL)m_bll).SendFile(DestFile, LocalFileName, UserParam);
        }


        public bool SendFile(string DestFileName, byte[] Content, object UserParam)
        {
            string DestFile;
            if (FullPath.Length == 0 ||
                    FullPath.EndsWith("/"))
                DestFile = FullPath + DestFileName;
            else
                DestFile = FullPath + "/" + DestFileName;

            return ((AvCommunicationLogicLayer.AvCLL)m_bll).SendFile(DestFile, Content, UserParam);
        }

        public int FileCount
        {
            get
            {
                // m_arrDirFiles stays null until a listing has been parsed, so this throws before
                // a successful load.
                return m_arrDirFiles.GetLength(0);
            }
        }

        public IFileDescription this[int Files]
        {
            get
            {
                return m_arrDirFiles[Files];
            }
        }

        public IFolder Parent
        {
            get
            {
                return (Folder)m_ParentFolder;
            }
        }



    } // Of Class Folder
}
