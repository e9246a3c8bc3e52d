/*
 * Reads and writes typed values at positions measured from Offset within a shared source stream.
 * Each getter or setter converts between bytes and values with BitConverter and goes through Read
 * or Write. Those two lock the stream, seek to position + Offset, and restore the stream's
 * previous Position afterwards, so other users of the same stream keep their place. When fewer
 * bytes than requested can be read, the getters return 0, false or an empty string, while write
 * failures propagate to the caller.
 */
using System;
using System.IO;
using System.Text;

namespace ObroTo.Storage
{	
	/// <summary>
	/// Able to perform Read/Write operation on the source stream.
	/// Offset property define the begining of the ReaderWriter within the source file
	/// </summary>
	public class StreamParser
	{
		protected Stream mSource = null;
		//Position du flux dans le fichier
		private long mOffset = 0L;


		public StreamParser(Stream source)
		{
			mSource = source;
		}

		public StreamParser(Stream source, long offset)
			//constructeur sur fichier avec offset
			:this(source)
		{
			mOffset = offset;
		}


        public Stream Source 
		{
			get {return mSource;}			
		}


        public long Offset 
        {
            get { return mOffset; }
        }

		/// <summary>
		/// Bytes from Offset to the end of the source, e.g. a 1000-byte stream with offset 100
		/// gives 900; virtual so subclasses can narrow it.
		/// </summary>
		public virtual long Length
		{
			get {return Source.Length-Offset;}
		}


		// Read/Write methods 
		//--------------------
		public byte GetByte(long position)
		{
			byte result = 0;

			// Read returns null when the byte cannot be read, so a missing byte and a stored zero
			// both give 0.
			byte[] btVal = Read(position, 1);
			if(btVal != null)
				result = btVal[0];
			return result;
		}

		public void SetByte(long position, byte value)
		{
			byte[] btValue = new Byte[1];
			btValue[0] = value; 
			Write(btValue, position, 1);
		}

        public bool GetBool(long position)
        {
            if (GetByte(position)!=0)
                return true;
            else
                return false;
        }

        public void SetBool(long position, bool value)
        {
            SetByte(position, (byte)(value == true ? 1 : 0));
        }

		public UInt16 GetUInt16(long position)
		{
			UInt16 result = 0;

			// BitConverter uses the machine's byte order, so on a little-endian machine the bytes
			// 0x34 0x12 give 0x1234; the other numeric getters and setters follow the same rule.
			byte[] btVal = Read(position, 2);
			if(btVal != null)
                result = BitConverter.ToUInt16(btVal, 0);
			return result;
		}

		public void SetUInt16(long position, UInt16 value)
		{
			byte[] data = BitConverter.GetBytes(value);
			Write(data, position, 2);
		}

		public UInt32 GetUInt32(long position)
		{
			UInt32 result = 0;

			byte[] btVal = Read(position, 4);
			if(btVal != null)
                result = BitConverter.ToUInt32(btVal, 0);
			return result;
		}

		public void SetUInt32(long position, UInt32 value)
		{
			byte[] data = BitConverter.GetBytes(value);
			Write(data, position, 4);
		}

		public UInt64 GetUInt64(long position)
		{
			UInt64 result = 0;

			byte[] btVal = Read(position, 8);
			if(btVal != null)
                result = BitConverter.ToUInt64(btVal, 0);
			return result;
		}

		public void SetUInt64(long position, UInt64 value)
		{
			byte[] data = BitConverter.GetBytes(value);
			Write(data, position, 8);
		}

		public Int16 GetInt16(long position)
		{
			Int16 result = 0;

			byte[] btVal = Read(position, 2);
			if(btVal != null)
                result = BitConverter.ToInt16(btVal, 0);
			return result;
		}

		public void SetInt16(UInt16 position, Int16 value)
		{
			byte[] data = BitConverter.GetBytes(value);
			Write(data, position, 2);
		}

		public Int32 GetInt32(long position)
		{
			Int32 result = 0;

			byte[] btVal = Read(position, 4);
			if(btVal != null)
                result = BitConverter.ToInt32(btVal, 0);
			return result;
		}

		public void SetInt32(long position, Int32 value)
		{
			byte[] data = BitConverter.GetBytes(value);
			Write(data, position, 4);
		}

		public Int64 GetInt64(long position)
		{
			Int64 result = 0;

			byte[] btVal = Read(position, 8);
			if(btVal != null)
                result = BitConverter.ToInt64(btVal, 0);
			return result;
		}
		public void SetInt64(long position, Int64 value)
		{
			byte[] data = BitConverter.GetBytes(value);
			Write(data, position, 8);
		}

		public double GetDouble(long position)
		{
			double result = 0.0;

			byte[] btVal = Read(position, 8);
			if(btVal != null)
                result = BitConverter.ToDouble(btVal, 0);
			return result;
		}

		public void SetDouble(long position, double value)
		{
			byte[] data = BitConverter.GetBytes(value);
			Write(data, position, 8);
		}

		public float GetFloat(long position)
		{
			float result = 0;

			byte[] btVal = Read(position, 4);
			if(btVal != null)
				result = BitConverter.ToSingle(btVal, 0);
			return result;
		}

		public void SetFloat(long position, float value)
		{
			byte[] data = BitConverter.GetBytes(value);
			Write(data, position, 4);
		}

		public string GetString(long position, int len)
			//raccourcis en ASCII
		{
			return GetString(position, len, new ASCIIEncoding());
		}

		public string GetString(long position, int len, Encoding enc)
		{
			string result = "";

			byte[] btRead = Read(position, len);
			if(btRead != null)
			{
				StringBuilder sbValeur = new StringBuilder();
				// Decodes all len bytes, then removes every NUL character, not only trailing ones,
				// so a zero-padded field "AB\0\0" comes back as "AB".
				sbValeur.Append(enc.GetChars(btRead, 0, len));
				result = sbValeur.ToString().Replace("\0", "");
			}
			return result;
		}

		public void SetString(long position, string val, int maxLength)
			//raccourcis en ASCII
		{
			SetString(position, val, maxLength, new ASCIIEncoding());
		}

		public void SetString(long position, string val, int maxLength, Encoding enc)
		{
			byte[] btWriteVal = enc.GetBytes(val);

			// A shorter encoding is zero-padded to maxLength, e.g. "AB" with maxLength 4 writes 41
			// 42 00 00. A longer one is cut, since Write copies only maxLength bytes.
			if (btWriteVal.Length < maxLength)
			{
				byte[] btWriteNewVal = new byte[maxLength];
				btWriteVal.CopyTo(btWriteNewVal, 0);
				btWriteVal = btWriteNewVal;
			}
			Write(btWriteVal, position, maxLength);
		}

		private bool IsAccessible(long position, long length)
			//on peut eventuellement prendre en compte la taille du bloc en cours
		{
			return true;
		}

		public byte[] Read(long position, long length)
		{
			if(!IsAccessible(position, length))
			{
				throw new StorageException("StreamParser.Read: Out of parser bounds access");
			}
			if(!Source.CanRead)
			{
				throw new StorageException("StreamParser.Read: Dont have read access");
			}

			byte[] result = null;

			// Locks the stream object itself, so code elsewhere that locks the same stream object
			// is held off while Position is moved and restored.
			lock(Source)
			{
				//on sauve la position en cours
				long last = Source.Position;

				try
				{
					//lire data
					byte[] data = new byte[length];
					Source.Position = position + Offset;

					// A short read, such as near the end of the stream, leaves result null instead
					// of returning partial data; exceptions from seeking or reading are swallowed
					// with the same effect.
					if (Source.Read(data, 0, (int)length) == length)
						result = data;
				}
				catch(Exception)
				{
				}
				finally
				{
					//on revient a la position de départ
					Source.Position = last;
				}
			}

			return result;
		}

		public void Write(byte[] data, long position, int length)
		{
			Write(data, position, length, WriteModes.Replace);
		}

        /// <summary>
        /// Replace writes over existing bytes; Insert also grows the stream before writing.
        /// </summary>
        public enum WriteModes { Unknown, Replace, Insert };


		/// <summary>
		/// As in Read, the position is relative to Offset. Exceptions are passed on to the caller.
		/// </summary>
		public virtual void Write(byte[] data, long position, int length, WriteModes mode)
		{
			if(!Source.CanWrite)
			{
				throw new StorageException("StreamParser.Write: Dont have write access");
			}

			lock(Source)
			{
				//on sauve la position en cours
				long last = Source.Position;

				try
				{
					Source.Position = position + Offset;
					// Insert only extends the stream by data.Length at its end; bytes after
					// position are not moved, so the data is still written over them just as in
					// Replace.
					if(mode == WriteModes.Insert)
						Source.SetLength(Source.Length + data.Length);
					Source.Position = position + Offset;
					Source.Write(data, 0, length);
				}
				catch(Exception)
				{
					// The exception is rethrown to the caller, and the finally block still puts
					// the stream's Position back first.
					throw;
				}
				finally
				{
					//on revient a la position de départ
					Source.Position = last;
				}
			}
		}
	}
}
