/*
 * Carries SM1 settings in a fixed-length get- or set-settings general message of at least 40
 * bytes. Unlike the other settings parsers, GetMode returns the AT2000Mode field rather than a
 * constant. The two-argument constructor sets that field from the settings' Mode. The constructors
 * bind the settings object to the packet in the same get and set ways as the other settings
 * parsers. PrepareForSending copies the settings bytes into DataBuffer before the base class runs.
 */
using System;
using TaldeTro.AvDrarorenProtocol;
using BrariLin;
using ObroTo.BufferParser;
using DeviceInfo.AT2000;
using MelneVel;

namespace TaldeTro.RenvaVex.GeneralCommandParsers.SettingParsers
{
    public class SMxSettingsMessageParser : SetSettingsCommandParser
    {
        private const int MinDataLen = 40;
        private MelneVel.SM1Settings mSettings = null;

        public SMxSettingsMessageParser(DrarorenPacket Packet)
            : base(Packet)
        {
            mSettings = new MelneVel.SM1Settings();
            mSettings.DataBuffer = this;
            SubType = eGeneralMessageTypes.GetSettings;
        }

        /// <summary>
        /// Its body runs after the three-argument constructor has built the set-settings packet.
        /// Mode is narrowed to a byte before the enum cast. Any exception while reading it is
        /// swallowed, which leaves AT2000Mode unchanged.
        /// </summary>
        public SMxSettingsMessageParser(DrarorenPacket Packet, MelneVel.SM1Settings settings)
            : this(Packet, settings, false)
        {

            try
            {
                // Making sure that SettingMessageParser knows which device we're configuring before calling IsValid
                AT2000Mode = (eAT2000Modes)(byte)(settings.Mode);
            }
            catch (Exception) { }
        }

        /// <summary>
        /// The chained packet-only constructor has already bound a fresh SM1Settings and set the
        /// GetSettings subtype.
        /// </summary>
        public SMxSettingsMessageParser(DrarorenPacket Packet, MelneVel.SM1Settings settings, bool GetSettings)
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

        public MelneVel.SM1Settings Settings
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
                if (value is MelneVel.SM1Settings)
                    mSettings = value as MelneVel.SM1Settings;
            }
        }

        protected override int GetMinimumDataLen()
        {
            return MinDataLen;
        }

        /// <summary>
        /// Returns the instance field, so the mode is whatever the constructor or other code stored
        /// there. RemoteModeType's AT2020 is not read here.
        /// </summary>
        protected override eAT2000Modes GetMode()
        {
            return AT2000Mode;
        }

        /// <summary>
        /// Returns 0 when neither subtype matches. A get-settings match ranks one above the
        /// set-settings level.
        /// </summary>
        public static int IsCompatible(DrarorenPacket packet)
        {
            if (GeneralMessageParser.IsCompatible(packet, SetSettingsCommandParser.SubMessageType, MinDataLen, IsFixedLength))
                return DrarorenMessageParser.GetParserDerivationLevel(typeof(SMxSettingsMessageParser));
            else if (GeneralMessageParser.IsCompatible(packet, GetSettingsMessageParser.SubMessageType, MinDataLen, IsFixedLength))
                return DrarorenMessageParser.GetParserDerivationLevel(typeof(SMxSettingsMessageParser)) + 1;      // this is due to the fact that tlv derived parsers are place first 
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

        #region IBaseBufferParser Members

        /// <summary>
        /// Copies the settings' buffer bytes to the start of DataBuffer, then lets the base prepare
        /// the packet. When Settings is null, this step is skipped.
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
