using BrariLin;
using DeviceInfo.AT2000;
using TaldeTro.AvDrarorenProtocol;

namespace TaldeTro.RenvaVex.GeneralCommandParsers
{
	/// <summary>
	/// Base of the settings pages, for the GetSettings reply and the SetSettings command alike:
	/// the general header, then the unit mode in byte 4. The settings of the mode follow from
	/// byte 6, written by the settings object bound to the parser.
	/// </summary>
	public abstract class SetSettingsCommandParser : GeneralMessageParser
	{
		private const int ModeOffset = 4;

		public SetSettingsCommandParser(DrarorenPacket Packet) : base(Packet)
		{
		}

		/// <summary>
		/// The mode of the settings page this parser handles.
		/// </summary>
		protected abstract eAT2000Modes GetMode();

		public abstract IBaseSettings BaseSettings { get; set; }

		/// <summary>
		/// The mode carried by the packet.
		/// </summary>
		public eAT2000Modes AT2000Mode
		{
			get { return (eAT2000Modes)GetByte(ModeOffset); }
			set { SetByte((byte)value, ModeOffset); }
		}

		/// <summary>
		/// The settings pages copy their settings over the start of the data before calling this,
		/// so the sub type and the mode are written again afterwards.
		/// </summary>
		public override void PrepareForSending(ushort Source, ushort Destination)
		{
			SubType = (eGeneralMessageTypes)m_Packet.SubType;
			AT2000Mode = GetMode();
			base.PrepareForSending(Source, Destination);
		}

		public static new eGeneralMessageTypes SubMessageType
		{
			get { return eGeneralMessageTypes.SetSettings; }
		}
	}
}
