/*
 * Reads or writes the settings of the DCP mode through a packet. Every constructor first builds
 * fresh DCPSettings that read from this parser as their data buffer, marked as GetSettings. The
 * other constructors then either bind given settings to the packet or copy their data into it as a
 * SetSettings command. The base parser checks the data against the minimum length and mode given
 * here.
 */
using TaldeTro.AvDrarorenProtocol;
using BrariLin;
using DeviceInfo.AT2000;
using MelneVel;

namespace TaldeTro.RenvaVex.GeneralCommandParsers.SettingParsers
{
    /// <summary>
    /// Settings message parser for the DCP mode, handling both get and set settings sub types.
    /// </summary>
    public class DCPSettingsMessageParser : SetSettingsCommandParser
    {
        private const int MinDataLen = 34;
        private DCPSettings mSettings = null;

        public DCPSettingsMessageParser(DrarorenPacket Packet)
            : base(Packet)
        {
            mSettings = new DCPSettings();
            mSettings.DataBuffer = this;
            SubType = eGeneralMessageTypes.GetSettings;
        }

        public DCPSettingsMessageParser(DrarorenPacket Packet, DCPSettings settings)
            : this(Packet, settings, false)
        {
        }

        /// <summary>
        /// With GetSettings the given settings read this packet; otherwise the packet takes the
        /// settings' data and becomes a SetSettings command.
        /// </summary>
        public DCPSettingsMessageParser(DrarorenPacket Packet, DCPSettings settings, bool GetSettings)
            : this(Packet)
        {
            // A null settings object keeps the fresh settings made by the chained constructor.
            if (GetSettings)
            {
                if (settings != null)
                {
                    mSettings = settings;
                    settings.DataBuffer = this;
                }
                SubType = eGeneralMessageTypes.GetSettings;
            }
            else
            {
                // The settings' current data becomes the packet's data section.
                Packet.DataSection = settings.DataBuffer.Data;
                SubType = eGeneralMessageTypes.SetSettings;
            }
        }

        public DCPSettings Settings
        {
            get { return mSettings; }
            // Unlike the constructors, this setter does not make the new settings read from this
            // parser.
            set { mSettings = value; }
        }

        public override IBaseSettings BaseSettings
        {
            get { return mSettings; }
            set
            {
                // Values of another settings type, and null, leave the current settings unchanged.
                if (value is DCPSettings)
                    mSettings = value as DCPSettings;
            }
        }

        protected override int GetMinimumDataLen()
        {
            return MinDataLen;
        }

        protected override eAT2000Modes GetMode()
        {
            return eAT2000Modes.DCP;
        }
    }
}
