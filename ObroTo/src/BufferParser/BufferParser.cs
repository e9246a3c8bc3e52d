/*
 * Wraps a byte array and reads and writes typed values at byte offsets, in the machine's byte
 * order through BitConverter. Most accessors first call SetDataSectionMinimumSize, so a read or
 * write past the end enlarges the buffer with zeros instead of failing; GetBytes does not. Setters
 * take the array from DataBuffer, change it in place and assign it back. That assignment walks up
 * the mParser chain, so a parser built from another keeps its parent's array current.
 */
using System;
using System.Text;

namespace ObroTo.BufferParser
{
	/// <summary>
	/// Reads and writes typed values in a byte buffer.
	/// </summary>
	public class BufferParser
	{
		#region Private fields

		/// <summary>
		/// Contains the data array in memory.
		/// </summary>
		protected byte[] mBuffer = null;
        /// <summary>
        /// Buffer parser hierarchie
        /// </summary>
        protected BufferParser mParser = null;

		#endregion

		#region Constructors

		/// <summary>
		/// Constructor
		/// </summary>
		public BufferParser(byte[] buffer)
		{
			mBuffer = buffer;
		}
        /// <summary>
        /// Constructor
        /// </summary>
        public BufferParser(BufferParser parser)
        {
            // The child shares the parent's array and remembers the parent, so the child's own
            // reallocations are pushed upward; a reallocation started on the parent does not reach
            // the child's mBuffer.
            mBuffer = parser.mBuffer;
            mParser = parser;
        }

		#endregion
		
		#region Protected methods

		/// <summary>
		/// <para>Sets and Gets the data array.</para>
		/// </summary>
		protected virtual byte[] DataBuffer
		{
			get
			{
				return mBuffer;
			}
			set
			{
				// Each assignment recurses through the parent chain, so every ancestor ends up
				// holding the same array reference.
				mBuffer = value;
                if (mParser != null)
                    mParser.DataBuffer = mBuffer;
			}
		}
		#endregion

		#region Public methods
	
		public byte[] Data
		{
			get
			{
				// Returns a clone, so changing the returned array leaves the buffer untouched.
				return (byte[]) DataBuffer.Clone();
			}
		}

		/// <summary>
		/// Stores a string as ASCII, padded with null characters.
		/// </summary>
		/// <param name="StringToSet">[string] The string to be stored</param>
		/// <param name="Position">[int] position in the data buffer where the string is to be stored</param>
		/// <param name="SizeIncludingNull">[int] length in bytes INCLUDING null terminating char</param>
		public void SetString(string StringToSet, int Position, int SizeIncludingNull)
		{
			SetDataSectionMinimumSize(Position + SizeIncludingNull);

			byte[] indata = DataBuffer;
			ASCIIEncoding encoding = new ASCIIEncoding();
			// Keeps one byte for the terminator. For SetString("HELLO", 10, 4) this is 3, so HEL
			// goes to bytes 10 to 12. A SizeIncludingNull of 0 makes it -1, and GetBytes throws.
			// ASCIIEncoding writes characters outside ASCII as question marks.
			int SizeExcludingNull = System.Math.Min(SizeIncludingNull - 1, StringToSet.Length);

			encoding.GetBytes(StringToSet, 0, SizeExcludingNull, indata, Position);
			// Pad the rest with 0
			for (int i = SizeIncludingNull - SizeExcludingNull; i > 0; i--)
			{
				// Zeroes the last SizeIncludingNull - SizeExcludingNull bytes of the field. In the
				// HELLO example i is only 1, so byte 13 is cleared; for AB in the same field,
				// bytes 12 and 13 are cleared.
				indata[Position + SizeIncludingNull - i] = (Byte)0;
			}
			DataBuffer = indata;
		}

		public string GetString(int Position, int SizeIncludingNull)
        {
			string ret = "";
            int len = DataBuffer.Length;
            // Start sits one before Position, so i > Start always holds, and the scan ends at the
            // first zero byte or after SizeIncludingNull bytes. HEL followed by 0 at 10 gives HEL.
            // ABCD at 10 with size 4, followed by more data, stops at i = 14 and returns all four
            // characters. Reaching the buffer end first returns an empty string, and the loop
            // bound keeps GetByte from growing the buffer.
            int Start = Position - 1;
            bool Found = false;
            for (int i = Position; i < len && false == Found; i++)
            {
                if ((GetByte(i) == 0 && i > Start) || (i - Position) == SizeIncludingNull)
                {
                    ret = Encoding.ASCII.GetString(DataBuffer, Start + 1, i - (Start + 1));
                    Start = i;
                    Found = true;
                }
            }
			return ret;
		}

		public short GetShort(int Position)
		{
			SetDataSectionMinimumSize(Position + 2);
			byte[] indata= DataBuffer;
			short ret = BitConverter.ToInt16(indata, Position);
			return ret;
		}

		public void SetShort(short Value, int Position)
		{
			SetDataSectionMinimumSize(Position + 2);
			byte[] indata = DataBuffer;
			byte[] sh = System.BitConverter.GetBytes(Value);
			System.Buffer.BlockCopy(sh, 0, indata, Position, 2);
			DataBuffer = indata;
		}

		public ushort GetUShort(int Position)
		{
			return GetUInt16(Position);
		}

		public void SetUShort(ushort Value, int Position)
		{
			SetUInt16(Value,Position);
		}

		public byte GetByte(int Position)
		{
			SetDataSectionMinimumSize(Position + 1);
			byte[] indata = DataBuffer;
			byte ret = indata[Position];
			return ret;
		}

		public void SetByte(byte Value, int Position)
		{
			SetDataSectionMinimumSize(Position + 1);
			byte[] indata = DataBuffer;
			indata[Position] = Value;
			DataBuffer = indata;
		}

		public bool GetBool(int Position)
		{
			SetDataSectionMinimumSize(Position + 1);
			byte[] indata = DataBuffer;
			byte bRet = indata[Position];
            // Any nonzero byte reads as true, while SetBool writes only 1 or 0.
            if (bRet == 0)
            {
                return false;
            }
			return true;
		}

		public void SetBool(bool Value, int Position)
		{
			SetDataSectionMinimumSize(Position + 1);
			byte[] indata = DataBuffer;
			indata[Position] = Value? (byte)1: (byte)0;
			DataBuffer = indata;
		}

		public bool GetBool16(int Position)
		{
			SetDataSectionMinimumSize(Position + 2);
			byte[] indata = DataBuffer;
			ushort bRet = BitConverter.ToUInt16(indata, Position);
            // Reads two bytes and treats any nonzero value as true, matching the 1 or 0 that
            // SetBool16 writes through SetUShort.
            return (bRet != 0);
		}

		public void SetBool16(bool Value, int Position)
		{
			SetUShort(Value? (ushort)1: (ushort)0, Position);
		}

		/// <summary>
		/// GetUint32 and SetUint32 only forward to the UInt32 spellings.
		/// </summary>
		public uint GetUint32(int Position)
		{
			return GetUInt32(Position);
		}

		public uint GetUInt32(int Position)
		{
			SetDataSectionMinimumSize(Position + 4);
			byte[] indata = DataBuffer;
			uint ret = BitConverter.ToUInt32(indata, Position);
			return ret;
		}

		public ulong GetUInt64(int Position)
		{
			SetDataSectionMinimumSize(Position + 8);
			byte[] indata = DataBuffer;
			ulong ret = BitConverter.ToUInt64(indata, Position);
			return ret;
		}

		public long GetInt64(int Position)
		{
			SetDataSectionMinimumSize(Position + 8);
			byte[] indata = DataBuffer;
			long ret = BitConverter.ToInt64(indata, Position);
			return ret;
		}

		public void SetUint32(uint Value, int Position)
		{
			SetUInt32(Value, Position);
		}

		public void SetUInt32(uint Value, int Position)
		{
			SetDataSectionMinimumSize(Position + 4);

			byte[] indata = DataBuffer;
			byte[] ui = System.BitConverter.GetBytes(Value);
			System.Buffer.BlockCopy(ui, 0, indata, Position, 4);
			DataBuffer = indata;
		}

		public void SetUInt64(ulong Value, int Position)
		{
			SetDataSectionMinimumSize(Position + 8);

			byte[] indata = DataBuffer;
			byte[] ui = System.BitConverter.GetBytes(Value);
			System.Buffer.BlockCopy(ui, 0, indata, Position, 8);
			DataBuffer = indata;
		}

		public void SetInt64(long Value, int Position)
		{
			SetDataSectionMinimumSize(Position + 8);

			byte[] indata = DataBuffer;
			byte[] ui = System.BitConverter.GetBytes(Value);
			System.Buffer.BlockCopy(ui, 0, indata, Position, 8);
			DataBuffer = indata;
		}

		public int GetInt32(int Position)
		{
			SetDataSectionMinimumSize(Position + 4);
			byte[] indata = DataBuffer;
			int ret = BitConverter.ToInt32(indata, Position);
			return ret;
		}

		public void SetInt32(int Value, int Position)
		{
			SetDataSectionMinimumSize(Position + 4);
			byte[] indata = DataBuffer;
			byte[] ui = System.BitConverter.GetBytes(Value);
			System.Buffer.BlockCopy(ui, 0, indata, Position, 4);
			DataBuffer = indata;
		}

		public void SetUInt16(ushort value, int position)
		{
			SetDataSectionMinimumSize(position + 2);
			byte[] indata = DataBuffer;
			byte[] ui = System.BitConverter.GetBytes(value);
			System.Buffer.BlockCopy(ui, 0, indata, position, 2);
			DataBuffer = indata;
		}

		public ushort GetUInt16(int position)
		{
			SetDataSectionMinimumSize(position + 2);
			byte[] indata = DataBuffer;
			return System.BitConverter.ToUInt16(indata, position);
		}

		public float GetFloat(int Position)
		{
			SetDataSectionMinimumSize(Position + 4);
			byte[] indata = DataBuffer;
			float ret = BitConverter.ToSingle(indata, Position);
			return ret;
		}

		public void SetFloat(float Value, int Position)
		{
			SetDataSectionMinimumSize(Position + 4);

			byte[] indata = DataBuffer;
			byte[] ui = System.BitConverter.GetBytes(Value);
			System.Buffer.BlockCopy(ui, 0, indata, Position, 4);
			DataBuffer = indata;
		}

		public double GetDouble(int Position)
		{
			SetDataSectionMinimumSize(Position + 8);
			byte[] indata = DataBuffer;
			double ret = BitConverter.ToDouble(indata, Position);
			return ret;
		}
		
		public void SetDouble(double Value, int Position)
		{
			SetDataSectionMinimumSize(Position + 8);

			byte[] indata = DataBuffer;
			byte[] ui = System.BitConverter.GetBytes(Value);
			System.Buffer.BlockCopy(ui, 0, indata, Position, 8);
			DataBuffer = indata;
		}

		public byte[] GetBytes(int position, int length)
		{
			// No growth here: a range past the end makes BlockCopy throw ArgumentException. The
			// result is a copy of the bytes.
			byte[] returnBytes = new byte[length];
			byte[] indata = DataBuffer;
			System.Buffer.BlockCopy(indata, position, returnBytes, 0, length);
			return returnBytes;
		}

		/// <summary>
		/// If data section is smaller then minimumsize, growing reservations are made.
		/// 
		/// WARNING
		/// Data section is set to reservation size even if its smaller than minimum size
		/// Call SetDataSectionFixedSize to shrink a data section to reservation size
		/// 
		/// </summary>
		/// <param name="MinimumSize">Required size in bytes.</param>
		public void SetDataSectionMinimumSize(int MinimumSize)
		{
			int currentMaxSize = DataBuffer.Length;
			// Only grows, and to exactly MinimumSize with no spare room. A 6-byte buffer and
			// SetUInt32 at 4 give a new 8-byte array, with bytes 0 to 5 copied and 6 to 7 zero.
			// The new array replaces the old one, which is why accessors fetch DataBuffer after
			// this call and never before.
			if (currentMaxSize < MinimumSize)
			{
				byte[] newbuffer = new byte[MinimumSize];
				// An empty buffer has nothing to copy.
				if (currentMaxSize > 0)
				System.Buffer.BlockCopy(DataBuffer, 0, newbuffer, 0, currentMaxSize);
				DataBuffer = newbuffer;
			}
		}

		/// <summary>
		/// Shrinks or enlarges datasection to a new fixed size.
		/// </summary>
		public void SetDataSectionFixedSize(int NewSize)
		{
			int currentMaxSize = DataBuffer.Length;
			
			// Growth goes through SetDataSectionMinimumSize. currentMaxSize keeps the old length,
			// so the shrink branch below cannot also run, and equal sizes change nothing.
			if (currentMaxSize < NewSize)
			{
				SetDataSectionMinimumSize(NewSize);
			}
			
			if (currentMaxSize > NewSize)
			{
				// Keeps the first NewSize bytes, so a 10-byte buffer with NewSize 4 becomes bytes
				// 0 to 3. NewSize 0 gives an empty array and skips the copy.
				byte[] newbuffer = new byte[NewSize];
				if (currentMaxSize > 0 && NewSize > 0)
				System.Buffer.BlockCopy(DataBuffer, 0, newbuffer, 0, NewSize);
				DataBuffer = newbuffer;
			}
		}

		#endregion
		
	}
}
