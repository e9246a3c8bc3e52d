/*
 * Settings parser for the AT2000_Hum mode. It keeps a HUMSettings object whose DataBuffer points
 * back at this parser, so the settings read and write through it. Depending on the constructor,
 * the packet becomes either a GetSettings reply bound to a settings object, or a SetSettings
 * command whose body is copied from given settings. Before sending, the settings' buffer data is
 * copied into this parser's buffer.
 */
using System;
using TaldeTro.RenvaVex;
using TaldeTro.AvDrarorenProtocol;
using DeviceInfo.AT2000;
using BrariLin;
using MelneVel;
using ObroTo.BufferParser;

namespace TaldeTro.RenvaVex.GeneralCommandParsers.SettingParsers
{
	/// <summary>
	/// Summary description for HUMSettingsMessageParser.
	/// </summary>
	public class HUMSettingsMessageParser : SetSettingsCommandParser
    {
        /// <summary>
        /// Fixed body length for this mode's settings; IsCompatible checks both accepted subtypes
        /// against it.
        /// </summary>
        private const int MinDataLen = 36;
		private HUMSettings mSettings = null;

		public HUMSettingsMessageParser(DrarorenPacket Packet) : base (Packet)
        {
			mSettings = new HUMSettings();
			mSettings.DataBuffer = this;
			// The one-argument form is a GetSettings reply. The three-argument form runs this
			// first and may then replace the settings and the subtype.
			SubType = eGeneralMessageTypes.GetSettings;
        }

		public HUMSettingsMessageParser(DrarorenPacket Packet, HUMSettings settings) : this(Packet, settings, false)
        {
        }

		public HUMSettingsMessageParser(DrarorenPacket Packet, HUMSettings settings, bool GetSettings) : this (Packet)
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
				// On this path settings must not be null, because its buffer data becomes the
				// packet's data section. The fresh HUMSettings made by the chained constructor
				// stays in mSettings.
				Packet.DataSection = settings.DataBuffer.Data;
                 SubType = eGeneralMessageTypes.SetSettings;
			}

        }

		public HUMSettings Settings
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

		#region virtual overrides

		public override IBaseSettings BaseSettings
		{
			get
			{
				return Settings;
			}
			set
			{
				// Settings of any other type are ignored and the current value is kept.
				if (value is HUMSettings)
				{
					Settings = value as HUMSettings;
				}
			}
		}
		#endregion

        #region Abstract Class implementations

		protected override int GetMinimumDataLen()
        {
			return MinDataLen;
        }

		protected override eAT2000Modes GetMode()
		{
			return RemoteModeType;
		}
		#endregion 

        #region static methods
        /// <summary>
        /// A packet of the class's own subtype gets this class's derivation level. A GetSettings
        /// packet that passes the same 36-byte fixed-length check gets that level plus one;
        /// anything else gets 0.
        /// </summary>
        public static int IsCompatible (DrarorenPacket packet)
        {
            int iDerivationLevel = 0;
            if (IsCompatible(packet, HUMSettingsMessageParser.SubMessageType, MinDataLen, HUMSettingsMessageParser.IsFixedLength))
            {
                //Derivation level is the the distance away from the base class (DrarorenMessageParser)
                iDerivationLevel = DrarorenMessageParser.GetParserDerivationLevel(typeof(HUMSettingsMessageParser));
            }
			else if (IsCompatible(packet, GetSettingsMessageParser.SubMessageType, MinDataLen, HUMSettingsMessageParser.IsFixedLength))
			{
				//Derivation level is the the distance away from the base class (DrarorenMessageParser)
				iDerivationLevel = DrarorenMessageParser.GetParserDerivationLevel(typeof(HUMSettingsMessageParser)) + 1;
			}

            return iDerivationLevel;
        }
        #endregion
        #region prop

		public static eAT2000Modes RemoteModeType
        {
            get
            {
				return eAT2000Modes.AT2000_Hum;
            }
        }
        #endregion prop

        #region Helper Functions
		public static bool IsFixedLength
        {
            get
            {
                return true;
            }
        }
        #endregion

        public override void PrepareForSending(ushort Source, ushort Destination)
		{
			if (Settings != null)
			{
				byte[] byData = Settings.DataBuffer.Data;
				// DataBuffer must be at least as long as the settings data, or BlockCopy throws.
				// The copy runs before base.PrepareForSending, so the base call sees the copied
				// bytes.
				Buffer.BlockCopy(byData, 0, DataBuffer, 0, byData.Length);
			}
			base.PrepareForSending (Source, Destination);
		}
    }
}
