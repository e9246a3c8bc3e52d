/*
 * Declares Begin/End pairs that change or read the analyser mode, send or retrieve settings, and
 * set a trigger mode from an acquisition count. Streamed data arrives through a separate callback.
 */
using System;
using TaldeTro.RenvaVex.GeneralCommandParsers;
using DeviceInfo;

namespace ATRemoteEndObjectModel
{
	public interface IATRemoteAnalyserManager
	{
		/// <summary>
		/// Write-only, like the callbacks on IAT2000RemoteEnd; the handler receives a
		/// DrarorenMessageParser.
		/// </summary>
		ATStreamingReceptionCallback StreamReceptionCallback { set; }

		IAvAsyncRequest BeginChangeMode(DeviceInfo.AT2000.eAT2000Modes mode, Object AsyncState);
		Object EndChangeMode(IAvAsyncRequest iRequest);

		IAvAsyncRequest BeginSendSettings(SetSettingsCommandParser Settings, Object AsyncState);
		Object EndSendSettings(IAvAsyncRequest iRequest);

		IAvAsyncRequest BeginRetreiveSettings(Object AsyncState);
		Object EndRetreiveSettings(IAvAsyncRequest iRequest);

		IAvAsyncRequest BeginGetMode(Object AsyncState);
		Object EndGetMode(IAvAsyncRequest iRequest);

		IAvAsyncRequest BeginSetTriggerMode(byte ucAcqisitionCount, Object AsyncState);
		Object EndSetTriggerMode(IAvAsyncRequest iRequest);
	}
}
