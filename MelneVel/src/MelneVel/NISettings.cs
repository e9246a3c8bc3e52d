/*
 * Holds the settings and results of one single-channel CTN, CSO and CTB measurement mode, reported
 * as mode 9. It moves them between a fixed byte layout in the inherited DataBuffer, an XML
 * document, binary status and XNI export files, and TSD result lines. Most settings are properties
 * over fixed DataBuffer offsets, while results, the 500-point Trace and the 501-word XNIData live
 * in plain fields. LoadFromXML and WriteToXml are a matched pair of element names with a few
 * legacy fallbacks, and ReadSettingsFromChannel fills offsets and per-family gated line and field
 * caches from a channel plan entry. SubMode and StartMeasure together decide which results count
 * as measured, which steers TSD output and the Current* accessors.
 */
namespace MelneVel
{
	using System;
	using System.IO;
	using System.Xml;
	using ObroTo;
	using ObroTo.Xml;
	using BrariLin;
	using MelneVel.AvTSDExport;
	using MelneVel.SettingsInterfaces;
	using MelneVel.Settings;
	using DeviceInfo.AT2000;
	using UnitsConversion;


	/// <summary>
	/// Summary description for NISettings.
	/// </summary>
	public class NISettings : BaseSettings,
							  ITSDWriter,
							  ISingleChannelSettings,
							  IMarkersCollection,
							  IRawMeasurement,
							  IPeakMarkerSearch
	{
		BinExportHelper m_Helper = new BinExportHelper();
		public NISettings()
		{
			// The front-end output is fixed to the log-amp setting at construction, and nothing
			// else in this class assigns it again.
			this.FrontEndOutput = BaseSettings.eFrontEndOutput.OUTPUT_LOGAMP;
		}


		/// <summary>
		/// 62 bytes covers the last field laid out below: LineNumber is a ushort at offset 60, so
		/// it ends at byte 62.
		/// </summary>
		protected override int MinimalDataBufferLength
		{
			get { return 62; }
		}

		/// <summary>
		/// Span is fixed at 10,000,000 and the setter discards any value, so
		/// GetTraceLimitsRectangle always uses this width.
		/// </summary>
		public override double Span
		{
			get
			{
				return 10000000;
			}
			set
			{
			}
		}

		/// <summary>
		/// Attenuator is a short at offset 8, Frequency a double at bytes 10 to 17, and the two
		/// channel shorts sit at 18 and 20. Average (22), SubMode (23), UsePSFilters (24) and
		/// StartMeasure (25) then take one byte each. Changing any offset changes the stored buffer
		/// format.
		/// </summary>
		public override short Attenuator
		{
			get
			{
				return this.DataBuffer.GetShort(8);
			}
			set
			{
				this.DataBuffer.SetShort(value,8);
			}
		}

		public double Frequency
		{
			get
			{
				return this.DataBuffer.GetDouble(10);
			}
			set
			{
				this.DataBuffer.SetDouble(value, 10);
			}
		}
		/// <summary>
		/// There is no setter here; the centre frequency is changed through Frequency.
		/// </summary>
		public override double CenterFrequency
		{
			get
			{
				return Frequency;
			}
		}

		public short VideoChannel
		{
			get
			{
				return this.DataBuffer.GetShort(18);
			}
			set
			{
				this.DataBuffer.SetShort(value,18);
			}
		}
		public short AudioChannel
		{
			get
			{
				return this.DataBuffer.GetShort(20);
			}
			set
			{
				this.DataBuffer.SetShort(value, 20);
			}
		}
		/// <summary>
		/// These numeric values are what the byte at offset 22 stores and what
		/// WriteAT2000StatusUnion widens to a short.
		/// </summary>
		public enum AverageTypes
		{
			NoAverage =0,
			Average1 =1,
			Average2 =2,
			PeakHold =3
		}
		/// <summary>
		/// The cast back from the byte is unchecked, so a stored byte above 3 yields an
		/// AverageTypes value with no name.
		/// </summary>
		public AverageTypes Average
		{
			get
			{
				return (AverageTypes)this.DataBuffer.GetByte(22);
			}
			set
			{
				this.DataBuffer.SetByte((byte)(value),22);
			}
		}
		/// <summary>
		/// Values 0 to 8 also index SubModesNames in WriteToXml, so a new member needs a matching
		/// name at the same position there.
		/// </summary>
		public enum SubModes
		{
			CTN_INCH		= 0x00,
			CTN_GATED		= 0x01,
			CTN_CH_EDGE		= 0x02,
			CTB_INCH		= 0x03,
			CTB_GATED		= 0x04,
			CSO_INCH		= 0x05,
			CSO_GATED		= 0x06,
			COMBINED_INCH	= 0x07,
			COMBINED_GATED	= 0x08,
		}
			

		public SubModes SubMode
		{
			get
			{
				return (SubModes)this.DataBuffer.GetByte(23);
			}
			set
			{
				this.DataBuffer.SetByte((byte)value,23);
			}
		}
		public bool UsePSFilters
		{
			get
			{
				return this.DataBuffer.GetBool(24);
			}
			set
			{
				this.DataBuffer.SetBool(value,24);
			}
		}
		public bool StartMeasure
		{
			get
			{
				return this.DataBuffer.GetBool(25);
			}
			set
			{
				this.DataBuffer.SetBool(value,25);
			}
		}
		/// <summary>
		/// Offsets 26 to 57 hold seven Int32 values of four bytes each. The four CSO measure flags
		/// are packed into bytes 50 to 53, between the CSO offsets and the CTB offset.
		/// </summary>
		public int CTNInChannelFreqOffset
		{
			get
			{
				return this.DataBuffer.GetInt32(26);
			}
			set
			{
				this.DataBuffer.SetInt32(value, 26);
			}
		}
		public int CTNBandwidthCorrection
		{
			get
			{
				return this.DataBuffer.GetInt32(30);
			}
			set
			{
				this.DataBuffer.SetInt32(value,30);
			}
		}

		public int CSOLowFreqOffset1
		{
			get
			{
				return this.DataBuffer.GetInt32(34);
			}
			set
			{
				this.DataBuffer.SetInt32(value,34);
			}
		}

		public int CSOLowFreqOffset2
		{
			get
			{
				return this.DataBuffer.GetInt32(38);
			}
			set
			{
				this.DataBuffer.SetInt32(value,38);
			}
		}

		public int CSOUpperFreqOffset1
		{
			get
			{
				return this.DataBuffer.GetInt32(42);
			}
			set
			{
				this.DataBuffer.SetInt32(value,42);
			}
		}
		public int CSOUpperFreqOffset2
		{
			get
			{
				return this.DataBuffer.GetInt32(46);
			}
			set
			{
				this.DataBuffer.SetInt32(value,46);
			}
		}
		public bool CSOLowFreqOffset1Measure
		{
			get
			{
				return this.DataBuffer.GetBool(50);
			}
			set
			{
				this.DataBuffer.SetBool(value,50);
			}
		}
		public bool CSOLowFreqOffset2Measure
		{
			get
			{
				return this.DataBuffer.GetBool(51);
			}
			set
			{
				this.DataBuffer.SetBool(value,51);
			}
		}
		public bool CSOUpperFreqOffset1Measure
		{
			get
			{
				return this.DataBuffer.GetBool(52);
			}
			set
			{
				this.DataBuffer.SetBool(value,52);
			}
		}
		public bool CSOUpperFreqOffset2Measure
		{
			get
			{
				return this.DataBuffer.GetBool(53);
			}
			set
			{
				this.DataBuffer.SetBool(value,53);
			}
		}
		public int CTBInChannelFreqOffset
		{
			get
			{
				return this.DataBuffer.GetInt32(54);
			}
			set
			{
				this.DataBuffer.SetInt32(value,54);
			}
		}
		/// <summary>
		/// FieldNumber (byte at 59) and LineNumber (ushort at 60) are the gated field and line
		/// actually stored. The per-family copies in CTNLine, CSOLine, CTBLine and their Field
		/// partners are kept apart from them.
		/// </summary>
		public byte FieldNumber
		{
			get
			{
				return this.DataBuffer.GetByte(59);
			}
			set
			{
				this.DataBuffer.SetByte(value,59);
			}
		}
		public ushort LineNumber
		{
			get
			{
				return this.DataBuffer.GetUShort(60);
			}
			set
			{
				this.DataBuffer.SetUShort(value,60);
			}
		}
		/// <summary>
		/// Returns the cached field for the family of the current SubMode: CSO modes use CSOField
		/// and CTB modes use CTBField. Every other value, including the combined modes and unnamed
		/// bytes, uses CTNField. The getter never reads FieldNumber, so after LoadFromXML, which
		/// sets only FieldNumber, the two can differ.
		/// </summary>
		public byte CurrentFieldNumber
		{
			get
			{
				switch (SubMode)
				{
					case SubModes.CSO_INCH:
					case SubModes.CSO_GATED:                        
						return CSOField;
					case SubModes.CTB_INCH:
					case SubModes.CTB_GATED:
						return CTBField;
					case SubModes.CTN_INCH:
					case SubModes.CTN_GATED:
					case SubModes.CTN_CH_EDGE:
					case SubModes.COMBINED_INCH:
					case SubModes.COMBINED_GATED:
					default:
						return CTNField;
				}
			}
			set
			{
				switch (SubMode)
				{
					case SubModes.CSO_INCH:
					case SubModes.CSO_GATED:
							CSOField = value;
						break;
					case SubModes.CTB_INCH:
					case SubModes.CTB_GATED:
							CTBField = value;
						break;
					case SubModes.CTN_INCH:
					case SubModes.CTN_GATED:
					case SubModes.CTN_CH_EDGE:
					case SubModes.COMBINED_INCH:
					case SubModes.COMBINED_GATED:
					default:
							CTNField = value;
						break;
				}
				// Writing also copies the value into the stored FieldNumber, so the buffer follows
				// the last value set through this property.
				FieldNumber = value;
			}
		}
		/// <summary>
		/// Uses the same family selection as CurrentFieldNumber, applied to the line caches; the
		/// setter likewise mirrors the value into LineNumber.
		/// </summary>
		public ushort CurrentLineNumber
		{
			get
			{
				switch (SubMode)
				{
					case SubModes.CSO_INCH:
					case SubModes.CSO_GATED:                        
						return CSOLine;
					case SubModes.CTB_INCH:
					case SubModes.CTB_GATED:
						return CTBLine;
					case SubModes.CTN_INCH:
					case SubModes.CTN_GATED:
					case SubModes.CTN_CH_EDGE:
					case SubModes.COMBINED_INCH:
					case SubModes.COMBINED_GATED:
					default:
						return CTNLine;
				}
			}
			set
			{
				switch (SubMode)
				{
					case SubModes.CSO_INCH:
					case SubModes.CSO_GATED:
						CSOLine = value;
						break;
					case SubModes.CTB_INCH:
					case SubModes.CTB_GATED:
						CTBLine = value;
						break;
					case SubModes.CTN_INCH:
					case SubModes.CTN_GATED:
					case SubModes.CTN_CH_EDGE:
					case SubModes.COMBINED_INCH:
					case SubModes.COMBINED_GATED:
					default:
						CTNLine = value;
						break;
				}
				LineNumber = value;
			}
		}

		/// <summary>
		/// These per-family gated line and field caches back the Current* properties.
		/// ReadSettingsFromChannel fills them from an analog channel, and neither DataBuffer,
		/// WriteToXml nor the binary exports store them.
		/// </summary>
		public ushort CTNLine;
		public byte CTNField;
		public ushort CSOLine;
		public byte CSOField;
		public ushort CTBLine;
		public byte CTBField;
		public bool ExtraCarrier;
		public bool CTBCoherentDistortionEnable;
		public bool EnableCompensation;
		/// <summary>
		/// WriteToXml writes the member names as text, and LoadFromXML looks them up in a list of
		/// the same order, so renaming or reordering affects both.
		/// </summary>
		public enum DetectionModes
		{
			positive = 0,
			negative = 1,
			sample = 2
		}
		public DetectionModes DetectionMode;
		public double CoherentDistortionRatio;
		public double CoherentDistortionNoiseCorrection;
		public Marker CoherentDistortionMarker = new Marker(eMarkerType.CoherentDistortion);
		/// <summary>
		/// The mode number is constant and is the first short that ExporttoXBinFile writes.
		/// </summary>
		public override short Mode
		{
			get { return 9; }
		}

        /// <summary>
        /// The order of writes defines the binary layout: a leading short, a 20-byte gap, the
        /// settings, then the results. StartMeasure and UsePSFilters go out through WriteBool16,
        /// while the CSO measure flags use WriteBool.
        /// </summary>
        public override void WriteAT2000StatusUnion(FileStream fs)
        {
			BinExportHelper helper = new BinExportHelper();

			helper.File = fs;
			helper.WriteShort((short) 0x68 );
			helper.SkipSpace(20);

			helper.WriteShort(this.VideoChannel);
			helper.WriteShort(this.AudioChannel);
			helper.WriteShort((short)this.Average);
			helper.WriteShort((short)this.SubMode);
			if(this.StartMeasure)
			{
				helper.WriteBool16(true);
			}
			else
			{
				helper.WriteBool16(false);
			}
			if(this.UsePSFilters)
			{
				helper.WriteBool16(true);
			}
			else
			{
				helper.WriteBool16(false);
			}
			helper.WriteDouble(this.CarrierLevel);
			helper.WriteInt32(this.CTNInChannelFreqOffset);
			helper.WriteInt32(this.CTNBandwidthCorrection);
			helper.WriteDouble(this.CTNRatio);
			helper.WriteDouble(this.CTNNoiseCorrection);
			// Markers are written with 43 added, the same amount LoadFromXML subtracts from
			// old-format documents; for example, a CTNMarker of 57 is written as 100.
			helper.WriteShort((short)(this.CTNMarker+43));
			helper.WriteInt32(this.CSOInChGatedFreqOffsetResult);
			helper.WriteInt32(this.CSOLowFreqOffset1);
			helper.WriteBool(this.CSOLowFreqOffset1Measure);
			helper.WriteInt32(this.CSOLowFreqOffset2);
			helper.WriteBool(this.CSOLowFreqOffset2Measure);
			helper.WriteInt32(this.CSOUpperFreqOffset1);
			helper.WriteBool(this.CSOUpperFreqOffset1Measure);
			helper.WriteInt32(this.CSOUpperFreqOffset2);
			helper.WriteBool(this.CSOUpperFreqOffset2Measure);
			helper.WriteDouble(this.CSORatio);
			helper.WriteDouble(this.CSONoiseCorrection);
			helper.WriteShort((short)(this.CSOMarker+43));
			helper.WriteInt32(this.CTBInChannelFreqOffset);
			helper.WriteInt32(this.CTBInChGatedFreqOffsetResult);
			helper.WriteDouble(this.CTBRatio);
			helper.WriteDouble(this.CTBNoiseCorrection);
			helper.WriteShort((short)(this.CTBMarker+43));
			// Field and line come from the stored FieldNumber and LineNumber, not from the
			// per-family caches.
			helper.WriteShort((short)this.FieldNumber);
			helper.WriteUShort(this.LineNumber);
			helper.WriteShort((short)0);
			helper.WriteByte((byte)0x0f);
			// FillBalance runs after every field, so any added field must be written before it.
			helper.FillBalance();
        }
        public override void SetVideoChannelNumber(byte VideoChannelNumber)
        {
            this.VideoChannel = (short)VideoChannelNumber;
        }

		/// <summary>
		/// Writes the mode, the count 501, the XNIData words as raw bytes and a closing zero short.
		/// These total 2 + 2 + 1002 + 2 = 1008 bytes, the value set as TargetPosition.
		/// </summary>
		public override void ExporttoXBinFile(FileStream fs)
		{
			BinExportHelper helper = new BinExportHelper();

			helper.File = fs;
			helper.TargetPosition = 1008;
			helper.WriteShort(Mode);

            helper.WriteShort((short)501);

			byte[] XNIByteData = new byte[1002];
			// Buffer.BlockCopy copies the 501 ushort values as 501 × 2 = 1002 bytes in memory
			// order.
			Buffer.BlockCopy(this.XNIData,0,XNIByteData,0,1002);
			helper.WriteBytes(XNIByteData);

			helper.WriteShort((short)0);
		}
		/// <summary>
		/// Pass 1 writes the CTN ratio only when CTN was measured. Pass 2 writes the CTB and CSO
		/// ratios together when at least one of them was measured. Invariant formatting keeps the
		/// decimal separator a point. Any other pass yields a null test id and writes nothing.
		/// </summary>
		public void WriteToTSD(TSDWriterClass wc,byte PassNumber)
		{
			if(GetTestId(PassNumber) == "C/N")
			{
				if(CTNMeasured)
				{
					wc.WriteDataString(this,PassNumber,this.CTNRatio.ToString(System.Globalization.NumberFormatInfo.InvariantInfo));
				}
			}
			else if(GetTestId(PassNumber) == "CCD")
			{
				if((this.CTBMeasured == true) || (this.CSOMeasured))
				{
					// -999 is written for the family that was not measured; for example, CSO_GATED
					// gives -999 for CTB alongside the CSO ratio.
					string CTBString = "-999";
					string CSOString = "-999";
                    
					if(this.CTBMeasured)
					{
						CTBString = this.CTBRatio.ToString(System.Globalization.NumberFormatInfo.InvariantInfo);
					}
					if(this.CSOMeasured)
					{
						CSOString = this.CSORatio.ToString(System.Globalization.NumberFormatInfo.InvariantInfo);
					}
					wc.WriteDataString(this,PassNumber,CTBString,CSOString);
				}
			}
		}
		/// <summary>
		/// WriteToTSD compares against these exact strings, so a test id changed here must be
		/// changed there too.
		/// </summary>
		public string GetTestId(byte PassNumber)
		{
			if(PassNumber == 1)
				return "C/N";
			if(PassNumber == 2)
				return "CCD";
			return null;	
		}

		public string Identifier
		{
			get
			{
				return this.TraceInfo.Identifier;
			}
			set
			{
				this.TraceInfo.Identifier = value;                
			}
		}
		public DateTime Time
		{
			get
			{
				return this.TraceInfo.Time;
			}
		}
		public string ChannelName
		{
			get
			{
				return this.TraceInfo.Channel;
			}
		}
		#region PeakMarker search

		/// <summary>
		/// Each *Measured flag needs StartMeasure set and a SubMode of its family. The combined
		/// modes count for CTN, CTB and CSO at once, while CTN_CH_EDGE counts only for CTN.
		/// </summary>
		public bool CTNMeasured
		{
			get
			{
				return ((this.StartMeasure == true) && 
						(
							(this.SubMode == SubModes.CTN_CH_EDGE) || 
							(this.SubMode == SubModes.CTN_GATED) ||
							(this.SubMode == SubModes.CTN_INCH)||
							(this.SubMode == SubModes.COMBINED_GATED)  ||
							(this.SubMode == SubModes.COMBINED_INCH) 

						));
			}
		}

		public bool CTBMeasured
		{
			get
			{
				return ((this.StartMeasure == true) && 
						(
							(this.SubMode == SubModes.CTB_GATED) ||
							(this.SubMode == SubModes.CTB_INCH)||
							(this.SubMode == SubModes.COMBINED_GATED)  ||
							(this.SubMode == SubModes.COMBINED_INCH)
						));
			}
		}


		public bool CSOMeasured
		{
			get
			{
				return ((this.StartMeasure == true) && 
						(
							(this.SubMode == SubModes.CSO_GATED) ||
							(this.SubMode == SubModes.CSO_INCH)||
							(this.SubMode == SubModes.COMBINED_GATED)  ||
							(this.SubMode == SubModes.COMBINED_INCH)

						));
			}
		}

		#endregion

		/// <summary>
		/// Returns the live Trace array itself, so a caller that writes into it changes these
		/// settings.
		/// </summary>
		public override object GetRawMeasurements()
		{
			return this.Trace;
		}

		public override AT2500RawMeasurementsType GetRawMeasurementsType()
		{
			return AT2500RawMeasurementsType.SpectralTracedBmV;
		}

		/// <summary>
		/// Trace holds 500 points and XNIData 501 words; the XML loops, the peak search ranges and
		/// the XNI export are all sized to these lengths.
		/// </summary>
		short[] Trace = new short[500];
		public ushort[] XNIData = new ushort[501];
		public double CarrierLevel = 0.0;

		// Peak marker Search
		public double CTNRatio = 0.0;
		/// <summary>
		/// The result fields are filled by LoadFromXML only when the Measure element is active, and
		/// are read by WriteToXml, WriteAT2000StatusUnion and WriteToTSD.
		/// </summary>
		public double CTNNoiseCorrection = 0.0;
		public short CTNMarker = 0;
		public int CSOInChGatedFreqOffsetResult = 0;
		public double CSORatio = 0.0;
		public double CSONoiseCorrection = 0.0;
		public short CSOMarker = 0;
		public int CTBInChGatedFreqOffsetResult = 0;
		public double CTBRatio = 0.0;
		public double CTBNoiseCorrection = 0.0;
		public short CTBMarker = 0;
        /// <summary>
        /// WriteToXml indexes this array by the SubMode byte, so the order must match SubModes
        /// values 0 to 8.
        /// </summary>
        string[] SubModesNames = {"carrier_to_noise_in_channel",
                                  "carrier_to_noise_gated",
                                  "carrier_to_noise_channel_edge",
                                  "composite_trible_beat_in_channel",
                                  "composite_trible_beat",
                                  "composite_second_order_in_channel",
                                  "composite_second_order_gated",
                                  "combined_in_channel",
                                  "combined_gated"};



		/// <summary>
		/// Holds the raw text of the trace Config AverageType and writes it back unchanged; it is
		/// separate from the Average property.
		/// </summary>
		public string NewAverageString = "25";
		public override void LoadFromXML(System.Xml.XmlNode SettingsNode)
		{
			// Reads in this order: base settings, header version, global status, status, trace
			// configuration, markers, trace data, measured results, then XNIData.
			base.LoadFromXML(SettingsNode);
            

			XmlNode headerNode = DalraNixUtil.GetNodeRef(SettingsNode.ParentNode, "Header");
			bool IsOldFormat = false;
			// Documents whose Header DocVersion is below 105 count as old format; this only
			// affects the marker correction further down.
			if (DalraNixUtil.GetNodeAttributeLong(headerNode, "DocVersion", 0) < 105)
				IsOldFormat = true;

			XmlNode globalstatusNode = DalraNixUtil.GetNodeRef(SettingsNode, "GlobalStatus");

			Frequency = DalraNixUtil.GetNodePropertyDouble(globalstatusNode, "CentralFrequency", 0.0);
			Attenuator = (short)DalraNixUtil.GetNodePropertyLong(globalstatusNode, "Attenuator", 30);


			XmlNode statusNode = DalraNixUtil.GetNodeRef(SettingsNode, "Status");

			// The SubModeNbr attribute is cast without a range check, so any number is kept as it
			// stands.
			this.SubMode = (SubModes)DalraNixUtil.GetNodeAttributeLong(statusNode, "SubModeNbr", 0);
			string Average1String = DalraNixUtil.GetNodePropertyString(statusNode, "AverageType", "no average");
			// The text must match exactly; any other string, including a different case, gives
			// NoAverage.
			switch (Average1String)
			{
				case "average1":
					Average = AverageTypes.Average1;
					break;
				case "average2":
					Average = AverageTypes.Average2;
					break;
				case "peak hold":
					Average = AverageTypes.PeakHold;
					break;
				case "no average":
				default:
					Average = AverageTypes.NoAverage;
					break;
			}
			CarrierLevel = DalraNixUtil.GetNodePropertyDouble(statusNode, "CarrierLevel", 0.0);
			ExtraCarrier = DalraNixUtil.GetNodePropertyBool(statusNode, "ExtraCarrier", false);
			// FieldNbr and LineNbr fill only the stored FieldNumber and LineNumber, not the
			// per-family caches read by the Current* properties.
			FieldNumber = (byte)DalraNixUtil.GetNodePropertyLong(statusNode, "FieldNbr", 1);
			LineNumber = (ushort)DalraNixUtil.GetNodePropertyLong(statusNode, "LineNbr", 17);
			// AudioChannel is reset to 0 on every load and is not read from the document.
			AudioChannel = 0;
			VideoChannel = (short)DalraNixUtil.GetNodePropertyLong(statusNode, "ChannelID", 0);
			// A ChannelID of 0 or below leaves TraceInfo.Channel as it was.
			if (TraceInfo != null)
			{
				if (VideoChannel > 0) TraceInfo.Channel = VideoChannel.ToString();
			}
			CTNInChannelFreqOffset = (int)DalraNixUtil.GetNodePropertyLong(statusNode, "CCNInChGatedFreqOffset", 0);
			CTNBandwidthCorrection = (int)DalraNixUtil.GetNodePropertyLong(statusNode, "SystemBandwidthCorrection", 0);
			
			// Parse all CSOFrequency nodes
			foreach (XmlNode csoNode in DalraNixUtil.SelectNodes(statusNode, "CSOFrequency"))
			{
				int csoID = (int)DalraNixUtil.GetNodeAttributeLong(csoNode, "ID", 1); // Offset number: 1 or 2
				bool offsetMeasure = DalraNixUtil.GetNodePropertyBool(csoNode, "OffsetMeasure", false);
				int offset = (int)DalraNixUtil.GetNodePropertyLong(csoNode, "Offset", 0);
				// A missing Type counts as upper, and any type other than upper counts as lower.
				// Any ID other than 2 goes to offset 1, so of two nodes with the same Type and ID,
				// the later one's values stay.
				switch(DalraNixUtil.GetNodeAttributeString(csoNode, "Type", "upper"))
				{
					case "upper":
						if (csoID == 2)
						{
							CSOUpperFreqOffset2 = offset;
							CSOUpperFreqOffset2Measure = offsetMeasure;
						}
						else
						{
							CSOUpperFreqOffset1 = offset;
							CSOUpperFreqOffset1Measure = offsetMeasure;
						}
						break;
					case "lower":
					default:
						if (csoID == 2)
						{
							CSOLowFreqOffset2 = offset;
							CSOLowFreqOffset2Measure = offsetMeasure;
						}
						else
						{
							CSOLowFreqOffset1 = offset;
							CSOLowFreqOffset1Measure = offsetMeasure;
						}
						break;
				}
			}
			
			CTBInChannelFreqOffset = (int)DalraNixUtil.GetNodePropertyLong(statusNode, "CTBInChGatedFreqOffset", 0);
			// The newer CoherentDistortionEnable element takes precedence; the older
			// CTBCoherentDistortionEnable is read only as its default.
			CTBCoherentDistortionEnable = DalraNixUtil.GetNodePropertyBool(statusNode, "CoherentDistortionEnable", DalraNixUtil.GetNodePropertyBool(statusNode, "CTBCoherentDistortionEnable", false));

			XmlNode tracesConfiguration = DalraNixUtil.GetNodeRef(statusNode, "TracesConfiguration");
			XmlNode configNode = DalraNixUtil.GetNodeRef(tracesConfiguration, "Config");
			EnableCompensation = DalraNixUtil.GetNodePropertyBool(configNode, "EnableCompensation", false);
			NewAverageString = DalraNixUtil.GetNodePropertyString(configNode, "AverageType", "25");

			try
			{
				// The name list order matches the DetectionModes values. If the lookup throws,
				// detection falls back to positive.
				this.DetectionMode = (DetectionModes)DalraNixUtil.GetNodePropertyStringLookup(configNode, "DetectionMode", new string[] { "positive", "negative", "sample" }, 0);
			}
			catch (Exception)
			{
				this.DetectionMode = DetectionModes.positive;
			}

			XmlNode markersNode = DalraNixUtil.GetNodeRef(statusNode, "Markers");
			var markerNodes = DalraNixUtil.SelectNodes(markersNode, "Marker");
			// Each Marker node is parsed against the single CoherentDistortionMarker. Every
			// non-null Marker result replaces it, so the last one in the document wins.
			var markers = new Marker[] { CoherentDistortionMarker };
			foreach (XmlNode markerNode in markerNodes)
			{
				var markerObj = Marker.FromXmlNode(markerNode, markers);
				if (markerObj is Marker)
				{
					this.CoherentDistortionMarker = markerObj;
				}
			}

			XmlNode recordNode = DalraNixUtil.GetNodeRef(SettingsNode.ParentNode, "Record");
			XmlNode traceNode = DalraNixUtil.GetNodeRef(recordNode, "Trace");
			var dataNodesList = DalraNixUtil.SelectNodes(traceNode, "Data");
			var i = 0;
			// At most 500 Data values are taken and later ones are ignored; fewer leave the
			// remaining Trace entries as they were. short.Parse throws on text that is not an
			// in-range integer, which ends the load at that point.
			foreach (XmlNode dataNode in dataNodesList)
			{
				if (i < 500) Trace[i++] = short.Parse(dataNode.InnerText);
			}

			XmlNode measureNode = DalraNixUtil.GetNodeRef(recordNode, "Measure");
			// When Measure is not active, none of the result fields are read and StartMeasure is
			// not set here, so earlier values remain.
			if (DalraNixUtil.GetNodeAttributeLong(measureNode, "Active", 0) == 1)
			{
				this.StartMeasure = true;
				// These check for old version CCN syntaxt
				this.CTNRatio = DalraNixUtil.GetNodePropertyDouble(measureNode, "CTNRatio", 0.0);
				// A zero from the CTN name is treated as absent and the CCN name is tried instead.
				// WriteToXml writes the CCN names, so documents it produces load through this
				// fallback.
				if (this.CTNRatio == 0.0)
					this.CTNRatio = DalraNixUtil.GetNodePropertyDouble(measureNode, "CCNRatio", 0.0);
				this.CTNNoiseCorrection = DalraNixUtil.GetNodePropertyDouble(measureNode, "CTNNoiseCorrection", 0.0);
				if (this.CTNNoiseCorrection == 0.0)
					this.CTNNoiseCorrection = DalraNixUtil.GetNodePropertyDouble(measureNode, "CCNNoiseCorrection", 0.0);
				this.CTNMarker = (short)DalraNixUtil.GetNodePropertyLong(measureNode, "CTNMarker", 0);
				if (this.CTNMarker == 0)
					this.CTNMarker = (short)DalraNixUtil.GetNodePropertyLong(measureNode, "CCNMarker", 0);
				this.CSOInChGatedFreqOffsetResult = (int)DalraNixUtil.GetNodePropertyLong(measureNode, "CSOInChGatedFreqOffsetResult", 0);
				this.CSORatio = DalraNixUtil.GetNodePropertyDouble(measureNode, "CSORatio", 0.0);
				this.CSONoiseCorrection = DalraNixUtil.GetNodePropertyDouble(measureNode, "CSONoiseCorrection", 0.0);
				this.CSOMarker = (short)DalraNixUtil.GetNodePropertyLong(measureNode, "CSOMarker", 0);
				this.CTBInChGatedFreqOffsetResult = (int)DalraNixUtil.GetNodePropertyLong(measureNode, "CTBInChGatedFreqOffsetResult", 0);
				this.CTBRatio = DalraNixUtil.GetNodePropertyDouble(measureNode, "CTBRatio", 0.0);
				this.CTBNoiseCorrection = DalraNixUtil.GetNodePropertyDouble(measureNode, "CTBNoiseCorrection", 0.0);
				this.CTBMarker = (short)DalraNixUtil.GetNodePropertyLong(measureNode, "CTBMarker", 0);
				this.CoherentDistortionRatio = DalraNixUtil.GetNodePropertyDouble(measureNode, "CoherentDistortionRatio", 0.0);
				this.CoherentDistortionNoiseCorrection = DalraNixUtil.GetNodePropertyDouble(measureNode, "CoherentDistortionNoiseCorrection", 0.0);
				// Old-format markers are stored 43 higher, so a stored 100 becomes 57;
				// WriteAT2000StatusUnion adds the 43 back.
				if (IsOldFormat)
				{
					this.CTNMarker -= 43;
					this.CSOMarker -= 43;
					this.CTBMarker -= 43;
				}
			}

			XmlNode xniDataNode = DalraNixUtil.GetNodeRef(measureNode, "XNIData");
			// XNIData is read from the Measure element whether or not it is active, only when
			// DataSize is 2, and at most 501 words are taken.
			if (DalraNixUtil.GetNodeAttributeLong(xniDataNode, "DataSize", 0) == 2)
			{
				dataNodesList = DalraNixUtil.SelectNodes(xniDataNode, "Data");
				i = 0;
				foreach (XmlNode node in dataNodesList)
				{
					XNIData[i++] = ushort.Parse(node.InnerText);
					if (i >= 501) break;
				}
			}
		}

		/// <summary>
		/// Writes Settings, then Status with the sub-mode name, number and a fixed Version of 300.
		/// It then writes a Record holding the trace and, only when StartMeasure is set, the
		/// results and XNIData.
		/// </summary>
		public override void WriteToXml(DalraNixWriter writer)
		{
			writer.OpenTag("Settings");
			base.WriteToXml(writer);

			// SubModesNames[(byte)SubMode] throws IndexOutOfRangeException for a SubMode byte
			// above 8.
			writer.OpenTag("Status", true,
				new DalraNixAttribute("SubModeName", SubModesNames[(byte)SubMode]),
				new DalraNixAttribute("SubModeNbr", (byte)SubMode),
				new DalraNixAttribute("Version", "300")
				);


			string AverageString = "no average";
			switch (Average)
			{
				case AverageTypes.Average1:
					AverageString = "average1";
					break;
				case AverageTypes.Average2:
					AverageString = "average2";
					break;
				case AverageTypes.PeakHold:
					AverageString = "peak hold";
					break;
				case AverageTypes.NoAverage:
				default:
					AverageString = "no average";
					break;
			}
			writer.WriteNode("AverageType", AverageString);

			writer.WriteNode("CarrierLevel", this.CarrierLevel);
			writer.WriteNode("ExtraCarrier", this.ExtraCarrier);
			writer.WriteNode("FieldNbr", FieldNumber);
			writer.WriteNode("LineNbr", (int)LineNumber);
			// A channel of 0 or below is written as an empty ChannelID element.
			if (VideoChannel > 0)
				writer.WriteNode("ChannelID", VideoChannel);
			else
				writer.WriteEmptyNode("ChannelID");

			
			// CCN section
			writer.WriteComment(" CCN section  ");
			writer.WriteNode("CCNInChGatedFreqOffset", CTNInChannelFreqOffset);
			writer.WriteNode("SystemBandwidthCorrection", CTNBandwidthCorrection);

			// CSO section
			writer.WriteComment(" CSO section  ");
			// Four CSOFrequency elements are always written, lower then upper, each with IDs 1 and
			// 2, in the shape LoadFromXML reads back.
			writer.OpenTag("CSOFrequency", true,
				new DalraNixAttribute("ID", 1),
				new DalraNixAttribute("Type", "lower")
				);
			writer.WriteNode("OffsetMeasure", CSOLowFreqOffset1Measure);
			writer.WriteNode("Offset", CSOLowFreqOffset1);
			writer.CloseTag();
			
			writer.OpenTag("CSOFrequency", true,
				new DalraNixAttribute("ID", 2),
				new DalraNixAttribute("Type", "lower")
				);
			writer.WriteNode("OffsetMeasure", CSOLowFreqOffset2Measure);
			writer.WriteNode("Offset", CSOLowFreqOffset2);
			writer.CloseTag();

			writer.OpenTag("CSOFrequency", true,
				new DalraNixAttribute("ID", 1),
				new DalraNixAttribute("Type", "upper")
				);
			writer.WriteNode("OffsetMeasure", CSOUpperFreqOffset1Measure);
			writer.WriteNode("Offset", CSOUpperFreqOffset1);
			writer.CloseTag();
			
			writer.OpenTag("CSOFrequency", true,
				new DalraNixAttribute("ID", 2),
				new DalraNixAttribute("Type", "upper")
				);
			writer.WriteNode("OffsetMeasure", CSOUpperFreqOffset2Measure);
			writer.WriteNode("Offset", CSOUpperFreqOffset2);
			writer.CloseTag();

			// CTB section
			writer.WriteComment(" CTB section  ");
			writer.WriteNode("CTBInChGatedFreqOffset", CTBInChannelFreqOffset);
			writer.WriteNode("CoherentDistortionEnable", CTBCoherentDistortionEnable);
			

			writer.OpenTag("TracesConfiguration");
			// BufferSize 500 and hardware trace number 1 are fixed; only compensation, the raw
			// average text and the detection mode come from fields.
			writer.WriteNode("BufferSize", 500);
			writer.OpenTag("Config", true,
				new DalraNixAttribute("HardwareTraceNumber", 1));
			writer.WriteNode("Enable", true);
			writer.WriteNode("EnableCompensation", EnableCompensation);
			writer.WriteNode("AverageType", NewAverageString);
			// ToString gives the member name, which matches the text list that LoadFromXML looks
			// up.
			writer.WriteNode("DetectionMode", DetectionMode.ToString());
			writer.CloseTag();
			writer.CloseTag();

			writer.WriteComment(" *** Marker section *** ");
			writer.OpenTag("Markers");
			this.CoherentDistortionMarker.WriteToXml(writer);
			writer.CloseTag();

			writer.CloseTag();

			writer.OpenTag("Record");

			writer.OpenTag("Trace", true,
				new DalraNixAttribute("DataSize", 2),
				new DalraNixAttribute("DataType", "short"),
				new DalraNixAttribute("HardwareTraceNumber", 1));

			// All 500 Trace points are written, however many were loaded.
			for (int i = 0; i < 500; i++)
			{
				writer.WriteNode("Data", Trace[i]);
			}
			writer.CloseTag();


			if (StartMeasure)
			{
				writer.OpenTag("Measure", true,
					new DalraNixAttribute("Active", 1));

				// CCN
				writer.WriteComment(" CCN section ");
				// CTN results are written under the older CCN names, which LoadFromXML accepts
				// through its fallback.
				writer.WriteNode("CCNRatio", CTNRatio);
				writer.WriteNode("CCNNoiseCorrection", CTNNoiseCorrection);
				writer.WriteNode("CCNMarker", CTNMarker);


				// CSO
				writer.WriteComment(" CSO section ");
				writer.WriteNode("CSOInChGatedFreqOffsetResult", CSOInChGatedFreqOffsetResult);
				writer.WriteNode("CSORatio", CSORatio);
				writer.WriteNode("CSONoiseCorrection", CSONoiseCorrection);
				writer.WriteNode("CSOMarker", CSOMarker);

				// CTB
				writer.WriteComment(" CTB section ");
				writer.WriteNode("CTBInChGatedFreqOffsetResult", CTBInChGatedFreqOffsetResult);
				writer.WriteNode("CTBRatio", CTBRatio);
				writer.WriteNode("CTBNoiseCorrection", CTBNoiseCorrection);
				writer.WriteNode("CTBMarker", CTBMarker);

				// Coherent distortion
				writer.WriteComment(" Coherent distortion section ");
				writer.WriteNode("CoherentDistortionRatio", this.CoherentDistortionRatio);
				writer.WriteNode("CoherentDistortionNoiseCorrection", this.CoherentDistortionNoiseCorrection);


				writer.OpenTag("XNIData", true,
					new DalraNixAttribute("DataSize", 2),
					new DalraNixAttribute("DataType", "short"));

				// All 501 words are written with DataSize 2, the size LoadFromXML requires before
				// reading them back.
				for (int i = 0; i < 501; i++)
				{
					writer.WriteNode("Data", (int)XNIData[i]);
				}
				writer.CloseTag();
				writer.CloseTag();
			}
			else
			{
				// An inactive Measure element carries no results or XNIData, so loading this
				// document reads none of them.
				writer.WriteEmptyNode("Measure",
					new DalraNixAttribute("Active", 0));
			}
			writer.CloseTag();
		}

		#region ISingleChannelSettings Members

		/// <summary>
		/// ChannelNumber is another name for VideoChannel, the short at offset 18.
		/// </summary>
		public short ChannelNumber
		{
			get
			{
				return this.VideoChannel;
			}
			set
			{
				this.VideoChannel = value;
			}
		}

		#region IMarkersCollection Members

		/// <summary>
		/// Gets a marker by its number.
		/// </summary>
		/// <param name="MarkerNumber">The number of the marker to retrieve.</param>
		/// <returns>The requested marker.</returns>
		public IMarker this[int MarkerNumber]
		{
			// Every marker number returns the same CoherentDistortionMarker.
			get
			{
				return this.CoherentDistortionMarker;
			}
		}

		/// <summary>
		/// The type-keyed lookup likewise ignores its argument.
		/// </summary>
		IMarker IMarkersCollection.this[eMarkerType Marker]
		{
			get
			{
				return this.CoherentDistortionMarker;
			}
		}
		#endregion



		#endregion

		#region ISingleChannelSettings Members

		public void ReadSettingsFromChannel(SystemFile.ChannelPlan.AvChannel channel)
		{
			// Analog channels supply their video frequency, while digital and other channels
			// supply their centre frequency. A type not listed here leaves Frequency unchanged.
			switch (channel.Type)
			{
				case SystemFile.ChannelPlan.AvChannel.ChannelType.Analog:
					this.Frequency = (channel.Channel as SystemFile.ChannelPlan.AvChannelAnalog).VideoFrequency;
					break;
				case SystemFile.ChannelPlan.AvChannel.ChannelType.Digital:
					this.Frequency = (channel.Channel as SystemFile.ChannelPlan.AvChannelDigital).CenterFrequency;
					break;
				case SystemFile.ChannelPlan.AvChannel.ChannelType.Other:
					this.Frequency = (channel.Channel as SystemFile.ChannelPlan.AvChannelOther).CenterFrequency;
					break;
			}

			try
			{
				if (TraceInfo != null) TraceInfo.Channel = channel.Number;
				// Any value outside 0 to 255 or with non-digit text resets ChannelNumber to zero.
				// TraceInfo.Channel is set first and still takes the raw text.
				this.ChannelNumber = ChannelNumberOf(channel.Number.Trim());
			}
			catch (Exception error)
			{
				// The failure is logged with the raw channel text, and the method goes on to the
				// analog copy below.
				LanneTro.WriteLine("Unable to parse channel number from : " + channel.Number + " :" + error.Message);
			}

			if (channel.Type == SystemFile.ChannelPlan.AvChannel.ChannelType.Analog)
			{
				var analogChannel = channel.Channel as SystemFile.ChannelPlan.AvChannelAnalog;
				if (analogChannel != null)
				{
					// copy values from setup
					this.LineNumber = analogChannel.CCNGatedLine;
					// FieldNumber and LineNumber take the CCN gated values, the same ones given to
					// the CTN caches. So for CTN sub-modes, CurrentFieldNumber agrees with
					// FieldNumber.
					this.FieldNumber = (byte)analogChannel.CCNGatedField;
					this.CTNLine = analogChannel.CCNGatedLine;
					this.CTNField = (byte)analogChannel.CCNGatedField;
					this.CTNBandwidthCorrection = (int)analogChannel.CCNVideoNoiseBandwidth;
					this.CTNInChannelFreqOffset = analogChannel.CCNFreqOffsetLower;

					// CSO and CTB line and field go only to their caches and surface only through
					// the Current* properties when SubMode is of that family.
					this.CSOLine = analogChannel.CSOGatedLine;
					this.CSOField = (byte)analogChannel.CSOGatedField;
					this.CSOLowFreqOffset1Measure = analogChannel.CSOFreqOffsetLower1Tag;
					this.CSOLowFreqOffset1 = analogChannel.CSOFreqOffsetLower1Value;
					this.CSOLowFreqOffset2Measure = analogChannel.CSOFreqOffsetLower2Tag;
					this.CSOLowFreqOffset2 = analogChannel.CSOFreqOffsetLower2Value;
					this.CSOUpperFreqOffset1Measure = analogChannel.CSOFreqOffsetUpper1Tag;
					this.CSOUpperFreqOffset1 = analogChannel.CSOFreqOffsetUpper1Value;
					this.CSOUpperFreqOffset2Measure = analogChannel.CSOFreqOffsetUpper2Tag;
					this.CSOUpperFreqOffset2 = analogChannel.CSOFreqOffsetUpper2Value;
                    
					this.CTBLine = analogChannel.CTBGatedLine;
					this.CTBField = (byte)analogChannel.CTBGatedField;
					this.CTBInChannelFreqOffset = analogChannel.CTBFreqOffset;
				}
			}
		}

		private SystemFile.ChannelPlan.AvChannel mChannel = null;
		public SystemFile.ChannelPlan.AvChannel Channel
		{
			get
			{
				return this.mChannel;
			}
			// The channel is applied before it is stored, so if ReadSettingsFromChannel throws,
			// Channel keeps its previous value.
			set
			{
				this.ReadSettingsFromChannel(value);
				this.mChannel = value;
			}
		}

		#endregion

		#region IRawMeasurement Members

		public object RawMeasurement
		{
			get
			{
				return this.Trace;
			}
			set
			{
				// Only short[] and ITraceProvider values are accepted; anything else, including
				// null, leaves Trace unchanged.
				if (value is short[])
				{
					// The rectangle starts at 0 and ReferenceLevel × VerticalDivider, with width
					// 500 and height -70 × VerticalDivider; for example, ReferenceLevel 20 and
					// VerticalDivider 10 give 200 and -700.
					this.Trace = AT2000TraceConverter.GetdBmVFromAmplitude(
						value as short[],
						new AvRectangleF(0, (float)(this.ReferenceLevel * this.VerticalDivider), 500, (float)(-70 * this.VerticalDivider)));
				}
				else if (value is ITraceProvider)
				{
					this.Trace = AT2000TraceConverter.GetdBmVFromAmplitude(
						(value as ITraceProvider).GetTrace(),
						new AvRectangleF(0, (float)(this.ReferenceLevel * this.VerticalDivider), 500, (float)(-70 * this.VerticalDivider)));
				}
			}
		}

		public override AvRectangleF GetTraceLimitsRectangle()
		{
			// x is CenterFrequency minus half the fixed Span, y is Attenuator plus IFOffset, width
			// is Span and height is 7 × VerticalScale. For example, Frequency 55,250,000 gives x
			// 50,250,000 and width 10,000,000, and VerticalScale 10 gives height 70.
			int lowestLevel_dB = Attenuator + IFOffset;
			int maxLevel_dB = 7 * VerticalScale;

			double lowestLevel_Hz = CenterFrequency - (Span / 2);

			return new AvRectangleF(
				(float)lowestLevel_Hz,
				(float)lowestLevel_dB,
				(float)this.Span,
				(float)maxLevel_dB);
		}
		#endregion

		#region IPeakMarkerSearch Members

		/// <summary>
		/// Passed to all three peak searches; it starts true and is neither stored in DataBuffer
		/// nor written to XML.
		/// </summary>
		private bool mPeakDetectPositive = true;
		public bool PeakDetectPositive
		{
			get
			{
				return this.mPeakDetectPositive;
			}
			set
			{
				this.mPeakDetectPositive = value;
			}
		}

		public short GetPeakPosition(byte Rank)
		{
			// Searches the whole 0 to 499 Trace range for the peak of the given rank.
			return BaseSettings.GetPeakPosition(
				0, 499,
				(ushort)Rank,
				this.PeakDetectPositive,
				EPeakSearchMethod.PEAK_SEARCH_HIGHEST,
				this.Trace);
		}

		public short GetLeftPeakPosition(short CurrentPosition)
		{
			// The range end is the current position clamped to 499, so 620 searches 0 to 499.
			return BaseSettings.GetPeakPosition(
				0, Math.Min(CurrentPosition, (short)499),
				0,
				this.PeakDetectPositive,
				EPeakSearchMethod.PEAK_SEARCH_NEXT_LEFT,
				this.Trace);
		}

		public short GetRightPeakPosition(short CurrentPosition)
		{
			// The start is clamped up to 0, so -5 searches 0 to 499.
			return BaseSettings.GetPeakPosition(
				Math.Max(CurrentPosition, (short)0), 499,
				0,
				this.PeakDetectPositive,
				EPeakSearchMethod.PEAK_SEARCH_NEXT_RIGHT,
				this.Trace);
		}

        #endregion
    }

}
