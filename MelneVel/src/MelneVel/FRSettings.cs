/*
 * Holds the settings of the frequency-response mode, for which Mode reports ICR. The values sit at
 * fixed offsets of the inherited DataBuffer, next to a 500-point trace array and two read-only
 * markers. The markers are BufferMarker views on the same DataBuffer, so they see the ShowMarkers
 * flag and the marker position shorts directly. LoadFromXML and WriteToXml convert the buffer and
 * trace to and from a Settings node and a sibling Record node, while WriteAT2000StatusUnion and
 * WriteToTSD export them in binary and TSD form. ReadSettingsFromChannel, reached through the
 * Channel setter, copies frequency, channel number and the analog line, field and multiburst
 * frequencies from a channel plan entry.
 */
using System;
using System.Xml;
using System.IO;
using BrariLin;
using ObroTo.Xml;
using MelneVel.AvTSDExport;
using SystemFile.ChannelPlan;
using MelneVel.Settings;


namespace MelneVel
{
	/// <summary>
	/// Description résumée de FRSettings.
	/// </summary>
	public class FRSettings : BaseSettings, ITSDWriter, SettingsInterfaces.ISingleChannelSettings, SettingsInterfaces.IMarkersCollection, SettingsInterfaces.IRawMeasurement
	{
		#region Construction/Destruction
		#region Construction/Destruction
		public FRSettings() : base()
		{
			FrontEndOutput = eFrontEndOutput.OUTPUT_LOGAMP;
			// Both markers use byte 8, the ShowMarkers flag, as their one-byte enabled flag. Their
			// positions are the two-byte values at 26 and 28, the same bytes as Marker1Position
			// and Marker2Position, so writing either property moves the matching marker.
			this.mMarkers					 = new Marker[2];

			BufferMarker	m1				 = new BufferMarker(SettingsInterfaces.eMarkerType.H1, DataBuffer);
			m1.ReadOnly						 = true;
			m1.EnabledLength				 = 1;
			m1.EnabledPosition				 = 8;
			m1.PositionLength				 = 2;
			m1.PositionPosition				 = 26;
			this.mMarkers[0]				 = m1;

			BufferMarker	m2				 = new BufferMarker(SettingsInterfaces.eMarkerType.H2, DataBuffer);
			m2.ReadOnly						 = true;
			m2.EnabledLength				 = 1;
			m2.EnabledPosition				 = 8;
			m2.PositionLength				 = 2;
			m2.PositionPosition				 = 28;
			this.mMarkers[1]				 = m2;
		}
		#endregion
		#endregion

		#region ISettingsMessageParser Membres


		#region Mode
		public override short Mode
		{
			get 
			{
				return (short) eMode.ICR;
			}
		}
		#endregion



		#region PopulateSettings
		public override void LoadFromXML(System.Xml.XmlNode SettingsNode)
		{
			base.LoadFromXML(SettingsNode);


			XmlNode Node		= SettingsNode.GetNodeRef("GlobalStatus");
			this.Frequency		= Node.GetNodePropertyDouble("CentralFrequency", 0);
			this.Attenuator		= (short) Node.GetNodePropertyLong("Attenuator", 30);

			XmlNode StatusNode	= SettingsNode.GetNodeRef("Status");
			// Any AutoMeasure text other than exactly "false" turns MarkersMinMax on; for example,
			// "False" or "0" both give true.
			this.MarkersMinMax	= StatusNode.GetNodePropertyString("AutoMeasure", "false")!="false";
			this.FieldNumber	= (byte)	StatusNode.GetNodePropertyLong("FieldNbr"	, 0);
			this.LineNumber		= (byte)	StatusNode.GetNodePropertyLong("LineNbr"	, 17);		

			//MultiburstFrequency
			System.Collections.IEnumerable FrequencyList = StatusNode.SelectNodes("MultiburstFrequency");
			System.Collections.IEnumerator FreqEnumerator= FrequencyList.GetEnumerator();

			while (FreqEnumerator.MoveNext()) 
			{
				XmlNode FrequencyNode = (XmlNode) FreqEnumerator.Current;
				// Only IDs 0 to 5 are kept, since the indexer throws outside that range. A node
				// without an ID attribute goes to slot 0.
				int i = (int) FrequencyNode.GetNodeAttributeLong("ID", 0);
				if ((i >= 0) && (i < 6))
					this[i] = double.Parse(FrequencyNode.InnerText, DalraNixUtil.GlobalXmlCulture);
			}
		
			//Frequency Response
			XmlNode Node1		 = StatusNode.GetNodeRef("Markers");
			this.FrequencyResponse = (float) Node1.GetNodePropertyDouble("Response", 0);

			System.Collections.IEnumerable Markers		 = Node1.SelectNodes("Marker");
			System.Collections.IEnumerator MarkerEnumerator=Markers.GetEnumerator();

			while (MarkerEnumerator.MoveNext()) 
			{
				XmlNode FrequencyNode = (XmlNode) MarkerEnumerator.Current;
				// A Marker with ID 2 sets Marker2Position. Any other ID, including the default 1
				// for a missing attribute, sets Marker1Position, so a later node overwrites an
				// earlier one that has the same target.
				int i				  = (int) FrequencyNode.GetNodeAttributeLong("ID", 1);
				
				if (i==2)
					Marker2Position	  = (short) FrequencyNode.GetNodePropertyLong("Position", 0);
				else			// Ne devrait pas arriver
					Marker1Position	  = (short) FrequencyNode.GetNodePropertyLong("Position", 0);
			}


			
			// AudioChannel is not in the XML and is cleared. A ChannelID of 0 means no channel and
			// leaves the trace label unchanged.
			this.AudioChannel	 = 0;
			this.VideoChannel	 = (ushort)StatusNode.GetNodePropertyLong("ChannelID", 0);

            if (this.TraceInfo != null && VideoChannel > 0)
            {
                TraceInfo.Channel = VideoChannel.ToString();
            }
			#region Trace
			XmlNode RecordNode			= SettingsNode.ParentNode.GetNodeRef("Record");
			XmlNode TraceNode			= RecordNode.GetNodeRef("Trace");

			// At most 500 Data values are kept and extra ones are ignored. Missing ones leave
			// earlier Trace values in place, and text that is not a signed 16-bit integer makes
			// short.Parse throw.
			System.Collections.IEnumerable Traces = TraceNode.SelectNodes("Data");
			int index= 0;
			foreach (XmlNode TraceValue in Traces) 
			{
				if (index<500)
					this.Trace[index++] = short.Parse(TraceValue.InnerText);
			}
			#endregion
		}
		#endregion


		#region WriteAT2000StatusUnion
		/// <summary>
		/// The leading mode word and the 20 skipped bytes come first, then the fields in a fixed
		/// order unrelated to the DataBuffer offsets. FieldNumber and LineNumber are written as two
		/// bytes each, and the six multiburst frequencies as doubles in slot order.
		/// </summary>
		public override void WriteAT2000StatusUnion(FileStream fs)
		{
			BinExportHelper Helper = new BinExportHelper();
			Helper.File = fs;

			Helper.WriteUShort(0x064);	// 100 = ICR
			Helper.SkipSpace(20);
			Helper.WriteBool(this.MarkersMinMax);
			Helper.WriteFloat(this.FrequencyResponse);
			Helper.WriteShort(this.Marker1Position);
			Helper.WriteShort(this.Marker2Position);
			Helper.WriteShort(this.Attenuator);
			Helper.WriteUShort(this.VideoChannel);
			Helper.WriteUShort(this.AudioChannel);
			Helper.WriteUShort(this.FieldNumber);
			Helper.WriteUShort(this.LineNumber);

			for (int i=0 ; i < 6 ; ++i)
			{
				Helper.WriteDouble(this[i]);
			}
			Helper.WriteByte((byte)eLineFormat.Line_525);	// Line format 525

			Helper.FillBalance();
		}
		#endregion

		#region SetVideoChannelNumber
		public override void SetVideoChannelNumber(byte VideoChannelNumber)
		{
			this.VideoChannel = VideoChannelNumber;
		}
		#endregion
		#endregion

		#region ITSDWriter Membres
		public void WriteToTSD(TSDWriterClass wc, byte PassNumber)
		{
			// FrequencyResponse is formatted with invariant number formatting, so the decimal
			// separator is a point whatever the current culture.
			wc.WriteDataString(this, PassNumber, "-999", "-999", FrequencyResponse.ToString(System.Globalization.NumberFormatInfo.InvariantInfo));
		}

		/// <summary>
		/// Reads and writes through TraceInfo without the null check LoadFromXML uses, so TraceInfo
		/// must be set before this property is used.
		/// </summary>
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
		#endregion

		#region Propriétés privées

		#region MinimalDataBufferLength
		protected override int MinimalDataBufferLength
		{
			get
			{
				// 86 is one past the last byte used: the multiburst doubles occupy bytes 34 to 81,
				// and FrequencyResponse takes the four bytes 82 to 85.
				return 86;
			}
		}
		#endregion

		#region ShowMarkers
		public bool ShowMarkers
		{
			get
			{
				return DataBuffer.GetBool(8);
				
			}
			set
			{
				DataBuffer.SetBool(value, 8);
			}
		}
		#endregion

		#region OptimumAttenuatonSearch
		public bool OptimumAttenuatorSeach
		{
			get
			{
				return DataBuffer.GetBool(9);
				
			}
			set
			{
				DataBuffer.SetBool(value, 9);
			}
		}
		#endregion

		#region StartScan
		public bool StartScan
		{
			get
			{
				return DataBuffer.GetBool(10);
				
			}
			set
			{
				DataBuffer.SetBool(value, 10);
			}
		}
		#endregion

		#region MarkersMinMax
		public bool MarkersMinMax
		{
			get
			{
				return DataBuffer.GetBool(11);
			}
			set
			{
				DataBuffer.SetBool(value, 11);
			}
		}
		#endregion

		#region Section2Shown
		public bool Section2Shown
		{
			get
			{
				return DataBuffer.GetBool(12);
			}
			set
			{
				DataBuffer.SetBool(value, 12);
			}
		}
		#endregion

		#region FieldNumber
		public byte FieldNumber
		{
			get
			{
				return DataBuffer.GetByte(13);
			}
			set
			{
				DataBuffer.SetByte(value, 13);
			}
		}
		#endregion

		#region LineNumber
		/// <summary>
		/// LineNumber is a two-byte value at offsets 14 and 15, which is why Attenuator starts at
		/// 16.
		/// </summary>
		public ushort LineNumber
		{
			get
			{
				return DataBuffer.GetUShort(14);
			}
			set
			{
				DataBuffer.SetUShort(value, 14);
			}
		}
		#endregion

		#region Attenuator
		public override short Attenuator
		{
			get
			{
				return DataBuffer.GetShort(16);
			}
			set
			{
				DataBuffer.SetShort(value, 16);	
			}
		}
		#endregion

		#region Frequency
		public double Frequency
		{
			get
			{
				return DataBuffer.GetDouble(18);
			}
			set
			{
				DataBuffer.SetDouble(value, 18);
			}
		}
		#endregion

		#region CenterFrequency
		public override double CenterFrequency
		{
			get { return Frequency; }
		}
		#endregion

		#region Marker1Position
		public short Marker1Position
		{
			get
			{
				return DataBuffer.GetShort(26);
			}
			set
			{
				DataBuffer.SetShort(value, 26);
			}
		}
		#endregion

		#region Marker2Position
		public short Marker2Position
		{
			get
			{
				return DataBuffer.GetShort(28);
			}
			set
			{
				DataBuffer.SetShort(value, 28);
			}
		}
		#endregion

		#region VideoChannel
		public ushort VideoChannel
		{
			get
			{
				return DataBuffer.GetUShort(30);
			}
			set
			{
				DataBuffer.SetUShort(value, 30);
			}
		}
		#endregion

		#region AudioChannel
		public ushort AudioChannel
		{
			get
			{
				return DataBuffer.GetUShort(32);
			}
			set
			{
				DataBuffer.SetUShort(value, 32);
			}
		}
		#endregion

		#region FrequencyResponse
		public float FrequencyResponse
		{
			get
			{
				return DataBuffer.GetFloat(82);
			}
			set
			{
				DataBuffer.SetFloat(value, 82);
			}
		}
		#endregion

		#region FrequencyResponse []
		/// <summary>
		/// Slot i is the double at offset 34 + i * 8; for example, slot 5 occupies bytes 74 to 81.
		/// Indexes outside 0 to 5 throw rather than reaching neighbouring fields.
		/// </summary>
		public double this[int FrequencyNumber]
		{
			get
			{
				if (FrequencyNumber > 5 || FrequencyNumber < 0)
				{
					throw new Exception("Out of bound multiburst frequency accessed in FRSettingsMessageParser");
				}
				return DataBuffer.GetDouble(34 + FrequencyNumber * 8);
			}
			set
			{
				if (FrequencyNumber > 5 || FrequencyNumber < 0)
				{
					throw new Exception("Out of bound multiburst frequency accessed in FRSettingsMessageParser");
				}
				DataBuffer.SetDouble(value, 34 + FrequencyNumber * 8);
			}
		}
		#endregion

		#endregion

		#region Champs privés
		private BinExportHelper m_Helper = new BinExportHelper();
		private Marker[] mMarkers = null;
		private short[] Trace = new short[500];
		#endregion

		/// <summary>
		/// Only pass 1 has a test identifier; any other pass gets null.
		/// </summary>
		public string GetTestId(byte PassNumber)
		{
			if (PassNumber==1)
				return "ICR";
			return null;
		}

		public DateTime Time
		{
			get
			{
				return TraceInfo.Time;
			}

		}

		public string ChannelName
		{
			get
			{
				return this.TraceInfo.Channel;
			}
			set
			{
				this.TraceInfo.Channel = value;
			}
		}

		#region GetRawMeasurements
		public override object GetRawMeasurements()
		{
			return Trace;
		}

		public override AT2500RawMeasurementsType GetRawMeasurementsType()
		{
			return AT2500RawMeasurementsType.SpectralTracedBmV;
		}
		#endregion


		public override void WriteToXml(DalraNixWriter writer)
		{
			// Settings node
			writer.OpenTag("Settings");

			// Global status node
			base.WriteToXml(writer);

			// Mode settings node
			writer.OpenTag("Status",true,
				new DalraNixAttribute("SubModeName","none"),
				new DalraNixAttribute("SubModeNbr","none"),
				new DalraNixAttribute("Version","300")
				);
			
			// An empty ChannelID stands for VideoChannel 0, which LoadFromXML reads back through
			// its default.
			if (this.VideoChannel>0) 
			{
				writer.WriteNode("ChannelID", (int) this.VideoChannel);
			}
			else 
			{
				writer.WriteEmptyNode("ChannelID");
			}
			writer.WriteNode("AutoMeasure", this.MarkersMinMax);
			writer.WriteNode("FieldNbr", this.FieldNumber);
			writer.WriteNode("LineNbr", (int) this.LineNumber);

			// All six multiburst slots are written with their ID attribute, so LoadFromXML can put
			// each value back in its slot.
			for (int i = 0; i < 6; i++)
			{
				writer.OpenTag("MultiburstFrequency",false,
					new DalraNixAttribute("ID", i));
				writer.WriteValue(this[i]);
				writer.CloseTag();
			}

			writer.WriteComment("*** Marker section ***");
			writer.OpenTag("Markers");
			writer.WriteNode("Response", (double) this.FrequencyResponse);
			writer.WriteComment("Horizontal marker 1");
			// Marker IDs 1 and 2 here are the IDs LoadFromXML uses to choose between
			// Marker1Position and Marker2Position.
			writer.OpenTag("Marker",
				true,
				new DalraNixAttribute("ID",1),
				new DalraNixAttribute("Type", "horizontal_pos")
				);
			writer.WriteNode("Position", this.Marker1Position);
			writer.CloseTag();

			writer.WriteComment("Horizontal marker 2");
			writer.OpenTag("Marker",
				true,
				new DalraNixAttribute("ID",2),
				new DalraNixAttribute("Type", "horizontal_pos")
				);
			writer.WriteNode("Position", this.Marker2Position);
			writer.CloseTag();
			writer.CloseTag();

			// This closes Status; the CloseTag that follows closes Settings.
			writer.CloseTag();

			//it's important to close the settings node before
			//generating the record node
			writer.CloseTag();			

			//--------------------
			//	Record section
			//--------------------

            writer.OpenTag("Record");

			writer.OpenTag("Trace",true,
				new DalraNixAttribute("DataSize", 2),
				new DalraNixAttribute("DataType", "short"),
				new DalraNixAttribute("HardwareTraceNumber", 1)
				);
			for (int i=0;i<500;i++)
			{
				writer.WriteNode("Data",	this.Trace[i]);
			}
			writer.CloseTag();

			writer.WriteEmptyNode("Measure",
				new DalraNixAttribute("Active", 0)
				);
			writer.CloseTag();
		}
		#region ISingleChannelSettings Membres

		public short ChannelNumber
		{
			get
			{
				return (short) VideoChannel;
			}
			set
			{
				VideoChannel = (ushort) value;
			}
		}

		#endregion

		#region IMarkerCollection Membres

		/// <summary>
		/// Index 0 is marker H1 and index 1 is H2; any other index fails on the two-element array.
		/// </summary>
		SettingsInterfaces.IMarker SettingsInterfaces.IMarkersCollection.this[int MarkerNumber]
		{
			get
			{
				return this.mMarkers[MarkerNumber];
			}
		}

		public SettingsInterfaces.IMarker this[SettingsInterfaces.eMarkerType MarkerType]
		{
			get
			{
				switch (MarkerType)
				{
					case SettingsInterfaces.eMarkerType.H1:
						return this.mMarkers[0];
					case SettingsInterfaces.eMarkerType.H2:
						return this.mMarkers[1];
					default:
						throw new Exception("Invalid Marker");
				}
			}
			// The value is stored through an as-cast to Marker, so an IMarker of another type is
			// stored as null.
			set
			{
				switch (MarkerType)
				{
					case SettingsInterfaces.eMarkerType.H1:
						this.mMarkers[0] = value as Marker;
						break;
					case SettingsInterfaces.eMarkerType.H2:
						this.mMarkers[1] = value as Marker;
						break;
					default:
						throw new Exception("Invalid Marker");
				}
			}
		}
		#endregion

		#region ReadSettigsFromChannel
		public void ReadSettingsFromChannel(AvChannel channel)
		{

			// The frequency comes from the video frequency on analog channels and from the centre
			// frequency otherwise; an unknown type leaves it unchanged. A Channel object that does
			// not match its Type throws here, outside the try block.
			switch(channel.Type) 
			{
				case AvChannel.ChannelType.Analog:
					Frequency	= ((AvChannelAnalog) channel.Channel).VideoFrequency;
					break;

				case AvChannel.ChannelType.Digital:
					Frequency	= ((AvChannelDigital) channel.Channel).CenterFrequency;
					break;

				case AvChannel.ChannelType.Other:
					Frequency	= ((AvChannelOther) channel.Channel).CenterFrequency;
					break;
			}
			try 
			{
                if (TraceInfo != null)
                {
                    TraceInfo.Channel = channel.Number;
                }
				// A channel number that is not a byte resets ChannelNumber to zero.
				ChannelNumber	= ChannelNumberOf(channel.Number);
			}
			catch 
			{
			}

			// Analog channels also supply the ICR line, the ICR field and the multiburst
			// frequencies for slots 0 to 4.
			if (channel.Type == AvChannel.ChannelType.Analog)
			{
				AvChannelAnalog chan = (channel.Channel as AvChannelAnalog);
				if ( chan != null )
				{
					this.LineNumber				= chan.ICRLine;
					FieldNumber					= (byte) chan.ICRField;
					this[0]						= chan.ICRFreq1;
					this[1]						= chan.ICRFreq2;
					this[2]						= chan.ICRFreq3;
					this[3]						= chan.ICRFreq4;
					this[4]						= chan.ICRFreq5;
				}
			}
		}

		private AvChannel mChannel = null;
		public SystemFile.ChannelPlan.AvChannel Channel
		{
			get
			{
				return mChannel;
			}
			// The channel's settings are applied before the reference is stored. If reading
			// throws, Channel keeps its previous value while some fields may already have changed.
			set
			{
				ReadSettingsFromChannel(value);	
				mChannel = value;
			}
		}

		#region IRawMeasurement Membres

		/// <summary>
		/// The getter returns the Trace array itself, so callers see the stored trace and can
		/// change it.
		/// </summary>
		public virtual object RawMeasurement
		{
			get
			{
				return this.Trace;
			}
			// A raw short[] or a trace provider's trace is converted to dBmV using a 500-wide
			// rectangle whose top is ReferenceLevel * VerticalDivider and whose height is -70 *
			// VerticalDivider. Any other value is ignored and Trace stays as it was.
			set
			{
				if (value is short[])
				{
					this.Trace = UnitsConversion.AT2000TraceConverter.GetdBmVFromAmplitude(value as short[], new ObroTo.AvRectangleF(0 , (float) (this.ReferenceLevel * this.VerticalDivider), 500f, (float) (-70L * this.VerticalDivider)));
				}
				else if (value is DeviceInfo.AT2000.ITraceProvider)
				{
					this.Trace = UnitsConversion.AT2000TraceConverter.GetdBmVFromAmplitude((value as DeviceInfo.AT2000.ITraceProvider).GetTrace(), new ObroTo.AvRectangleF(0 , (float) (this.ReferenceLevel * this.VerticalDivider), 500f, (float) (-70L * this.VerticalDivider)));
				}
			}
		}

		#endregion
		#endregion

		/// <summary>
		/// Maps a horizontal value to a trace index from 0 to 500 over a span of 5,000,000 /
		/// HorizontalDivider that starts 750,000 / HorizontalDivider below the centre. For example,
		/// with HorizontalDivider 1000 and CenterFrequency 100,000,000 the span is 5000, the start
		/// 99250 and the stop 104250, and the value 101750 gives (2500 * 500) / 5000 = 250. Values
		/// below the start or above the stop throw.
		/// </summary>
		public override int GetHorizontalIndex(long value)
		{
			long totalSpan		= 5000000/HorizontalDivider;
			long centerValue	= (long) CenterFrequency/HorizontalDivider;

			long StartH			= centerValue - 750000/HorizontalDivider;
			long StopH			= StartH + totalSpan;
			ObroTo.LanneTro.WriteLine(String.Format("CV : {0}, SP: {1}, Start:{2}, Stop{3}", 
				centerValue, totalSpan, StartH, StopH ));

			if ( value < StartH || value > StopH )
			{
				throw new Exception(String.Format("Horizontal value ({0}) out of bound({1}-{2}) in BaseSettings", value,StartH,StopH ));
			}

			long lPosition = value - StartH;
			long pos = ( lPosition * 500 ) / totalSpan;
			return (int) pos;
		}
	}
}
