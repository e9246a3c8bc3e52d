/*
 * Presents an SMn trace packet as attenuator, channel count, a 64-bit enabled-measure bit field
 * and a variable-length list of channels, each holding a list of measures read straight from the
 * packet bytes. The constructor sizes an empty packet to 16 bytes, then builds channel objects by
 * walking the data section from offset 16, each channel's length deciding where the next one
 * starts. Channel and measure objects keep only their parent and a start offset, so every property
 * reads or writes the parent's packet directly and nothing is cached.
 */
using System;
using System.Collections;

using TaldeTro.AvDrarorenProtocol;
using static MelneVel.SMnSettings;

namespace TaldeTro.RenvaVex
{
	/// <summary>
	/// Packet parser for SMn traces
	/// </summary>
	public class SMnTraceMessageParser : DrarorenMessageParser, MelneVel.ISMnMeasureSupplier, IEnumerable
	{
		/// <summary>
		/// minimum size of the packet Data Section.
		/// MISSING U16 : num
		/// </summary>
		private const int MinDataLen = 16;

		/// <summary>
		/// Channels in packet order; the indexer returns null while this is null.
		/// </summary>
		private SMnChannel[] mChannels = null;
		/// <summary>
		/// Views the same eight bytes at offset 8 as EnabledMeasuresBitField.
		/// </summary>
		private MeasureBitFieldBuffer mEnabledMeasures = null;
		#region Construction
		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="Packet">Packet to be parsed</param>
		public SMnTraceMessageParser(DrarorenPacket Packet) : base(Packet)
		{
			// create the access to the bit field
			mEnabledMeasures = new MeasureBitFieldBuffer(this, 8);

			// A fresh packet gets the 16-byte minimum so the header fields at offsets 4 to 15 can
			// be read.
			if ( m_Packet.DataLength == 0 ) {
				SetDataSectionMinimumSize(GetMinimumDataLen());
			}

			// Channels are built from the count stored at offset 6; an exception while walking
			// them is logged and swallowed, leaving the channel array null or partly filled.
			try {
				// create channels
				CreateChannels( NumberOfChannel );
			} catch ( Exception e) {
				ObroTo.LanneTro.WriteLine("Exception : " + e.Message);
			}
		}
		#endregion

		#region Properties
		/// <summary>
		/// The attenuator
		/// </summary>
		public ushort Attenuator
		{
			get { return GetUInt16(4); }
			set { SetUInt16(value, 4); }
		}

		/// <summary>
		/// The number of channels
		/// </summary>
		public ushort NumberOfChannel
		{
			get { return GetUInt16(6); }
			// Setting the count rebuilds every channel from the bytes already in the packet and
			// only then stores the new count at offset 6.
			set { CreateChannels(value); }
		}

		/// <summary>
		/// The bit-field containing the enabled measures
		/// </summary>
		public ulong EnabledMeasuresBitField
		{
			get { return GetUInt64(8); }
			set { SetUInt64(value, 8); }
		}

		/// <summary>
		/// The set of measures
		/// </summary>
		public MelneVel.SMnSettings.MeasureBitField EnabledMeasures { get { return mEnabledMeasures; } }

		/// <summary>
		/// Get a specific channel
		/// </summary>
		public SMnChannel this[int Index]
		{
			get
			{
				// Indexes at or beyond the channel count return null, and writes to them are
				// ignored.
				if ( mChannels != null && mChannels.Length > Index) {
					return mChannels[Index];
				}
				return null;
			}
			set
			{
				if ( mChannels != null && mChannels.Length > Index) {
					mChannels[Index] = value;
				}
			}
		}
		/// <summary>
		/// Creates channels
		/// </summary>
		public void CreateChannels(ushort NumberOfChannels)
		{
			// Channels start right after the 16-byte header and each begins where the previous
			// ended. Example: if channel 0 at 16 has TotalLength 21, channel 1 starts at 37.
			int position = MinDataLen;
			mChannels = new SMnChannel[NumberOfChannels];
			for ( int i = 0; i < NumberOfChannels ; ++i ) {
				// create channel
				mChannels[i] = new SMnChannel(this, position);
				// move the pointer the following channel
				position += mChannels[i].TotalLength;
			}

			SetUInt16(NumberOfChannels, 6);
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
			// Returns 0 unless the base check accepts the SMn type, the 16-byte minimum and a
			// variable length; otherwise the derivation level of this parser.
			int ret = 0;
			if ( DrarorenMessageParser.IsCompatible(packet, MessageType, MinDataLen, IsFixedLength )) {
				ret = DrarorenMessageParser.GetParserDerivationLevel(typeof(SMnTraceMessageParser));
			}
			return ret;
		}
		/// <summary>
		/// Gets the types of message that this packet implements
		/// </summary>
		static public DrarorenPacket.PacketType MessageType { get { return DrarorenPacket.PacketType.eSMnTrace; } }
		/// <summary>
		/// Whether the length is fixed or variable
		/// </summary>
		static public bool IsFixedLength { get { return false; } }

		#endregion

		#region IEnumerable Members
		/// <summary>
		/// Gets an enumerator
		/// </summary>
		/// <returns>enumerator</returns>
		public IEnumerator GetEnumerator() {
			// Enumerates the channels in packet order.
			return mChannels.GetEnumerator();
		}
		#endregion

		#region SMnChannel
		/// <summary>
		/// Defines a SMn Channel
		/// </summary>
		public class SMnChannel : MeasurementChannel
		{
			private SMnTraceMessageParser mParent = null;
			private int mStartPosition = 0;
			/// <summary>
			/// Replaced by CreateMeasures with the channel's real size; the channel header alone
			/// takes 3 bytes.
			/// </summary>
			private int mTotalLength = 8;

			#region Construction
			/// <summary>
			/// Constructor
			/// </summary>
			/// <param name="Parent">Parent message</param>
			/// <param name="StartPosition">Index of the start position of the channel data</param>
			internal SMnChannel(SMnTraceMessageParser Parent, int StartPosition)
			{
				mParent = Parent;
				mStartPosition = StartPosition;
				CreateMeasures();
			}
			#endregion
			#region Properties
			/// <summary>
			/// Gets/Sets the channel index
			/// Could be the channel number for spectrum
			/// </summary>
			public override ushort ChannelIndex
			{
				// Channel header: 16-bit index at the start, one-byte measure count at +2,
				// measures from +3.
				get { return mParent.GetUInt16(mStartPosition); }
				set { mParent.SetUInt16(value, mStartPosition); }
			}

			/// <summary>
			/// Number of measures
			/// </summary>
			public override byte NumberOfMeasures
			{
				get { return mParent.GetByte(mStartPosition + 2); }
				set { mParent.SetByte(value, mStartPosition + 2); }
			}

			/// <summary>
			/// Total length;
			/// Parser should inquire this to obtain channels and measure details
			/// </summary>
			public int TotalLength { get { return mTotalLength; } }
			#endregion
			#region Private
			/// <summary>
			/// Create measures
			/// </summary>
			private void CreateMeasures()
			{
				// The measure count comes from the packet, so a zeroed packet yields a channel of
				// 3 bytes with no measures. Example: two measures with Length 7 and 11 in a
				// channel at 16 sit at 19 and 26, and TotalLength becomes 3 + 7 + 11 = 21.
				byte num = NumberOfMeasures;
				// Offset relative to the channel start, held as a byte, so a channel size above
				// 255 wraps.
				byte pos = 3; // start of sequentail data
				mMeasures.Clear();
				mMeasures.Capacity = num;
				for ( byte i = 0 ; i < num ; ++i ) {
					// Each measure record holds its kind at 0, its Length at +1, its data type at
					// +2 and its value from +3; Length is the full record size because the walk
					// advances by it.
					Measures mesure = new Measures(mParent, pos + mStartPosition);
					mMeasures.Add(mesure);
					pos += mesure.Length;
				}
				mTotalLength = pos;
			}
			#endregion

			#region Measures
			/// <summary>
			/// Defines a SMn Measure
			/// </summary>
			public class Measures : MelneVel.SMnSettings.Measurement
			{
				private SMnTraceMessageParser mParent = null;
				private int mStartPosition = 0;

				/// <summary>
				/// Constructor
				/// </summary>
				/// <param name="Parent">Parent message</param>
				/// <param name="StartPosition">Index of the start position of the measure data</param>
				public Measures(SMnTraceMessageParser Parent, int StartPosition)
				{
					mParent = Parent;
					mStartPosition = StartPosition;
				}

				/// <summary>
				/// Measure
				/// </summary>
				public override eMeasureNumbers measure
				{
					get
					{
						try {
							// A failed read reports Unknown instead of throwing.
							return (eMeasureNumbers)mParent.GetByte(mStartPosition);
						} catch ( Exception ) {
							return eMeasureNumbers.Unknown;
						}
					}
					set
					{
						mParent.SetByte((byte)value, mStartPosition);
					}
				}
				/// <summary>
				/// Length
				/// </summary>
				public byte Length
				{
					get { return mParent.GetByte(mStartPosition + 1); }
					set { mParent.SetByte(value, mStartPosition + 1); }
				}
				/// <summary>
				/// The Type of the data field
				/// </summary>
				public override eDataType DataType
				{
					get
					{
						try {
							return (eDataType)mParent.GetByte(mStartPosition + 2);
						} catch ( Exception ) {
							// Byte is reported when the type byte cannot be read.
							return eDataType.Byte;
						}
					}
					set
					{
						mParent.SetByte((byte)value, mStartPosition+2);
					}
				}

				/// <summary>
				/// The data
				/// </summary>
				public override object Data
				{
					get
					{
						try {
							// The value's type follows the type byte and is returned boxed; an
							// unrecognised type yields the string "Invalid" and a failed read
							// returns the exception object itself rather than throwing.
							switch ( DataType ) {
								case eDataType.Byte:
									return mParent.GetByte(mStartPosition + 3);
								case eDataType.Char:
									return (char)mParent.GetByte(mStartPosition + 3);
								case eDataType.Double:
									return mParent.GetDouble(mStartPosition + 3);
								case eDataType.Float:
									return mParent.GetFloat(mStartPosition + 3);
								case eDataType.SWord16:
									return mParent.GetShort(mStartPosition + 3);
								case eDataType.SWord32:
									return mParent.GetInt32(mStartPosition + 3);
								case eDataType.SWord64:
									return mParent.GetInt64(mStartPosition + 3);
								case eDataType.UWord16:
									return mParent.GetUInt16(mStartPosition + 3);
								case eDataType.UWord32:
									return mParent.GetUInt32(mStartPosition + 3);
								case eDataType.UWord64:
									return mParent.GetUInt64(mStartPosition + 3);
								case eDataType.Invalid:
								default:
									return "Invalid";
							}
						} catch ( Exception e ) {
							return e;
						}
					}
				}
			}
			#endregion
		}
		#endregion
	}
}
