/*
 * Turns the device's target-type XML into TargetType objects and routes file operations on them to
 * the connection held by the owning collection. TargetTypes.LoadFromXML makes one TargetType per
 * PathDescriptor node and gives each a back-reference to the collection, whose m_bll carries out
 * every device call with the target's stored path. File operations refuse folder targets, while
 * Bind turns an enumerable target into a Folder and starts an asynchronous listing of it. Count
 * and the indexers read the array that LoadFromXML allocates, so a load must have succeeded first.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using ObroTo.Xml;

namespace WinCom2BLL
{
    /// <summary>
    /// This class represents an very simple definition of a target that the device can provide
    /// using its storage system. A target can be a single file, a set of files, or a directory
    /// enumerator. This class is a simple data container, a IFolderTargetType could or could not
    /// be enumerable (IFolderTargetType::IsFolder), if yes this object doesn't provides the definition
    /// to do that.
    /// </summary>
    class TargetType : IFileTargetType, IFolderTargetType
    {
        public bool m_bIsFolder;
        public string m_strType;
        public string m_strDisplayName;
        public string m_strDescription;
        public string m_strEnumerator;
        public string m_strPath;
        public int m_nPosition;
        /// <summary>
        /// Owning collection, set by LoadFromXML; every device call goes through its m_bll.
        /// </summary>
        public TargetTypes m_Parent;
        public bool m_bPrivate;
        public string m_strFileSet;

        #region Properties
        public bool Private
        {
            get { return m_bPrivate; }
        }


        public bool IsFolder
        {
            get
            {
                return m_bIsFolder;
            }
        }

        public string Type
        {
            get
            {
                return m_strType;
            }
        }

        public string DisplayName
        {
            get
            {
                return m_strDisplayName;
            }
        }

        public string Description
        {
            get
            {
                return m_strDescription;
            }
        }

        public string FileSet
        {
            get
            {
                return m_strFileSet;
            }
        }
        #endregion



        // Files
        public bool Retrieve(string LocalFileName, object UserParam)
        {
            // Folder targets short-circuit to false without contacting the device, so false means
            // either a folder target or a false result from m_bll.
            return (!IsFolder && m_Parent.m_bll.RetrieveFile(m_strPath, LocalFileName, UserParam));
        }

        public bool RetrieveToBuffer(object UserParam)
        {
            return (!IsFolder && m_Parent.m_bll.RetrieveFileToBuffer(m_strPath, UserParam));
        }

        public bool Replace(string LocalFileName, object UserParam)
        {
            return (!IsFolder && m_Parent.m_bll.SendFile(m_strPath, LocalFileName, UserParam));
        }

        public bool Replace(byte[] Content, object UserParam)
        {
            return (!IsFolder && m_Parent.m_bll.SendFile(m_strPath, Content, UserParam));
        }




        /// <summary>
        /// The Folder's name is the whole target path and its parent directory stays empty, so its
        /// FullPath equals m_strPath. It is returned as soon as the listing request starts and is
        /// filled later by DispatchEvent; null means a file target or a request that could not
        /// start.
        /// </summary>
        public IFolder Bind(object UserParam)
        {
            if (IsFolder)
            {
                Folder Result = new Folder();
                Result.m_strName = m_strPath;
                Result.m_bIsFolder = m_bIsFolder;
                Result.m_bll = m_Parent.m_bll;
                Result.m_strEnumerator = m_strEnumerator;


                if (m_Parent.m_bll.BindToFolder(Result, UserParam))
                {
                    return Result;
                }
            }
            return null;
        }

        public string ParentDirectory
        {
            get
            {
                // Keeps everything up to and including the last slash: "a/b/c.xml" has it at index
                // 3 and gives "a/b/"; with no slash LastIndexOf returns -1 and the result is
                // empty.
                int position = m_strPath.LastIndexOf("/");
                return m_strPath.Substring(0, position + 1);
            }
        }

        public string FileName
        {
            get
            {
                // Takes what follows the last slash: "a/b/c.xml" gives "c.xml", and a path with no
                // slash is returned whole.
                int position = m_strPath.LastIndexOf("/");
                return m_strPath.Substring(position + 1, m_strPath.Length - (position + 1));
            }
        }

        public IFileDescription FileDescription
        {
            get
            {
                IFileDescription Result = null;
                // ParentDirectory keeps its trailing slash, so File.FullPath rebuilds exactly
                // m_strPath from the two parts; folder targets yield null.
                if (!IsFolder)
                    Result = new File { m_strName = FileName, m_strParentDirectory = ParentDirectory, m_bIsFolder = m_bIsFolder, m_bll = m_Parent.m_bll, m_strEnumerator = m_strEnumerator };

                return Result;
            }
        }
    }

    /// <summary>
    /// This is a utility class that represents the definition of the set of file targets that
    /// a remote device can expose. Actually it's an enumerator for the class File Types.
    /// </summary>
    class TargetTypes : ITargetTypes
    {
        private bool m_bLoaded = false;
        private TargetType[] m_arrTargetTypes;
        public WinCom2BLLClass m_bll = null;


        public bool Loaded
        {
            get
            {
                return m_bLoaded;
            }
        }

        public int Count
        {
            get
            {
                // Throws before a successful load, because the array is still null.
                return m_arrTargetTypes.GetLength(0);
            }
        }

        public ITargetType this[int Files]
        {
            get
            {
                return m_arrTargetTypes[Files];
            }
        }



        public ITargetType this[string FileTypeName]
        {
            get
            {
                // Linear, case-sensitive search; with duplicate type names the earliest
                // PathDescriptor wins, and an unknown name gives null.
                foreach (TargetType type in m_arrTargetTypes)
                {
                    if (type.Type == FileTypeName)
                        return type;
                }
                return null;
            }
        }

      
        public bool LoadFromXML(string XML)
        {
            // Set before parsing and cleared again when the XML is rejected.
            m_bLoaded = true;

            // Load the whole tree
            XmlDocument docFile;
            XmlNode Root;
            try
            {
                docFile = new XmlDocument();
                // Clearing the resolver keeps LoadXml from fetching external DTDs or entities
                // named in the device's XML.
                docFile.XmlResolver = null;
                docFile.LoadXml(XML);
                Root = docFile.DocumentElement;
            }
            catch (Exception e)
            {
                System.Diagnostics.Trace.WriteLine(e.Message);
                System.Diagnostics.Trace.Write(XML);
                m_bLoaded = false;
                return false;
            }

            // Read once from the root and shared by every target of this load, so all folders
            // bound from them use the same enumerator file.
            String EnumeratorTag = DalraNixUtil.GetNodePropertyString(Root, "EnumeratorTag", "");
            // Only direct PathDescriptor children of the root count; a document with none yields
            // zero targets and still returns true.
            XmlNodeList Entries = Root.SelectNodes("PathDescriptor");

            m_arrTargetTypes = new TargetType[Entries.Count];
            System.Collections.IEnumerator nodes = Entries.GetEnumerator();
            int i = 0;
            while (nodes.MoveNext())
            {
                XmlNode curNode = (XmlNode)nodes.Current;

                TargetType type = new TargetType();
                type.m_Parent = this;
                type.m_strEnumerator = EnumeratorTag;
                type.m_strDisplayName = DalraNixUtil.GetNodePropertyString(curNode, "DisplayName", "INVALID");
                // Exact comparison: only "true" marks a folder target, so "True" or a missing
                // value gives a file target.
                type.m_bIsFolder = DalraNixUtil.GetNodePropertyString(curNode, "Enumerable", "false") == "true";
                type.m_bPrivate = DalraNixUtil.GetNodePropertyString(curNode, "Visibility", "public") == "private";
                type.m_strFileSet = DalraNixUtil.GetNodePropertyString(curNode, "FileSet", ""); // Empty is OK
                type.m_strDescription = DalraNixUtil.GetNodePropertyString(curNode, "Description", "INVALID");
                type.m_strPath = DalraNixUtil.GetNodePropertyString(curNode, "Path", ""); // Empty is OK                    
                // The type key is an attribute rather than a child property, and it is what the
                // string indexer matches, as in the NETCONFIG lookup.
                type.m_strType = DalraNixUtil.GetNodeAttributeString(curNode, "type", "INVALID");
                type.m_nPosition = i;
                m_arrTargetTypes[i++] = type;
            }

            return true;

        }



    } // Of class TargetTypes

}
