/*
 * Base for records that each wrap one storage block, found by a block type id. Its hooks let
 * subclasses load and save dependent records immediately after their own block.
 */
using System;
using System.Text;
using System.Collections;
using static SystemFile.AvType;
using ObroTo.Attributes;
using ObroTo.Storage;

namespace SystemFile
{
	public class JalsaFenData
	{
		private Block mBlock;
		/// <summary>
		/// The parameterless constructor sets this to UTF-16 little-endian with a byte order mark.
		/// </summary>
		private Encoding mEncoding;
		public JalsaFenData() : this(new UnicodeEncoding(false,true))
		{
		}
		public JalsaFenData(Encoding enc)
		{
			this.mEncoding = enc;
		}
		
		[Visible(false, false)]
		public Encoding TextEncoding 
		{
			get{return mEncoding;}
			set{mEncoding = value;}
		}

		[Visible(false, false)]
		public Block DataBlock
		{
			get{return mBlock;}
			set{mBlock = value;}
		}

		[Visible(false)]
		public virtual BlockType BlockType
		{
			get{return BlockType.None;}
		}

		public void StartLoad(BlockReader br)
		{
			// StartLoad takes the first block of this type, while Load below takes the next one,
			// so repeated Load calls walk through successive records.
			mBlock = br.GetFirstMatchingBlock((ushort)this.BlockType);
			if (mBlock != null) LoadChild (br);
		}

		public void Load(BlockReader br)
		{
			mBlock = br.GetNextMatchingBlock((ushort)this.BlockType);
			if (mBlock != null) LoadChild (br);
		}

		protected virtual void LoadChild(BlockReader br)
		{
		}

		protected virtual void InitSave()
		{
		}
		public void Save(BlockStream bs)
		{
			// A record that was never loaded has no block and writes nothing.
			if (DataBlock == null) return ;
			InitSave ();
			// A new block of the same data length is appended and filled before SaveChild runs, so
			// a parent always precedes its children in the stream.
			Block newBlock = bs.AppendNewBlock((ushort)this.BlockType,mBlock.DataLength);
			mBlock.CopyTo (newBlock);
			SaveChild (bs);
		}

		protected virtual void SaveChild(BlockStream bs)
		{
		}

		public virtual JalsaFenData CreateNewInstance()
		{
			return new JalsaFenData(this.TextEncoding);
		}

		public virtual JalsaFenData Clone(JalsaFenData sdOld, bool recursive, BlockStream bs)
		{
			if (sdOld == null)
			{
				// With no target, CreateNewInstance makes a fresh instance of the runtime type.
				sdOld = this.CreateNewInstance ();
			}
			Block newBlock = bs.AppendNewBlock((ushort)this.BlockType,mBlock.DataLength);
			mBlock.CopyTo (newBlock);
			sdOld.DataBlock = newBlock;
			return sdOld;
		}

		public static ArrayList CloneArray(ArrayList aSource, bool recursive,BlockStream bs)
		{
			ArrayList aNew = new ArrayList ();
			for (int i=0; i<aSource.Count; i++)
			{
				// Each element is cloned into a new instance, and its block is appended to bs in
				// list order.
				aNew.Add (((JalsaFenData)aSource[i]).Clone(null,recursive,bs));
			}
			return aNew;
		}

	}
}
