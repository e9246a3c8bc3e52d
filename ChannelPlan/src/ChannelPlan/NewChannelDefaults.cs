/*
 * Holds the values a newly created channel starts with: number, type, modulation XML name,
 * frequency, width and an XML template node. Every field starts null or zero except the type.
 */
using System.Xml;
using ObroTo;
using AvChannelPlan;

namespace ChannelPlan
{
	public class NewChannelDefaults
	{
		public string								channelNumber						= null;
		/// <summary>
		/// A new channel is analog unless changed.
		/// </summary>
		public ChannelPlanDefs.ENUM_CHANNEL_TYPE	channelType							= ChannelPlanDefs.ENUM_CHANNEL_TYPE.analog;
		public string								channelModulationXmlName			= null;
		public decimal								channelFrequency					= (decimal)0.0;
		public decimal								channelWidth						= (decimal)0.0;
		public XmlNode								channelTemplate						= null;
	}
}
