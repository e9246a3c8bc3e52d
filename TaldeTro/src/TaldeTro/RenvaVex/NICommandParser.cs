using System;
using System.ComponentModel ;
using SystemFile.ChannelPlan ;

namespace TaldeTro.RenvaVex
{
	/// <summary>
	/// Summary description for NICommandParser.
	/// </summary>
	public class NICommandParser : NIBaseParser
	{
		/// <summary>
		/// GetMinimumDataLen is virtual, so the base constructor has already sized an empty packet
		/// to 12 bytes and set its sub-command; this block then does not run.
		/// </summary>
		public NICommandParser(TaldeTro.AvDrarorenProtocol.DrarorenPacket Packet) : base (Packet)
		{
			// This will assure that the packet is intialize with default data
			if (m_Packet.DataLength == 0)
			{
				SetDataSectionMinimumSize(GetMinimumDataLen ()) ;
			}
		}

		#region Virtual override from DrarorenMessageParser
		protected override int GetMinimumDataLen ()
		{
			return MinNIDataLen;
		}
		#endregion Virtual override from DrarorenMessageParser

		// Number of byte for the content of the NI Command.
		const int MinNIDataLen = 12;

		/// <summary>
		/// This byte describe the action asked for.
		/// </summary>
		[DefaultValue (NITests.CCN)]
		public NIActions Action
		{
			get
			{
				// Action shares byte 4 with the base State property.
				return (NIActions) GetByte (4);
			}
			set
			{
				SetByte ((byte)value, 4);
			}
		}

		/// <summary>
		/// This byte describe test to be made.
		/// </summary>
		[DefaultValue (NITests.CCN)]
		public NITests Tests
		{
			get
			{
				return (NITests) GetByte (5);
			}
			set
			{
				SetByte ((byte)value, 5);
			}
		}

		/// <summary>
		/// This byte describe field to be used for CCN ratio.
		/// </summary>
		[DefaultValue (Fields.Field1)]
		public Fields CCNField
		{
			get
			{
				return (Fields) GetByte (6);
			}
			set
			{
				SetByte ((byte)value, 6);
			}
		}

		/// <summary>
		/// This byte describe line to be used for CCN ratio.
		/// </summary>
		[DefaultValue (15)]
		public byte CCNLine
		{
			get
			{
				return GetByte (7);
			}
			set
			{
				SetByte (value, 7);
			}
		}

		/// <summary>
		/// This byte describe field to be used for CSO ratio.
		/// </summary>
		[DefaultValue (Fields.Field1)]
		public Fields CSOField
		{
			get
			{
				return (Fields) GetByte (8);
			}
			set
			{
				SetByte ((byte)value, 8);
			}
		}

		/// <summary>
		/// This byte describe line to be used for CSO ratio.
		/// </summary>
		[DefaultValue (15)]
		public byte CSOLine
		{
			get
			{
				return GetByte (9);
			}
			set
			{
				SetByte (value, 9);
			}
		}

		/// <summary>
		/// This byte describe field to be used for CTB ratio.
		/// </summary>
		[DefaultValue (Fields.Field1)]
		public Fields CTBField
		{
			get
			{
				return (Fields) GetByte (10);
			}
			set
			{
				SetByte ((byte)value, 10);
			}
		}

		/// <summary>
		/// This byte describe line to be used for CTB ratio.
		/// </summary>
		[DefaultValue (15)]
		public byte CTBLine
		{
			get
			{
				return GetByte (11);
			}
			set
			{
				SetByte (value, 11);
			}
		}

		#region Public
		public void LoadFromAnalogChannel (AvChannelAnalog analog)
		{
			try
			{
				Action = NIActions.GatedMeasurement;
				CCNLine = (byte) analog.CCNGatedLine;
				CCNField = (Fields) analog.CCNGatedField;
				CTBLine = (byte) analog.CTBGatedLine;
				CTBField = (Fields) analog.CTBGatedField;
				CSOLine = (byte) analog.CSOGatedLine;
				CSOField = (Fields) analog.CSOGatedField;
			}
			catch(Exception)
			{
			}
			// Set outside the try, so all three tests are requested even when copying the channel
			// settings throws partway.
			Tests = NITests.CNNCSOCTB;
		}	
		#endregion Public

		#region Static public method assessor
		static public int IsCompatible (TaldeTro.AvDrarorenProtocol.DrarorenPacket packet)
		{
			int Retour = 0;
			if (IsCompatible(packet, MessageType, MinNIDataLen, IsFixedLength) == true)
			{
				// The derivation level is determined by the following
				Retour = GetParserDerivationLevel(typeof(NICommandParser));
			}
			return Retour;
		}

		static public bool IsFixedLength
		{
			get
			{
				return true;
			}
		}
		#endregion Static public method assessors

		/// <summary>
		/// This enum describe the different actions.
		/// </summary>
		public enum NIActions
		{
			ExecutePart1 = 0x0,
			UserAction = 0x01,
			GatedMeasurement = 0x02,
		}
	}
}
