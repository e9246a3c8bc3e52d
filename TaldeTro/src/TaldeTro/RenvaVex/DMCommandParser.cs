using TaldeTro.AvDrarorenProtocol;

namespace TaldeTro.RenvaVex
{
    /// <summary>
    /// Parser for the fixed-length eDM command packet. It has a 4-byte data section, and the
    /// sub-command sits at offset 2.
    /// </summary>
    public class DMCommandParser : DrarorenMessageParser
    {
        /// <SUMMARY>Minimum Data Length a data packet can be</SUMMARY>
        private const int MinDataLen = 4;

        /// <summary>
        /// Default Object Constructor
        /// </summary>
        /// <param name="Packet">The Packet to break down</param>
        public DMCommandParser(DrarorenPacket Packet)
            : base(Packet)
        {
            // Defaults are applied only to an empty packet. A packet with received data keeps its
            // bytes as read. GetMinimumDataLen is virtual, so while a derived parser is being
            // built, this sizes the buffer to the derived minimum (8 for DMMessageParser), not 4.
            if (m_Packet.DataLength == 0)
            {
                // construct data buffer and set the defauly variables
                SetDataSectionMinimumSize(GetMinimumDataLen());
                // Offset 2 lies inside the 4-byte minimum sized just above.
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
            return MinDataLen;
        }

        #region FIELD ACCESSORS
        public byte SubCommand
        {
            get { return GetByte(2); }
            set { SetByte(value, 2); }
        }
        #endregion

        /// <summary>
        /// Checks if a Packet is compatible with this Object Type
        /// </summary>
        /// <param name="packet">The Packet to check</param>
        /// <returns>int - higher the value the Closer the Match</returns>
        public static int IsCompatible(DrarorenPacket packet)
        {
            int Closeness = 0;
            // This uses this class's own static MessageType, MinDataLen and IsFixedLength. Derived
            // classes hide these with new, so their values do not apply here.
            if (DrarorenMessageParser.IsCompatible(packet, MessageType, MinDataLen, IsFixedLength))
            {
                Closeness = GetParserDerivationLevel(typeof(DMCommandParser));
            }
            // 0 means the packet is not compatible.
            return Closeness;
        }


        /// <summary>
        /// Gets the Type of Message this class represents
        /// </summary>
        /// <value></value>
        public static DrarorenPacket.PacketType MessageType
        {
            get
            {
                return DrarorenPacket.PacketType.eDM;
            }
        }

        /// <summary>
        /// Returns a True or False depending if this Message has a fix length
        /// </summary>
        /// <value></value>
        public static bool IsFixedLength
        {
            get
            {
                return true;
            }
        }

    }
}
