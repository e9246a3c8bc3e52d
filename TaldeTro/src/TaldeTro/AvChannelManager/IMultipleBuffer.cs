namespace TaldeTro.AvChannelManager
{
    /// <summary>
    /// The IMultipleBuffer interface is used to manage a buffer
    /// </summary>
    public interface IMultipleBuffer
    {
        /// <summary>
        /// This function gets the next byte in the buffer stream.
        /// </summary>
        /// <returns>
        /// int. The least significant byte (LSB) holds the byte value while
        /// the most significant byte (MSB) indicates if the operation succeeded.
        /// MSB of zero indicates success and a MSB of 1 indicates that there are no
        /// available bytes in the buffer
        /// </returns>
        ushort GetNextByte();

        /// <summary>
        /// This function reads a block of bytes from the channel buffer
        /// </summary>
        /// <param name="Length">Length of block to be copied</param>
        /// <param name="OutBuffer">Buffer for the output</param>
        /// <param name="Position">Starting position</param>
        /// <returns>True if the complete length of bytes were available and copied</returns>
        bool GetBlockOfBytes(ushort Length, ref byte[] OutBuffer, ushort Position);

        /// <summary>
        /// Once data is parsed, the parser marks the bytes as read using this
        /// function.
        /// </summary>
        void MarkBytesAsRead(int NumberOfBytes);

        /// <summary>
        /// The parser can call this function to get the number of bytes available for reading
        /// into the Communication Solution.
        /// </summary>
        /// <returns>Number of bytes available for the parser</returns>
        int GetNumberOfBytesInBuffers();

        /// <summary>
        /// This function request for a communication channel buffer that can be used
        /// for service the X Protocol using the communication subsystem.
        /// </summary>
        /// <param name="Buffer">Buffer for the read channel</param>
        void BeginReceive(out byte[] Buffer);

        /// <summary>
        /// This function indicates the size of the current communication channel service buffer.
        /// </summary>
        /// <returns>Size of the service buffer in bytes</returns>
        int GetChannelBufferSize();

        /// <summary>
        /// This function serves to indicate to the communication channel,
        /// that the service buffer is now empty.
        /// </summary>
        /// <param name="LenghtRead">Number of Bytes to be read</param>
        void EndReceive(int LenghtRead);

        /// <summary>
        /// This function allow you to peek any 16-bit value, within the parsed data
        /// buffers, without affecting any communication channel management.
        /// </summary>
        /// <param name="Position">Byte position from where this value should be read</param>
        /// <returns>A ushort totaining the 16-bits at Position, bit 16 is used as an error flag
        /// with 1 being an error (and thus the position requested was not available in the buffer passed in</returns>
        ushort PeekByte(int Position);

        /// <summary>
        /// This is a query as to whether the requested number of bytes are available
        /// </summary>
        /// <param name="ResquestedBytes">The number of bytes requested</param>
        /// <returns>true if there are enough bytes</returns>
        bool IsThereEnoughBytes(int ResquestedBytes);
    }
}
