/*
 * Maps one channel record of a channel plan onto fixed byte offsets of its storage block, and
 * pairs it with one type-specific sub-record. Loading reads the channel block first. It then uses
 * the stored type byte to choose an analog, digital or other sub-record and loads it from the same
 * reader, so the two blocks are expected back to back. Saving and cloning append the channel block
 * and then its sub-record, keeping that same order.
 */
using System;
using System.Text;
using static SystemFile.AvType;
using ObroTo.Storage;
using ObroTo.Attributes;


namespace SystemFile.ChannelPlan
{
	public class AvChannel : JalsaFenData
	{
		public enum DirectionType
		{
			Upstream = 0,
			Downstream = 1
		}
		
		public enum ChannelType
		{
			Unknown = -1,
			Analog = 6,
			Digital = 5,
			Other = 4
		}

		private JalsaFenData mChannel;		
		public AvChannel()
		{
		}
		public AvChannel(Encoding enc) : base(enc)
		{
		}

		/// <summary>
		/// Four alphanumeric characters.
		/// </summary>
		[Tip("Channel Number identifies the channel with the maximum of 4 alphanumeric characters."),
		 Modifier(typeof(string), @"", 1, 4),
		 Column("Number", 110, 1),Order(2)]
		public string Number
		{
			// Occupies offsets 4 through 13 (length 10) in TextEncoding, ending exactly where Name
			// begins at offset 14.
			get{return DataBlock.GetString (4L, 10, this.TextEncoding);}
			set{DataBlock.SetString (4L, value, 10, this.TextEncoding);}
		}
		
		/// <summary>
		/// 20 chars
		/// </summary>
		[Order(1),Modifier(typeof(string), @"", 1, 20)]
		public string Name
		{
			// Offset 14 plus length 42 ends at 56, which is where the type byte sits.
			get{return DataBlock.GetString (14L,42,this.TextEncoding);}
			set{DataBlock.SetString (14L,value,42,this.TextEncoding);}
		}

		/// <summary>
		/// AnalogCageChannel = 6; DigitalCageChannel = 5; OtherCageChannel = 4
		/// </summary>
		[Column("Type",100,2),Order(3),
			CaptionValueList(new String[]{"Analog","Digital","Other"},new object[]{ChannelType.Analog, ChannelType.Digital,ChannelType.Other})]
		public ChannelType Type
		{
			get
			{
				// The stored byte is 0, 1 or 2, not the enum's own numbers; for example, a stored
				// 1 reads as Digital, whose enum value is 5.
				switch (DataBlock.GetByte (56L))
				{
					case 0:
						return ChannelType.Analog;
					case 1:
						return ChannelType.Digital;
					case 2:
						return ChannelType.Other;
						default:
						return ChannelType.Unknown;
				}
			}
			set
			{
				switch (value)
				{
					case ChannelType.Analog:
						DataBlock.SetByte (56L, (byte)0);break;
					case ChannelType.Digital:
						DataBlock.SetByte (56L, (byte)1);break;
					case ChannelType.Other:
						DataBlock.SetByte (56L, (byte)2);break;
					// Unknown, or any value outside the three named types, is written as 2, so it
					// reads back as Other.
					default :
						DataBlock.SetByte (56L, (byte)2);break;
				}
			}
		}

		[Order(5), 
		CaptionValueList(new string[]{"Upstream", "Downstream"},new object[]{DirectionType.Upstream,DirectionType.Downstream})]
		public DirectionType Direction
		{
			get
			{
				// The raw byte is cast directly, so 0 is Upstream and 1 is Downstream; any other
				// byte gives an unnamed enum value.
				return (DirectionType)DataBlock.GetByte(57L);
			}
			set
			{
				DataBlock.SetByte (57L, (byte)value);
			}
		}

		[Caption("Full Scan Used"), Order(6),
		 CaptionValueList(new String[]{"No","Yes"}, new object[]{false,true})]
		public bool UseFullScan
		{
			get{return DataBlock.GetBool(58);}
			set{DataBlock.SetBool (58, value);}
		}
		[Caption("Mini Scan Used"), Order(7),
		 CaptionValueList(new String[]{"No","Yes"}, new object[]{false, true})]
		public bool UseMiniScan
		{
			get{return DataBlock.GetBool (59);}
			set{DataBlock.SetBool (59, value);}
		}

		[Order(4),
		 CaptionValueList(new String[]{"No","Yes"}, new object[]{false, true})]
		public bool Active
		{
			get{return DataBlock.GetBool (60L);}
			set{DataBlock.SetBool (60L, value);}
		}


		[CaptionValueList(new String[]{"CM","AT"}, new object[]{ModelType.CM,ModelType.AT}),
		 Order(8)]
		public ModelType Model
		{
			get{return (ModelType)DataBlock.GetByte (61L);}
			set{DataBlock.SetByte (61L, (byte)value);}
		}
		
		[Order(9), Visible(false, true)]
		public JalsaFenData Channel
		{
			// Held only in memory: LoadChild fills it and SaveChild writes it as its own block.
			get{return mChannel;}
			set{mChannel = value;}
		}

		[Visible(false)]
		public override BlockType BlockType
		{
			get{return BlockType.Channel;}
		}

		protected override void LoadChild(BlockReader br)
		{
			// Type is read from the block that the base Load or StartLoad has just set, so this
			// must run after mBlock is assigned. An Unknown type creates no sub-record and leaves
			// mChannel unchanged.
			switch (Type)
			{
				case ChannelType.Analog:
					mChannel = new AvChannelAnalog();
					((AvChannelAnalog)mChannel).Load (br);break;
				case ChannelType.Digital:
					mChannel = new AvChannelDigital();
					((AvChannelDigital)mChannel).Load (br);break;
				case ChannelType.Other:
					mChannel = new AvChannelOther();
					((AvChannelOther)mChannel).Load (br);break;
			}
		}

		protected override void SaveChild(BlockStream bs)
		{
			// Save calls this after the channel block has been appended, so the sub-record block
			// follows it directly. A channel with no sub-record writes only its own block.
			if (mChannel != null)
			{
				mChannel.Save (bs);
			}
		}

		public override JalsaFenData CreateNewInstance()
		{
			return new AvChannel(this.TextEncoding);
		}

		public override JalsaFenData Clone(JalsaFenData sdOld, bool recursive, BlockStream bs)
		{
			// The base appends a copy of this block to bs first. The sub-record clone is appended
			// after it, reusing the target's existing sub-record when there is one.
			sdOld = base.Clone (sdOld, recursive, bs);
			if (this.mChannel != null)
			{
				((AvChannel)(sdOld)).mChannel = this.mChannel.Clone (((AvChannel)sdOld).mChannel, recursive, bs);
			}
			return sdOld;
		}

		public override string ToString()
		{
			return this.Number;
		}
	}
}
