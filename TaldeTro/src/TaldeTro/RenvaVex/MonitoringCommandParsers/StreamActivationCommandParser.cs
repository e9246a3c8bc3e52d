/*
 * Reads and writes a monitoring request whose data section holds at least 4 bytes, with the
 * activation flag at offset 1 and the 16-bit source number at offsets 2 and 3, all through the
 * base class accessors.
 */
using TaldeTro.AvDrarorenProtocol;

namespace TaldeTro.RenvaVex.MonitoringCommandParsers
{
	/// <summary>
	/// Parser for the stream activation command
	/// </summary>
	public class StreamActivationCommandParser : MonitoringMessageParser
	{
		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="Packet">Packet to be parsed</param>
		public StreamActivationCommandParser(DrarorenPacket Packet) : base(Packet)
		{
		}

		/// <summary>
		/// Gets the monitoring sub type of this command
		/// </summary>
		protected override eMonitoringSubTypes GetSubType() { return eMonitoringSubTypes.SelectRequested; }

		/// <summary>
		/// Gets the minimum data section length of this command
		/// </summary>
		protected override int GetMinimumDataLen() { return 4; }

		/// <summary>
		/// Whether the stream is activated
		/// </summary>
		public bool Status
		{
			get { return GetBool(1); }
			set { SetBool(value, 1); }
		}

		/// <summary>
		/// The source number of the stream
		/// </summary>
		public ushort SourceNumber
		{
			get { return GetUShort(2); }
			set { SetUShort(value, 2); }
		}
	}
}
