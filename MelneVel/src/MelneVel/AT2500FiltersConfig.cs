/*
 * Reads and writes the Filter node of a global status block. The filter type is stored as text and
 * mapped to an index into FilterTypeLookup, whose order matches eFilterTypes.
 */
using ObroTo.Xml;
using System;
using System.Xml;

namespace MelneVel
{
	public class AT2500FiltersConfig
	{
		private static string[] FilterTypeLookup = new string[]{"LOW PASS FILTER", "HIGH PASS FILTER", "BAND PASS FILTER", "AUTO FILTER SELECTION", "NO FILTER SELECTED"};
		public enum eFilterTypes {LOW_PASS, HIGH_PASS, BAND_PASS, AUTO_FILTER_SELECTION, NO_FILTER_SELECTED};

		public int HighValue=4;
		public int LowValue=4;
		public int FilterType= (int)eFilterTypes.NO_FILTER_SELECTED;
		public string FilterValue="BYPASS";

		public AT2500FiltersConfig()
		{
		}

		public void LoadFromXML(XmlNode globalstatus)
		{
			XmlNode Filter = DalraNixUtil.GetNodeRef(globalstatus, "Filter");

			HighValue	    = DalraNixUtil.GetNodePropertyInt32(Filter,"HighValue", 4);
			LowValue		= DalraNixUtil.GetNodePropertyInt32(Filter,"LowValue", 4);
			// Unknown or missing type text falls back to NO_FILTER_SELECTED.
			FilterType		= (int)DalraNixUtil.GetNodeAttributeStringLookup (Filter, "Type", AT2500FiltersConfig.FilterTypeLookup, (long)AT2500FiltersConfig.eFilterTypes.NO_FILTER_SELECTED);
			FilterValue		= DalraNixUtil.GetNodeAttributeString(Filter, "Value", "BYPASS");
		}

		public void WriteToXML(DalraNixWriter writer)
		{

			// FilterType indexes the lookup directly, so it must stay between 0 and 4.
			writer.OpenTag("Filter", true, 
				new DalraNixAttribute("Type", AT2500FiltersConfig.FilterTypeLookup[FilterType]),
				new DalraNixAttribute("Value", this.FilterValue));

			writer.WriteNode("HighValue", this.HighValue);
			writer.WriteNode("LowValue", this.LowValue);
			
			
			writer.CloseTag();
		}
	}
}
