using ObroTo;
using ObroTo.Xml;
using MelneVel.SettingsInterfaces;
using System.Xml;
using System.IO;
using System;
using UnitsConversion;
using BrariLin;
using SystemFile.ChannelPlan;
using System.Collections;

namespace MelneVel
{
	/// <summary>
	/// Encapsulation of Digital Channel Power (DCP), Spectral (A+V) settings, status and result.
	/// </summary>
	public class DCPSettings : BaseSettings, ISingleChannelSettings, IRawMeasurement, IPeakMarkerSearch
	{
		#region AverageTypes enum
		public enum AverageTypes
		{
			NoAverage	= 0,
			Average1	= 1,
			Average2	= 2,
			PeakHold	= 3
		}
		#endregion

		#region m_Helper member
		private BinExportHelper m_Helper = new BinExportHelper();
		#endregion

		#region Trace member
		private short[] Trace = new short[500];
		#endregion

		#region DigitalChannelPower member
		private double	DigitalChannelPower	= 0;
		#endregion

		#region MeasurementDone member
		private bool MeasurementDone = false;
		#endregion

		#region mPeakDetectPositive member
		private bool mPeakDetectPositive = true;
		#endregion

		#region mChannel member
		private AvChannel mChannel = null;
		#endregion

		/// <summary>
		/// Constructor, set the FrontEndOutput to OUTPUT_LOGAMP
		/// </summary>
		public DCPSettings () : base()
		{
			FrontEndOutput = eFrontEndOutput.OUTPUT_LOGAMP;
		}

		/// <summary>
		/// Get the mode
		/// </summary>
		public override short Mode	
		{ 
			get {return	3;}
		}

		/// <summary>
		/// Get the span, we must round it
		/// </summary>
		public override double Span	
		{ 
			get 
			{
				// From AT2000
				// First it rounds the bandwidth value (that the user has entered) to the next higher decade step:
				// < 2 MHz		-> 2 MHz
				// 2 ... 20 MHz	-> 20 MHz
				// 20 ... 200	-> 200 MHz
				// 200 ... 500	-> 1 GHz
				// > 500		-> 1,5 GHz
				// And this is taken for its SPAN
				// CenterFrequency is CenterFrequencyOfChannel etc.

				if (Bandwidth < 2E6)					{ base.Span = 2E6;		}
				else if (Bandwidth < 20E6)	{ base.Span = 20E6;		}
				else if (Bandwidth < 200E6)	{ base.Span = 200E6;	}
				else if (Bandwidth < 500E6)	{ base.Span = 1E9;		}
				else												{ base.Span = 1.5E9;	}
				return base.Span;
			}
			
			set {base.Span = value;}
		}

		/// <summary>
		/// Load the settings from an XmlNode
		/// </summary>
		/// <param name="SettingsNode">Node from where to load the settings</param>
		public override void LoadFromXML (XmlNode SettingsNode)
		{
			// Get the node, it includes a <GlobalStatus> and a <BaseOptionStatus>
			base.LoadFromXML (SettingsNode);

			// Read the global status
			XmlNode GlobalStatus			= DalraNixUtil.GetNodeRef (SettingsNode	, "GlobalStatus");
			// A missing attenuator defaults to 30.
			CenterFrequency					= DalraNixUtil.GetNodePropertyDouble (GlobalStatus, "CentralFrequency");
			Attenuator						= (short)DalraNixUtil.GetNodePropertyLong (GlobalStatus, "Attenuator", 30);

			// Read the DCP status
			XmlNode DefaultStatus			= DalraNixUtil.GetNodeRef (SettingsNode	, "Status");
			Bandwidth						= DalraNixUtil.GetNodePropertyDouble (DefaultStatus, "Bandwidth");
			VerticalScale					= (short)DalraNixUtil.GetNodePropertyLong (DefaultStatus, "VerticalScale", 30);
			switch (DalraNixUtil.GetNodePropertyString (DefaultStatus, "AverageType", "no average"))
			{
			case "average1"			: Average = AverageTypes.Average1; break;
			case "average2"			: Average = AverageTypes.Average2; break;
			case "peak hold"		: Average = AverageTypes.PeakHold; break;
			case "no average"		:
			default					: Average = AverageTypes.NoAverage; break;
			}

			AudioChannel					= 0;	// Not yet available
			VideoChannel					= (short)DalraNixUtil.GetNodePropertyLong (DefaultStatus, "ChannelID", 0);

			if (TraceInfo != null && VideoChannel > 0)
			{
				TraceInfo.Channel = VideoChannel.ToString();
			}

			// Read the result
			XmlNode Result					= DalraNixUtil.GetNodeRef (SettingsNode.ParentNode, "Record");
			XmlNode TraceNode				= DalraNixUtil.GetNodeRef (Result, "Trace");
			System.Collections.IEnumerable 
				l							= DalraNixUtil.SelectNodes (TraceNode, "Data");
			// At most 500 points are read; extra ones are ignored, and with fewer the remaining
			// points keep their old values. Non-numeric text throws.
			int i = 0;
			foreach (System.Xml.XmlNode n in l)
				if (i < 500)
					Trace[i++]			= Int16.Parse (n.InnerText);

			XmlNode MeasureResult			= DalraNixUtil.GetNodeRef (Result, "Measure");
			// Only Active equal to 1 marks the measurement as done and reads the power.
			if (DalraNixUtil.GetNodeAttributeLong (MeasureResult, "Active") == 1)
			{
				MeasurementDone				= true;
				DigitalChannelPower			= DalraNixUtil.GetNodePropertyDouble (MeasureResult, "DigitalChannelPower");
			}
			else
				MeasurementDone				= false;
		}

		/// <summary>
		/// Write the AT2000StatusUnion from the settings
		/// </summary>
		/// <param name="fs">Stream where to write the settings</param>
		public override void WriteAT2000StatusUnion (FileStream fs)
		{
			BinExportHelper helper = new BinExportHelper();

			helper.File		= fs;
			helper.WriteShort	(VideoChannel);
			helper.WriteShort	(AudioChannel);
			helper.WriteShort	(VerticalScale);
			helper.WriteShort	((short)Average);
			helper.WriteDouble(Bandwidth);
			// Gathered results
			helper.WriteDouble(DigitalChannelPower);
			helper.WriteShort	(MeasurementDone ? (short) 1 : (short) 0);
			// Fixed value written for the computation flags.
			helper.WriteByte	(15);	// Computation flags
			helper.FillBalance();
		}

		/// <summary>
		/// Set the video channel
		/// </summary>
		/// <param name="VideoChannelNumber">Channel number</param>
		public override void SetVideoChannelNumber(byte VideoChannelNumber)
		{
			VideoChannel = VideoChannelNumber;
		}

		/// <summary>
		/// Get the minimum length of data buffer, it's used to read the trace from a file.
		/// </summary>
		protected override int MinimalDataBufferLength
		{
			get
			{
				return 34;
			}
		}

		/// <summary>
		/// Attenuator in database
		/// </summary>
		public override short Attenuator
		{
			get	{return DataBuffer.GetShort (8);	}
			set	{DataBuffer.SetShort(value, 8);		}
		}

		/// <summary>
		/// Frequency
		/// </summary>
		public double Frequency
		{
			get	{return DataBuffer.GetDouble(10);	}
			set	{DataBuffer.SetDouble(value, 10);	}
		}

		/// <summary>
		/// Video channel
		/// </summary>
		public short VideoChannel
		{
			get	{return DataBuffer.GetShort(18);	}
			set	{DataBuffer.SetShort(value, 18);	}
		}

		/// <summary>
		/// Audio channel
		/// </summary>
		public short AudioChannel
		{
			get	{return DataBuffer.GetShort(20);	}
			set	{DataBuffer.SetShort(value, 20);	}
		}

		/// <summary>
		/// Vertical scale in database, not used really
		/// </summary>
		public override short VerticalScale		  
		{ 
			get {return	DataBuffer.GetShort(22); 	}
			set	{DataBuffer.SetShort(value, 22);	}
		}

		/// <summary>
		/// Kind of average
		/// </summary>
		public AverageTypes Average
		{
			get	{return	(AverageTypes)DataBuffer.GetShort(24);	}
			set	{DataBuffer.SetShort((short)value, 24);			}
		}
	
		/// <summary>
		/// Bandwidth in hertz
		/// </summary>
		public double Bandwidth
		{
			get	{return	DataBuffer.GetDouble(26);		}
			set	{DataBuffer.SetDouble(value, 26);		}
		}

		/// <summary>
		/// Get the raw measurements, an array of 500 short containing trace or level, depends on IsLevel
		/// </summary>
		public override object GetRawMeasurements()
		{
			return Trace;
		}

		/// <summary>
		/// Return the raw measurement type
		/// </summary>
		public override AT2500RawMeasurementsType GetRawMeasurementsType()
		{
			return AT2500RawMeasurementsType.SpectralTracedBmV;
		}

		#region PeakDetectPositive property
		public bool PeakDetectPositive
		{
			get { return this.mPeakDetectPositive; }
			set { this.mPeakDetectPositive = value; }
		}
		#endregion
		/// <summary>
		/// Get the "Rank" peak position
		/// </summary>
		/// <param name="Rank">Rank starting from 0</param>
		/// <returns>The peak position</returns>
		public short GetPeakPosition(byte Rank)
		{
			// Searches the full trace 0..499; Rank 0 is the first peak.
			return BaseSettings.GetPeakPosition(0, 499, Rank, PeakDetectPositive, BaseSettings.EPeakSearchMethod.PEAK_SEARCH_HIGHEST, Trace);
		}

		/// <summary>
		/// Get the next peak position on left starting at the "CurrentPosition"
		/// </summary>
		/// <param name="CurrentPosition">Current position</param>
		/// <returns>The peak position</returns>
		public short GetLeftPeakPosition(short CurrentPosition)
		{
			// The upper bound is clamped to the last index 499.
			return BaseSettings.GetPeakPosition( 0,
			Math.Min(CurrentPosition, (short)499), 0, PeakDetectPositive, BaseSettings.EPeakSearchMethod.PEAK_SEARCH_NEXT_LEFT, Trace);
		}

		/// <summary>
		/// Get the next peak position on right starting at the "CurrentPosition"
		/// </summary>
		/// <param name="CurrentPosition">Current position</param>
		/// <returns>The peak position</returns>
		public short GetRightPeakPosition(short CurrentPosition)
		{
			// The lower bound is clamped to 0.
			return BaseSettings.GetPeakPosition(	Math.Max(CurrentPosition, (short)0), 499,
							0, PeakDetectPositive, BaseSettings.EPeakSearchMethod.PEAK_SEARCH_NEXT_RIGHT, Trace);
		}

		/// <summary>
		/// Write the settings to an xml document
		/// </summary>
		/// <param name="writer">XmlWriter to write the settings</param>
		public override void WriteToXml(ObroTo.Xml.DalraNixWriter writer)
		{
			writer.OpenTag("Settings");
			{
				base.WriteToXml(writer);

				writer.OpenTag("Status", true, new DalraNixAttribute("SubModeName", "none"),
					new DalraNixAttribute("SubModeNbr", "none"), new DalraNixAttribute("Version", "300"));
				{
					// Zero or a negative channel is written as an empty ChannelID, which reads
					// back as 0.
					if (VideoChannel > 0)
					{
						writer.WriteNode("ChannelID", VideoChannel); 
					}
					else
					{
						writer.WriteEmptyNode("ChannelID"); 
					}
					writer.WriteNode("VerticalScale", VerticalScale);

					String strAverage = "no average";
					switch (Average)
					{
						case DCPSettings.AverageTypes.Average1: strAverage = "average1"; break;
						case DCPSettings.AverageTypes.Average2: strAverage = "average2"; break;
						case DCPSettings.AverageTypes.PeakHold: strAverage = "peak hold"; break;
						case DCPSettings.AverageTypes.NoAverage: 
						default: strAverage = "no average"; break;
					}

					writer.WriteNode("AverageType", strAverage); 

					writer.WriteNode("Bandwidth", Bandwidth); 
				}
				writer.CloseTag();
			}
			writer.CloseTag();

			writer.OpenTag("Record");
			writer.OpenTag("Trace", true, new ObroTo.Xml.DalraNixAttribute("DataSize", 2),
				new ObroTo.Xml.DalraNixAttribute("DataType", "short"),
				new ObroTo.Xml.DalraNixAttribute("HardwareTraceNumber", 1));
			// Always writes exactly 500 points, matching the trace array size.
			for (int i = 0 ; i < 500 ; i++)
				writer.WriteNode("Data", Trace[i]);
			writer.CloseTag();

			if (MeasurementDone)
			{
				writer.OpenTag("Measure", true, new ObroTo.Xml.DalraNixAttribute("Active", 1));
					writer.WriteNode("DigitalChannelPower", DigitalChannelPower);
				writer.CloseTag();
			}
			else
				writer.WriteEmptyNode("Measure", new DalraNixAttribute("Active", 0));
			writer.CloseTag();
		}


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

		/// <summary>
		/// Sets center frequency by channel type and, for digital channels only, bandwidth. A
		/// channel number that does not parse as a byte (0..255) is ignored silently, leaving the
		/// previous channel number.
		/// </summary>
		public void ReadSettingsFromChannel(AvChannel channel)
		{
			switch (channel.Type)
			{
				case AvChannel.ChannelType.Analog:
					this.CenterFrequency = ((AvChannelAnalog) channel.Channel).VideoFrequency;
					break;
				case AvChannel.ChannelType.Digital:
					this.CenterFrequency = ((AvChannelDigital) channel.Channel).CenterFrequency;
					break;
				case AvChannel.ChannelType.Other:
					this.CenterFrequency = ((AvChannelOther) channel.Channel).CenterFrequency;
					break;
				default:
					break;
			}

			try
			{
				if (TraceInfo != null)
				{
					TraceInfo.Channel = channel.Number;
				}
				this.ChannelNumber = ChannelNumberOf(channel.Number);
			}
			catch
			{
			}

			if (channel.Type == AvChannel.ChannelType.Digital)
			{
				AvChannelDigital channeldigital = channel.Channel as AvChannelDigital;
				if (channeldigital != null) this.Bandwidth = channeldigital.Bandwidth;
			}
		}

		public AvChannel Channel
		{
			get
			{
				return this.mChannel;
			}

			set
			{
				// Settings are read before the channel is stored, so a throw there leaves the old
				// channel in place.
				this.ReadSettingsFromChannel(value);
				this.mChannel = value;
			}
		}


		public object RawMeasurement
		{
			get
			{
				return Trace;
			}
			set
			{
				// Check if result log level or volt.
				if (value is short[])
				{

					this.Trace = 
						AT2000TraceConverter.GetdBmVFromAmplitude(
						value as short[],
						new AvRectangleF(0, (float)(this.ReferenceLevel * VerticalDivider), 500, (float)(-70 * VerticalDivider)) //store in 1/100 dB
						);
				}

				else
					if (value is DeviceInfo.AT2000.ITraceProvider)
				{
					this.Trace = 
						AT2000TraceConverter.GetdBmVFromAmplitude(
						(value as DeviceInfo.AT2000.ITraceProvider).GetTrace(),
						new AvRectangleF(0, (float)(this.ReferenceLevel * VerticalDivider), 500, (float)(-70 * VerticalDivider))
						);
				}
			}
		}


		public override AvRectangleF GetTraceLimitsRectangle()
		{
			// Vertical range is 7 divisions of VerticalScale; horizontal range is the span centred
			// on CenterFrequency, e.g. 100 MHz with 20 MHz span starts at 90 MHz.
			int Offset = Attenuator + IFOffset;
			int Range = 7 * this.VerticalScale;
			double x1 = CenterFrequency - Span / 2;
			return new AvRectangleF((float) x1, Offset, (float) Span, Range);
		}
	}
}
