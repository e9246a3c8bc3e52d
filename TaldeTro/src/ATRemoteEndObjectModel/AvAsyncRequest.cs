/*
 * Tracks one request that is issued on one thread and executed on another. The executing side
 * updates progress and status through the interface properties and finally calls MarkAsCompleted
 * with a result and any exception. The issuing side can poll IsCompleted and read Result, and can
 * call Cancel, which forwards to whatever aborter was supplied through CancelHandler.
 */
using System;
using ObroTo;
using ObroTo.ProgressAndStatus;
namespace ATRemoteEndObjectModel
{

	/// <summary>
	/// Used internally: Represents a request that is issued to one thread but executed on another
	/// </summary>
	internal class AvAsyncRequest : IAvAsyncRequest
	{
		protected DateTime m_dateInitTime;
		protected DateTime m_dateEndTime;
		protected IProgressAborter miAborter = null;
		protected object m_AsyncState;
		protected string m_strStatus;
		protected uint m_uiProgressResolution;
		protected uint m_uiProgressUpperBound;
		protected uint m_uiProgressPosition;
		protected string m_strProgressUnit;
		protected volatile bool m_bCompleted;
		protected object m_oResult = null;
		protected string m_strFailureDescription;

		// Methods
		public AvAsyncRequest(object AsyncState)
		{
			// InitialTime is fixed here, while EndTime keeps its default value until
			// MarkAsCompleted runs.
			m_dateInitTime = DateTime.Now; 
			m_AsyncState = AsyncState;
			m_uiProgressUpperBound = 100;
			// The upper bound is assigned first because the ProgressResolution setter checks
			// against it; 0 passes since 0 <= 100.
			ProgressResolution = 0;
			ProgressPos = 0;
			m_strProgressUnit = "%";
			m_oResult = null;
			m_bCompleted = false;
			m_ePendingException = null;
			m_strFailureDescription = "";
		}
		public DateTime InitialTime   { get { return m_dateInitTime;   } }
		public DateTime EndTime       { get { return m_dateEndTime;    } }
		public IProgressAborter CancelHandler { set { miAborter = value; } }
		public object Result                  { get { return m_oResult; } set { m_oResult = value; } }
		/// <summary>
		/// Holds the exception passed to MarkAsCompleted, or null when the request finished without
		/// one.
		/// </summary>
		public System.Exception m_ePendingException = null;
		public void MarkAsCompleted(object oResult, System.Exception e)
		{
			m_oResult = oResult;
			m_ePendingException = e;
			m_dateEndTime = DateTime.Now;
			// The volatile flag is written last, so a thread that reads IsCompleted as true also
			// sees the result, exception and end time written before it.
			m_bCompleted = true;
		}
		#region IAvAsyncRequest Members
		public uint ProgressPos
		{
			get
			{
				return m_uiProgressPosition;
			}
			set
			{
				m_uiProgressPosition = value;
			}
		}
		public uint ProgressUpperBound
		{
			get
			{
				return m_uiProgressUpperBound;
			}
			set
			{
				m_uiProgressUpperBound = value;
			}
		}
		public uint ProgressResolution
		{
			get
			{
				return m_uiProgressResolution;
			}
			set
			{
				// With the default upper bound of 100, a value of 100 is accepted and 101 throws;
				// the check is made only when this setter runs.
				if (value <= ProgressUpperBound)
				{
					m_uiProgressResolution = value;
				}
				else
				{
					throw new Exception(" Value must be smaller than the progress upper bound ");
				}
			}
		}
		public string StatusInformation
		{
			get
			{
				return m_strStatus;
			}
			set
			{
				m_strStatus = value;
			}
		}
		public string ProgressUnit
		{
			get
			{
				return m_strProgressUnit;
			}
			set
			{
				// An empty string is rejected here, and a null value throws when Length is read.
				if (value.Length > 0)
				{
					m_strProgressUnit = value;
				}
				else
				{ 
					throw new Exception("Empty string value not allowed");
				}
			}
		}
		public object AsyncState
		{
			get
			{
				return m_AsyncState;
			}
		}
		public bool IsCompleted()
		{
			return m_bCompleted;
		}

		public string FailureDescription
		{
			get { return m_strFailureDescription; }
			set { m_strFailureDescription = value; }
		}
		public bool Cancel()
		{
			bool bCancelled = false;
			// Returns true only when an aborter was set; it passes null to OnProgressCancel and
			// does not mark the request completed.
			if (miAborter != null)
			{
				miAborter.OnProgressCancel(null);
				bCancelled = true;
			}

			return bCancelled;
		}
		#endregion
	}
}
