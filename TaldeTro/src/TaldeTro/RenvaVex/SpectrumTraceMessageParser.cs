/*
 * Presents a fixed-length 626-byte spectrum trace packet: byte 0 holds two 4-bit client fields and
 * bytes 1 to 625 hold a packed trace that TraceAlignment converts to and from a short array.
 * GetTrace exposes the unpacked trace for ITraceProvider.
 */
using System;

using TaldeTro.AvDrarorenProtocol;
using DeviceInfo.AT2000;


namespace TaldeTro.RenvaVex
{
	/// <summary>
	/// Spectrum trace message
	/// 
	/// DataSection
	/// 
	///  0 : FLags
	///		bits 0-3 : Which client
	///		bits 4-7 : NumberOfClients
	/// 
	/// </summary>
	public class SpectrumTraceMessageParser : DrarorenMessageParser, ITraceProvider
	{
		#region Members
		/// <summary>
		/// minimum size of the packet Data Section
		/// </summary>
		private const int MinDataLen = 626;

		#endregion

		#region Construction
		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="Packet">Packet to be parsed</param>
		public SpectrumTraceMessageParser(DrarorenPacket Packet) : base(Packet)
		{
			// A fresh packet gets the full 626 bytes so the flag byte and trace can be read.
			if ( m_Packet.DataLength == 0 ) {
				SetDataSectionMinimumSize(GetMinimumDataLen());
			}
		}
		#endregion

		#region Abstracts
		/// <summary>
		/// Gets the types of message that this packet implements
		/// </summary>
		public override DrarorenPacket.PacketType GetMessageType() { return MessageType; }
		
		/// <summary>
		/// Gets the minimum data section length of message that this packet implements
		/// </summary>
		protected override int GetMinimumDataLen() { return MinDataLen; }
		#endregion
		
		#region Properties
		/// <summary>
		/// Gets/sets number of clients
		/// </summary>
		public byte NumberOfClients
		{
			get
			{
				// Example: a flag byte of 0x23 gives 2 clients and client index 3.
				byte tmp = GetByte(0);
				tmp >>= 4;
				return tmp;
			}
			set
			{
				// get current value
				byte cv = GetByte(0);
				// filter it
				cv &= 0x0F;
				// shift new value
				byte nv = (byte)(value << 4);
				// update
				cv += nv;
				// Keeps the low nibble and puts the new value in the high nibble, whose higher
				// bits are shifted out by the byte cast. Example: 0x23 with 5 clients becomes
				// 0x53.
				SetByte(cv, 0);
			}
		}

		/// <summary>
		/// Gets/sets index of client
		/// </summary>
		public byte IndexOfClient
		{
			get
			{
				byte tmp = GetByte(0);
				tmp &= 0x0F;
				return tmp;
			}
			set
			{
				// get current value
				byte cv = GetByte(0);
				// filter it
				cv &= 0xF0;
				// shift new value
				byte nv = (byte)(value & 0x0F);
				// update
				cv += nv;
				// Keeps the high nibble and masks the new index to four bits. Example: 0x53 with
				// index 18 becomes 0x52.
				SetByte(cv, 0);
			}
		}
		
		/// <summary>
		/// Gets/sets a trace from the packet as a short array
		/// </summary>
		public short[] UnAlignedTrace
		{
			get
			{
				// Copies the 625 trace bytes after the flag byte before unpacking.
				byte[] buffAligned = new byte[625];
				System.Buffer.BlockCopy(m_Packet.DataSection, 1, buffAligned, 0, 625);
				return TraceAlignment.UnAlignTrace(buffAligned);
			}
			set
			{
				// update the min data length
				SetDataSectionMinimumSize ( MinDataLen );
				// Align the trace
				byte[] realignedTrace = TraceAlignment.AlignTrace(value);
				// leaves first byte
				byte[] dataSection = new byte[MinDataLen];
				// The packed trace fills offsets 1 to 625 of a new zeroed section that replaces
				// the data section, so the flag byte becomes 0 and the client fields must be set
				// after the trace.
				System.Buffer.BlockCopy(realignedTrace, 0, dataSection, 1, 625);
				// set the data section
				m_Packet.DataSection = dataSection;
			}
		}
		#endregion

		#region Static
		/// <summary>
		/// used to determine if a packet can be wrapped in this kind of object
		/// returns 0 if packet type is not compatible
		/// else returns the derivation level
		/// </summary>
		/// <param name="packet">packet to test</param>
		/// <returns>derivation level</returns>
		public static int IsCompatible(DrarorenPacket packet)
		{
			int ret = 0;
			// Accepts only this packet type with the fixed 626-byte length.
			if ( DrarorenMessageParser.IsCompatible(packet, MessageType, MinDataLen, IsFixedLength )) {
				ret = DrarorenMessageParser.GetParserDerivationLevel(typeof(SpectrumTraceMessageParser));
			}
			return ret;
		}
		/// <summary>
		/// Gets the types of message that this packet implements
		/// </summary>
		static public DrarorenPacket.PacketType MessageType { get { return DrarorenPacket.PacketType.eImageSpectrum; } }
		/// <summary>
		/// Whether the length is fixed or variable
		/// </summary>
		static public bool IsFixedLength { get { return true; } }

		#endregion
	
		#region ITraceProvider Members
		/// <summary>
		/// An unAligned spectrum trace
		/// </summary>
		public short[] GetTrace()
		{
			return this.UnAlignedTrace;
		}
		#endregion	
	}
}
