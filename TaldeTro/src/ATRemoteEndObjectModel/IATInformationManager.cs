/*
 * Declares Begin/End pairs that query the remote end's firmware version, hardware configuration,
 * temperature and clock, and that set its clock from a DateTime.
 */
using System;

namespace ATRemoteEndObjectModel
{
	public interface IATInformationManager
	{
		IAvAsyncRequest BeginGetFirmwareVersion(Object AsyncState);
		Object EndGetFirmwareVersion(IAvAsyncRequest iRequest);

		IAvAsyncRequest BeginGetHardwareConfiguration(Object AsyncState);
		Object EndGetHardwareConfiguration(IAvAsyncRequest iRequest);

		IAvAsyncRequest BeginGetTemperature(Object AsyncState);
		Object EndGetTemperature(IAvAsyncRequest iRequest);

		IAvAsyncRequest BeginGetDateTime(Object AsyncState);
		Object EndGetDateTime(IAvAsyncRequest iRequest);

		IAvAsyncRequest BeginSetDateTime(DateTime dtDateTime, Object AsyncState);
		Object EndSetDateTime(IAvAsyncRequest iRequest);
	}
}
