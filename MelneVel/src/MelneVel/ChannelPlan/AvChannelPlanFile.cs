/*
 * Reads and writes a channel plan file, whose header block holds the plan count and the current
 * plan's name and has the plan blocks as children. Loading first finds a format definition:
 * ACPDef.xml in the current directory, then in the application directory, then the embedded
 * resource. It then fills ChannelPlans and sets CurrentChannelPlanIndex to the plan whose name
 * matches. Save and CreateChannelPlanFile write the same header and append each plan, and
 * CreateChannelPlanFile loads that stream back into a new object.
 */
using System;
using System.Text;
using ObroTo.Storage;

namespace MelneVel.ChannelPlan
{
	public class AvChannelPlanFile
	{
		public AvChannelPlan[] ChannelPlans = null;
		private string mCurrentChannelPlanName = "";
		private int mCurrentChannelPlanIndex = -1;

		public AvChannelPlanFile()
		{
		}

		public int CurrentChannelPlanIndex
		{
			get { return mCurrentChannelPlanIndex; }
			set { mCurrentChannelPlanIndex = value; }
		}

		public string CurrentChannelPlanName
		{
			get { return mCurrentChannelPlanName; }
			set { mCurrentChannelPlanName = value; }
		}

		/// <summary>
		/// Returns null when the resource can't be read, since exceptions are swallowed. The
		/// resource name is the assembly's FullName up to the first comma, plus
		/// ".Resource_Files.ACPDef.xml".
		/// </summary>
		public static string GetACPDefFromManifest()
		{
			System.IO.Stream strACPDef = null;
			string strOut = null;
			System.IO.StreamReader strReader = null;
			try
			{
				System.Reflection.Assembly assembly = System.Reflection.Assembly.GetExecutingAssembly();
				string strAss = assembly.FullName;
				if (strAss.IndexOf(",") > 0)
					strAss = strAss.Substring(0, strAss.IndexOf(","));
				strACPDef = assembly.GetManifestResourceStream(strAss + ".Resource_Files.ACPDef.xml");
				strReader = new System.IO.StreamReader(strACPDef);
				strOut = strReader.ReadToEnd();
			}
			catch (Exception)
			{
			}
			finally
			{
				if (strReader != null)
					strReader.Close();
				if (strACPDef != null)
					strACPDef.Close();
			}
			return strOut;
		}

		public bool Load(string FileName)// throws Exception 
		{
			BlockStream bs = new BlockStream(FileName, true);
			return LoadFromBlockStream(bs);
		}

		public bool LoadFromBlockStream(BlockStream bs)
		{
			string ACPDefFile = "ACPDef.xml";
			if (System.IO.File.Exists(ACPDefFile) == false)
			{	//Check for ACPDef.xml in the path of the module.
				ACPDefFile = ObroTo.BrinoTro.GetApplicationPathFromCurrentModule() + System.IO.Path.DirectorySeparatorChar + ACPDefFile;
			}
			if (System.IO.File.Exists(ACPDefFile) == true)
			{
                bs.Definition = new BinaryFileFormatDefinition(ACPDefFile);
			}
			else
			{
                bs.Definition = new BinaryFileFormatDefinition();
				if (!bs.Definition.LoadXml(GetACPDefFromManifest()))
					return false;
			}
            // The index is reset so that an old value doesn't outlive a reload; it stays -1 when
            // no name matches.
            CurrentChannelPlanIndex = -1;
			BlockReader br = new BlockReader(bs);
			if (bs.Type == FileTypes.ChannelPlanFile)
			{
				Block b = br.GetFirstBlock();
				// The plan count is read as a UInt16 at offset 4 and the current name as a 21-byte
				// string at offset 6, as Save writes them.
				UInt16 NoOfCP = b.GetUInt16(4);
                CurrentChannelPlanName = b.GetString(6, 21);
				ChannelPlans = new AvChannelPlan[NoOfCP];
				Block[] arrBlocks = b.Childs;
				for (int i = 0; i < NoOfCP; i++)
				{
					try
					{
						ChannelPlans[i] = new AvChannelPlan();
						// A missing or wrongly typed child leaves an empty plan in its slot, and
						// exceptions are ignored so that later plans still load.
						if (arrBlocks[i] != null && arrBlocks[i].Type == AvChannelPlan.GetBlockType())
						{
							ChannelPlans[i].LoadFromBlock(arrBlocks[i]);
                            // When several plans share the name, the last one wins.
                            if (ChannelPlans[i].Name == CurrentChannelPlanName)
                            {
                                CurrentChannelPlanIndex = i;
                            }
						}
					}
					catch { }
				}
				return true;
			}
			return false;
		}

		public void Save(string FileName)// throws Exception 
		{
			BlockStream bs = new BlockStream((UInt16)FileTypes.ChannelPlanFile, (UInt16)3, (UInt16)0);
			// The header block is type 1, with 2 + 21 = 23 data bytes for the count and the name.
			Block b = bs.AppendNewBlock((UInt16)1, (UInt16)(2 + 21));
			b.SetUInt16(4, (UInt16)ChannelPlans.Length);
			b.SetString(6, CurrentChannelPlanName, 21);
			for (int i = 0; i < ChannelPlans.Length; i++)
			{
				ChannelPlans[i].SaveToBlockStream(bs);
			}
			bs.SaveAs(FileName);
			bs.Close();

		}

        public static AvChannelPlanFile CreateChannelPlanFile(AvChannelPlan[] arrChannelPlan, string CurrentChannelPlanName)
        {
            BlockStream bs;
            bs = new BlockStream((UInt16)FileTypes.ChannelPlanFile, (UInt16)3, (UInt16)0);
            Block b = bs.AppendNewBlock((UInt16)1, (UInt16)(2 + 21));
            b.SetUInt16(4, (UInt16)arrChannelPlan.Length);
            b.SetString(6, CurrentChannelPlanName, 21);
            for (int i = 0; i < arrChannelPlan.Length; i++)
            {
                arrChannelPlan[i].SaveToBlockStream(bs);
            }
            AvChannelPlanFile objACP = new AvChannelPlanFile();
            // The returned plans are fresh objects rebuilt from the serialized blocks, not the
            // ones passed in.
            objACP.LoadFromBlockStream(bs);
            return objACP;
        }
    }
}
