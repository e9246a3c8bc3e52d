namespace TaldeTro.RenvaVex
{
	/// <summary>
	/// Summary description for NIMessageParser.
	/// </summary>
	public class NIMessageParser : NIBaseParser
	{
		public NIMessageParser(TaldeTro.AvDrarorenProtocol.DrarorenPacket Packet) : base (Packet)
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
			return MinDataLen;
		}
		#endregion Virtual override from DrarorenMessageParser

		/// <summary>
		/// 78 is the CTBMarker offset 76 plus its 2 bytes.
		/// </summary>
		const int MinDataLen = 78;

		/// <summary>
		/// This double describe the carrier level.
		/// </summary>
		public double CarrierLevel
		{
			get
			{
				// Bytes 0-7 hold the NI header (sub-command at 2, state at 4); results start at
				// byte 8.
				return GetDouble (8);
			}
			set
			{
				SetDouble (value, 8);
			}
		}

		/// <summary>
		/// This double describe the CCN ratio.
		/// </summary>
		public double CCNRatio
		{
			get
			{
				return GetDouble (16);
			}
			set
			{
				SetDouble (value, 16);
			}
		}

		/// <summary>
		/// This double describe the CCN ratio correction factor.
		/// </summary>
		public double CCNCorrection
		{
			get
			{
				return GetDouble (24);
			}
			set
			{
				SetDouble (value, 24);
			}
		}

		/// <summary>
		/// This Short describe the CCN marker.
		/// </summary>
		public short CCNMarker
		{
			get
			{
				return GetShort (32);
			}
			set
			{
				SetShort (value, 32);
			}
		}

		/// <summary>
		/// This Integer describe the offset with the CSO.
		/// </summary>
		public int CSOFrequencyOffset
		{
			// Fields are packed without alignment: this Int32 at 34 directly follows the 2-byte
			// marker at 32.
			get
			{
				return GetInt32 (34);
			}
			set
			{
				SetInt32 (value, 34);
			}
		}

		/// <summary>
		/// This double describe the CSO ratio.
		/// </summary>
		public double CSORatio
		{
			get
			{
				return GetDouble (38);
			}
			set
			{
				SetDouble (value, 38);
			}
		}

		/// <summary>
		/// This double describe the CSO noise correction factor.
		/// </summary>
		public double CSONoiseCorrection
		{
			get
			{
				return GetDouble (46);
			}
			set
			{
				SetDouble (value, 46);
			}
		}

		/// <summary>
		/// This Short describe the CSO marker.
		/// </summary>
		public short CSOMarker
		{
			get
			{
				return GetShort (54);
			}
			set
			{
				SetShort (value, 54);
			}
		}

		/// <summary>
		/// This Integer describe the offset with the CTB.
		/// </summary>
		public int CTBOffset
		{
			get
			{
				return GetInt32 (56);
			}
			set
			{
				SetInt32 (value, 56);
			}
		}

		/// <summary>
		/// This double describe the CTB ratio.
		/// </summary>
		public double CTBRatio
		{
			get
			{
				return GetDouble (60);
			}
			set
			{
				SetDouble (value, 60);
			}
		}

		/// <summary>
		/// This double describe the CTB noise correction factor.
		/// </summary>
		public double CTBNoiseCorrection
		{
			get
			{
				return GetDouble (68);
			}
			set
			{
				SetDouble (value, 68);
			}
		}

		/// <summary>
		/// This Short describe the CTB marker.
		/// </summary>
		public short CTBMarker
		{
			get
			{
				return GetShort (76);
			}
			set
			{
				SetShort (value, 76);
			}
		}

		#region Static public method assessor
		static public int IsCompatible (TaldeTro.AvDrarorenProtocol.DrarorenPacket packet)
		{
			int Retour = 0;
			if (IsCompatible(packet, MessageType, MinDataLen, IsFixedLength) == true)
			{
				// The derivation level is determined by the following
				Retour = GetParserDerivationLevel(typeof(NIMessageParser));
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

	}
}
