/*
 * Declares one Begin/End pair that asks the multiplexer for its node count.
 */
using System;

namespace ATRemoteEndObjectModel
{
	public interface IATMultiplexerManager
	{
		IAvAsyncRequest BeginGetNodeCount(Object AsyncState);
		Object EndGetNodeCount(IAvAsyncRequest iRequest);
	}
}
