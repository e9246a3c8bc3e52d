/*
 * Carries SMn settings in a fixed-length get- or set-settings general message of at least 22
 * bytes. The mode is AT2020 both in the AT2000Mode field set at construction and in GetMode. The
 * packet-only constructor binds a fresh SMnSettings to this parser as its data buffer. The
 * three-argument form either swaps in the given settings (GetSettings true and settings non-null)
 * or copies their buffer data into the packet and switches to SetSettings. PrepareForSending
 * copies the settings bytes into DataBuffer and then lets the base class finish.
 */
using System;
using TaldeTro.AvDrarorenProtocol;
using BrariLin;
using ObroTo.BufferParser;
using TaldeTro.RenvaVex;
using TaldeTro.RenvaVex.GeneralCommandParsers;
using TaldeTro.RenvaVex.GeneralCommandParsers.SettingParsers;
using DeviceInfo.AT2000;
using MelneVel;

namespace TaldeTro.RenvaVex.GeneralCommandParsers.SettingParsers
{
    public class SMnSettingsMessageParser : SetSettingsCommandParser
    {
        private const int MinDataLen = 22;
        private MelneVel.SMnSettings mSettings = null;

        public SMnSettingsMessageParser(DrarorenPacket Packet)
            : base(Packet)
        {
            // The field is set to the same AT2020 that GetMode returns, so the inherited field and
            // the override agree.
            AT2000Mode = eAT2000Modes.AT2020;
            mSettings = new MelneVel.SMnSettings();
            mSettings.DataBuffer = this;
            SubType = eGeneralMessageTypes.GetSettings;
        }

        public SMnSettingsMessageParser(DrarorenPacket Packet, MelneVel.SMnSettings settings)
            : this(Packet, settings, false)
        {
        }

        /// <summary>
        /// The chained packet-only constructor has already set the mode, the fresh settings and the
        /// GetSettings subtype before either branch runs.
        /// </summary>
        public SMnSettingsMessageParser(DrarorenPacket Packet, MelneVel.SMnSettings settings, bool GetSettings)
            : this(Packet)
        {
            if (GetSettings)
            {
                if (settings != null)
                {
                    mSettings = settings;
                    settings.DataBuffer = this;
                    SubType = eGeneralMessageTypes.GetSettings;
                }
            }
            else
            {
                // The packet's data section becomes the given settings' buffer data, and the
                // subtype switches to SetSettings.
                Packet.DataSection = settings.DataBuffer.Data;
                SubType = eGeneralMessageTypes.SetSettings;
            }
        }

        public MelneVel.SMnSettings Settings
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

        public override IBaseSettings BaseSettings
        {
            get
            {
                return mSettings;
            }
            set
            {
                // The setter ignores a value of any other settings type and keeps the current
                // settings.
                if (value is MelneVel.SMnSettings)
                    mSettings = value as MelneVel.SMnSettings;
            }
        }

        #region DrarorenMessageParser Members

        protected override int GetMinimumDataLen()
        {
            return MinDataLen;
        }

        protected override eAT2000Modes GetMode()
        {
            return RemoteModeType;
        }

        /// <summary>
        /// Returns 0 when neither subtype matches. A get-settings match returns the derivation
        /// level plus one.
        /// </summary>
        public static int IsCompatible(DrarorenPacket packet)
        {
            if (GeneralMessageParser.IsCompatible(packet, SetSettingsCommandParser.SubMessageType, MinDataLen, IsFixedLength))
                return DrarorenMessageParser.GetParserDerivationLevel(typeof(SMnSettingsMessageParser));
            else if (GeneralMessageParser.IsCompatible(packet, GetSettingsMessageParser.SubMessageType, MinDataLen, IsFixedLength))
                return DrarorenMessageParser.GetParserDerivationLevel(typeof(SMnSettingsMessageParser)) + 1;      // this is due to the fact that tlv derived parsers are place first 
            else
                return 0;
        }

        public static eAT2000Modes RemoteModeType
        {
            get
            {
                return eAT2000Modes.AT2020;
            }
        }

        public static bool IsFixedLength
        {
            get
            {
                return true;
            }
        }

        #endregion

        #region IBaseBufferParser Members

        /// <summary>
        /// Copies the settings' buffer over the start of DataBuffer before the base prepares the
        /// packet. For a 22-byte settings buffer, bytes 0 to 21 are overwritten and any later bytes
        /// are left as they are.
        /// </summary>
        public override void PrepareForSending(ushort Source, ushort Destination)
        {
            if (Settings != null)
            {
                byte[] buf = Settings.DataBuffer.Data;
                System.Buffer.BlockCopy(buf, 0, DataBuffer, 0, buf.Length);
            }

            base.PrepareForSending(Source, Destination);
        }

        #endregion
    }
}
