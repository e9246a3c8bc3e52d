/*
 * Parses and builds the fixed-length settings message for the Q8900W analyser mode, in both its
 * get and set forms. A TDMASettings object is bound to the parser by being given this parser as
 * its DataBuffer. Before sending, the settings bytes are copied into the packet's data buffer.
 * IsCompatible accepts either subtype with the same 92-byte minimum.
 */
using System;

using TaldeTro.AvPacketManager;
using TaldeTro.AvDrarorenProtocol;
using MelneVel;
using DeviceInfo;
namespace TaldeTro.RenvaVex.GeneralCommandParsers.SettingParsers
{
    public class TDMASettingsMessageParser : SetSettingsCommandParser
    {
        /// <summary>
        /// Minimum data length checked for both subtypes by IsCompatible and returned by
        /// GetMinimumDataLen.
        /// </summary>
        private const int MinDataLen = 92;
        private TDMASettings mSettings = null;

        /// <summary>
        /// Starts every instance with a fresh TDMASettings bound to this parser and the GetSettings
        /// subtype; the other constructors chain here first.
        /// </summary>
        public TDMASettingsMessageParser(DrarorenPacket Packet)
            : base(Packet)
        {
            mSettings = new TDMASettings();
            mSettings.DataBuffer = this;
            SubType = eGeneralMessageTypes.GetSettings;
        }
        public TDMASettingsMessageParser(DrarorenPacket Packet, TDMASettings settings)
            : this(Packet, settings, false) { }
        /// <summary>
        /// With GetSettings true, a non-null settings object replaces the default one and is bound
        /// to this parser, while null keeps the default. With GetSettings false, the packet's data
        /// section is taken from settings.DataBuffer.Data, so settings must not be null, and the
        /// subtype becomes SetSettings. Settings then still holds the default object built by the
        /// chained constructor.
        /// </summary>
        public TDMASettingsMessageParser(DrarorenPacket Packet, TDMASettings settings, bool GetSettings)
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
                Packet.DataSection = settings.DataBuffer.Data;
                SubType = eGeneralMessageTypes.SetSettings;
            }
        }
        public TDMASettings Settings
        {
            get { return mSettings; }
            set { mSettings = value; }
        }
        public override BrariLin.IBaseSettings BaseSettings
        {
            get
            {
                return mSettings;
            }
            // Values that are not TDMASettings, null included, are ignored and the current
            // settings are kept.
            set
            {
                if (value is TDMASettings)
                {
                    mSettings = value as TDMASettings;
                }
            }
        }

        protected override int GetMinimumDataLen()
        {
            return MinDataLen;
        }


        protected override DeviceInfo.AT2000.eAT2000Modes GetMode()
        {
            return RemoteModeType;
        }
        public static int IsCompatible(DrarorenPacket packet)
        {
            int lvl = 0;
            // A SetSettings match gives the plain derivation level, a GetSettings match gives one
            // more, and no match gives 0.
            if (IsCompatible(packet, SetSettingsCommandParser.SubMessageType, MinDataLen, IsFixedLength))
            {
                lvl = GetParserDerivationLevel(typeof(TDMASettingsMessageParser));
            }
            else if (IsCompatible(packet, GetSettingsMessageParser.SubMessageType, MinDataLen, IsFixedLength))
            {
                lvl = GetParserDerivationLevel(typeof(TDMASettingsMessageParser)) + 1;
            }
            return lvl;
        }
        public static DeviceInfo.AT2000.eAT2000Modes RemoteModeType
        {
            get { return DeviceInfo.AT2000.eAT2000Modes.eAT2000Q8900WMode; }
        }
        public static bool IsFixedLength
        {
            get { return true; }
        }

        /// <summary>
        /// Copies the settings bytes to the start of the data buffer before the base
        /// PrepareForSending runs, so the buffer must be at least as long as those bytes. With no
        /// settings, the buffer is sent unchanged.
        /// </summary>
        public override void PrepareForSending(ushort Source, ushort Destination)
        {
            if (Settings != null)
            {
                byte[] Data = Settings.DataBuffer.Data;
                Buffer.BlockCopy(Data, 0, DataBuffer, 0, Data.Length);
            }
            base.PrepareForSending(Source, Destination);
        }
    }
}
