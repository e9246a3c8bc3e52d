using System;
using System.IO;
using System.Collections;
using System.Text;
using System.Xml;
using System.ComponentModel;

namespace ObroTo.Storage
{
 

	/// <summary>
	/// Summary description for DrarorenFileReader.
	/// </summary>
	/// It derives from MemoryStream so all method of a stream are ready to be used by the instance of this class.
	/// Most of MemoryStream members are useless but need for using this DrarorenFileReader as a stream.
	public class DrarorenFileReader : MemoryStream, IDisposable
	{
		#region nested declarations
		/// <summary>
		/// block interface defines members that can be called on one block.
		/// This interface is used to avoid a parsing of a file just to find the next block and allow 
		/// the users to control precisely what happends when a specific block (as a tetra gtest) is found.
		/// </summary>
		protected interface IFileBlockControl
		{
			bool SetPosition(long lPosition);
		}


		/// <summary>
		/// Structure that is directly linked to one block in the file. It can not be used independently, 
		/// it needs an DrarorenFileReader instance as a the file only have to be open one time.
		/// </summary>
		public class DrarorenFileReaderBlock : IFileBlockControl
		{
			private DrarorenFileReader	mFile		= null;
			/// <summary>
			/// Sentinel until Init runs; Init always overwrites it with the stream position, so a
			/// constructed block never keeps this value.
			/// </summary>
			private long				mPosition	= 0xffffffff;
			//allow external components create block directly, this is not a problem as it is a "read only" object.
			internal DrarorenFileReaderBlock(DrarorenFileReader file)
			{
				// Init reads header bytes from the file, so constructing a block past the end or
				// over a truncated header throws ApplicationException.
				Init(file);
			}

			internal void Init(DrarorenFileReader file)
			{
				mFile = file;
				// The block is anchored at the current stream cursor, so callers must position the
				// stream on a block header before creating or reinitialising a block.
				mPosition = file.Position;
				if(mFile == null)
				{
					throw new ApplicationException("A block must be assigned to a stream (param = null)");
				}

				//verifie que ce block ne se termine pas dehors le fichier
				if(this.mPosition + this.Length > mFile.Length)
				{
					throw new ApplicationException("A block cannot exists at this position (block size out of file bounds)");
				}
			}
			public long PositionInFile
			{
				get
				{
					return mPosition;
				}
			}
			/// <summary>
			/// returns the complete length of the block
			/// </summary>
			public int Length
			{
				get
				{
					// Header plus data part, for example a data length of 10 gives a block length
					// of 14.
					return (this.DataLength + HeaderLength);
				}
			}

			/// <summary>
			/// returns the size of the data part of this block
			/// </summary>
			public int DataLength
			{
				get
				{
					ushort dataLen = 0;
					int fieldSize = 2;
					//we must not enable failure on GetByteArray 
					long lOldPosition = mFile.Position;
					byte[] val = new byte[fieldSize];
						
					//the length field is always positionned just after the two bytes of the block type
					mFile.Position = this.mPosition + 2;
					// On a short read the data length stays 0, so a truncated header reports a
					// header-only block of 4 bytes.
					if(mFile.Read(val,0,fieldSize) == fieldSize)
					{
						// BitConverter follows the machine byte order, so this matches the file
						// only on little-endian hosts.
						dataLen = BitConverter.ToUInt16 (val,0);
					}
					mFile.Position = lOldPosition;

					return dataLen;
				}
			}

			/// <summary>
			/// returns the length of the header of the block
			/// </summary>
			public static int HeaderLength
			{
				get
				{
					return 4;
				}
			}

			/// <summary>
			/// returns true if this block can contains other blocks (such as Tetra)
			/// That means that this block has a childCount > 0 and that Type is a container type.
			/// </summary>
			/// <returns></returns>
			private bool IsContainer()
			{
				bool retVal = false;

				BinaryBlockFormat blkFormat = null;
				// A block format from the loaded definition takes precedence; the hardcoded
				// per-file-type tables below are used only for types with no definition.
				if(mFile.mFileDef != null && null != (blkFormat = mFile.mFileDef[this.Type]))
				{
					retVal = (blkFormat.Morphology == BlockMorphologies.Container || blkFormat.Morphology == BlockMorphologies.Composite ); 
				}
				else
				{
					//use standard format without a matching definition
					switch(mFile.FileType)
					{
						case FileTypes.HardwareConfigFile : 
							switch(this.Type)
							{
								case (ushort)HardwareConfigFileBlocks.OperatingBand : 
								case (ushort)HardwareConfigFileBlocks.Tetra : 
									retVal = true;
									break;
							}
							break;
						case FileTypes.PerformanceMonitoringFile : 
						case FileTypes.IngressMonitoringFile : 
							switch(this.Type)
							{
								case (ushort)MonitoringParametersBlocks.ChannelsPerformance : 
								case (ushort)MonitoringParametersBlocks.Sector : 
								case (ushort)MonitoringParametersBlocks.MonitoringCombination : 
								case (ushort)MonitoringParametersBlocks.MonitoringClassIngress : 
								case (ushort)MonitoringParametersBlocks.MonitoringClassPerformance : 
								case (ushort)MonitoringParametersBlocks.Class : 
									retVal = true;
									break;
								case (ushort)MonitoringParametersBlocks.ChannelsIngress : 
									// ChannelsIngress is a container in performance monitoring
									// files but not in ingress monitoring files.
									if( mFile.FileType != FileTypes.IngressMonitoringFile )
									{
										retVal = true;
									}
									break;
							}
							break;
						case FileTypes.DataLoggingFile : 
							switch(this.Type)
							{
								case (ushort)DataLoggingFileBlocks.General :
								case (ushort)DataLoggingFileBlocks.Channel :
									retVal = true;
									break;
							}
							break;
					}
				}

				return retVal;
			}

			/// <summary>
			/// returns the length of the field that contains the childCount 
			/// </summary>
			/// <returns>field size</returns>
			private int ChildCountFieldLength()
			{
				int retVal = 2;
				switch(mFile.FileType)
				{
					case FileTypes.DataLoggingFile:
						switch(Type)
						{
							case (ushort)DataLoggingFileBlocks.Channel :
								// DataLogging Channel blocks store their child count in 4 bytes;
								// every other block uses 2.
								retVal = 4;
								break;
						}
						break;
				}
				return retVal;
			}

			public bool IsDefined
			{
				get
				{
					bool retVal = false;
					if(mFile.mFileDef != null && mFile.mFileDef[this.Type] != null)
					{
						retVal = true;
					}
					return retVal;
				}
			}
			/// <summary>
			/// returns the number of child blocks it childCount is defined for a block
			/// </summary>
			public uint ChildCount
			{
				get
				{
					uint retVal = 0;
					if( this.IsContainer())
					{
						if( this.IsDefined )
						{
							BinaryBlockFormat blkFormat = mFile.Definition.GetBlockFormatFromType(this.Type);
							switch(blkFormat.Morphology)
							{
								case BlockMorphologies.Container :
									// A Container definition names the field that holds the child
									// count; that field must be declared as uint16 or uint32,
									// since any other boxed type fails the unbox below, and a
									// missing field gives a null reference.
									object o = this.GetPropertyValue(blkFormat.ReferenceFieldName);
									
									retVal = (o.GetType() == typeof(ushort))?(ushort)o:(uint)o;
									break;
								case BlockMorphologies.Composite :
									// A Composite block is always treated as owning exactly one
									// child.
									retVal = 0x01;
									break;
							}
						}
						else
						{
							int childCountFieldLen = this.ChildCountFieldLength();
							//childCount is at the end of the block
							int childCountFieldOffset = this.Length - childCountFieldLen;
							switch(childCountFieldLen)
							{
								case 2 : 
									retVal = (uint)this.GetUInt16(childCountFieldOffset);
									break;
								case 4 : 
									retVal = this.GetUInt32(childCountFieldOffset);
									break;
							}
						}
					}
					return retVal;
				}
			}
			[Browsable(false)]
			public DrarorenFileReaderBlock[] Childs
			{
				get
				{
					DrarorenFileReaderBlock[] retVal = null;

					uint childCount = this.ChildCount; 
					if(childCount>0)
					{
						//each child needs at least a block header in the bytes that follow this block
						long remainingBytes = mFile.Length - (PositionInFile + this.Length);
						// Each child needs at least a 4-byte header after this block, so with 40
						// bytes left a count above 10 is rejected before an array of that size is
						// allocated.
						if(remainingBytes < 0 || childCount > remainingBytes / HeaderLength)
						{
							throw new ApplicationException("Invalid file. (Child count exceeds file size)");
						}
						retVal = new DrarorenFileReaderBlock[childCount];
						//start reading at just after the block
						mFile.GetBlockAtPosition(PositionInFile, this.Type);
						for(uint i=0; i < childCount; i++)
						{
							DrarorenFileReaderBlock blk;
							if(i == 0)
							{
								//the first block is just after ours (this block)
								blk = mFile.GetNextBlock();
							}
							else
							{
								//this block is not the first one, the next block must therefore be found by parsing all blocks of the previous one
								blk = mFile.GetNextSiblingBlock();
							}
							if( blk == null)
							{
								throw new ApplicationException("Invalid file. (Next slibing block not found)");
							}

							retVal[i] = blk;
						}
					}
					return retVal;
				}
			}

			/// <summary>
			/// returns true if a given position in the block and length doesn't exceed the size of the data part
			/// </summary>
			/// <param name="iPosition">Position in Data part</param>
			/// <param name="iLen">number od byte to read</param>
			/// <param name="bThrowError">unused</param>
			/// <returns></returns>
			private bool ReadIsPossible(int iPosition, int iLen, bool bThrowError)
			{
				bool retVal = false;
				// Offsets are relative to the block start, header included, so offset 0 is the
				// type field and offset 4 the first data byte.
				if(mFile != null && iPosition + iLen <= this.DataLength + HeaderLength &&
					mFile.Length >= mPosition + iPosition + iLen)
				{
					retVal = true;
				}
				else
				{
					// Out-of-range reads always throw, so the Get helpers never return their
					// default of 0 for a bad offset; they return 0 only on a short read.
					throw new ApplicationException("Out of bound access is not permitted or no file is opened");
				}

				return retVal;
			}
			public byte GetByte(int iPosition)
			{
				byte retVal = 0;
				byte[] arr;
				//read len == 1
				if(null !=(arr = GetByteArray(iPosition,1)))
				{
					retVal = arr[0];
				}

				return retVal;
			}

			public bool GetBool(int iPosition)
			{
				return (GetByte(iPosition) != 0)?true:false;
			}



			public ushort GetUInt16(int iPosition)
			{
				ushort retVal = 0;
				byte[] arr;
				if(null !=(arr = GetByteArray(iPosition,2)))
				{
					retVal = BitConverter.ToUInt16 (arr,0);
				}

				return retVal;
			}
			public uint GetUInt32(int iPosition)
			{
				uint retVal = 0;
				byte[] arr;
				if(null !=(arr = GetByteArray(iPosition,4)))
				{
					retVal = BitConverter.ToUInt32 (arr,0);
				}

				return retVal;
			}
			public ulong GetUInt64(int iPosition)
			{
				ulong retVal = 0;
				byte[] arr;
				if(null !=(arr = GetByteArray(iPosition,8)))
				{
					retVal = BitConverter.ToUInt64 (arr,0);
				}

				return retVal;
			}
			public Int16 GetInt16(int iPosition)
			{
				Int16 retVal = 0;
				byte[] arr;
				if(null !=(arr = GetByteArray(iPosition,2)))
				{
					retVal = BitConverter.ToInt16 (arr,0);
				}

				return retVal;
			}
			public Int32 GetInt32(int iPosition)
			{
				Int32 retVal = 0;
				byte[] arr;
				if(null !=(arr = GetByteArray(iPosition,4)))
				{
					retVal = BitConverter.ToInt32 (arr,0);
				}

				return retVal;
			}
			public Int64 GetInt64(int iPosition)
			{
				Int64 retVal = 0;
				byte[] arr;
				if(null !=(arr = GetByteArray(iPosition,8)))
				{
					retVal = BitConverter.ToInt64 (arr,0);
				}

				return retVal;
			}
			public double GetDouble(int iPosition)
			{
				double retVal = 0;
				byte[] arr;
				if(null !=(arr = GetByteArray(iPosition,8)))
				{
					retVal = BitConverter.ToDouble (arr,0);
				}

				return retVal;
			}

			public string GetString(int iPosition, int iLen)
			{
				String strVal = "";
				byte[] arr;
				if(null !=(arr = GetByteArray(iPosition,iLen)))
				{
					ASCIIEncoding objASCII = new ASCIIEncoding();
					StringBuilder strBld = new StringBuilder();
					strBld.Append(objASCII.GetChars(arr,0,iLen));
					//remove null characters from the end of string
					strVal = strBld.ToString().Replace("\0","");
				}

				return strVal;
			}

			public byte[] GetByteArray(int iPosition, int iLen)
			{
				byte[] retVal = null;
				if(this.ReadIsPossible(iPosition, iLen,true))
				{
					long oldPosition = mFile.Position;

					byte[] dataBytes = new byte[iLen];
					// Reads at an absolute file offset and restores the shared cursor afterwards,
					// keeping block walking unaffected.
					mFile.Position = this.mPosition + iPosition;
					if(mFile.Read(dataBytes,0,iLen) == iLen)
					{
						retVal = dataBytes;
					}
					//restore file stream cursor
					mFile.Position = oldPosition;
				}
				return retVal;
			}
			/// <summary>
			/// returns the size of the type given as string
			/// </summary>
			/// <param name="strType">type</param>
			/// <returns>size in bytes</returns>
			private int GetTypeSize(string strType)
			{
				// Unknown type names give size 0, which makes GetValueArray return null instead of
				// dividing by zero.
				int retVal = 0;

				switch(strType.ToLower())
				{
					case "uint16":
						retVal = 2;
						break;
					case "uint32":
						retVal = 4;
						break;
					case "uint64":
						retVal = 8;
						break;
					case "int16":
						retVal = 2;
						break;
					case "int32":
						retVal = 4;
						break;
					case "int64":
						retVal = 8;
						break;
					//byte, char, boolean -> case 
					case "byte":
						retVal = 1;
						break;
					case "char":
						retVal = 1;
						break;
					case "boolean":
						retVal = 1;
						break;
					case "double":
						retVal = 8;
						break;
				}
				return retVal;
			}


			private object GetValueArray(int iPosition, int iTotalSize, string strType)
			{

				//iPosition points to the begining of an array ex : Tetra.Sample[]
				//for each member of array, we call the reader of its type with the size of one member of array
				object retVal = null;
				int elemCount = 0;
				int elemSize = this.GetTypeSize(strType);

				if(elemSize>0)
				{
					// A trailing remainder is dropped, for example 10 bytes of uint32 give 2
					// elements and 2 unused bytes.
					elemCount = iTotalSize/elemSize;
				}

				for(int i=0;i<elemCount; i++)
				{
					// The result array is allocated on the first element, so a zero element count
					// returns null rather than an empty array.
					switch(strType.ToLower())
					{
						case "uint16":
							if(i==0)
							{
								retVal = new UInt16[elemCount];
							}
							((ushort[])retVal)[i] = this.GetUInt16 (iPosition + i*elemSize);
							break;
						case "uint32":
							if(i==0)
							{
								retVal = new UInt32[elemCount];
							}
							((uint[])retVal)[i] = GetUInt32 (iPosition + i*elemSize);
							break;
						case "uint64":
							if(i==0)
							{
								retVal = new UInt64[elemCount];
							}
							((ulong[])retVal)[i] = this.GetUInt64 (iPosition + i*elemSize);
							break;
						case "int16":
							if(i==0)
							{
								retVal = new Int16[elemCount];
							}
							((short[])retVal)[i] = this.GetInt16 (iPosition + i*elemSize);
							break;
						case "int32":
							if(i==0)
							{
								retVal = new Int32[elemCount];
							}
							((int[])retVal)[i] = this.GetInt32 (iPosition + i*elemSize);
							break;
						case "int64":
							if(i==0)
							{
								retVal = new Int64[elemCount];
							}
							((long[])retVal)[i] = this.GetInt64 (iPosition + i*elemSize);
							break;
						case "byte":
							if(i==0)
							{
								retVal = new byte[elemCount];
							}
							((byte[])retVal)[i] = this.GetByte (iPosition + i*elemSize);
							break;
						case "boolean":
							if(i==0)
							{
								retVal = new Boolean[elemCount];
							}
							((bool[])retVal)[i] = this.GetBool (iPosition + i*elemSize);
							break;
						case "char":
							if(i==0)
							{
								retVal = new char[elemCount];
							}
							((char[])retVal)[i] =(char) this.GetByte (iPosition + i*elemSize);
							break;
						case "double":
							if(i==0)
							{
								retVal = new double[elemCount];
							}
							((double[])retVal)[i] = this.GetDouble (iPosition + i*elemSize);
							break;
					}
				}
				return retVal;
			}


			/// <summary>
			/// returns the value of a field, the field is converted as the type given as argument
			/// </summary>
			/// <param name="iPosition">position of the field int he data part</param>
			/// <param name="iSize">size of the field in byte</param>
			/// <param name="strType">type of the field value inside the file (integer will be taken even if byte is asked)</param>
			/// <returns>field value</returns>
			public object GetValue(int iPosition, int iSize, string strType)
			{
				object retVal = null;
				// Array type names end in "[]"; the suffix is stripped and the size is treated as
				// the total byte length of all elements.
				if(strType.EndsWith("[]"))
				{
					//it is an array
					strType = strType.Replace("[]","");
					retVal = GetValueArray(iPosition, iSize, strType);
				}
				else
				{
					// Type names are matched case-insensitively; an unknown name returns null.
					// Only strings and arrays use iSize; scalars read their natural width.
					switch(strType.ToLower())
					{
						case "string":
							retVal = GetString (iPosition,iSize);
							break;
						case "uint16":
							retVal = (object)GetUInt16 (iPosition);
							break;
						case "uint32":
							retVal = (object)GetUInt32 (iPosition);
							break;
						case "uint64":
							retVal = (object)GetUInt64 (iPosition);
							break;
						case "int16":
							retVal = (object)GetInt16 (iPosition);
							break;
						case "int32":
							retVal = (object)GetInt32 (iPosition);
							break;
						case "int64":
							retVal = (object)GetInt64 (iPosition);
							break;
						case "byte":
							retVal = (object)(GetByte (iPosition));
							break;
						case "boolean":
							retVal = (object)GetBool (iPosition);
							break;
						case "double":
							retVal = (object)GetDouble (iPosition);
							break;
					}
				}
				return retVal;
			}

			/// <summary>
			/// returns the block number assuming the block type is numerical (it is the case if the file is a real proprietary file)
			/// </summary>
			public ushort Type
			{
				get
				{
					return this.GetUInt16(0);
				}
			}

			public bool IsEndOfFileBlock()
			{
				// 0xFFFF is the end-of-file block type written by WriteEndOfFileBlock.
				return (this.Type == 0xFFFF)?true:false;
			}

			/// <summary>
			/// returns the cotent of the block (header + data part) as an hexadecimal string
			/// </summary>
			/// <returns></returns>
			public string GetHexaContent(int iLineWidth)
			{
				string strRetVal = "";

				int len = this.Length;
				int lastChunkSize = 0;
				for(int j=0;j<len;j+=lastChunkSize)
				{
					//read line by line
					int i = 0;
					// Emits at most iLineWidth bytes per line; lastChunkSize advances j by the
					// bytes actually written, so the last line may be shorter.
					for(;((i+j)<len) && (i<iLineWidth);i++)
					{
						strRetVal += string.Format("{0:X02} ",this.GetByte(j+i));
					}
					lastChunkSize = i;
					if((j+i)<len)
					{
						//it's not the last line
						strRetVal+="\r\n";
					}
				}

				return strRetVal;
			}

			public object GetPropertyValue(string strPropertyName)
			{
				object retVal = null;

				BinaryBlockFormat blkFormat = null;
				if(mFile.mFileDef != null)
				{
					if(null != (blkFormat = mFile.mFileDef[this.Type]))
					{
						foreach(BinaryBlockProperty prop in blkFormat.Properties)
						{
							if(prop.Name == strPropertyName)
							{
								retVal = this.GetValue(prop.Offset, prop.Size, prop.Type);
								break;
							}
						}
					}
				}

				return retVal;
			}

			public DrarorenFileReaderBlock ComplementaryBlock
			{
				get
				{
					return null;
				}
			}

			/// <summary>
			/// returns the block definition associated to this block if exists
			/// </summary>
			public BinaryBlockFormat Definition
			{
				get
				{
					BinaryBlockFormat retVal = null;
					if(mFile.Definition != null)
					{
						retVal = mFile.Definition.GetBlockFormatFromType(this.Type);
					}
					return retVal;
				}
			}
			/// <summary>
			/// returns all pairs (pair<string,object> elemen#1 -> field name, #2 field value) of a block
			/// the block have to be defined in a existing format file
			/// </summary>
			[Browsable(false)]
			public Hashtable Properties
			{
				get
				{
					Hashtable retVal = null;
					BinaryBlockFormat blkFormat = null;
					if(mFile.mFileDef != null)
					{
						if(null != (blkFormat = mFile.mFileDef[this.Type]))
						{
							retVal = new Hashtable();
							foreach(BinaryBlockProperty prop in blkFormat.Properties)
							{
								try
								{
									// A field lying outside the block throws from the bounds check
									// and is skipped, so the table may hold only some of the
									// defined fields.
									retVal.Add(prop.Name, this.GetValue(prop.Offset, prop.Size, prop.Type));
								}
								catch(ApplicationException)
								{
									//file has been corupted, ignore this part of the block
								}
							}
						}
					}
					return retVal;
				}
			}
			/// <summary>
			/// appends the block as an xml node to the node given as argument and returns the subnode created
			/// </summary>
			/// <param name="parentNode">parent node that will record this block</param>
			/// <returns>created node</returns>
			public System.Xml.XmlNode AppendToXml(System.Xml.XmlNode parentNode)
			{
				System.Xml.XmlNode retVal = null;
				if(this.Definition != null && this.Definition.XmlInfo != null && parentNode != null)
				{
					if( null != (retVal = this.Definition.XmlInfo.AppendToNode(parentNode)) )
					{
						//child block must be added recursively
						switch(this.Definition.Morphology)
						{
							case BlockMorphologies.Container :
								// Childs is null when the count is 0, so a Container with no
								// children adds no child nodes.
								DrarorenFileReaderBlock[] childs = this.Childs;
								if(childs != null)
								{
									foreach(DrarorenFileReaderBlock blk in childs)
									{
										blk.AppendToXml(retVal);
									}
								}
								break;
							case BlockMorphologies.Composite :
								//we do not find the child block now as it may not have been allocated on the heap
								//the user will check if it exists and create it if necessary
								//retreived by calling Childs property
								break;
						}
					}
				}

				return retVal;
			}

			bool IFileBlockControl.SetPosition(long lPosition)
			{
				return false;
			}
		}
		#endregion
		//see comment of DrarorenFileReaderBlock constructor
		//allow external components create block directly, this is not a problem as it is a "read only" object.
		public DrarorenFileReader() : base() 
		{
		}
		public DrarorenFileReader(string strFilePath) : this()
		{
			this.LoadFile(strFilePath);
		}
		public DrarorenFileReader(string strFilePath, string strFormatFilePath) : this(strFilePath)
		{
			this.LoadFormatFile(strFormatFilePath);
		}


		#region loading methods
		public bool LoadFile(string strPath)
		{
			bool retVal = true;
			FileStream fs = null;
			try
			{
				// The whole file is copied into this memory stream, so files larger than an int
				// length cannot be loaded.
				fs = new FileStream(strPath, FileMode.Open, FileAccess.Read, FileShare.Read, 4096);
				byte[] arr = new byte[fs.Length];
				fs.Read(arr,0,(int)fs.Length);
				// Write leaves Position at the end of the data; the block walk methods reset it
				// before reading.
				this.Write(arr,0,(int)fs.Length);
				fs.Close();
			}
			catch(Exception)
			{
				retVal = false;
			}
			finally
			{
				if(fs != null)
				{
					fs.Close();
				}
			}

			return retVal;
		}

		public bool LoadFormatFile(string strPath)
		{
			bool retVal = false;

			// A failed load sets the definition to null, so a previous definition is dropped, not
			// kept.
			mFileDef = new BinaryFileFormatDefinition();

			if(retVal = mFileDef.Load(strPath))
			{
				//success
			}
			else
			{
				//discard the DrarorenBinaryFormatDefinition because a parsing error occured
				mFileDef = null;
			}
			
			
			return retVal;
		}
		#endregion

		#region properties
		public FileTypes FileType
		{
			get
			{
				FileTypes type = FileTypes.Unknown;

				// The magic number in the first two bytes selects the file type; values not in
				// FileTypes give Unknown.
				int magic = (int)this.MagicNumber;

				if(Enum.IsDefined(typeof(FileTypes), (ushort)magic))
				{
					type = (FileTypes)(ushort)magic;
				}

				return type;
			}
		}
		public BinaryFileFormatDefinition Definition
		{
			get { return this.mFileDef; }
		}
		public ushort MagicNumber
		{
			get { return this.GetUInt16(0);}
		}
		public ushort Version
		{
			get { return this.GetUInt16(2);}
		}

		private ushort GetUInt16(long lPosition)
		{
			ushort retVal = 0;
			long lOldPosition = this.Position;
			byte[] val = new byte[2];
			this.Position = lPosition;
			if(this.Read(val,0,2) == 2)
			{
				retVal = BitConverter.ToUInt16 (val,0);
			}
			this.Position = lOldPosition;

			return retVal;
		}

		private int HeaderLen
		{
			get
			{
				int retVal = 4;
				switch(MagicNumber)
				{
					// Files with this magic number have a 6-byte file header, so their first block
					// starts at offset 6 instead of 4.
					case 8553:
						retVal = 6;
						break;
					default :
						retVal = 4;
						break;
				}
				return retVal;
			}
		}
		/// <summary>
		/// returns true if the type if a monitoring test plan
		/// </summary>
		public static bool IsMonitoringTestPlanFile(FileTypes type)
		{
			bool retVal = false;
			switch(type)
			{
				case FileTypes.PerformanceMonitoringFile :
				case FileTypes.IngressMonitoringFile :
					retVal = true;
					break;
			}
			return retVal;
		}
		#endregion
		
		#region block methods

		/// <summary>
		/// Uses this method to browse the file and get all blocks (useful to convert the file into text format if defined)
		/// </summary>
		/// <returns>if returns null, try to call GetNextBlock again or you have reached the end of file/corrupted file</returns>
		public DrarorenFileReaderBlock GetFirstBlock()
		{
			// Rewinds past the file header and resets the bookkeeping so that GetNextBlock accepts
			// the new position.
			mLastValidPosition = this.Position = this.HeaderLen;
			return this.GetNextBlock();
		}

		public DrarorenFileReaderBlock GetFirstMatchingBlock(ushort blockType)
		{
			mLastValidPosition = this.Position = this.HeaderLen;
			return this.GetNextMatchingBlock(blockType);
		}
		public DrarorenFileReaderBlock GetFirstMatchingBlock(ushort[] blockTypes)
		{
			mLastValidPosition = this.Position = this.HeaderLen;
			return this.GetNextMatchingBlock(blockTypes);
		}
		public DrarorenFileReaderBlock GetNextBlock()
		{
			return GetNextBlock(null);
		}

		public DrarorenFileReaderBlock GetNextBlock(DrarorenFileReaderBlock block)
		{
			DrarorenFileReaderBlock retVal = null;
			//this function cannot be used with another call outside while loop or recursive function 
			if(this.mLastValidPosition == this.Position)
			{
				if(this.Length >= (this.Position + DrarorenFileReaderBlock.HeaderLength))
				{
					try
					{
						if(block == null)
						{
							block = new DrarorenFileReaderBlock(this);
						}
						else
						{
							// A passed-in block is reused to avoid an allocation per step, so a
							// block returned earlier changes when the same instance is passed
							// back.
							block.Init(this);
						}
						retVal = block;
						// Advances over the whole block, header and data only; children are stored
						// after their parent and are returned by the next calls.
						this.Position += retVal.Length;
						this.mLastValidPosition = this.Position;
					}
					catch(ApplicationException x)
					{
						// A block running past the end ends the walk with null rather than an
						// exception, which is how trailing terminator bytes are tolerated.
						LanneTro.WriteLine(x.Message);
						//ignore, remaining bytes are probably EOF terminators FF FF 00 00
					}
				}
			}
			else
			{
				throw new ApplicationException("Position has been changed by another party");
			}

			// Remembered as the current block so that GetNextSiblingBlock and SeekOverDescendance
			// know whose subtree to skip; a null result clears it.
			return this.mCurrentValidBlock = retVal;
		}

		public DrarorenFileReaderBlock GetNextMatchingBlock(ushort blockType)
		{
			ushort[] types = {blockType};
			return GetNextMatchingBlock(types);
		}
		public DrarorenFileReaderBlock GetNextMatchingBlock(ushort[] blockTypes)
		{
			DrarorenFileReaderBlock retVal = null;
			if(blockTypes != null && blockTypes.Length>0)
			{
				DrarorenFileReaderBlock blk = null;
				while (null !=  (blk =GetNextBlock(blk)))
				{
					// Non-matching blocks are consumed, so the search leaves the cursor just after
					// the matched block or at the end of the file.
					if(Array.IndexOf(blockTypes, blk.Type,0,blockTypes.Length)>=0)
					{
						retVal = blk;
						break;;
					}
				}
			}

			return retVal;
		}
		public DrarorenFileReaderBlock GetBlockAtPosition(long pos, ushort BlockType)
		{
			DrarorenFileReaderBlock retVal = null;
			// Positions inside the file header are refused, and a type mismatch restores the old
			// cursor and returns null.
			if(pos < this.Length && pos >= this.HeaderLen)
			{
				//set the new position
				long InitialPos = this.Position;
				this.Position = pos;
				try
				{
					//create the block 
					DrarorenFileReaderBlock blk = new DrarorenFileReaderBlock(this);

					//check if it is the right block (we expected the right block type at the given location)
					if(blk != null && blk.Type == BlockType)
					{
						retVal = blk;
						this.Position += retVal.Length;
						this.mLastValidPosition = this.Position;
					}
				}
				catch(ApplicationException x)
				{
					LanneTro.WriteLine(x.Message);
					//ignore, remaining bytes are probably EOF terminators FF FF 00 00
				}

				//the function failed, restore old position
				if(retVal == null)
				{
					this.Position = InitialPos;
				}
			}

			return mCurrentValidBlock = retVal;
		}

		/// <summary>
		/// Uses this method to browse the file and get blocks that are situated at the same "level" as the block that 
		/// was previously requested. (useful to convert the file into text format if defined)
		///EXAMPLE :
		///	block 1
		///		block 2
		///			block 3
		///	block 4
		///		block 5
		///			block 6
		///		block 7
		///			block 8
		///			block 9
		/// Assume blocks 1 to 9 are retreived by GetFirstBlock -> GetNextBlock -> ...
		/// -> when block 1 is the current one, block 4 is the next sibling one
		/// -> when block 2 is the current one, block 5 is the next sibling one
		/// -> when block 6 is the current one, block 7 is the next sibling one
		/// -> when block 9 is the current one, next sibling one does not exist, GetNextBlock has to be called again to skip to the next level of depth
		/// </summary>
		/// <returns>null if returns null, try to call GetNextBlock again or you have reached the end of file/corrupted file</returns>
		public DrarorenFileReaderBlock GetNextSiblingBlock()
		{
			DrarorenFileReaderBlock retVal = null;
			// The second condition is never reached on its own, so any non-null current block
			// passes, including an end-of-file block.
			if(	this.mCurrentValidBlock != null  ||
				(this.mCurrentValidBlock != null && this.mCurrentValidBlock.Type != 0xFFFF))
			{
				//seek over the descendance of the block
				this.SeekOverDescendance();
				//get the next block as the next next block : brother
				retVal = this.GetNextBlock();
			}

			return retVal;
		}

		private void SeekOverDescendance()
		{
			//seek over the descendance of the block
			if(	this.mCurrentValidBlock != null  ||
				(this.mCurrentValidBlock != null && this.mCurrentValidBlock.Type != 0xFFFF))
			{
				DrarorenFileReaderBlock blk = null;
				// Reading ChildCount does not move the cursor; each child is read and then its own
				// subtree is skipped recursively, leaving the cursor at the next sibling.
				uint childCount = this.mCurrentValidBlock.ChildCount;
				for(uint i=0;i<childCount;i++)
				{
					//get each child
					blk = this.GetNextBlock(blk);
					// A truncated file ends the skip early without an error.
					if(blk == null)
					{
						//no more blocks in the file
						break;
					}
					//seek over this child descendance
					this.SeekOverDescendance();
				}
			}

		}
		#endregion



		#region Private and protected members
		private DrarorenFileReaderBlock mCurrentValidBlock = null;
		private long mLastValidPosition = 0;
		private BinaryFileFormatDefinition mFileDef = null;
		#endregion

		#region IDisposable Members
		public void Dispose()
		{
			// Close releases the in-memory buffer; blocks created from this reader cannot read
			// after that.
			Close();
		}
		#endregion
	}

}
