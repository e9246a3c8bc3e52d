using System;
using System.IO;

namespace ObroTo.Storage
{
	/// <summary>
	/// This class wraps a System.IO.Stream and contains a container-file parser and 
	/// read/write functionality.
	/// </summary>
	public class BlockStream :  Stream, IDisposable
	{
		/// <summary>
		/// Access key that unlocks writing to the stream header and footer
		/// </summary>
		public class AccessKey : IDisposable
		{
			/// <summary>
			/// Stays false unless the constructor is told to activate; Dispose clears it, so a key
			/// only unlocks writes inside its using block.
			/// </summary>
			private bool mActivated = false;
			/// <summary>
			/// Stored but never read in the code shown.
			/// </summary>
			private object mProvider = null;
			
			public AccessKey(object provider, bool activate)
			{
				mProvider = provider;
				mActivated = activate;
			}
			
			public bool Activated
			{
				get
				{
					return mActivated;
				}
			}
			
			public void Dispose()
			{
				mActivated = false;
			}
		}
		
		#region Private fields
		
		private Stream mSource = null;
		/// <summary>
		/// Key checked by Write; header and footer bytes may only be written while this key is
		/// activated.
		/// </summary>
		private AccessKey mWriteKey = null;
		private StreamParser mParser = null;
		private BinaryFileFormatDefinition mDefinition = null;
		/// <summary>
		/// Empty means no file path is known, and Save then does nothing.
		/// </summary>
		private string mLoadedFilePath = string.Empty;
		
		#endregion
		
		#region Contructors
		
		/// <summary>
		/// Protected constructor called from public constructors
		/// </summary>
		protected BlockStream()
		{
			// Create empty memory stream
			mSource = new MemoryStream();
			
			// Create parser
			mParser = new StreamParser(this);
		}
		
		/// <summary>
		/// Constructor that opens an existing file or loads it in memory
		/// </summary>
		/// <param name="filePath">Path to file to load</param>
		/// <param name="asMemoryStream">Load file in memory</param>
		public BlockStream(string filePath, bool asMemoryStream) : this()
		{
			// Load file into memmory or activate as file stream
			if (asMemoryStream)
				LoadFromFile(filePath);
			else
				Open(filePath);
		}
		
		/// <summary>
		/// Constructor that creates a new in memory file with a defined file type
		/// </summary>
		public BlockStream(ushort magicNumber, ushort version, ushort revision) : this()
		{
			// Virtual call from a constructor: an override runs before any derived constructor
			// body has set its own fields.
			Initialize(magicNumber, version, revision);
		}
		
		/// <summary>
		/// Constructor that creates a new in memory file with a defined file type
		/// </summary>
		public BlockStream(ushort magicNumber, ushort version) : this(magicNumber, version, 0)
		{
		}

		#endregion		
		
		#region Initialize
		
		/// <summary>
		/// Initialize the stream
		/// </summary>
		protected virtual void Initialize(ushort magicNumber, ushort fileVersion, ushort fileRevision)
		{
			// Set length
			mSource.SetLength(BlockStream.GetHeaderLength(magicNumber) + BlockStream.FooterLength);
			
			// Write header
			using(AccessKey key = mWriteKey = new AccessKey(this, true))
			{
				// Header layout: magic number at byte 0, version at byte 2, revision at byte 4
				// only for magic 8553, all as little-endian ushorts from BitConverter on the usual
				// platforms.
				mParser.Write(BitConverter.GetBytes(magicNumber), 0, 2, StreamParser.WriteModes.Replace);
				mParser.Write(BitConverter.GetBytes(fileVersion), 2, 2, StreamParser.WriteModes.Replace);
				
				// If the file type has a revision, write it
				if (magicNumber == 8553)
					mParser.Write(BitConverter.GetBytes(fileRevision), 4, 2, StreamParser.WriteModes.Replace);
				
				// Write footer
				long position = this.Length - BlockStream.FooterLength;
				// Footer is 0xFFFF followed by 0. For magic 8553 the length is 6 + 4 = 10 and the
				// footer starts at byte 6.
				mParser.Write(BitConverter.GetBytes((ushort)0xffff), position, 2, StreamParser.WriteModes.Replace);
				mParser.Write(BitConverter.GetBytes((ushort)0), position+2, 2, StreamParser.WriteModes.Replace);
			}
		}

		#endregion
		
		#region Public methods
		
		/// <summary>
		/// Set by Open, LoadFromFile and SaveAs, and cleared by Dispose.
		/// </summary>
		public string LoadedFilePath
		{
			get
			{
				return mLoadedFilePath;
			}
		}
		
		public ushort MagicNumber
		{
			set
			{
				// Assigning mWriteKey before the write unlocks the header. Disposing the key at
				// the end of the using block locks it again.
				using(AccessKey key = mWriteKey = new AccessKey(this, true))
				{
					mParser.SetUInt16(0, value);
				}
			}
			get
			{
				return mParser.GetUInt16(0);
			}
		}
		
		public ushort Version
		{
			set
			{
				using(AccessKey key = mWriteKey = new AccessKey(this, true))
				{
					mParser.SetUInt16(2, value);
				}
			}
			get
			{
				return mParser.GetUInt16(2);
			}
		}
		
		/// <summary>
		/// New data is inserted here, just before the footer, so the footer always stays the last
		/// FooterLength bytes.
		/// </summary>
		public long AppendingPosition
		{
			get
			{
				return Length - BlockStream.FooterLength;
			}
		}

		public ushort Revision
		{
			set
			{
				using(AccessKey key = mWriteKey = new AccessKey(this, true))
				{
					// The revision exists only in ChannelPlanFile headers. For any other type the
					// key is opened but nothing is written.
					if (Type == FileTypes.ChannelPlanFile)
						mParser.SetUInt16(4, value);
				}
			}
			get
			{
				ushort val = 0;
				
				// Other file types have no revision field, so 0 is returned and no read is made.
				if (Type == FileTypes.ChannelPlanFile)
					val = mParser.GetUInt16(4);
				
				return val;
			}
		}
		
		public FileTypes Type
		{
			get
			{
				FileTypes type = FileTypes.Unknown;
				ushort magicNumber = MagicNumber;
				// Magic numbers with no matching FileTypes member come back as Unknown rather than
				// as an undefined enum value.
				if (Enum.IsDefined(typeof(FileTypes), magicNumber))
					type = (FileTypes)magicNumber;
				
				return type;
			}
		}
		
		/// <summary>
		/// Footer length in bytes
		/// </summary>
		public static int FooterLength
		{
			get
			{
				return 4;
			}
		}
		
		public int HeaderLength
		{
			get
			{
				// Depends on the magic number already in the stream, so it is only meaningful once
				// the header has been written or loaded.
				return GetHeaderLength(MagicNumber);
			}
		}
		
		public bool IsDefined
		{
			get
			{
				return Definition != null;
			}
		}
		
		public BinaryFileFormatDefinition Definition
		{
			set
			{
				mDefinition = value;
			}
			
			get
			{
				return mDefinition;
			}
		}

		/// <summary>
		/// Open file stream
		/// </summary>
		/// <param name="filePath">Path to file to open</param>
		public void Open(string filePath)
		{
			// Dispose old source
			if (mSource != null)
			{
				// The previous source is closed before the switch, so an open failure below leaves
				// mSource null.
				mSource.Close();
				mSource = null;
			}

			//file stream
			mSource = new FileStream(filePath, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.Read, 4096);
			// FileMode.OpenOrCreate creates an empty file if none exists. No header is written in
			// that case.
			mLoadedFilePath = filePath;
		}

		/// <summary>
		/// Loads the specified file into a memory stream for editing
		/// </summary>
		/// <param name="filePath">File to load</param>
		public void LoadFromFile(string filePath)
		{
			FileStream stream = null;

			try
			{
				if (mSource != null)
				{
					// The old source is dropped before the file is read, so a failing open leaves
					// this stream with no source.
					mSource.Close();
					mSource = null;
				}

				//Open the file, read it and close it
				stream = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.Read, 4096);
				
				// Create memory buffer
				mSource = new MemoryStream();
				
				// Move data to memory
				byte[] data = new Byte[stream.Length];
				// The whole file is read in one call, so files over int.MaxValue bytes cannot be
				// loaded this way.
				stream.Read(data, 0, (int)stream.Length);
				// A key is needed because the raw file bytes cover the locked header and footer.
				using(AccessKey key = mWriteKey = new AccessKey(this, true))
				{
					Write(data, 0, (int)stream.Length);
				}
				mLoadedFilePath = filePath;
			}
			finally
			{
				if (stream != null)
					stream.Close();
			}
		}

		/// <summary>
		/// Does nothing when no path is known, for example for a stream built from a magic number.
		/// </summary>
		public void Save()
		{
			if (mLoadedFilePath != string.Empty)
				SaveAs(mLoadedFilePath);
		}
		
		/// <summary>
		/// Save all changes
		/// </summary>
		public void SaveAs(string filePath)
		{
			FileStream stream = null;
			
			try
			{
				// A file-backed stream saved to its own file only needs flushing.
				FileStream current = mSource as FileStream;
				if (current != null && string.Equals(Path.GetFullPath(current.Name), Path.GetFullPath(filePath), StringComparison.Ordinal))
				{
					current.Flush();
					mLoadedFilePath = filePath;
					return;
				}
				
				// Create file stream.
				stream = new FileStream(filePath, FileMode.Create, FileAccess.ReadWrite, FileShare.Read, 4096);
				
				// Create buffer
				byte[] data = new Byte[this.Length];
				
				// Copy from source to file
				this.Position = 0;
				// The whole stream is copied through one byte array, so its length must fit in an
				// int.
				this.Read(data, 0, (int)this.Length);
				stream.Position = 0;
				stream.Write(data, 0, (int)this.Length);
				
				// Set as loaded file path
				mLoadedFilePath = filePath;
				
				// If old source was a file stream, dispose it
				if (mSource is FileStream)
				{
					// A file-backed stream switches over to the new file and keeps it open. A
					// memory-backed stream keeps its MemoryStream, and the new file is closed in
					// finally.
					mSource.Close();
					mSource = stream;
					stream = null;
				}
			}
			finally
			{
				// Clean up
				if (stream != null)
					stream.Close();
			}
		}
		
		#endregion
		
		#region Private methods

		/// <summary>
		/// Get length in bytes of header for a filetype
		/// </summary>
		private static int GetHeaderLength(ushort magicNumber)
		{
			// Default header: magic number and version, 2 bytes each.
			int length = 4;
			
			switch(magicNumber)
			{
				// Magic 8553 adds a 2-byte revision, giving 6 bytes.
				case 8553 :
					length = 6;
					break;
			}
			
			return length;
		}
		
		#endregion
		
		#region Stream Methods
		
		#region Block writing
		
		/// <summary>
		/// Appends a new block to the end of the stream
		/// </summary>
		/// <param name="blockDataSize">Size of the data section of a block in bytes</param>
		/// <returns>New block in stream</returns>
		public Block AppendNewBlock(ushort blockType, ushort blockDataSize)
		{
			Block block = null;
			
			lock(this)
			{
				// Get append position
				long firstFree = AppendingPosition;
				
				// The ushort cast wraps when blockDataSize plus Block.HeaderLength exceeds 65535,
				// making the block shorter than the size written into it.
				ushort blockLength = (ushort)(blockDataSize+Block.HeaderLength);
				
				// Move number of bytes for the new block
				byte[] zeroBytes = new Byte[blockLength];
				// Zero bytes are inserted first to make room ahead of the footer. The type and
				// size are then written over them.
				mParser.Write(zeroBytes, firstFree, blockLength, StreamParser.WriteModes.Insert);

				// Write block type and data size
				mParser.Write(BitConverter.GetBytes(blockType), firstFree, 2, StreamParser.WriteModes.Replace);
				// Block layout starts with the type at offset 0 and the data size at offset 2.
				mParser.Write(BitConverter.GetBytes(blockDataSize), firstFree + 2, 2, StreamParser.WriteModes.Replace);
				
				// Move position to new position
				Position = firstFree;
				
				// Create a new block wrapper at new position
				block = new Block(this, firstFree);
			}
			
			return block;
		}
		
		/// <summary>
		/// Appends a block to the end of the stream, followed by all its children
		/// </summary>
		/// <param name="block">Block to append</param>
		public void AppendBlock(Block block)
		{
			// Append the block content
			AppendData(block.GetContent());
				
			// Append all children
			int count = block.ChildCount;
			// Children are appended depth-first right after their parent, in the order of Childs.
			if (count > 0)
			{
				Block[] childs = block.Childs;
				foreach (Block child in childs)
					AppendBlock(child);
			}
		}
		
		#endregion
		
		#region Storage management methods
		
		/// <summary>
		/// Appends the data of a stream to the end of this stream
		/// </summary>
		/// <param name="stream">Stream to append</param>
		public long AppendData(System.IO.Stream stream)
		{
			// Copies from position 0 whatever the source's current position is. The length cast to
			// uint wraps above 4 GB.
			return AppendData(stream, 0, (uint)stream.Length);
		}
		
		/// <summary>
		/// Appends the data of a stream to the end of this stream
		/// </summary>
		/// <param name="stream">Stream to append</param>
		/// <param name="sourcePosition">Position to start reading from source</param>
		/// <param name="dataLength">Data size in bytes</param>
		public long AppendData(System.IO.Stream stream, uint sourcePosition, uint dataLength)
		{
			byte[] data = new Byte[dataLength];
			stream.Position = sourcePosition;
			// The return value of Read is ignored, so a short read appends trailing zeros.
			stream.Read(data, 0, (int)dataLength);
			return AppendData(data);
		}
		
		/// <summary>
		/// Appends an array of bytes to the end of the stream
		/// </summary>
		/// <param name="data">Array of bytes to append</param>
		public long AppendData(byte[] data)
		{
			// Taken outside the lock, so concurrent appends may compute the same position.
			long position = Length - BlockStream.FooterLength;
			
			lock(this)
			{
				// Insert mode shifts the footer back by data.Length bytes.
				mParser.Write(data, position, data.Length, StreamParser.WriteModes.Insert);	
			}
			
			return position;
		}
		
		#endregion

		#region Stream Access Methods

		/// <summary>
		/// This special function is meant to be called from the stream parser. It adds bytes at a stream position.
		/// </summary>
		public void EnlargeStream(long enlargePosition, long enlargeCount)
		{
			// The key is needed because the shifted tail includes the footer, which Write would
			// otherwise reject.
			using(AccessKey key = mWriteKey = new AccessKey(this, true))
			{
				// Move the block data behind the inserted block
				Position = enlargePosition;
				// Everything from enlargePosition to the end is buffered, shifted by enlargeCount,
				// and rewritten. This costs time and memory in proportion to the tail size. The
				// gap keeps its previous bytes.
				int countRest = (int)(this.Length - enlargePosition);
				byte[] buffer1 = new byte[countRest];
				this.Read(buffer1, 0, countRest);
				// mSource is used directly because this.SetLength would call back into
				// EnlargeStream.
				mSource.SetLength(this.Length + enlargeCount);
				Position = enlargePosition + enlargeCount;
				this.Write(buffer1, 0, countRest);		
			}
		}
		
		/// <summary>
		/// Write data in stream
		/// </summary>
		/// <exception cref="StorageException"></exception>
		public override void Write(byte[] buffer, int offset, int count)
		{
			// Check lock state
			if (mWriteKey == null || !mWriteKey.Activated)
			{
				// Avoid write over header
				if (Position < HeaderLength)
					throw new StorageException("BlockStream.Write: Cannot write over the stream header, section is locked.");
				
				// Avoid write over footer
				if (Position + count > Length - FooterLength)
					throw new StorageException("BlockStream.Write: Cannot write over the stream footer, section is locked");
			}
			
			// WriteByte and BeginWrite go straight to mSource and skip this check.
			mSource.Write(buffer, offset, count);
		}
		
		#endregion

		#region Stream

		public override IAsyncResult BeginRead(byte[] buffer, int offset, int count, AsyncCallback callback, object state)
		{
			return mSource.BeginRead(buffer, offset, count, callback, state);
		}

		public override IAsyncResult BeginWrite(byte[] buffer, int offset, int count, AsyncCallback callback, object state)
		{
			return mSource.BeginWrite(buffer, offset, count, callback, state);
		}

		public override bool CanRead
		{
			get
			{
				return mSource.CanRead;
			}
		}

		public override bool CanSeek
		{
			get
			{
				return mSource.CanSeek;
			}
		}

		public override bool CanWrite
		{
			get
			{
				return mSource.CanWrite;
			}
		}

		public override void Close()
		{
			mSource.Close();
		}

		public override int EndRead(IAsyncResult asyncResult)
		{
			return mSource.EndRead(asyncResult);
		}

		public override void EndWrite(IAsyncResult asyncResult)
		{
			mSource.EndWrite(asyncResult);
		}

		public override void Flush()
		{
			mSource.Flush();
		}

		public override long Length
		{
			get
			{
				return mSource.Length;
			}
		}

		public override long Position
		{
			get
			{
				return mSource.Position;
			}
			set
			{
				mSource.Position = value;
			}
		}

		public override int Read(byte[] buffer, int offset, int count)
		{
			return mSource.Read(buffer, offset, count);
		}

		public override int ReadByte()
		{
			return mSource.ReadByte();
		}

		public override long Seek(long offset, System.IO.SeekOrigin origin)
		{
			return mSource.Seek(offset, origin);
		}

		/// <summary>
		/// Growing inserts bytes at the current Position rather than at the end. Shrinking
		/// truncates directly and can cut into the footer.
		/// </summary>
		public override void SetLength(long value)
		{
			if (value > this.Length)
				EnlargeStream(Position, value - Length);
			else
				mSource.SetLength(value);
		}

		public override void WriteByte(byte value)
		{
			mSource.WriteByte(value);
		}

		#endregion

		#endregion
		
		#region Implement Dispose

		/// <summary>
		/// Implement the dispose method of the IDisposable interface.
		/// </summary>
		public virtual void Dispose()
		{
			// Cleared first so that Save after Dispose does nothing.
			mLoadedFilePath = string.Empty;
			this.Close();
		}
		
		#endregion
	}
}
