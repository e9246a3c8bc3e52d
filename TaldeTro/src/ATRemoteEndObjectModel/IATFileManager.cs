/*
 * Declares asynchronous file operations on the remote end as Begin/End pairs: fetch, upload,
 * delete, rename, CRC-32 query and transaction commands.
 */
using System;
using TaldeTro.AvPacketManager;
using TaldeTro.RenvaVex;
using TaldeTro.RenvaVex.GeneralCommandParsers;
using TaldeTro.AvDrarorenProtocol;

namespace ATRemoteEndObjectModel
{
	public interface IATFileManager
	{
		IAvAsyncRequest BeginGet(string strFilePath, Object AsyncState);
		Object EndGet(IAvAsyncRequest iRequest);

		IAvAsyncRequest BeginSend(string strRemotePath, string strLocalFilePath, Object AsyncState);
		/// <summary>
		/// Performs the same upload as the path overload but takes content already held in memory.
		/// </summary>
		IAvAsyncRequest BeginSend(string strRemotePath, byte[] Buffer, Object AsyncState);
		Object EndSend(IAvAsyncRequest iRequest);

		IAvAsyncRequest BeginDelete(string[] arstrPaths, Object AsyncState);
		Object EndDelete(IAvAsyncRequest iRequest);

		IAvAsyncRequest BeginRename(string strOriginalPath, string strNewPath, Object AsyncState);
		Object EndRename(IAvAsyncRequest iRequest);

		IAvAsyncRequest BeginGetCRC32(string strPath, Object AsyncState);
		Object EndGetCRC32(IAvAsyncRequest iRequest);

		IAvAsyncRequest BeginTransaction(TransactionCommands eTransactionCommand, 
			                                ushort TransactionNumber, Object AsyncState);
		/// <summary>
		/// Ends a BeginTransaction call; unlike the other pairs, its name does not match the Begin
		/// name.
		/// </summary>
		Object EndTransactionCommand(IAvAsyncRequest iRequest);
	}
}
