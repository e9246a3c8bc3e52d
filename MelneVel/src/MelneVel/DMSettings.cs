/*
 * Holds the settings of a single-channel mode whose values live at fixed byte offsets of the
 * inherited DataBuffer, plus a 500-point trace kept in a separate array. LoadFromXML fills the
 * buffer and the trace from a Settings node and its sibling Record node. WriteToXml writes the
 * same structure back, and WriteAT2000StatusUnion emits a binary record with the fields in a fixed
 * order. ReadSettingsFromChannel, called by the Channel setter, takes the frequency, the channel
 * number and, for analog channels, the line and field from a channel plan entry.
 */
using System;
using System.Xml;
using System.IO;
using ObroTo.Xml;
using BrariLin;

using SystemFile.ChannelPlan;
using MelneVel.Settings;

namespace MelneVel
{
	/// <summary>
	/// Description résumée de DMSettings.
	/// </summary>
	public class DMSettings : BaseSettings, SettingsInterfaces.ISingleChannelSettings
	{
		#region Construction/Destruction
		#region Construction/Destruction
		public DMSettings() : base()
		{
			FrontEndOutput = eFrontEndOutput.OUTPUT_LOGAMP;
		}
		#endregion
		#endregion

		#region ISettingsMessageParser Membres


		#region Mode
		public override short Mode
		{
			get
			{
				return (short) eMode.TRANS;
			}
		}
		#endregion



		#region PopulateSettings
		public override void LoadFromXML(System.Xml.XmlNode SettingsNode)
		{
			base.LoadFromXML(SettingsNode);


			XmlNode Node = SettingsNode.GetNodeRef("GlobalStatus");
			this.Frequency	= Node.GetNodePropertyDouble("CentralFrequency", 0);
			this.Attenuator = (short) Node.GetNodePropertyLong("Attenuator", 30);

			XmlNode StatusNode = SettingsNode.GetNodeRef("Status");
			long tmp = 1;
			tmp = StatusNode.GetNodePropertyLong("FieldNbr", 1);
			this.FieldNumber= (byte) tmp;
			tmp = StatusNode.GetNodePropertyLong("LineNbr", 7);
			this.LineNumber = (byte) tmp;
			this.VerticalScale = (short) StatusNode.GetNodePropertyLong("VerticalScale", 10);

			// The audio channel is not stored in the XML and is cleared. A ChannelID of 0, or a
			// missing one, means no channel, so the trace label is left alone.
			AudioChannel	= 0;
			VideoChannel	= (ushort)StatusNode.GetNodePropertyLong("ChannelID", 0);

            if (this.TraceInfo != null && VideoChannel > 0)
            {
                TraceInfo.Channel = VideoChannel.ToString();
            }
			#region Trace
			XmlNode RecordNode			= SettingsNode.ParentNode.GetNodeRef("Record");
			XmlNode TraceNode			= RecordNode.GetNodeRef("Trace");

			// Only the first 500 Data values are stored and later ones are ignored. If fewer are
			// present, the rest of Trace keeps its previous values. Text that is not an unsigned
			// 16-bit integer makes ushort.Parse throw and stops the load.
			System.Collections.IEnumerable Traces = TraceNode.SelectNodes("Data");
			int i= 0;
			foreach (XmlNode TraceValue in Traces) 
			{
				if (i<500)
					this.Trace[i++] = ushort.Parse(TraceValue.InnerText);
			}
			#endregion
		}
		#endregion


		#region WriteAT2000StatusUnion
		/// <summary>
		/// Fields go out in this fixed order, which does not follow the DataBuffer offsets, so
		/// reordering these calls changes the binary record. FieldNumber is widened to two bytes
		/// here.
		/// </summary>
		public override void WriteAT2000StatusUnion(FileStream fs)
		{
			BinExportHelper Helper = new BinExportHelper();
			Helper.File = fs;

			Helper.WriteShort(this.Attenuator);
			Helper.WriteUShort(this.VideoChannel);
			Helper.WriteUShort(this.AudioChannel);
			Helper.WriteUShort(this.FieldNumber);
			Helper.WriteShort(this.LineNumber);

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

		#region Propriétés privées

		#region MinimalDataBufferLength
		/// <summary>
		/// 28 is one past the last byte used, which is LineNumber at offset 27. Any field added
		/// past that offset must raise this value.
		/// </summary>
		protected override int MinimalDataBufferLength
		{
			get
			{
				return 28;
			}
		}
		#endregion

		#region FrequencyType
		public enum FrequencyTypes
		{
			CenterFrequency				= 0,
			VideoChannel				= 1,
			AudioChannel				= 2
		}
		public FrequencyTypes FrequencyType
		{
			get
			{
				return (FrequencyTypes) DataBuffer.GetByte(8);
			}
			set
			{
				DataBuffer.SetByte((byte) value, 8);
			}
		}
		#endregion

		#region ZoomToLine
		public bool ZoomToLine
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

		#region SecondViewMode
		public bool SecondViewMode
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

		#region Attenuator
		public override short Attenuator
		{
			get
			{
				return DataBuffer.GetShort(10);
			}
			set
			{
				DataBuffer.SetShort(value, 10);
			}
		}
		#endregion

		#region Frequency
		/// <summary>
		/// Stored as an 8-byte double at offsets 12 to 19, which is why VideoChannel starts at 20.
		/// </summary>
		public double Frequency
		{
			get
			{
				return DataBuffer.GetDouble(12);
			}
			set
			{
				DataBuffer.SetDouble(value, 12);
			}
		}
		#endregion

		#region CenterFrequency
		public override double CenterFrequency
		{
			get { return Frequency; }
		}
		#endregion

		#region VideoChannel
		public ushort VideoChannel
		{
			get
			{
				return DataBuffer.GetUShort(20);
			}
			set
			{
				DataBuffer.SetUShort(value, 20);
			}
		}
		#endregion

		#region AudioChannel
		public ushort AudioChannel
		{
			get
			{
				return DataBuffer.GetUShort(22);
			}
			set
			{
				DataBuffer.SetUShort(value, 22);
			}
		}
		#endregion

		#region VerticalScale
		public override short VerticalScale
		{
			get
			{
				return DataBuffer.GetShort(24);
			}
			set
			{
				DataBuffer.SetShort(value, 24);	
			}
		}
		#endregion

		#region FieldNumber
		public byte FieldNumber
		{
			get
			{
				return DataBuffer.GetByte(26);
			}
			set
			{
				DataBuffer.SetByte(value, 26);
			}
		}
		#endregion

		#region LineNumber
		public byte LineNumber
		{
			get
			{
				return DataBuffer.GetByte(27);
			}
			set
			{
				DataBuffer.SetByte(value, 27);
			}
		}
		#endregion
		#endregion

		#region Champs privés
		private BinExportHelper m_Helper = new BinExportHelper();
		private ushort[] Trace = new ushort[500];
		#endregion

		#region GetRawMeasurements
		public override object GetRawMeasurements()
		{
			return Trace;
		}
		public override AT2500RawMeasurementsType GetRawMeasurementsType()
		{
			return AT2500RawMeasurementsType.SpectralTraceModulationPercent;
		}
		#endregion

		/// <summary>
		/// Writes Settings, containing the base global status and a Status element, and then a
		/// sibling Record holding all 500 trace points. This is the shape LoadFromXML reads back.
		/// </summary>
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
			// its default of 0.
			if (this.VideoChannel>0) 
			{
				writer.WriteNode("ChannelID", (int) this.VideoChannel);
			}
			else 
			{
				writer.WriteEmptyNode("ChannelID");
			}
			writer.WriteNode("FieldNbr", this.FieldNumber);
			writer.WriteNode("LineNbr", this.LineNumber);
			writer.WriteNode("VerticalScale", this.VerticalScale);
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
				writer.WriteNode("Data",	(int) this.Trace[i]);
			}
			writer.CloseTag();

			writer.WriteEmptyNode("Measure",
				new DalraNixAttribute("Active", 0)
				);
			writer.CloseTag();
		}

		#region ISingleChannelSettings Membres

		/// <summary>
		/// Maps onto VideoChannel with plain casts, so in an unchecked context a negative value
		/// becomes a large unsigned one; for example, -1 becomes 65535.
		/// </summary>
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

		/// <summary>
		/// The frequency comes from the video frequency for analog channels and from the centre
		/// frequency for digital and other channels; an unknown type leaves Frequency unchanged.
		/// These casts sit outside the try block, so a Channel object that does not match its Type
		/// throws out of this method.
		/// </summary>
		public void ReadSettingsFromChannel(AvChannel channel)
		{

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
			ObroTo.LanneTro.WriteLine("DM, Read Setting, CF: " + this.CenterFrequency.ToString());
			// When the channel number does not parse as a byte (text, or over 255), ChannelNumber
			// is reset to zero. The trace label is already set at that point.
			try 
			{
                if (TraceInfo != null)
                {
                    TraceInfo.Channel = channel.Number;
                }
				ChannelNumber	= ChannelNumberOf(channel.Number);
			}
			catch 
			{
			}

			if (channel.Type == AvChannel.ChannelType.Analog)
			{
				AvChannelAnalog chan = (channel.Channel as AvChannelAnalog);
				if ( chan != null )
				{
					LineNumber	= (byte) chan.DOMLine;
					FieldNumber = (byte) chan.DOMField;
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
			// The channel's settings are applied before the reference is stored. If
			// ReadSettingsFromChannel throws, Channel keeps its previous entry while some fields
			// may already have changed.
			set
			{
				ReadSettingsFromChannel(value);	
				mChannel = value;
			}
		}

		#endregion
	}
}
