/*
 * Holds the settings and result of one hum measurement in the inherited DataBuffer at fixed byte
 * offsets, with a 500-point trace kept beside it. LoadFromXML fills the buffer and trace from a
 * Settings element and its sibling Record element, and WriteToXml writes the same layout back.
 * WriteAT2000StatusUnion packs the same values into a binary record, and WriteToTSD exports only
 * the result. ReadSettingsFromChannel, also run by the Channel setter, takes the frequency,
 * channel number and CW mode from a channel plan entry.
 */
using System;
using System.Xml;
using System.IO;
using MelneVel.AvTSDExport;

using BrariLin;
using ObroTo.Xml;
using MelneVel.SettingsInterfaces;
using SystemFile.ChannelPlan;
using System.Collections.Generic;

namespace MelneVel
{
	public class HUMSettings : BaseSettings, ITSDWriter, ISingleChannelSettings
	{
		#region Constructor
		public HUMSettings()
		{
		}
		#endregion

		public override short Mode { get { return 8; } }

		#region DataBufferHelper sizes

		/// <summary>
		/// The layout ends with the Result double at offset 28, which spans 28 to 35, so 36 bytes
		/// hold every field.
		/// </summary>
		protected override int MinimalDataBufferLength { get { return 36; } }

		#endregion

		#region DataBufferHelper section 1

		public bool Section2Running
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

		#region DataBufferHelper section 2

		/// <summary>
		/// Offsets 9 to 11 hold one-byte flags, since the ushort at 12 comes right after them.
		/// </summary>
		public bool IsCW { get { return DataBuffer.GetBool(9); } set { DataBuffer.SetBool(value, 9); } }
		public bool TooHigh { get { return DataBuffer.GetBool(10); } set { DataBuffer.SetBool(value, 10); } }
		public bool TooLow { get { return DataBuffer.GetBool(11); } set { DataBuffer.SetBool(value, 11); } }
		public ushort MarkerPosition { get { return DataBuffer.GetUShort(12); } set { DataBuffer.SetUShort(value, 12); } }

		public override Int16 Attenuator
		{
			get
			{
				return DataBuffer.GetShort(14);
			}
			set
			{
				DataBuffer.SetShort(value, 14);
			}
		}
		/// <summary>
		/// This is an 8-byte double at 16, so it ends at 23 and VideoChannel starts at 24.
		/// </summary>
		public double Frequency { get { return DataBuffer.GetDouble(16); } set { DataBuffer.SetDouble(value, 16); } }
		public override double CenterFrequency
		{
			get
			{
				return Frequency;
			}
			set
			{
				Frequency = value;
			}
		}
		public Int16 VideoChannel { get { return DataBuffer.GetShort(24); } set { DataBuffer.SetShort(value, 24); } }
		public Int16 AudioChannel { get { return DataBuffer.GetShort(26); } set { DataBuffer.SetShort(value, 26); } }

		public double Result { get { return DataBuffer.GetDouble(28); } set { DataBuffer.SetDouble(value, 28); } }


		#endregion

		public override AT2500RawMeasurementsType GetRawMeasurementsType()

		{

			return BrariLin.AT2500RawMeasurementsType.SpectralTraceModulationRatio;

		}

		private BinExportHelper m_Helper = new BinExportHelper();
		private ushort[] Trace = new ushort[500];

		/// <summary>
		/// Returns the array itself, so changes the caller makes show up in later exports.
		/// </summary>
		public override object GetRawMeasurements()
		{
			return Trace;
		}



		public override void LoadFromXML(XmlNode SettingsNode)
		{
			base.LoadFromXML(SettingsNode);
			XmlNode ss = DalraNixUtil.GetNodeRef(SettingsNode, "Status");
			// IsCW is true only for the exact text "CW"; a missing attribute also counts as CW.
			IsCW = DalraNixUtil.GetNodeAttributeString(ss, "SubModeName", "CW") == "CW" ? true : false;
			// Any text other than "false" sets the flag, so "False" reads as true.
			TooHigh = DalraNixUtil.GetNodePropertyString(ss, "IsTooHigh", "false") == "false" ? false : true;
			TooLow = DalraNixUtil.GetNodePropertyString(ss, "IsTooLow", "false") == "false" ? false : true;

			XmlNode tra, dat;
			XmlNode msrs = DalraNixUtil.GetNodeRef(ss, "Markers");
			XmlNode mrkr = DalraNixUtil.GetNodeRef(msrs, "Marker");
			MarkerPosition = (UInt16)DalraNixUtil.GetNodePropertyLong(mrkr, "Position", 0);

			//Record section
			XmlNode RecordNode = DalraNixUtil.GetNodeRef(SettingsNode.ParentNode, "Record");
			tra = DalraNixUtil.GetNodeRef(RecordNode, "Trace");
			System.Collections.IEnumerable Traces = DalraNixUtil.SelectNodes(tra, "Data");
			int i = 0;
			foreach (XmlNode t in Traces)
			{
				// Only the first 500 Data nodes are kept; slots past the last node keep their
				// earlier values. ushort.Parse throws on negative or non-numeric text.
				if (i < 500) Trace[i++] = ushort.Parse(t.InnerText);
			}
			XmlNode msr = DalraNixUtil.GetNodeRef(RecordNode, "Measure");
			Result = DalraNixUtil.GetNodePropertyDouble(msr, "HUMValue", 0.0);

			AudioChannel = 0;
			VideoChannel = (Int16)DalraNixUtil.GetNodePropertyLong(ss, "ChannelID", 0);
			// The trace's channel name is replaced only by a positive channel id.
			if (TraceInfo != null && VideoChannel > 0)
			{
				TraceInfo.Channel = VideoChannel.ToString();
			}
		}

		public override void WriteAT2000StatusUnion(FileStream fs)
		{
			BinExportHelper helper = new BinExportHelper();
			helper.File = fs;

			//primitive section
			helper.WriteShort(Attenuator);   // int16 Attenuator
			helper.WriteShort(VideoChannel);									// inr16 Video Channel
			helper.WriteShort(AudioChannel);									// inr16 Audio Channel
			helper.WriteUShort(MarkerPosition);								// uint16 marker position
			helper.WriteDouble(Result);										// HUM result
			helper.WriteBool16(IsCW);
			helper.WriteBool16(TooHigh);
			helper.WriteBool16(TooLow);
			//Padding
			helper.WriteByte(0x0F);
			helper.FillBalance();

		}

		/// <summary>
		/// A byte widens to short, so the channel is always 0 to 255 here.
		/// </summary>
		public override void SetVideoChannelNumber(byte VideoChannelNumber)
		{
			VideoChannel = VideoChannelNumber;
		}

		#region ITSDWriter Members

		public void WriteToTSD(TSDWriterClass wc, byte PassNumber)
		{
			// The invariant format keeps a period as the decimal separator whatever the current
			// culture is, e.g. 0.5 is written as "0.5".
			wc.WriteDataString(this, PassNumber, Result.ToString(System.Globalization.NumberFormatInfo.InvariantInfo));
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

		public string GetTestId(byte PassNumber)
		{
			// Only pass 1 has a test id; other passes return null.
			if (PassNumber == 1)
			{
				return "HUM";
			}
			else
			{
				return null;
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
		#endregion

		#region ITSSSettings Members

		public override void WriteToXml(DalraNixWriter writer)
		{
			writer.OpenTag("Settings");
			base.WriteToXml(writer);
			// CW writes SubModeName "CW" with SubModeNbr 1, and otherwise "Video" with 0.
			// LoadFromXML turns "Video" back into IsCW false.
			writer.OpenTag("Status", true,
				new DalraNixAttribute("SubModeName", IsCW ? "CW" : "Video"),
				new DalraNixAttribute("SubModeNbr", IsCW ? 1 : 0),
				new DalraNixAttribute("Version", "300")
			);
			// A channel of zero or less is written as an empty ChannelID node.
			if (VideoChannel > 0)
			{
				writer.WriteNode("ChannelID", VideoChannel);
			}
			else
			{
				writer.WriteEmptyNode("ChannelID");
			}
			writer.WriteNode("IsTooLow", TooLow);
			writer.WriteNode("IsTooHigh", TooHigh);
			writer.WriteComment(" *** Marker section *** ");
			writer.OpenTag("Markers");
			writer.WriteComment("Horizontal marker 1");
			writer.OpenTag("Marker", true,
				new DalraNixAttribute("ID", 1),
				new DalraNixAttribute("Type", "horizontal_pos")
			);
			writer.WriteNode("Position", (int)MarkerPosition);
			// These four closes end Marker, Markers, Status and Settings, in that order, so Record
			// is written as a sibling of Settings.
			writer.CloseTag();
			writer.CloseTag();
			writer.CloseTag();
			writer.CloseTag();		//end settings
									
			//record section			
			writer.OpenTag("Record");
			writer.OpenTag("Trace", true, new DalraNixAttribute("DataSize", 2), new DalraNixAttribute("DataType", "short"), new DalraNixAttribute("HardwareTraceNumber", 1));
			// All 500 points are always written, including slots that LoadFromXML never filled.
			for (int i = 0; i < 500; i++)
			{
				writer.WriteNode("Data", (int)Trace[i]);
			}
			writer.CloseTag();
			writer.OpenTag("Measure", true, new DalraNixAttribute("Active", 1));
			writer.WriteNode("HUMValue", Result);
			writer.CloseTag();
			writer.CloseTag();	//end record section

		}


		#endregion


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

		public void ReadSettingsFromChannel(AvChannel channel)
		{
			// Other channel types leave CenterFrequency unchanged.
			switch (channel.Type)
			{
				case AvChannel.ChannelType.Analog:
					this.CenterFrequency = ((AvChannelAnalog)channel.Channel).VideoFrequency;
					break;
				case AvChannel.ChannelType.Digital:
					this.CenterFrequency = ((AvChannelDigital)channel.Channel).CenterFrequency;
					break;
				case AvChannel.ChannelType.Other:
					this.CenterFrequency = ((AvChannelOther)channel.Channel).CenterFrequency;
					break;
			}
			// Any exception here is swallowed, so the frequency already set stays in place.
			try
			{
				if (TraceInfo != null)
				{
					TraceInfo.Channel = channel.Number;
				}
				// Channel numbers that are not a plain byte value, e.g. "S21" or "300", reset the
				// channel number to zero; the trace channel name is already set by then.
				this.ChannelNumber = ChannelNumberOf(channel.Number);
			}
			catch
			{
			}

			// For an analog channel with CW hum, the hum frequency replaces the video frequency
			// set above.
			if (channel.Type == AvChannel.ChannelType.Analog)
			{
				AvChannelAnalog chn = (AvChannelAnalog)channel.Channel;
				if (chn != null)
				{
					this.IsCW = (chn.Hum == AvChannelAnalog.HumType.Cw);
					if (this.IsCW)
					{
						CenterFrequency = chn.HumFrequency;
					}
				}
			}
		}

		AvChannel mChannel = null;
		public AvChannel Channel
		{
			get
			{
				return mChannel;
			}
			set
			{
				// Settings are read before the field is stored. If reading throws, for example on
				// a null channel, the old channel is kept.
				ReadSettingsFromChannel(value);
				mChannel = value;
			}
		}
	} // public class HUMSettings : BaseSettings

} // namespace MelneVel
