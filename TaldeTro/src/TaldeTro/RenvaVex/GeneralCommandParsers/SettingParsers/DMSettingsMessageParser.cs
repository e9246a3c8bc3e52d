using MelneVel;
using BrariLin;
using TaldeTro.AvDrarorenProtocol;
using eAT2000Modes = DeviceInfo.AT2000.eAT2000Modes;

namespace TaldeTro.RenvaVex.GeneralCommandParsers.SettingParsers
{
    /// <summary>
    /// Settings page for the DM mode, used for both requests and set commands. The 28-byte data
    /// section is filled from a DMSettings object whose DataBuffer points back at this parser.
    /// </summary>
    public class DMSettingsMessageParser : SetSettingsCommandParser
    {
        /// <SUMMARY>Minimum Data Length a data packet can be</SUMMARY>
        private const int MinDataLen = 28;

        private DMSettings mSettings = null;
        /// <summary>
        /// Gets or sets the Device Settings object.
        /// </summary>
        /// <value>The settings.</value>
        public DMSettings Settings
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
        /// Gets the base settings.
        /// </summary>
        /// <value></value>
        public override IBaseSettings BaseSettings
        {
            get
            {
                return mSettings;
            }
            set
            {
                // A value of any other settings type is ignored, and the current DMSettings stays
                // in place.
                if (value is DMSettings)
                {
                    mSettings = value as DMSettings;
                }
            }
        }

        /// <summary>
        /// Default Class Constructor
        /// </summary>
        /// <param name="Packet">The packet to derive the settings object from</param>
        public DMSettingsMessageParser(DrarorenPacket Packet)
            : base(Packet)
        {
            mSettings = new DMSettings();
            // Links the settings to this parser as their buffer. SubType is a request until a
            // chained constructor changes it.
            mSettings.DataBuffer = this;

            SubType = eGeneralMessageTypes.GetSettings;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="Packet">The Packet</param>
        /// <param name="settings">The settings object</param>
        public DMSettingsMessageParser(DrarorenPacket Packet, DMSettings settings)
            : this(Packet, settings, false)
        {
            ;
        }


        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="Packet">The Packet</param>
        /// <param name="settings">The settings object</param>
        /// <param name="GetSettings">Determination of new settings or request for settings</param>
        public DMSettingsMessageParser(DrarorenPacket Packet, DMSettings settings, bool GetSettings)
            : this(Packet)
        {
            // this(Packet) has already run, so a fresh DMSettings and the GetSettings sub-type are
            // in place before this branch.
            if (GetSettings)
            {
                // On a request, a null settings object keeps the default one built above.
                if (settings != null)
                {
                    mSettings = settings;
                    settings.DataBuffer = this;

                    SubType = eGeneralMessageTypes.GetSettings;
                }
            }
            else
            {
                // settings must not be null here. The packet takes the passed settings' bytes,
                // while Settings stays the default object made by this(Packet).
                Packet.DataSection = settings.DataBuffer.Data;
                SubType = eGeneralMessageTypes.SetSettings;
            }
        }

        /// <summary>
        /// Prepares the message for sending. This must be called to build the data 
        /// buffer ready for transmission. Will inlude copying the settings to the data buffer
        /// it extended. Should also be called in extended classes after settings have been copied
        /// </summary>
        /// <param name="Source">The sender address</param>
        /// <param name="Destination">The Destination address</param>
        public override void PrepareForSending(ushort Source, ushort Destination)
        {
            if (Settings != null)
            {
                byte[] Data = Settings.DataBuffer.Data;
                // The settings bytes overwrite the start of the data buffer. The buffer must hold
                // at least Data.Length bytes, or BlockCopy throws ArgumentException.
                System.Buffer.BlockCopy(Data, 0, this.DataBuffer, 0, Data.Length);
            }

            // Runs after the copy, so the base prepares a buffer that already holds the settings.
            base.PrepareForSending(Source, Destination);
        }

        /// <summary>
        /// Returns the Minimum Length of the Data Section
        /// </summary>
        /// <returns>int</returns>
        protected override int GetMinimumDataLen()
        {
            return MinDataLen;
        }

        /// <summary>
        /// Gets the mode of this settings page
        /// </summary>
        /// <returns>Returns the Mode</returns>
        protected override eAT2000Modes GetMode()
        {
            return RemoteModeType;
        }

        /// <summary>
        /// Checks if a Packet is compatible with this Object Type
        /// </summary>
        /// <param name="packet">The Packet to check</param>
        /// <returns>int - higher the value the Closer the Match</returns>
        public new static int IsCompatible(DrarorenPacket packet)
        {
            int Closeness = 0;

            // Both sub-types need 28 bytes and a fixed length. A set-settings packet scores the
            // plain derivation level, and a get-settings packet scores one more. For example, a
            // level of 5 gives 5 or 6. If neither matches, the result is 0.
            if (GeneralMessageParser.IsCompatible(packet, SetSettingsCommandParser.SubMessageType, MinDataLen, IsFixedLength))
            {
                Closeness = GetParserDerivationLevel(typeof(DMSettingsMessageParser));
            }
            else if (GeneralMessageParser.IsCompatible(packet, GetSettingsMessageParser.SubMessageType, MinDataLen, IsFixedLength))
            {
                Closeness = GetParserDerivationLevel(typeof(DMSettingsMessageParser)) + 1;
            }

            return Closeness;
        }

        #region PROPERTIES
        /// <summary>
        /// Gets the Mode this class represents
        /// </summary>
        /// <value></value>
        public static eAT2000Modes RemoteModeType
        {
            get
            {
                return eAT2000Modes.DM;
            }
        }

        /// <summary>
        /// Returns a True or False depending if this Message has a fix length
        /// </summary>
        /// <value></value>
        public static new bool IsFixedLength
        {
            get
            {
                return true;
            }
        }
        #endregion
    }
}
