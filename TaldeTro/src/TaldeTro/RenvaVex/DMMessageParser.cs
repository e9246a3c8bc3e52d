using TaldeTro.AvDrarorenProtocol;

namespace TaldeTro.RenvaVex
{
    /// <summary>
    /// Extends the eDM command with two 16-bit fields: Ratio at offset 4 and Modulation at offset
    /// 6. The data section therefore needs 8 bytes (offsets 0 to 7).
    /// </summary>
    public class DMMessageParser : DMCommandParser
    {


        /// <summary>
        /// Default Object Constructor
        /// </summary>
        /// <param name="Packet">The Packet to break down</param>
        public DMMessageParser(DrarorenPacket Packet)
            : base(Packet)
        {
            // The base constructor has already made this check and called the overridden
            // GetMinimumDataLen, which sized the buffer to 8 bytes. This block repeats the work
            // only if DataLength is still 0.
            if (m_Packet.DataLength == 0)
            {
                // construct data buffer and set the defauly variables
                SetDataSectionMinimumSize(GetMinimumDataLen());
                SubCommand = 1;
            }
        }

        /// <summary>
        /// Returns the Type of Message that the Constructed Packet Is
        /// </summary>
        /// <returns></returns>
        public override DrarorenPacket.PacketType GetMessageType()
        {
            return MessageType;
        }

        /// <summary>
        /// Returns the Minimum Length of the Data Section
        /// </summary>
        /// <returns>int</returns>
        protected override int GetMinimumDataLen()
        {
            // This must stay at least 8 so that Modulation (offsets 6 to 7) fits.
            return MinimumDataLength;
        }

        #region FIELD ACCESSORS
        public ushort Ratio
        {
            get { return GetUShort(4); }
            set { SetUShort(value, 4); }
        }

        public ushort Modulation
        {
            get { return GetUShort(6); }
            set { SetUShort(value, 6); }
        }
        #endregion

        /// <summary>
        /// Checks if a Packet is compatible with this Object Type
        /// </summary>
        /// <param name="packet">The Packet to check</param>
        /// <returns>int - higher the value the Closer the Match</returns>
        public static new int IsCompatible(DrarorenPacket packet)
        {
            int Closeness = 0;

            // Uses this class's hidden statics: an 8-byte minimum and variable length, unlike the
            // base's 4 bytes and fixed length.
            if (DrarorenMessageParser.IsCompatible(packet, MessageType, MinimumDataLength, IsFixedLength))
            {
                Closeness = GetParserDerivationLevel(typeof(DMMessageParser));
            }
            return Closeness;
        }


        /// <summary>
        /// Gets the Type of Message this class represents
        /// </summary>
        /// <value></value>
        public static new DrarorenPacket.PacketType MessageType
        {
            get
            {
                // Same message type as DMCommandParser. Only the length rules and the derivation
                // level tell the two apart.
                return DrarorenPacket.PacketType.eDM;
            }
        }

        /// <summary>
        /// Returns a True or False depending if this Message has a fix length
        /// </summary>
        /// <value></value>
        public static new bool IsFixedLength
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Returns the Minimum of the Message
        /// </summary>
        /// <value>The minimum data length.</value>
        public static int MinimumDataLength
        {
            get
            {
                return 8;
            }
        }

    }
}
