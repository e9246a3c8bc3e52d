/*
 * Declares the callback delegate types and the top-level remote-end contract. The contract groups
 * the connection, information, file, monitoring, multiplexer and analyser managers behind
 * read-only properties and adds a raw command channel. Each operation is a Begin/End pair: Begin
 * returns an IAvAsyncRequest handle, and the matching End takes that handle back and yields the
 * result as an Object.
 */
using System;
using TaldeTro;
using TaldeTro.AvPacketManager;
using TaldeTro.AvDrarorenProtocol;
using TaldeTro.AvChannelManager;
using TaldeTro.RenvaVex;

using BrariLin;

namespace ATRemoteEndObjectModel
{
    /// <summary>
    /// Type used for completion, status and progress notifications; each one receives an
    /// IAvAsyncRequest.
    /// </summary>
    public delegate void ATAsyncCallback(IAvAsyncRequest ar);
    public delegate void ATStreamingReceptionCallback(DrarorenMessageParser parser);
    public delegate void ATConnectionClosedCallback(Exception e);
    public delegate void ATAsyncDeviceNotification(DrarorenMessageParser parser);
    public delegate void ATUnexpectedMessageCallback(DrarorenPacket packet);
    public delegate void CancelCallback();

	/// <summary>
	/// This is the master class that encapsulates an AT2000 Remote End. It should allow
	/// for the execution of any standard remote end behavior.
	/// </summary>
	public interface IAT2000RemoteEnd
	{
		IATConnectionManager Connection{get;}
		IATInformationManager Information{get;}
		IATFileManager FileManagement{get;}
		IATMonitoringManager Monitoring{get;}
		IATMultiplexerManager MultiplexerController {get;}
		IATRemoteAnalyserManager RemoteAnalyser{get;}

        /// <summary>
        /// The callbacks are write-only, so a caller can install a handler but cannot read back the
        /// current one.
        /// </summary>
        ATAsyncCallback OperationCompletedCallback { set; }
        ATAsyncCallback StatusChangedCallback { set; }
        ATAsyncCallback ProgressChangedCallback { set; }
        ATConnectionClosedCallback UnexpectedConnectionLostCallback { set; }
        ATAsyncDeviceNotification DeviceNotificationCallback { set; }
        ATUnexpectedMessageCallback UnexpectedReceptionCallback { set; }
		IAvAsyncRequest BeginSendCommand(Object AsyncState, DrarorenMessageParser parser,byte ucLocalID, byte ucRemoteID,bool bResponseExpected);

		Object  EndSendCommand(IAvAsyncRequest iRequest);
		void SetTrafficWatcher(ITrafficWatcher watcher);
    }
}
