/*
 * Exposes one channel plan held in a storage Block. The name, description, author and country code
 * sit as fixed-size strings back to back in the block's data, followed by a 16-bit channel count
 * at offset 161. LoadFromBlock keeps the block and builds an AvChannel for each child block, up to
 * that count. SaveToBlockStream writes a copy of the block, then the channel blocks, to a
 * BlockStream. Every property except NewChannelPlan and Channels uses the kept block, so
 * LoadFromBlock must run first.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using ObroTo.Storage;

namespace MelneVel.ChannelPlan
{
	// Class to read and write one channel plan from a BlockStream
	public class AvChannelPlan
	{
		private Block mBlock;
		private bool mNewChannelPlan = false;
		public AvChannel[] mChannels = null;

		public AvChannelPlan()
		{

		}

		/// <summary>
		/// Name spans 21 bytes from offset 4, so Description starts at 4 + 21 = 25; the later
		/// fields follow the same pattern up to 161.
		/// </summary>
		[ObroTo.Attributes.Modifier(typeof(string), "", 1, 20)]
		public string Name
		{
			set
			{
				mBlock.SetString(4, value, 21);
			}
			get
			{
				return mBlock.GetString(4, 21);
			}
		}

		[ObroTo.Attributes.Modifier(typeof(string), "", 1, 100)]
		public string Description
		{
			set
			{
				mBlock.SetString(25, value, 101);
			}
			get
			{
				return mBlock.GetString(25, 101);
			}
		}

		[ObroTo.Attributes.Modifier(typeof(string), "", 1, 30)]
		public string Author
		{
			set
			{
				mBlock.SetString(126, value, 31);
			}
			get
			{
				return mBlock.GetString(126, 31);
			}
		}

		[ObroTo.Attributes.Modifier(typeof(string), "", 1, 3)]
		public string CountryCode
		{
			set
			{
				mBlock.SetString(157, value, 4);
			}
			get
			{
				return mBlock.GetString(157, 4);
			}
		}

		[ObroTo.Attributes.Visible(false)]
		public UInt16 NumberOfChannels
		{
			set
			{
				mBlock.SetUInt16(161, value);
			}
			get
			{
				return mBlock.GetUInt16(161);
			}
		}

		[ObroTo.Attributes.Visible(false)]
		public bool NewChannelPlan
		{
			get { return mNewChannelPlan; }
			set { mNewChannelPlan = value; }
		}

		[ObroTo.Attributes.Visible(false, false)]
		public AvChannel[] Channels
		{
			get { return mChannels; }
			set { mChannels = value; }
		}

		public static UInt16 GetBlockType()
		{
			return 2;
		}

		public virtual void LoadFromBlock(Block ChannelPlanBlock)
		{
			mBlock = ChannelPlanBlock;
			// Slots past the number of child blocks stay null; for example, a count of 5 with 3
			// children leaves Channels[3] and Channels[4] null.
			Channels = new AvChannel[NumberOfChannels];
			Block[] arrBlock = ChannelPlanBlock.Childs;
			for (int i = 0; i < NumberOfChannels && i < arrBlock.Length; i++)
			{
				Channels[i] = new AvChannel();
				Channels[i].LoadFromBlock(arrBlock[i]);
			}
		}

		public virtual void SaveToBlockStream(BlockStream bs)
		{
			// The copy gets plan block type 2 and the same data length, so every field keeps its
			// offset.
			Block b = bs.AppendNewBlock(GetBlockType(), mBlock.DataLength);
			mBlock.CopyTo(b);
			UInt16 saved = 0;
			// Loops to the stored count, so Channels needs at least that many entries; null
			// entries are skipped and left out of the count.
			for (int i = 0; i < NumberOfChannels; i++)
			{
				if (Channels[i] != null)
				{
					Channels[i].SaveToBlockStream(bs);
					saved++;
				}
			}
			// The saved count is the number of channel blocks that follow, so reading finds
			// the next plan after them.
			b.SetUInt16(161, saved);
		}
	}
}
