/*
 * Parses and builds a settings message whose content is an NISettings object. The constructors
 * point that object's DataBuffer at this parser, so setting reads and writes go through this
 * message's data. The sub type is GetSettings unless the three-argument constructor is given
 * false, which copies the settings' bytes into the packet and marks it SetSettings. IsCompatible
 * ranks packets of either sub type, and PrepareForSending copies the settings bytes into the data
 * before the base class finishes the packet.
 */
using System;

using DeviceInfo.AT2000 ;
using MelneVel;
using BrariLin;

namespace TaldeTro.RenvaVex.GeneralCommandParsers.SettingParsers
{
	/// <summary>
	/// Summary description for NISettingsMessageParser.
	/// </summary>
	public class NISettingsMessageParser : SetSettingsCommandParser
	{
		private NISettings mSettings = null ;

		public NISettings Settings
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
				// Values that are not NISettings, null included, are ignored and the current
				// settings kept.
				if ( value is NISettings)
					mSettings = value as NISettings;
			}
		}

		public NISettingsMessageParser (TaldeTro.AvDrarorenProtocol.DrarorenPacket Packet) :base (Packet)
		{
			mSettings = new NISettings();
			((BaseSettings) mSettings).DataBuffer = this;
			SubType = eGeneralMessageTypes.GetSettings;
		}

	/// <summary>
	/// Passes false, so this builds a SetSettings message from the given settings.
	/// </summary>
	public NISettingsMessageParser (TaldeTro.AvDrarorenProtocol.DrarorenPacket Packet, NISettings settings) :this (Packet, settings, false)
	{
	}

	/// <summary>
	/// The chained constructor has already set up fresh settings and the GetSettings sub type; with
	/// GetSettings true and null settings those stay. With false, settings must not be null, since
	/// its DataBuffer supplies the packet's data section.
	/// </summary>
	public NISettingsMessageParser (TaldeTro.AvDrarorenProtocol.DrarorenPacket Packet, NISettings settings, bool GetSettings) :this (Packet)
	{
		if (GetSettings)
		{
			if (settings != null)
			{
				mSettings = settings;
				((BaseSettings) settings).DataBuffer = this;
				SubType = eGeneralMessageTypes.GetSettings;
			}
		}
		else
		{
			Packet.DataSection = ((BaseSettings) settings).DataBuffer.Data;
			SubType = eGeneralMessageTypes.SetSettings;
		}
	}

	#region Virtual override from DrarorenMessageParser
	protected override int GetMinimumDataLen ()
	{
		return MinDataLen;
	}
	#endregion Virtual override from DrarorenMessageParser

	#region Virtual override from GeneralMessageParser
	protected override eAT2000Modes GetMode ()
	{
		return RemoteModeType;
	}
	#endregion Virtual override from GeneralMessageParser

		/// <summary>
		/// 62 bytes, used both as the minimum data length and in the compatibility checks.
		/// </summary>
		const int MinDataLen = (56 + 6);

		#region Static public method assessor
		/// <summary>
		/// Returns 0 when the packet fits neither sub type. A GetSettings packet scores one more
		/// than the parser's derivation level.
		/// </summary>
		static public int IsCompatible (TaldeTro.AvDrarorenProtocol.DrarorenPacket packet)
		{
			int Retour = 0;
			if (IsCompatible(packet, SubMessageType, MinDataLen, IsFixedLength) == true)
			{
				// The derivation level is determined by the following
				Retour = GetParserDerivationLevel(typeof(NISettingsMessageParser));
			}
			// The Remote UI may ask for our settings since it is our slave.
			else if (IsCompatible(packet, GetSettingsMessageParser.SubMessageType, MinDataLen, IsFixedLength) == true)
			{
				// The derivation level is determined by the following
				Retour = GetParserDerivationLevel(typeof(NISettingsMessageParser))+1;
			}

			return Retour;
		}

		/// <summary>
		/// This static property give the Remote Mode type.
		/// </summary>
		static public eAT2000Modes RemoteModeType
		{
			get
			{
				return eAT2000Modes.eModeNI;
			}
		}

		static public bool IsFixedLength
		{
			get
			{
				return true;
			}
		}
		#endregion Static public method assessors

		#region AvDrarorenProtocol
		/// <summary>
		/// The settings bytes are copied to the start of this parser's data before the base call.
		/// </summary>
		public override void PrepareForSending (ushort Source, ushort Destination)
		{
			if (Settings != null)
			{
				byte[] TmpData = ((BaseSettings)Settings).DataBuffer.Data;
				System.Buffer.BlockCopy(TmpData, 0, this.DataBuffer, 0, TmpData.Length);
			}
			// Call the base class.
			base.PrepareForSending (Source, Destination);
		}
		#endregion AvDrarorenProtocol

	}
}
