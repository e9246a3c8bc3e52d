using System;

namespace DeviceInfo.AT2000
{
    /// <summary>
    /// Class for trace alignment methods
    /// Migration from VC++ code
    /// </summary>
	public class TraceAlignment
	{
        /// <summary>
        /// constructor
        /// </summary>
		public TraceAlignment()
		{

		}

        /// <summary>
        /// Unaligns a packed trace to a short array.
        /// </summary>
        /// <param name="Data">Trace (packed values)</param>
        /// <returns>Trace (short values)</returns>
        public static short[] UnAlignTrace(byte[] Data)
        {
            // Each 5-byte group holds four 10-bit samples, most significant bit first, so 625
            // bytes give 500 samples of 0 to 1023. Data shorter than 625 bytes throws.
            short[] Values = new short[500];
            for (int count = 0; count < 125; count++)
            {
                // Sample 0 is all of byte 0 shifted up 2, plus the top 2 bits of byte 1: bytes
                // 0xFF, 0xC0 give 1023.
                Values[4 * count] = (short)(((Data[5 * count] & 0xFF) << 2) | Data[(5 * count) + 1] >> 6);
                Values[4 * count + 1] = (short)(((Data[5 * count + 1] & 0x3F) << 4) | Data[(5 * count) + 2] >> 4);
                Values[4 * count + 2] = (short)(((Data[5 * count + 2] & 0x0F) << 6) | Data[(5 * count) + 3] >> 2);
                Values[4 * count + 3] = (short)(((Data[5 * count + 3] & 0x03) << 8) | Data[5 * count + 4]);
            }
           
            return Values;
        }

        /// <summary>
        /// Realigns a 16bits trace array to packed values.
        /// </summary>
        /// <param name="Trace">Trace (16 array values)</param>
        /// <returns>aligned trace (packed values)</returns>
        public static byte[] AlignTrace(Int16[] Trace)
        {
            // Trace needs at least 500 entries. Only the low 10 bits of each are kept, so -1 packs
            // as 1023 and 1024 as 0.
            byte[] Data = new byte[625];
            Int16[] Value = Trace;
            for (int count = 0; count < 125; count++)
            {
                Data[5 * count    ] = (byte)((Value[4 * count]     >> 2 ) & 0xFF);
                Data[5 * count + 1] = (byte)((((Value[4 * count]     << 6) & 0xC0)) | (((Value[4 * count + 1] >> 4) & 0x3F)));
                Data[5 * count + 2] = (byte)((((Value[4 * count + 1] << 4) & 0xF0)) | (((Value[4 * count + 2] >> 6) & 0x0F)));
                Data[5 * count + 3] = (byte)((((Value[4 * count + 2] << 2) & 0xFC)) | (((Value[4 * count + 3] >> 8) & 0x03)));
                Data[5 * count + 4] = (byte)(Value[4 * count + 3] & 0xFF);
            }  
            return Data;
        }

        
    } // EoC
}
