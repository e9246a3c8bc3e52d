using System;
using System.Xml;
using System.Text;
using System.Collections;
using ObroTo.Xml;

namespace ObroTo.Storage
{
	/// <summary>
	/// Definition d'un fichier binaire
	/// IsConvertibleToXml tells you if you can convert a binary file of this format to an XmlDocument
	/// To convert a binary file to an XmlDocument you can pass a BlockReader to the method ConvertBinToXml
	/// </summary>
	public class BinaryFileFormatDefinition : XmlDocument
	{
		//*************************************
		//** attributes
		//*************************************
		private XmlNode mRoot = null;
		/// <summary>
		/// Filled by LoadBlockFormats; stays null until a definition loads, so both lookups then
		/// return null.
		/// </summary>
		private BinaryBlockFormat[] mBlocs = null;
		private string mstrName = "";
		private UInt16 muiType = 0;
		private XmlConvertInfo mXmlInfo = null;

		//*************************************
		//** constructor
		//*************************************
		public BinaryFileFormatDefinition() 
		{
		}

		/// <summary>
		/// Load reports failure through its return value only, so a bad file still yields an
		/// instance with no blocks.
		/// </summary>
		public BinaryFileFormatDefinition(string FileName) 
		{
			Load(FileName);
		}


		//*************************************
		//** Accessors
		//*************************************
		public BinaryBlockFormat this[string strBlockName]
		{
			get
			{
				return GetBlockFormatFromName(strBlockName);
			}
		}

		public BinaryBlockFormat this[UInt16 uiType]
		{
			get
			{
				return GetBlockFormatFromType(uiType);
			}
		}

		public string Name
		{
			get { return mstrName; }
		}

		public UInt16 Type
		{
			get { return muiType; }
		}

		public bool IsConvertibleToXml
		{
			get {return (mXmlInfo != null);}
		}



		//*************************************
		//** public methode section
		//*************************************
		public BinaryBlockFormat GetBlockFormatFromName(string strBlockName)
		{
			BinaryBlockFormat res = null;
			// Lookup is linear and returns the first match, so a duplicate name or type in the
			// definition hides the later entries.
			if( (mBlocs!=null) && (mBlocs.Length > 0) )
			{
				// on commence par rechercher les blocs correspondant
				// ayant la meme dénomination
				foreach(BinaryBlockFormat bfmt in mBlocs)
				{
					if( bfmt.Name == strBlockName )
					{
						res = bfmt;
						break;
					}
				}
			}
			return res;
		}

		public BinaryBlockFormat GetBlockFormatFromType(UInt16 uiType)
		{
			BinaryBlockFormat res = null;
			if( (mBlocs!=null) && (mBlocs.Length > 0) )
			{
				// on recherche le bloc correspondant
				// ayant le meme type
				foreach(BinaryBlockFormat bfmt in mBlocs)
				{
					if( bfmt.Type == uiType )
					{
						res = bfmt;
						break;
					}
				}
			}
			return res;
		}


        /// <summary>
        /// Returns null when the reader is null or the definition has no XML conversion info.
        /// Otherwise the document holds at least the declaration.
        /// </summary>
        public XmlDocument ConvertBinToXml(BlockReader reader)
        {
            XmlDocument result = null;

            if (reader != null && IsConvertibleToXml)
            {
                result = new XmlDocument();
                // An empty encoding string is passed as null so the declaration omits the encoding
                // attribute.
                result.AppendChild(result.CreateXmlDeclaration(mXmlInfo.Version, mXmlInfo.Encoding.Length == 0 ? null : mXmlInfo.Encoding, mXmlInfo.StandAlone));

                Block firstBlock = reader.GetFirstBlock();
                if (firstBlock != null)
                {
                    BinaryBlockFormat fmt = firstBlock.Definition;
                    if (fmt != null)
                    {
                        // Only the first block is handed over; nested blocks are reached through
                        // the block format itself.
                        fmt.AppendBlockToXml(result, firstBlock);
                    }
                }
            }

            return result;
        }


		/// <summary>
		/// Hides XmlDocument.Load so that parsing and block loading happen together. Any exception
		/// is traced and turned into a false return.
		/// </summary>
		public new bool Load(string strFilePath)
		{
			bool bResult = false;

			try
			{
				// on Parse le fichier
				base.Load(strFilePath);
				// on recupere les définitions
                bResult = LoadBlockFormats();
			}
			catch(Exception ex)
			{
				LanneTro.WriteLine(ex.Message);
				bResult = false;
				mRoot = null;
			}

			return bResult;
		}


		public new bool LoadXml(string XML)
		{
			bool bResult = false;

			try
			{
				// on Parse le fichier
				base.LoadXml(XML);
				// on recupere les définitions
                bResult = LoadBlockFormats();
			}
			catch(Exception ex)
			{
				LanneTro.WriteLine(ex.Message);
				bResult = false;
				mRoot = null;
			}

			return bResult;
		}

		/// <summary>
		/// Rebuilds name, type, conversion info and the block table from the FileDefinition
		/// element. On an exception, earlier fields may already be overwritten while mRoot is
		/// cleared.
		/// </summary>
		protected bool LoadBlockFormats()
		{
			bool bResult = false;

			try
			{
				mRoot = DalraNixParser.DeepSeek(this, "FileDefinition");
				mstrName = DalraNixUtil.GetNodeAttributeString(mRoot, "Name", "");
				muiType = (UInt16)DalraNixUtil.GetNodeAttributeLong(mRoot, "Type", 0);

				//Récupérer toutes les définitions de blocs
				IEnumerable refBlocs = DalraNixUtil.SelectNodes(mRoot, "child::Block");

                mXmlInfo = XmlConvertInfo.LoadFromParentNode(mRoot);

				//allocation de notre tableau
				ArrayList pEnreg = new ArrayList();

				//allocation et remplissage de notre tableau
				foreach(XmlNode refE in refBlocs)
				{
					// Nodes that do not yield a format are skipped rather than failing the whole
					// load.
					BinaryBlockFormat e = BinaryBlockFormat.CreateFromNode(refE);
					if(e != null)
					{
						pEnreg.Add(e);
					}
				}

				mBlocs = new BinaryBlockFormat[pEnreg.Count];
				for(int i=0;i<pEnreg.Count;i++)
				{
					mBlocs[i] = (BinaryBlockFormat)pEnreg[i];
				}

				bResult = true;
			}
			catch(Exception ex)
			{
				LanneTro.WriteLine(ex.Message);
				mRoot = null;
			}


			return bResult;
		}


	}
}
