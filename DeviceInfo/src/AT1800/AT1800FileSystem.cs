/*
 * Serves file contents by name, either read from disk or generated on the fly. The static
 * constructor finds the file-type XML beside the executing assembly's first module and creates
 * every directory named by its PathDescriptor entries. GetFileContent and FileExists send names
 * ending in "$" to a generated XML listing of the containing directory. They map any name
 * containing "file.type.xml" to that located file and pass all other names to the disk unchanged.
 * Failures while reading or parsing are written through LanneTro and give null rather than an
 * exception.
 */
using System;

using System.IO;
using System.Reflection;
using System.Threading;

using System.Xml;
 
using ObroTo;
using ObroTo.Xml;

namespace DeviceInfo.AT1800
{
	/// <summary>
	/// Every useful member is static; instances hold no state.
	/// </summary>
	public class AT1800FileSystem
	{
		public AT1800FileSystem()
		{
		}

		/// <summary>
		/// Full path of the file-type XML. The static constructor sets it before any static member
		/// runs, so ConvertFileName and GetFileTypes see the assembly-relative path.
		/// </summary>
		static public string FileTypeName;
		/// <summary>
		/// Class initializer (static)
		/// </summary>
        static AT1800FileSystem()
        {
            FileTypeName = "file.type.xml";

            // Path to self
            string  path   = System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().GetModules()[0].FullyQualifiedName);

            // Replaces the bare default with the directory of the assembly's first module plus the
            // file name, e.g. a module in folder X gives X\file.type.xml.
            FileTypeName = path + @"\" + "file.type.xml";
            // Delays the first use of the class by one second before the directories are created.
            Thread.Sleep(1000);
            // Runs once per application domain, so the directories listed in the XML are created
            // before any file is read or listed.
            CreateDirectories();
        }

        static public string ConvertFileName(string FileName)
        {
            // Matching is by substring and ignores case, so "FILE.TYPE.XML" and
            // "file.type.xml.bak" are both redirected to FileTypeName.
            if(FileName.ToLower().IndexOf("file.type.xml") >= 0)
            {
                FileName = FileTypeName;
            }

            return FileName;
        }

        /// <summary>
        /// Does nothing when the XML is missing or unreadable, because GetFileTypes then returns
        /// null.
        /// </summary>
        static public void CreateDirectories()
        {
            System.Collections.IEnumerable XmlNodes = GetFileTypes();
            if(XmlNodes != null)
            {
                foreach(XmlNode Node in XmlNodes)
                {
                    // A descriptor without a Path property gets the empty default.
                    string Path     = DalraNixUtil.GetNodePropertyString(Node,
                                                                      "Path",
                                                                      "");
                    string Directory = System.IO.Path.GetDirectoryName(Path);
                    // A bare file name has an empty directory part and is skipped.
                    // Directory.CreateDirectory also creates missing parents and does nothing for
                    // folders that already exist.
                    if(Directory != null && Directory != "")
                    {
                        System.IO.Directory.CreateDirectory(Directory);
                    }
                }
            }
        }

        /// <summary>
        /// Returns the whole content as one array. It returns null when the file cannot be opened,
        /// the stream says it cannot read, or an exception occurs.
        /// </summary>
        static public byte[] GetFileContent(string FileName)
        {
            byte[]   bytes = null;
            
            if(IsDynamicFile(FileName))
            {
                bytes = GetDynamicFileContent(FileName);
            }
            else
            {
                try
                {
                    FileStream   sourceStrm = File.OpenRead(AT1800FileSystem.ConvertFileName(FileName));
                    if(sourceStrm.CanRead)
                    {
                        byte[]   tmp = new byte[sourceStrm.Length];
                        // Asks for the stream's reported length in a single Read call, into a
                        // buffer of exactly that size.
                        sourceStrm.Read(tmp, 0, (int)sourceStrm.Length);
                        bytes = tmp;
                    }
                    sourceStrm.Close();
                }
                catch(Exception e)
                {
                    // Only the message is logged; the caller sees just the null result.
                    LanneTro.WriteLine(e.Message);
                }
            }
            return bytes;
        }

        static public bool   FileExists(string FileName)
        {
            // Dynamic names count as existing without checking that their directory exists.
            return IsDynamicFile(FileName) || File.Exists(ConvertFileName(FileName));
        }
       
        static protected bool IsDirectoryListingFile(string FileName)
        {
            // E.g. "logs\$" is a listing request for the logs directory.
            if(FileName.EndsWith("$"))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Listing files are the only dynamic kind recognised here.
        /// </summary>
        static protected bool IsDynamicFile(string FileName)
        {
            return IsDirectoryListingFile(FileName);
        }

        /// <summary>
        /// Returns the PathDescriptor nodes under a FileTypes root. It returns null if the file is
        /// absent, its root has another name, or loading throws (the exception is logged).
        /// </summary>
        static private System.Collections.IEnumerable GetFileTypes()
        {
            string fileName   = FileTypeName;
            System.Collections.IEnumerable XmlNodes = null;


            if(File.Exists(fileName))
            {
                try
                {
                    XmlDocument xmlDoc = new XmlDocument();
                    xmlDoc.Load(fileName);
                    XmlNode  rootNode  = xmlDoc.DocumentElement;
                    if(rootNode.Name == "FileTypes")
                    {
                        XmlNodes = DalraNixUtil.SelectNodes(rootNode, "PathDescriptor");
                    }
                }
                catch(Exception e)
                {
                    LanneTro.WriteLine(e);
                }
            }
            return XmlNodes;
        }
        
        /// <summary>
        /// Returns null for a dynamic name that is not a listing; with IsDynamicFile as written,
        /// every dynamic name is a listing.
        /// </summary>
        static protected byte[] GetDynamicFileContent(string FileName)
        {
            byte[]   bytes = null;

            
            if(IsDirectoryListingFile(FileName))
            {
                bytes = GetDirectoryListingFile(FileName);
            }
            return bytes;
        }
        
        static protected byte[] GetDirectoryListingFile(string FileName)
        {
            // Lists the directory part of the requested name, so "logs\$" lists logs; the "$"
            // entry itself is never looked up.
            string Path    = System.IO.Path.GetDirectoryName(FileName);
            DirectoryInfo  DirInfo = new DirectoryInfo(Path);
            

            FileSystemInfo[]  fInfo = DirInfo.GetFileSystemInfos();

            // The initial capacity allows 100 bytes per entry; the stream grows if the XML is
            // larger.
            MemoryStream fs = new MemoryStream(fInfo.Length * 100);

            using(DalraNixWriter writer = new DalraNixWriter(fs))
            {
                // The root element carries the listed path followed by Path.PathSeparator (';' on
                // Windows).
                writer.OpenTag("PathEnumeration", true,
                               new DalraNixAttribute("path", Path + System.IO.Path.PathSeparator)); 

                foreach(FileSystemInfo fileSystemInfo in fInfo)
                {
                    if(fileSystemInfo is DirectoryInfo)
                    {
                        DirectoryInfo CurDirInfo = fileSystemInfo as DirectoryInfo;
                        
                        // <Entry type="folder">
                        //     <Size></Size>
                        //     <Name></Name>
                        //     <LastAccessTime></LastAccessTime>
                        //     <LastModificationTime></LastModificationTime>
                        //     <LastChangeTime></LastChangeTime>
                        //     <Hidden></Hidden>
                        // </Entry>

                        writer.OpenTag("Entry", true,
                                       new DalraNixAttribute("type", "folder"));
                        writer.WriteNode("Name", CurDirInfo.Name);
                        // Folders report a fixed size of 1024, not a measured value.
                        writer.WriteNode("Size", 1024);
                        writer.WriteNode("LastAccessTime", CurDirInfo.LastAccessTime.ToString("yyyy-MM-dd HH:mm:ss"));
                        writer.WriteNode("LastModificationTime", CurDirInfo.LastWriteTime.ToString("yyyy-MM-dd HH:mm:ss"));
                        // LastChangeTime repeats the last write time for folders and files alike,
                        // and Hidden is always written as false.
                        writer.WriteNode("LastChangeTime", CurDirInfo.LastWriteTime.ToString("yyyy-MM-dd HH:mm:ss"));
                        writer.WriteNode("Hidden", false);
                        writer.CloseTag();
                    }
                    else if(fileSystemInfo is FileInfo)
                    {
                        FileInfo  CurFileInfo = fileSystemInfo as FileInfo;
                        //<Entry type="file">
                        //    <Name></Name>
                        //    <Size></Size>
                        //    <LastAccessTime></LastAccessTime>
                        //    <LastModificationTime></LastModificationTime>
                        //    <LastChangeTime></LastChangeTime>
                        //    <Hidden></Hidden>
                        //</Entry>

                        writer.OpenTag("Entry", true,
                                       new DalraNixAttribute("type", "file"));

                        writer.WriteNode("Name", fileSystemInfo.Name);
                        // Files report their length in bytes.
                        writer.WriteNode("Size", CurFileInfo.Length);
                        writer.WriteNode("LastAccessTime", CurFileInfo.LastAccessTime.ToString("yyyy-MM-dd HH:mm:ss"));
                        writer.WriteNode("LastModificationTime", CurFileInfo.LastWriteTime.ToString("yyyy-MM-dd HH:mm:ss"));
                        writer.WriteNode("LastChangeTime", CurFileInfo.LastWriteTime.ToString("yyyy-MM-dd HH:mm:ss"));
                        writer.WriteNode("Hidden", false);                            
                                                                            
                        writer.CloseTag();
                    }
                }
                writer.CloseTag();
            }
            // Closing first is allowed, since a MemoryStream still returns its contents from
            // ToArray after Close; the using block has already disposed the writer.
            fs.Close();

            return fs.ToArray();
        }
    }
}
