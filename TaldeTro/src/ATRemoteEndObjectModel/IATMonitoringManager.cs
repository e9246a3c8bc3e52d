/*
 * Declares Begin/End pairs that start, stop, pause and poll monitoring on the remote end, retrieve
 * or clear alarms, and read serials. Each pair returns its result as an Object through the End
 * call.
 */
using System;

namespace ATRemoteEndObjectModel
{
	public interface IATMonitoringManager
	{
		IAvAsyncRequest BeginStart(Object AsyncState);
		Object EndStart(IAvAsyncRequest iRequest);

		IAvAsyncRequest BeginStop(Object AsyncState);
		Object EndStop(IAvAsyncRequest iRequest);

		IAvAsyncRequest BeginPause(Object AsyncState);
		Object EndPause(IAvAsyncRequest iRequest);

		IAvAsyncRequest BeginPoll(Object AsyncState);
		Object EndPoll(IAvAsyncRequest iRequest);

		IAvAsyncRequest BeginRetreiveAlarm(bool bNext, bool bUse32BitsAlarms, Object AsyncState);
		Object EndRetreiveAlarm(IAvAsyncRequest iRequest);

		IAvAsyncRequest BeginClearAlarms(Object AsyncState);
		Object EndClearAlarms(IAvAsyncRequest iRequest);

		IAvAsyncRequest BeginGetSerials(Object AsyncState);
		Object EndGetSerials(IAvAsyncRequest iRequest);
	}
}
