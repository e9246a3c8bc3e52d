/*
 * Presents an SMx trace packet as a signed channel count at offset 4 followed by fixed 16-byte
 * channel records starting at offset 6, and converts each record into Carrier_T and
 * ChannelMeasurement objects. Channel objects keep only their parent and a one-byte start offset,
 * so their properties read and write the packet directly. Because start offsets are bytes, at most
 * 16 channels can be addressed: the constructor builds channels only when the stored count fits
 * that limit and the data section, and the count setter rejects larger values.
 */
using System;

using TaldeTro.AvDrarorenProtocol;
using static MelneVel.SM1Settings;
using DeviceInfo.AT2000;


namespace TaldeTro.RenvaVex
{
	/// <summary>
	/// Packet parser for SMx traces
	/// </summary>
	public class SMxTraceMessageParser : DrarorenMessageParser, IChannelMeasurementProvider
	{
		/// <summary>
		/// minimum size of the packet Data Section
		/// EXTRADATA : U8
		/// MISSING U8
		/// MISSING U8
		/// MISSING U8
		/// MISSING S16 : Number of PlanItems
		/// 
		/// </summary>
		private const int MinDataLen = 22;

		/// <summary>
		/// minimum size of a channel definition
		/// </summary>
		private const int MinChannelLen = 8+8;
		
		/// <summary>
		/// Stays null when the stored count did not fit the packet; the indexer then returns null
		/// and GetChannelMeasurementArray returns null.
		/// </summary>
		private SMxChannel[] mChannels = null;
		#region Construction
		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="Packet">Packet to be parsed</param>
		public SMxTraceMessageParser(DrarorenPacket Packet) : base(Packet)
		{
			// A fresh packet gets the 22-byte minimum before the count is read.
			if ( m_Packet.DataLength == 0 ) {
				SetDataSectionMinimumSize(GetMinimumDataLen());
			}
			// create the items held by the data section
			short number = NumberOfChannel;
			// Otherwise the channel array stays null.
			if ( ChannelsFitDataSection(number) ) {
				CreateChannels(number);
			}
		}

		/// <summary>
		/// Whether the given number of channels lies within the data section
		/// and within the addressable channel positions
		/// </summary>
		private bool ChannelsFitDataSection(short Number)
		{
			// Negative counts are refused, and zero always fits.
			if ( Number < 0 ) {
				return false;
			}
			if ( Number == 0 ) {
				return true;
			}
			// The last record's start must fit in a byte and its 16 bytes must lie inside the data
			// section. Example: 3 channels end at 6 + 2 × 16 + 16 = 54 bytes; 16 channels start
			// the last record at 246, while 17 would start at 262 and are refused.
			int lastStart = 6 + (Number - 1) * MinChannelLen;
			return lastStart <= byte.MaxValue && lastStart + MinChannelLen <= m_Packet.DataLength;
		}
		#endregion

		#region Properties

		/// <summary>
		/// The number of channels
		/// </summary>
		public short NumberOfChannel
		{
			// The count is a signed 16-bit value at offset 4; the byte read at offset 0 does not
			// affect the result.
			get { GetByte(0); return GetShort(4); }
			set {
				// Same byte limit as ChannelsFitDataSection, so more than 16 channels throws; the
				// data-section length is not checked here.
				if ( value > 0 && 6 + (value - 1) * MinChannelLen > byte.MaxValue ) {
					throw new ArgumentOutOfRangeException("value");
				}
				CreateChannels(value);
			}
		}

		#region IMeasureSettingsProperties


		/// <summary>
		/// Gets the packet message type
		/// </summary>
		static public DrarorenPacket.PacketType MessageType { get { return DrarorenPacket.PacketType.eSMxTrace; } }
		/// <summary>
		/// Whether the length is fixed or variable
		/// </summary>
		static public bool IsFixedLength { get { return false; } }
		#endregion
		#endregion

		/// <summary>
		/// Creates channels
		/// </summary>
		private void CreateChannels(short Number)
		{
			// Resizes the array, keeping existing channel objects at their indexes and creating
			// new ones; a smaller count drops trailing objects but leaves their bytes in the
			// packet.
			SMxChannel[] tempChannels = new SMxChannel[Number];
			// recreate the array, and clone existing items
			for ( int i = 0 ; i < Number ; ++i ) {
				if ( mChannels != null && mChannels.Length > i && mChannels[i] != null ) {
					tempChannels[i] = mChannels[i];
				} else {
					// Both callers keep the last start at or below 255, so the byte cast keeps the
					// exact offset. Example: i = 2 gives 6 + 32 = 38.
					tempChannels[i] = new SMxChannel(this, (byte)(6+i * MinChannelLen));
				}
			}
			// update original items
			SetShort(Number, 4);
			mChannels = tempChannels;
		}
		
		/// <summary>
		/// Gets/Sets a specified channel
		/// </summary>
		public SMxChannel this[int Index]
		{
			get
			{
				// Indexes at or beyond the array length return null, and writes to them are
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
			int ret = 0;
			if ( DrarorenMessageParser.IsCompatible(packet, MessageType, MinDataLen, IsFixedLength )) {
				ret = DrarorenMessageParser.GetParserDerivationLevel(typeof(SMxTraceMessageParser));
			}
			return ret;
		}
		#endregion

		#region Channel Property
		public class SMxChannel
		{
			private SMxTraceMessageParser mParent = null;
			/// <summary>
			/// Record layout from the start: plan flag at 0, channel number at +2, active flag at
			/// +4, type at +5, centre frequency at +6, measured frequency at +10 and amplitude at
			/// +14, filling the 16 bytes.
			/// </summary>
			private byte mStartPosition = 6;

			/// <summary>
			/// Constructor
			/// </summary>
			internal SMxChannel(SMxTraceMessageParser Parent, byte StartPosition)
			{
				mParent = Parent;
				mStartPosition = StartPosition;
			}

			/// <summary>
			/// Whether the channel is in the channel plan a
			/// true if channel was analyzed : is in channel plan
			/// false if channel was not in channel plan
			/// </summary>
			public bool InChannelPlan
			{
				get { return mParent.GetBool(mStartPosition); }
				set { mParent.SetBool(value, mStartPosition); }
			}
			/// <summary>
			/// Channel number
			/// </summary>
			public short ChannelNumber
			{
				get { return mParent.GetShort(mStartPosition+2); }
				set { mParent.SetShort(value, mStartPosition+2); }
			}
			/// <summary>
			/// Whether channel is active
			/// </summary>
			public bool Active
			{
				get { return mParent.GetBool(mStartPosition+4); }
				set { mParent.SetBool(value, mStartPosition+4); }
			}
			/// <summary>
			/// The channel type
			/// 0 : CSA_AIR2GSM
			/// 1 : CSA_HERTZ
			/// 2 : CSA_KOZ2
			/// </summary>
			public byte ChannelType
			{
				get { return mParent.GetByte(mStartPosition+5); }
				set { mParent.SetByte(value, mStartPosition+5); }
			}
			/// <summary>
			/// The channel center frequency
			/// Expressed in Hz
			/// </summary>
			public UInt32 ChannelFrequency
			{
				get { return mParent.GetUInt32(mStartPosition+6); }
				set { mParent.SetUInt32(value, mStartPosition+6); }
			}
			/// <summary>
			/// The measured channel frequency
			/// </summary>
			public UInt32 MeasuredFrequency
			{
				get { return mParent.GetUInt32(mStartPosition+10); }
				set { mParent.SetUInt32(value, mStartPosition+10); }
			}
			/// <summary>
			/// The measured channel amplitude
			/// </summary>
			public short MeasuredAmplitude
			{
				get { return mParent.GetShort(mStartPosition+14); }
				set { mParent.SetShort(value, mStartPosition+14); }
			}

			#region Carrier_T Helper Methods

            /// <summary>
            /// Returns Carrier_T equivalent of this SMx channel.
            /// </summary>
            /// <returns>Carrier_T equivalent of this SMx channel.</returns>
            public Carrier_T GetCarrierT()
            {
                return GetCarrierT(new Carrier_T());
            }


			/// <summary>
			/// Returns Carrier_T equivalent of this SMx channel.
			/// </summary>
            /// <param name="Source">Rtreived object = Source</param>
			/// <returns>Carrier_T equivalent of this SMx channel.</returns>
			public Carrier_T GetCarrierT(Carrier_T Source)
			{
				// Fills the given object in place and returns it; only the active state, centre
				// frequency and type are copied.
				Source.Active = this.Active;
				Source.CenterFrequency = this.ChannelFrequency;
				try {
					// An exception while reading the type leaves Source.Type as it was.
					Source.Type = (Carrier_T.eMeasureType) this.ChannelType;
				} catch (Exception) {

				}
				return Source;
			}


            /// <summary>
            /// Gets the ChannelMeasurement object created from this SMx trace channel.
            /// </summary>
            /// <returns>A ChannelMeasurement Object</returns>
			public ObroTo.DataStructures.ChannelMeasurement GetChannelMeasurement()
			{
                return GetChannelMeasurement(new ObroTo.DataStructures.ChannelMeasurement());
			}


            /// <summary>
            /// Gets the ChannelMeasurement object created from this SMx trace channel.
            /// </summary>
            /// <param name="cm">Fills cm with data to be included in the channel measurement.</param>
            /// <returns>A ChannelMeasurement Object</returns>
			public ObroTo.DataStructures.ChannelMeasurement GetChannelMeasurement(ObroTo.DataStructures.ChannelMeasurement cm)
			{
                // The channel number becomes the name as decimal text, and amplitude and measured
                // frequency are copied unchanged.
                cm.Name = this.ChannelNumber.ToString();
				cm.LevelIncDmV = this.MeasuredAmplitude;
                cm.Frequency = this.MeasuredFrequency;
				return cm;
			}
			#endregion

		}
		#endregion

        #region IChannelMeasurementProvider Members
        /// <summary>
        /// Create a ChannelMeasurement List based on this SMx Trace message.
        /// </summary>
        /// <returns>a ChannelMeasurement list</returns>
        public ObroTo.DataStructures.ChannelMeasurement[] GetChannelMeasurementArray()
        {
            // Returns null when no channel array exists or it is shorter than the stored count;
            // otherwise one new measurement per channel in index order.
            ObroTo.DataStructures.ChannelMeasurement[] cms = null;
            // a packet has been loaded
            // get bandscan settings and parse specific channels
            if (mChannels != null && mChannels.Length >= NumberOfChannel) {
                // allocate measures object
                cms = new ObroTo.DataStructures.ChannelMeasurement[NumberOfChannel];
                // retrieve measures
                for (int i = 0; i < NumberOfChannel; i++) {
                    cms[i] = this[i].GetChannelMeasurement();
                }
            }
            return cms;
        }
        #endregion

        #region IChannelMeasurementProvider Members


        /// <summary>
        /// Forwards to GetChannelMeasurementArray, so both members build the same kind of array.
        /// </summary>
        public ObroTo.DataStructures.ChannelMeasurement[] GetChannelMeasurements()
        {
            return this.GetChannelMeasurementArray();
        }

        public short GetNumberOfChannels()
        {
            return this.NumberOfChannel;
        }

        #endregion
    }
}
