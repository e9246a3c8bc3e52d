/*
 * Carries SA settings, reported as mode AT2000, in a fixed-length get- or set-settings general
 * message of at least 96 bytes. When built from a packet alone, or with GetSettings true, the
 * parser binds an SASettings object to itself as its data buffer. With GetSettings false, the
 * packet's data section is replaced by the given settings' buffer data and the subtype becomes
 * SetSettings. PrepareForSending adds no copy step and leaves the packet to the base class.
 */
using TaldeTro.AvDrarorenProtocol;
using BrariLin;
using ObroTo.BufferParser;
using DeviceInfo.AT2000;
using MelneVel;

namespace TaldeTro.RenvaVex.GeneralCommandParsers.SettingParsers
{
    public class SASettingsMessageParser : SetSettingsCommandParser
    {
        private const int MinDataLen = 96;
        private MelneVel.SASettings mSettings = null;

        public SASettingsMessageParser(DrarorenPacket Packet)
            : base(Packet)
        {
            mSettings = new MelneVel.SASettings();
            mSettings.DataBuffer = this;
            SubType = eGeneralMessageTypes.GetSettings;
        }

        public SASettingsMessageParser(DrarorenPacket Packet, MelneVel.SASettings settings)
            : this(Packet, settings, false)
        {
        }

        /// <summary>
        /// Chains to the packet-only constructor, which has already created and bound a fresh
        /// SASettings.
        /// </summary>
        public SASettingsMessageParser(DrarorenPacket Packet, MelneVel.SASettings settings, bool GetSettings)
            : this(Packet)
        {
            if (GetSettings)
            {
                if (settings != null)
                {
                    mSettings = settings;
                    settings.DataBuffer = this;
                }
                // Set even when settings is null; in that case the fresh SASettings from the
                // chained constructor stays in use.
                SubType = eGeneralMessageTypes.GetSettings;
            }
            else
            {
                // The packet's data section becomes the given settings' buffer data, and the
                // subtype switches to SetSettings.
                Packet.DataSection = settings.DataBuffer.Data;
                SubType = eGeneralMessageTypes.SetSettings;
            }
        }

        public MelneVel.SASettings Settings
        {
            get
            {
                return mSettings;
            }
            set
            {
                mSettings = value;
            }
        }

        /// <summary>
        /// The setter ignores a value of any other settings type and keeps the current settings.
        /// </summary>
        public override IBaseSettings BaseSettings
        {
            get
            {
                return mSettings;
            }
            set
            {
                if (value is MelneVel.SASettings)
                    mSettings = value as MelneVel.SASettings;
            }
        }

        protected override int GetMinimumDataLen()
        {
            return MinDataLen;
        }

        protected override eAT2000Modes GetMode()
        {
            return RemoteModeType;
        }

        /// <summary>
        /// Returns 0 when neither subtype matches. A get-settings match ranks one above the
        /// set-settings level.
        /// </summary>
        public static int IsCompatible(DrarorenPacket packet)
        {
            if (GeneralMessageParser.IsCompatible(packet, SetSettingsCommandParser.SubMessageType, MinDataLen, IsFixedLength))
                return DrarorenMessageParser.GetParserDerivationLevel(typeof(SASettingsMessageParser));
            else if (GeneralMessageParser.IsCompatible(packet, GetSettingsMessageParser.SubMessageType, MinDataLen, IsFixedLength))
                return DrarorenMessageParser.GetParserDerivationLevel(typeof(SASettingsMessageParser)) + 1;      // this is due to the fact that tlv derived parsers are place first 
            else
                return 0;
        }

        public static eAT2000Modes RemoteModeType
        {
            get
            {
                return eAT2000Modes.AT2000;
            }
        }

        public static bool IsFixedLength
        {
            get
            {
                return true;
            }
        }

        #region IBaseBufferParser Members

        /// <summary>
        /// Only forwards to the base. Unlike the QAM, SMn and SMx parsers, it copies no settings
        /// bytes into DataBuffer first.
        /// </summary>
        public override void PrepareForSending(ushort Source, ushort Destination)
        {
            base.PrepareForSending(Source, Destination);
        }

        #endregion
    }
}
