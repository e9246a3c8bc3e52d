/*
 * Declares one Begin/End pair that sets a status byte for a wink ID and tap number.
 */
using System;

namespace ATRemoteEndObjectModel
{
	public interface IATWinkSwitchManager
	{
		IAvAsyncRequest BeginSetWinkStatus(ushort usWinkID, ushort usTapNumber, byte ucStatus, Object AsyncState);
		Object EndSetWinkStatus(IAvAsyncRequest iRequest);
	}
}
