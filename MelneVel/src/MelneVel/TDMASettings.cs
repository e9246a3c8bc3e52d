using System;
using System.Xml;
using ObroTo.Xml;
using BrariLin;

namespace MelneVel
{
	/// <summary>
	/// Settings and trace of the TDMA mode (mode 14): a zero-span trace of 500 points in dBmV,
	/// timed by the global status' sweep and horizontal time. The device buffer holds 92 bytes.
	/// </summary>
	public class TDMASettings : BaseSettings
	{
		private short[] Trace = new short[500];

		public TDMASettings() : base()
		{
		}

		public override short Mode
		{
			get { return 14; }
		}

		protected override int MinimalDataBufferLength
		{
			get { return 92; }
		}

		/// <summary>
		/// Channel the trace was taken on; 0 means none.
		/// </summary>
		public short VideoChannel = 0;

		public override void SetVideoChannelNumber(byte VideoChannelNumber)
		{
			VideoChannel = VideoChannelNumber;
		}

		/// <summary>
		/// The 500 trace points.
		/// </summary>
		public override object GetRawMeasurements()
		{
			return Trace;
		}

		public override AT2500RawMeasurementsType GetRawMeasurementsType()
		{
			return AT2500RawMeasurementsType.SpectralTraceTDMA;
		}

		/// <summary>
		/// Reads the global status, the Status node and the Record/Trace points, as DCPSettings does.
		/// </summary>
		public override void LoadFromXML(XmlNode SettingsNode)
		{
			base.LoadFromXML(SettingsNode);

			XmlNode StatusNode = DalraNixUtil.GetNodeRef(SettingsNode, "Status");
			VideoChannel = (short)DalraNixUtil.GetNodePropertyLong(StatusNode, "ChannelID", 0);
			if (TraceInfo != null && VideoChannel > 0)
			{
				TraceInfo.Channel = VideoChannel.ToString();
			}

			XmlNode TraceNode = DalraNixUtil.GetNodeRef(DalraNixUtil.GetNodeRef(SettingsNode.ParentNode, "Record"), "Trace");
			int i = 0;
			foreach (XmlNode n in DalraNixUtil.SelectNodes(TraceNode, "Data"))
				if (i < 500)
					Trace[i++] = Int16.Parse(n.InnerText);
		}

		public override void WriteToXml(DalraNixWriter writer)
		{
			writer.OpenTag("Settings");
			base.WriteToXml(writer);
			writer.OpenTag("Status", true, new DalraNixAttribute("SubModeName", "none"),
				new DalraNixAttribute("SubModeNbr", "none"), new DalraNixAttribute("Version", "300"));
			if (VideoChannel > 0)
				writer.WriteNode("ChannelID", VideoChannel);
			else
				writer.WriteEmptyNode("ChannelID");
			writer.CloseTag();
			writer.CloseTag();

			writer.OpenTag("Record");
			writer.OpenTag("Trace", true, new DalraNixAttribute("DataSize", 2),
				new DalraNixAttribute("DataType", "short"),
				new DalraNixAttribute("HardwareTraceNumber", 1));
			for (int i = 0; i < 500; i++)
				writer.WriteNode("Data", Trace[i]);
			writer.CloseTag();
			writer.CloseTag();
		}
	}
}
