/*
 * Carries FR-mode settings in a settings message, binding an FRSettings object to this parser
 * through its DataBuffer. The constructors choose the direction. The one-argument form, and the
 * form with GetSettings true, mark the message GetSettings. With GetSettings false, the supplied
 * settings' bytes become the packet's data section and the message is marked SetSettings.
 * PrepareForSending copies the bound settings' data into DataBuffer before the base class prepares
 * the packet.
 */
using System;
using MelneVel;

namespace TaldeTro.RenvaVex.GeneralCommandParsers.SettingParsers
{
    public class FRSettingsMessageParser: SetSettingsCommandParser
    {
        private const int MinDataLen = 86;
        private FRSettings mSettings = null;

        public FRSettingsMessageParser(AvDrarorenProtocol.DrarorenPacket Packet)
            : base(Packet)
        {
            mSettings = new FRSettings();
            mSettings.DataBuffer = this;
            SubType = eGeneralMessageTypes.GetSettings;
        }

        public FRSettingsMessageParser(AvDrarorenProtocol.DrarorenPacket Packet, FRSettings settings)
            : this(Packet, settings, false)
        { 
        }

        public FRSettingsMessageParser(AvDrarorenProtocol.DrarorenPacket Packet, FRSettings settings, bool GetSettings)
            :this(Packet)
        {
            // Every path runs the one-argument constructor first, so mSettings already holds a
            // fresh FRSettings bound to this parser. With GetSettings true and settings null, that
            // fresh object is kept.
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
                // The supplied settings is not stored in mSettings here; only its DataBuffer.Data
                // becomes the packet's data section. A null settings throws
                // NullReferenceException.
                Packet.DataSection = settings.DataBuffer.Data;
                SubType = eGeneralMessageTypes.SetSettings;
            }
        }

        public FRSettings Settings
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

        public override BrariLin.IBaseSettings BaseSettings
        {
            get
            {
                return Settings;
            }
            set
            {
                // Values of any other type, including null, are ignored and the current settings
                // remain.
                if (value is FRSettings)
                {
                    Settings = value as FRSettings;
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

        public new static int IsCompatible(AvDrarorenProtocol.DrarorenPacket packet)
        {
            int returnValue = 0;
            // The SetSettings match is tried first. Both checks use the 86-byte minimum and the
            // fixed-length flag.
            if (GeneralMessageParser.IsCompatible(packet, SetSettingsCommandParser.SubMessageType
                , MinDataLen, IsFixedLength))
            {
                returnValue = DrarorenMessageParser.GetParserDerivationLevel(typeof(FRSettingsMessageParser));
            }
            else if (GeneralMessageParser.IsCompatible(packet, GetSettingsMessageParser.SubMessageType
                , MinDataLen, IsFixedLength))
            {
                // A GetSettings match scores one above HUMSettingsMessageParser's derivation
                // level, not this type's own level.
                returnValue = DrarorenMessageParser.GetParserDerivationLevel(typeof(HUMSettingsMessageParser)) + 1;
            }

            return returnValue;
        }

        public new static DeviceInfo.AT2000.eAT2000Modes RemoteModeType
        {
            get
            {
                return DeviceInfo.AT2000.eAT2000Modes.Free_Run;
            }
        }

        public new static bool IsFixedLength
        {
            get
            {
                return true;
            }
        }

        public override void PrepareForSending(ushort Source, ushort Destination)
        {
            if (Settings != null)
            {
                // Buffer.BlockCopy throws ArgumentException if DataBuffer is shorter than the
                // settings data. With Settings null the copy is skipped and the base runs on
                // DataBuffer unchanged.
                byte[] settingsData = Settings.DataBuffer.Data;
                Buffer.BlockCopy(settingsData, 0, DataBuffer, 0, settingsData.Length);
            }
            base.PrepareForSending(Source, Destination);
        }
    }
}
