using System;
using System.IO;

namespace ObroTo.Storage
{
	public class BlockReader : IDisposable
	{
		//**************************************************
		// attribues
		//**************************************************

        private System.IO.Stream mStream = null;
		/// <summary>
		/// Navigation is relative to this block; each Next call starts right after its end.
		/// </summary>
		private Block mLastReadBlock = null;


		//**************************************************
		// constructeurs
		//**************************************************
        public BlockReader(System.IO.Stream stream)
            : base()
		{
			mStream = stream;
		}


		//**************************************************
		// methodes publiques
		//**************************************************


		/// <summary>
		/// Cette methode permet de recuperer un bloc connaissant a postion dans
		/// le fichier. Cette methode peut servir par exemple s'il y a une 
		/// incoherence dans la suite des blocs a un offset precis. 
		/// </summary>
		/// <param name="position"></param>
		/// <param name="expectedBlockType"></param>
		/// <returns></returns>
		public Block GetBlockAtPosition(long position, ushort expectedBlockType)
		{
			Block retVal = null;

            lock(mStream)
			{
                // on sauvegarde le pointeur de lecture de notre stream
                long longLastPos = mStream.Position;

                // on verifie si la position n'est pas située apres la fin de fichier
                if (position < mStream.Length)
                {
                    // on place le pointeur de lecture
                    mStream.Position = position;

                    try
                    {
                        // on recupere le block en cours et on en fait une copie qui sera retournee en resultat
                        Block l_curBlock = new Block(mStream, position);

                        if (l_curBlock != null)
                        {
                            if (l_curBlock.Type == expectedBlockType)
                            {
                                retVal = mLastReadBlock = l_curBlock;
                            }
                        }
                    }
                    catch (ApplicationException Exc)
                    {
                        LanneTro.WriteLine(Exc.Message);
                    }
                    finally
                    {//on remet le pointeur de lecture de notre stream à sa place
                        mStream.Position = longLastPos;
                    }
                }
			}

			return retVal;
		}

		/// <summary>
		/// Cette methode permet de recuperer le premier bloc du fichier.
		/// </summary>
		/// <returns></returns>
		public Block GetFirstBlock()
		{
			Block retVal = null;

            lock (mStream)
			{
                //on recupere le header
                long position = mStream.Position;

				try
				{
				    if (mStream is BlockStream)
					{
						// on verifie si le stream est un blockStream
						// et dans ce cas on place le pointeur de lecture sur le premier bloc ou il doit se trouver
						// it will be at the end of the header
						// the header can have the size of a block, so its real length is used
						BlockStream l_blockStream = (BlockStream)mStream;
	                    // The first block follows the BlockStream header, whose real length is
	                    // used because the header can be as large as a block.
	                    mStream.Position = (long)l_blockStream.HeaderLength;
					}
					else
					{
						// le stream n'est pas un blockStream donc ; la premiere position est 0
	                    mStream.Position = 0;
					}

					// Any exception is swallowed, so callers see null for an unreadable start.
					Block l_curBlock = new Block(mStream,mStream.Position);

                    retVal = mLastReadBlock = l_curBlock;
				}
				catch(Exception)
				{
				}
				finally
				{//on remet le pointeur de lecture de notre stream à sa place
					mStream.Position = position;
				}
			}

			return retVal;
		}

		/// <summary>
		/// Cette methode permet de recuperer le premier bloc du type demande.
		/// </summary>
		/// <param name="blockType"></param>
		/// <returns></returns>
		public Block GetFirstMatchingBlock(ushort blockType)
		{
			return GetFirstMatchingBlock(new ushort[]{blockType});
		}


		public Block GetFirstMatchingBlock(ushort[] blockTypes) 
		{
			Block retVal = null;

            lock (mStream)
			{
				retVal = GetFirstBlock();
				if(retVal != null && !IsBlockOfType(retVal,blockTypes)) 
				{
					//si le premier bloc n'est pas du type recherché on passe au suivant
					retVal = GetNextMatchingBlock(blockTypes);
				}
			}
			return retVal;
		}

		/// <summary>
		/// return the next block, the file position remain unchanged
		/// </summary>
		/// <returns></returns>
		public Block PeekNextBlock()
		{
			Block retVal = null;
            lock(mStream)
			{
				// Requires a full header after the last block; otherwise null, so a truncated tail
				// ends iteration.
				if (mLastReadBlock != null && mStream.Length >= (mLastReadBlock.Position + mLastReadBlock.Length + Block.HeaderLength))
				{
                    // on sauvegarde le pointeur de lecture de notre stream
                    long position = mStream.Position;
					try
					{
                        mStream.Position = mLastReadBlock.Position + mLastReadBlock.Length;
						Block b = new Block(mStream, mStream.Position);
						// l'affectation de retVal se fera au moment suivant le cas
						retVal = b;
					}
					catch(Exception exc)
					{
						LanneTro.WriteLine(exc.Message);
					}
					finally
					{//on remet le pointeur de lecture de notre stream à sa place
                        mStream.Position = position;
					}
				}
			}
			return retVal;
		}


		/// <summary>
		/// return the next block and set the file position to this block (position == 0 after a call of this method)
		/// </summary>
		/// <returns></returns>
		public Block GetNextBlock()
		{
			Block retVal = null;
            lock (mStream)
			{
				if(mLastReadBlock != null && mStream.Length >= (mLastReadBlock.Position + mLastReadBlock.Length + Block.HeaderLength))
				{
                    // on sauvegarde le pointeur de lecture de notre stream
                    long longLastPos = mStream.Position;
					try
					{
                        mStream.Position = mLastReadBlock.Position + mLastReadBlock.Length;
						Block b = new Block(mStream, mStream.Position);
						// l'affectation de retVal se fera au moment suivant le cas
						retVal = mLastReadBlock = b;
					}
					catch(Exception exc)
					{
						LanneTro.WriteLine(exc.Message);
					}
					finally
					{//on remet le pointeur de lecture de notre stream à sa place
                        mStream.Position = longLastPos;
					}
				}
			}
			return retVal;
		}


		public  Block GetNextSiblingBlock()
		{
			Block retVal = null;
            lock (mStream)
			{
				// cette test est pour les cas ou on voudrait obtenir le block d'apres precede d'un block de fin
                if (mLastReadBlock != null || (mLastReadBlock != null && mLastReadBlock.Type != 0xFFFF))
				{
					// on passe par dessus les descendants
					this.SeekOverDescendance();
					// on recupere le bloc apres avoir seeker par dessus les descendants
					retVal = GetNextBlock();
				}
			}
			return retVal;
		}

		public Block GetNextMatchingBlock(ushort blockType)
		{
			return GetNextMatchingBlock(new ushort[]{blockType});
		}


		public Block GetNextMatchingBlock(ushort[] blockTypes)
		{
			Block retVal = null;

            lock (mStream)
			{
				if ((blockTypes != null) && (blockTypes.Length > 0))
				{
					Block next = null;
					//tant qu'on a pas trouvé le bon bloc ou que l'on est pas arrivé à la fin de la stream
					while (retVal == null && ((next = this.GetNextBlock()) != null))
					{
						if (IsBlockOfType(next,blockTypes) == true) 
						{
							retVal = next;
						}
					}
				}
			}
			return retVal;
		}

		private void SeekOverDescendance()
		{
			lock (mStream)
			{
				//on place le pointeur de lecture au bon endroit en passant par dessus
				//tout les block descendant du bloc en cours de lecture
				//	 AA =
				//	 |--BB
				//	 | |--CC
				//	 |--DD
                if (mLastReadBlock != null || (mLastReadBlock != null && mLastReadBlock.Type != 0xFFFF))
				{
					// Depth-first count of pending blocks. Each child read uses up one and adds
					// its own children, so a whole subtree is skipped without recursion.
					long lPending = System.Math.Max(0, mLastReadBlock.ChildCount);
					while (lPending > 0)
					{
						// on recupere le bloc enfant (connaissant le bloc parent)
						Block child = this.GetNextBlock();
						if (child == null)
						{
							// A truncated file ends the skip early instead of throwing.
							break;
						}
						lPending--;
						// on passe par dessus ses propres descendants
						lPending += System.Math.Max(0, child.ChildCount);
					}
				}
			}
		}




		private static bool IsBlockOfType(Block block, ushort[] blockTypes)
		{
			bool bl = false;
			
			if (block != null && blockTypes != null)
				bl = (Array.IndexOf(blockTypes, block.Type, 0, blockTypes.Length) >= 0);

			return bl;
		}


        #region IDisposable Members

        /// <summary>
        /// Does nothing; the stream belongs to the caller.
        /// </summary>
        public void Dispose()
        {
        }

        #endregion
    }
}
