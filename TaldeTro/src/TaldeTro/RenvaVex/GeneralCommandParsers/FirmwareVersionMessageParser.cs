/*
 * Reads and writes the firmware-version reply as fixed offsets in the packet's data section. Each
 * property is a thin getter/setter pair over the base class's byte accessors. The layout starts at
 * offset 4 with a 16-byte name, followed by fourteen 2-byte component versions packed from 20 to
 * 47 and a short at 48. A second block of 2-byte versions runs from 60 to 69, then a byte sits at
 * 94 and a uint at 96. Bytes 50 to 59, 70 to 93 and 95 are touched by no property.
 */
using MelneVel;
using TaldeTro.AvDrarorenProtocol;

namespace TaldeTro.RenvaVex.GeneralCommandParsers
{
    public class FirmwareVersionMessageParser : GeneralMessageParser
    {
        /// <summary>
        /// 100 is exactly the end of the last field, since MinimumMonServerVersion occupies bytes
        /// 96 to 99. If any field is moved past 99, this value must be raised with it, or a packet
        /// meeting the minimum could still be too short for that field.
        /// </summary>
        private const int MinDataLen = 100;

        public FirmwareVersionMessageParser(AvDrarorenProtocol.DrarorenPacket Packet)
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

        public string VersionName
        {
            get
            {
                // Spans bytes 4 to 19. SAVersion starts right after it at 20, so the 16-byte width
                // cannot grow without moving every field that follows.
                return GetString(4, 16);
            }
            set
            {
                SetString(value, 4, 16);
            }
        }

        public short MonitoringVersion
        {
            get
            {
                // Signed, unlike the component versions before it. It follows QAMVersion (46 to
                // 47) directly, and the next field only starts at 60.
                return GetShort(48);
            }
            set
            {
                SetShort(value, 48);
            }
        }

        public short ProtocolVersion
        {
            get
            {
                // Sits between SetupVersion (60) and ParamsVersion (64), so the second block runs
                // 60, 62, 64, 66, 68 in a different order from the declarations.
                return GetShort(62);
            }
            set
            {
                SetShort(value, 62);
            }
        }

        public AT2000OperatingSystemTypes OsType
        {
            get
            {
                // A single byte cast straight to the enum. A byte with no matching member still
                // converts, giving an unnamed enum value rather than an error.
                return (AT2000OperatingSystemTypes)GetByte(94);
            }
            set
            {
                SetByte((byte)value, 94);
            }
        }


        public ushort SAVersion
        {
            get
            {
                // First of fourteen consecutive 2-byte fields, running from SAVersion at 20 to
                // QAMVersion at 46; each following property's offset is 2 more than the one before
                // it.
                return GetUShort(20);
            }
            set
            {
                SetUShort(value, 20);
            }
        }

        public ushort SSVersion
        {
            get
            {
                return GetUShort(22);
            }
            set
            {
                SetUShort(value, 22);
            }
        }

        public ushort BASVersion
        {
            get
            {
                return GetUShort(24);
            }
            set
            {
                SetUShort(value, 24);
            }
        }

        public ushort DCPVersion
        {
            get
            {
                return GetUShort(26);
            }
            set
            {
                SetUShort(value, 26);
            }
        }

        public ushort SM1Version
        {
            get
            {
                return GetUShort(28);
            }
            set
            {
                SetUShort(value, 28);
            }
        }

        public ushort SM2Version
        {
            get
            {
                return GetUShort(30);
            }
            set
            {
                SetUShort(value, 30);
            }
        }

        public ushort SM6Version
        {
            get
            {
                return GetUShort(32);
            }
            set
            {
                SetUShort(value, 32);
            }
        }

        public ushort SMnVersion
        {
            get
            {
                return GetUShort(34);
            }
            set
            {
                SetUShort(value, 34);
            }
        }

        public ushort HUMVersion
        {
            get
            {
                return GetUShort(36);
            }
            set
            {
                SetUShort(value, 36);
            }
        }

        public ushort NIVersion
        {
            get
            {
                return GetUShort(38);
            }
            set
            {
                SetUShort(value, 38);
            }
        }

        public ushort FRVersion
        {
            get
            {
                return GetUShort(40); 
            }
            set
            {
                SetUShort(value, 40);
            }
        }

        public ushort DMVersion
        {
            get
            {
                return GetUShort(42);
            }
            set
            {
                SetUShort(value, 42);
            }
        }

        public ushort TDMAVersion
        {
            get
            {
                return GetUShort(44);
            }
            set
            {
                SetUShort(value, 44);
            }
        }

        public ushort QAMVersion
        {
            get
            {
                return GetUShort(46);
            }
            set
            {
                SetUShort(value, 46);
            }
        }

        public ushort SetupVersion
        {
            get
            {
                // Opens the second version block, after the unused bytes 50 to 59.
                return GetUShort(60);
            }
            set
            {
                SetUShort(value, 60);
            }
        }

        public ushort ParamsVersion
        {
            get
            {
                return GetUShort(64);
            }
            set
            {
                SetUShort(value, 64);
            }
        }

        public ushort SwitchDriverVersion
        {
            get
            {
                return GetUShort(66);
            }
            set
            {
                SetUShort(value, 66);
            }
        }

        public ushort QIAVersion
        {
            get
            {
                return GetUShort(68);
            }
            set
            {
                SetUShort(value, 68);
            }
        }

        public uint MinimumMonServerVersion
        {
            get
            {
                // Four bytes at 96 to 99. This is the last field in the layout and the one that
                // fixes MinDataLen at 100.
                return GetUint32(96);
            }
            set
            {
                SetUint32(value, 96);
            }
        }

        /// <summary>
        /// Returns this type's derivation level when the base check passes for FirmwareVersion with
        /// the 100-byte minimum, else 0.
        /// </summary>
        public static int IsCompatible(AvDrarorenProtocol.DrarorenPacket packet)
        {
            int returnValue = 0;
            if (GeneralMessageParser.IsCompatible(packet, FirmwareVersionMessageParser.SubMessageType, 
                    FirmwareVersionMessageParser.MinDataLen, FirmwareVersionMessageParser.IsFixedLength))
            {
                returnValue = DrarorenMessageParser.GetParserDerivationLevel(typeof(FirmwareVersionMessageParser));
            }
            return returnValue;

        }

        public static eGeneralMessageTypes SubMessageType
        {
            get
            {
                return eGeneralMessageTypes.FirmwareVersion;
            }
        }

        public static bool IsFixedLength
        {
            get
            {
                return true;
            }
        }


    }
}
