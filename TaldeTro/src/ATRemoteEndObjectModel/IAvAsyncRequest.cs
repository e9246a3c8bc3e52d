/*
 * Describes the handle returned by every Begin call: progress, status text, the caller's state
 * object, failure text, completion and cancellation.
 */
using System;

namespace ATRemoteEndObjectModel
{
	public interface IAvAsyncRequest
	{
		uint ProgressPos{get;}
		string ProgressUnit{get;set;}
		uint ProgressUpperBound{get;}
		uint ProgressResolution{get;set;}
		string StatusInformation{get;}
		Object AsyncState{get;}
		string FailureDescription{get;}
		bool IsCompleted();
		bool Cancel();
	}
}
