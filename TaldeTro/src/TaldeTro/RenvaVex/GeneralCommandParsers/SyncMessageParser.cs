/*
 * Reads and writes the fixed-length sync request: a 16-bit value at data offset 4 followed by a
 * 32-bit parameter at offset 6, on top of the layout handled by GeneralMessageParser.
 */
using System;

using TaldeTro.AvPacketManager;
using TaldeTro.AvDrarorenProtocol;

namespace TaldeTro.RenvaVex.GeneralCommandParsers
{
    public class SyncMessageParser : GeneralMessageParser
    {
        /// <summary>
        /// Ten bytes cover the value word at offsets 4 to 5 and the parameter at offsets 6 to 9.
        /// </summary>
        private const int MinDataLen = 10;
        public SyncMessageParser(DrarorenPacket Packet)
            : base(Packet)
        {
        }
        protected override int GetMinimumDataLen()
        {
            return MinDataLen;
        }
        protected override eGeneralMessageTypes GetSubType()
        {
            return SubMessageType;
        }
        public UInt16 SyncValue
        {
            get
            {
                return GetUShort(4);
            }
            set
            {
                SetUShort(value, 4);
            }
        }
        /// <summary>
        /// The parameter runs to offset 10, which is the end of the ten-byte minimum data length.
        /// </summary>
        public UInt32 SyncParam
        {
            get
            {
                return GetUint32(6);
            }
            set
            {
                SetUint32(value, 6);
            }
        }
        /// <summary>
        /// Returns this type's derivation level when the shared IsCompatible check accepts the
        /// packet against the sync subtype, the ten-byte minimum and fixed length; otherwise
        /// returns 0.
        /// </summary>
        public static int IsCompatible(DrarorenPacket packet)
        {
            int lvl = 0;
            if (IsCompatible(packet, SubMessageType, MinDataLen, IsFixedLength))
            {
                lvl = GetParserDerivationLevel(typeof(SyncMessageParser));
            }
            return lvl;
        }
        public static eGeneralMessageTypes SubMessageType
        {
            get { return eGeneralMessageTypes.SyncRequest; }
        }
        public static bool IsFixedLength
        {
            get { return true; }
        }
    }
}
