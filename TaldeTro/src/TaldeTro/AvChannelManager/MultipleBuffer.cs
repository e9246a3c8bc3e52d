/*
 * Queues received bytes in a ring of fixed-size buffers so a parser can peek at, copy and consume
 * them across buffer boundaries. A receiver calls BeginReceive to get the array of the next
 * reception buffer, fills it, then calls EndReceive with the byte count to queue those bytes.
 * Readers track the oldest data with m_nCurrentBuffer and m_nNextCharPosition, while
 * m_nNextReceptionBuffer marks where the next receive lands. Buffers from the first index up to
 * but excluding the second hold queued data, and the ring is empty when both indices are equal.
 */
using System;
using ObroTo.BufferParser;

namespace TaldeTro.AvChannelManager
{
	/// <summary>
	/// Summary description for MultipleBuffer.
	/// </summary>
	public class MultipleBuffer : IMultipleBuffer
	{
		public MultipleBuffer()
		{
			Initialize();
		}
		/// <summary>
		/// Returns the next byte and consumes it, or ushort.MaxValue when none is available, which
		/// no byte value can equal. If the current buffer is used up but later buffers hold data,
		/// it returns the sentinel without moving; NormalizeCurrentPosition steps past such
		/// buffers.
		/// </summary>
		public ushort GetNextByte ()
		{
			ushort Retour = ushort.MaxValue;
			if (IsThereEnoughBytes(1) == true)
			{
				// Check if it has any byte in this buffer
				ChannelBuffer Buffer = m_buffers[m_nCurrentBuffer];
				if (GetNumberOfBytesInBuffer(m_nCurrentBuffer) > 0)
				{
					Retour = Buffer.m_nBuffer[m_nNextCharPosition];
					MarkBytesAsRead(1);
				}
			}
			return Retour;
		}
	
		/// <summary>
		/// Copies Length bytes into OutBuffer at Position and consumes them, or returns false and
		/// copies nothing when fewer are queued. OutBuffer needs room for Length bytes from
		/// Position, or BlockCopy throws.
		/// </summary>
		public bool GetBlockOfBytes (ushort Length, ref byte[] OutBuffer, ushort Position)
		{
			if (IsThereEnoughBytes(Length) == true)
			{
				int NumberOfBytesAvailable = GetNumberOfBytesInBuffer (m_nCurrentBuffer);

				if (NumberOfBytesAvailable >= Length)
				{
					Buffer.BlockCopy (m_buffers[m_nCurrentBuffer].m_nBuffer, m_nNextCharPosition, OutBuffer, Position, Length);
				}
				else
				{
					Buffer.BlockCopy (m_buffers[m_nCurrentBuffer].m_nBuffer, m_nNextCharPosition, OutBuffer, Position, NumberOfBytesAvailable);

					// Let find the other part of the packet
					int TotalRead = NumberOfBytesAvailable;
					int NumberOfBytesRemaining = Length - NumberOfBytesAvailable;
					int CurrentBuffer = m_nCurrentBuffer;

					// Later buffers are read from offset 0; with 10 bytes left in the current
					// buffer and 8 and 30 in the next two, a request for 25 copies 10, then 8,
					// then 7.
					while ( (NumberOfBytesRemaining > 0) && (CurrentBuffer != m_nNextReceptionBuffer))
					{
						CurrentBuffer++;
						if (CurrentBuffer >= m_nNumberOfReceptionBuffer)
						{
							CurrentBuffer = 0;
						}

						int NumberOfBytesRead2 = 0;
						if (m_buffers[CurrentBuffer].m_nDataLenght >= NumberOfBytesRemaining)
						{
							NumberOfBytesRead2 = NumberOfBytesRemaining;
						}
						else
						{
							NumberOfBytesRead2 = m_buffers[CurrentBuffer].m_nDataLenght;
						}
						Buffer.BlockCopy (m_buffers[CurrentBuffer].m_nBuffer, 0, OutBuffer, Position + TotalRead, NumberOfBytesRead2);

						NumberOfBytesRemaining -= NumberOfBytesRead2;
						TotalRead += NumberOfBytesRead2;
					}
				}

				// This will go to the next buffer
				MarkBytesAsRead (Length);
				return true;
			}
			return false;
		}

		/// <summary>
		/// Builds the empty ring and resets the read position; it does not reset
		/// m_nNextReceptionBuffer.
		/// </summary>
		public void Initialize ()
		{
			try
			{
				m_buffers = new ChannelBuffer[m_nNumberOfReceptionBuffer];

				for (int i=0; i<m_nNumberOfReceptionBuffer; i++)
				{
					m_buffers[i] = new ChannelBuffer();
					ChannelBuffer tmp = m_buffers[i];
					tmp.m_nDataLenght = 0;
					tmp.m_nBuffer = new byte[m_nSizeOfEachReceptionBuffer] ;
					m_buffers[i] = tmp;
				}
				m_nNextCharPosition = 0;
				m_nCurrentBuffer = 0;
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// Consumes bytes across buffers and does nothing when fewer than NumberOfBytes are queued.
		/// Taking exactly what is left in a buffer clears its length and moves to the next one, so
		/// consuming 10 of 10 bytes leaves the read position at offset 0 of the following buffer.
		/// </summary>
		public void MarkBytesAsRead (int NumberOfBytes)
		{
			int NumberOfBytesRemaining = NumberOfBytes;

			if (IsThereEnoughBytes(NumberOfBytes) == true)
			{
				while (NumberOfBytesRemaining > 0)
				{
					if (NumberOfBytesRemaining < GetNumberOfBytesInBuffer(m_nCurrentBuffer))
					{
						m_nNextCharPosition += NumberOfBytesRemaining;
						NumberOfBytesRemaining = 0;
					}
					else
					{
						int NumberOfBytesInBuffer = GetNumberOfBytesInBuffer(m_nCurrentBuffer);
						NumberOfBytesRemaining -= NumberOfBytesInBuffer;
						m_buffers[m_nCurrentBuffer].m_nDataLenght = 0;
						m_nNextCharPosition = 0;

						m_nCurrentBuffer++;
						if (m_nCurrentBuffer >= m_nNumberOfReceptionBuffer)
						{
							m_nCurrentBuffer = 0;
						}
					}
				}
			}
		}
	
		public int GetNumberOfBytesInBuffers ()
		{
			int Iterator = m_nCurrentBuffer;
			int Retour = 0;

			while (Iterator != m_nNextReceptionBuffer)
			{
				Retour += GetNumberOfBytesInBuffer(Iterator);
				Iterator++;

				if (Iterator >= m_nNumberOfReceptionBuffer)
				{
					Iterator = 0;
				}
			}
			return Retour;
		}
	
		/// <summary>
		/// For the current buffer only the unread part counts, that is the data length minus the
		/// read offset.
		/// </summary>
		public int GetNumberOfBytesInBuffer (int BufferNumber)
		{
			ChannelBuffer Buffer = m_buffers[BufferNumber];

			if (BufferNumber == m_nCurrentBuffer)
			{
				return (Buffer.m_nDataLenght - m_nNextCharPosition);
			}
			return (Buffer.m_nDataLenght);
		}
	
		/// <summary>
		/// Moves the read position past used-up buffers, clearing each one, and stops at the first
		/// buffer with unread bytes or when no bytes remain.
		/// </summary>
		public void NormalizeCurrentPosition ()
		{
			while ( (GetNumberOfBytesInBuffer(m_nCurrentBuffer) == 0) && (IsThereEnoughBytes(1) == true) )
			{
				ChannelBuffer Buffer = m_buffers[m_nCurrentBuffer];
				Buffer.m_nDataLenght = 0;
				m_buffers[m_nCurrentBuffer] = Buffer;
				m_nCurrentBuffer++;

				if (m_nCurrentBuffer >= m_nNumberOfReceptionBuffer)
				{
					m_nCurrentBuffer = 0;
				}
				m_nNextCharPosition = 0;
			}
		}
	
		/// <summary>
		/// Hands out the reception buffer's own array, so the caller writes straight into the ring;
		/// nothing is queued until EndReceive.
		/// </summary>
		public void BeginReceive(out byte[] Buffer)
		{
			ChannelBuffer ChannelBufferTmp = m_buffers[m_nNextReceptionBuffer];
			Buffer = ChannelBufferTmp.m_nBuffer;
		}
	
		/// <summary>
		/// A count of zero or less queues nothing, and when neither branch below applies the bytes
		/// are not queued either.
		/// </summary>
		public void EndReceive(int LenghtRead)
		{
			if (LenghtRead > 0)
			{
				// Steps back one index with wrap: with 16 buffers and m_nNextReceptionBuffer at 0,
				// Last is 15.
				int Last = (m_nNextReceptionBuffer + m_nNumberOfReceptionBuffer - 1) % m_nNumberOfReceptionBuffer;
				// While bytes are queued, a receive that fits behind the last queued buffer is added
				// to it, so a frame split over many small receives takes only a few buffers.
				if ((m_nNextReceptionBuffer != m_nCurrentBuffer) &&
					(m_buffers[Last].m_nDataLenght + LenghtRead <= m_nSizeOfEachReceptionBuffer))
				{
					Buffer.BlockCopy(m_buffers[m_nNextReceptionBuffer].m_nBuffer, 0, m_buffers[Last].m_nBuffer, m_buffers[Last].m_nDataLenght, LenghtRead);
					m_buffers[Last].m_nDataLenght += LenghtRead;
				}
				// Otherwise the next buffer is taken, unless that would wrap onto the read index.
				else if (((m_nNextReceptionBuffer + 1) % m_nNumberOfReceptionBuffer) != m_nCurrentBuffer)
				{
					// ChannelBuffer is a class, so setting the length here updates the entry in
					// the ring that the caller already filled.
					ChannelBuffer ChannelBufferTmp = m_buffers[m_nNextReceptionBuffer];
					ChannelBufferTmp.m_nDataLenght = LenghtRead;
					m_nNextReceptionBuffer++;

					if (m_nNextReceptionBuffer >= m_nNumberOfReceptionBuffer)
					{
						m_nNextReceptionBuffer = 0;
					}
				}
			}
		}
	
		public int GetChannelBufferSize ()
		{
			return m_nSizeOfEachReceptionBuffer;
		}
	
		/// <summary>
		/// Reads the byte Position places past the read point without consuming it, or returns
		/// ushort.MaxValue if too few bytes are queued. With 4 bytes left in the current buffer and
		/// Position 6, the walk skips those 4 and reads offset 2 of the next buffer.
		/// </summary>
		public ushort PeekByte(int Position)
		{
			ushort Retour = ushort.MaxValue;
			if (IsThereEnoughBytes(Position + 1))
			{
				int CurrentBuffer = m_nCurrentBuffer;
				ChannelBuffer Buffer = m_buffers[CurrentBuffer];

				if (GetNumberOfBytesInBuffer(CurrentBuffer) > Position)
				{
					Retour = Buffer.m_nBuffer[m_nNextCharPosition + Position];
				}
				else
				{
					int CurrentPosition = 0;
					while (GetNumberOfBytesInBuffer(CurrentBuffer) <= (Position - CurrentPosition))
					{
						CurrentPosition += GetNumberOfBytesInBuffer(CurrentBuffer);
						CurrentBuffer++;

						if (CurrentBuffer >= m_nNumberOfReceptionBuffer)
						{
							CurrentBuffer = 0;
						}

						if (CurrentBuffer == m_nNextReceptionBuffer)
						{
							break;
						}
						Buffer = m_buffers[CurrentBuffer];
					}

					if ( (GetNumberOfBytesInBuffer(CurrentBuffer) >= (Position - CurrentPosition)) &&
						  (CurrentBuffer != m_nNextReceptionBuffer) )
					{
						Retour = Buffer.m_nBuffer[Position - CurrentPosition];
					}
				}
			}
			return Retour;
		}

		/// <summary>
		/// Stops walking as soon as the count reaches the request, so a request of 0 returns true
		/// at once.
		/// </summary>
		public bool IsThereEnoughBytes (int ResquestedBytes)
		{
			int Iterator = this.m_nCurrentBuffer;
			int TotalBytes = 0;

			while ((Iterator != m_nNextReceptionBuffer) && (TotalBytes < ResquestedBytes))
			{
				TotalBytes += GetNumberOfBytesInBuffer(Iterator);
				Iterator++;

				if (Iterator >= m_nNumberOfReceptionBuffer)
				{
					Iterator = 0;
				}
			}

			if (TotalBytes < ResquestedBytes)
			{
				return false;
			}
			return true;
		}


		#region attribute
		private ChannelBuffer []m_buffers;
		/// <summary>
		/// Index of the buffer the next receive fills; EndReceive never advances it onto
		/// m_nCurrentBuffer, so at most 15 of the 16 buffers hold queued data.
		/// </summary>
		private int m_nNextReceptionBuffer = 0;
		/// <summary>
		/// Read offset inside the current buffer only; it is reset to 0 whenever the read moves to
		/// another buffer.
		/// </summary>
		private int m_nNextCharPosition = 0;
		private int m_nCurrentBuffer = 0;
		private int m_nNumberOfReceptionBuffer = 16;
		private int m_nSizeOfEachReceptionBuffer = 34000;

		public class ChannelBuffer
		{
			public int m_nDataLenght;
			public byte[] m_nBuffer;
			public ChannelBuffer()
			{
			}
		}
		#endregion attributeprivate
	}
}
