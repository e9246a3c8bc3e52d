using System;
using System.IO;


namespace ObroTo.Storage
{
	/// <summary>
	/// Summary description for FileWriteHelper.
	/// </summary>
	public class FileWriteHelper
	{
		private Stream fs;
		public Stream File
		{
			set
			{
				fs = value;
			}
			get
			{
				return fs;
			}
		}
		//Used e.g. to write values to a stream, primarily when you
		// don't want to have to use a byte array.
		///<summary>This function writes an unsigned short value into a stream.</summary>
		///<param name="Value">The value, which is supposed to go into the Stream named fs.</param>
		public virtual void WriteUShort(ushort Value )
		{
			// BitConverter uses machine byte order, which matches the reader only on little-endian
			// hosts; every typed writer below relies on this.
			WriteBytes(BitConverter.GetBytes(Value));
		}
	
	
		///<summary>This function writes an unsigned integer value into a stream.</summary>
		///<param name="Value">The value, which is supposed to go into the Stream named fs.</param>
		public virtual void WriteUInt32(uint Value )
		{
			WriteBytes(BitConverter.GetBytes(Value));
		}
	
	
		///<summary>This function writes a Integer value into a stream.</summary>
		///<param name="Value">The value, which is supposed to go into the Stream named fs.</param>
		public virtual void WriteInt32(int Value)
		{
			WriteBytes(BitConverter.GetBytes(Value));
		}
	
		///<summary>This function writes a short value into a stream.</summary>
		///<param name="Value">The value, which is supposed to go into the Stream named fs.</param>
		public virtual void WriteShort(short Value)
		{
			WriteBytes(BitConverter.GetBytes(Value));
		}
	
		///<summary>This function writes a byte (8 bit unsigned) into a stream.</summary>
		///<param name="Value">The value, which is supposed to go into the Stream named fs.</param>
		public virtual void WriteByte(byte Value)
		{
			WriteBytes(new byte[]{Value});
		}
	
		///<summary>This function writes a boolean as a byte (8 bit unsigned) into a stream.</summary>
		///<param name="Value">The value, which is supposed to go into the Stream named fs.</param>
		public virtual void WriteBool(bool Value)
		{
			WriteByte(Value?(byte)0x01:(byte)0x00);
		}
	
		///<summary>This writes a given single float value to the stream.</summary>
		///<param name="Value">The float to write.</param>
		public virtual void WriteFloat(Single Value)
		{
			WriteBytes(BitConverter.GetBytes(Value));
		}
	
		///<summary>This writes a given double float value to the stream.</summary>
		///<param name="Value">The float to write.</param>
		public virtual void WriteDouble(double Value)
		{
			WriteBytes(BitConverter.GetBytes(Value));
		}
	
		///<summary>This skips trough the stream as far as the given byte number.</summary>
		///<param name="Length">How much to skip.</param>
		public virtual void SkipSpace( byte Length )
		{
			// Writes Length zero bytes rather than seeking, so it always extends the stream; at
			// most 255 bytes per call.
			byte[] space=new byte[Length];
			WriteBytes(space);
		}
	
		#region Bytes
		///<summary>Writes a chunk of bytes to the stream.</summary>
		///<param name="Array">The array to read from.</param>
		///<param name="count">How many bytes to write starting at the beginning. if bigger then array length. array lenght is taken as length</param>
		public virtual void WriteBytes( byte[] Array , int offset, int count)
		{
			// Shorter input is zero-padded up to count; longer input is cut to count.
			byte[] data = new byte[count];
	
			if(Array.GetLength(0) < count)
			{
				System.Buffer.BlockCopy(Array, 0 , data , 0 , Array.GetLength(0));
			}
			else
			{
				System.Buffer.BlockCopy(Array, 0 , data , 0 , count);
			}
			
			// Offset applies to the padded copy, so a nonzero offset with count bytes runs past
			// its end and Stream.Write throws; only offset 0 is usable.
			fs.Write(data,offset,count);
		}
		/// <summary>
		/// Writes a chunk of bytes to the stream.
		/// </summary>
		/// <param name="Array">The array to read from.</param>
		/// <param name="count">How many bytes to write starting at the beginning.</param>
		public virtual void WriteBytes( byte[] Array , int count)
		{
			WriteBytes(Array,0,count);
		}
		/// <summary>
		/// Writes a chunk of bytes to the stream.
		/// </summary>
		/// <param name="Array">The array to read from.</param>
		public virtual void WriteBytes( byte[] Array )
		{
			WriteBytes(Array,0, Array.GetLength(0));
		}
	
		#region strings
		///<summary>This function stores a string into a to the stream for writing.</summary>
		///<param name="Value">The string, which is supposed to go into the Stream named fs.</param>
		public virtual void WriteString(String Value, int count)
		{
			// Non-ASCII characters are written as '?' by the ASCII encoding.
			byte[] chunk = System.Text.Encoding.ASCII.GetBytes(Value);
			byte[] data = new byte[count];
			// The string is padded with NUL bytes or cut to exactly count bytes; the reader
			// removes NULs, so padding does not reappear when read.
			if(chunk.GetLength(0) < count)
			{
				System.Buffer.BlockCopy(chunk, 0 , data , 0 , chunk.GetLength(0));
			}
			else
			{
				System.Buffer.BlockCopy(chunk, 0 , data , 0 , count);
			}
			
			WriteBytes(data, 0 , count);
		}
	
		///<summary>This function stores a string into a to the stream for writing.</summary>
		///<param name="Value">The string, which is supposed to go into the Stream named fs.</param>
		public virtual void WriteString(String Value)
		{
			// No terminator or padding is added, so the reader must know the length from the block
			// format.
			WriteString(Value, Value.Length);
		}
	
		///<summary>This function stores a bool16 into a to the stream for writing.</summary>
		///<param name="Value">The boolean, which is supposed to go into the Stream named fs.</param>
		public virtual void WriteBool16(bool Value)
		{
			// Stored as a 2-byte value of 0 or 1, unlike WriteBool, which writes a single byte.
			WriteShort(Value?(short)1:(short)0);
		}
		#endregion
		#endregion
	}

	/// <summary>
	/// Summary description for DrarorenFileWriter.
	/// </summary>
	public class DrarorenFileWriter : FileWriteHelper
	{
		/// <summary>
		/// Default constructor
		/// </summary>
		public DrarorenFileWriter()
		{
		}

		/// <summary>
		/// Creates a wrte to a Stream
		/// </summary>
		/// <param name="fs">The stream to write to.</param>
		public DrarorenFileWriter(Stream fs)
		{
			File = fs;
		}
		/// <summary>
		/// Creates a writer to a file
		/// </summary>
		/// <param name="FileName">The path of the file to create.</param>
		public DrarorenFileWriter(string FileName)
		{
			FileStream fs = System.IO.File.Create(FileName);
			// If the stream cannot be written, File stays null and later writes throw a
			// NullReferenceException; the file remains created and open.
			if(fs.CanWrite)
			{
				File=fs;
			}
			
		}

		#region write tetra specific blocks

		public void WriteFileHeader(ushort FileMagicNumber, ushort FileVersion)
		{
			// Magic number first, then version, matching the reader's MagicNumber at offset 0 and
			// Version at offset 2.
			this.WriteUShort(FileMagicNumber);
			this.WriteUShort(FileVersion);
		}

		public void WriteBlockHeader(ushort BlockType, ushort BlockLength)
		{
			// BlockLength is the data length excluding this 4-byte header, matching the reader's
			// Length computation.
			this.WriteUShort(BlockType);
			this.WriteUShort(BlockLength);
		}

		/// <summary>
		/// This function stores the last block of the file, which is terminatory anyway.
		/// </summary>
		public void WriteEndOfFileBlock()
		{
			// Type 0xFFFF with zero data length, matching IsEndOfFileBlock on the reader side.
			this.WriteBlockHeader((ushort)0xFFFF,(ushort)0);
		}

		#endregion

	}
}
