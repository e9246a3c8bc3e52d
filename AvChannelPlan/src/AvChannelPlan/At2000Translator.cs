/*
 * Converts channel plans held in an XML document into a tagged binary file or a short CSV listing,
 * starts and watches an external channel plan editor, and imports binary plan files into XML
 * through a format definition file. OpenChannelPlanFile must run first: it fills the shared
 * document and namespace manager that GetPlanList, the first Export overload and
 * GetChannelFromFrequency read. The binary export writes a file header, one block with the plan
 * count and active plan, one block per plan, one entry block plus one typed data block per channel
 * sorted by channelSorter, and an end marker. Edit and GetCompletionStatus open one named mutex to
 * tell whether another process still holds it open.
 */
using System;
using System.IO;
using System.Collections;
using System.Diagnostics;
using System.Threading;
using System.Resources;
using System.Reflection;
using System.Xml;
using System.Text;
using ObroTo;
using ObroTo.Xml;
using ObroTo.Storage;

namespace AvChannelPlan
{
	/// <summary>
	/// Every binary record written here starts with a ushort tag and a ushort count of the bytes
	/// that follow it, both written little-endian by BinaryWriter.
	/// </summary>
	public class At2000Translator : IAvChannelPlanFile
	{
		/// <summary>
		/// Checked per plan in At2000_WriteCPlan; a plan with 351 or more channel elements throws
		/// before any of its channel entries is written.
		/// </summary>
		private		const		ushort		AT2000CP_MAXCHANNELS = 350;
		/// <summary>
		/// The three header values are written as ushorts in this order, so the file starts with
		/// six bytes.
		/// </summary>
		private		const		ushort		AT2000CP_MAGICNUMBER = 0x2169;
		private		const		ushort		AT2000CP_FILEFMTVERSION = 3;
		private		const		ushort		AT2000CP_FILESAVEREVISION = 0;
		/// <summary>
		/// Block tags, each written as the ushort that opens a record; the EOF tag is followed by a
		/// zero size.
		/// </summary>
		private		const		ushort		AT2000CP_HEADER_CPLANS = 1;
		private		const		ushort		AT2000CP_HEADER_CPLAN = 2;
		private		const		ushort		AT2000CP_HEADER_CPLAN_ENTRY = 3;
		/// <summary>
		/// These channel type codes serve twice: cast to a byte inside the channel entry, and
		/// written as the ushort tag of the typed data block that follows it.
		/// </summary>
		private		const		ushort		AT2000CP_HEADER_C_ANALOG = 6;
		private		const		ushort		AT2000CP_HEADER_C_DIGITAL = 5;
		private		const		ushort		AT2000CP_HEADER_C_OTHER = 4;
		private		const		ushort		AT2000CP_HEADER_EOF = 0xFFFF;
		/// <summary>
		/// The document the interface members read; replaced by OpenChannelPlanFile,
		/// CloseChannelPlanFile and a successful ImportFromACP.
		/// </summary>
		private XmlDocument m_xmlCPFile = new XmlDocument();
		/// <summary>
		/// Resolves the element names in the XPath queries against the loaded document; set only by
		/// OpenChannelPlanFile.
		/// </summary>
		private XmlNamespaceManager	m_nsmgrCPlans;
		/// <summary>
		/// Source of the error and status texts, looked up by key.
		/// </summary>
		private ResourceManager	mResMgr;
		private int CPEDITOR_SYNC_MAXWAIT = 60000;	// maximum time to wait for CPEditor to answer.

		public At2000Translator()
		{
			// Reads messages from the QuaroVel.QuaroVel resource set in this assembly; the other
			// constructor lets a caller supply its own manager.
			mResMgr = new ResourceManager("QuaroVel.QuaroVel", this.GetType().Assembly);
		}

		public At2000Translator(ResourceManager ResMgr)
		{
			mResMgr = ResMgr;
		}

		#region IChannelPlanFile members

		public void OpenChannelPlanFile(string ChannelPlanFilePath)
		{
			// The namespace manager is built from the newly loaded document, so both fields are
			// refreshed together before any query runs.
			m_xmlCPFile.Load(ChannelPlanFilePath);
			m_nsmgrCPlans = ChannelPlanDefs.GetScpNamespaceManager(m_xmlCPFile);
		}

		public void GetPlanList(out string[] CPlanNames)
		{
			// Only channelplan children of the root are listed, in document order; names come back
			// lowercased, so "Cable East" is returned as "cable east", matching the
			// case-insensitive lookups used by Export.
			XmlNodeList plans = m_xmlCPFile.DocumentElement.SelectNodes("channelplan", m_nsmgrCPlans);
			CPlanNames = new string[plans.Count];
			int i = 0;
			foreach(XmlNode cpNode in plans)
			{
				string CPlanName = GetPlanName(cpNode, m_nsmgrCPlans);
				CPlanNames[i++] = CPlanName.ToLower();
			}
		}

		/// <summary>
		/// Edit and GetCompletionStatus both open the mutex by this name, so they see the same
		/// named object.
		/// </summary>
		private string GetUniqueMutexName()
		{
			return "SRTCPERUN";
		}

		/// <summary>
		/// Launches the editor with arguments chosen from the inputs, refuses to start when the
		/// named mutex already exists, then waits until the mutex is taken and, if asked, until it
		/// is let go.
		/// </summary>
		public void Edit(IntPtr hwndParent, string CPlanFile, string CPlanName, bool waitForExit, bool editOnly)
		{
			Mutex singleInstanceMutex = null;
			Process cpeditor = new Process();

			try
			{
				bool IsNewMutex = false;
				// The executable path is the result of RemoveLastPathLeg on this assembly's
				// location with ChannelPlan.exe appended directly; no separator is added here.
				string runfile = ObroTo.BrinoTro.RemoveLastPathLeg(Assembly.GetExecutingAssembly().Location) + "ChannelPlan.exe";
				// With a file, the file and plan name are passed quoted, prefixed by /e when
				// editOnly is set; with a null or empty file only /n is passed and CPlanName is
				// ignored.
				if (CPlanFile != null && CPlanFile.Length > 0)
				{
					if (editOnly)
						cpeditor.StartInfo = new ProcessStartInfo(runfile, "/e \"" + CPlanFile + "\" \"" + CPlanName + "\"");
					else
						cpeditor.StartInfo = new ProcessStartInfo(runfile, "\"" + CPlanFile + "\" \"" + CPlanName + "\"");
				}
				else
				{
					cpeditor.StartInfo = new ProcessStartInfo(runfile, "/n");
				}

				// Opens the mutex without owning it; IsNewMutex is false when some process already
				// has a mutex of this name open, which is taken to mean an editor is still
				// running.
				singleInstanceMutex = new Mutex(false, GetUniqueMutexName(), out IsNewMutex);

				if (IsNewMutex == false)
				{
					throw new Exception(String.Format(mResMgr.GetString("CPEditRunning")));
				}

				try
				{
					// A start failure is rethrown as an ApplicationException whose message
					// includes this assembly's CodeBase, with the original error kept as the inner
					// exception.
					cpeditor.Start();
				}
				catch (Exception e)
				{
					ApplicationException ae = new ApplicationException(String.Format(mResMgr.GetString("errModulePath"), Assembly.GetExecutingAssembly().CodeBase), e);
					throw ae;
				}
				finally
				{
					// Close frees this object's resources for the process but does not stop the
					// editor; nulling it keeps the outer finally from closing it twice.
					cpeditor.Close();
					cpeditor = null;
				}

				// Polls every 250 ms for up to CPEDITOR_SYNC_MAXWAIT ms until the started editor
				// takes the mutex; while it is still free the acquire is undone straight away.
				// 60000 / 250 gives 240 polls. Under Mono a named mutex is private to each
				// process, so the editor is never seen taking it: there the poll is skipped.
				if (IsNewMutex && Type.GetType("Mono.Runtime") == null)
				{
					int timeToWait = CPEDITOR_SYNC_MAXWAIT;
					int timeUnit = 250;
					// WaitOne with a 1 ms timeout succeeds only while no other thread or process
					// owns the mutex, so the loop stops as soon as someone else has taken
					// ownership.
					while (timeToWait > 0 && singleInstanceMutex.WaitOne(1, false))
					{
						// Ownership gained by the probe must be given back at once, or the editor
						// could never take the mutex.
						singleInstanceMutex.ReleaseMutex();
						timeToWait -= timeUnit;
						System.Threading.Thread.Sleep(timeUnit);
					}
					// Reached when the budget ran out, even if the mutex was taken during the
					// final sleep.
					if (timeToWait <= 0)
					{
						throw new Exception(String.Format(mResMgr.GetString("CPEditNoAnswer")));
					}
				}

				if (waitForExit)
				{
					// Blocks with no timeout until the other owner releases the mutex, then gives
					// it back before the handle is closed below.
					singleInstanceMutex.WaitOne();
					singleInstanceMutex.ReleaseMutex();
				}
			} 
			finally
			{
				// While any handle stays open the mutex name keeps existing, so a later Edit or
				// GetCompletionStatus would still see it as taken.
				if (singleInstanceMutex != null)
				{
					singleInstanceMutex.Close();
				}

				if (cpeditor != null)
				{
					cpeditor.Close();
				}
			}
		}

		/// <summary>
		/// Reports completion by trying to create the mutex: it counts as new only if no process
		/// still has a handle to it, so true means nothing else holds it open.
		/// </summary>
		public void GetCompletionStatus(out bool CPEditorCompleted)
		{
			Mutex singleInstanceMutex = null;

			bool IsNewMutex = false;
			try
			{
				singleInstanceMutex = new Mutex(false, GetUniqueMutexName(), out IsNewMutex);
				CPEditorCompleted = IsNewMutex;
			}
			finally
			{
				if (singleInstanceMutex != null)
				{
					singleInstanceMutex.Close();
				}
			}
		}

		public void CloseChannelPlanFile()
		{
			// Drops the loaded plans by swapping in an empty document; m_nsmgrCPlans is left as it
			// was.
			m_xmlCPFile = new XmlDocument();
		}

		/// <summary>
		/// Both formats create or overwrite ExportedFileName; any ENUM_EXPORT_FORMAT value other
		/// than CSV falls through to the binary format.
		/// </summary>
		public void Export(string[] CPlanNames, string ExportedFileName, ENUM_EXPORT_FORMAT ExportFormat)
		{
			switch (ExportFormat)
			{
				case ENUM_EXPORT_FORMAT.CPEF_BASIC_CSV:
				{
					FileStream strmOutput = File.Create(ExportedFileName);
					StreamWriter cpw = new StreamWriter(strmOutput);
					try
					{
						// CSV covers only the first requested name; CPlanNames must hold at least
						// one entry, and the rest are ignored.
						BasicCSV_WriteCPlan(cpw, m_xmlCPFile, CPlanNames[0], m_nsmgrCPlans);
					}
					finally
					{
						// Flushing before Close makes sure buffered lines reach the file even when
						// writing threw.
						cpw.Flush();
						cpw.Close();
						strmOutput.Close();
					}
					break;
				}
				case ENUM_EXPORT_FORMAT.CPEF_AT2000:
				default:
				{
					FileStream strmOutput = File.Create( ExportedFileName );
					BinaryWriter cpf = new BinaryWriter( strmOutput );
					try
					{
						// Header, plan blocks and end marker must be written in this order to form
						// one file; a null or empty CPlanNames exports every plan.
						At2000_WriteHeader(cpf);
						At2000_WriteCPlans(cpf, m_xmlCPFile, CPlanNames, m_nsmgrCPlans);
						At2000_WriteEOF(cpf);
					}
					finally
					{
						strmOutput.Close();
					}
					break;
				}
			}
		}

		/// <summary>
		/// Writes every plan of the given document without touching the loaded file: it builds its
		/// own namespace manager and passes null names, so no filtering happens.
		/// </summary>
		public void Export(string FileName, XmlDocument nodeChannelPlan)
		{
			XmlNamespaceManager nsmgrCPlans = ChannelPlanDefs.GetScpNamespaceManager(nodeChannelPlan);

			FileStream strmOutput = File.Create( FileName );
			BinaryWriter cpf = new BinaryWriter( strmOutput );

			try
			{
				At2000_WriteHeader(cpf);
				At2000_WriteCPlans(cpf, nodeChannelPlan, null, nsmgrCPlans );
				At2000_WriteEOF(cpf);
			}
			finally
			{
				strmOutput.Close();
			}
		}

		#endregion

		#region AT2000 Binary Export Code

		private void At2000_WriteHeader(BinaryWriter cpf)
		{
			// write file header
			cpf.Write(AT2000CP_MAGICNUMBER);
			cpf.Write(AT2000CP_FILEFMTVERSION);
			cpf.Write(AT2000CP_FILESAVEREVISION);
		}

		private void At2000_WriteCPlans(BinaryWriter cpf, XmlDocument nodeCPlans, string[] CPlanNames, XmlNamespaceManager nsmgrCPlans)
		{
			// write all channel plans
			cpf.Write(AT2000CP_HEADER_CPLANS);
			// 23 is the byte size of what follows in this block: the 2-byte plan count plus the
			// 21-byte active plan name.
			cpf.Write((ushort) (23));	// constant all the way through

			XmlNodeList CPlans = nodeCPlans.DocumentElement.SelectNodes("channelplan", nsmgrCPlans);
			ArrayList filteredCPlanList = new ArrayList();
			ushort cpCount;
			// Filtering keeps the document order of plans, not the order of CPlanNames; names
			// match ignoring case, each plan is added at most once, and names with no match are
			// skipped, so the count can be 0.
			if (CPlanNames == null || CPlanNames.Length == 0)
			{
				cpCount = (ushort)CPlans.Count;
			}
			else
			{
				foreach(XmlNode cpNode in CPlans)
				{
					string CPlanName = GetPlanName(cpNode, nsmgrCPlans);
					CPlanName = CPlanName.ToLower();
					for (int i=0; i<CPlanNames.Length; i++)
					{
						if (CPlanName == CPlanNames[i].ToLower())
						{
							filteredCPlanList.Add(cpNode);
							break;
						}
					}
				}
				cpCount = (ushort)filteredCPlanList.Count;
			}
			cpf.Write(cpCount);

			string	StrActivePlanName = "";
			// The active plan name comes from the root's activeplan attribute and is written even
			// when that plan is filtered out; with no attribute the 21-byte field is filled with
			// zero padding.
			XmlNode selnode = nodeCPlans.DocumentElement.GetAttributeNode("activeplan");
			if (selnode != null)
			{
				StrActivePlanName = selnode.InnerText;      // Active Channel Plan Name
			}
			OutputTerminatedString(cpf, StrActivePlanName, 21);

			// The plan blocks written must match cpCount, so the same list that was counted is
			// iterated here.
			if (CPlanNames == null || CPlanNames.Length == 0)
			{
				foreach(XmlNode cpNode in CPlans)
				{
					At2000_WriteCPlan(cpf, cpNode, nsmgrCPlans);
				}
			}
			else
			{
				foreach(XmlNode cpNode in filteredCPlanList)
				{
					At2000_WriteCPlan(cpf, cpNode, nsmgrCPlans);
				}
			}
		}

		private void BasicCSV_WriteCPlan(StreamWriter CpWriter, XmlDocument nodeCPlans, string CPlanName, XmlNamespaceManager nsmgrCPlans)
		{
			// The two header lines always come first; if the plan name is not found, the file
			// holds only them.
			CpWriter.WriteLine("AT2000 Channel Plan Export");
			CpWriter.WriteLine("Name, Frequency");

			XmlNode CPlan = GetChannelPlanNode(nodeCPlans, CPlanName);
			if (CPlan != null)
				BasicCSV_WriteCPlanData(CpWriter, CPlan, nsmgrCPlans);
		}

		private XmlNode GetChannelPlanNode(XmlDocument nodeCPlans, string CPlanName)
		{
			// Returns the first plan whose cpheader/name equals CPlanName ignoring case, or null
			// when none does.
			XmlNodeList CPlans = nodeCPlans.DocumentElement.SelectNodes("channelplan", m_nsmgrCPlans);
			XmlNode CPlan = null;
			foreach(XmlNode cpNode in CPlans)
			{
				string PlanName = GetPlanName(cpNode, m_nsmgrCPlans).ToLower();
				if (PlanName == CPlanName.ToLower())
				{
					CPlan = cpNode;
					break;
				}
			}
			return CPlan;
		}
		
		/// <summary>
		/// Rows are written in channelSorter order, not document order.
		/// </summary>
		private void BasicCSV_WriteCPlanData(StreamWriter cpf, XmlNode nodeCP, XmlNamespaceManager nsmgrCPlans)
		{
			XmlNode		nSel = nodeCP.SelectSingleNode("cpheader", nsmgrCPlans);		// globals stored here

			XmlNodeList channels = nodeCP.SelectNodes("channel", nsmgrCPlans);
			ArrayList sortedChannelList = new ArrayList(channels.Count);
			foreach(XmlNode channel in channels)
			{
				sortedChannelList.Add(channel);
			}

			sortedChannelList.Sort(new At2000Translator.channelSorter(nsmgrCPlans));
			foreach(XmlNode channel in sortedChannelList)
			{
				BasicCSV_WriteChannel(cpf, channel, nsmgrCPlans);
			}
		}

		/// <summary>
		/// Only analog channels produce a row, channel number then integer video frequency; digital
		/// and other channels are passed over. For number 2 and videofreq 55250 the row is 2,55250.
		/// </summary>
		private void BasicCSV_WriteChannel(StreamWriter cpf, XmlNode nodeChannel, XmlNamespaceManager nsmgrCPlans)
		{
			XmlNode sel;
			XmlNode nodeChannelHeader = nodeChannel.SelectSingleNode("channelheader", nsmgrCPlans);

			sel = nodeChannelHeader.SelectSingleNode("number", nsmgrCPlans);
			String channel_number = sel.InnerText;

			ChannelPlanDefs.ENUM_CHANNEL_TYPE channelType = ChannelPlanDefs.GetChannelType(nodeChannel, nsmgrCPlans);
			if (channelType == ChannelPlanDefs.ENUM_CHANNEL_TYPE.analog)
			{
				XmlNode analogNode = nodeChannel.SelectSingleNode("analog", nsmgrCPlans);
				sel = analogNode.SelectSingleNode("videofreq", nsmgrCPlans);
				if(sel == null)
					throw new Exception(mResMgr.GetString("MissingXmlItem"));
				// Int32.Parse accepts only integer text here, so a fractional frequency throws.
				int videofreq = Int32.Parse(sel.InnerText, ElneZo.GlobalXmlCulture);

				cpf.WriteLine("{0},{1}", channel_number, videofreq);
			}
		}

		/// <summary>
		/// Reads cpheader/name; both elements must exist under the plan node.
		/// </summary>
		private string GetPlanName(XmlNode nodeCP, XmlNamespaceManager nsmgrCPlans)
		{
			XmlNode	nSel, nHeader = nodeCP.SelectSingleNode("cpheader", nsmgrCPlans);		// globals stored here
			nSel = nHeader.SelectSingleNode("name", nsmgrCPlans);
			return nSel.InnerText;										// channel plan name
		}

		/// <summary>
		/// Writes one plan block: tag 2, size 159, the fixed-width header fields and channel count,
		/// then each channel's records.
		/// </summary>
		private void At2000_WriteCPlan(BinaryWriter cpf, XmlNode nodeCP, XmlNamespaceManager nsmgrCPlans)
		{
			XmlNode		nSel, nHeader = nodeCP.SelectSingleNode("cpheader", nsmgrCPlans);		// globals stored here

			// Can't just write out the whole header because some info has to be converted from string to int.
			// As a result, break up the header into its components...

			/*----writes start here:----*/
			cpf.Write(AT2000CP_HEADER_CPLAN);
			// 159 = 21 name + 101 description + 31 author + 4 country code + 2 channel count; the
			// channel records after it are not counted.
			cpf.Write((ushort) (159));	// total size of following info for transfer compatibility

			nSel = nHeader.SelectSingleNode("name", nsmgrCPlans);
			OutputTerminatedString(cpf, nSel.InnerText, 21);								// channel plan name

			nSel = nHeader.SelectSingleNode("description", nsmgrCPlans);
			OutputTerminatedString(cpf, nSel.InnerText, 101);								// channel plan description

			nSel = nHeader.SelectSingleNode("author", nsmgrCPlans);
			OutputTerminatedString(cpf, nSel.InnerText, 31);								// author name

			nSel = nHeader.SelectSingleNode("countrycode", nsmgrCPlans);
			// The country code is space padded with no terminator, so "US" becomes U, S, space,
			// space.
			OutputFixedString(cpf, nSel.InnerText, 4);										// country code

			XmlNodeList channelNodes = nodeCP.SelectNodes("channel", nsmgrCPlans);
			if (channelNodes.Count > AT2000CP_MAXCHANNELS)
				throw new Exception(String.Format(mResMgr.GetString("TooManyChannels"), AT2000CP_MAXCHANNELS.ToString(), channelNodes.Count.ToString()));

			// The count comes from the same node list that is sorted and written below, so it
			// always matches the number of entries.
			cpf.Write((ushort) channelNodes.Count);										// number of channels

			ArrayList sortedChannelList = new ArrayList(channelNodes.Count);
			foreach(XmlNode channel in channelNodes)
			{
				sortedChannelList.Add(channel);
			}
			sortedChannelList.Sort(new At2000Translator.channelSorter(nsmgrCPlans));
			foreach(XmlNode channel in sortedChannelList)
			{
				At2000_WriteChannel(cpf, channel, nsmgrCPlans);
			}
		}

		private void At2000_WriteChannel(BinaryWriter cpf, XmlNode nodeChannel, XmlNamespaceManager nsmgrCPlans)
		{
			cpf.Write(AT2000CP_HEADER_CPLAN_ENTRY);
			// 29 = 5 number + 21 name + 1 type + 1 test flag + 1 direction byte; the typed data
			// block after it carries its own tag and size.
			cpf.Write((ushort) (29));	// total size of following info for transfer compatibility

			XmlNode sel;
			XmlNode nodeChannelHeader = nodeChannel.SelectSingleNode("channelheader", nsmgrCPlans);

			/* cplanEntries info: */
			sel = nodeChannelHeader.SelectSingleNode("number", nsmgrCPlans);
			// The channel number is stored as text, so at most 4 characters survive the terminator
			// in this 5-byte field.
			OutputTerminatedString(cpf, sel.InnerText, 5);

			sel = nodeChannelHeader.SelectSingleNode("name", nsmgrCPlans);
			OutputTerminatedString(cpf, sel.InnerText, 21);

			ChannelPlanDefs.ENUM_CHANNEL_TYPE channelType = ChannelPlanDefs.GetChannelType(nodeChannel, nsmgrCPlans);
			switch (channelType)
			{
				case ChannelPlanDefs.ENUM_CHANNEL_TYPE.analog:
					cpf.Write((byte)AT2000CP_HEADER_C_ANALOG);
					break;
				case ChannelPlanDefs.ENUM_CHANNEL_TYPE.digital:
					cpf.Write((byte)AT2000CP_HEADER_C_DIGITAL);
					break;
				case ChannelPlanDefs.ENUM_CHANNEL_TYPE.other:
					cpf.Write((byte)AT2000CP_HEADER_C_OTHER);
					break;
				default:
					throw new Exception(mResMgr.GetString("InvalidChType"));
			}

			sel = nodeChannelHeader.SelectSingleNode("test", nsmgrCPlans);
			// IsTrueString decides the test flag: 1 when true, otherwise 0.
			cpf.Write((byte)(ChannelPlanDefs.IsTrueString(sel.InnerText) ? 1 : 0));

			sel = nodeChannelHeader.SelectSingleNode("fwdrev", nsmgrCPlans);
			string fwdrev = sel.InnerText.Trim().ToLower();
			// Only rev or reverse, in any case and with surrounding spaces, give 2; every other
			// value, fwd or empty text included, gives 1.
			bool IsReverse = (fwdrev == "rev" || fwdrev == "reverse");
			cpf.Write((byte)(IsReverse ? 2 : 1));

			// The typed block is chosen by the same type as the byte above, so the byte and the
			// block tag always agree.
			switch (channelType)
			{
				case ChannelPlanDefs.ENUM_CHANNEL_TYPE.analog:
					OutputChannelDataAnalog(cpf, nodeChannel, nsmgrCPlans);
					return;
				case ChannelPlanDefs.ENUM_CHANNEL_TYPE.digital:
					OutputChannelDataDigital(cpf, nodeChannel, nsmgrCPlans);
					return;
				case ChannelPlanDefs.ENUM_CHANNEL_TYPE.other:
					OutputChannelDataOther(cpf, nodeChannel, nsmgrCPlans);
					return;
				default:
					throw new Exception(mResMgr.GetString("InvalidChType"));
			}
		}

		/// <summary>
		/// Writes the analog block: frequencies and offsets as Int32, line numbers as UInt16, and
		/// every enumerated text mapped to a small code, throwing on text it does not know.
		/// </summary>
		private void OutputChannelDataAnalog(BinaryWriter cpf, XmlNode nodeChannel, XmlNamespaceManager nsmgrCPlans)
		{
			cpf.Write(AT2000CP_HEADER_C_ANALOG);
			// 121 adds up to 16 for four Int32 frequencies, 1 audio2 type, 8 channel width, 2
			// modulation, 1 scrambling, 1 hum, 4 hum frequency, 3 CCN gate, 8 CCN offsets, 4 noise
			// bandwidth, 3 CTB gate, 4 CTB offset, 3 CSO gate, 20 for four tagged CSO offsets, 4
			// ICR, 20 ICR frequencies, 4 each for DOM, diff gain/phase, Y/C and S/N, and 3 flag
			// bytes.
			cpf.Write((ushort) (121));	// total size of following info for transfer compatibility

			XmlNode sel;
			XmlNode nodeAnalog = nodeChannel.SelectSingleNode("analog", nsmgrCPlans);
			sel = nodeAnalog.SelectSingleNode("videofreq", nsmgrCPlans);
			// Only videofreq gets an explicit missing-item message.
			if(sel == null)
				throw new Exception(mResMgr.GetString("MissingXmlItem"));
			cpf.Write(Int32.Parse(sel.InnerText, ElneZo.GlobalXmlCulture));
			sel = nodeAnalog.SelectSingleNode("audiofreqoff", nsmgrCPlans);
			cpf.Write(Int32.Parse(sel.InnerText, ElneZo.GlobalXmlCulture));
			sel = nodeAnalog.SelectSingleNode("audio2freqoff", nsmgrCPlans);
			cpf.Write(Int32.Parse(sel.InnerText, ElneZo.GlobalXmlCulture));
			sel = nodeAnalog.SelectSingleNode("audio2bw", nsmgrCPlans);
			cpf.Write(Int32.Parse(sel.InnerText, ElneZo.GlobalXmlCulture));

			sel = nodeAnalog.SelectSingleNode("audio2type", nsmgrCPlans);
			switch(sel.InnerText.Trim().ToLower())
			{
				case "none":
					cpf.Write((byte)0);
					break;
				case "fm":
					cpf.Write((byte)1);
					break;
				case "digital":
					cpf.Write((byte)2);
					break;
				default:
					throw new Exception(mResMgr.GetString("InvalidAudio2Type"));
			}

			sel = nodeAnalog.SelectSingleNode("channelwidth/lower", nsmgrCPlans);
			cpf.Write(Int32.Parse(sel.InnerText, ElneZo.GlobalXmlCulture));
			sel = nodeAnalog.SelectSingleNode("channelwidth/upper", nsmgrCPlans);
			cpf.Write(Int32.Parse(sel.InnerText, ElneZo.GlobalXmlCulture));

			sel = nodeAnalog.SelectSingleNode("modulation", nsmgrCPlans);
			string mod = sel.InnerText.Trim().ToLower();
			// Modulation names map to codes 1 through 9 and are written as UInt16, two bytes,
			// unlike the one-byte codes around them.
			if (mod == "ntsc-m")
			{
				cpf.Write((ushort) 1);
			}
			else if (mod == "pal-b")
			{
				cpf.Write((ushort) 2);
			}
			else if (mod == "pal-g/h")
			{
				cpf.Write((ushort) 3);
			}
			else if (mod == "pal-i")
			{
				cpf.Write((ushort) 4);
			}
			else if (mod == "pal-m")
			{
				cpf.Write((ushort) 5);
			}
			else if (mod == "pal-n")
			{
				cpf.Write((ushort) 6);
			}
			else if (mod == "secam-b")
			{
				cpf.Write((ushort) 7);
			}
			else if (mod == "secam-g/h")
			{
				cpf.Write((ushort) 8);
			}
			else if (mod == "secam-k/l")
			{
				cpf.Write((ushort) 9);
			}
			else
			{
				throw new Exception(mResMgr.GetString("InvalidModType"));
			}

			sel = nodeAnalog.SelectSingleNode("scrambling", nsmgrCPlans);
			switch(sel.InnerText.Trim().ToLower())
			{
				case "none":
					cpf.Write((byte)0);
					break;
				case "h":
					cpf.Write((byte)1);
					break;
				case "v":
					cpf.Write((byte)2);
					break;
				default:
					throw new Exception(mResMgr.GetString("InvalidScramblingType"));
			}

			sel = nodeAnalog.SelectSingleNode("hum", nsmgrCPlans);
			// Hum accepts only video or cw; there is no none value here, unlike scrambling and
			// audio2type.
			switch(sel.InnerText.Trim().ToLower())
			{
				case "video":
					cpf.Write((byte)1);
					break;
				case "cw":
					cpf.Write((byte)2);
					break;
				default:
					throw new Exception(mResMgr.GetString("InvalidHUMType"));
			}

			sel = nodeAnalog.SelectSingleNode("humfreq", nsmgrCPlans);
			cpf.Write(Int32.Parse(sel.InnerText, ElneZo.GlobalXmlCulture));

			sel = nodeAnalog.SelectSingleNode("ccngated/line", nsmgrCPlans);
			// Gate line numbers must fit UInt16, 0 to 65535; a negative or larger value makes
			// UInt16.Parse throw.
			cpf.Write(UInt16.Parse(sel.InnerText, ElneZo.GlobalXmlCulture));
			sel = nodeAnalog.SelectSingleNode("ccngated/field", nsmgrCPlans);
			OutputFieldType(cpf, sel.InnerText, true);		// accepts both

			sel = nodeAnalog.SelectSingleNode("ccnfreqoffset/lower", nsmgrCPlans);
			cpf.Write(Int32.Parse(sel.InnerText, ElneZo.GlobalXmlCulture));
			sel = nodeAnalog.SelectSingleNode("ccnfreqoffset/upper", nsmgrCPlans);
			cpf.Write(Int32.Parse(sel.InnerText, ElneZo.GlobalXmlCulture));

			sel = nodeAnalog.SelectSingleNode("videonoisebw", nsmgrCPlans);
			cpf.Write(Int32.Parse(sel.InnerText, ElneZo.GlobalXmlCulture));

			sel = nodeAnalog.SelectSingleNode("ctbgated/line", nsmgrCPlans);
			cpf.Write(UInt16.Parse(sel.InnerText, ElneZo.GlobalXmlCulture));
			sel = nodeAnalog.SelectSingleNode("ctbgated/field", nsmgrCPlans);
			OutputFieldType(cpf, sel.InnerText, true);		// accepts both

			sel = nodeAnalog.SelectSingleNode("ctbfreqoffset", nsmgrCPlans);
			cpf.Write(Int32.Parse(sel.InnerText, ElneZo.GlobalXmlCulture));

			sel = nodeAnalog.SelectSingleNode("csogated/line", nsmgrCPlans);
			cpf.Write(UInt16.Parse(sel.InnerText, ElneZo.GlobalXmlCulture));
			sel = nodeAnalog.SelectSingleNode("csogated/field", nsmgrCPlans);
			OutputFieldType(cpf, sel.InnerText, true);		// accepts both

			// Each tagged value writes a 1-byte flag from the tag attribute and then an Int32, 5
			// bytes per offset.
			WriteTaggedValue(cpf, nodeAnalog, "csofreqoffset/lower1", "tag", nsmgrCPlans);
			WriteTaggedValue(cpf, nodeAnalog, "csofreqoffset/lower2", "tag", nsmgrCPlans);
			WriteTaggedValue(cpf, nodeAnalog, "csofreqoffset/upper1", "tag", nsmgrCPlans);
			WriteTaggedValue(cpf, nodeAnalog, "csofreqoffset/upper2", "tag", nsmgrCPlans);

			sel = nodeAnalog.SelectSingleNode("icr/line", nsmgrCPlans);
			cpf.Write(UInt16.Parse(sel.InnerText, ElneZo.GlobalXmlCulture));
			sel = nodeAnalog.SelectSingleNode("icr/field", nsmgrCPlans);
			// For ICR and the tests below, both is rejected, so only field1 or field2 pass.
			OutputFieldType(cpf, sel.InnerText, false);		// accepts only individual fields
			sel = nodeAnalog.SelectSingleNode("icr/signaltype", nsmgrCPlans);
			// The ICR, DOM and video tests each take their signal type from a different table, so
			// one name can map to different codes: ntc7 is 2 for DOM but 1 for the video tests.
			OutputSignalType(cpf, sel.InnerText);

			sel = nodeAnalog.SelectSingleNode("icrfreq/freq1", nsmgrCPlans);
			cpf.Write(Int32.Parse(sel.InnerText, ElneZo.GlobalXmlCulture));
			sel = nodeAnalog.SelectSingleNode("icrfreq/freq2", nsmgrCPlans);
			cpf.Write(Int32.Parse(sel.InnerText, ElneZo.GlobalXmlCulture));
			sel = nodeAnalog.SelectSingleNode("icrfreq/freq3", nsmgrCPlans);
			cpf.Write(Int32.Parse(sel.InnerText, ElneZo.GlobalXmlCulture));
			sel = nodeAnalog.SelectSingleNode("icrfreq/freq4", nsmgrCPlans);
			cpf.Write(Int32.Parse(sel.InnerText, ElneZo.GlobalXmlCulture));
			sel = nodeAnalog.SelectSingleNode("icrfreq/freq5", nsmgrCPlans);
			cpf.Write(Int32.Parse(sel.InnerText, ElneZo.GlobalXmlCulture));

			sel = nodeAnalog.SelectSingleNode("dom/line", nsmgrCPlans);
			cpf.Write(UInt16.Parse(sel.InnerText, ElneZo.GlobalXmlCulture));
			sel = nodeAnalog.SelectSingleNode("dom/field", nsmgrCPlans);
			OutputFieldType(cpf, sel.InnerText, false);		// accepts only individual fields
			sel = nodeAnalog.SelectSingleNode("dom/signaltype", nsmgrCPlans);
			OutputSignalType1(cpf, sel.InnerText);

			sel = nodeAnalog.SelectSingleNode("videodiffgainphase/line", nsmgrCPlans);
			cpf.Write(UInt16.Parse(sel.InnerText, ElneZo.GlobalXmlCulture));
			sel = nodeAnalog.SelectSingleNode("videodiffgainphase/field", nsmgrCPlans);
			OutputFieldType(cpf, sel.InnerText, false);		// accepts only individual fields
			sel = nodeAnalog.SelectSingleNode("videodiffgainphase/signaltype", nsmgrCPlans);
			OutputSignalType2(cpf, sel.InnerText);

			sel = nodeAnalog.SelectSingleNode("videoyc/line", nsmgrCPlans);
			cpf.Write(UInt16.Parse(sel.InnerText, ElneZo.GlobalXmlCulture));
			sel = nodeAnalog.SelectSingleNode("videoyc/field", nsmgrCPlans);
			OutputFieldType(cpf, sel.InnerText, false);		// accepts only individual fields
			sel = nodeAnalog.SelectSingleNode("videoyc/signaltype", nsmgrCPlans);
			OutputSignalType2(cpf, sel.InnerText);

			sel = nodeAnalog.SelectSingleNode("videosn/line", nsmgrCPlans);
			cpf.Write(UInt16.Parse(sel.InnerText, ElneZo.GlobalXmlCulture));
			sel = nodeAnalog.SelectSingleNode("videosn/field", nsmgrCPlans);
			OutputFieldType(cpf, sel.InnerText, false);		// accepts only individual fields
			sel = nodeAnalog.SelectSingleNode("videosn/signaltype", nsmgrCPlans);
			OutputSignalType2(cpf, sel.InnerText);

			bool	flagVal = false;
			// BinaryWriter writes each bool as a single byte, 1 for true and 0 for false; false is
			// passed as each lookup's default.
			flagVal = ElneZo.GetNodePropertyBool(nodeAnalog, "humtest", false);
			cpf.Write(flagVal);
			flagVal = ElneZo.GetNodePropertyBool(nodeAnalog, "ccngated/test", false);
			cpf.Write(flagVal);
			flagVal = ElneZo.GetNodePropertyBool(nodeAnalog, "dom/test", false);
			cpf.Write(flagVal);
		}

		/// <summary>
		/// Matching trims and lowercases first, so " GCR " yields 2; any other text throws
		/// InvalidSigType.
		/// </summary>
		void OutputSignalType(BinaryWriter cpf, string val)
		{
			switch(val.Trim().ToLower())
			{
				case "multiburst":
					cpf.Write((byte)1);
					return;
				case "gcr":
					cpf.Write((byte)2);
					return;
				case "cablesweep":
					cpf.Write((byte)3);
					return;
				default:
					throw new Exception(mResMgr.GetString("InvalidSigType"));
			}
		}

		/// <summary>
		/// Used only for the DOM test signal, with the same trim and case rules as
		/// OutputSignalType.
		/// </summary>
		void OutputSignalType1(BinaryWriter cpf, string val)
		{
			switch(val.Trim().ToLower())
			{
				case "multiburst":
					cpf.Write((byte)1);
					return;
				case "ntc7":
					cpf.Write((byte)2);
					return;
				case "compositetx":
					cpf.Write((byte)3);
					return;
				default:
					throw new Exception(mResMgr.GetString("InvalidSigType"));
			}
		}

		/// <summary>
		/// Used for the three video tests, diff gain/phase, Y/C and S/N; its six accepted names
		/// give codes 1 to 6.
		/// </summary>
		void OutputSignalType2(BinaryWriter cpf, string val)
		{
			switch(val.Trim().ToLower())
			{
				case "ntc7":
					cpf.Write((byte)1);
					return;
				case "compositetx":
					cpf.Write((byte)2);
					return;
				case "fullline5steps":
					cpf.Write((byte)3);
					return;
				case "fullline10steps":
					cpf.Write((byte)4);
					return;
				case "fulllineramp":
					cpf.Write((byte)5);
					return;
				case "sinesquaredpulsebar":
					cpf.Write((byte)6);
					return;
				default:
					throw new Exception(mResMgr.GetString("InvalidSigType"));
			}
		}

		/// <summary>
		/// baseKey locates the element, the attribute named by tagKey gives the flag byte, and the
		/// element text gives the Int32 written after it.
		/// </summary>
		void WriteTaggedValue(BinaryWriter cpf, XmlNode baseNode, string baseKey, string tagKey, XmlNamespaceManager nsmgrCPlans)
		{
			byte val;
			XmlNode baseItem = baseNode.SelectSingleNode(baseKey, nsmgrCPlans);
			val = ChannelPlanDefs.IsTrueString(baseItem.Attributes[tagKey].InnerText) ? (byte)1 : (byte)0;
			cpf.Write(val);
			cpf.Write(Int32.Parse(baseItem.InnerText, ElneZo.GlobalXmlCulture));
		}

		/// <summary>
		/// Writes the digital block; its modulation codes differ from the other block's, for
		/// example qam16 is 1 here but 2 there.
		/// </summary>
		private void OutputChannelDataDigital(BinaryWriter cpf, XmlNode nodeChannel, XmlNamespaceManager nsmgrCPlans)
		{
			XmlNode nodeDigital = nodeChannel.SelectSingleNode("digital", nsmgrCPlans);

			cpf.Write(AT2000CP_HEADER_C_DIGITAL);
			// 16 = center frequency 4 + channel width 4 + modulation 2 + symbol rate 4 + polarity
			// 1 + annex 1.
			cpf.Write((ushort) (16));	// total size of following info for transfer compatibility

			XmlNode sel;
			/* expand Digital info: */
			sel = nodeDigital.SelectSingleNode("centerfreq", nsmgrCPlans);
			cpf.Write(Int32.Parse(sel.InnerText, ElneZo.GlobalXmlCulture));

			sel = nodeDigital.SelectSingleNode("channelwidth", nsmgrCPlans);
			cpf.Write(Int32.Parse(sel.InnerText, ElneZo.GlobalXmlCulture));

			sel = nodeDigital.SelectSingleNode("modulation", nsmgrCPlans);
			string mod = sel.InnerText.ToLower().Trim();
			if (mod == "qam16")
			{
				cpf.Write((ushort) 1);
			}
			else if (mod == "qam32")
			{
				cpf.Write((ushort) 2);
			}
			else if (mod == "qam64")
			{
				cpf.Write((ushort) 3);
			}
			else if (mod == "qam128")
			{
				cpf.Write((ushort) 4);
			}
			else if (mod == "qam256")
			{
				cpf.Write((ushort) 5);
			}
			else
			{
				throw new Exception(mResMgr.GetString("InvalidModType"));
			}

			sel = nodeDigital.SelectSingleNode("symbolrate", nsmgrCPlans);
			cpf.Write(Int32.Parse(sel.InnerText, ElneZo.GlobalXmlCulture));

			sel = nodeDigital.SelectSingleNode("polaritytype", nsmgrCPlans);
			switch(sel.InnerText.ToLower().Trim())
			{
				case "normal":
					cpf.Write((byte)1);
					break;
				case "reverse":
					cpf.Write((byte)2);
					break;
				case "auto":
					cpf.Write((byte)3);
					break;
				default:
					throw new Exception(mResMgr.GetString("InvalidPolType"));
			}

			sel = nodeDigital.SelectSingleNode("j83annex", nsmgrCPlans);
			// none gives 0 while a, b and c give 1 to 3; this code is the block's last byte.
			switch(sel.InnerText.ToLower().Trim())
			{
				case "none":
					cpf.Write((byte)0);
					return;
				case "a":
					cpf.Write((byte)1);
					return;
				case "b":
					cpf.Write((byte)2);
					return;
				case "c":
					cpf.Write((byte)3);
					return;
				default:
					throw new Exception(mResMgr.GetString("InvalidAnnexType"));
			}
		}

		private void OutputChannelDataOther(BinaryWriter cpf, XmlNode nodeChannel, XmlNamespaceManager nsmgrCPlans)
		{
			cpf.Write(AT2000CP_HEADER_C_OTHER);
			// 23 = center frequency 4 + channel width 4 + modulation 2 + symbol rate 4 + burst 1 +
			// TDMA length 4 + repeat rate 4.
			cpf.Write((ushort) (23));	// total size of following info for transfer compatibility

			XmlNode nodeOther = nodeChannel.SelectSingleNode("other", nsmgrCPlans);

			/* expand Other info: */
			XmlNode sel;
			sel = nodeOther.SelectSingleNode("centerfreq", nsmgrCPlans);
			cpf.Write(Int32.Parse(sel.InnerText, ElneZo.GlobalXmlCulture));

			sel = nodeOther.SelectSingleNode("channelwidth", nsmgrCPlans);
			cpf.Write(Int32.Parse(sel.InnerText, ElneZo.GlobalXmlCulture));

			sel = nodeOther.SelectSingleNode("modulation", nsmgrCPlans);
			string mod = sel.InnerText.Trim().ToLower();
			if (mod == "qpsk")
			{
				cpf.Write((ushort) 1);
			}
			else if (mod == "qam16")
			{
				cpf.Write((ushort) 2);
			}
			else if (mod == "qam32")
			{
				cpf.Write((ushort) 3);
			}
			else if (mod == "fsk")
			{
				cpf.Write((ushort) 4);
			}
			else if (mod == "bpsk")
			{
				cpf.Write((ushort) 5);
			}
			else if (mod == "cw")
			{
				cpf.Write((ushort) 6);
			}
			else if (mod == "vsb-am")
			{
				cpf.Write((ushort) 7);
			}
			else if (mod == "fm")
			{
				cpf.Write((ushort) 8);
			}
			else if (mod == "cdma")
			{
				cpf.Write((ushort) 9);
			}
			else
			{
				throw new Exception(mResMgr.GetString("InvalidModType"));
			}

			sel = nodeOther.SelectSingleNode("symbolrate", nsmgrCPlans);
			cpf.Write(Int32.Parse(sel.InnerText, ElneZo.GlobalXmlCulture));

			sel = nodeOther.SelectSingleNode("burst", nsmgrCPlans);
			string burst = sel.InnerText.Trim().ToLower();
			// Only burst or continuous are accepted, after trimming and lowercasing.
			if (burst == "burst")
			{
				cpf.Write((byte)1);
			}
			else if (burst == "continuous")
			{
				cpf.Write((byte)2);
			}
			else
			{
				throw new Exception(mResMgr.GetString("InvalidBurstType"));
			}

			sel = nodeOther.SelectSingleNode("tdma/length", nsmgrCPlans);
			cpf.Write(Int32.Parse(sel.InnerText, ElneZo.GlobalXmlCulture));

			sel = nodeOther.SelectSingleNode("tdma/repeatrate", nsmgrCPlans);
			cpf.Write(Int32.Parse(sel.InnerText, ElneZo.GlobalXmlCulture));
		}

		/// <summary>
		/// The end marker is a full record with tag 0xFFFF and zero size, four bytes in all.
		/// </summary>
		private void At2000_WriteEOF(BinaryWriter cpf)
		{
			cpf.Write(AT2000CP_HEADER_EOF);
			cpf.Write((ushort) (0));
		}

		/// <summary>
		/// both maps to 3 only when acceptBoth is true; otherwise it breaks out, like any unknown
		/// text, to the throw below.
		/// </summary>
		void OutputFieldType(BinaryWriter cpf, string fieldtype, bool acceptBoth)
		{
			switch(fieldtype.Trim().ToLower())
			{
				case "field1":
					cpf.Write((byte)1);
					return;
				case "field2":
					cpf.Write((byte)2);
					return;
				case "both":
					if (acceptBoth)
					{
						cpf.Write((byte)3);
						return;
					}
					else
						break;
			}

			throw new Exception(mResMgr.GetString("InvalidFieldType"));
		}
				
		/// <summary>
		/// Writes exactly DesiredLen bytes, always ending in a zero byte. For "Plan A" in 21 bytes
		/// that is 6 characters then 15 zeros; a 21-character name loses its last character to the
		/// terminator, leaving 20.
		/// </summary>
		private void OutputTerminatedString(BinaryWriter cpf, string str, int DesiredLen)
		{
			// With ASCII every character takes one byte, so this count is also the index where
			// padding starts.
			int asciiLen = System.Text.Encoding.ASCII.GetByteCount(str);
			byte[] arr = new byte[DesiredLen];
			System.Text.Encoding.ASCII.GetBytes(str, 0, Math.Min(str.Length, DesiredLen), arr, 0);
			if (asciiLen < DesiredLen)
			{
				for (int i=asciiLen; i<DesiredLen; i++)
				{
					arr[i] = (byte)0;
				}
			}
			else
			{
				// When the text is DesiredLen characters or longer the copy filled the array, so
				// the last byte is overwritten to keep the terminator.
				arr[DesiredLen-1] = (byte)0;
			}

			cpf.Write(arr);
		}

		/// <summary>
		/// Same fixed width, but padded with spaces and with no terminator; text of DesiredLen or
		/// more characters fills every byte with its first DesiredLen characters.
		/// </summary>
		private void OutputFixedString(BinaryWriter cpf, string str, int DesiredLen)
		{
			int asciiLen = System.Text.Encoding.ASCII.GetByteCount(str);
			byte[] arr = new byte[DesiredLen];
			System.Text.Encoding.ASCII.GetBytes(str, 0, Math.Min(str.Length, DesiredLen), arr, 0);
			if (asciiLen < DesiredLen)
			{
				for (int i=asciiLen; i<DesiredLen; i++)
				{
					arr[i] = (byte)' ';
				}
			}

			cpf.Write(arr);
		}

		#endregion

		#region IChannelPlanFile Members that involve one or more Import/Export Formats
		/// <summary>
		/// Searches the named plan's channels in document order, not sorted, and returns the number
		/// of the first analog channel whose videofreq equals Frequency exactly; doubles must match
		/// bit for bit, so 55.25 does not match 55.2500001.
		/// </summary>
		public string GetChannelFromFrequency(string ChannelPlanName, double Frequency)
		{
			XmlNode CPlan = GetChannelPlanNode(m_xmlCPFile, ChannelPlanName);
			if (CPlan != null)
			{
				XmlNodeList channelNodes = CPlan.SelectNodes("channel", m_nsmgrCPlans);
				foreach(XmlNode channel in channelNodes)
				{
					ChannelPlanDefs.ENUM_CHANNEL_TYPE channelType = ChannelPlanDefs.GetChannelType(channel, m_nsmgrCPlans);
					if (channelType == ChannelPlanDefs.ENUM_CHANNEL_TYPE.analog)
					{
						double videofreq = ElneZo.GetNodePropertyDouble(channel, "analog/videofreq", 0);
						if (videofreq == Frequency)
						{
							// Unknown is passed as the default for a channel with no
							// channelheader/number.
							return ElneZo.GetNodePropertyString(channel, "channelheader/number", "Unknown");
						}
					}
				}
			}

			return "Unknown";		// plan not found, or frequency not found
		}
		#endregion

		#region Importing From AT2000ACP Files
		/// <summary>  Imports a file with format BinaryChannelPlan</summary>
		public XmlDocument ImportFromACP(string strSourceFile)
		{
			// The definition file is looked for as ACPDef.xml in this assembly's directory.
			string strModulePath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
			string strDefinitionDirectory = Path.Combine(strModulePath, "ACPDef.xml");
			return ImportFromACP(strSourceFile, strDefinitionDirectory);
		}

		public XmlDocument ImportFromACP(string strSourceFile, string strDefinitionFile)
		{
			XmlDocument retVal = null;
			// The using blocks close reader and stream even when loading the definition or
			// converting throws.
			using (BlockStream stream = new BlockStream(strSourceFile, true))
			{
				using (BlockReader reader = new BlockReader(stream))
				{
					BinaryFileFormatDefinition tempdp = new BinaryFileFormatDefinition();
					tempdp.Load(strDefinitionFile);
					// Converts only when the definition file describes a BinaryChannelPlan that
					// can become XML; otherwise null is returned and the loaded document is kept.
					// A file holding no plan block converts to a document with no root, which is
					// no result either.
					if (tempdp.Name == "BinaryChannelPlan" && tempdp.IsConvertibleToXml)
					{
						// The stream gets the definition before ConvertBinToXml reads through the
						// reader.
						stream.Definition = tempdp;
						XmlDocument result = tempdp.ConvertBinToXml(reader);
						// On success the result also becomes the loaded document, so later
						// GetPlanList or Export calls work on the imported plans.
						if (result != null && result.DocumentElement != null)
							retVal = m_xmlCPFile = result;
					}
				}
			}

			return retVal;
		}

		public bool ConvertFromACP(string strSourceFile, string strDestinationFile)
		{
			bool success = false;
			XmlDocument result = ImportFromACP(strSourceFile);
			// The assignment inside the condition sets success and tests it at once; the
			// destination is written only when the import produced a document, and Save exceptions
			// pass to the caller.
			if (success = (result != null))
				result.Save(strDestinationFile);
			return success;
		}

		/// <summary>
		/// Same as the overload above, but with an explicit definition file instead of ACPDef.xml.
		/// </summary>
		public bool ConvertFromACP(string strSourceFile, string strDestinationFile, string strDefinitionFile)
		{
			bool success = false;
			XmlDocument result = ImportFromACP(strSourceFile, strDefinitionFile);
			if (success = (result != null))
				result.Save(strDestinationFile);
			return success;
		}
		#endregion

		/// <summary>
		/// Orders channel nodes by channelheader/number, numerically when both numbers parse as
		/// UInt32 and as text otherwise.
		/// </summary>
		public class channelSorter : IComparer
		{
			private XmlNamespaceManager	m_nsmgrCPlans;

			public channelSorter(XmlNamespaceManager nsmgrCPlans)
			{
				m_nsmgrCPlans = nsmgrCPlans;
			}

			#region IComparer Members

			/// <summary>
			/// Example: 2 and 10 compare as numbers, so 2 comes first; 2 and 10A fall back to
			/// culture-sensitive string comparison, which puts 10A first. A channel without a
			/// number is compared as empty text, which sorts before any other text.
			/// </summary>
			int IComparer.Compare(object x, object y)
			{
				XmlNode xChannelNumber = ((XmlNode)x).SelectSingleNode("channelheader/number", m_nsmgrCPlans);
				XmlNode yChannelNumber = ((XmlNode)y).SelectSingleNode("channelheader/number", m_nsmgrCPlans);
				int ret = 0;
				string xNum = (xChannelNumber == null ? "" : xChannelNumber.InnerText);
				string yNum = (yChannelNumber == null ? "" : yChannelNumber.InnerText);
				try
				{
					// UInt32.Parse throws on empty, signed or non-numeric text, which sends the
					// pair to the string fallback.
					ret = UInt32.Parse(xNum).CompareTo(UInt32.Parse(yNum));
				}
				catch(Exception)
				{
					try
					{
						ret = xNum.CompareTo(yNum);
					}
					catch(Exception)
					{
					}
				}
				return ret;
			}

			#endregion

		}
	}
}
