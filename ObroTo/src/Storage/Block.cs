using System;
using System.ComponentModel;
using System.Collections;

namespace ObroTo.Storage
{	
	[TypeConverter(typeof(ExpandableObjectConverter))]
	public class Block : StreamParser, IDisposable
	{
		private BinaryBlockFormat mDefinition = null;
		private bool mOwnStream = false;

		/// <summary>
		/// Block representation constructor.
		/// </summary>
		/// <param name="source">Source stream, that must be entirely made of blocks</param>
		public Block(System.IO.Stream source) : base(source)
		{
		}

		/// <summary>
		/// Block representation constructor.
		/// </summary>
		/// <param name="source">Source stream, that must be entirely made of blocks</param>
		/// <param name="offset">Begining of the block within the source stream</param>
		public Block(System.IO.Stream source, long offset) : base(source, offset)
		{
		}

		public static int HeaderLength
		{
			get {return 4;}
		}

		/// <summary>
		/// Read from the header at bytes 2-3. The total block size is this plus the 4-byte header.
		/// </summary>
		public UInt16 DataLength
		//longueur reelle de la data en opposition a la longueur du bloc qui est:
			//la data contenue dans le bloc à partir de l'offset MAIS +
		{
			get {return GetUInt16(2);}
		}

		public long Position
		{
			get {return Offset;}
		}
		
		public override long Length
		{
			// With a data length of 10, Length is 14 and the next block starts at Offset + 14.
			get {return this.GetUInt16(2) + HeaderLength;}
		}

		public UInt16 Type
		{
			get {return GetUInt16(0);}
			set {SetUInt16(0, value);}
		}

		public bool IsDefined
		{
			get {return (Definition != null);}
		}

		public BinaryBlockFormat Definition
		{
			get 
			{
				// A definition set explicitly takes priority. Otherwise it is looked up by Type on
				// every call and is never cached.
				BinaryBlockFormat dMod = mDefinition;
				if(dMod == null)
				{
					if (this.Source is BlockStream)
					{
						BlockStream pBlockStream = (BlockStream)Source;
						BinaryFileFormatDefinition defFile = pBlockStream.Definition;
						if (defFile != null)
						{
							dMod = defFile.GetBlockFormatFromType(this.Type);
						}
					}
				}
	
				return dMod;
			}
			set 
			{
				mDefinition = value;
			}
		}

		public Hashtable Properties
		{

			get
			{
				Hashtable dbProperties = null;

				BinaryBlockFormat dbDef = this.Definition;
				if (dbDef != null)
				{
					dbProperties = dbDef.GetBlockProperties(this);
				}

				return dbProperties;
			}
		}

		public bool IsEndOfFileBlock
		{
			get {return (Type == 0xFFFF);}
		}

		// pour savoir le type de fileLenght d'une logging 
		// nous ne pouvons pas le definir dans le fichier xml dans le fichier XML
		private int ChildCountFieldLength
		{
			get 
			{
				int iLength = 2;
                if (this.Source is BlockStream)
				{
					BlockStream pBlockStream = (BlockStream) Source;
                    if (pBlockStream.Type == FileTypes.DataLoggingFile && this.Type == 0x1)
                    {
                        iLength = 4;
                    }
				}
				return iLength;
			}
		}
		public int ChildCount
		{
            // par rapport la version d'avant j'ai decide de ne pas raisonner par rapport au type de fichier
            // puisque le ChildCount depend des info de la definition xml et si la definition est renseignes correctement pour les fichiers datalog
            // on obtiendra les bonnes valeurs
			get 
			{
				int retVal = 0;

				BinaryBlockFormat dbDefinition = this.Definition;
				if (dbDefinition != null) 
				{
					switch (dbDefinition.Morphology)
					{
						case BlockMorphologies.Container:
							object objValue = dbDefinition.GetBlockPropertyValue(dbDefinition.ReferenceFieldName, this);
							// The count field may be a UInt16 or a UInt32, so the boxed value is
							// unboxed by its exact type; any other type throws.
							retVal = ((objValue.GetType() == typeof(UInt16)) ? (UInt16)objValue : (int)(UInt32)objValue);
							break;

						case BlockMorphologies.Composite:
							retVal = 1;
							break;
					}

				}
				else
				{
					if(this.IsContainer())
					{
						int iFieldLength = ChildCountFieldLength;
						// The count sits at the end of the block. With Length 14 and a 2-byte
						// field it is read at offset 12.
						UInt16 uiDcountFieldPosNT = (UInt16)(Length-iFieldLength);
						switch(iFieldLength)
						{
							case 2:{retVal = GetUInt16(uiDcountFieldPosNT);break;}
							case 4:{retVal = (int)GetUInt32(uiDcountFieldPosNT);break;}
						}
					}
					else if(IsComposite())
					{
						retVal = 1;
					}
				}

				
		
				return retVal;
			}
		}

		[Browsable(false)] 
		public Block ComplementaryBlock
		{
			get
			{
				Block pBlock = null;
				// The complementary block is the block that directly follows a composite one.
				if(IsComposite())
				{
					using(BlockReader wBlkRdr =new BlockReader(this.Source))
					{
						wBlkRdr.GetBlockAtPosition(Position, Type);
						pBlock = wBlkRdr.GetNextBlock();
					}
				}

				return pBlock;
			}
		}
		
		[Browsable(false)] 
		public Block[] Childs
		{
			get 
			{
				Block[] bsChilds = null;
				int iChildCount = ChildCount;

				if (iChildCount > 0)
				{
					// chaque enfant occupe au moins un entete de bloc apres le bloc en cours
					long lMaxChildCount = (Source.Length - Position - Length) / HeaderLength;
					if (iChildCount > lMaxChildCount)
					{
						throw new StorageException("Childs_get: Invalid file. (Child count exceeds stream length)");
					}

					bsChilds = new Block[iChildCount];
					BlockReader wBlkRdr = new BlockReader(this.Source);
					wBlkRdr.GetBlockAtPosition(this.Position, this.Type);

					for(int i=0;i<iChildCount;i++)
					{
						Block wBlock;
						if (i == 0)
						{
							wBlock = wBlkRdr.GetNextBlock();
						}
						else
						{
							// After the first child, siblings are reached by skipping each
							// previous child's whole subtree.
							wBlock = wBlkRdr.GetNextSiblingBlock();
						}

						if (wBlock == null)
						{
							throw new StorageException("Childs_get: Invalid file. (Next slibing block not found)");
						}

						bsChilds[i] = wBlock;
					}
				}

				return bsChilds;
			}
		}


		/// <summary>
		/// Copy the current block into another block
		/// </summary>
		/// <param name="dest"></param>
		public void CopyTo(Block dest)
		//copier le bloc dans un autre...
		{
			byte[] bsData = this.Read(0, this.Length);
			dest.Write(bsData, 0, bsData.Length);
		}


        public Block FromFileOffset(string filePath, long offset, ushort expectedBlockType)
        {
            Block result = null;
            using (BlockStream bs = new BlockStream(filePath, false))
            {
                using (BlockReader br = new BlockReader(bs))
                {
                    Block block = br.GetBlockAtPosition(offset, expectedBlockType);
                    if (block != null)
                    {
                        // The block is copied into a new in-memory stream owned by the result, so
                        // it stays usable after the file is closed. Dispose then closes that
                        // stream.
                        BlockStream bs2 = new BlockStream(bs.MagicNumber, bs.Version, bs.Revision);
                        long dataPosition = bs2.AppendingPosition;
                        bs2.AppendBlock(block);
                    
                        result = new Block(bs2, dataPosition);
                        result.mOwnStream = true;
                    }
                }
            }
            return result;
        }



		

		private void SetBlockDataLength(UInt16 value)
		{
			//on ecrit la nouvelle longueur de la data dans l'entete du bloc
			SetUInt16(2, value);
		}

		

		public byte[] GetContent()
		{
			byte[] btblockData = this.Read(0, this.Length);
			return btblockData;
		}



		public bool IsComposite()
		{
			bool bl = false;

			BinaryBlockFormat dfmt = this.Definition;
			if(dfmt != null)
			{
				//si le bloc definition existe on peut le savoir
                bl = (dfmt.Morphology == BlockMorphologies.Composite);
			}
			else if (this.Source is BlockStream)
			{
				BlockStream pBlockStream = (BlockStream)this.Source;
                switch (pBlockStream.Type)
				{
                    case FileTypes.AlarmStoreFile:
						if (this.Type == 0x2)
							bl = true;
						break;
                    case FileTypes.ChannelPlanFile:
						if (this.Type == 0x3)
							bl = true;
						break;
				}
			}

			return bl;
		}

		private bool IsContainer()
		{
			bool bl = false;

			BinaryBlockFormat dfmt = this.Definition;
			if(dfmt != null)
			{
				//si le bloc definition existe on peut le savoir
				bl = (dfmt.Morphology == BlockMorphologies.Container);
			}
			else if (this.Source is BlockStream)
			{
				BlockStream pBlockStream = (BlockStream)this.Source;

				switch (pBlockStream.Type)
				{
                    case FileTypes.HardwareConfigFile:
						switch (this.Type)
						{
							case 0x1:
							case 0x2:
								bl = true;
								break;
                            // pour hardwareConfigFile on n'a pas besoin de s'occuper des autres bl car on ne passera jamais par ces petits codes la
                            // car la définition xml des fichiers extraires de la station est bien faite
						}
						break;
                    case FileTypes.AlarmStoreFile:
						if (this.Type == 0x1)
							bl = true;
						break;
                    case FileTypes.PerformanceMonitoringFile:
                    case FileTypes.IngressMonitoringFile:
                        // le fichier d'ingress est un sous ensemble de fichier de perf
                        switch (this.Type)
                        {
                            case 0x1:
                            case 0x4:
                            case 0x5:
                            case 0x7:
                            case 0x8:
                            case 0x9:
                                bl = true;
                                break;
                            case 0x2:
                                // pour le fichier d'ingress les blocs ayant ce type n'ont pas d'enfant
                                if (pBlockStream.Type != FileTypes.IngressMonitoringFile)
                                    bl = true;
                                break;
                        }
                        break;
                    case FileTypes.DataLoggingFile:
						switch (this.Type)
						{
							case 0x1:
							case 0x2:
								bl = true;
								break;
						}
						break;
				}
			}

			return bl;
		}

		public string GetHexaContent(int iLineWidth)
		{
			string strResult ="";
			long iLength = Length;

			int iNbOctetLu = 0;
			long i = 0;
			while (i < iLength)
			{
				int j = 0;
				for (; j + i < iLength && j < iLineWidth; j++)
				{
					// The cast to ushort wraps for blocks longer than 65535 bytes.
					strResult += string.Format("{0:X02} ", GetByte((ushort)(i + j)));
				}
				iNbOctetLu = j;
				if (i + j < iLength)
				{
					strResult += "\r\n";
				}
				i += iNbOctetLu;
			}
			return strResult;
		}


		public override void Write(byte[] data, long position, int length, WriteModes mode)
		{
			if(position < 0)
			{
				//si la position se place avant le debut du bloc
				throw new StorageException("Block.Write: Cannot write before the begining of the block");
			}

			// Replace writes must stay within this block so they cannot overrun the following
			// blocks.
			if((mode != WriteModes.Insert) && ((position + length) > Length))
			{
				//Si l'operation de replacement depasse la longuer du block
				throw new StorageException("Block.Write: Cannot write over next blocks");
			}

			base.Write(data, position, length, mode);

			//Si on a fait un insert, c'est que on a modifié la longueur du bloc donc il faut ecrire sa longueur
			if(mode == WriteModes.Insert)
			{
				//on ecrit la nouvelle longueur de la data dans l'entete du bloc
				SetBlockDataLength((UInt16)(length + Length - HeaderLength));
			}
		}

        # region IDisposable Members

        public void Dispose()
        {
            if (mOwnStream && (mSource != null))
            {
                mSource.Close();
                mSource = null;
            }
        }

        #endregion
    }
}
