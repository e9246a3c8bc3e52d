/*
 * Represents a system record whose own block holds a 42-byte name from offset 4 and three 16-bit
 * child counts at 46, 48 and 50, followed in the stream by child blocks. Loading reads one channel
 * plan, then as many location, simple-channel and setup blocks as the stored counts give, in that
 * order. Saving sets the counts in InitSave and writes the children in the same order in
 * SaveChild, so counts and written blocks must agree for a later load to line up.
 */
using System;
using System.Collections;
using ObroTo.Attributes;
using ObroTo.Storage;
using static SystemFile.AvType;

namespace SystemFile
{	
	public class JalsaFen : JalsaFenData
	{
		#region Private Variables

		private JalsaFenData mChannelPlan;
		/// <summary>
		/// Items are untyped, and LoadChild, SaveChild and Clone cast them to their record types,
		/// so an item of another type throws an invalid cast at save time.
		/// </summary>
		private ArrayList mLocations = new ArrayList();
		private ArrayList mSimpleChannels = new ArrayList();
		private ArrayList mSetups = new ArrayList();

		#endregion Private Variables

		#region Public Constructors

		public JalsaFen()
		{
		}

		public JalsaFen(System.Text.Encoding enc) : base(enc)
		{
		}

		#endregion

		#region Public Properties

		public string Name
		{
			get {return DataBlock.GetString(4, 42, TextEncoding);}
			set {DataBlock.SetString(4, value, 42, TextEncoding);}
		}
		
		[Visible(false, false)]
		public SystemFile.ChannelPlan.AvChannelPlan ChannelPlan
		{
			get {return (SystemFile.ChannelPlan.AvChannelPlan)mChannelPlan;}
			set {mChannelPlan = value;}
		}
		
		[Visible(false, false)]
		public ArrayList Locations
		{
			get {return mLocations;}
			set {mLocations = value;}
		}
		
		[Visible(false, false)]
		public ArrayList SimpleChannels
		{
			get {return mSimpleChannels;}
			set {mSimpleChannels = value;}
		}

		[Visible(false, false)]
		public ArrayList Setups
		{
			get {return mSetups;}
			set {mSetups = value;}
		}
		
		[Visible(false)]
		public override BlockType BlockType {get {return BlockType.System;}}

		#endregion Public Properties

		#region Protected/Private Methods

		protected override void LoadChild(BlockReader br)
		{
			// A plan is read before any counted child, which is why SaveChild writes an empty plan
			// block when none is set.
			mChannelPlan = new SystemFile.ChannelPlan.AvChannelPlan(TextEncoding);
			(mChannelPlan as SystemFile.ChannelPlan.AvChannelPlan).Load(br);
			
			mLocations.Clear();
			// Locations are read first although their count is stored last at 50; the reading
			// order must mirror SaveChild, not the order of the count fields.
			ushort count = DataBlock.GetUInt16(50);
			for (int i=0; i<count; i++)
			{
				mLocations.Add(new SystemFile.AvLocation(TextEncoding));
				((SystemFile.AvLocation)mLocations[i]).Load(br);
			}
			
			mSimpleChannels.Clear();
			count = DataBlock.GetUInt16(48);
			for (int i=0; i<count; i++)
			{
				mSimpleChannels.Add(new AvSimpleChannel(TextEncoding));
				((AvSimpleChannel)mSimpleChannels[i]).Load(br);
			}
			
			mSetups.Clear();
			count = DataBlock.GetUInt16(46);
			for (int i=0; i<count; i++)
			{
				mSetups.Add(new AvSetup(TextEncoding));
				((AvSetup)mSetups[i]).Load(br);
			}
		}

		protected override void InitSave()
		{
			// A null list counts as 0, matching SaveChild, which writes no blocks for it; lists
			// longer than 65535 items do not fit the 16-bit field.
			int count = (mSetups == null)?0:mSetups.Count;
			DataBlock.SetUInt16(46, (UInt16)count);

			count = (mSimpleChannels == null)?0:mSimpleChannels.Count;
			DataBlock.SetUInt16(48, (UInt16)count);

			count = (mLocations == null)?0:mLocations.Count;
			DataBlock.SetUInt16(50, (UInt16)count);
		}
		
		protected override void SaveChild(BlockStream bs)
		{
			// A missing plan is written as an empty plan block of 380 data bytes and no channels,
			// as LoadChild always expects one on reading.
			if (mChannelPlan != null && mChannelPlan.DataBlock != null)
				(mChannelPlan as SystemFile.ChannelPlan.AvChannelPlan).Save(bs);
			else
				bs.AppendNewBlock((ushort)BlockType.ChannelPlan, 380);
			
			if (mLocations != null)
			{
				for (int i=0; i<mLocations.Count; i++)
					((SystemFile.AvLocation)mLocations[i]).Save(bs);
			}
			
			if (mSimpleChannels != null)
			{
				for (int i=0; i<mSimpleChannels.Count;i++)
					((AvSimpleChannel)mSimpleChannels[i]).Save(bs);
			}
			
			if (mSetups != null)
			{
				for (int i=0; i<mSetups.Count; i++)
					((AvSetup)mSetups[i]).Save(bs);
			}
		}
		#endregion Protected/Private Methods
		
		public override JalsaFenData CreateNewInstance()
		{
			return new JalsaFen(TextEncoding);		
		}

		public override JalsaFenData Clone(JalsaFenData sdOld, bool recursive, BlockStream bs)	
		{
			// With recursive false only the base copy is made; otherwise the plan is cloned into
			// the target's existing plan, or set to null when absent or without a data block, and
			// each list is rebuilt by CloneArray.
			sdOld = base.Clone (sdOld, recursive, bs);
			
			// A channel plan that was never set is copied as null.
			if (!recursive)
				return sdOld;
			
			(sdOld as JalsaFen).mChannelPlan = (mChannelPlan == null || mChannelPlan.DataBlock == null) ? null : mChannelPlan.Clone((sdOld as JalsaFen).mChannelPlan, recursive, bs);
			(sdOld as JalsaFen).mLocations = JalsaFenData.CloneArray(mLocations, recursive, bs);
			(sdOld as JalsaFen).mSimpleChannels = JalsaFenData.CloneArray(mSimpleChannels, recursive, bs);
			(sdOld as JalsaFen).mSetups = JalsaFenData.CloneArray(mSetups, recursive, bs);
			
			return sdOld;
		}
	}
}
