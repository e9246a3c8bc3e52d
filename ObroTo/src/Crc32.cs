using System;
using System.Data;
using System.IO;
using System.Security.Cryptography;

namespace ObroTo
{
	/// <summary>
	/// Summary description for Crc32 (error detection).
	/// </summary>
	public partial class Crc32
	{
        public const uint Seed = 0xEDB88320;
        private const int Crc32TableLength = 256;
        private static uint[] msCrcTable = null;

        #region Constructor

		/// <summary>
		/// The static constructor fills the lookup table once, before any Compute call can reach
		/// AppendByte.
		/// </summary>
		static Crc32()
		{
            msCrcTable = null;
			InitializeTable();
		}
		#endregion

		#region Private Methods

		/// <summary>
		/// Append byte array to CRC32
		/// </summary>
		/// <param name="value">the byte array to append</param>
		/// <param name="crc32">the CRC32 being recalculated</param>
		static private void AppendBytes ( byte[] value , ref uint crc32 )
		{
			if ( value != null )
			{
				foreach ( byte val in value )
				{
					AppendByte ( val , ref crc32 ) ;
				}
			}
		} // method

		/// <summary>
		/// Append byte array to CRC32
		/// </summary>
		/// <param name="value">the byte array to append</param>
		/// <param name="crc32">the CRC32 being recalculated</param>
		static private void AppendBytes ( byte[] value , int offset , int length , ref uint crc32 )
		{
			if ( value != null )
			{
				// A range running past the end of the buffer is skipped entirely, so the result
				// stays at the initial value instead of throwing.
				if ( value.Length >= offset + length )
				{
					for ( int loopIndex = 0 ; loopIndex < length ; loopIndex++ )
					{
						AppendByte ( value[ loopIndex + offset ] , ref crc32 ) ;
					}
				}
			}
		} // method

		/// <summary>
		/// Append byte to CRC32
		/// </summary>
		/// <param name="value">the byte to append</param>
		/// <param name="crc32">the CRC32 being recalculated</param>
		static private void AppendByte ( byte value , ref uint crc32 )
		{
            // The table is used to "hash" the current CRC32 with this byte, forming the new resulting crc32.
			crc32 = (((crc32) >> 8) ^ msCrcTable[value ^ 
							       (byte) ((crc32) & 0x000000FF)]);
		} // method

		#endregion

		#region Interface

		/// <summary>
		/// This the entry point to compute a CRC32
		/// </summary>
		/// <param name="buff">in memory buffer</param>
		/// <returns></returns>
        static public uint Compute(byte[] buff)
        {
            // A null buffer throws here on buff.Length, unlike the inner overloads which ignore
            // null.
            return Compute(buff, 0, buff.Length);
        } // method

        /// <summary>
        /// This the entry point to compute a CRC32
        /// </summary>
        /// <param name="buff">in memory buffer</param>
        /// <param name="offset">start index from the buffer</param>
        /// <param name="length">amount of data to check</param>
        /// <returns></returns>
        static public uint Compute(byte[] buff, int offset, int length)
		{
            // the initial value
			uint crc32 = 0xFFFFFFFF;
    		// No final XOR with 0xFFFFFFFF is applied, so results differ from the usual CRC-32
    		// output by that inversion.
    		AppendBytes ( buff , offset , length , ref crc32 );
            return crc32; 
		} // method

        /// <summary>
        /// This the entry point to compute a CRC32 on an existing file
        /// </summary>
        /// <param name="filePath">full path to the wanted file</param>
        /// <returns></returns>
        static public uint ComputeFile(string filePath)
        {
            // the initial value
            uint crc32 = 0xFFFFFFFF;
            // is the file exists ?
            if(File.Exists(filePath))
            {
                // Any failure while opening or reading is swallowed and the caller gets
                // 0xFFFFFFFF, the same value a missing file returns.
                FileStream stream = null;
                try
                {
                    // open its stream
                    stream = new FileStream(
                        filePath, 
                        FileMode.Open, // open mode
                        FileAccess.Read, // read only
                        FileShare.Read, // only needs read shared access
                        0x1000); // 4k
                    // process
                    crc32 = Compute(stream);
                }
                catch(System.Exception)
                {
                }
                finally
                {
                    if(stream != null)
                    {
                        stream.Close();
                    }
                }
            }
            return crc32; 
        } // method

		/// <summary>
		/// This the entry point to compute a CRC32 on a specific part of an existing stream object.
		/// </summary>
		/// <param name="stream">source stream object</param>
        /// <param name="offset">the offset in bytes from the begining of the stream</param>
        /// <param name="length">the length in bytes to process from the given offset</param>
		/// <returns></returns>
        static public uint Compute(System.IO.Stream stream, 
                                   long offset, 
                                   long length)
        {
            // the initial value
            uint crc32 = 0xFFFFFFFF;
            // is there something to deal with
            if(stream != null && stream.CanRead)
            {
                // locking the stream
                lock(stream)
                {
                    // memoriss current position
                    long position = stream.Position;
                    // Errors part-way through are passed on to the caller once the position is
                    // restored.
                    try
                    {
                        // where to read
                        stream.Position = offset; 
                        // amount of data to read
                        long availableSize = length;
                        // where to store
                        byte[] buff = new byte[0x1000];
                        // The loop also stops when a read returns 0 at end of stream, even if
                        // length asked for more bytes.
                        long nbRead = 0;
                        do
                        {
                            // how much data wanted this time at maximum
                            nbRead = System.Math.Min(buff.Length, availableSize);
                            // read from the stream
                            nbRead = stream.Read(buff, 0, (int)nbRead);
                            // Once availableSize reaches 0 the next read asks for 0 bytes, returns
                            // 0, and ends the loop.
                            if(nbRead > 0)
                            {
                                // process 
                                AppendBytes ( buff , 0 , (int)nbRead , ref crc32 ); 
                            }
                            // how much data needs to be read
                            availableSize -= nbRead;
                        }
                        while(nbRead > 0);
                    }
                    catch(Exception)
                    {
                        throw;
                    }
                    finally
                    {
                        // restore the memorized position
                        stream.Position = position;
                    }
                }
            }
            return crc32;
        } // method

        /// <summary>
        /// This the entry point to compute a CRC32 on a stream object.
        /// </summary>
        /// <param name="stream">source stream object</param>
        /// <returns></returns>
        static public uint Compute(System.IO.Stream stream)
        {
            // The whole stream is hashed from position 0, and the caller's current position is
            // restored afterwards.
            return Compute(stream, 0, stream.Length);
        } // method


        /// <summary>
        /// This the entry point to compute a CRC32 on a string.
        /// </summary>
        /// <param name="text">the text to process</param>
        /// <returns></returns>
        static public uint Compute(String text)
        {
            // the initial value
            uint crc32 = 0xFFFFFFFF;
            // get the byte array to process
            Byte[] buff = System.Text.Encoding.ASCII.GetBytes(text);
            // process
            AppendBytes ( buff , ref crc32 ); 
            // Characters outside ASCII are encoded as '?', so different strings can give the same
            // CRC.
            return crc32; 
        } // method
		#endregion
	}// class
} // namespace
