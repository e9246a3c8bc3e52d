using ObroTo.Xml;
using MelneVel.SettingsInterfaces;

namespace MelneVel.Settings
{
	/// <summary>
	/// Tilt marker: the level difference between a low and a high frequency. It is enabled when a
	/// trace is associated with it (Marker.FromXmlNode).
	/// </summary>
	public class TiltMarker : Marker
	{
		public uint LowFreq;
		public uint HighFreq;
		public short LowFreqLevel;
		public short Tilt;

		public TiltMarker() : base(eMarkerType.Tilt)
		{
		}

		/// <summary>
		/// Writes the nodes FromXmlNode reads back for a "tilt" marker.
		/// </summary>
		public override void WriteToXml(DalraNixWriter writer)
		{
			writer.OpenTag(MarkerTag, true,
				new DalraNixAttribute("ID", Identifier),
				new DalraNixAttribute("Type", "tilt"));
			writer.WriteNode("AssociatedTraceNumber", (byte)AssociatedTraceNumber);
			writer.WriteNode("LowFrequency", LowFreq);
			writer.WriteNode("HighFrequency", HighFreq);
			writer.WriteNode("LowFrequencyLevel", LowFreqLevel);
			writer.WriteNode("Tilt", Tilt);
			writer.CloseTag();
		}
	}
}
