/*
 * Supplies a file to transfer as a name, a directory and its whole content held in memory. The
 * content is either read from a path when the object is built or taken as given bytes.
 * ContentAccessor hands out a DirectContentAccessor, which returns that byte array.
 */
namespace ObroTo.FileTransfer
{
    public class DirectFileTransferInformation : IFileTransferInformation
    {
        #region IDirectContentAccessor

        public class DirectContentAccessor : IDirectContentAccessor
        {
            private byte[] mContent = null;
            public DirectContentAccessor(byte[] Content)
            {
                // The array is kept as given, and FileContent returns this same array.
                mContent = Content;
            }

            #region IFileContentAccessor Membres

            public byte[] FileContent
            {
                get { return mContent; }
            }

            #endregion
        }

        #endregion
  
        /// <summary>
        /// Name and directory stay empty strings unless a constructor with those arguments is used.
        /// </summary>
        string mFilename = "";
        string mDirectory = "";
        string mPath = "";

        DirectContentAccessor mAccessor = null;
    
        public DirectFileTransferInformation(string Path)
        {
            mPath = Path;
            System.IO.FileStream fs = new System.IO.FileStream(Path, System.IO.FileMode.Open, System.IO.FileAccess.Read);
            System.IO.BinaryReader brdr = new System.IO.BinaryReader(fs);
            // Files over 2 GB overflow the int cast; the whole file is read into memory at
            // construction.
            mAccessor = new DirectContentAccessor( brdr.ReadBytes( (int)fs.Length ) );
            // Closing the reader also closes the underlying FileStream. An exception before this
            // line leaves the file open.
            brdr.Close();
        }

        /// <summary>
        /// The name is set only after the chained constructor has read the file, so a failed read
        /// throws before it.
        /// </summary>
        public DirectFileTransferInformation(string Path, string FileName)
            :this(Path)
        {
            mFilename = FileName;
        }

        public DirectFileTransferInformation(string Path, string FileName, string Directory)
            : this(Path, FileName)
        {
            mDirectory = Directory;
        }

        /// <summary>
        /// No file is touched here; the given bytes become the content.
        /// </summary>
        public DirectFileTransferInformation(byte[] Content)
        {
            mAccessor = new DirectContentAccessor( Content );
        }

        public DirectFileTransferInformation(byte[] Content, string FileName)
            : this(Content)
        {
            mFilename = FileName;
        }

        public DirectFileTransferInformation(byte[] Content, string FileName, string Directory)
            : this(Content, FileName)
        {
            mDirectory = Directory;
        }

        #region IFileTransferInformation Members

        public string FileName
        {
            get { return mFilename; }
        }

        public object ContentAccessor
        {
            get { return mAccessor; }
        }

        public string Directory
        {
            get { return mDirectory; }
        }
        #endregion
    }
}
