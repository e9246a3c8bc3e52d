/*
 * Holds one instrument trace record and moves it between XML record files, an in-memory
 * XmlDocument, and binary and CSV exports. Loading picks a mode-specific IBaseSettings object from
 * a mode taken from the file name, a mode number or the document's ModeNumber. It links that
 * object back through settings.TraceInfo, reads the header fields itself, then hands the Settings
 * node and the amplitude buffer to it. Writing and exporting run the other way: this class writes
 * the header and identity fields, and the settings object writes its own part. The loaded
 * XmlDocument is kept so the Identifier and Comment setters can edit it and SaveToDisk can write
 * it back.
 */
using System;
using System.Collections;
using System.IO;
using System.Text;
using System.Xml;
using System.Windows.Forms;
using ObroTo.Xml;
using ObroTo.Storage;
using MelneVel;
using DeviceInfo.AT2000;

namespace BrariLin
{
	internal class tm_32
	{
		/// <summary>
		/// Writes nine short values to fs: seconds, minutes, hours, day of month, month counted
		/// from 0, years since 1900, DateTime.DayOfWeek (Sunday is 0), DateTime.DayOfYear and a
		/// trailing 0. For example, a March time in year 2000 writes month 2 and year 100.
		/// </summary>
		public static void WriteToFile(FileStream fs, DateTime Time)
		{
			FileWriteHelper helper = new FileWriteHelper();
			helper.File = fs;

			helper.WriteShort((short)Time.Second);
			helper.WriteShort((short)Time.Minute);
			helper.WriteShort((short)Time.Hour);
			helper.WriteShort((short)Time.Day);
			helper.WriteShort((short)(Time.Month - 1));
			helper.WriteShort((short)(Time.Year - 1900));
			helper.WriteShort((short) Time.DayOfWeek);
			helper.WriteShort((short) Time.DayOfYear);
			helper.WriteShort(0);	
		}
	}
		
	/// <summary>
	/// This class handle the seriarlization of data from and to the
	/// AT2500 XML files.
	/// 
	/// It is a wrapper around the ObroTo.Xml clases
	/// 
	/// </summary>
	public class AT2000Trace : ITraceInfo
	{

		/// <summary>
		/// Eight spaces until a document is loaded or the Identifier setter runs; the binary
		/// exports write it into a 9-character field.
		/// </summary>
		private	string			Id = new String(' ', 8);
		private	DateTime		m_Time;
		private string			mRealModeName = "";

		public string RealModeName
		{
			get { return mRealModeName; }
			set { mRealModeName = value; }
		}
		/// <summary>
		/// Thirty spaces until loaded; the binary exports write it into a 41-character field.
		/// </summary>
		private string			m_strComment = new String(' ', 30);
		private short			ReferenceOffset;
		private string			ChannelName;
		public string			ChannelPlanFileName;
		public string			ChannelPlanName;
		private short			tExt;
		private DateTime		mCalibrationDate;
		private string			mCalibrationSite;
		public  string			CompanyId;
		public	string			UserId;
		public  string			SystemType;
		public  string			SystemVersion;
		public  string			mSerialNumber;

		public	XmlNode			MarkersNode;
		public  XmlNode			ControlTraceNode;

		/// <summary>
		/// 501 amplitude samples. WriteRecord copies exactly these 1002 bytes into the binary
		/// record, so the length must stay 501.
		/// </summary>
		private ushort[]		Data = new ushort[501];

		private string			m_strFileName;
		/// <summary>
		/// The document this trace was loaded from. The Identifier and Comment setters write into
		/// it, and SaveToDisk saves it as is. Other field changes made through this class are not
		/// written into it.
		/// </summary>
		private XmlDocument		m_XmlRoot;

		public IBaseSettings	settings = null;

		public AT2000Trace()
		{
		}

		/// <summary>
		/// Wraps existing settings and points their TraceInfo back at this trace, so later calls on
		/// settings can reach it.
		/// </summary>
		public AT2000Trace(IBaseSettings ModeSettings)
		{
			settings = ModeSettings;
			settings.TraceInfo = this;
		}

		/// <summary>
		/// Throws AT2500XMLException when CreateBaseSettingsFromModeNumber has no settings class
		/// for the mode.
		/// </summary>
		public AT2000Trace(byte ModeNumber)
		{
			settings = CreateBaseSettingsFromModeNumber(ModeNumber);
			if (settings == null)
			{
				throw new AT2500XMLException("Mode of the trace is unsupported");
			}
			settings.TraceInfo = this;
		}


		/// <summary>
		/// AT2500 Records (xml) Format consturctor
		/// </summary>
		/// <param name="AT25000XMLFileName"></param>
		public AT2000Trace(string AT25000XMLFileName)
		{
			// The mode comes from the file name first. LoadFromXML then compares it with the
			// document's ModeNumber and throws "Filename and content mode do not match" when they
			// differ.
			m_strFileName = AT25000XMLFileName;

			string	ModeName = GetModeNameFromXMLFileName(AT25000XMLFileName);
			byte	bModeNumber	= GetModeNumberFromModeName(ModeName);

			// Names such as "SS" or "BAS" pass this check, but CreateBaseSettingsFromModeNumber
			// has no case for Sweep or Balance, so they fail at the next check instead.
			if (bModeNumber == 0xFF)
			{
				throw new AT2500XMLException("Unable to parse mode from trace filename, or unknown mode\nThe file is probably not a records trace.");
			}

			settings = CreateBaseSettingsFromModeNumber(bModeNumber);

			if (settings == null)
			{
				throw new AT2500XMLException("Mode of the trace is unsupported");
			}

			LoadFromDisk(AT25000XMLFileName);

			settings.TraceInfo = this;
		}

		/// <summary>
		/// Returns the text between the last dot and the ".xml" ending, in upper case. For
		/// "TP01.sa.xml": upper-cased to "TP01.SA.XML" (length 11), EndOfMode is 7 and the stem is
		/// "TP01.SA". The last dot is at 4, so StartOfMode is 5 and Substring(5, 2) gives "SA".
		/// Without a ".xml" ending or an inner dot it returns "NONE", which
		/// GetModeNumberFromModeName maps to 0xFF.
		/// </summary>
		public static string GetModeNameFromXMLFileName(string FileName)
		{
			FileName = FileName.ToUpper();

			if (FileName.EndsWith(".XML"))
			{
				int EndOfMode = FileName.Length - 4;
				string FileNameMode = FileName.Remove(EndOfMode, 4);

				int StartOfMode = FileNameMode.LastIndexOf('.');

				if (StartOfMode > -1)
				{
					StartOfMode ++; //next character...

					int ModeNameStartIndex = EndOfMode - StartOfMode;
					string ModeName = FileName.Substring(StartOfMode, ModeNameStartIndex);

					return ModeName;
				}
				else
				{	
					return "NONE";
				}
			}
			else 
				return "NONE";
		}

		private static string GetIdentifierFromXMLFileName(string FileName)
		{
			string	UFileName = FileName.ToUpper();

			if (UFileName.EndsWith(".XML"))
			{
				int EndOfMode = FileName.Length - 4;
				string FileNameMode = FileName.Remove(EndOfMode, 4);

				int EndOfIdentifier  = FileNameMode.LastIndexOf('.');
				int StartOfIdentifier = FileNameMode.LastIndexOf('\\');
				StartOfIdentifier ++;

				int IdentifierFromIndex = EndOfIdentifier - StartOfIdentifier;
				string Identifier = FileName.Substring(StartOfIdentifier, IdentifierFromIndex);

				return Identifier;
			}
			else 
				return "NONE";
		}

		/// <summary>
		/// Returns null for every mode without a case here, including Sweep and Balance; callers
		/// turn null into "Mode of the trace is unsupported".
		/// </summary>
		private static IBaseSettings CreateBaseSettingsFromModeNumber(byte ModeNumber)
		{
			IBaseSettings ModeSettings;
			
			switch ((DeviceInfo.AT2000.eAT2000Modes)ModeNumber)
			{
				case DeviceInfo.AT2000.eAT2000Modes.SpecAnalyzer:
					ModeSettings =  new SASettings();
					break;

				case DeviceInfo.AT2000.eAT2000Modes.ChannelPower:
					ModeSettings =  new DCPSettings();
					break;

				case DeviceInfo.AT2000.eAT2000Modes.FreqCounter:
					ModeSettings =  new SM1Settings();
					break;

				case DeviceInfo.AT2000.eAT2000Modes.TVChannel:
					ModeSettings =  new SM2Settings();
					break;

				case DeviceInfo.AT2000.eAT2000Modes.Multicarrier:
					ModeSettings =  new SM6Settings();
					break;

				case DeviceInfo.AT2000.eAT2000Modes.TestSuite:
					ModeSettings =  new SMnSettings();
					break;

				case DeviceInfo.AT2000.eAT2000Modes.HumMeasurement:
					ModeSettings =  new HUMSettings();
					break;

				case DeviceInfo.AT2000.eAT2000Modes.DistMeasurement:
					ModeSettings =  new NISettings();
					break;

				case DeviceInfo.AT2000.eAT2000Modes.FrequencyResponse:
					ModeSettings =  new FRSettings();
					break;

				case eAT2000Modes.DepthOfModulation:
					ModeSettings =  new DMSettings();
					break;

				case eAT2000Modes.TDMA:
					ModeSettings = new TDMASettings();
					break;

				case eAT2000Modes.QAM:
					ModeSettings = new QAMSettings();
					break;

				case eAT2000Modes.Video:
					ModeSettings = new VIDSettings();
					break;
					
				case eAT2000Modes.AutoLevelSet:
					ModeSettings = new LEVELSettings();
					break;

				default:
					return null;
			}
			return ModeSettings;
		}

		/// <summary>
		/// Maps upper-cased short names, names with a leading "I", and long names onto one mode
		/// each, for example "ism2" and "TV" both to TVChannel. Any other text, including "NONE",
		/// returns 0xFF.
		/// </summary>
		public static byte GetModeNumberFromModeName(string ModeName)
		{
			ModeName = ModeName.ToUpper();

			switch (ModeName)
			{ 
				case "SA":
				case "ISA":
				case "SPECTRUM ANALYZER":
					return (byte)eAT2000Modes.SpecAnalyzer;

				case "SS":
				case "ISS":
				case "SYSTEM SWEEP":
					return (byte)eAT2000Modes.Sweep;

				case "BAS":
				case "IBAS":
					return (byte)eAT2000Modes.Balance;

				case "DCP":
				case "IDCP":
				case "DIGITAL CHANNEL POWER":
				case "CHANNEL POWER":
					return (byte)eAT2000Modes.ChannelPower;

				case "SM1":
				case "ISM1":
				case "FREQ":
				case "FREQUENCY COUNTER":
					return (byte)eAT2000Modes.FreqCounter;

				case "SM2":
				case "ISM2":
				case "TV CHANNEL":
				case "TV":
					return (byte)eAT2000Modes.TVChannel;

				case "SM6":
				case "ISM6":
				case "MULTI":
				case "MULTI-CARRIER":
				case "MULTI CARRIER":
					return (byte)eAT2000Modes.Multicarrier;

				case "SMN":
				case "ISMN":
				case "AUTO":
				case "AUTOTEST":
				case "AUTO-TEST":
				case "AUTO TEST":
					return (byte)eAT2000Modes.TestSuite;

				case "HUM":
				case "IHUM":
					return (byte)eAT2000Modes.HumMeasurement;

				case "NI":
				case "INI":
				case "DIST":
				case "DISTORSION":
				case "CSO":
				case "CTB":
				case "CN":
				case "C/N":
				case "CTN":
				case "CSO-CTB":
				case "CTB-CSO":
				case "DISTORSION MEASUREMENT":
					return (byte)eAT2000Modes.DistMeasurement;

				case "FR":
				case "IFR":
				case "FREQUENCY RESPONSE":
				case "ICR":
					return (byte)eAT2000Modes.FrequencyResponse;

				case "DM":
				case "IDM":
				case "DOM":
				case "DEPTH OF MODULATION":
					return (byte)eAT2000Modes.DepthOfModulation;

				case "TDMA":
				case "TDM":
					return (byte)eAT2000Modes.TDMA;

				case "QAM":
				case "QPSK":
				case "IQAM":
					return (byte)eAT2000Modes.QAM;

				case "VID":
				case "VIDEO":
				case "COLOR":
					return (byte)eAT2000Modes.Video;

				default:
					return 0xFF;
			}
		}

		/// <summary>
		/// Returns one short name per mode, which GetModeNumberFromModeName maps back to the same
		/// mode. AutoLevelSet and any unlisted number return "NONE".
		/// </summary>
		public static string GetModeNameFromModeNumber(byte ModeNumber)
		{
			switch (ModeNumber)
			{
				case (byte)eAT2000Modes.SpecAnalyzer:
					return "SA";
				
				case (byte)eAT2000Modes.Sweep:
					return "SS";

				case (byte)eAT2000Modes.Balance:
					return "BAS";

				case (byte)eAT2000Modes.ChannelPower:
					return "DCP";

				case (byte)eAT2000Modes.FreqCounter:
					return "SM1";

				case (byte)eAT2000Modes.TVChannel:
					return "SM2";

				case (byte)eAT2000Modes.Multicarrier:
					return "SM6";

				case (byte)eAT2000Modes.TestSuite:
					return "AUTO";

				case (byte)eAT2000Modes.HumMeasurement:
					return "HUM";

				case (byte)eAT2000Modes.DistMeasurement:
					return "DIST";

				case (byte)eAT2000Modes.FrequencyResponse:
					return "FR";

				case (byte)eAT2000Modes.DepthOfModulation:
					return "DM";

				case (byte)eAT2000Modes.TDMA:
					return "TDMA";

				case (byte)eAT2000Modes.QAM:
					return "QAM";


				case (byte)eAT2000Modes.Video:
					return "VID";

				default:
					return "NONE";
			}
		}


		public void SaveToDisk()
		{
			 // Does nothing when no document has been loaded, so a trace built from settings alone
			 // cannot be saved this way.
			 if (m_XmlRoot != null)
				 m_XmlRoot.Save(m_strFileName);
		}
		
		public void SaveToDisk(string PathName)
		{
			// The file name changes even when nothing is saved.
			m_strFileName = PathName;
			 SaveToDisk();
		}
		
		public void LoadFromDisk(string PathName)
		{
			try
			{
				m_strFileName = PathName;
				m_XmlRoot = new XmlDocument();
				// An AT2500XMLException from LoadFromXML passes through unchanged. Any other
				// failure, such as a missing file or malformed XML, is wrapped in an
				// AT2500XMLException.
				m_XmlRoot.Load(PathName);
				XmlNode elemRoot = m_XmlRoot.DocumentElement;
				LoadFromXML(elemRoot);
			}
			catch(AT2500XMLException e)
			{
				throw e;
			}
			catch (Exception e)
			{
				throw new AT2500XMLException("The input XML file is invalid", e);
			}
		}
		
		public void LoadFromXML(string XML)
		{
			try
			{
				m_XmlRoot = new XmlDocument();
				m_XmlRoot.LoadXml(XML);
				XmlNode elemRoot = m_XmlRoot.DocumentElement;
				LoadFromXML(elemRoot);
			}
			catch(AT2500XMLException inex)
			{
				throw inex;
			}
			catch (Exception e)
			{
				throw new AT2500XMLException("The input XML file is invalid", e);
			}
		}

		public void LoadFromXML(XmlNode XMLRoot, XmlDocument XMLDoc)
		{
			// The document must be stored before LoadFromXML(XmlNode) runs, because the Identifier
			// and Comment setters it calls write into m_XmlRoot.DocumentElement.
			m_XmlRoot = XMLDoc;
			LoadFromXML(XMLRoot);
		}

		public string	Identifier
		{
			get{ return Id; }
			// Updates the "ID" node of the held document as well as the field, so a following
			// SaveToDisk writes the new identifier. Requires a loaded document.
			set
			{
				XmlNode CO	= m_XmlRoot.DocumentElement;
				DalraNixUtil.SetNodePropertyString(CO, "ID", value);
				Id = value;
			}
		}

		public string	ModeName
		{
			get { return GetModeNameFromModeNumber((byte)settings.Mode); }
		}

		public string	Comment
		{
			get { return m_strComment; }
			// Like Identifier, updates the document's "Comment" node, so a loaded document is
			// required.
			set
			{
				XmlNode CO = m_XmlRoot.DocumentElement;
				DalraNixUtil.SetNodePropertyString(CO, "Comment", value);
				m_strComment = value;
			}
		}

		public string	Channel
		{
			get { return ChannelName; }
			// Values that parse as a byte (0–255) also set the settings' video channel: "12" calls
			// SetVideoChannelNumber(12). For "A5" or "300" the parse exception is swallowed and
			// only the name changes.
			set
			{
				ChannelName = value;
				try
				{
					byte CNbr = Byte.Parse(ChannelName);
					settings.SetVideoChannelNumber(CNbr);
				}
				catch (Exception)
				{
				}
			}
		}

		public int		ExternalTemperature
		{
			get { return tExt; }
			set
			{
				tExt = (short)value;
			}
		}

		public DateTime	Time
		{
			get { return m_Time; }
			set
			{
				m_Time = value;
			}
		}

		public DateTime	CalibrationDate
		{
			get{return mCalibrationDate;}
			set{mCalibrationDate = value;}
		}
		
		public string		CalibrationSite
		{
			get{return mCalibrationSite;}
			set{mCalibrationSite = value;}
		}

		public string	FileName
		{
			get	{return m_strFileName;	}
		}


		/// <summary>
		/// Settings are resolved before any header field is read. A missing ModeNumber reads as -1,
		/// which casts to 0xFF, the value GetModeNumberFromModeName uses for an unknown mode.
		/// </summary>
		public void LoadFromXML(XmlNode XMLRoot)
		{
			XmlNode eHeader  = DalraNixUtil.GetNodeRef(XMLRoot, "Header");

			if (settings == null)
			{
				settings = CreateBaseSettingsFromModeNumber((byte)DalraNixUtil.GetNodePropertyLong(XMLRoot, "ModeNumber", -1));
				if (settings == null)
				{
					throw new AT2500XMLException("Mode of the trace is unsupported");
				}
				settings.TraceInfo = this;
			}
			else
			{
				if (DalraNixUtil.GetNodePropertyLong(XMLRoot, "ModeNumber", -1) != settings.Mode )
				{
					throw new AT2500XMLException("Filename and content mode do not match");
				}
			}			

			SystemType = DalraNixUtil.GetNodeAttributeString(eHeader, "SystemType", "AT2500");
			CompanyId  = DalraNixUtil.GetNodePropertyString(eHeader, "CompanyID", "Guest");
			UserId     = DalraNixUtil.GetNodePropertyString(eHeader, "UserID", "Guest");
			string strDate = DalraNixUtil.GetNodePropertyString(eHeader, "CreatedDate", "2000-01-01");
			string strTime = DalraNixUtil.GetNodePropertyString(eHeader, "CreatedTime", "12:01:00+00:00");

			string strDateTime = strDate + " " + strTime;
			// Joins the date and time nodes and parses them with GlobalXmlCulture; absent nodes
			// fall back to the defaults given here.
			Time = DateTime.Parse(strDateTime, DalraNixUtil.GlobalXmlCulture);

			mSerialNumber = DalraNixUtil.GetNodePropertyString(eHeader, "SerialNbr", "Unknown");
			SystemVersion = DalraNixUtil.GetNodePropertyString(eHeader, "SoftwareVersion", "Unknown");
			mCalibrationSite = DalraNixUtil.GetNodePropertyString(eHeader, "CalibrationSite", "Unknown");
			string xmlCalibrationDate = DalraNixUtil.GetNodePropertyString(eHeader, "CalibrationDate", "2000-01-01");
			mCalibrationDate = DateTime.Parse(xmlCalibrationDate, DalraNixUtil.GlobalXmlCulture);

			// Temperatures are stored internally in Celsius. Any unit attribute other than
			// "Celsius" is treated as Fahrenheit: 68 becomes (68-32)/1.8 = 20. The stored default
			// -17 is converted the same way.
			tExt = (short)DalraNixUtil.GetNodePropertyLong(eHeader, "ExternalTemperature", -17);

			XmlNode extTemp = DalraNixUtil.GetNodeRef(eHeader, "ExternalTemperature");
			if (DalraNixUtil.GetNodeAttributeString(extTemp, "Type", "Celsius")!="Celsius")
			{
				tExt = (short)((tExt-32)/1.8d);
			}

			// Any exception while reading the channel plan is ignored, leaving both plan fields as
			// they were.
			try
			{
				XmlNode eChannelPlan = DalraNixUtil.GetNodeRef(eHeader, "ChannelPlan");
				ChannelPlanFileName = DalraNixUtil.GetNodePropertyString(eChannelPlan, "FileName", "");
				ChannelPlanName = DalraNixUtil.GetNodePropertyString(eChannelPlan, "PlanName", "");
			}
			catch (Exception){}

			// These go through the property setters, so the values read are written back into the
			// same document nodes.
			Identifier = DalraNixUtil.GetNodePropertyString(XMLRoot, "ID", "");
			Comment	 = DalraNixUtil.GetNodePropertyString(XMLRoot, "Comment", "");

			RealModeName = DalraNixUtil.GetNodePropertyString(XMLRoot, "RealModeName", "");
			// Older documents without RealModeName fall back to their ModeName text.
			if (RealModeName == "")
			{
				RealModeName = DalraNixUtil.GetNodePropertyString(XMLRoot, "ModeName", "");
			}

			XmlNode Settings	= DalraNixUtil.GetNodeRef(XMLRoot, "Settings");
			XmlNode GlobalStatus = DalraNixUtil.GetNodeRef(Settings, "GlobalStatus");

			ReferenceOffset		= (short)DalraNixUtil.GetNodePropertyLong(GlobalStatus, "ReferenceOffset", 0);
			// Assigned to the field directly, so the settings' video channel is not set here,
			// unlike through the Channel setter.
			ChannelName			= DalraNixUtil.GetNodePropertyString(GlobalStatus, "ChannelName", "None");

			settings.TraceInfo = this;
			settings.LoadFromXML(Settings);

			XmlNode Record = DalraNixUtil.GetNodeRef(XMLRoot, "Record");
			XmlNode Trace  = DalraNixUtil.GetNodeRef(Record, "Trace");

			try
			{
				// Samples are read only when DataSize is 2. Data nodes fill Data from index 0 in
				// document order. Any parse or index error ends reading, and the values already
				// stored are kept.
				if (DalraNixUtil.GetNodeAttributeLong(Trace, "DataSize", 0) == 2)
				{
					IEnumerable DataNodes = DalraNixUtil.SelectNodes(Trace, "Data");

					int count=0;
					foreach(XmlNode DataNode in DataNodes)
					{		
						Data[count++]	= ushort.Parse(DataNode.InnerText);
				
						if (count > 501) 
						{
							break;
						}
					}
				}
			}
			catch
			{}
			
			// Runs even when no samples were read, on the buffer as it stands.
			settings.CorrectDataBuffer(Data);
		
		}

		public void WriteToXml(string FileName)
		{
			// Adds the RalroroDocument root around the body, whose ModeNumber and header nodes
			// LoadFromXML reads back.
			using (DalraNixWriter writer = new DalraNixWriter(FileName))
			{
				// Write the document root tag
				writer.OpenTag("RalroroDocument");
				WriteToXml(writer);
				// Close the document root tag
				writer.CloseTag();
			}
		}

		public void WriteToXml(DalraNixWriter writer)
		{

			// Header stays open so ChannelPlan is nested inside it. The first CloseTag below
			// closes ChannelPlan and the second closes Header.
			writer.OpenTag("Header", true,
				new DalraNixAttribute("DocType","record"),
				new DalraNixAttribute("DocVersion","106"),
				new DalraNixAttribute("MinimalVersion","105"),
				new DalraNixAttribute("SystemType", this.SystemType));

			writer.WriteNode("CompanyID",		CompanyId);
			writer.WriteNode("UserID",			UserId);
			// Written as "yyyy-MM-dd" and "HH:mm:ss", which LoadFromXML joins with a space and
			// parses again. Fractions of a second are not kept.
			writer.WriteNode("CreatedDate",		Time.ToString("yyyy-MM-dd"));
			writer.WriteNode("CreatedTime",		Time.ToString("HH:mm:ss"));
			writer.WriteNode("SerialNbr",		mSerialNumber);
			writer.WriteNode("SoftwareVersion",	SystemVersion);
			writer.WriteNode("CalibrationSite",	mCalibrationSite);
			writer.WriteNode("CalibrationDate", mCalibrationDate.ToString("yyyy-MM-dd"));

			// Always tagged Celsius, so reloading this output applies no Fahrenheit conversion.
			writer.OpenTag("ExternalTemperature", false, new DalraNixAttribute("Type", "Celsius"));
			writer.WriteValue((int) tExt);
			writer.CloseTag();

			writer.OpenTag("ChannelPlan");

			writer.WriteNode("FileName",		ChannelPlanFileName);
			writer.WriteNode("PlanName",		ChannelPlanName);

			writer.CloseTag();

			writer.CloseTag();

			writer.WriteNode("ID",				Id);
			writer.WriteNode("Comment",			m_strComment);
			writer.WriteNode("RealModeName",	RealModeName);
			writer.WriteNode("ModeName",		DeviceInfo.AT2000.AT2000Modes.ModeNameFromModeNumber((int)settings.Mode));
			// Written as the settings' numeric mode; LoadFromXML uses this number to choose or
			// check the settings class.
			writer.WriteNode("ModeNumber",		settings.Mode.ToString());

			settings.WriteToXml(writer);
		}

		/// <summary>
		/// Maps an amplitude count to dBmV with 70 dB across 1024 counts, offset so that count 1024
		/// equals Attenuation + IFOffset + ReferenceOffset. With 10, 0 and 0, full scale is -60,
		/// and amplitude 512 gives 35 - 60 = -25.
		/// </summary>
		public double GetdBmVFromAmplitude(ushort Amplitude)
		{
			double Included_Attenuation	 = (settings.Attenuation + settings.IFOffset + ReferenceOffset);
			double Excluded_fullScale    = 70.0d;
			double dBMV_OF_FULL_SCALE    = Included_Attenuation - Excluded_fullScale;
			return ((double)Amplitude * Excluded_fullScale / 1024.0d) + dBMV_OF_FULL_SCALE;
		}


		#region BIN FORMAT CONSTRUCTION AND EXPORT

		/// <summary>
		/// The side files are written only when the main record file was created. Their own results
		/// are not checked.
		/// </summary>
		public bool ExportToBinFile(string FileName)
		{
			if (WriteRecord(FileName))
			{
				WriteXRecord(FileName);
				WriteQamRecord(FileName);
				WriteParamsBin(FileName);
				return true;
			}

			return false;
		}

		/// <summary>
		/// Creates or overwrites FileName. Layout: a 0 short, the 9-character Id, the 41-character
		/// comment, the time block, five shorts, the centre frequency, the settings' status union,
		/// then the 1002 raw bytes of Data. tm_32 and settings write to the same stream between
		/// helper calls, so the layout depends on each writing at the stream's current position.
		/// </summary>
		private bool WriteRecord(string FileName)
		{
			FileStream fsFlashTrace = File.Create(FileName);

			if (fsFlashTrace.CanWrite)
			{
				if(this.settings.CanExportToBinFile())
				{
					FileWriteHelper helper = new FileWriteHelper();
					helper.File = fsFlashTrace;

					//Auto Detect
					helper.WriteShort((short)0);

					//Identifier
					helper.WriteString(Id, 9);

					//Comment
					helper.WriteString(Comment, 41);
				
					tm_32.WriteToFile(fsFlashTrace, this.Time);
					
					helper.WriteShort(tExt);
					helper.WriteShort(settings.Mode);
					helper.WriteShort(settings.Attenuation);
					helper.WriteShort(settings.IFOffset);
					helper.WriteShort(ReferenceOffset);
					helper.WriteDouble(settings.CenterFrequency);
				
					//Status Union
					settings.WriteAT2000StatusUnion(fsFlashTrace);
				
					//Data
					byte[] Data8Bits = new byte[1002];
					// Copies the 501 ushort samples byte for byte in machine byte order.
					Buffer.BlockCopy(Data, 0, Data8Bits, 0, 1002);
					fsFlashTrace.Write(Data8Bits, 0, 1002);
				}
				else
				{
					// Modes that cannot export still get a file, holding only the 2-byte value 1
					// in machine byte order.
					short DummyRecord	= 0x0001;
					fsFlashTrace.Write(BitConverter.GetBytes(DummyRecord), 0, 2);
				}

				//Close
				fsFlashTrace.Close();
				return true;
			}
			else
				return false;
		}

		/// <summary>
		/// Writes only for names ending in ".bin" (any case): "TRACE.BIN" gives "TRACE.par". It
		/// then writes version 101 and six strings of fixed widths. The calibration date uses the
		/// current culture's short date format.
		/// </summary>
		protected bool WriteParamsBin(string FileName)
		{

			string ParamsFileName   = FileName;
			const int nNbrCharCLanneTro   = 31;
			const int nNbrCharCompanyId  = 31;
			const int nNbrCharFirmVersion= 12;
			const int nNbrCharCalibDate  = 13;
			const int nNbrCharCalibSite  = 21;
			const int nNbrCharSerNumber  = 11;

			//-----
			//Save Created params File
			//-----

			if (FileName.ToLower().EndsWith(".bin"))
			{
				ParamsFileName = FileName.Substring(0, FileName.Length - 4) + ".par";
				FileStream fsFlashParam = File.Create(ParamsFileName);
				
				if (fsFlashParam.CanWrite)
				{
					FileWriteHelper helper = new FileWriteHelper();
					helper.File = fsFlashParam;

					helper.WriteShort(101);
					helper.WriteString(UserName, nNbrCharCLanneTro);
					helper.WriteString(CompanyName, nNbrCharCompanyId);
					helper.WriteString(FirmwareVersion, nNbrCharFirmVersion);
					helper.WriteString(CalibrationDate.ToShortDateString(), nNbrCharCalibDate);
					helper.WriteString(CalibrationSite, nNbrCharCalibSite);
					helper.WriteString(SerialNumber, nNbrCharSerNumber);

					//Close
					fsFlashParam.Close();		
					return true;
				}
				else
					return false;
			}
			else
				return false;
		}

		/// <summary>
		/// Inserts "x" before the file-name part: "C:\data\t1.bin" becomes "C:\data\xt1.bin", and
		/// "t1.bin" becomes "xt1.bin". Both '\\' and the platform separator count as separators.
		/// </summary>
		private void WriteXRecord(string FileName)
		{
			string XFileName = FileName;
			int OldIndex	 = XFileName.LastIndexOfAny(new char[] { '\\', Path.DirectorySeparatorChar });
			
			if(OldIndex > -1)
				XFileName = XFileName.Insert(OldIndex+1, "x");
			else
				XFileName = XFileName.Insert(0, "x");

			FileStream s = File.Create(XFileName);
		
			if (s.CanWrite)
			{
				//X
				this.settings.ExporttoXBinFile(s);
			}

			s.Close();	
		}

		/// <summary>
		/// Writes only for ".bin" names, to the same stem with ".qam". The header is version 1,
		/// then 0xffff, 4 and 9, then the ASCII class name with no length or terminator, then true.
		/// After that it repeats WriteRecord's trace fields and adds the settings' QAM measures.
		/// Modes without QAM export get a 2-byte 0.
		/// </summary>
		private void WriteQamRecord(string FileName)
		{
			
			string BinFile=FileName;

			if (FileName.ToLower().EndsWith(".bin"))
			{
				BinFile		   = FileName.Substring(0, FileName.Length - 4) + ".qam";
				FileStream s   = File.Create(BinFile);
				
				if (s.CanWrite)
				{
					if (this.settings.CanExportToQAMBinFile())
					{
						BinExportHelper binHelper	= new BinExportHelper();
						binHelper.File			    = s;
						binHelper.TargetPosition	= 0;

						//Compatible Record Version
						ushort nCompatibleRecordVersion = 0x0001;
						binHelper.WriteUShort(nCompatibleRecordVersion);

						// SIGNATURE VALUES
						ushort uSignatureMarker		= 0xffff;
						ushort uSignatureRecType 	= 0x0004;
						ushort uSignatureRecVersion	= 0x0009;

						binHelper.WriteUShort		(uSignatureMarker);
						binHelper.WriteUShort		(uSignatureRecType);
						binHelper.WriteUShort		(uSignatureRecVersion);

						string		className = "CTraceQam";
						
						ASCIIEncoding encoding = new ASCIIEncoding();
						Byte[]		sBytes = encoding.GetBytes(className);
						binHelper.WriteBytes(sBytes, 0, sBytes.GetLength(0));
						
						binHelper.WriteBool( true );

						//-----
						//Save Trace Info
						//-----
						//Identifier
						binHelper.WriteString(Id, 9);

						//Comment
						binHelper.WriteString(Comment, 41);
				
						tm_32.WriteToFile(s, Time);
					
						binHelper.WriteShort(tExt);
						binHelper.WriteShort(settings.Mode);
						binHelper.WriteShort(settings.Attenuation);
						binHelper.WriteShort(settings.IFOffset);
						binHelper.WriteShort(ReferenceOffset);
						binHelper.WriteDouble(settings.CenterFrequency);
				
						//Status Union
						settings.WriteAT2000StatusUnion(s);

						settings.WriteQAMMeasures(s);
					}
					else
					{
						ushort DummyRecord = 0x0000;
						s.Write(BitConverter.GetBytes(DummyRecord), 0, 2);
					}
				}

				//Close
				s.Close();
			}
		}


		//-------------------------------------------------------------------
		// Las siguientes funciones son para adaptar la interfaz a la anterior
		//-------------------------------------------------------------------		
		public string CompanyName
		{
			// CompanyName, FirmwareVersion, SerialNumber and UserName only alias the public
			// fields; WriteParamsBin reads them.
			get{return this.CompanyId;}
			set{this.CompanyId = value;}
		}
		public string FirmwareVersion
		{
			get{return this.SystemVersion;	}
			set{this.SystemVersion = value;}
		}	
		
		public string SerialNumber
		{
			get{return this.mSerialNumber;}
			set{this.mSerialNumber = value;}
		}	

		public string UserName
		{
			get{return this.UserId;}
			set{this.UserId = value;}
		}

		#endregion

		#region Validacion de Site code / importacion de records AT2500
		public bool ValidateSiteIdForPoP()
		{
			return ValidateSiteIdForPoP(false);
		}

		/// <summary>
		/// Normalises the identifier to a site code. Any id starting with "HEAD" (any case) becomes
		/// "HEAD", and "tp07-north" becomes "TP07". Anything else opens a modal dialog. In every
		/// case, save errors are ignored and do not change the result.
		/// </summary>
		public bool ValidateSiteIdForPoP(bool SaveChangesToDisk)
		{
			String UpperId = this.Identifier.ToUpper();
			
			if (UpperId.Length >= 4 && UpperId.Substring(0, 4) == "HEAD")
			{
				// Goes through the Identifier setter, so the new code lands in the held document
				// before SaveToDisk writes it.
				this.Identifier = "HEAD";
				if (SaveChangesToDisk) 
				{
					try 
					{
						this.SaveToDisk();
					}
					catch (Exception){}
				}

				return true;
			}
			else if (UpperId.Length >= 4 && UpperId.Substring(0, 2) == "TP" && 
					 Char.IsDigit(UpperId[2]) && Char.IsDigit(UpperId[3]))
			{
				this.Identifier = UpperId.Substring(0, 4);
				if (SaveChangesToDisk) 
				{
					try 
					{
						this.SaveToDisk();
					}
					catch (Exception){}
				}

				return true;
			}
			else
			{
				TSDImportCodeSelectionDlg SelectionDlg = new TSDImportCodeSelectionDlg();

				SelectionDlg.OldSiteId  = this.Identifier;
				SelectionDlg.Comment    = this.Comment;
				SelectionDlg.ModeName   = this.ModeName;
				SelectionDlg.Date       = this.Time.ToString();
				SelectionDlg.FileName   = this.FileName;

				// Cancelling leaves the identifier unchanged and returns false.
				if (SelectionDlg.ShowDialog() == DialogResult.OK)
				{
					this.Identifier = SelectionDlg.NewSiteId;

					if (SaveChangesToDisk) 
					{
						try 
						{
							this.SaveToDisk();
						}
						catch (Exception){}
					}

					return true;
				}
				else return false;
			}
		}
		#endregion

		#region EXPORT TO CSV
		public bool CanExportToCSVFile()
		{
			return settings.CanExportToCSVFile();
		}

		/// <summary>
		/// Writes quoted key/value header lines, then the settings' CSV sections. Settings that do
		/// not implement IBaseSettingsCSVExporter throw at the cast. That exception is shown in a
		/// message box and the method returns false. Errors opening the file are reported the same
		/// way.
		/// </summary>
		public bool ExportToCSVFile(string FileName)
		{
			bool result = false;
			try
			{
				if (this.CanExportToCSVFile())
				{
					using (StreamWriter sw = new StreamWriter(FileName))
					{
						try
						{
							sw.WriteLine("\"{0}\",\"{1}\"", "Operator",		this.UserId);
							sw.WriteLine("\"{0}\",\"{1}\"", "Company",		this.CompanyId);
							sw.WriteLine("\"{0}\",\"{1}\"", "System Type",	this.SystemType);
							sw.WriteLine("\"{0}\",\"{1}\"", "System Version",this.SystemVersion);
							sw.WriteLine("\"{0}\",\"{1}\"", "SerialNumber",	this.SerialNumber);
							// Date and time use the current culture's short formats.
							sw.WriteLine("\"{0}\",\"{1}\"", "Date",			this.m_Time.ToShortDateString());
							sw.WriteLine("\"{0}\",\"{1}\"", "Time",			this.m_Time.ToShortTimeString());

							((IBaseSettingsCSVExporter)(this.settings)).ExportSettingsCSVFile(sw);
							((IBaseSettingsCSVExporter)(this.settings)).ExportTraceToCSVFile(sw);
							result = true;
						}
						catch(Exception e)
						{
							MessageBox.Show(e.Message);
						}
					}
					
				}
			}
			catch(Exception e)
			{
				MessageBox.Show(e.Message);
			}

			return result;
		}
		#endregion

	}
}
