/*
 * Carries QAM settings, reported as mode AT2002, in a get- or set-settings general message of at
 * least 56 bytes. When the parser is built from a packet alone, or with GetSettings true, a
 * QAMSettings object uses this parser as its data buffer, so its values live in the packet. With
 * GetSettings false, the packet's data section is replaced by the given settings' buffer data and
 * the subtype becomes SetSettings. PrepareForSending copies the settings bytes into this parser's
 * buffer before the base class finishes the packet. IsCompatible ranks get-settings packets one
 * level above set-settings packets.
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
    public class QAMSettingsMessageParser : SetSettingsCommandParser
    {
        private const int MinDataLen = 56;
        /// <summary>
        /// Uses this parser as its DataBuffer, so reading it reads the packet's bytes.
        /// </summary>
        private MelneVel.QAMSettings mSettings = null;

        public QAMSettingsMessageParser(DrarorenPacket Packet)
            : base(Packet)
        {
            mSettings = new MelneVel.QAMSettings();
            mSettings.DataBuffer = this;
            SubType = eGeneralMessageTypes.GetSettings;
        }

        public QAMSettingsMessageParser(DrarorenPacket Packet, MelneVel.QAMSettings settings)
            : this(Packet, settings, false)
        {
        }

        /// <summary>
        /// Runs the packet-only constructor first, so mSettings already holds a fresh QAMSettings
        /// bound to this parser. In the GetSettings branch the fresh object is swapped for the
        /// given one only when that one is non-null.
        /// </summary>
        public QAMSettingsMessageParser(DrarorenPacket Packet, MelneVel.QAMSettings settings, bool GetSettings)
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

        public MelneVel.QAMSettings Settings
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
                if (value is MelneVel.QAMSettings)
                    mSettings = value as MelneVel.QAMSettings;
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
        /// Returns 0 when neither subtype matches. A set-settings match returns the derivation
        /// level and a get-settings match returns one more.
        /// </summary>
        public static int IsCompatible(DrarorenPacket packet)
        {
            if (GeneralMessageParser.IsCompatible(packet, SetSettingsCommandParser.SubMessageType, MinDataLen, IsFixedLength))
                return DrarorenMessageParser.GetParserDerivationLevel(typeof(QAMSettingsMessageParser));
            else if (GeneralMessageParser.IsCompatible(packet, GetSettingsMessageParser.SubMessageType, MinDataLen, IsFixedLength))
                return DrarorenMessageParser.GetParserDerivationLevel(typeof(QAMSettingsMessageParser)) + 1;      // this is due to the fact that tlv derived parsers are place first 
            else
                return 0;
        }

        public static eAT2000Modes RemoteModeType
        {
            get
            {
                return eAT2000Modes.AT2002;
            }
        }

        public static bool IsFixedLength
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Copies the settings' buffer bytes to the start of DataBuffer, then lets the base prepare
        /// the packet. When Settings is null, the base works on the bytes that are already there.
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
    }
}
